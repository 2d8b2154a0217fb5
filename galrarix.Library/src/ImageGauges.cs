/*
 * Renders gauges as PNG images returned in memory streams: a full or half donut showing a value as
 * a percentage (DonutPercent), and a half-circle dial with colored bands, ticks and a pointer
 * (DialGauge). Both methods turn string colors into colors, brushes and pens through the ColorGet
 * family, and size text with FontSizeGet, which measures through FontAreaGet. All shapes are laid
 * out on a virtual 1000x1000 square, which Scale, ScaleRev and ScaleRec map to pixels for the
 * measured drawing area. Half shapes are drawn as a full circle whose lower half is then painted
 * over in the background color. The only shared state is the constant target size, and each call
 * builds its own bitmap and stream.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using galrarix;

namespace galrarix.Library {
	/// <summary>
	/// Waardes, geteld als percentage, in vorm van: gevuld rondje, halve cirkel, wijzerplaat
	/// </summary>
	public class ImageGauges {

		/// <summary>
		/// Uses Gray when the string is empty or cannot be read as a color.
		/// </summary>
		public Color ColorGet(string color) {
			return this.ColorGet(color, Color.Gray);
		}
		public Color ColorGet(string color, Color defaultColor) {
			if (color == null || color.Length == 0) { return defaultColor; }
			try {
				// A bare six-character hex value such as "FF8800" gets a leading '#' only if it
				// parses as hex. "Orange" is also six characters, but the parse throws, the inner
				// catch swallows it, and the name goes on unchanged.
				if (color.Length == 6) {
					try {
						Convert.ToInt64(color, 16);
						color = "#" + color;
					} catch { }
				}
				// Any exception from FromHtml, such as one for an unknown name, falls through to
				// the outer catch, which returns the default.
				return ColorTranslator.FromHtml(color);
			} catch {
				return defaultColor;
			}
		}
		/// <summary>
		/// Same parsing rules as ColorGet. A readable color yields a new SolidBrush on each call;
		/// otherwise the caller's default brush is returned as is.
		/// </summary>
		public Brush ColorBrushGet(string color, Brush defaultColor) {
			if (color == null || color.Length == 0)	{ return defaultColor; }
			try {
				if (color.Length == 6) {
					try {
						Convert.ToInt64(color, 16);
						color = "#" + color;
					} catch { }
				}
				return new SolidBrush(ColorTranslator.FromHtml(color));
			} catch {
				return defaultColor;
			}
		}
		/// <summary>
		/// Same parsing rules as ColorGet. A readable color yields a new one-pixel Pen; otherwise
		/// the caller's default pen is returned.
		/// </summary>
		public Pen ColorPenGet(string color, Pen defaultColor) {
			if (color == null || color.Length == 0) { return defaultColor; }
			try {
				if (color.Length == 6) {
					try {
						Convert.ToInt64(color, 16);
						color = "#" + color;
					} catch { }
				}
				return new Pen(ColorTranslator.FromHtml(color));
			} catch {
				return defaultColor;
			}
		}

		/// <summary>
		/// Lettergrootte bepalen op basis van stel afmetingen.
		/// </summary>
		/// <param name="labelSizeX">X schalingswaarde, 1 = normale lettergrootte</param>
		public float FontSizeGet(Graphics objGraphics, int sWidth, int sHeight, float labelSizeX, string label, out SizeF fontArea) {

			// labelSizeX below 3 means automatic sizing. A value of 3 or more is used as an
			// explicit point size: it is measured but never shrunk.
			float labelSize = labelSizeX;
			fontArea = new SizeF();

			// Automatic sizing starts from the smaller side of the area. For example, 300x170
			// gives a basis of 170, which picks 14 points.
			int fontBasis = sWidth;
			if (sHeight < sWidth) fontBasis = sHeight;

			// An empty text is measured as "XXX", so the returned height stays usable. DialGauge
			// relies on this height for its tick margin even when it has no label.
			if (label.Length == 0) {
				label = "XXX";
			}

			if (labelSize < 3) {
				if (fontBasis <= 50) {
					labelSize = 8;
				} else if (fontBasis <= 70) {
					labelSize = 9;
				} else if (fontBasis <= 80) {
					labelSize = 10;
				} else if (fontBasis <= 100) {
					labelSize = 12;
				} else if (fontBasis <= 200) {
					labelSize = 14;
				} else if (fontBasis <= 300) {
					labelSize = 16;
				} else if (fontBasis <= 500) {
					labelSize = 22;
				} else {
					labelSize = 26;
				}
			}

			// When the automatic size is wider than sWidth, the loop re-measures from that size
			// downward in one-point steps and stops at the first size that fits, or at 6 points at
			// the latest. A 12-point start tries 12, 11, 10 and so on.
			fontArea = FontAreaGet(objGraphics, labelSize, label);
			if (labelSizeX < 3 && fontArea.Width > sWidth) {
				for (float i = labelSize; i > 5; i--) {
					labelSize = i;
					fontArea = FontAreaGet(objGraphics, labelSize, label);
					if (fontArea.Width <= sWidth) break;
				}
			}

			return labelSize;
		}

		/// <summary>
		/// Measures the text in Arial at the given point size on the supplied Graphics, so the
		/// result is in that surface's pixels.
		/// </summary>
		public SizeF FontAreaGet(Graphics objGraphics, float labelSize, string label) {

			// toegankelijk maken voor gebruik in dit procedure
			Font vFontText = new Font("Arial", labelSize);

			StringFormat dummyVar = new StringFormat();
			return objGraphics.MeasureString(label, vFontText);

		}

		// schaal werkgebied naar 1000x1000
		private double _targetSize = 1000;
		/// <summary>
		/// Maps a virtual coordinate (0 to 1000) onto a pixel span. Span 300 and value 500 give
		/// 150. Math.Round rounds halves to even, so span 5 and value 100 give 0.5, which becomes
		/// 0.
		/// </summary>
		public int Scale(int size, int value) {
			double d = size;
			double v = value;
			return (int)Math.Round((d / _targetSize) * v, 0);
		}
		/// <summary>
		/// The inverse of Scale, truncated. Span 200 and 50 pixels give 250 virtual units. A zero
		/// span returns 0 rather than dividing by zero.
		/// </summary>
		public int ScaleRev(int size, int value) {
			if (size == 0) return 0;
			return (int)((_targetSize / size) * value);
		}
		/// <summary>
		/// Converts a virtual rectangle to pixels. X and width scale by areaWidth, Y and height by
		/// areaHeight, and the margins are added as plain pixels.
		/// </summary>
		public Rectangle ScaleRec(int areaWidth, int areaHeight, int marginLeft, int marginTop, int x1, int y1, int width, int height) {
			return new Rectangle(marginLeft + Scale(areaWidth, x1), marginTop + Scale(areaHeight, y1), Scale(areaWidth, width), Scale(areaHeight, height));
		}

		/// <summary>
		/// value is read against min and max. label is either literal text or a format code chosen
		/// below, and valueWidth is the ring thickness in pixels.
		/// </summary>
		public MemoryStream DonutPercent(bool half, double value, double min = 0, double max = 100, int sWidth = 100, int sHeight = 100, string label = "", string labelColor = "", float labelSize = 0, string title = "", string titleColor = "", float titleSize = 0, int valueWidth = 50, string valueColor = "", string valueBColor = "", string bColor = "", string labelBottomLeft = "", string labelBottomRight = "") {

			if (bColor.Length == 0) bColor = "White";
			if (valueColor.Length == 0) valueColor = "LightSkyBlue";
			if (labelColor.Length == 0) labelColor = "DimGray";
			if (titleColor.Length == 0) titleColor = "DimGray";
			if (valueBColor.Length == 0) valueBColor = "LightGray";

			// min and max both zero are treated as the default 0 to 100 range.
			if (min == 0 && max == 0) max = 100;

			// With no label, the text is derived as a percentage. For the 0 to 100 range, value 42
			// is divided by 100 and formatted as "42%" (spacing follows the current culture). With
			// max 1, the value is already a fraction.
			if (label.Length == 0) {
				if (min == 0 && max == 100) {
					label = String.Format("{0:P0}", (value / 100));
				} else if (max == 1) {
					label = String.Format("{0:P0}", value);
				} else {
					// Subtracts min as an offset and divides by the span. min = 10, max = 20
					// and value = 15 give 50%.
					double percent = (value - min) / (max - min);
					label = String.Format("{0:P0}", percent);
				}
			} else if (label.Equals("N0") || label.Equals("N1") || label.Equals("N2") || label.Equals("N3") || label.Equals("N4") || label.Equals("P0") || label.Equals("P1") || label.Equals("P2")) {
				// A standard numeric format code is applied to the raw value. For example, "N1"
				// with 12.34 gives "12.3".
				label = String.Format("{0:" + label + "}", value);
			} else if (label.Contains("{")) {
				// Any label containing a brace is used as a composite format with the value as
				// {0}, such as "{0:N0} km".
				label = String.Format(label, value);
			} else if (label.Equals("%")) {
				// "%" treats values above 1 as 0 to 100 and values up to 1 as fractions, so 50 and
				// 0.5 both give "50%".
				if (value > 1) {
					label = String.Format("{0:P0}", (value / 100));
				} else {
					label = String.Format("{0:P0}", value);
				}
			} else if (label.Equals("K")) {
				// These suffix codes append the letter to the number without dividing the value.
				// Any label text not matched above is drawn literally.
				label = String.Format("{0:N0}K", value);
			} else if (label.Equals("k")) {
				label = String.Format("{0:N0}k", value);
			} else if (label.Equals("M")) {
				label = String.Format("{0:N0}M", value);
			} else if (label.Equals("m")) {
				label = String.Format("{0:N0}m", value);
			} else if (label.Contains("{") && label.Contains("}") && label.Contains(":")) {
				label = String.Format(label, value);
			}

			// Foute waarden met betrekking tot schaal corrigeren
			if (min != 0 || max != 100) {
				if (max == 1) {
					value = value * 100;
				} else {
					// andere min en max dan hierboven
					value = ((value - min) / (max - min)) * 100;
				}
			}

			// Bottom labels make the bitmap taller than the requested height.
			bool drawLabelBottom = (labelBottomLeft.Length > 0 || labelBottomRight.Length > 0);

			// Sizes below 10 pixels fall back to defaults for each shape.
			if (half) {
				if (sWidth < 10) sWidth = 300;
				if (sHeight < 10) sHeight = 170;
			} else {
				if (sWidth < 10) sWidth = 200;
				if (sHeight < 10) sHeight = 240;
			}
			// A non-positive thickness defaults to 15% of the requested height in pixels.
			if (valueWidth <= 0) valueWidth = (int)(sHeight * 0.15);

			// With a Transparent background, the hole and the cover areas are first filled white.
			// A fully transparent fill painted over that white changes nothing, so the rest of the
			// image stays transparent while those areas appear white.
			bool bZoom = (bColor.Equals("Transparent", StringComparison.OrdinalIgnoreCase));

			int sHeightComplete = sHeight;

			// The margin is 3% of the height, so 170 pixels gives 5.
			int margin = (int)Math.Round((sHeight * 0.03), 0);
			int sMarginTop = margin;
			int sMarginBottom = sMarginTop;
			if (half) {
				// A half gauge nearly doubles the drawing height so that only the upper half of
				// the circle fits inside the bitmap. For example, 170 becomes 331 minus the
				// 5-pixel margin, which is 326.
				sHeight = (int)(sHeight * 1.95f) - sMarginBottom;
			}

			// A bitmap's size is fixed once it is created, so the bottom-label height is measured
			// on a scratch bitmap first. That adds the font size plus 3 pixels.
			int labelHeight = sHeightComplete;

			if (drawLabelBottom) {

				using (Bitmap objBitmapText = new Bitmap(sWidth, sHeightComplete)) {
					using (Graphics objGraphicsText = Graphics.FromImage(objBitmapText)) {
						// labelSize is overwritten here. An automatic result is at least 6, so the
						// next FontSizeGet call treats it as an explicit size and only re-measures
						// it.
						labelSize = this.FontSizeGet(objGraphicsText, sWidth, sHeight, labelSize, label, out SizeF valueSize);
						labelHeight += Data.ValInt(labelSize) + 3;
					}
				}
			}

			using (Bitmap objBitmap = new Bitmap(sWidth, labelHeight)) {

				using (Graphics objGraphics = Graphics.FromImage(objBitmap)) {

					// Beste lettertype berekenen
					labelSize = this.FontSizeGet(objGraphics, sWidth, sHeight, labelSize, label, out SizeF valueSize);
					// The title is measured even when it is empty, but its size is only used when
					// a title exists.
					titleSize = this.FontSizeGet(objGraphics, sWidth, sHeight, titleSize, title, out SizeF titleSizeF);

					if (title.Length > 0) {
						// A title pushes the circle down by the title height plus half a margin,
						// and shrinks a half gauge's height to match.
						sMarginTop = sMarginTop + (int)titleSizeF.Height + sMarginTop / 2; 
						if (half) sHeight = (sHeight - (int)titleSizeF.Height) + 1;
					}

					int sMarginLeft = (int)Math.Round(sWidth * 0.03, 0);
					int sMarginRight = sMarginLeft;

					// xSize is the available height for the circle. xMarginRight holds the usable
					// width, which is sWidth minus three side margins.
					int xSize = sHeight - sMarginBottom - sMarginTop;
					int xMarginLeft = sMarginLeft;
					int xMarginRight = sWidth - sMarginLeft - sMarginRight - xMarginLeft;

					// This makes the circle area square. If the height is smaller, the width
					// shrinks to it and the circle is centered horizontally; if the height is
					// larger, it is clamped to the width. For a half gauge at 300x170, the height
					// of 316 exceeds the width of 273, so 273 is used. A difference of exactly one
					// pixel leaves both unchanged.
					if (xSize < xMarginRight + 1) {
						xMarginRight = xSize;

						sMarginLeft = (sWidth - xMarginRight) / 2;
						xMarginLeft = sMarginLeft;
					} else if (xSize > xMarginRight + 1) {
						xSize = xMarginRight;
					}

					// The pixel thickness is converted to virtual units of the circle's width. A
					// width of 200 and 50 pixels give 250, leaving an inner diameter of 500. The
					// result is kept at least 1.
					int valueWidthActual = this.ScaleRev(xMarginRight, valueWidth);
					if (valueWidthActual < 1) valueWidthActual = 1;

					objGraphics.Clear(ColorGet(bColor, Color.White));
					objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
					objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;


					// GDI+ angles run clockwise from 3 o'clock. A full donut starts at 12 o'clock
					// with 3.6 degrees per percent, so 25 sweeps 90 degrees. A half donut starts
					// at 9 o'clock with 1.8 degrees per percent, so 100 ends at 3 o'clock.
					float pieStart = -90;
					float sweep = 3.6f * (float)value;
					if (half) {
						pieStart = 180;
						sweep = 3.6f * (float)value / 2;
					}
					Rectangle objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, 0, 0, 1000, 1000);

					// achtergrond tot 100% 
					objGraphics.FillPie(ColorBrushGet(valueBColor, Brushes.White), objRect, 0, 360);

					objGraphics.FillPie(ColorBrushGet(valueColor, Brushes.Orange), objRect, pieStart, sweep);
					// Outlines are drawn at the outer edge and at the inner edge of the ring.
					objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, 0, 0, 1000, 1000);
					objGraphics.DrawEllipse(ColorPenGet(valueBColor, Pens.LightGray), objRect);

					objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, valueWidthActual, valueWidthActual, 1000 - (valueWidthActual * 2), 1000 - (valueWidthActual * 2));
					objGraphics.DrawEllipse(ColorPenGet(valueBColor, Pens.LightGray), objRect);

					// gat
					objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, valueWidthActual + 1, valueWidthActual + 1, 1000 - (valueWidthActual * 2) - 1, 1000 - (valueWidthActual * 2) - 1);
					if (bZoom) {
						objGraphics.FillEllipse(Brushes.White, objRect);
					}
					objGraphics.FillEllipse(ColorBrushGet(bColor, Brushes.White), objRect);

					// halve gauge met rand erachter
					if (half) {
						// witte rand rondom
						int yLine = 502;
						int yMargin = 3;
						if (sHeightComplete <= 200) yMargin = 7;

						objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, (0 - yMargin), (yLine), 1000 + yMargin * 2, 1000);
						if (bZoom) {
							objGraphics.FillRectangle(Brushes.White, objRect);
						}
						objGraphics.FillRectangle(ColorBrushGet(bColor, Brushes.White), objRect);

						// lijnen aan de uiteinden om aan te geven dat het een halfronde gauge is
						objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, 0, (yLine), (valueWidthActual), 2);
						objGraphics.DrawRectangle(ColorPenGet(valueBColor, Pens.LightGray), objRect);
						objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, 1000 - (valueWidthActual), (yLine), valueWidthActual, 2);
						objGraphics.DrawRectangle(ColorPenGet(valueBColor, Pens.LightGray), objRect);
					}

					// DrawString op plek
					if (label.Length > 0) {
						Font objFont = new Font("Arial", labelSize, FontStyle.Bold);
						if (labelSize <= 10) {
							objFont = new Font("Arial", labelSize, FontStyle.Regular);
						}
						StringFormat objFormat = new StringFormat();
						objFormat.Alignment = StringAlignment.Center;
						objFormat.LineAlignment = StringAlignment.Center;
						if (half) {
							objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, 200, 320, 620, 220);
						} else {
							objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, sMarginTop, 200, 400, 620, 200);
						}
						objGraphics.DrawString(label, objFont, ColorBrushGet(labelColor, Brushes.DimGray), objRect, objFormat);
					}

					if (drawLabelBottom) {
						Font objFont = new Font("Arial", labelSize, FontStyle.Bold);
						if (labelSize <= 10) {
							objFont = new Font("Arial", labelSize, FontStyle.Regular);
						}
						StringFormat objFormat = new StringFormat();

						// The bottom labels' y position falls below the circle for a full gauge.
						// For a half gauge it is half the diameter plus the font size and 3
						// pixels.
						int labelBottom = xSize + (int)labelSize + sMarginTop - 3;
						if (half) {
							labelBottom = (xSize / 2) + (int)(labelSize + 3f);
						}

						if (labelBottomLeft.Length > 0) {
							objFormat.Alignment = StringAlignment.Near;
							objFormat.LineAlignment = StringAlignment.Center;
							objRect = new Rectangle(0, labelBottom, this.Scale(xMarginRight, 620), this.Scale(xSize, 220));
							objGraphics.DrawString(labelBottomLeft, objFont, ColorBrushGet(labelColor, Brushes.DimGray), objRect, objFormat);
						}
						if (labelBottomRight.Length > 0) {
							objFormat.Alignment = StringAlignment.Far;
							objFormat.LineAlignment = StringAlignment.Center;

							// This measures the right label's own width. Because labelSize is now
							// explicit, it is not shrunk, and the font chosen above is still the
							// one used for drawing.
							labelSize = FontSizeGet(objGraphics, sWidth, sHeight, labelSize, labelBottomRight, out SizeF fontArea);

							if (half) {
								// The box's x position comes from the image width minus the
								// measured text width and margins, scaled by 620. The text is
								// right-aligned inside the box.
								objRect = new Rectangle(this.Scale(sWidth - ((int)fontArea.Width + (sMarginLeft * 2)), 620), labelBottom, this.Scale(sWidth, 620), this.Scale(xSize, 220));
							} else {
								objRect = new Rectangle(this.Scale(sWidth - ((int)fontArea.Width + (sMarginLeft)), 620), labelBottom, this.Scale(sWidth, 620), this.Scale(xSize, 200));
							}							
							objGraphics.DrawString(labelBottomRight, objFont, ColorBrushGet(labelColor, Brushes.DimGray), objRect, objFormat);
						}
					}

					// Titel tekst
					if (title.Length > 0) {

						Font objFont = new Font("Arial", titleSize, FontStyle.Regular);
						StringFormat objFormat = new StringFormat();
						objFormat.Alignment = StringAlignment.Center;
						objFormat.LineAlignment = StringAlignment.Center;
						
						// The title box spans the full pixel width, starting one margin from the
						// top. Its height is then set to the measured title height plus one.
						objRect = ScaleRec(sWidth, 0, 1, sMarginBottom, 1, 1, 1000, 0);
						objRect.Height = (int)titleSizeF.Height + 1;
						objGraphics.DrawString(title, objFont, ColorBrushGet(titleColor, Brushes.DimGray), objRect, objFormat);
					}

					objGraphics.Flush();

					// Bitmap.Save writes the PNG at the stream's current position and leaves the
					// position after the data, so a reader may need to rewind it.
					var objMemoryStream = new MemoryStream();
					objBitmap.Save(objMemoryStream, ImageFormat.Png);
					return objMemoryStream;
				}
			}
		}

		/// <summary>
		/// Draws a dial that runs over the top from 9 o'clock (valueMin) to 3 o'clock (valueMax).
		/// value1Color fills the whole ring, value2 and value3 start their bands at their own
		/// values, and -77 switches a band off.
		/// </summary>
		public MemoryStream DialGauge(
				double value = 50, double valueMin = 0, double valueMax = 100, int ticks = 5, string tickFormat = "",
				int sWidth = 500, int sHeight = 300, string label = "", string labelColor = "", float labelSize = 0,
				string title = "", string titleColor = "", float titleSize = 0, string pointerColor = "", string bColor = "",
				int valueWidth = 50, string value1Color = "", double value2 = 70, string value2Color = "",
				double value3 = 90, string value3Color = ""
				) {

			int tx = 0;
			int ty = 0;

			int cx = 0;
			int cy = 0;

			// This span converts values into fractions of the 180-degree arc.
			double valSchaal = valueMax - valueMin;

			if (sWidth < 10) sWidth = 300;
			if (sHeight < 10) sHeight = 200;


			if (bColor.Length == 0) bColor = "White";
			if (labelColor.Length == 0) labelColor = "DimGray";
			if (titleColor.Length == 0) titleColor = "DimGray";
			string backgroundColor = "LightGray";
			if (value1Color.Length == 0) value1Color = "LightSkyBlue";
			if (value2Color.Length == 0) value2Color = "Khaki";
			if (value3Color.Length == 0) value3Color = "PaleVioletRed";
			if (pointerColor.Length == 0) pointerColor = "DarkSlateGray";

			
			// A non-positive ring thickness defaults to 10% of the requested height.
			if (valueWidth <= 0) valueWidth = (int)(sHeight * 0.1f);


			bool bZoom = (bColor.Equals("Transparent", StringComparison.OrdinalIgnoreCase));

			// The original format code is kept so the tick texts can reuse it after label has been
			// replaced by the formatted value.
			string labelFormat = label;

			// Unlike DonutPercent, an empty label stays empty and no value text is drawn.
			// Unmatched text is drawn literally.
			if (label.Length > 0) {
				if (label.Equals("N0") || label.Equals("N1") || label.Equals("N2") || label.Equals("P0") || label.Equals("P1") || label.Equals("P2")) {
					label = String.Format("{0:" + label + "}", value);
				} else if (label.Contains("{")) {
					label = String.Format(label, value);
				} else if (label.Equals("%")) {
					if (value > 1) {
						label = String.Format("{0:P0}", (value / 100));
					} else {
						label = String.Format("{0:P0}", value);
					}
				} else if (label.Equals("K")) {
					label = String.Format("{0:N0}K", value);
				} else if (label.Equals("k")) {
					label = String.Format("{0:N0}k", value);
				}
			}

			// slabelHeight keeps the bitmap's pixel height, because sHeight is changed below into
			// the virtual circle height.
			int slabelHeight = sHeight;
			using (Bitmap objBitmap = new Bitmap(sWidth, slabelHeight)) {
			using (Graphics objGraphics = Graphics.FromImage(objBitmap)) {

				// Beste lettertype berekenen
				labelSize = this.FontSizeGet(objGraphics, sWidth, sHeight, labelSize, label, out SizeF valueSize);
				titleSize = this.FontSizeGet(objGraphics, sWidth, sHeight, titleSize, title, out SizeF titleSizeF);
				int margin = (int)Math.Round(sHeight * 0.03, 0);

				int marginTop = margin;
				int marginBottom = margin;


				// twice the height - bottom margin to have invisible circle
				sHeight = (int)(sHeight * 1.95f) - marginBottom;

				// A title moves the dial down and reduces its height by the title height.
				if (title.Length > 0) {
					marginTop += (int)titleSizeF.Height;
					sHeight = (sHeight - (int)titleSizeF.Height) + 1;
				}

				// The bottom margin reserves room for the value label, or only for the tick texts
				// at the arc ends. With neither, it adds just 5 pixels.
				if (label.Length > 0) {
					marginBottom = marginBottom + (int)valueSize.Height + marginBottom / 1;
					sHeight = (sHeight - (int)valueSize.Height) + 1;
				} else if (ticks > 0) {
					marginBottom = marginBottom + (int)valueSize.Height + marginBottom / 2;
				} else {
					marginBottom += 5;
				}


				int sMarginLeft = (int)Math.Round(sWidth * 0.03, 0);
				int sMarginRight = sMarginLeft;

				int xSize = sHeight - marginBottom - marginTop;
				int xMarginLeft = sMarginLeft;
				int xMarginRight = sWidth - sMarginLeft - sMarginRight - xMarginLeft;

				// This squares the drawing area as in DonutPercent, except that it compares
				// against the width minus one.
				if (xSize < xMarginRight - 1) {
					xMarginRight = xSize;

					sMarginLeft = (sWidth - xMarginRight) / 2;
					xMarginLeft = sMarginLeft;
				} else if (xSize > xMarginRight + 1) {
					xSize = xMarginRight;
				}


				int valueWidthActual = this.ScaleRev(xMarginRight, valueWidth);
				if (valueWidthActual < 1) valueWidthActual = 1;

				objGraphics.Clear(ColorGet(bColor, Color.White));
				objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

				float pieStart = 180;
				float sweep = 0;

				// achtergrondcirkel
				Rectangle objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, 0, 0, 1000, 1000);
				if (bZoom) {
					objGraphics.FillPie(Brushes.White, objRect, 0, 360);
				}
				objGraphics.FillPie(ColorBrushGet(value1Color, Brushes.Orange), objRect, 0, 360);

				if (value2 != -77 && value2 > valueMin && value2 < valueMax) {
					// With a 0 to 100 range, value2 of 70 gives a fraction of 0.7. That makes the
					// band start at 306 degrees and sweep 54 degrees to 3 o'clock. value3 of 90
					// starts at 342 degrees and is drawn later, so it covers the end of that band.
					// Values at or beyond the limits are skipped.
					double value2d = (value2 - valueMin) / valSchaal;

					pieStart = 180 + (float)(180 * value2d);
					sweep = 360 - pieStart;

					objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, 0, 0, 1000, 1000);
					objGraphics.FillPie(ColorBrushGet(value2Color, Brushes.Orange), objRect, pieStart, sweep);
				}

				if (value3 != -77 && value3 > valueMin && value3 < valueMax) {
					double value3d = (value3 - valueMin) / valSchaal;

					pieStart = 180 + (float)(180 * value3d);
					sweep = 360 - pieStart;

					objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, 0, 0, 1000, 1000);
					objGraphics.FillPie(ColorBrushGet(value3Color, Brushes.Orange), objRect, pieStart, sweep);
				}

				objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, 0, 0, 1000, 1000);
				objGraphics.DrawEllipse(ColorPenGet(backgroundColor, Pens.LightGray), objRect);


				// Filling the inner disk with the background color leaves only the colored ring.
				objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, valueWidthActual, valueWidthActual, 1000 - (valueWidthActual * 2), 1000 - (valueWidthActual * 2));
				if (bZoom) {
					objGraphics.FillEllipse(Brushes.White, objRect);
				}
				objGraphics.FillEllipse(ColorBrushGet(bColor, Brushes.White), objRect);
				
				// halve gauge met rand erachter
				// witte rand rondom
				int yLine = 502;
				int yMargin = 3;
				if (slabelHeight <= 200) yMargin = 7;
				if (slabelHeight <= 100) yMargin = 12;

				objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, (0 - yMargin), (yLine), 1000 + yMargin * 2, 1000);
				if (bZoom) {
					objGraphics.FillRectangle(Brushes.White, objRect);
				}
				objGraphics.FillRectangle(ColorBrushGet(bColor, Brushes.White), objRect);

				objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, 0, (yLine), (valueWidthActual), 2);
				objGraphics.DrawRectangle(ColorPenGet(backgroundColor, Pens.LightGray), objRect);
				objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, 1000 - (valueWidthActual), (yLine), valueWidthActual, 2);
				objGraphics.DrawRectangle(ColorPenGet(backgroundColor, Pens.LightGray), objRect);


				// stipjes
				int markerSize = 10;
				double borderCircleRadius = 500 - valueWidthActual;
				if (ticks > 0) {
					Pen marker = new Pen(ColorBrushGet("", Brushes.LightGray), markerSize / 4f);

					tx = 500;
					ty = 500;

					// Floating-point division, so any tick count spreads evenly over the arc and
					// the last tick falls at 360. Zero ticks never reach here because of the
					// guard above.
					double cos = 180d / ticks;

					// Tick values step evenly from valueMin. For example, 0 to 100 with 5 ticks
					// gives 0, 20, 40, 60, 80 and 100.
					double p = valueMax - valueMin;

					double t = valueMin;
					double i = p / ticks;

					// Includes both ends, so ticks + 1 marks are drawn.
					// For example, ticks = 5 gives 180, 216, 252, 288, 324 and 360.
					for (double alpha = 180d; alpha <= (360) + cos / 2; alpha += cos) {
						// Screen y grows downward, so angles from 180 to 360 pass over the top. At
						// 270 degrees, the cosine is 0 and the sine is -1, which places the point
						// straight above the center.
						cx = (int)(tx + borderCircleRadius * Math.Cos(alpha * Math.PI / 180));
						cy = (int)(ty + borderCircleRadius * Math.Sin(alpha * Math.PI / 180));

						objGraphics.DrawLine(marker, sMarginLeft + this.Scale(xMarginRight, (500 - (markerSize / 3))), marginTop + this.Scale(xSize, ty), sMarginLeft + this.Scale(xMarginRight, cx), marginTop + this.Scale(xSize, cy));
					}

					// Each line runs from the center to the ring. A disk 30 units inside the ring,
					// filled with the background color, then covers all but the outer 30 units,
					// leaving short tick marks.
					int borderCirclePosition = valueWidthActual + 30;
					objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, borderCirclePosition, borderCirclePosition, 1000 - (borderCirclePosition * 2), 1000 - (borderCirclePosition * 2));
					if (bZoom) {
						objGraphics.FillEllipse(Brushes.White, objRect);
					}
					objGraphics.FillEllipse(ColorBrushGet(bColor, Brushes.White), objRect);

					// Tick text uses 80% of the label size, and at least 8 points.
					float fontSize = labelSize * 0.8f;
					if (fontSize < 8) fontSize = 8f;
					for (double alpha = 180d; alpha <= (360) + cos / 2; alpha += cos) {
						// Tick texts are anchored at 90% of the ring's inner radius, so they sit
						// inside the tick marks.
						cx = (int)(tx + borderCircleRadius * .9 * Math.Cos(alpha * Math.PI / 180));
						cy = (int)(ty + borderCircleRadius * .9 * Math.Sin(alpha * Math.PI / 180));

						Font objFont = new Font("Arial", fontSize, FontStyle.Regular);
						StringFormat objFormat = new StringFormat();
						objFormat.Alignment = StringAlignment.Center;
						objFormat.LineAlignment = StringAlignment.Center;

						// The later Near setting overrides the Center alignment, so each text
						// starts at its anchor. The anchor is shifted left below according to the
						// angle.
						objFormat.Alignment = StringAlignment.Near;
						objFormat.LineAlignment = StringAlignment.Center;

						// Tick values are shown as whole numbers, or with two decimals when
						// valueMax is below 1.
						string s = t.ToString("N0");
						if (valueMax < 1) s = t.ToString("N2");

						// tickFormat accepts a composite format, or a standard format code ending
						// in K or k. For example, "N1K" formats with N1 and appends K. A format
						// that throws leaves the default text.
						if (tickFormat.Length > 0) {
							try {
								if (tickFormat.Contains("{")) {
									s = String.Format(tickFormat, t);
								} else if (tickFormat.EndsWith("K")) {
									s = t.ToString(tickFormat.Replace("K", "")) + "K";
								} else if (tickFormat.EndsWith("k")) {
									s = t.ToString(tickFormat.Replace("k", "")) + "k";
								} else {
									s = t.ToString(tickFormat);
								}
							} catch {
							}
						} else {
							// Without tickFormat, the tick text follows the label's format code.
							// The percent case is chosen by the gauge's own value, not by the tick
							// value.
							if (labelFormat.Contains("{")) {
								s = String.Format(labelFormat, t);
							} else if (labelFormat.Equals("%")) {
								if (value > 1) {
									s = String.Format("{0:P0}", (t / 100));
								} else {
									s = String.Format("{0:P0}", t);
								}
							} else if (labelFormat.Equals("K")) {
								s = String.Format("{0:N0}K", t);
							} else if (labelFormat.Equals("k")) {
								s = String.Format("{0:N0}k", t);
							}
						}

						// The tick value advances only after the current tick's text has been
						// built.
						t = t + i;

						// The text is measured with four extra characters for spacing. Near the
						// top it is centered on the anchor. Past 305 and 325 degrees it is shifted
						// left by 1.1 and 1.5 times its width, and between 215 and 235 by 0.2
						// times. Below 215, at the left end, it is not shifted.
						SizeF sizeF = FontAreaGet(objGraphics, fontSize, s + "XXXX");
						if (alpha >= 235 && alpha <= 305) {
							// midden boven
							cx = cx - (int)sizeF.Width / 2;
						} else if (alpha >= 325) {
							// rechts
							cx = cx - (int)((double)sizeF.Width * 1.5);
						} else if (alpha >= 305) {
							// rechts
							cx = cx - (int)((double)sizeF.Width * 1.1);
						} else if (alpha >= 215) {
							// links
							cx = cx - (int)((double)sizeF.Width * .2);
						}

						// The box is twice the measured width so that the text does not wrap.
						objRect = new Rectangle(sMarginLeft + this.Scale(xMarginRight, cx), marginTop + this.Scale(xSize, cy), (int)sizeF.Width * 2, (int)sizeF.Height + 1);
						objGraphics.DrawString(s, objFont, ColorBrushGet(labelColor, Brushes.DimGray), objRect, objFormat);
					}
				}


				// wijzer
				int pointerSize = 25;
				int x = 500 - pointerSize;
				int y = 500 - pointerSize;

				objRect = this.ScaleRec(xMarginRight, xSize, sMarginLeft, marginTop, x, y, pointerSize * 2, pointerSize * 2);
				objGraphics.FillEllipse(ColorBrushGet(pointerColor, Brushes.OrangeRed), objRect);


				// The pointer stops 5 units short of the ring and is drawn with a 5-pixel pen.
				borderCircleRadius = 500 - (valueWidthActual + 5);
				Pen pointerColor2 = new Pen(ColorBrushGet(pointerColor, Brushes.OrangeRed), markerSize / 2f);
				double borderCirclePlus180 = 180;

				// Values beyond the range pin the pointer one degree past the matching end. Inside
				// the range, 0 to 100 with value 25 gives 225 degrees, which points to the upper
				// left.
				if (value > valueMax) {
					borderCirclePlus180 = 361d;
				} else if (value < valueMin) {
					borderCirclePlus180 = 179d;
				} else {
					double aantal = (value - valueMin) / valSchaal;
					borderCirclePlus180 = 180d + (180 * aantal);
				}

				tx = 500;
				ty = 500;

				cx = (int)(tx + borderCircleRadius * Math.Cos(borderCirclePlus180 * Math.PI / 180));
				cy = (int)(ty + borderCircleRadius * Math.Sin(borderCirclePlus180 * Math.PI / 180));
				objGraphics.DrawLine(pointerColor2, sMarginLeft + this.Scale(xMarginRight, 500 + (markerSize / 2)), marginTop + (markerSize / 2) + this.Scale(xSize, y), sMarginLeft + this.Scale(xMarginRight, cx), marginTop + this.Scale(xSize, cy));

				if (label.Length > 0) {
					Font objFont = new Font("Arial", labelSize, FontStyle.Bold);
					if (labelSize <= 10) {
						objFont = new Font("Arial", labelSize, FontStyle.Regular);
					}
					StringFormat objFormat = new StringFormat();
					objFormat.Alignment = StringAlignment.Center;
					objFormat.LineAlignment = StringAlignment.Center;
					
					// The value label sits in the bottom margin, starting at 70% of the margin
					// height above the bitmap's lower edge.
					objRect = new Rectangle(1, slabelHeight - (int)(marginBottom * 0.7f), sWidth, (int)valueSize.Height + 1);
					objGraphics.DrawString(label, objFont, ColorBrushGet(labelColor, Brushes.DimGray), objRect, objFormat);
				}

				if (title.Length > 0) {
					Font objFont = new Font("Arial", titleSize, FontStyle.Regular);
					StringFormat objFormat = new StringFormat();
					objFormat.Alignment = StringAlignment.Center;
					objFormat.LineAlignment = StringAlignment.Center;
					
					// The title spans the full width at the top of the bitmap.
					objRect = new Rectangle(1, 1, sWidth, (int)titleSizeF.Height + 1);
					objGraphics.DrawString(title, objFont, ColorBrushGet(titleColor, Brushes.DimGray), objRect, objFormat);
				}

				objGraphics.Flush();

				// As in DonutPercent, the PNG is written into a new stream whose position is left
				// after the data.
				var objMemoryStream = new MemoryStream();
				objBitmap.Save(objMemoryStream, ImageFormat.Png);
				return objMemoryStream;
			}
			}
		}
	}
}
