/*
 * Edits conditional-expression properties in a property grid through a modal expression dialog. A
 * value may be a TypeEditorExpressionParms, which carries the text together with a product item, a
 * help flag and an optional title. Any other object has its ToString text edited as a plain
 * string. The editor picks the dialog overload by that type and, on OK, returns either a new parms
 * object or the edited string.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	/// <summary>
	/// Wraps the expression text in buffer together with the context passed to the edit dialog;
	/// ToString returns buffer, so the grid shows the expression itself.
	/// </summary>
	public class TypeEditorExpressionParms
	{
        public Schema.Product.Item productItem;

		public bool showControlTagHelp;
		public string buffer = "";
        public string title = "";

        public TypeEditorExpressionParms(string buffer)
        {
            this.buffer = buffer;
        }

		public TypeEditorExpressionParms(string buffer, Schema.Product.Item productItem, bool showControlTagHelp)
		{
			this.buffer = buffer;
            this.productItem = productItem;
			this.showControlTagHelp = showControlTagHelp;
		}

        public TypeEditorExpressionParms(string buffer, Schema.Product.Item productItem, bool showControlTagHelp, string title)
        {
            this.buffer = buffer;
            this.productItem = productItem;
            this.showControlTagHelp = showControlTagHelp;
            this.title = title;
        }

        public override string ToString()
        {
            return this.buffer;
        }
	}

	public class TypeEditorExpression : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			string sourceCode = "";

			try
			{
				Studio.EditExpression frm = new Studio.EditExpression();

				if (value != null)
				{
					if (value is TypeEditorExpressionParms)
					{
						TypeEditorExpressionParms p = (TypeEditorExpressionParms)value;

                        string title = "Conditional Expression";
                        // An empty title keeps the default caption; for example, title "" shows
                        // "Conditional Expression" and title "Filter" shows "Filter".
                        if (p.title.Length > 0)
                        {
                            title = p.title;
                        }

						if (frm.Display(title, p) == true)
						{
							// The copy is built from p after the dialog closes, so text the dialog
							// wrote into p.buffer carries over; the three-argument constructor
							// leaves the copy's title empty.
							return new TypeEditorExpressionParms(p.buffer, p.productItem, p.showControlTagHelp);
						}
						else
						{
							return value;
						}
					}
					else
					{
						sourceCode = value.ToString();
					}
				}

				// Null and non-parms values reach here; null starts the dialog with an empty
				// string, and an accepted edit comes back as a plain string, not a parms object.
				if (frm.Display("Conditional Expression", ref sourceCode) == false)
				{
					return value;
				}

				return sourceCode;
			}
			catch (Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				return sourceCode;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
