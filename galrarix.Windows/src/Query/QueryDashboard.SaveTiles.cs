/*
 * Copies the dashboard page editor's fields into _pageItem and commits it through _gateway, and
 * handles the editor's page colour pickers, tile list buttons and per-tile detail controls.
 * Selecting a row in lvRows sets _tileItem and _tileViewItem; the tile detail handlers write into
 * that tile and then call DisplayTileRow so the list row shows the change. Most tile handlers
 * return without writing while _displayRow or _clearRow is set, or while no tile is selected. In
 * each colour group a checkbox enables a button, a label and a text box; the label's BackColor
 * holds the colour, and the text box holds its HTML form.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.Drawing;
using System.ComponentModel;
using System.Security.Policy;
using System.Windows.Forms;
namespace galrarix.Windows.Query

{
	public partial class QueryDashboard : System.Windows.Forms.Form
	{

		/// <summary>
		/// applyMode true keeps the form open after a successful commit (Apply); false sets
		/// DialogResult.OK and closes it (Save). A failed check or a failed commit returns early
		/// and leaves the form open.
		/// </summary>
		private void SaveData(
			bool applyMode
			)
		{
			try
			{
				string vMessage;
				string vCode = GetCode();

				// The checks run before anything is copied into _pageItem, so a rejected code
				// leaves the page object as it was.
				if (vCode.Length == 0)
				{
					MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", txPageCode.Text), LanguageTextGet("DataInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}//if

				// Codes of one or two characters are rejected; for example "AB" fails, while "ABC"
				// passes.
				if (vCode.Length < 3)
				{
					MessageBox.Show(LanguageTextGet("CodeLengthIsTooShortMinIs", "3"), LanguageTextGet("DataInvalid") + ": " + lbPageCode.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}//if

				_pageItem.enabled = ckPageEnabled.Checked;
				_pageItem.code = vCode;
				_pageItem.group = GetGroup();
				_pageItem.title = txPageTitle.Text.Trim();
				_pageItem.description = txPageDescription.Text.Trim();
				_pageItem.author = txPageAuthor.Text.Trim();
				_pageItem.email = txPageEmail.Text.Trim();
				
				_pageItem.grid.packVert = ckPagePackVert.Checked;
				_pageItem.grid.packHorz = ckPagePackHorz.Checked;
				_pageItem.grid.responsive = ckPageResponsiveDesign.Checked;

				// The zoom falls back to 1 unless the spinner holds at least 0.1; a spinner value
				// of 0.05, for example, is saved as 1.
				_pageItem.grid.zoom = 1f;
				if (spPageZoom.Value >= (decimal)0.1)
					_pageItem.grid.zoom = galrarix.Library.Data.ValFloat(spPageZoom.Value);
				
				// An unchecked colour option is stored as an empty string; a checked one is stored
				// as the HTML text of the label's BackColor, not the text typed in the box.
				_pageItem.backgroundColor = "" ;
				if (ckPageBackgroundPage.Checked) _pageItem.backgroundColor = ColorHtmlGet(lbPageBackgroundPage.BackColor);

				_pageItem.tileBackgroundColor = "";
				if (ckPageBackgroundTiles.Checked) _pageItem.tileBackgroundColor = ColorHtmlGet(lbPageBackgroundTiles.BackColor);

                // Combo indexes 0 to 5 map to fixed style names; no selection (-1) or any higher
                // index stores an empty string.
                if (cbPageBorders.SelectedIndex == 0) _pageItem.winBorderStyle = "Default";
                else if (cbPageBorders.SelectedIndex == 1) _pageItem.winBorderStyle = "Shadow";
                else if (cbPageBorders.SelectedIndex == 2) _pageItem.winBorderStyle = "Thin";
                else if (cbPageBorders.SelectedIndex == 3) _pageItem.winBorderStyle = "Medium";
                else if (cbPageBorders.SelectedIndex == 4) _pageItem.winBorderStyle = "Thick";
                else if (cbPageBorders.SelectedIndex == 5) _pageItem.winBorderStyle = "None";
                else _pageItem.winBorderStyle = "";

				_pageItem.imageUrl = txPageImageUrl.Text.Trim();

				_pageItem.styleColor = "";
				// Index 0 leaves the colour empty; any other entry is stored as its trimmed,
				// lower-cased text, so an entry "Blue" is saved as "blue".
				if (cbPageTileContentColors.SelectedIndex > 0) _pageItem.styleColor = cbPageTileContentColors.SelectedItem.ToString().Trim().ToLower();
				_pageItem.styleAttr = "";
				// Indexes 1 to 4 choose a style name; index 0, or anything else, leaves the empty
				// string set just above.
				if (cbPageTileContentBorders.SelectedIndex == 1) _pageItem.styleAttr = "flat";
				if (cbPageTileContentBorders.SelectedIndex == 2) _pageItem.styleAttr = "flat1";
				if (cbPageTileContentBorders.SelectedIndex == 3) _pageItem.styleAttr = "flat2";
				if (cbPageTileContentBorders.SelectedIndex == 4) _pageItem.styleAttr = "borders";

				_pageItem.grid.gapVert = galrarix.Library.Data.ValInt(spPageSpacingVert.Value);
				_pageItem.grid.gapHorz = galrarix.Library.Data.ValInt(spPageSpacingHorz.Value);
				_pageItem.grid.marginLeft = galrarix.Library.Data.ValInt(spPageSpacingLeft.Value);
				_pageItem.grid.marginTop = galrarix.Library.Data.ValInt(spPageSpacingTop.Value);
				// Version numbers are parsed from free text boxes through ValInt, and lastModified
				// takes the local time on every save, Apply included.
				_pageItem.version.major = galrarix.Library.Data.ValInt(txVersionMajor.Text);
				_pageItem.version.minor = galrarix.Library.Data.ValInt(txVersionMinor.Text);
				_pageItem.version.build = galrarix.Library.Data.ValInt(txVersionRev.Text);
				_pageItem.version.lastModified = DateTime.Now;

				// Runs after the page fields are set and before the security fields and the
				// commit, so whatever it places into _pageItem goes out with this commit.
				SaveDataTilesGet();

				_pageItem.security.ownerLocked = ckPageOwnerLock.Checked;
				_pageItem.security.requiresLogon = ckPageRequiresLogon.Checked;

				// The user name comes from the current session; a token is set only when the
				// session is found and carries user details, otherwise the previous userToken
				// stays.
				_pageItem.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);
				galrarix.Gateway.Server.User.SessionItem vSessionItem;
				_gateway.server.user.sessions.FindID(_userSessionID, out vSessionItem);
				if (vSessionItem != null && vSessionItem.userDetails != null)
					_pageItem.security.userToken = galrarix.Server.User.List.UserTokenCreate(vSessionItem.userDetails, "!!!", 14398560);

				// A renamed page is saved under a new unique code, so the entry stored under the
				// original group and code is deleted once the commit succeeds; a change of letter
				// case alone is deleted first, since a database that ignores case would then delete
				// the new page. If that delete fails the user is told, which can leave both the old
				// and the new page on the server.
				bool deleteOriginal = !_newMode && !_pageItem.codeUnique.Equals(_orginalCodeUnique);
				if (deleteOriginal && _pageItem.codeUnique.Equals(_orginalCodeUnique, StringComparison.OrdinalIgnoreCase))
				{
					deleteOriginal = false;
					if (!_gateway.query.DashPageDelete(_userSessionID, _serviceCode, _orginalGroup, _orginalCode, out vMessage))
					{
						MessageBox.Show("Failed to delete old Dashboard page\r\nWill add new code\r\n" + vMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}//if
				}//if

				// The View button is enabled before the commit is tried.
				btView.Enabled = true;

				// On a failed commit the method returns before the _orginal fields are updated, so
				// a later Apply still compares against the last stored code and group.
				if (!_gateway.query.DashPageCommit(_userSessionID, _serviceCode, _pageItem, out vMessage))
				{
					MessageBox.Show("Failed to commit Dashboard page changes\r\n\r\n" + vMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}//if
				if (deleteOriginal && !_gateway.query.DashPageDelete(_userSessionID, _serviceCode, _orginalGroup, _orginalCode, out vMessage))
				{
					MessageBox.Show("Failed to delete old Dashboard page\r\nWill add new code\r\n" + vMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}//if

				// After a successful commit the stored code, group and unique code become the new
				// baseline, so a following Apply will not try to delete the same old entry again.
				_orginalCodeUnique = _pageItem.codeUnique;
				_orginalCode = _pageItem.code;
				_orginalGroup = _pageItem.group;

				// The hint sits 3 pixels above the View button; DoEvents lets it paint before the
				// timer starts, and timer1_Tick hides it again.
				lbRefreshHint.Visible = true;
				lbRefreshHint.Top = btView.Top - (lbRefreshHint.Height + 3); ;
				lbRefreshHint.Left = btView.Left;
				Application.DoEvents();
				timer1.Start();

				DisplayVersion();

				// Only Save closes the form; Apply stays open for further edits.
				if (!applyMode) 
				{
					this.DialogResult = DialogResult.OK;
					this.Close();
				}//if

			}
			catch (Exception vEx)
			{
				// Any exception is shown together with the class and method name rather than
				// thrown on.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Closes without saving; changes made through Apply are already committed and stay.
		/// </summary>
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// The help topic depends on the tab in view: the first tab opens the page topic, any other
		/// tab the details topic.
		/// </summary>
		private void btHelp_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (tcMain.SelectedIndex == 0)
					galrarix.Library.Help.Execute(galrarix.Library.Help.Category.DashboardPage, "DashboardPage");
				else
					galrarix.Library.Help.Execute(galrarix.Library.Help.Category.DashboardPage, "DashboardPageDetails");
			}
			catch
			{
				// If opening the chosen topic throws, help is opened again with an empty topic
				// name for the same category.
				galrarix.Library.Help.Execute(galrarix.Library.Help.Category.DashboardPage, "");
			}//catch
		}

		private void btApply_Click(object sender, System.EventArgs e)
		{
			SaveData(true);
		}

		private void btSave_Click(object sender, System.EventArgs e)
		{
			SaveData(false);
		}

		/// <summary>
		/// Only switches the colour controls on or off; the page colour itself is read from the
		/// label when SaveData runs.
		/// </summary>
		private void ckPageBackgroundPage_CheckedChanged(object sender, System.EventArgs e)
		{
			btPageBackgroundPage.Enabled = ckPageBackgroundPage.Checked;
			lbPageBackgroundPage.Enabled = ckPageBackgroundPage.Checked;
			txPageBackgroundPage.Enabled = ckPageBackgroundPage.Checked;
		}

		/// <summary>
		/// The colour is packed as 0x00BBGGRR, the layout ColorDialog.CustomColors expects; for
		/// R=255, G=128, B=0 that is 0x0080FF (33023). After a pick the label gets the colour and
		/// the text box its HTML form, which raises txPageBackgroundPage_TextChanged. Errors here
		/// are ignored.
		/// </summary>
		private void btPageBackgroundPage_Click(object sender, System.EventArgs e)
		{
			try
			{
				int vRGBColor = lbPageBackgroundPage.BackColor.B << 16 | 
								lbPageBackgroundPage.BackColor.G << 8 | 
								lbPageBackgroundPage.BackColor.R;
				colorDialog1.CustomColors = new int[] { vRGBColor };
				colorDialog1.Color = lbPageBackgroundPage.BackColor;
				if (colorDialog1.ShowDialog() == DialogResult.OK)
				{
					lbPageBackgroundPage.BackColor = colorDialog1.Color;
					txPageBackgroundPage.Text = ColorHtmlGet(colorDialog1.Color);
				}//if
			}
			catch
			{ }//catch
		}

		/// <summary>
		/// Clicking the colour swatch opens the same dialog as the button.
		/// </summary>
		private void lbPageBackgroundPage_Click(object sender, System.EventArgs e)
		{
			btPageBackgroundPage_Click(null, null);
		}

		/// <summary>
		/// Clearing the text box unchecks the option, which in turn disables its controls; other
		/// text is parsed into the label colour, and a parse error is shown through the log. These
		/// page handlers have no _displayRow guard.
		/// </summary>
		private void txPageBackgroundPage_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (txPageBackgroundPage.Text.Trim().Length == 0)
				{
					ckPageBackgroundPage.Checked = false;
					return;
				}
				lbPageBackgroundPage.BackColor = ColorHtmlSet(txPageBackgroundPage.Text);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Same as the page background checkbox, for the tile background colour of the whole page.
		/// </summary>
		private void ckPageBackgroundTiles_CheckedChanged(object sender, System.EventArgs e)
		{
			btPageBackgroundTiles.Enabled = ckPageBackgroundTiles.Checked;
			lbPageBackgroundTiles.Enabled = ckPageBackgroundTiles.Checked;
			txPageBackgroundTiles.Enabled = ckPageBackgroundTiles.Checked;
		}

		/// <summary>
		/// Same packing and dialog flow as the page background picker; the text box update raises
		/// txPageBackgroundTiles_TextChanged.
		/// </summary>
		private void btPageBackgroundTiles_Click(object sender, System.EventArgs e)
		{
			try
			{
				int vRGBColor = lbPageBackgroundTiles.BackColor.B << 16 | 
								lbPageBackgroundTiles.BackColor.G << 8 | 
								lbPageBackgroundTiles.BackColor.R;
				colorDialog1.CustomColors = new int[] { vRGBColor };
				colorDialog1.Color = lbPageBackgroundTiles.BackColor;
				if (colorDialog1.ShowDialog() == DialogResult.OK)
				{
					lbPageBackgroundTiles.BackColor = colorDialog1.Color;
					txPageBackgroundTiles.Text = ColorHtmlGet(colorDialog1.Color);
				}//if
			}
			catch
			{ }//catch
		}

		/// <summary>
		/// Clicking the swatch opens the same dialog as the button.
		/// </summary>
		private void lbPageBackgroundTiles_Click(object sender, System.EventArgs e)
		{
			btPageBackgroundTiles_Click(null, null);
		}

		/// <summary>
		/// An empty box unchecks the tile background option; other text is parsed into the label
		/// colour.
		/// </summary>
		private void txPageBackgroundTiles_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (txPageBackgroundTiles.Text.Trim().Length == 0)
				{
					ckPageBackgroundTiles.Checked = false;
					return;
				}
				lbPageBackgroundTiles.BackColor = ColorHtmlSet(txPageBackgroundTiles.Text);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// With a tile selected, the new tile is a Clone(true) of it with code, description,
		/// comments and content reset, so it keeps the selected tile's other settings; otherwise a
		/// blank TileItem is used.
		/// </summary>
		private void btSideNew_Click(object sender, System.EventArgs e)
		{
			try
			{
				galrarix.Schema.Dash.TileItem vTileItem = new galrarix.Schema.Dash.TileItem();
				vTileItem.code = "T1";

				if (_tileItem != null)
				{
					vTileItem = _tileItem.Clone(true);
					vTileItem.code = "T1";
					vTileItem.description = "";
					vTileItem.comments = "";
					vTileItem.content = new galrarix.Schema.Dash.TileContentItem();
				}//if

				ListViewItem vLvRow;
				
				// Tries T1, T2, ... up to T199 and keeps the first code not already on a row,
				// compared without case; with T1 and T2 in use the new tile gets T3.
				for (int i = 1; i < 200; i++) 
				{
					bool vDuplicate = false;

					vTileItem.code = "T" + i.ToString();
					foreach (ListViewItem vLvItem in lvRows.Items)
					{
						galrarix.Schema.Dash.TileItem vLvTileItem = vLvItem.Tag as galrarix.Schema.Dash.TileItem;
						if (vLvTileItem != null)
						{
							if (vLvTileItem.code.Equals(vTileItem.code, StringComparison.OrdinalIgnoreCase))
							{
								vDuplicate = true;
								break;
							}//if
						}//if
					}//foreach
					if (!vDuplicate)
						break;
				}//for
				// The title is the localized tile word plus the number from the code, so code "T3"
				// gives a title ending in " 3".
				vTileItem.title = LanguageTextGet("DashTile") + " " + vTileItem.code.Replace("T", "");
				// Sizes that are zero or negative fall back to 250 high by 500 wide.
				if (vTileItem.position.initHeight <= 0) 
					vTileItem.position.initHeight = 250;
				if (vTileItem.position.initWidth <= 0) 
					vTileItem.position.initWidth = 500;

				// The size defaults are applied first, so the free spot is looked for with the
				// tile's final size.
				TileLocationFreeSpotSet(vTileItem);

				// The row is added before its Tag is set, then filled by DisplayTileRow.
				vLvRow = new ListViewItem();
				lvRows.Items.Add(vLvRow);
			
				vLvRow.Tag = vTileItem;

				DisplayTileRow(vLvRow, vTileItem);

				// Selecting the new last row raises lvRows_ItemSelectionChanged, which makes the
				// new tile the current one and shows its details.
				if (lvRows.Items.Count > 0)
				{
					lvRows.Items[lvRows.Items.Count-1].Selected = true;
					lvRows.Items[lvRows.Items.Count-1].EnsureVisible();
				}//if
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Needs a non-empty list and a current tile; only a Yes answer deletes, and both No and
		/// Cancel leave the list unchanged.
		/// </summary>
		private void btSideDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				int vFoundIndex = 0;

				if (lvRows.Items.Count <= 0) return;
				if (_tileItem == null) return;
				if (_tileViewItem == null) return;

				if (MessageBox.Show(
					LanguageTextGet("DeleteItemCodeConfirm", _tileItem.code), 
					LanguageTextGet("Delete"),
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question)
					!= DialogResult.Yes)
					return;

				// Rows are matched by the tile's ID rather than its code, since codes are edited
				// freely in the detail box.
				for (int i = 0; i < lvRows.Items.Count; i++)
				{
					galrarix.Schema.Dash.TileItem vLvTileItem = lvRows.Items[i].Tag as galrarix.Schema.Dash.TileItem;
					if (vLvTileItem != null)
						if(vLvTileItem.ID.Equals(_tileItem.ID))
						{
							lvRows.Items.RemoveAt(i);
							// After a removal the row above is selected; removing row 3 selects
							// row 2, while removing row 0 keeps index 0, which is now the next
							// row. If no ID matches, nothing is removed and row 0 is selected.
							if (i <= 0) break;
							vFoundIndex = i-1;
							break;
						}//if
				}//for
				if (lvRows.Items.Count > 0)
				{
					lvRows.Items[vFoundIndex].Selected = true;
					lvRows.Items[vFoundIndex].EnsureVisible();
				}//if
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Moves the selected row one place up by removing it and inserting it again, so row 2
		/// becomes row 1; the top row does not move.
		/// </summary>
		private void btSideMoveUp_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (lvRows.Items.Count <= 1) return;
				if (lvRows.SelectedItems.Count < 1) return;

				ListViewItem vLvItem = lvRows.SelectedItems[0];
				int vLvIndex = vLvItem.Index;

				if (vLvIndex == 0) return;

				lvRows.Items.Remove(vLvItem);
				lvRows.Items.Insert(vLvIndex-1, vLvItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Moves the selected row one place down in the same way; the last row does not move.
		/// </summary>
		private void btSideMoveDown_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (lvRows.Items.Count <= 1) return;
				if (lvRows.SelectedItems.Count < 1) return;
				if (lvRows.SelectedItems[0].Index == lvRows.Items.Count-1) return;

				ListViewItem vLvItem = lvRows.SelectedItems[0];
				int vLvIndex = vLvItem.Index;

				lvRows.Items.Remove(vLvItem);
				lvRows.Items.Insert(vLvIndex+1, vLvItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Needs a current tile; SaveDataTilesGet runs first, as in SaveData, then _pageItem.items
		/// is sorted and DisplayTileAll rebuilds the list from it.
		/// </summary>
		private void btSideSort_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (_tileItem == null) return;

				SaveDataTilesGet();

				_pageItem.items.Sort();
				_pageItem.items.Sort();

				DisplayTileAll();
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		
		/// <summary>
		/// Rebuilds the tile list and then refreshes the preview.
		/// </summary>
		private void btSideRefresh_Click(object sender, System.EventArgs e)
		{
			DisplayTileAll();
			PreviewRefresh(false);
		}

		/// <summary>
		/// One tick hides the refresh hint shown after a save and stops the timer, so the hint
		/// shows once per save.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			lbRefreshHint.Visible = false;
			timer1.Stop();
		}

		/// <summary>
		/// Opens the address from UrlGet through the shell; any failure to start it is ignored.
		/// </summary>
		private void btView_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.ProcessStartInfo vProc = new System.Diagnostics.ProcessStartInfo(this.UrlGet());
				System.Diagnostics.Process.Start(vProc);
			}
			catch
			{ }//catch
		}

		private void lvRows_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}
		
		/// <summary>
		/// The current tile is cleared first, so a deselection leaves _tileItem and _tileViewItem
		/// null until another row is selected; a selected row sets both, shows its details and
		/// refreshes the preview, while a deselection clears the detail controls.
		/// </summary>
		private void lvRows_ItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
		{
			try
			{
				_tileItem = null;
				_tileViewItem = null;

				if (e.IsSelected)
				{
					_tileItem = e.Item.Tag as galrarix.Schema.Dash.TileItem;
					_tileViewItem = e.Item;

					DisplayTileDetails();
					PreviewRefresh(false);
				}
				else 
				{
					DisplayTileDetailsClear();
				}//if

			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// The Delete key goes through btSideDelete_Click, so the same checks and confirmation
		/// apply.
		/// </summary>
		private void lvRows_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete)
				{
					btSideDelete_Click(null, null);
				}//if
			}
			catch
			{ }//catch
		}

		/// <summary>
		/// The trimmed text is stripped of invalid characters by CodeGroomForInvalidChars; when
		/// that changes the length, the box is rewritten, which raises this handler again with
		/// already clean text. For example " T1" becomes "T1".
		/// </summary>
		private void txRowCode_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;
			try
			{
				_tileItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txRowCode.Text.Trim());
				if (_tileItem.code.Length != txRowCode.Text.Length)
				{
					txRowCode.Text = _tileItem.code;
				}//if
                DisplayTileRow(_tileViewItem, _tileItem);
            }
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// TrimEnd keeps leading spaces and drops trailing ones.
		/// </summary>
		private void txRowTitle_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				_tileItem.title = txRowTitle.Text.TrimEnd();
                DisplayTileRow(_tileViewItem, _tileItem);
            }
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		private void txRowDescription_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				_tileItem.description = txRowDescription.Text.TrimEnd();
                DisplayTileRow(_tileViewItem, _tileItem);
            }
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Text that UrlGroom would change is replaced by its groomed form, which raises this
		/// handler again. The media button is enabled only for an empty address or one starting
		/// with "/".
		/// </summary>
		private void txRowContentUrl_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				if (!txRowContentUrl.Text.Equals(UrlGroom(txRowContentUrl.Text)))
					txRowContentUrl.Text = UrlGroom(txRowContentUrl.Text);

				_tileItem.content.url = UrlGroom(txRowContentUrl.Text);
				btRowContentUrlMedia.Enabled = (txRowContentUrl.Text.Length == 0 || txRowContentUrl.Text.StartsWith("/"));

				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Same grooming and media-button rule as the content URL, stored as the tile's
		/// urlExpanded.
		/// </summary>
		private void txRowContentExpandedUrl_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				if (!txRowContentExpandedUrl.Text.Equals(UrlGroom(txRowContentExpandedUrl.Text)))
					txRowContentExpandedUrl.Text = UrlGroom(txRowContentExpandedUrl.Text);
				btRowContentExpandedUrlMedia.Enabled = (txRowContentExpandedUrl.Text.Length == 0 || txRowContentExpandedUrl.Text.StartsWith("/"));
				_tileItem.content.urlExpanded = UrlGroom(txRowContentExpandedUrl.Text);

				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// The tooltip text is stored in the tile's comments field.
		/// </summary>
		private void txRowContentTooltip_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				_tileItem.comments = txRowContentTooltip.Text.TrimEnd();

				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// The controls are switched on or off in every case, while the tile is written only when
		/// _displayRow is not set, so loading a tile into the form does not overwrite its colour.
		/// The colour pickers call this handler directly to store a newly picked colour.
		/// </summary>
		private void ckRowTileBackColor_CheckedChanged(object sender, System.EventArgs e)
		{
			btRowTileBackColor.Enabled = ckRowTileBackColor.Checked;
			lbRowTileBackColor.Enabled = ckRowTileBackColor.Checked;
			txRowTileBackColor.Enabled = ckRowTileBackColor.Checked;

			if (_tileItem == null) return;
			try
			{
				if (ckRowTileBackColor.Checked)
				{
					if (!_displayRow)
					{
						_tileItem.backgroundColor = ColorHtmlGet(lbRowTileBackColor.BackColor);
					}//if
				}
				else
				{
					if (!_displayRow)
					{
						_tileItem.backgroundColor = "";
					}//if
				}//if

				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		private void lbRowTileBackColor_Click(object sender, System.EventArgs e)
		{
			btRowTileBackColor_Click(null, null);
		}

		/// <summary>
		/// After a pick, DoEvents lets the text box event run, and the checkbox handler is called
		/// directly because CheckedChanged does not fire when the box is already checked, yet it is
		/// what copies the colour into the tile.
		/// </summary>
		private void btRowTileBackColor_Click(object sender, System.EventArgs e)
		{
			try
			{
				int vRGBColor = lbRowTileBackColor.BackColor.B << 16 | 
					lbRowTileBackColor.BackColor.G << 8 | 
					lbRowTileBackColor.BackColor.R;
				colorDialog1.CustomColors = new int[] { vRGBColor };
				colorDialog1.Color = lbRowTileBackColor.BackColor;
				if (colorDialog1.ShowDialog() == DialogResult.OK)
				{
					lbRowTileBackColor.BackColor = colorDialog1.Color;
					txRowTileBackColor.Text = ColorHtmlGet(colorDialog1.Color);
					Application.DoEvents();
					ckRowTileBackColor_CheckedChanged(null, null);
				}//if
			}
			catch
			{ }//catch
		}

		/// <summary>
		/// An empty box unchecks the option, and through ckRowTileBackColor_CheckedChanged clears
		/// the tile's colour; other text is parsed into the label colour only.
		/// </summary>
		private void txRowTileBackColor_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				if (txRowTileBackColor.Text.Trim().Length == 0)
				{
					ckRowTileBackColor.Checked= false;
					return;
				}
				lbRowTileBackColor.BackColor = ColorHtmlSet(txRowTileBackColor.Text);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Besides storing the title background, the label's text colour shows the chosen title
		/// font colour, or btApply's text colour when no font colour is set, so the label previews
		/// the title.
		/// </summary>
		private void ckRowTitleBackColor_CheckedChanged(object sender, System.EventArgs e)
		{
			btRowTitleBackColor.Enabled = ckRowTitleBackColor.Checked;
			lbRowTitleBackColor.Enabled = ckRowTitleBackColor.Checked;
			txRowTitleBackColor.Enabled = ckRowTitleBackColor.Checked;

			if (_tileItem == null) return;
			try
			{
				if (ckRowTitleBackColor.Checked)
				{
					if (!_displayRow)
					{
						_tileItem.titleAttri.backgroundColor = ColorHtmlGet(lbRowTitleBackColor.BackColor);
					}//if
				}
				else
				{
					if (!_displayRow)
					{
						_tileItem.titleAttri.backgroundColor = "";
					}//if
				}//if
				if (ckRowTitleFontColor.Checked)
				{
					lbRowTitleBackColor.ForeColor = lbRowTitleFontColor.BackColor;
				}
				else
				{
					lbRowTitleBackColor.ForeColor = btApply.ForeColor;
				}//if

				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Same picker flow; the checkbox handler is called directly to store the colour and
		/// refresh the preview.
		/// </summary>
		private void btRowTitleBackColor_Click(object sender, System.EventArgs e)
		{
			try
			{
				int vRGBColor = lbRowTitleBackColor.BackColor.B << 16 | 
					lbRowTitleBackColor.BackColor.G << 8 | 
					lbRowTitleBackColor.BackColor.R;
				colorDialog1.CustomColors = new int[] { vRGBColor };
				colorDialog1.Color = lbRowTitleBackColor.BackColor;
				if (colorDialog1.ShowDialog() == DialogResult.OK)
				{
					lbRowTitleBackColor.BackColor = colorDialog1.Color;
					txRowTitleBackColor.Text = ColorHtmlGet(colorDialog1.Color);
					Application.DoEvents();
					ckRowTitleBackColor_CheckedChanged(null, null);
				}//if
			}
			catch
			{ }//catch
		}

		/// <summary>
		/// Clicking the swatch opens the same dialog as the button.
		/// </summary>
		private void lbRowTitleBackColor_Click(object sender, System.EventArgs e)
		{
			btRowTitleBackColor_Click(null, null);
		}

		/// <summary>
		/// An empty box unchecks the title background option; other text is parsed into the label
		/// colour.
		/// </summary>
		private void txRowTitleBackColor_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				if (txRowTitleBackColor.Text.Trim().Length == 0)
				{
					ckRowTitleBackColor.Checked= false;
					return;
				}
				lbRowTitleBackColor.BackColor = ColorHtmlSet(txRowTitleBackColor.Text);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Stores or clears the title font colour and updates the preview label, then runs
		/// ckRowTitleBackColor_CheckedChanged, which also stores the title background from its own
		/// checkbox and refreshes the row.
		/// </summary>
		private void ckRowTitleFontColor_CheckedChanged(object sender, System.EventArgs e)
		{
			btRowTitleFontColor.Enabled = ckRowTitleFontColor.Checked;
			lbRowTitleFontColor.Enabled = ckRowTitleFontColor.Checked;
			txRowTitleFontColor.Enabled = ckRowTitleFontColor.Checked;

			if (_tileItem == null) return;
			try
			{
				if (ckRowTitleFontColor.Checked)
				{
					lbRowTitleBackColor.ForeColor = lbRowTitleFontColor.BackColor;
					if (!_displayRow)
					{
						_tileItem.titleAttri.foreColor = ColorHtmlGet(lbRowTitleFontColor.BackColor);
					}//if
				}
				else
				{
					if (!_displayRow)
					{
						_tileItem.titleAttri.foreColor = "";
					}//if
					lbRowTitleBackColor.ForeColor = btApply.ForeColor;
				}//if
				
				ckRowTitleBackColor_CheckedChanged(null, null);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Same picker flow as the other colours, ending in the font colour checkbox handler.
		/// </summary>
		private void btRowTitleFontColor_Click(object sender, System.EventArgs e)
		{
			try
			{
				int vRGBColor = lbRowTitleFontColor.BackColor.B << 16 | 
					lbRowTitleFontColor.BackColor.G << 8 | 
					lbRowTitleFontColor.BackColor.R;
				colorDialog1.CustomColors = new int[] { vRGBColor };
				colorDialog1.Color = lbRowTitleFontColor.BackColor;
				if (colorDialog1.ShowDialog() == DialogResult.OK)
				{
					lbRowTitleFontColor.BackColor = colorDialog1.Color;
					txRowTitleFontColor.Text = ColorHtmlGet(colorDialog1.Color);
					Application.DoEvents();
					ckRowTitleFontColor_CheckedChanged(null, null);
				}//if
			}
			catch
			{ }//catch
		}

		/// <summary>
		/// Clicking the swatch opens the same dialog as the button.
		/// </summary>
		private void lbRowTitleFontColor_Click(object sender, System.EventArgs e)
		{
			btRowTitleFontColor_Click(null, null);
		}

		/// <summary>
		/// An empty box unchecks the font colour option; other text is parsed into the label
		/// colour.
		/// </summary>
		private void txRowTitleFontColor_TextChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				if (txRowTitleFontColor.Text.Trim().Length == 0)
				{
					ckRowTitleFontColor.Checked= false;
					return;
				}
				lbRowTitleFontColor.BackColor = ColorHtmlSet(txRowTitleFontColor.Text);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// The spinner is enabled in every case; the tile stores -1 when the option is off, and the
		/// spinner value when it is on.
		/// </summary>
		private void ckRowTitleHeight_CheckedChanged(object sender, System.EventArgs e)
		{
			spRowTitleHeight.Enabled = ckRowTitleHeight.Checked;

			if (_displayRow || _clearRow || _tileItem == null) return;
			try
			{
				if (!ckRowTitleHeight.Checked)
				{
					_tileItem.titleAttri.height = -1;
				}
				else
				{
					_tileItem.titleAttri.height = galrarix.Library.Data.ValInt(spRowTitleHeight.Value);
				}//if
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// Changes are stored only while a tile is current and the form is not being filled or
		/// cleared.
		/// </summary>
		private void spRowTitleHeight_ValueChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				_tileItem.titleAttri.height = galrarix.Library.Data.ValInt(spRowTitleHeight.Value);
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// The bold flag follows the checkbox as soon as it changes.
		/// </summary>
		private void ckRowTitleFontBold_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;

			try
			{
				_tileItem.titleAttri.bold = ckRowTitleFontBold.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		/// <summary>
		/// The hide flags are written straight to the tile and the row is refreshed.
		/// </summary>
		private void ckRowTitleHide_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;
			try
			{
				_tileItem.titleHide = ckRowTitleHide.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}

		private void ckRowDescriptionHide_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem == null) return;
			try
			{
				_tileItem.descHide = ckRowDescriptionHide.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (Exception vEx)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, vEx.Message);
			}
		}
	}

}
