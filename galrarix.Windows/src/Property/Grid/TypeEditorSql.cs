/*
 * Two modal property-grid editors, one for SQL and one for JavaScript, open the same EditSql
 * dialog and differ only in category and default title. A TypeEditorSqlParms value goes through
 * the category-aware Display call and, if confirmed, comes back as a new parms object. Any other
 * value is edited as its string form. Cancelling returns the original value, and an exception is
 * logged and returns the text gathered so far.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

using galrarix.Debug;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Property.Grid {
	public class TypeEditorSql: UITypeEditor {

		public override object EditValue( ITypeDescriptorContext context, System.IServiceProvider provider, object value ) {
			string s = "";
			try {
				galrarix.Windows.Studio.EditSql editSql = new galrarix.Windows.Studio.EditSql( );
				if ( value != null ) {
					if ( value is TypeEditorSqlParms ) {
						TypeEditorSqlParms tev = ( TypeEditorSqlParms )value;
						string title = "Edit SQL";
						if ( tev.title.Length > 0 ) {
							title = tev.title;
						}
						if ( editSql.Display( title, EditSql.Category.Sql, tev ) ) {
							return new TypeEditorSqlParms( tev.sqlCommand, tev.productItem, tev.showControlTagHelp );
						} else {
							return value;
						}
					} else {
						s = value.ToString( );
					}
				}
				// This is reached for null or non-parms values: null opens the dialog with empty
				// text, and a confirmed edit returns a string rather than the original type.
				if ( editSql.Display( "Edit SQL", ref s ) ) {
					return s;
				} else {
					return value;
				}
			} catch ( Exception e ) {
				Log.ShowError( this.GetType( ).FullName + "." + MethodBase.GetCurrentMethod( ).Name, e.Message );
				// On failure s is either empty or the value's string form, so the grid receives
				// that text instead of the original value.
				return s;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context ) {
			// Modal makes the grid show an ellipsis button that calls EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		public TypeEditorSql( ) : base( ) {
		}
	}

	public class TypeEditorJs: UITypeEditor {

		public override object EditValue( ITypeDescriptorContext context, System.IServiceProvider provider, object value ) {
			string s = "";
			try {
				galrarix.Windows.Studio.EditSql editSql = new galrarix.Windows.Studio.EditSql( );
				if ( value != null ) {
					if ( value is TypeEditorSqlParms ) {
						TypeEditorSqlParms tev = ( TypeEditorSqlParms )value;
						string title = "Edit JavaScript";
						if ( tev.title.Length > 0 ) {
							title = tev.title;
						}
						if ( editSql.Display( title, EditSql.Category.JavaScript, tev ) ) {
							return new TypeEditorSqlParms( tev.sqlCommand, tev.productItem, tev.showControlTagHelp );
						} else {
							return value;
						}
					} else {
						s = value.ToString( );
					}
				}
				if ( editSql.Display( "Edit JavaScript", ref s ) ) {
					return s;
				} else {
					return value;
				}
			} catch ( Exception e ) {
				Log.ShowError( this.GetType( ).FullName + "." + MethodBase.GetCurrentMethod( ).Name, e.Message );
				return s;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context ) {
			return UITypeEditorEditStyle.Modal;
		}

		public TypeEditorJs( ) : base( ) {
		}
	}
}
