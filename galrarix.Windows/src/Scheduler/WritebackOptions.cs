/*
 * Edits the writeback options of a scheduled task action in a property grid. Display turns each
 * option in the display list into a property item, seeded with its default value converted by data
 * type. Any value already saved in the task action's parameters under "_WritebackOpt-" plus the
 * option's code path replaces that default. On OK, each item's value is written back as a string
 * under the same key, along with a pipe-joined list of the codes. Cancel closes without touching
 * the parameters.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System;
namespace galrarix.Windows.Scheduler
{
	public partial class WritebackOptions
	{
		private Localization _localization;
		private Types.Scheduler.TaskActionItem _taskActionItem;
		private Types.Writeback.DisplayList _wb;
		/// <summary>
		/// Starts empty with a null product; Display fills it and btOK_Click reads it back, so both
		/// must see the same instance.
		/// </summary>
		private Schema.Property.List _propertyList = new Schema.Property.List((Schema.Product.Item)null);
		/// <summary>
		/// Holds the property list typed as object because the grid's Show takes it by ref.
		/// </summary>
		private object _propObj;
		public WritebackOptions()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The fields set here are all read by Display and btOK_Click; with the parameterless
		/// constructor Display fails inside its try and only reports the error.
		/// </summary>
		public WritebackOptions(Types.Scheduler.TaskActionItem taskActionItem, Types.Writeback.DisplayList wb, Localization localization)
		{
			InitializeComponent();
			_taskActionItem = taskActionItem;
			_localization = localization;
			_wb = wb;
		}

		/// <summary>
		/// Icon and translation failures are swallowed so that Display still runs.
		/// </summary>
		private void SchedulerWritebackOptions_Load(object sender, EventArgs e)
		{
			try
			{
				Icon = global::galrarix.Library.Icons.GetIcon("Attribute");
				if (_localization is object)
				{
					_localization.TranslateWinForm(this, null);
				}
			}

			catch
			{
			}

			Display();
		}

		private void Display()
		{
			Types.Scheduler.TaskParametersItem t = default;
			try
			{
				foreach (Types.Writeback.DisplayItem i in _wb.options)
				{
					var newItem = new Schema.Property.Item(i.codePath, i.description, "", i.descriptionExt);
					if (i.dataType == Schema.Field.CalDataType.Boolean)   // Must check first before Integer !!
					{
						newItem.dataType = galrarix.Schema.Property.DataType.Boolean;
						newItem.value = global::galrarix.Library.Data.IsYes(i.defaultValue);
					}
					else if (i.dataType == Schema.Field.CalDataType.Integer)
					{
						newItem.dataType = galrarix.Schema.Property.DataType.Integer;
						newItem.value = global::galrarix.Library.Data.ValInt(i.defaultValue);
					}
					else if (i.dataType == Schema.Field.CalDataType.Decimal)
					{
						newItem.dataType = galrarix.Schema.Property.DataType.Decimal;
						newItem.value = global::galrarix.Library.Data.ValDecimal(i.defaultValue);
					}
					else if (i.dataType == Schema.Field.CalDataType.Date)
					{
						newItem.dataType = galrarix.Schema.Property.DataType.Date;
						newItem.value = global::galrarix.Library.Data.ValDate(i.defaultValue);
					}
					else if (i.dataType == Schema.Field.CalDataType.DateTime)
					{
						newItem.dataType = galrarix.Schema.Property.DataType.DateTime;
						newItem.value = global::galrarix.Library.Data.ValDate(i.defaultValue);
					}
					else
					{
						newItem.dataType = galrarix.Schema.Property.DataType.String;
						newItem.value = global::galrarix.Library.Strings.FormatObject(i.defaultValue);
					}

					// Defaults that start with DATE, PERIOD or "_Expression(" keep their raw text
					// instead of the converted value; a Date default of "DATE+1" ends up as the
					// string "DATE+1", not a parsed date.
					if (i.defaultValue.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase) || i.defaultValue.StartsWith("PERIOD", StringComparison.CurrentCultureIgnoreCase) || i.defaultValue.StartsWith("_Expression(", StringComparison.CurrentCultureIgnoreCase))
					{
						newItem.value = global::galrarix.Library.Strings.FormatObject(i.defaultValue);
					}

					// Every item's dataType becomes String at this point, whichever branch ran
					// above; only value keeps the converted type.
					newItem.dataType = galrarix.Schema.Property.DataType.String;

					// This key must match the one btOK_Click writes, so a saved value overrides
					// the default on the next open.
					if (_taskActionItem.parameters.Find("_WritebackOpt-" + i.codePath, out t))
					{
						// A saved value containing "{" is kept as raw text before any typed
						// conversion is tried.
						if (global::galrarix.Library.Strings.FormatObject(t.value).Contains("{"))
						{
							newItem.dataType = galrarix.Schema.Property.DataType.String;
							newItem.value = global::galrarix.Library.Strings.FormatObject(t.value);
						}
						else if (i.dataType == Schema.Field.CalDataType.Boolean)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.Boolean;
							newItem.value = global::galrarix.Library.Data.IsYes(t.value);
						}
						else if (i.dataType == Schema.Field.CalDataType.Integer)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.Integer;
							newItem.value = global::galrarix.Library.Data.ValInt(t.value);
						}
						else if (i.dataType == Schema.Field.CalDataType.Decimal)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.Decimal;
							newItem.value = global::galrarix.Library.Data.ValDecimal(t.value);
						}
						else if (i.dataType == Schema.Field.CalDataType.Date)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.Date;
							// Saved dates starting with DATE stay as text; anything else is parsed
							// with ValDate.
							if (t.value.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase))
							{
								newItem.value = t.value;
							}
							else
							{
								newItem.value = global::galrarix.Library.Data.ValDate(t.value);
							}
						}
						else if (i.dataType == Schema.Field.CalDataType.DateTime)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.DateTime;
							if (t.value.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase))
							{
								newItem.value = t.value;
							}
							else
							{
								newItem.value = global::galrarix.Library.Data.ValDateTime(t.value);
							}
						}
						else if (i.dataType == Schema.Field.CalDataType.DateTime)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.DateTime;
							if (t.value.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase))
							{
								newItem.value = t.value;
							}
							else
							{
								newItem.value = global::galrarix.Library.Data.ValDateTime(t.value);
							}
						}
						else if (i.dataType == Schema.Field.CalDataType.String)
						{
							newItem.dataType = galrarix.Schema.Property.DataType.String;
							if (t.value.StartsWith("PERIOD", StringComparison.CurrentCultureIgnoreCase))
							{
								newItem.value = t.value;
							}
							else
							{
								newItem.value = t.value;
							}
						}
						else
						{
							newItem.dataType = galrarix.Schema.Property.DataType.String;
							// Types not matched above are decoded by TaskParameters.DecodeValue
							// from the whole parameter.
							newItem.value = new Types.Scheduler.TaskParameters().DecodeValue(t);
						}

						// As with defaults, a saved value also leaves the item typed as String.
						newItem.dataType = galrarix.Schema.Property.DataType.String;
					}

					newItem.group.xntext = i.groupDescription;
					_propertyList.Add(newItem);
				}

				var node = new TreeNode();
				_propObj = _propertyList;
				// The grid edits the list through _propObj, so the edited values are found in
				// _propertyList when OK is pressed.
				prActionConnection.Show(UserControls.PropertyGrid.Category.PropertyList, ref _propObj, node, _localization._localization);
			}
			catch (Exception ex)
			{
				// Errors are shown with the full type and method name and are not rethrown.
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			try
			{
				// Collects the codes joined by "|"; for codes A and B the result is "A|B".
				string tss = "";
				foreach (Schema.Property.Item i in _propertyList.items)
				{
					if (tss.Length > 0)
					{
						tss = tss + "|";
					}

					tss = tss + i.code;
					// FormatObject stores each value as a string under "_WritebackOpt-" plus the
					// code, which is the key Display reads.
					_taskActionItem.parameters.ValueSet(("_WritebackOpt-" + i.code), global::galrarix.Library.Strings.FormatObject(i.value));
				}

				// Records which option codes were written, in list order.
				_taskActionItem.parameters.ValueSet("_WritebackOptList", tss);

				// This is reached only after every value is stored; an exception above leaves the
				// form open with no dialog result set.
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			// The parameters are left as they were before the dialog opened.
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
