/*
 * Fills the field list view and the field detail panel of the form designer from the form item
 * held in _formItem, and shows the join settings of join fields. DisplayFieldsAll rebuilds the
 * list from the sorted field collection and tags each row with its field. A selection change sets
 * _fieldItem and _fieldViewItem and calls DisplayFieldDetails, which clears the panel, copies the
 * field's values into the controls and, for a join field, calls DisplayFieldJoin to fill six
 * from/to/operator rows from the data model. The flags _displayAll, _displayFieldJoin and
 * _DisplayField are raised while controls are being filled. Most methods catch exceptions and
 * report them through galrarix.Debug.Log.ShowError with the class and method name instead of
 * passing them on.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using galrarix.Library;
using galrarix.Gateway;

namespace galrarix.Windows
{
	public partial class FormDesigner : System.Windows.Forms.Form
	{
		#region datadisplay
		/// <summary>
		/// Rebuilds columns and rows, then reselects the row whose raw field id equals currentCode
		/// and shows its details. The _displayAll flag makes a nested call return at once while a
		/// rebuild runs, and both the normal path and the catch lower it again.
		/// </summary>
		void DisplayFieldsAll(string currentCode)
		{
			try
			{
				if(_displayAll)
					return;
				_displayAll = true;

				lvFields.MultiSelect = false;
				lvFields.FullRowSelect = true;
				lvFields.HideSelection = false;

				// Columns get keys as well as captions because DisplayFieldRefresh finds a cell by
				// these keys, so renaming a key stops refreshes of that column.
				lvFields.Columns.Clear();
				lvFields.Columns.Add("id",LanguageTextGet("Id"),70);
				lvFields.Columns.Add("code",LanguageTextGet("Code"),60);
				lvFields.Columns.Add("caption",LanguageTextGet("ItemCaption"),220);
				lvFields.Columns.Add("description",LanguageTextGet("Description"),220);
				lvFields.Columns.Add("dataType",LanguageTextGet("DataType"),130);
				lvFields.Columns.Add("attributes",LanguageTextGet("Attributes"),1000);

				DpiScaling.ResizeListViewColumns(this, lvFields);

				lvFields.Items.Clear();


				ListViewItem selected = null;
				// Sorts _formItem.fields in place, so the model's own order changes, and
				// DisplayFieldJoin later lists source fields in this same order.
				_formItem.fields.Sort();
				foreach (galrarix.FormDesigner.FieldItem i in _formItem.fields)
				{
					// The shown id carries a "Q" prefix, e.g. id "12" appears as "Q12", while the
					// match against currentCode below uses the unprefixed id.
					ListViewItem item = lvFields.Items.Add("Q" + i.id);
					item.SubItems.Add(i.code);
					item.SubItems.Add(i.caption);
					item.SubItems.Add(i.description);
					item.SubItems.Add(i.DataTypeDisplay());
					item.SubItems.Add(this.DisplayFieldAttrGet(i));
					// The selection handler reads the FieldItem back from this Tag.
					item.Tag = i;
					DisplayIconStyle(item, i);					
					// Only the first matching row is taken; a null or empty currentCode selects
					// nothing and leaves _fieldItem as it was.
					if(currentCode!=null && currentCode.Length>0 && i.id.Equals(currentCode) && selected==null)
					{
						_fieldItem = i;
						selected =item;
					}					
				}
				if(selected!=null)
				{
					// Setting Selected raises ItemSelectionChanged, whose handler also sets
					// _fieldItem and _fieldViewItem from this row and shows its details.
					lvFields.SelectedItems.Clear();
					selected.EnsureVisible();
					selected.Selected = true;
					DisplayFieldDetails();
				}
				_displayAll = false;
			}
			catch(Exception exc)
			{
				_displayAll = false;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
		}

		/// <summary>
		/// Fills an operator combo with six comparison operators in a fixed order;
		/// DisplayFieldJoinItem selects among them by matching the stored operator text without
		/// regard to case.
		/// </summary>
		void DisplayFieldJoinOpSet(ComboBox cb)
		{
			cb.Items.Clear();
			cb.Items.Add("=");
			cb.Items.Add(">");
			cb.Items.Add(">=");
			cb.Items.Add("<");
			cb.Items.Add("<=");
			cb.Items.Add("<>");
		}
		/// <summary>
		/// Selects, in one from/to/operator row, the entries matching a stored join column: source
		/// and target by code, ignoring case, so "customerid" matches "CustomerId", and the
		/// operator by text. The first match wins; with no match a combo keeps its selection, which
		/// right after DisplayFieldJoin clears the lists is none.
		/// </summary>
		void DisplayFieldJoinItem(int index,galrarix.FormDesigner.FieldItemJoinColumnItem col, ComboBox from, ComboBox to, ComboBox op)
		{
			try
			{
				// Without a current field nothing is selected.
				if(_fieldItem==null) return;
				
				for(int i=0;i < from.Items.Count; i++)
				{
					galrarix.Schema.GeneralList.Item item = from.Items[i] as galrarix.Schema.GeneralList.Item;
					if(item!=null && item.code.Equals(col.source.code,StringComparison.OrdinalIgnoreCase))
					{
						from.SelectedIndex = i;
						break;
					}
				}
				for(int i=0;i < to.Items.Count; i++)
				{
					galrarix.Schema.GeneralList.Item item = to.Items[i] as galrarix.Schema.GeneralList.Item;
					if(item!=null && item.code.Equals(col.target.code,StringComparison.OrdinalIgnoreCase))
					{
						to.SelectedIndex = i;
						break;
					}
				}
				for(int i=0;i < op.Items.Count; i++)
				{
					if(op.Items[i].ToString().Equals(col.op,StringComparison.OrdinalIgnoreCase))
					{
						op.SelectedIndex = i;
						break;
					}
				}
			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
			
		}
		/// <summary>
		/// Rebuilds the six join rows for the current join field and needs _fieldItem to be set;
		/// otherwise the first read fails and is logged. The finally block lowers _displayFieldJoin
		/// on every path.
		/// </summary>
		void DisplayFieldJoin()
		{
			try
			{
				_displayFieldJoin = true;

				lbFieldJoinTableError.Visible = false;

				cbFieldJoinFrom2.Items.Clear();
				cbFieldJoinFrom3.Items.Clear();
				cbFieldJoinFrom4.Items.Clear();
				cbFieldJoinFrom5.Items.Clear();
				cbFieldJoinFrom6.Items.Clear();
				cbFieldJoinFrom7.Items.Clear();
				cbFieldJoinTo2.Items.Clear();
				cbFieldJoinTo3.Items.Clear();
				cbFieldJoinTo4.Items.Clear();
				cbFieldJoinTo5.Items.Clear();
				cbFieldJoinTo6.Items.Clear();
				cbFieldJoinTo7.Items.Clear();

				DisplayFieldJoinOpSet(cbFieldJoinOp2);
				DisplayFieldJoinOpSet(cbFieldJoinOp3);
				DisplayFieldJoinOpSet(cbFieldJoinOp4);
				DisplayFieldJoinOpSet(cbFieldJoinOp5);
				DisplayFieldJoinOpSet(cbFieldJoinOp6);
				DisplayFieldJoinOpSet(cbFieldJoinOp7);

				ckFieldLookupWritebackValidation.Checked = _fieldItem.join.writebackValidation;
				ckFieldLookupUseJoin.Checked = _fieldItem.join.driveLookup;
				// Maps the stored join text to the combo: empty or containing "INNER" gives 0,
				// "LEFT" 1, "RIGHT" 2, "FULL" 3, so "LEFT OUTER JOIN" gives 1. Contains is
				// case-sensitive, so "left join" matches no branch and the combo keeps its
				// previous index.
				if(_fieldItem.join.sqlJoinType.Length==0 || _fieldItem.join.sqlJoinType.Contains("INNER"))
				{
					cbFieldJoinSqlType.SelectedIndex = 0;
				}
				else if(_fieldItem.join.sqlJoinType.Contains("LEFT"))
				{
					cbFieldJoinSqlType.SelectedIndex = 1;
				}
				else if(_fieldItem.join.sqlJoinType.Contains("RIGHT"))
				{
					cbFieldJoinSqlType.SelectedIndex = 2;
				}
				else if(_fieldItem.join.sqlJoinType.Contains("FULL"))
				{
					cbFieldJoinSqlType.SelectedIndex = 3;
				}


				// One blank item with an empty Guid heads every source list; the same instance is
				// shared by all six combos.
				galrarix.Schema.GeneralList.Item empty_item = new galrarix.Schema.GeneralList.Item("");
				empty_item.ID = Guid.Empty;
				cbFieldJoinFrom2.Items.Add(empty_item);
				cbFieldJoinFrom3.Items.Add(empty_item);
				cbFieldJoinFrom4.Items.Add(empty_item);
				cbFieldJoinFrom5.Items.Add(empty_item);
				cbFieldJoinFrom6.Items.Add(empty_item);
				cbFieldJoinFrom7.Items.Add(empty_item);
				foreach(galrarix.FormDesigner.FieldItem i in _formItem.fields)
				{
					// Join fields are left out of the source choices; each entry's code is the
					// field's data model code and its ID is derived from that code text.
					if(!i.IsJoin())
					{
						galrarix.Schema.GeneralList.Item item = new galrarix.Schema.GeneralList.Item(i.DatamodelFieldCode(true));
						item.description = i.caption;
						item.ID = galrarix.Library.Data.GuidBasedOnSeedText(item.code);
						cbFieldJoinFrom2.Items.Add(item);
						cbFieldJoinFrom3.Items.Add(item);
						cbFieldJoinFrom4.Items.Add(item);
						cbFieldJoinFrom5.Items.Add(item);
						cbFieldJoinFrom6.Items.Add(item);
						cbFieldJoinFrom7.Items.Add(item);
					}
				}

				// Table codes starting with "FM" show code and description, others only the
				// description, and a missing table shows "???".
				if(_fieldItem.join.tableCode.Length>0)
				{
					if(_fieldItem.join.tableCode.StartsWith("FM"))
					{
						lbFieldJoinTableInfo.Text = _fieldItem.join.tableCode + " / " + _fieldItem.join.tableDescription;
					}
					else
					{
						lbFieldJoinTableInfo.Text = _fieldItem.join.tableDescription;
					}
				}
				else
				{
					lbFieldJoinTableInfo.Text = "???";
				}
				
				// DataLookup Data
				if(_fieldItem.join.tableCode.Length > 0)
				{
					// Asks the data model for the fields of the join table; the loop below reads
					// result cells by position in the order outputs are added here (0 FieldCode, 1
					// FieldId, 2 Category, 3 Description, 4 DataType, 5 Visible, 6 SQLJoin), so
					// adding or reordering outputs shifts those indexes.
					global::galrarix.Query.Command.Item q = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Detail,"System","DmFields");
					q.filter.Add(new galrarix.Query.Command.FilterItem("/ProductCode",global::galrarix.Query.Command.FilterOperator.Equal,"System"));
					q.filter.Add(new galrarix.Query.Command.FilterItem("/TableCode",global::galrarix.Query.Command.FilterOperator.Equal,_fieldItem.join.tableCode));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/FieldCode"));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/FieldId"));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/Category"));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/Description"));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/DataType"));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/Visible"));
					q.output.Add(new global::galrarix.Query.Command.OutputItem("/SQLJoin"));
					
					// Any exception in this block is dropped without a message, leaving the target
					// lists filled only up to the failing row, and the stored columns are still
					// applied below.
					try
					{
						// A "<None>" entry heads each target list so a row can be left without a
						// target.
						galrarix.Schema.GeneralList.Item empty_item2 = new galrarix.Schema.GeneralList.Item("", "<None>");
						cbFieldJoinTo2.Items.Add(empty_item2);
						cbFieldJoinTo3.Items.Add(empty_item2);
						cbFieldJoinTo4.Items.Add(empty_item2);
						cbFieldJoinTo5.Items.Add(empty_item2);
						cbFieldJoinTo6.Items.Add(empty_item2);
						cbFieldJoinTo7.Items.Add(empty_item2);

						galrarix.Query.Data.Results res;

						
						// On a failed query the error label is shown and every target list holds
						// only the "<None>" entry.
						if(!this._gateway.query.Execute(_userSessionID, q,true,out res))
						{
							lbFieldJoinTableError.Visible = true;
							lbFieldJoinTableError.Text = LanguageTextGet("DataModelTable") + ": " + LanguageTextGet("lbFieldJoinTableError");
						}
						else
						{
							// feed the list with the visible enabled fields from the table
							foreach(galrarix.Query.Data.RowItem i in res.row.items)
							{
								galrarix.Schema.GeneralList.Item li = new galrarix.Schema.GeneralList.Item(galrarix.Library.Strings.FormatObject(i.cell[0].value));
								li.ID = galrarix.Library.Data.ValGuid(i.cell[1].value);
								li.other = galrarix.Library.Strings.FormatObject(i.cell[2].value);
								// skip data types we will not use a lookup on
								if(li.other.Equals("Join",StringComparison.OrdinalIgnoreCase)) continue;
								
								
								li.description = galrarix.Library.Strings.FormatObject(i.cell[3].value);
								li.other2 = galrarix.Library.Strings.FormatObject(i.cell[4].value);
								// Rows whose Visible cell is not a yes value are dropped after
								// being read, so they never reach the target lists.
								Boolean visible = galrarix.Library.Data.IsYes(i.cell[5].value);
								li.other3 = galrarix.Library.Strings.FormatObject(i.cell[6].value); // sql join type e.g. 'LEFT OUTER JOIN'
								if(!visible) continue;
								
								cbFieldJoinTo2.Items.Add(li);
								cbFieldJoinTo3.Items.Add(li);
								cbFieldJoinTo4.Items.Add(li);
								cbFieldJoinTo5.Items.Add(li);
								cbFieldJoinTo6.Items.Add(li);
								cbFieldJoinTo7.Items.Add(li);
							}
						}
					}
					catch{}
					// With no stored columns only the criteria message is set; the rows stay at
					// their blank state.
					if(this._fieldItem.join.columns.Count==0)
					{
						lbFieldJoinTableError.Text = LanguageTextGet("FilterCriteria") + ": " + LanguageTextGet("Undefined");
					}
					else
					{
						// Stored columns fill rows 2 to 7 by position, so the first column goes to
						// row 2 and any column past the sixth is counted but not shown.
						int index=0;
						foreach(galrarix.FormDesigner.FieldItemJoinColumnItem i in _fieldItem.join.columns)
						{
							if(index==0)
							{
								DisplayFieldJoinItem(index,i,cbFieldJoinFrom2,cbFieldJoinTo2,cbFieldJoinOp2);
							}
							else if(index==1)
							{
								DisplayFieldJoinItem(index,i,cbFieldJoinFrom3,cbFieldJoinTo3,cbFieldJoinOp3);
							}
							else if(index==2)
							{
								DisplayFieldJoinItem(index,i,cbFieldJoinFrom4,cbFieldJoinTo4,cbFieldJoinOp4);
							}
							else if(index==3)
							{
								DisplayFieldJoinItem(index,i,cbFieldJoinFrom5,cbFieldJoinTo5,cbFieldJoinOp5);
							}
							else if(index==4)
							{
								DisplayFieldJoinItem(index,i,cbFieldJoinFrom6,cbFieldJoinTo6,cbFieldJoinOp6);
							}
							else if(index==5)
							{
								DisplayFieldJoinItem(index,i,cbFieldJoinFrom7,cbFieldJoinTo7,cbFieldJoinOp7);
							}
							index ++;
						}
					}
				}
				else
				{
					lbFieldJoinTableError.Visible = true;
					if(_fieldItem.join.tableCode.Length==0)
					{
						lbFieldJoinTableError.Text = LanguageTextGet("DataModelTable") + ": " + LanguageTextGet("Undefined");
					}
				}
			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
			finally
			{
				_displayFieldJoin = false;
			}
		}

		/// <summary>
		/// Resets the row's colours, sets its icon, then applies the first matching style: grey
		/// text for a disabled field, then light yellow for calculated, light cyan for unique,
		/// lavender for conditional visibility or read-only, and RGB 255,224,192 for an active
		/// array. A disabled unique field therefore shows grey text on white, not cyan.
		/// </summary>
		void DisplayIconStyle(ListViewItem i, galrarix.FormDesigner.FieldItem fi)
		{
			i.ImageKey = "";
			i.BackColor = System.Drawing.Color.White;
			i.ForeColor = System.Drawing.Color.Black;
			i.ImageKey = fi.GetIconKey();
			if(!fi.enabled)
			{
				i.ForeColor = System.Drawing.Color.Gray;
				return;
			}
			if(fi.attr.calculated.Length>0)
			{
				i.BackColor = System.Drawing.Color.LightYellow;
				return;
			}
			if(fi.attr.isUnique)
			{
				i.BackColor = System.Drawing.Color.LightCyan;
				return;
			}
			if(fi.attr.conditionVisible.Length>0 || fi.attr.conditionReadonly.Length>0)
			{
				i.BackColor = System.Drawing.Color.Lavender;
				return;
			}
			
			if(fi.ArrayActive())
			{
				i.BackColor = System.Drawing.Color.FromArgb(255,224,192);
				return;
			}
		}
		/// <summary>
		/// Shows version numbers only when any part is above zero, otherwise leaving the version
		/// boxes as they were. A last-modified year after 1901 counts as set and is shown in local
		/// time. A null modifiedBy is replaced by an empty string on the form item itself.
		/// </summary>
		void DisplayVersion()
		{
			try
			{
				lbVersion.Text = "";
				lbModifiedBy.Text = "";
				// version
				if(_formItem.version.major>0 || _formItem.version.minor>0 || _formItem.version.build>0)
				{
					txVersionMajor.Text = _formItem.version.major.ToString();
					txVersionMinor.Text = _formItem.version.minor.ToString();
					txVersionRev.Text = _formItem.version.build.ToString();
					lbVersion.Text = _formItem.version.ToString(false);
				}
				if(_formItem.version.lastModified.Year>1901)
				{
					lbVersion.Text += " " + _localization.GetText("LastModified") + ": " + _formItem.version.lastModified.ToLocalTime().ToString();
				}
				if(_formItem.modifiedBy==null) _formItem.modifiedBy = "";
				if(_formItem.modifiedBy.Length > 0)
				{
					lbModifiedBy.Text = _localization.GetText("DataModifiedBy") + ": " + _formItem.modifiedBy;
				}

			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
		}
		/// <summary>
		/// Resets every detail control to an empty default and makes the reference and collection
		/// controls visible again, because a join field hides them. It raises _DisplayField;
		/// DisplayFieldDetails lowers it in its finally block.
		/// </summary>
		public void DisplayFieldDetailsClear()
		{
			try
			{
				_DisplayField = true;
				gpFieldDetails.Text = "";
				ckFieldEnabled.Checked = true;
				gpFieldJoin.Visible = false;
				txFieldId.Text = "";
				txFieldId.BackColor = this.txFieldCodeUser.BackColor;
				txFieldCodeUser.Text = "";
				txFieldCaption.Text = "";
				txFieldDescription.Text = "";
				txFieldComments.Text = "";
				lbFieldReference.Visible = true;
				txFieldReference.Visible = true;
				txFieldReference.Text = "";
				txFieldReference2.Text = "";
				cbFieldCollection.Text = "";
				lbFieldICollection.Visible = true;
				cbFieldCollection.Visible = true;
				cbFieldIncomplete.Text = "";
				cbFieldFlagged.Text = "";
				cbFieldDataType.Text = "";
				cbFieldPlaceholder.Text = "";
				cbFieldFormat.Text = "";
				cbFieldDefaultValue.Text = "";
				cbFieldValidation.Text = "";
				cbFormMandatoryStyle.Text = "";
				cbFieldCollection.Text = ""; 				
				txFieldMaxLength.Text = "";
				ckFieldIsUnique.Checked = false;
				ckFieldMandatory.Checked = false;
				ckFieldIsNullable.Checked = false;
				cbFieldLookupMode.Text = "";
			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
		}
		/// <summary>
		/// Clears the panel first, then lays out the join panel, copies the field's values, and
		/// last fills either the join rows or the highlight buttons. A null _fieldItem leaves the
		/// panel cleared.
		/// </summary>
		public void DisplayFieldDetails()
		{
			try
			{
				DisplayFieldDetailsClear();
				_DisplayField = true;
				if(_fieldItem==null) return;
				// join
				if(this._fieldItem.IsJoin())
				{
					gpFieldJoin.Visible = true;
					// The join panel covers the area from the comments label down, e.g. a 600-wide
					// group box with the label at left 10 gives a 580-wide panel, and the height
					// keeps a 5-pixel margin at the bottom.
					gpFieldJoin.Top = lbFieldComments.Top;
					gpFieldJoin.Left = lbFieldComments.Left;
					gpFieldJoin.Width = gpFieldDetails.Width - lbFieldComments.Left * 2;
					gpFieldJoin.Height = gpFieldDetails.Height - (gpFieldJoin.Top + 5);
					lbFieldICollection.Visible = false;
					cbFieldCollection.Visible = false;
					lbFieldReference.Visible = false;
					txFieldReference.Visible = false;
				}
				// details
				gpFieldDetails.Text = LanguageTextGet("Id") + ": " + _fieldItem.id;
				ckFieldEnabled.Checked = _fieldItem.enabled;
				txFieldId.Text = "Q" + _fieldItem.id;
				txFieldCodeUser.Text = _fieldItem.code;
				txFieldCaption.Text = _fieldItem.caption;
				txFieldDescription.Text = _fieldItem.description;
				txFieldComments.Text = _fieldItem.comments;
				txFieldReference.Text = _fieldItem.reference1;
				txFieldReference2.Text = _fieldItem.reference2;
				cbFieldIncomplete.Text = _fieldItem.attr.checkIncomplete;			
				cbFieldFlagged.Text = _fieldItem.attr.checkFlagged;				
				cbFieldDataType.Text = _fieldItem.dataType;
				cbFieldPlaceholder.Text = _fieldItem.attr.placeholder;  
				cbFieldFormat.Text = _fieldItem.attr.format;
				cbFieldDefaultValue.Text = _fieldItem.attr.defaultValue;
				cbFieldValidation.Text = _fieldItem.attr.validation;
				cbFieldErrorMessage.Text = _fieldItem.attr.errorMessage; 				
				// Component and lookup mode are shown camel-cased rather than as stored.
				cbFieldComponent.Text = Strings.CamelCase(_fieldItem.attr.component);
				// A max length of 0 leaves the box empty, as cleared above, instead of showing
				// "0".
				if(_fieldItem.attr.maxLength!=0)
				{
					txFieldMaxLength.Text = _fieldItem.attr.maxLength.ToString();
				}
				ckFieldIsUnique.Checked = _fieldItem.attr.isUnique;
				ckFieldMandatory.Checked = _fieldItem.attr.isMandatory;
				ckFieldIsNullable.Checked = _fieldItem.attr.isNullable;
				cbFieldLookupMode.Text = Strings.CamelCase(_fieldItem.lookup.mode);

				// join
				if(_fieldItem.IsJoin())
				{
					DisplayFieldJoin();
				}
				else
				{
					HighlightButtonDisplay();

				}

			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
			finally
			{
				_DisplayField = false;
			}
		}
		

		private void lvFields_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			try
			{
				// Pending messages are processed first, then state is reset and rebuilt from the
				// current selection, so the deselect and select events of one change both end with
				// the row that is finally selected.
				System.Windows.Forms.Application.DoEvents();
				
				_fieldItem = null;
				_fieldViewItem = null;
				if(lvFields.SelectedItems.Count>=1)
				{
					_fieldItem = lvFields.SelectedItems[0].Tag as galrarix.FormDesigner.FieldItem;
					_fieldViewItem = lvFields.SelectedItems[0];
					DisplayFieldDetails();
				}
				else
				{
					DisplayFieldDetailsClear();
				}

			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
		}

		/// <summary>
		/// Updates one cell of the selected row by column key and reapplies its style, relying on
		/// _fieldViewItem and _fieldItem being set. An unknown key gives index -1, whose exception
		/// is swallowed so only the style is reapplied.
		/// </summary>
		void DisplayFieldRefresh(string key,string value)
		{
			try{_fieldViewItem.SubItems[lvFields.Columns.IndexOfKey(key)].Text = value;}catch{}
			DisplayIconStyle(_fieldViewItem,_fieldItem);
		}


		/// <summary>
		/// The title takes the code from the text box, not from the form item, so it follows edits
		/// as they are typed; failures are ignored.
		/// </summary>
		void DisplayTitle()
		{
			try
			{

				this.Text = LanguageTextGet("FormDesigner") + " / " + LanguageTextGet("Id") + ": " + _formItem.id + " / " + LanguageTextGet("Code") + ": " + txFormCode.Text;
			}
			catch{}
		}
		
		

		#endregion datadisplay
		#region formevents
		/// <summary>
		/// When removing invalid characters shortens the text, the groomed text is assigned back;
		/// that assignment raises this handler again, and the second pass finds nothing to remove
		/// and refreshes the title.
		/// </summary>
		void txFormCode_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(Strings.CodeGroomForInvalidChars(txFormCode.Text).Length!=txFormCode.Text.Length)
				{
					txFormCode.Text = Strings.CodeGroomForInvalidChars(txFormCode.Text);
					
				}
				DisplayTitle();
			}
			catch(Exception exc)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, exc.Message);
			}
		}
		
		#endregion formevents
	}
}
