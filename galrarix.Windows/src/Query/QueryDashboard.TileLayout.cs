/*
 * Event handlers for the dashboard editor form. They copy edits from the tile-row controls into
 * the selected tile item and redraw that row or refresh the layout preview. They also build the
 * report links and a QR code, let the user pick a publisher query for tile content URLs, and pass
 * preview mouse and window-size events to the preview routines. Row option changes go through
 * DisplayTileRow(_tileViewItem, _tileItem), while position changes only call
 * PreviewRefresh(false). The shared fields _tileItem, _tileViewItem and _pageItem hold the
 * selection, and the flags _displayRow, _clearRow, _previewTitleAdjust and _wasMaximized gate when
 * handlers act.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Drawing;
using System.Reflection;
using System.Linq;

using galrarix.Eval;
using galrarix.Library;
using QRCoder;
using galrarix.Types;
using galrarix.Windows.Misc;
using galrarix.Windows.Lookup;
using galrarix.DataProvider;
using galrarix.Debug;

namespace galrarix.Windows.Query
{
	public partial class QueryDashboard : Form
	{
		/*
		** Designer
		*/
		
		private void ckRowAutoFit_CheckedChanged(object sender, EventArgs e)
		{
			// The handler returns without writing anything while _displayRow or _clearRow is set
			// or no tile is selected. The same guard opens every row option and position handler
			// below.
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				// The checkbox value is stored on the item first, so DisplayTileRow redraws the
				// row from the updated item rather than from the control.
				_tileItem.fitToSize = ckRowAutoFit.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ckRowScrollBarsShow_CheckedChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				_tileItem.showScrollBars = ckRowScrollBarsShow.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ckRowAlwaysOnTop_CheckedChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				_tileItem.onTop = ckRowAlwaysOnTop.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void cbRowBorders_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				// The style is reset to an empty string before matching, so index 0 or any index
				// outside 1 to 5 stores "". For example, index 3 stores "Medium" and index 5
				// stores the literal "None".
				_tileItem.tileBorderStyle = "";
			
				if (cbRowBorders.SelectedIndex ==1)
					_tileItem.tileBorderStyle = "Shadow";
				else
				if (cbRowBorders.SelectedIndex ==2)
					_tileItem.tileBorderStyle = "Thin";
				else
				if (cbRowBorders.SelectedIndex ==3)
					_tileItem.tileBorderStyle = "Medium";
				else
				if (cbRowBorders.SelectedIndex ==4)
					_tileItem.tileBorderStyle = "Thick";
				else
				if (cbRowBorders.SelectedIndex ==5)
					_tileItem.tileBorderStyle = "None";

				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void spRowRowSelectorLevel_ValueChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				// ValInt turns the spinner's decimal Value into the integer stored on the item.
				_tileItem.rowSelectLevel= galrarix.Library.Data.ValInt(spRowRowSelectorLevel.Value);
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void spRowZoom_ValueChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				// ValFloat stores the zoom as a float, and the row is then redrawn with it.
				_tileItem.zoom = galrarix.Library.Data.ValFloat(spRowZoom.Value);
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void spRowLocationTop_ValueChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				// Position edits skip the row redraw and only refresh the preview, and they skip
				// even that while _previewTitleAdjust is set. The empty catch drops any failure
				// without a message.
				_tileItem.position.initTop	= galrarix.Library.Data.ValInt(spRowLocationTop.Value);
				if (!_previewTitleAdjust)
					PreviewRefresh(false);
			}
			catch
			{
			}
		}

		private void spRowLocationLeft_ValueChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				_tileItem.position.initLeft = galrarix.Library.Data.ValInt(spRowLocationLeft.Value);
				if (!_previewTitleAdjust)
					PreviewRefresh(false);
			}
			catch
			{
			}
		}

		private void spRowLocationWidth_ValueChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				_tileItem.position.initWidth = galrarix.Library.Data.ValInt(spRowLocationWidth.Value);
				if (!_previewTitleAdjust)
					PreviewRefresh(false);
			}
			catch
			{
			}
		}

		private void spRowLocationHeight_ValueChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				_tileItem.position.initHeight = galrarix.Library.Data.ValInt(spRowLocationHeight.Value);
				if (!_previewTitleAdjust)
					PreviewRefresh(false);
			}
			catch
			{
			}
		}

		private void btRowContentCustomHtml_Click(object sender, EventArgs e)
		{
			try
			{
				string buffer = _tileItem.content.html;

				// The editor opens on the tile's current HTML and gets the gateway, session and
				// service code through SetOptions before it is shown.
				EditText D	= new EditText(LanguageTextGet("Content") + " - " + LanguageTextGet("CustomHTML"), galrarix.Windows.Lookup.Reference.Category.CustomHtml, buffer, _localization);
				D.SetOptions(_gateway, _userSessionID, _serviceCode, null);
				
				D._overrideReference = true;
				
				if (D.ShowDialog() ==DialogResult.OK)
				{
					string article	= D.GetBuffer();
					
					// Text that is empty once GroomWhiteSpace has run clears the stored HTML and
					// resets the button colour. Anything else is stored and turns the button pale
					// green, so the colour shows whether the tile carries custom HTML.
					if (Strings.GroomWhiteSpace(article).Length ==0)
					{
						_tileItem.content.html = "";
						btRowContentCustomHtml.BackColor = Color.Transparent;
					}
					else
					{
						_tileItem.content.html = article;
						btRowContentCustomHtml.BackColor = Color.PaleGreen;
					}
				}
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void txReportLink_TextChanged(object sender, EventArgs e)
		{
		}

		private void tabLinks_Click(object sender, EventArgs e)
		{
		}

		private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Tabs are matched by Name. Selecting the tiles tab refreshes the preview, and
				// selecting the links tab rebuilds both links and the QR image each time it is
				// shown.
				if (tcMain.SelectedTab.Name.Equals("tabTiles"))
				{
					PreviewRefresh(false);
				}
				else
				if (tcMain.SelectedTab.Name.Equals("tabLinks"))
				{
					txReportLink.Text	= UrlGet();
					// The locked link is the plain link with "&lock=1" appended, joined with "&"
					// rather than "?".
					txReportLinkLocked.Text = txReportLink.Text + "&lock=1";
					
					// QR
					try
					{
						string				text			= txReportLink.Text;
						// Level L is the lowest QR error-correction level, which gives the
						// smallest code for a given URL.
						QRCodeGenerator.ECCLevel eccLevel	= QRCodeGenerator.ECCLevel.L;
						
						using(QRCodeGenerator qrGenerator = new QRCodeGenerator())
						{
							using(QRCodeData qrCodeData = qrGenerator.CreateQrCode(text, eccLevel, false, false))
							{
								using(QRCode qrCode = new QRCode(qrCodeData))
								{
									// Each QR module is drawn 5 pixels wide in dark blue on white
									// with no icon. The picture box is then sized to the image
									// plus 5 pixels each way and the image is centred. A failure
									// here is swallowed by the inner catch, so the link text stays
									// filled in.
									pcReportQR.BackgroundImage = qrCode.GetGraphic(5, Color.DarkBlue, Color.White, null, 0, 6, true);
									pcReportQR.Size	= new Size(pcReportQR.BackgroundImage.Height + 5, pcReportQR.BackgroundImage.Width + 5);
									pcReportQR.SizeMode = PictureBoxSizeMode.CenterImage;
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
	
		private void btReportLink_Click(object sender, EventArgs e)
		{
			try
			{
				galrarix.Library.Misc.ClipBoard(txReportLink.Text);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btReportLinkLocked_Click(object sender, EventArgs e)
		{
			try
			{
				galrarix.Library.Misc.ClipBoard(txReportLinkLocked.Text);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Lets the user choose a publisher for the URL in the given text box. The current query
		/// code is taken from the URL and looked up in the System/Publisher reference, and the
		/// chosen value is written back as the query parameter. The media URL dialog then opens on
		/// the result.
		/// </summary>
		private void TileContentUrlGet(TextBox textBox)
		{
			try
			{
				string buffer = textBox.Text.Trim();

				string	code = "";
				// If the URL has no "query=", the code stays empty and the lookup starts with an
				// empty filter value.
				if (buffer.Contains("query="))
				{
					// Turning "?" into "&" and adding a trailing "&" lets a query parameter in
					// first or last place be found by one pattern. For example,
					// "/Report/?query=abc&x=1" becomes "/Report/&query=abc&x=1&".
					string block = buffer.Replace("?", "&") + "&";
					
					string left, right;
					if (Strings.FindBlock("&query=", "&", ref block, out right, out left))
					{
						// The block between "&query=" and "&" is URL-decoded to give the code the
						// lookup filter starts from.
						code = Data.UrlDecode(left);
					}
				}
				
				galrarix.Query.Command.Item item	= new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "System", "Publisher");
				item.serviceCode		= _serviceCode;

				item.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal));
				// The filter holds exactly one item, added just above, so items[0] is the
				// /UniqueCode equality test and receives the current code as its only value.
				item.filter.items[0].items.Add(new galrarix.Query.Command.FilterValue(code));
				_gateway.query.Validate(_userSessionID, ref item, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None);

				galrarix.Windows.Lookup.Generic F = new galrarix.Windows.Lookup.Generic(_gateway);
				// Nothing changes unless the lookup window reports a selection.
				if (F.Display(_userSessionID, item, 0, galrarix.Windows.Lookup.Generic.DisplayMode.Auto))
				{
					// The chosen value is read back from the same filter item into right.
					galrarix.Query.Library.Filter.GetDisplayWindowValues(item.filter.items[0], item.mode, out string right, out _, out _, out _);

					// With no previous code, the whole text is replaced by a fresh
					// "/Report/?query=" link, so any other content of the box is dropped.
					if (code.Length ==0)
						buffer = "/Report/?query=" + galrarix.Library.Data.UrlEncode(right.Trim());
					else
					{
						// The added "&" makes the replace match the full parameter value, so
						// "query=ab&" cannot match inside "query=abc". ReplaceLast then removes
						// the trailing "&" again.
						buffer = buffer + "&";

						buffer = buffer.Replace("query=" + code + "&", "query=" + Data.UrlEncode(right.Trim()) + "&");
						
						if (buffer.EndsWith("&"))
							buffer = Strings.ReplaceLast(buffer, "&", "");
					}
					
					textBox.Text = buffer;

					// After the query is set, the media URL dialog opens on the new URL, and only
					// OK replaces the text with its _url.
					QueryDashboardMediaUrl D = new QueryDashboardMediaUrl(_gateway, _userSessionID, _serviceCode, buffer, _localization);
					if (D.ShowDialog() ==DialogResult.OK)
					{
						textBox.Text = D._url;
					}
				}
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btRowContentUrl_Click(object sender, EventArgs e)
		{
			try
			{
				TileContentUrlGet(txRowContentUrl);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btRowContentExpandedUrl_Click(object sender, EventArgs e)
		{
			try
			{
				TileContentUrlGet(txRowContentExpandedUrl);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btRowContentUrlMedia_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the media URL dialog on the tile's URL directly, without the publisher
				// lookup, and keeps the text unless OK is pressed.
				QueryDashboardMediaUrl D = new QueryDashboardMediaUrl(_gateway, _userSessionID, _serviceCode, txRowContentUrl.Text, _localization);
				if (D.ShowDialog() ==DialogResult.OK)
				{
					txRowContentUrl.Text = D._url;
				}
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btRowContentExpandedUrlMedia_Click(object sender, EventArgs e)
		{
			try
			{
				QueryDashboardMediaUrl D = new QueryDashboardMediaUrl(_gateway, _userSessionID, _serviceCode, txRowContentExpandedUrl.Text, _localization);
				if (D.ShowDialog() ==DialogResult.OK)
				{
					txRowContentExpandedUrl.Text = D._url;
				}
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		
		/*
		** Preview
		*/
		
		private void pcPreview_MouseMove(object sender, MouseEventArgs e)
		{
			// While adjust mode is on, each mouse move feeds PreviewTileAssignAction with false.
			// Otherwise the move only updates the action mode for the cursor position.
			if (_drawTileAdjustMode)
			{
				PreviewTileAssignAction(false, e);
				return;
			}
			
			PreviewActionModeSet(e);
		}

		private void pcPreview_MouseUp(object sender, MouseEventArgs e)
		{
			// Mouse up passes true to PreviewTileAssignAction, which ends the adjustment begun by
			// PreviewMouseDown.
			PreviewTileAssignAction(true, e);
		}
		
		private void pcPreview_MouseDown(object sender, MouseEventArgs e)
		{
			PreviewMouseDown(e);
		}

		private void QueryDashboard_ResizeEnd(object sender, EventArgs e)
		{
			PreviewRefresh(false);
		}

		private void btPreviewAlign_Click(object sender, EventArgs e)
		{
			PreviewAlign();
		}

		private void btPreviewPack_Click(object sender, EventArgs e)
		{
			PreviewPack();
		}

		private void pcPreview_Click(object sender, EventArgs e)
		{
		}

		private void btRowPreviewAlign_Click(object sender, EventArgs e)
		{
			if (_tileItem is null)
				return;
			
			// SaveDataTilesGet runs before the tile is aligned, and DisplayTileDetails and
			// PreviewRefresh show the result afterwards.
			SaveDataTilesGet();
			
			PreviewTileAlign(_tileItem);
			
			DisplayTileDetails();
			PreviewRefresh(false);
		}

		private void btRowPreviewPack_Click(object sender, EventArgs e)
		{
			if (_tileItem is null)
				return;
			
			SaveDataTilesGet();
			
			// The page's tile list is sorted before PreviewTilePack, which is then called twice on
			// the same tile.
			_pageItem.items.Sort();
			
			PreviewTilePack(_tileItem);
			PreviewTilePack(_tileItem);
			
			DisplayTileDetails();
			PreviewRefresh(false);
		}
		
		private void QueryDashboard_AutoSizeChanged(object sender, EventArgs e)
		{
			PreviewRefresh(false);
		}

		private void QueryDashboard_MaximizedBoundsChanged(object sender, EventArgs e)
		{
			PreviewRefresh(false);
		}

		private void QueryDashboard_MaximumSizeChanged(object sender, EventArgs e)
		{
			PreviewRefresh(false);
		}

		private void QueryDashboard_MinimumSizeChanged(object sender, EventArgs e)
		{
			PreviewRefresh(false);
		}

		private void QueryDashboard_DockChanged(object sender, EventArgs e)
		{
			PreviewRefresh(false);
		}

		private void QueryDashboard_Resize(object sender, EventArgs e)
		{
			// During a resize, the preview refreshes only on entering the maximized state or on
			// returning to normal from it. _wasMaximized records the first case so the second can
			// be detected, and other size changes are left to ResizeEnd.
			if (this.WindowState == FormWindowState.Maximized)
			{
				PreviewRefresh(false);
				
				_wasMaximized = true;
				
				return;
			}

			if (this.WindowState == FormWindowState.Normal && _wasMaximized)
			{
				PreviewRefresh(false);
				
				_wasMaximized = false;
				
				return;
			}
		}
		
		private void ckRowHeaderFreeze_CheckedChanged(object sender, EventArgs e)
		{
			if (_displayRow || _clearRow || _tileItem is null)
				return;
			
			try
			{
				_tileItem.headerFreeze = ckRowHeaderFreeze.Checked;
				DisplayTileRow(_tileViewItem, _tileItem);
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the container that holds the form's components, then lets the base form
			// release the rest.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
