/*
 * Lets a property grid edit how a field validates input, using a modal field-validation dialog.
 * TypeEditorFieldValidationParms names the product and field, and its display text is read live
 * from the field's filter settings rather than from buffer. The editor hands the parms to the
 * dialog and, on OK, returns a new parms object for the same product and field.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using galrarix.Schema;
using galrarix.Debug;

namespace galrarix.Windows.Property.Grid
{
	public class TypeEditorFieldValidationParms
	{
		public Schema.Product.Item productItem;
		public Schema.Field.Item fieldItem;

		public string buffer = "";

		public TypeEditorFieldValidationParms(Schema.Product.Item productItem, Schema.Field.Item fieldItem)
		{
			this.productItem = productItem;
			this.fieldItem = fieldItem;
		}

        /// <summary>
        /// Builds the grid text from the field's current validation method and buffer; for example,
        /// Contains with buffer "abc" shows "Contains: abc". Auto and BooleanYesNo show only a
        /// label, and unlisted methods fall back to the enum name.
        /// </summary>
        public override string ToString()
        {
            switch (this.fieldItem.behaviour.filter.validationMethod)
            {
                case Schema.Field.FilterValidationMethod.Auto:
                    return "Auto";
                case Schema.Field.FilterValidationMethod.Contains:
                    return "Contains: " + this.fieldItem.behaviour.filter.validationBuffer;
                case Schema.Field.FilterValidationMethod.Expression:
                    return "Expression: " + this.fieldItem.behaviour.filter.validationBuffer;
                case Schema.Field.FilterValidationMethod.RegularExpression:
                    return "RegExpression: " + this.fieldItem.behaviour.filter.validationBuffer;
                case Schema.Field.FilterValidationMethod.ValueList:
                    return "ValueList: " + this.fieldItem.behaviour.filter.validationBuffer;
                case Schema.Field.FilterValidationMethod.BooleanYesNo:
                    return "YesNo";
                default:
                    return this.fieldItem.behaviour.filter.validationMethod.ToString();
            }
        }
	}

	public class TypeEditorFieldValidation : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			string sourceCode = "";

			try
			{
				TypeEditorFieldValidationParms p;
				galrarix.Windows.Studio.FieldValidation frm = new galrarix.Windows.Studio.FieldValidation();

				if (value != null &&
					value is TypeEditorFieldValidationParms)
				{
					p = (TypeEditorFieldValidationParms)value;

					if (frm.Display(p) == true)
					{
						// The new object points at the same field item, so its text reflects
						// whatever filter settings the field holds now; its buffer starts empty.
						return new TypeEditorFieldValidationParms(
								p.productItem,
								p.fieldItem);
					}
					else
					{
						return value;
					}
				}
				else
				{
					return value;
				}
			}
			catch (Exception error)
			{
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
				// On error the grid receives an empty string instead of the original parms.
				return sourceCode;
			}
		}


		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
