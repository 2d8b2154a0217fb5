/*
 * Draws and edits the dashboard page preview, and also builds the page's URLs and converts colors
 * to and from HTML strings. The tile list _pageItem.items is rebuilt from the list view before
 * drawing, aligning or packing. Tile positions are in page units, and _drawScale converts them to
 * picture-box pixels. On hover, PreviewActionModeSet picks a DrawAction and _drawHoverID;
 * PreviewMouseDown then selects that tile and records the grab offset. PreviewTileAssignAction
 * turns each pointer position into new values in the row location spinners and redraws.
 * PreviewAlign snaps tiles to the page spacing grid, and PreviewPack slides tiles toward the
 * top-left until a pass moves nothing.
 */
using galrarix.Library;
using galrarix.Debug;
using galrarix.Engine;
using galrarix.Eval;
using galrarix.Gateway;
using galrarix.Types;
using galrarix.Query;
using galrarix.Schema.Dash;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
	public partial class QueryDashboard : Form
	{
		/// <summary>
		/// Resets every row-detail control to its default. _clearRow is true for the whole reset
		/// and is set back to false in the finally block, even when a control throws.
		/// </summary>
		private void DisplayTileDetailsClear()
		{
			try
			{
				_clearRow = true;
				gpLineDetails.Text = "";
				txRowCode.Text = "";
				txRowTitle.Text = "";
				txRowDescription.Text = "";
				txRowContentUrl.Text = "";
				txRowContentExpandedUrl.Text = "";
				txRowContentTooltip.Text = "";
				ckRowTileBackColor.Checked = false;
				lbRowTileBackColor.Enabled = false;
				// Each color label gets btCancel's back color as its neutral "no color" look, and
				// its edit controls are disabled along with the unchecked box.
				lbRowTileBackColor.BackColor = btCancel.BackColor;
				btRowTileBackColor.Enabled = false;
				txRowTileBackColor.Enabled = false;
				txRowTileBackColor.Text = "";
				ckRowTitleBackColor.Checked = false;
				lbRowTitleBackColor.Enabled = false;
				lbRowTitleBackColor.BackColor = btCancel.BackColor;
				btRowTitleBackColor.Enabled = false;
				txRowTitleBackColor.Enabled = false;
				txRowTitleBackColor.Text = "";
				ckRowTitleFontColor.Checked = false;
				lbRowTitleFontColor.Enabled = false;
				lbRowTitleFontColor.BackColor = btCancel.BackColor;
				btRowTitleFontColor.Enabled = false;
				txRowTitleFontColor.Enabled = false;
				txRowTitleFontColor.Text = "";
				ckRowTitleHeight.Checked = false;
				spRowTitleHeight.Enabled = false;
				// Default title height is 25. Below, the row selector level is 0, zoom is 1 and
				// the borders list goes to its first entry.
				spRowTitleHeight.Value = 25;
				ckRowTitleFontBold.Checked = false;
				ckRowTitleHide.Checked = false;
				ckRowDescriptionHide.Checked = false;
				ckRowAutoFit.Checked = false;
				ckRowScrollBarsShow.Checked = false;
				ckRowAlwaysOnTop.Checked = false;
				spRowRowSelectorLevel.Value = 0;
				spRowZoom.Value = 1;
				cbRowBorders.SelectedIndex = 0;
				btRowContentCustomHtml.BackColor = Color.Transparent;
			}
			catch (Exception ex)
			{
				// Errors are shown under "Type.Method" and not rethrown, so a failed reset leaves
				// the other controls as they were.
				Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
			finally
			{
				_clearRow = false;
			}
		}

		/// <summary>
		/// Trims the page code, runs it through both grooming helpers, then strips single and
		/// double quotes. If grooming leaves it unchanged, a'b"c becomes abc.
		/// </summary>
		private string GetCode()
		{
			return galrarix.Library.Files.GroomInvalidFileNameChars(galrarix.Library.Strings.CodeGroomForInvalidChars(txPageCode.Text.Trim())).Replace("'", "").Replace("\"", "");
		}

		/// <summary>
		/// Same grooming as GetCode, applied to the group combo text.
		/// </summary>
		private string GetGroup()
		{
			return (galrarix.Library.Files.GroomInvalidFileNameChars(galrarix.Library.Strings.CodeGroomForInvalidChars(cbPageGroup.Text.Trim())).Replace("'", "").Replace("\"", ""));
		}

		/// <summary>
		/// Both parts are groomed before Publish.GetUniqueCode combines them, so the key never
		/// holds quotes.
		/// </summary>
		private string GetUniqueCode()
		{
			return (galrarix.Query.Library.Publish.GetUniqueCode(GetGroup(), GetCode()));
		}

		public string UrlGet()
		{
			string uniqueCode = GetUniqueCode();
			string target = "";
			// getTarget results of -1 and -99 are both treated as "no remote", which leaves target
			// empty; any other value indexes coreRemote.items.
			int pos = _gateway.getTarget(_serviceCode);
			if (pos != (-1) && pos != (-99)) target = _gateway.coreRemote.items[pos].externalRestUrl;
			string url = galrarix.Query.Library.Publish.UrlQuery(target, galrarix.Query.Publish.OutputType.Report, uniqueCode, "");
			// Cuts the report URL at "/Table" and appends the dash page path with the encoded
			// unique code. For example, base/Table/... becomes base/DashPage/?query=code.
			url = galrarix.Library.Strings.MidZ(url, 0, url.IndexOf("/Table")) + "/DashPage/?query=" + galrarix.Library.Data.UrlEncode(uniqueCode);

			return (url);
		}

		public string UrlBaseGet()
		{
			// The base URL is cached in _urlBase after the first non-empty result; an empty result
			// is worked out again on every call.
			if (_urlBase.Length > 0) return (_urlBase);
			string target = "";
			int pos = _gateway.getTarget(_serviceCode);
			if (pos != (-1) && pos != (-99)) target = _gateway.coreRemote.items[pos].externalRestUrl;
			_urlBase = galrarix.Query.Library.Publish.UrlBase(target);
			return (_urlBase);
		}

		public string UrlGroom(string url)
		{
			// Only URLs under the base URL are shortened and lose their usid parameter; other URLs
			// are only trimmed.
			if (url.StartsWith(UrlBaseGet(), StringComparison.OrdinalIgnoreCase))
			{
				url = galrarix.Library.Strings.MidZ(url, UrlBaseGet().Length - 1, url.Length);
				string usid = "", coldef = "";
				// A trailing "&" is added so that a usid parameter at the very end still has a
				// closing delimiter. For example, ...?q=a&usid=42 is checked as ...&usid=42&,
				// FindBlock returns 42, and "&usid=42" is removed.
				string urlCheck = url + "&";
				if (galrarix.Library.Strings.FindBlock("&usid=", "&", ref urlCheck, out coldef, out usid)) url = url.Replace("&usid=" + usid, "");
			}
			return (url.Trim());
		}

		private string ColorHtmlGet(Color color)
		{
			try
			{
				// ColorTranslator.ToHtml returns names rather than hex for named and system
				// colors. Transparent maps to white, names starting with "button" map to #cccccc,
				// and anything else is lower-cased. Any exception yields "".
				string colorHtml = ColorTranslator.ToHtml(color);
				if (colorHtml.Equals("Transparent", StringComparison.OrdinalIgnoreCase)) return ("#ffffff");
				if (colorHtml.StartsWith("button", StringComparison.OrdinalIgnoreCase)) return ("#cccccc");
				return (colorHtml.ToLower());
			}
			catch { return (""); }
		}

		private Color ColorHtmlSet(string color)
		{
			try
			{
				// An empty string, or text FromHtml cannot parse, gives Red.
				if (color.Length == 0) return (Color.Red);
				return (ColorTranslator.FromHtml(color));
			}
			catch { return (Color.Red); }
		}

		/// <summary>
		/// Finds the furthest right and bottom tile edges. It scales the larger of the two (X
		/// counts as at least 1100) to fit the smaller side of the picture box, minus 1%. Example:
		/// a 800x600 box with tiles reaching 1500x900 gives (600-6)/1500 = 0.396. One scale is used
		/// for both axes, which keeps the aspect ratio.
		/// </summary>
		public void PreviewMaxXYAndScaleGet()
		{
			_drawMaxX = 0;
			_drawMaxY = 0;
			foreach (TileItem tile in _pageItem.items)
			{
				if ((tile.position.initLeft + tile.position.initWidth) > _drawMaxX)_drawMaxX = tile.position.initLeft + tile.position.initWidth;
				if ((tile.position.initTop + tile.position.initHeight) > _drawMaxY)_drawMaxY = tile.position.initTop + tile.position.initHeight;
			}

			var drawMaxXY = (double)_drawMaxX;
			if (drawMaxXY < 1100) drawMaxXY = 1100;
			if (_drawMaxY > drawMaxXY) drawMaxXY = (double)_drawMaxY;
			var pcMaxXY = (double)pcPreview.Width;
			if (pcPreview.Height < pcMaxXY) pcMaxXY = (double)pcPreview.Height;
			var borderAdjust = 0.01;
			_drawScale = (pcMaxXY - (pcMaxXY * borderAdjust)) / drawMaxXY;
		}

		public void PreviewRefresh(bool moveMode)
		{
			// Nothing is drawn until the form has been shown.
			if (!_shownDone) return;
			try
			{
				// The old image is detached before it is disposed, so the picture box never holds
				// a disposed bitmap.
				Image oldImage = pcPreview.Image;
				pcPreview.Image = null;
				if (oldImage != null) oldImage.Dispose();
				// The list view is re-read first, so the scale and the drawing use the current
				// tiles.
				SaveDataTilesGet();
				PreviewMaxXYAndScaleGet();
				Pen PenWhite = new Pen(Color.White, 1f);
				Pen PenYellow = new Pen(Color.Yellow, 1f);
				Pen PenBlue = new Pen(Color.Cyan, 3f);
				Pen PenRed = new Pen(Color.Red, 3f);
				Pen PenGray = new Pen(Color.Gray, 1f) { DashStyle = DashStyle.Dash };
				Pen PenYellowDash = new Pen(Color.Yellow, 1f) { DashStyle = DashStyle.Dash };
				Pen PenGreenDash = new Pen(Color.Lime, 2f) { DashStyle = DashStyle.Dash };
				Brush BrushBlack = Brushes.Black;
				Font fontAssist = new Font("Arial", 8f);

				Bitmap bitmap = new Bitmap(pcPreview.Width, pcPreview.Height);
				Graphics graph = Graphics.FromImage(bitmap);
				graph.Dispose();
				graph = Graphics.FromImage(bitmap);
				graph.Clear(Color.DarkSlateGray);
				graph.TextRenderingHint = TextRenderingHint.SingleBitPerPixel;

				Rectangle rect;
				// Dashed outlines of three common screen sizes, scaled like the tiles, with each
				// label drawn at the outline's bottom-right corner.
				rect = new Rectangle(0, 0, (int)(((double)1024d) * _drawScale), (int)(((double)768d) * _drawScale));
				graph.DrawRectangle(PenGray, rect);
				graph.DrawString("1024*768", fontAssist, Brushes.Gray, rect.Size.Width, rect.Size.Height);

				rect = new Rectangle(0, 0, (int)(((double)1920d) * _drawScale), (int)(((double)1080d) * _drawScale));
				graph.DrawRectangle(PenGray, rect);
				graph.DrawString("1920*1080", fontAssist, Brushes.Gray, rect.Size.Width, rect.Size.Height);

				rect = new Rectangle(0, 0, (int)(((double)3840d) * _drawScale), (int)(((double)2160d) * _drawScale));
				graph.DrawRectangle(PenGray, rect);
				graph.DrawString("3840*2160", fontAssist, Brushes.Gray, rect.Size.Width, rect.Size.Height);

				int top = 0, left = 0, width = 0, height = 0, selBottom = 0, selRight = 0, rowCount = 0;
				for (int i = 0; i < _pageItem.items.Count; i++)
				{
					rowCount++;
					Color colorText = Color.Yellow;
					TileItem tile = _pageItem.items[i];

					// The label is the first four characters of the ID's string form, upper-cased.
					string tileIDShort = tile.ID.ToString().Substring(0, 4).ToUpper();
					left = (int)(((double)tile.position.initLeft) * _drawScale);
					top = (int)(((double)tile.position.initTop) * _drawScale);
					width = (int)(((double)tile.position.initWidth) * _drawScale);
					height = (int)(((double)tile.position.initHeight) * _drawScale);
					rect = new Rectangle(left, top, width, height);
					// The selected tile gets four guide lines through its edges across the whole
					// image. Each line is green-dashed when its edge passes the spacing test and
					// yellow-dashed otherwise.
					if (_tileItem != null && tile.ID == _tileItem.ID)
					{
						selBottom = (int)(((double)(tile.position.initTop + tile.position.initHeight)) * _drawScale);
						selRight = (int)(((double)(tile.position.initLeft + tile.position.initWidth)) * _drawScale);

						Pen PenGrid = PenYellowDash;
						// The spacing value is checked for > 0 before the remainder is taken, so a
						// zero spacing never divides by zero. The test also adds rowCount, the
						// 1-based position of the tile in the list.
						if (tile.position.initTop == (int)spPageSpacingTop.Value || spPageSpacingVert.Value > 0 && (int)((tile.position.initTop - spPageSpacingTop.Value) + rowCount) % spPageSpacingVert.Value == 0) PenGrid = PenGreenDash;
						graph.DrawLine(PenGrid, new Point(0, top), new Point(pcPreview.Width, top));
						if (spPageSpacingVert.Value > 0 && (int)((tile.position.initTop + tile.position.initHeight - spPageSpacingTop.Value) + rowCount) % spPageSpacingVert.Value == 0) PenGrid = PenGreenDash; else PenGrid = PenYellowDash;
						graph.DrawLine(PenGrid, new Point(0, selBottom), new Point(pcPreview.Width, selBottom));
						if (tile.position.initLeft == (int)spPageSpacingLeft.Value || spPageSpacingHorz.Value > 0 && (int)((tile.position.initLeft - spPageSpacingLeft.Value) + rowCount) % spPageSpacingHorz.Value == 0) PenGrid = PenGreenDash; else PenGrid = PenYellowDash;
						graph.DrawLine(PenGrid, new Point(left, 0), new Point(left, pcPreview.Height));
						if (spPageSpacingHorz.Value > 0 && (int)((tile.position.initLeft + tile.position.initWidth - spPageSpacingLeft.Value) + rowCount) % spPageSpacingHorz.Value == 0) PenGrid = PenGreenDash; else PenGrid = PenYellowDash;
						graph.DrawLine(PenGrid, new Point(selRight, 0), new Point(selRight, pcPreview.Height));

						// Blue marks the selected tile while a drag is in progress (moveMode) and
						// red otherwise. onTop tiles keep a yellow label.
						if (moveMode) graph.DrawRectangle(PenBlue, rect); else graph.DrawRectangle(PenRed, rect);
						if (tile.onTop) graph.DrawString(tileIDShort, fontAssist, Brushes.Yellow, rect.Left + 2, rect.Top); else graph.DrawString(tileIDShort, fontAssist, Brushes.White, rect.Left + 2, rect.Top);
					}
					else
					{
						// Unselected tiles: onTop tiles are drawn in yellow, all others in white.
						if (tile.onTop)
						{
							graph.DrawRectangle(PenYellow, rect);
							graph.DrawString(tileIDShort, fontAssist, Brushes.Yellow, rect.Left + 2, rect.Top);
						}
						else
						{
							graph.DrawRectangle(PenWhite, rect);
							graph.DrawString(tileIDShort, fontAssist, Brushes.White, rect.Left + 2, rect.Top);
						}
					}
				}
				graph.Flush();
				// The bitmap is handed to the picture box, which keeps it until the next refresh
				// disposes it; the pens, font and graphics are released here.
				pcPreview.Image = bitmap;
				graph.Dispose();
				fontAssist.Dispose();
				PenWhite.Dispose();
				PenYellow.Dispose();
				PenBlue.Dispose();
				PenRed.Dispose();
				PenGray.Dispose();
				PenYellowDash.Dispose();
				PenGreenDash.Dispose();
			}
			catch { }
		}

		public void PreviewAlign()
		{
			try
			{
				SaveDataTilesGet();
				// Each tile is snapped in place, then the preview is redrawn and the detail panel
				// is refreshed so its spinners show the snapped values.
				foreach (TileItem tile in _pageItem.items) PreviewTileAlign(tile);
				PreviewRefresh(false);
				if (_tileItem != null) DisplayTileDetails();
			}
			catch { }
		}

		public void PreviewPack()
		{
			try
			{
				SaveDataTilesGet();
				int counting = 0;
				// Each pass sorts the tiles and moves only the first non-onTop tile that
				// PreviewTilePack shifts, then starts over. It stops when a pass moves nothing, or
				// after item count + 100 passes.
				for (int i = 0; i < _pageItem.items.Count + 100; i++)
				{
					counting++;
					bool afterMoved = false;
					_pageItem.items.Sort();
					for (int t = 0; t < _pageItem.items.Count; t++)
					{
						TileItem tile = _pageItem.items[t];
						if (!tile.onTop && PreviewTilePack(tile))
						{
							afterMoved = true;
							break;
						}
					}
					if (!afterMoved) break;
				}
				PreviewRefresh(false);
				if (_tileItem != null) DisplayTileDetails();
			}
			catch { }
		}

		/// <summary>
		/// Snaps a tile's edges down to the grid border + k*spacing, for each axis whose spacing is
		/// above 1. Returns whether any edge changed; any exception returns false.
		/// </summary>
		public bool PreviewTileAlign(TileItem tile)
		{
			try
			{
				int offsetSpacingWidth = (int)spPageSpacingHorz.Value;
				int offsetSpacingHeight = (int)spPageSpacingVert.Value;
				int offsetBorderLeft = (int)spPageSpacingLeft.Value;
				int offsetBorderTop = (int)spPageSpacingTop.Value;

				bool afterMoved = false;
				if (offsetSpacingWidth > 1)
				{
					if (tile.position.initLeft <= offsetBorderLeft - 1)
					{
						tile.position.initLeft = offsetBorderLeft;
						afterMoved = true;
					}
					else if ((tile.position.initLeft - offsetBorderLeft) % offsetSpacingWidth != 0)
					{
						// Example: border 10, spacing 20, left 47 gives (47-10)/20 = 1, so the new
						// left is 30. Integer division always rounds toward the border.
						tile.position.initLeft = offsetBorderLeft + ((tile.position.initLeft - offsetBorderLeft) / offsetSpacingWidth) * offsetSpacingWidth;
						afterMoved = true;
					}

					// The right edge is snapped separately and the width is changed to fit it, so
					// the left edge stays where it was just placed. A snapped width below one
					// spacing step is ignored so the tile is not given zero or negative width.
					if ((tile.position.initLeft + tile.position.initWidth - offsetBorderLeft) % offsetSpacingWidth != 0)
					{
						// Example: left 30 and width 45 give a right edge at 75. (75-10)/20 = 3
						// puts the snapped edge at 70, so the width becomes 40.
						int width = offsetBorderLeft + ((tile.position.initLeft + tile.position.initWidth - offsetBorderLeft) / offsetSpacingWidth) * offsetSpacingWidth;
						if (width - tile.position.initLeft >= offsetSpacingWidth) tile.position.initWidth = width - tile.position.initLeft;
						afterMoved = true;
					}
				}

				if (offsetSpacingHeight > 1)
				{
					if (tile.position.initTop <= offsetBorderTop - 1)
					{
						tile.position.initTop = offsetBorderTop;
						afterMoved = true;
					}
					else if ((tile.position.initTop - offsetBorderTop) % offsetSpacingHeight != 0)
					{
						tile.position.initTop = offsetBorderTop + ((tile.position.initTop - offsetBorderTop) / offsetSpacingHeight) * offsetSpacingHeight;
						afterMoved = true;
					}

					if ((tile.position.initTop + tile.position.initHeight - offsetBorderTop) % offsetSpacingHeight != 0)
					{
						// Same bottom-edge snap as the right edge. A result shorter than one
						// vertical step keeps the old height but still counts as moved.
						int height = offsetBorderTop + ((tile.position.initTop + tile.position.initHeight - offsetBorderTop) / offsetSpacingHeight) * offsetSpacingHeight;
						if (height - tile.position.initTop >= offsetSpacingHeight) tile.position.initHeight = height - tile.position.initTop;
						afterMoved = true;
					}
				}

				return (afterMoved);
			}
			catch { }
			return (false);
		}

		/// <summary>
		/// Moves one tile up and/or left against its neighbours. minimalLeft collects the target
		/// top and starts at spPageSpacingTop; minimalTop collects the target left and starts at
		/// spPageSpacingLeft. offsetBorderLeft and offsetBorderTop hold those same two spinner
		/// values and are used as the clamps.
		/// </summary>
		public bool PreviewTilePack(TileItem tilePack)
		{
			try
			{
				int offsetSpacingWidth = (int)spPageSpacingHorz.Value;
				int offsetSpacingHeight = (int)spPageSpacingVert.Value;
				int offsetBorderTop = (int)spPageSpacingLeft.Value;
				int offsetBorderLeft = (int)spPageSpacingTop.Value;

				int minimalTop = (int)spPageSpacingLeft.Value;
				int minimalLeft = (int)spPageSpacingTop.Value;

				bool packVertical = ckPagePackVert.Checked;
				bool packHorizontal = ckPagePackHorz.Checked;
				// Leaving both pack boxes unchecked packs in both directions.
				if (!packVertical && !packHorizontal)
				{
					packVertical = true;
					packHorizontal = true;
				}

				bool afterMoved = false;
				if (packVertical)
				{
					bool belowNearbyFound = false;
					// Only non-onTop tiles that overlap horizontally (an edge of tilePack lies
					// within the other tile's span, or tilePack spans it) and whose top is not
					// below tilePack's top count. The target top becomes the largest of their
					// bottom + vertical spacing. Example: a tile at top 10 with height 50 and
					// spacing 5 gives 65.
					foreach (TileItem tile in _pageItem.items)
					{
						if (!tile.ID.Equals(tilePack.ID) && !tile.onTop)
						{
							if ((tilePack.position.initLeft >= tile.position.initLeft && tilePack.position.initLeft <= (tile.position.initLeft + tile.position.initWidth)) ||
								((tilePack.position.initLeft + tilePack.position.initWidth) >= tile.position.initLeft && (tilePack.position.initLeft + tilePack.position.initWidth) <= (tile.position.initLeft + tile.position.initWidth)))
							{
								if (tile.position.initTop + tile.position.initHeight + offsetSpacingHeight > minimalLeft && tile.position.initTop <= tilePack.position.initTop)
								{
									minimalLeft = tile.position.initTop + tile.position.initHeight + offsetSpacingHeight;
									afterMoved = true;
									belowNearbyFound = true;
								}
							}
							else if (tilePack.position.initLeft <= tile.position.initLeft &&
								(tilePack.position.initLeft + tilePack.position.initWidth) >= (tile.position.initLeft + tile.position.initWidth))
							{
								if (tile.position.initTop + tile.position.initHeight + offsetSpacingHeight > minimalLeft && tile.position.initTop <= tilePack.position.initTop)
								{
									minimalLeft = tile.position.initTop + tile.position.initHeight + offsetSpacingHeight;
									afterMoved = true;
									belowNearbyFound = true;
								}
							}
						}
					}
					// With no such tile above, a tile lower than the border moves up to the
					// border.
					if (!belowNearbyFound && tilePack.position.initTop > offsetBorderLeft)
					{
						minimalLeft = offsetBorderLeft;
						afterMoved = true;
					}
				}
				else
				{
					// Vertical packing is off, so the current top is kept.
					minimalLeft = tilePack.position.initTop;
				}

				if (packHorizontal)
				{
					// Mirrors the vertical search: tiles that overlap vertically and lie to the
					// left push the target left to their right edge + horizontal spacing.
					bool rightNearbyFound = false;
					foreach (TileItem tile in _pageItem.items)
					{
						if (!tile.ID.Equals(tilePack.ID) && !tile.onTop)
						{
							if ((tilePack.position.initTop >= tile.position.initTop && tilePack.position.initTop <= (tile.position.initTop + tile.position.initHeight)) ||
								((tilePack.position.initTop + tilePack.position.initHeight) >= tile.position.initTop && (tilePack.position.initTop + tilePack.position.initHeight) <= (tile.position.initTop + tile.position.initHeight)))
							{
								if (tile.position.initLeft + tile.position.initWidth + offsetSpacingWidth > minimalTop && tile.position.initLeft <= tilePack.position.initLeft)
								{
									minimalTop = tile.position.initLeft + tile.position.initWidth + offsetSpacingWidth;
									afterMoved = true;
									rightNearbyFound = true;
								}
							}
							else if (tilePack.position.initTop <= tile.position.initTop &&
								(tilePack.position.initTop + tilePack.position.initHeight) >= (tile.position.initTop + tile.position.initHeight))
							{
								if (tile.position.initLeft + tile.position.initWidth + offsetSpacingWidth > minimalTop && tile.position.initLeft <= tilePack.position.initLeft)
								{
									minimalTop = tile.position.initLeft + tile.position.initWidth + offsetSpacingWidth;
									afterMoved = true;
									rightNearbyFound = true;
								}
							}
						}
					}
					if (!rightNearbyFound && tilePack.position.initLeft > offsetBorderTop)
					{
						minimalTop = offsetBorderTop;
						afterMoved = true;
					}
				}
				else
				{
					minimalTop = tilePack.position.initLeft;
				}

				if (afterMoved)
				{
					// Up to 10 rounds. If the target corner falls within 3 units of another tile's
					// top-left corner, the target left jumps past that tile's right edge +
					// spacing, and the search repeats. Example: a target of (62, 98) near a tile
					// at (60, 100) with width 200 and spacing 5 moves the target left to 305.
					for (int t = 0; t <= 9; t++)
					{
						bool reSearch = false;
						foreach (TileItem tile in _pageItem.items)
						{
							if (!tile.ID.Equals(tilePack.ID) && !tile.onTop && minimalLeft >= tile.position.initTop - 3 && minimalLeft <= tile.position.initTop + 3 &&
								minimalTop >= tile.position.initLeft - 3 && minimalTop <= tile.position.initLeft + 3)
							{
								reSearch = true;
								minimalTop = tile.position.initLeft + tile.position.initWidth + offsetSpacingWidth;
								break;
							}
						}
						if (!reSearch) break;
						_pageItem.items.Sort();
					}
					if (minimalTop < offsetBorderTop) minimalTop = offsetBorderTop;
					if (minimalLeft < offsetBorderLeft) minimalLeft = offsetBorderLeft;
					// When the clamped target equals the current position the result is false,
					// which lets PreviewPack's loop end.
					if (tilePack.position.initTop == minimalLeft && tilePack.position.initLeft == minimalTop) afterMoved = false;
					else
					{
						tilePack.position.initTop = minimalLeft;
						tilePack.position.initLeft = minimalTop;
					}
				}
				return (afterMoved);
			}
			catch { }
			return (false);
		}

		/// <summary>
		/// Converts the pointer into page units and writes the result of the current DrawAction
		/// into the row location spinners, keeping a minimum of 10 for width and height, then
		/// redraws. On release it clears the action and can snap to the grid.
		/// </summary>
		private void PreviewTileAssignAction(bool mouseUp, MouseEventArgs e)
		{
			try
			{
				_previewTitleAdjust = true;
				if (_drawAction == DrawAction.None)
				{
					_drawTileAdjustMode = false;
					pcPreview.Cursor = Cursors.Default;
					return;
				}
				// Nothing changes while _displayRow is set or when no tile is selected.
				if (_displayRow || _tileItem == null) return;
				if (mouseUp)
				{
					_drawTileAdjustMode = false;
					pcPreview.Cursor = Cursors.Default;
				}

				int heightSmallest = 10;
				int widthSmallest = 10;

				// Pixels become page units by dividing by the scale; for example, X 200 at scale
				// 0.4 is 500.
				int dropLeft = (int)((e.Location.X) / (_drawScale));
				int dropTop = (int)((e.Location.Y) / (_drawScale));

				// offsetMinimalLeft reads the top spacing and limits the top; offsetMinimalTop
				// reads the left spacing and limits the left.
				int offsetMinimalLeft = (int)spPageSpacingTop.Value;
				int offsetMinimalTop = (int)spPageSpacingLeft.Value;

				if (_drawAction == DrawAction.Move)
				{
					// Both grab offsets are zero when PreviewMouseDown found no tile, and also
					// when the tile was grabbed exactly at its top-left corner; either way the
					// move is skipped.
					if (_drawMoveOffsetX == 0 && _drawMoveOffsetY == 0) return;
					if (dropLeft < 0) dropLeft = 0;
					if (dropTop < 0) dropTop = 0;

					// New left = pointer minus grab offset, never less than the left spacing.
					// Example: pointer 500 and offset 120 give 380.
					if ((dropLeft - _drawMoveOffsetX) < offsetMinimalTop) spRowLocationLeft.Value = offsetMinimalTop;
					else spRowLocationLeft.Value = dropLeft - _drawMoveOffsetX;

					if ((dropTop - _drawMoveOffsetY) < offsetMinimalLeft) spRowLocationTop.Value = offsetMinimalLeft;
					else spRowLocationTop.Value = dropTop - _drawMoveOffsetY;
				}
				else if (_drawAction == DrawAction.ResizeRight)
				{
					// Width runs from the tile's left to the pointer, with 10 as the floor.
					if (dropLeft - _tileItem.position.initLeft < widthSmallest) spRowLocationWidth.Value = widthSmallest;
					else spRowLocationWidth.Value = dropLeft - _tileItem.position.initLeft;
				}
				else if (_drawAction == DrawAction.ResizeBottom)
				{
					if (dropTop - _tileItem.position.initTop < heightSmallest) spRowLocationHeight.Value = heightSmallest;
					else spRowLocationHeight.Value = dropTop - _tileItem.position.initTop;
				}
				else if (_drawAction == DrawAction.ResizeRightBottom)
				{
					if (dropLeft - _tileItem.position.initLeft < widthSmallest) spRowLocationWidth.Value = widthSmallest;
					else spRowLocationWidth.Value = dropLeft - _tileItem.position.initLeft;

					if (dropTop - _tileItem.position.initTop < heightSmallest) spRowLocationHeight.Value = heightSmallest;
					else spRowLocationHeight.Value = dropTop - _tileItem.position.initTop;
				}
				else if (_drawAction == DrawAction.ResizeLeftTop)
				{
					// The left edge follows the pointer and the width grows by the distance the
					// edge moved left, so the right edge stays put. The top and height then follow
					// the same rule.
					if (dropLeft < 0) dropLeft = 0;
					int widthExpand = _tileItem.position.initLeft - dropLeft;
					if (_tileItem.position.initWidth + widthExpand <= widthSmallest)
					{
						spRowLocationLeft.Value = dropLeft;
						spRowLocationWidth.Value = widthSmallest;
					}
					else
					{
						spRowLocationLeft.Value = dropLeft;
						spRowLocationWidth.Value = _tileItem.position.initWidth + widthExpand;
					}

					if (dropTop <= 0) dropTop = 0;
					int heightExpand = _tileItem.position.initTop - dropTop;
					if (_tileItem.position.initHeight + heightExpand < heightSmallest)
					{
						spRowLocationTop.Value = dropTop;
						spRowLocationHeight.Value = heightSmallest;
					}
					else
					{
						spRowLocationTop.Value = dropTop;
						spRowLocationHeight.Value = _tileItem.position.initHeight + heightExpand;
					}
				}
				else if (_drawAction == DrawAction.ResizeLeft)
				{
					if (dropLeft < 0) dropLeft = 0;
					int widthExpand = _tileItem.position.initLeft - dropLeft;
					if (_tileItem.position.initWidth + widthExpand <= widthSmallest)
					{
						spRowLocationLeft.Value = dropLeft;
						spRowLocationWidth.Value = widthSmallest;
					}
					else
					{
						spRowLocationLeft.Value = dropLeft;
						spRowLocationWidth.Value = _tileItem.position.initWidth + widthExpand;
					}
				}
				else if (_drawAction == DrawAction.ResizeTop)
				{
					if (dropTop < 0) dropTop = 0;
					int heightExpand = _tileItem.position.initTop - dropTop;
					if (_tileItem.position.initHeight + heightExpand < heightSmallest)
					{
						spRowLocationTop.Value = dropTop;
						spRowLocationHeight.Value = heightSmallest;
					}
					else
					{
						spRowLocationTop.Value = dropTop;
						spRowLocationHeight.Value = _tileItem.position.initHeight + heightExpand;
					}
				}

				// While dragging, the preview redraws in move mode (blue); on release it redraws
				// in red and runs the grid align when snap is on.
				PreviewRefresh(!mouseUp);
				if (mouseUp)
				{
					if (ckPreviewSnapToGrid.Checked)
					{
						btRowPreviewAlign_Click(null, null);
					}
				}
			}
			catch
			{ PreviewRefresh(true); }
			finally
			{
				// The action is cleared only on release, so every move event during a drag keeps
				// the action chosen at mouse-down.
				if (mouseUp) _drawAction = DrawAction.None;
				_previewTitleAdjust = false;
			}
		}

		/// <summary>
		/// Hit-tests the pointer in pixels, with a 3-pixel band at each edge. The first tile under
		/// the pointer gives Move. A right or bottom band gives a resize, and left or top bands are
		/// checked only while the action is still Move. Once a resize is chosen, later tiles are
		/// skipped.
		/// </summary>
		private void PreviewActionModeSet(MouseEventArgs e)
		{
			try
			{
			Cursor cursorSet = Cursors.Default;
			DrawAction actionSet = DrawAction.None;

			int dropLeft = e.Location.X;
			int dropTop = e.Location.Y;
			_drawHoverID = Guid.Empty;
			TileItem hoverOnTile = null;
			double onXY = 3d;
			foreach (TileItem tile in _pageItem.items)
			{
				if (!(dropLeft < (int)((double)tile.position.initLeft) * _drawScale) && !(dropTop < (int)((double)tile.position.initTop) * _drawScale) &&
					!(dropLeft > (int)((double)(tile.position.initLeft + tile.position.initWidth)) * _drawScale) && !(dropTop > (int)((double)(tile.position.initTop + tile.position.initHeight)) * _drawScale))
				{
					if (actionSet == DrawAction.None || actionSet == DrawAction.Move)
					{
						if (hoverOnTile == null)
						{
							cursorSet = Cursors.Hand;
							actionSet = DrawAction.Move;
							hoverOnTile = tile;
						}
						if (dropLeft >= (int)(((double)(tile.position.initLeft + tile.position.initWidth)) * _drawScale) - onXY)
						{
							actionSet = DrawAction.ResizeRight;
							cursorSet = Cursors.SizeWE;
							hoverOnTile = tile;
						}
						if (dropTop >= (int)(((double)(tile.position.initTop + tile.position.initHeight)) * _drawScale) - onXY)
						{
							if (actionSet == DrawAction.ResizeRight)
							{
								cursorSet = Cursors.SizeNWSE;
								actionSet = DrawAction.ResizeRightBottom;
								hoverOnTile = tile;
							}
							else
							{
								cursorSet = Cursors.SizeNS;
								actionSet = DrawAction.ResizeBottom;
								hoverOnTile = tile;
							}
						}
						if (actionSet == DrawAction.Move)
						{
							if (dropLeft <= (int)(((double)tile.position.initLeft) * _drawScale) + onXY)
							{
								actionSet = DrawAction.ResizeLeft;
								cursorSet = Cursors.SizeWE;
								hoverOnTile = tile;
							}
							if (dropTop <= (int)(((double)tile.position.initTop) * _drawScale) + onXY)
							{
								if (actionSet == DrawAction.ResizeLeft)
								{
									cursorSet = Cursors.SizeNWSE;
									actionSet = DrawAction.ResizeLeftTop;
									hoverOnTile = tile;
								}
								else
								{
									actionSet = DrawAction.ResizeTop;
									cursorSet = Cursors.SizeNS;
									hoverOnTile = tile;
								}
							}
						}
						// While moving, a later tile whose top-left corner lies inside the hovered
						// tile takes over as the hover, so the nested tile is the one picked.
						if (actionSet == DrawAction.Move && !hoverOnTile.ID.Equals(tile.ID) &&
							tile.position.initLeft >= hoverOnTile.position.initLeft && tile.position.initTop >= hoverOnTile.position.initTop &&
							tile.position.initLeft <= (hoverOnTile.position.initLeft + hoverOnTile.position.initWidth) && tile.position.initTop <= (hoverOnTile.position.initTop + hoverOnTile.position.initHeight))
							hoverOnTile = tile;
					}
				}
			}
			if (hoverOnTile != null) _drawHoverID = hoverOnTile.ID;
			_drawAction = actionSet;
			pcPreview.Cursor = cursorSet;
			}
			catch
			{
				// On any failure the cursor becomes a cross and no action is armed.
				pcPreview.Cursor = Cursors.Cross;
				_drawAction = DrawAction.None;
			}
		}

		/// <summary>
		/// Starts a drag for the action armed on hover. It uses the current selection if that tile
		/// is hovered; otherwise it selects the matching list view row. It then records the grab
		/// offset and applies the action once.
		/// </summary>
		private void PreviewMouseDown(MouseEventArgs e)
		{
			try
			{
				_drawTileAdjustMode = false;
				_drawMoveOffsetX = 0;
				_drawMoveOffsetY = 0;

				if (_drawAction == DrawAction.None) return;
				_drawTileAdjustMode = true;

				TileItem tileSelected = null;

				if (_tileItem != null && _tileItem.ID.Equals(_drawHoverID))
				{
					tileSelected = _tileItem;
				}
				else
				{
					for (int i = 0; i < lvRows.Items.Count; i++)
					{
						TileItem tile = lvRows.Items[i].Tag as TileItem;
						if (tile != null && tile.ID.Equals(_drawHoverID))
						{
							tileSelected = tile;
							lvRows.Items[i].Selected = true;
							break;
						}
					}
				}

				if (tileSelected != null)
				{
					// The offset is the pointer in page units minus the tile's top-left corner.
					// For example, a pointer at 500 on a tile at 380 gives 120, which keeps the
					// tile under the same grab point while it moves.
					_drawMoveOffsetX = (int)(((double)e.Location.X) / (_drawScale)) - tileSelected.position.initLeft;
					_drawMoveOffsetY = (int)(((double)e.Location.Y) / (_drawScale)) - tileSelected.position.initTop;
				}
				PreviewTileAssignAction(false, e);
			}
			catch { }
		}

		/// <summary>
		/// Rebuilds _pageItem.items in list view order from the rows' TileItem tags, skipping rows
		/// without one. Refresh, align and pack all call this first, so the list view is what they
		/// work on.
		/// </summary>
		public void SaveDataTilesGet()
		{
			_pageItem.items.Clear();
			foreach (ListViewItem item in lvRows.Items)
			{
				TileItem tile = item.Tag as TileItem;
				if (tile != null) _pageItem.items.Add(tile);
			}
		}
	}
}
