/*
 * Lays out chart map, colour, legend, size and axis settings controls with ranges, defaults,
 * tooltips and handlers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Policy;
using Microsoft.Win32;

using System.Text;

using galrarix.Engine;

namespace galrarix.Windows.Query
{
    public partial class QueryPublish : System.Windows.Forms.Form
    {
        /// <summary>
        /// Decimal arrays hold value and scale: {5,0,0,65536} is 0.5, {10,0,0,131072} is 0.10, and
        /// sign bit -2147483648 makes -90.
        /// </summary>
        private void InitializeComponentPart4() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryPublish));
            this.label40.AccessibleDescription = "";
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(16, 118);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(76, 17);
            this.label40.TabIndex = 6;
            this.label40.Text = "Geo JSON";
            //
            // label39
            //
            this.label39.AccessibleDescription = "";
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(16, 27);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(69, 17);
            this.label39.TabIndex = 5;
            this.label39.Text = "KML/KMZ";
            //
            // txChartMapOverlayUrlGeoJson1
            //
            this.txChartMapOverlayUrlGeoJson1.Location = new System.Drawing.Point(17, 138);
            this.txChartMapOverlayUrlGeoJson1.Name = "txChartMapOverlayUrlGeoJson1";
            this.txChartMapOverlayUrlGeoJson1.Size = new System.Drawing.Size(455, 23);
            this.txChartMapOverlayUrlGeoJson1.TabIndex = 4;
            this.toolTip1.SetToolTip(this.txChartMapOverlayUrlGeoJson1, resources.GetString("txChartMapOverlayUrlGeoJson1.ToolTip"));
            //
            // txChartMapOverlayUrlKml2
            //
            this.txChartMapOverlayUrlKml2.Location = new System.Drawing.Point(17, 89);
            this.txChartMapOverlayUrlKml2.Name = "txChartMapOverlayUrlKml2";
            this.txChartMapOverlayUrlKml2.Size = new System.Drawing.Size(455, 23);
            this.txChartMapOverlayUrlKml2.TabIndex = 3;
            //
            // txChartMapOverlayUrlKml1
            //
            this.txChartMapOverlayUrlKml1.Location = new System.Drawing.Point(17, 52);
            this.txChartMapOverlayUrlKml1.Name = "txChartMapOverlayUrlKml1";
            this.txChartMapOverlayUrlKml1.Size = new System.Drawing.Size(455, 23);
            this.txChartMapOverlayUrlKml1.TabIndex = 2;
            this.toolTip1.SetToolTip(this.txChartMapOverlayUrlKml1, resources.GetString("txChartMapOverlayUrlKml1.ToolTip"));
            //
            // txChartAdditionalCenterLatLng
            //
            this.txChartAdditionalCenterLatLng.Location = new System.Drawing.Point(143, 98);
            this.txChartAdditionalCenterLatLng.Name = "txChartAdditionalCenterLatLng";
            this.txChartAdditionalCenterLatLng.Size = new System.Drawing.Size(369, 23);
            this.txChartAdditionalCenterLatLng.TabIndex = 5;
            this.toolTip1.SetToolTip(this.txChartAdditionalCenterLatLng, resources.GetString("txChartAdditionalCenterLatLng.ToolTip"));
            //
            // label36
            //
            this.label36.AccessibleDescription = "AlignmentCentre";
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(17, 101);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(50, 17);
            this.label36.TabIndex = 4;
            this.label36.Text = "Center";
            //
            // txChartAdditionalZoom
            //
            this.txChartAdditionalZoom.Location = new System.Drawing.Point(144, 63);
            this.txChartAdditionalZoom.Name = "txChartAdditionalZoom";
            this.txChartAdditionalZoom.Size = new System.Drawing.Size(54, 23);
            this.txChartAdditionalZoom.TabIndex = 3;
            this.toolTip1.SetToolTip(this.txChartAdditionalZoom, "Used in Google maps to override the default zoom\r\n\r\ne.g. 0  or 19 \r\n\r\nWhere 19 is" +
                    " the maximum zoom level and 4 is generally show a whole country.\r\n");
            //
            // label35
            //
            this.label35.AccessibleDescription = "Zoom";
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(17, 66);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(44, 17);
            this.label35.TabIndex = 2;
            this.label35.Text = "Zoom";
            //
            // txChartAdditionalApiKey
            //
            this.txChartAdditionalApiKey.Location = new System.Drawing.Point(144, 31);
            this.txChartAdditionalApiKey.Name = "txChartAdditionalApiKey";
            this.txChartAdditionalApiKey.Size = new System.Drawing.Size(368, 23);
            this.txChartAdditionalApiKey.TabIndex = 1;
            this.toolTip1.SetToolTip(this.txChartAdditionalApiKey, resources.GetString("txChartAdditionalApiKey.ToolTip"));
            //
            // ckChartEnabled
            //
            this.ckChartEnabled.AccessibleDescription = "Enabled";
            this.ckChartEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckChartEnabled.AutoSize = true;
            this.ckChartEnabled.Checked = true;
            this.ckChartEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckChartEnabled.Location = new System.Drawing.Point(848, 3);
            this.ckChartEnabled.Name = "ckChartEnabled";
            this.ckChartEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckChartEnabled.TabIndex = 35;
            this.ckChartEnabled.Text = "Enabled";
            this.ckChartEnabled.UseVisualStyleBackColor = true;
            //
            // gpChartColor
            //
            this.gpChartColor.AccessibleDescription = "Colour";
            this.gpChartColor.Controls.Add(this.ckChartCustomizeColors);
            this.gpChartColor.Controls.Add(this.groupBox2);
            this.gpChartColor.Controls.Add(this.ckChartDataColorsFlat);
            this.gpChartColor.Controls.Add(this.cbChartBackgroundColor);
            this.gpChartColor.Controls.Add(this.cbChartDataColors);
            this.gpChartColor.Controls.Add(this.lbChartDataColor);
            this.gpChartColor.Controls.Add(this.lbChartBackgroundColor);
            this.gpChartColor.Controls.Add(this.btChartCustomizeColors);
            this.gpChartColor.Location = new System.Drawing.Point(10, 451);
            this.gpChartColor.Margin = new System.Windows.Forms.Padding(2);
            this.gpChartColor.Name = "gpChartColor";
            this.gpChartColor.Padding = new System.Windows.Forms.Padding(2);
            this.gpChartColor.Size = new System.Drawing.Size(392, 223);
            this.gpChartColor.TabIndex = 53;
            this.gpChartColor.TabStop = false;
            this.gpChartColor.Text = "Colour";
            //
            // ckChartCustomizeColors
            //
            this.ckChartCustomizeColors.AccessibleDescription = "ColourCustomize";
            this.ckChartCustomizeColors.AutoSize = true;
            this.ckChartCustomizeColors.Location = new System.Drawing.Point(227, 16);
            this.ckChartCustomizeColors.Name = "ckChartCustomizeColors";
            this.ckChartCustomizeColors.Size = new System.Drawing.Size(139, 21);
            this.ckChartCustomizeColors.TabIndex = 59;
            this.ckChartCustomizeColors.Text = "Customize Colors";
            this.toolTip1.SetToolTip(this.ckChartCustomizeColors, "Specifiy your own colours of the chart series.\r\nThe colours are assigned based on" +
                    " the order of the data categories.");
            this.ckChartCustomizeColors.UseVisualStyleBackColor = true;
            this.ckChartCustomizeColors.CheckedChanged += new System.EventHandler(this.ckChartCustomizeColors_CheckedChanged);
            //
            // groupBox2
            //
            this.groupBox2.AccessibleDescription = "ColourBand";
            this.groupBox2.Controls.Add(this.txChartBandColorMin);
            this.groupBox2.Controls.Add(this.spChartBandColorOpactiy);
            this.groupBox2.Controls.Add(this.label28);
            this.groupBox2.Controls.Add(this.cbChartBandColor);
            this.groupBox2.Controls.Add(this.txChartBandColorMax);
            this.groupBox2.Controls.Add(this.label27);
            this.groupBox2.Controls.Add(this.label26);
            this.groupBox2.Controls.Add(this.label25);
            this.groupBox2.Controls.Add(this.cbChartBandColorSelector);
            this.groupBox2.Location = new System.Drawing.Point(13, 120);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(375, 99);
            this.groupBox2.TabIndex = 63;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Colour Band";
            //
            // txChartBandColorMin
            //
            this.txChartBandColorMin.Location = new System.Drawing.Point(236, 72);
            this.txChartBandColorMin.MaxLength = 20;
            this.txChartBandColorMin.Name = "txChartBandColorMin";
            this.txChartBandColorMin.Size = new System.Drawing.Size(112, 23);
            this.txChartBandColorMin.TabIndex = 63;
            this.txChartBandColorMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txChartBandColorMin.TextChanged += new System.EventHandler(this.txChartBandColorMin_TextChanged);
            //
            // spChartBandColorOpactiy
            //
            this.spChartBandColorOpactiy.DecimalPlaces = 2;
            this.spChartBandColorOpactiy.Increment = new decimal(new int[] {
            10,
            0,
            0,
            131072});
            this.spChartBandColorOpactiy.Location = new System.Drawing.Point(154, 74);
            this.spChartBandColorOpactiy.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spChartBandColorOpactiy.Name = "spChartBandColorOpactiy";
            this.spChartBandColorOpactiy.Size = new System.Drawing.Size(55, 23);
            this.spChartBandColorOpactiy.TabIndex = 78;
            this.spChartBandColorOpactiy.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.spChartBandColorOpactiy.ValueChanged += new System.EventHandler(this.spChartBandColorOpactiy_ValueChanged);
            //
            // label28
            //
            this.label28.AccessibleDescription = "ColourOpacity";
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(151, 53);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(56, 17);
            this.label28.TabIndex = 77;
            this.label28.Text = "Opacity";
            //
            // cbChartBandColor
            //
            this.cbChartBandColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartBandColor.FormattingEnabled = true;
            this.cbChartBandColor.Location = new System.Drawing.Point(10, 72);
            this.cbChartBandColor.Name = "cbChartBandColor";
            this.cbChartBandColor.Size = new System.Drawing.Size(128, 25);
            this.cbChartBandColor.TabIndex = 72;
            this.cbChartBandColor.SelectedIndexChanged += new System.EventHandler(this.cbChartBandColor_SelectedIndexChanged);
            //
            // txChartBandColorMax
            //
            this.txChartBandColorMax.Location = new System.Drawing.Point(236, 30);
            this.txChartBandColorMax.MaxLength = 20;
            this.txChartBandColorMax.Name = "txChartBandColorMax";
            this.txChartBandColorMax.Size = new System.Drawing.Size(112, 23);
            this.txChartBandColorMax.TabIndex = 64;
            this.txChartBandColorMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txChartBandColorMax.TextChanged += new System.EventHandler(this.txChartBandColorMax_TextChanged);
            //
            // label27
            //
            this.label27.AccessibleDescription = "DataMaximum";
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(236, 13);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(66, 17);
            this.label27.TabIndex = 75;
            this.label27.Text = "Maximum";
            //
            // label26
            //
            this.label26.AccessibleDescription = "DataMinimum";
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(236, 53);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(63, 17);
            this.label26.TabIndex = 74;
            this.label26.Text = "Minimum";
            //
            // label25
            //
            this.label25.AccessibleDescription = "Colour";
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(10, 53);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(49, 17);
            this.label25.TabIndex = 73;
            this.label25.Text = "Colour";
            //
            // cbChartBandColorSelector
            //
            this.cbChartBandColorSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartBandColorSelector.FormattingEnabled = true;
            this.cbChartBandColorSelector.Location = new System.Drawing.Point(10, 21);
            this.cbChartBandColorSelector.Name = "cbChartBandColorSelector";
            this.cbChartBandColorSelector.Size = new System.Drawing.Size(128, 25);
            this.cbChartBandColorSelector.TabIndex = 62;
            this.cbChartBandColorSelector.SelectedIndexChanged += new System.EventHandler(this.cbChartBandColorSelector_SelectedIndexChanged);
            //
            // ckChartDataColorsFlat
            //
            this.ckChartDataColorsFlat.AccessibleDescription = "Flat";
            this.ckChartDataColorsFlat.AutoSize = true;
            this.ckChartDataColorsFlat.Location = new System.Drawing.Point(142, 16);
            this.ckChartDataColorsFlat.Name = "ckChartDataColorsFlat";
            this.ckChartDataColorsFlat.Size = new System.Drawing.Size(53, 21);
            this.ckChartDataColorsFlat.TabIndex = 61;
            this.ckChartDataColorsFlat.Text = "Flat";
            this.ckChartDataColorsFlat.UseVisualStyleBackColor = true;
            //
            // cbChartBackgroundColor
            //
            this.cbChartBackgroundColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartBackgroundColor.FormattingEnabled = true;
            this.cbChartBackgroundColor.Location = new System.Drawing.Point(13, 90);
            this.cbChartBackgroundColor.Name = "cbChartBackgroundColor";
            this.cbChartBackgroundColor.Size = new System.Drawing.Size(181, 25);
            this.cbChartBackgroundColor.TabIndex = 67;
            //
            // cbChartDataColors
            //
            this.cbChartDataColors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartDataColors.FormattingEnabled = true;
            this.cbChartDataColors.Location = new System.Drawing.Point(12, 39);
            this.cbChartDataColors.Name = "cbChartDataColors";
            this.cbChartDataColors.Size = new System.Drawing.Size(182, 25);
            this.cbChartDataColors.TabIndex = 52;
            //
            // lbChartDataColor
            //
            this.lbChartDataColor.AccessibleDescription = "ColourTheme";
            this.lbChartDataColor.AutoSize = true;
            this.lbChartDataColor.Location = new System.Drawing.Point(12, 19);
            this.lbChartDataColor.Name = "lbChartDataColor";
            this.lbChartDataColor.Size = new System.Drawing.Size(97, 17);
            this.lbChartDataColor.TabIndex = 53;
            this.lbChartDataColor.Text = "Colour Theme";
            //
            // lbChartBackgroundColor
            //
            this.lbChartBackgroundColor.AccessibleDescription = "ColourBackground";
            this.lbChartBackgroundColor.AutoSize = true;
            this.lbChartBackgroundColor.Location = new System.Drawing.Point(12, 70);
            this.lbChartBackgroundColor.Name = "lbChartBackgroundColor";
            this.lbChartBackgroundColor.Size = new System.Drawing.Size(129, 17);
            this.lbChartBackgroundColor.TabIndex = 66;
            this.lbChartBackgroundColor.Text = "Background Colour";
            //
            // btChartCustomizeColors
            //
            this.btChartCustomizeColors.AccessibleDescription = "Specifiy";
            this.btChartCustomizeColors.Location = new System.Drawing.Point(227, 39);
            this.btChartCustomizeColors.Name = "btChartCustomizeColors";
            this.btChartCustomizeColors.Size = new System.Drawing.Size(144, 27);
            this.btChartCustomizeColors.TabIndex = 60;
            this.btChartCustomizeColors.Text = "Specifiy";
            this.btChartCustomizeColors.UseVisualStyleBackColor = true;
            this.btChartCustomizeColors.Click += new System.EventHandler(this.btChartCustomizeColors_Click);
            //
            // gpChartLegend
            //
            this.gpChartLegend.AccessibleDescription = "ChartLegend";
            this.gpChartLegend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpChartLegend.Controls.Add(this.ckChartShowLegendFontSize);
            this.gpChartLegend.Controls.Add(this.spChartShowLegendFontSize);
            this.gpChartLegend.Controls.Add(this.label22);
            this.gpChartLegend.Controls.Add(this.cbChartLegendColor);
            this.gpChartLegend.Controls.Add(this.lbChartLegendPosition);
            this.gpChartLegend.Controls.Add(this.cbChartLegendPosition);
            this.gpChartLegend.Controls.Add(this.ckChartShowLegend);
            this.gpChartLegend.Location = new System.Drawing.Point(422, 23);
            this.gpChartLegend.Name = "gpChartLegend";
            this.gpChartLegend.Size = new System.Drawing.Size(528, 88);
            this.gpChartLegend.TabIndex = 51;
            this.gpChartLegend.TabStop = false;
            this.gpChartLegend.Text = "Legend";
            //
            // ckChartShowLegendFontSize
            //
            this.ckChartShowLegendFontSize.AccessibleDescription = "FontSize";
            this.ckChartShowLegendFontSize.AutoSize = true;
            this.ckChartShowLegendFontSize.Location = new System.Drawing.Point(19, 60);
            this.ckChartShowLegendFontSize.Name = "ckChartShowLegendFontSize";
            this.ckChartShowLegendFontSize.Size = new System.Drawing.Size(89, 21);
            this.ckChartShowLegendFontSize.TabIndex = 75;
            this.ckChartShowLegendFontSize.Text = "Font Size";
            this.ckChartShowLegendFontSize.UseVisualStyleBackColor = true;
            this.ckChartShowLegendFontSize.CheckedChanged += new System.EventHandler(this.ckChartShowLegendFontSize_CheckedChanged);
            //
            // spChartShowLegendFontSize
            //
            this.spChartShowLegendFontSize.Location = new System.Drawing.Point(161, 60);
            this.spChartShowLegendFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartShowLegendFontSize.Name = "spChartShowLegendFontSize";
            this.spChartShowLegendFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartShowLegendFontSize.TabIndex = 74;
            this.spChartShowLegendFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // label22
            //
            this.label22.AccessibleDescription = "Colour";
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(359, 10);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(49, 17);
            this.label22.TabIndex = 73;
            this.label22.Text = "Colour";
            //
            // cbChartLegendColor
            //
            this.cbChartLegendColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartLegendColor.FormattingEnabled = true;
            this.cbChartLegendColor.Location = new System.Drawing.Point(362, 32);
            this.cbChartLegendColor.Name = "cbChartLegendColor";
            this.cbChartLegendColor.Size = new System.Drawing.Size(144, 25);
            this.cbChartLegendColor.TabIndex = 72;
            //
            // lbChartLegendPosition
            //
            this.lbChartLegendPosition.AccessibleDescription = "ItemPosition";
            this.lbChartLegendPosition.AutoSize = true;
            this.lbChartLegendPosition.Location = new System.Drawing.Point(161, 12);
            this.lbChartLegendPosition.Name = "lbChartLegendPosition";
            this.lbChartLegendPosition.Size = new System.Drawing.Size(58, 17);
            this.lbChartLegendPosition.TabIndex = 55;
            this.lbChartLegendPosition.Text = "Position";
            //
            // cbChartLegendPosition
            //
            this.cbChartLegendPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartLegendPosition.FormattingEnabled = true;
            this.cbChartLegendPosition.Location = new System.Drawing.Point(161, 32);
            this.cbChartLegendPosition.Name = "cbChartLegendPosition";
            this.cbChartLegendPosition.Size = new System.Drawing.Size(136, 25);
            this.cbChartLegendPosition.TabIndex = 54;
            //
            // ckChartShowLegend
            //
            this.ckChartShowLegend.AccessibleDescription = "OptionShow";
            this.ckChartShowLegend.AutoSize = true;
            this.ckChartShowLegend.Location = new System.Drawing.Point(19, 32);
            this.ckChartShowLegend.Name = "ckChartShowLegend";
            this.ckChartShowLegend.Size = new System.Drawing.Size(64, 21);
            this.ckChartShowLegend.TabIndex = 44;
            this.ckChartShowLegend.Text = "Show";
            this.ckChartShowLegend.UseVisualStyleBackColor = true;
            //
            // gpChartAppearance
            //
            this.gpChartAppearance.AccessibleDescription = "GeneralInformation";
            this.gpChartAppearance.Controls.Add(this.chartPreview);
            this.gpChartAppearance.Controls.Add(this.label9);
            this.gpChartAppearance.Controls.Add(this.spChartRefresh);
            this.gpChartAppearance.Controls.Add(this.label10);
            this.gpChartAppearance.Controls.Add(this.spChartRowLimit);
            this.gpChartAppearance.Controls.Add(this.cbChartType);
            this.gpChartAppearance.Controls.Add(this.lbChartLimitDataRowCount);
            this.gpChartAppearance.Controls.Add(this.lbChartType);
            this.gpChartAppearance.Controls.Add(this.ckChartShowDescription);
            this.gpChartAppearance.Controls.Add(this.ckChartShowPrompts);
            this.gpChartAppearance.Controls.Add(this.ckChartShowTitle);
            this.gpChartAppearance.Location = new System.Drawing.Point(10, 3);
            this.gpChartAppearance.Name = "gpChartAppearance";
            this.gpChartAppearance.Size = new System.Drawing.Size(392, 289);
            this.gpChartAppearance.TabIndex = 50;
            this.gpChartAppearance.TabStop = false;
            this.gpChartAppearance.Text = "General";
            //
            // chartPreview
            //
            this.chartPreview.BackColor = System.Drawing.Color.WhiteSmoke;
            this.chartPreview.Location = new System.Drawing.Point(227, 52);
            this.chartPreview.Name = "chartPreview";
            this.chartPreview.Size = new System.Drawing.Size(160, 160);
            this.chartPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.chartPreview.TabIndex = 69;
            this.chartPreview.TabStop = false;
            this.chartPreview.Click += new System.EventHandler(this.chartPreview_Click);
            //
            // label9
            //
            this.label9.AccessibleDescription = "TimeIntervalSeconds";
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(302, 254);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(61, 17);
            this.label9.TabIndex = 63;
            this.label9.Text = "seconds";
            //
            // spChartRefresh
            //
            this.spChartRefresh.Location = new System.Drawing.Point(222, 251);
            this.spChartRefresh.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.spChartRefresh.Name = "spChartRefresh";
            this.spChartRefresh.Size = new System.Drawing.Size(72, 23);
            this.spChartRefresh.TabIndex = 62;
            //
            // label10
            //
            this.label10.AccessibleDescription = "PageRefreshTimeEvery";
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 252);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(129, 17);
            this.label10.TabIndex = 61;
            this.label10.Text = "Page refresh every";
            //
            // spChartRowLimit
            //
            this.spChartRowLimit.Location = new System.Drawing.Point(222, 223);
            this.spChartRowLimit.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.spChartRowLimit.Name = "spChartRowLimit";
            this.spChartRowLimit.Size = new System.Drawing.Size(73, 23);
            this.spChartRowLimit.TabIndex = 55;
            this.toolTip1.SetToolTip(this.spChartRowLimit, resources.GetString("spChartRowLimit.ToolTip"));
            //
            // cbChartType
            //
            this.cbChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartType.FormattingEnabled = true;
            this.cbChartType.Location = new System.Drawing.Point(183, 19);
            this.cbChartType.Name = "cbChartType";
            this.cbChartType.Size = new System.Drawing.Size(203, 25);
            this.cbChartType.TabIndex = 46;
            this.cbChartType.SelectedIndexChanged += new System.EventHandler(this.cbChartType_SelectedIndexChanged);
            //
            // lbChartLimitDataRowCount
            //
            this.lbChartLimitDataRowCount.AccessibleDescription = "RowDataLimit";
            this.lbChartLimitDataRowCount.AutoSize = true;
            this.lbChartLimitDataRowCount.Location = new System.Drawing.Point(10, 229);
            this.lbChartLimitDataRowCount.Name = "lbChartLimitDataRowCount";
            this.lbChartLimitDataRowCount.Size = new System.Drawing.Size(150, 17);
            this.lbChartLimitDataRowCount.TabIndex = 54;
            this.lbChartLimitDataRowCount.Text = "Limit data row count to";
            //
            // lbChartType
            //
            this.lbChartType.AccessibleDescription = "ChartType";
            this.lbChartType.AutoSize = true;
            this.lbChartType.Location = new System.Drawing.Point(15, 22);
            this.lbChartType.Name = "lbChartType";
            this.lbChartType.Size = new System.Drawing.Size(78, 17);
            this.lbChartType.TabIndex = 45;
            this.lbChartType.Text = "Chart Type";
            //
            // ckChartShowDescription
            //
            this.ckChartShowDescription.AccessibleDescription = "DescriptionShow";
            this.ckChartShowDescription.AutoSize = true;
            this.ckChartShowDescription.Location = new System.Drawing.Point(18, 107);
            this.ckChartShowDescription.Name = "ckChartShowDescription";
            this.ckChartShowDescription.Size = new System.Drawing.Size(139, 21);
            this.ckChartShowDescription.TabIndex = 43;
            this.ckChartShowDescription.Text = "Show Description";
            this.ckChartShowDescription.UseVisualStyleBackColor = true;
            //
            // ckChartShowPrompts
            //
            this.ckChartShowPrompts.AccessibleDescription = "PromptsShow";
            this.ckChartShowPrompts.AutoSize = true;
            this.ckChartShowPrompts.Location = new System.Drawing.Point(18, 51);
            this.ckChartShowPrompts.Name = "ckChartShowPrompts";
            this.ckChartShowPrompts.Size = new System.Drawing.Size(120, 21);
            this.ckChartShowPrompts.TabIndex = 41;
            this.ckChartShowPrompts.Text = "Show Prompts";
            this.ckChartShowPrompts.UseVisualStyleBackColor = true;
            //
            // ckChartShowTitle
            //
            this.ckChartShowTitle.AccessibleDescription = "TitleShow";
            this.ckChartShowTitle.AutoSize = true;
            this.ckChartShowTitle.Location = new System.Drawing.Point(18, 79);
            this.ckChartShowTitle.Name = "ckChartShowTitle";
            this.ckChartShowTitle.Size = new System.Drawing.Size(95, 21);
            this.ckChartShowTitle.TabIndex = 42;
            this.ckChartShowTitle.Text = "Show Title";
            this.ckChartShowTitle.UseVisualStyleBackColor = true;
            //
            // grChartCategory
            //
            this.grChartCategory.AccessibleDescription = "ChartCategoryAxis";
            this.grChartCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grChartCategory.Controls.Add(this.ckChartCategoryAxisShow);
            this.grChartCategory.Controls.Add(this.label23);
            this.grChartCategory.Controls.Add(this.cbChartCategoryLabelColor);
            this.grChartCategory.Controls.Add(this.ckChartCategoryLabelFontSize);
            this.grChartCategory.Controls.Add(this.spChartCategoryLabelFontSize);
            this.grChartCategory.Controls.Add(this.ckChartCategoryTitleFontSize);
            this.grChartCategory.Controls.Add(this.spChartCategoryTitleFontSize);
            this.grChartCategory.Controls.Add(this.label11);
            this.grChartCategory.Controls.Add(this.cbChartCategoryTitleColor);
            this.grChartCategory.Controls.Add(this.txChartCategoryTitle);
            this.grChartCategory.Controls.Add(this.ckChartCategoryAxisShowGridLines);
            this.grChartCategory.Controls.Add(this.spChartCategoryRotation);
            this.grChartCategory.Controls.Add(this.lbChartCategoryRotation);
            this.grChartCategory.Controls.Add(this.lbChartCategoryTitle);
            this.grChartCategory.Controls.Add(this.ckChartCategoryShowTitle);
            this.grChartCategory.Location = new System.Drawing.Point(422, 117);
            this.grChartCategory.Name = "grChartCategory";
            this.grChartCategory.Size = new System.Drawing.Size(528, 175);
            this.grChartCategory.TabIndex = 47;
            this.grChartCategory.TabStop = false;
            this.grChartCategory.Text = "Category Axis";
            //
            // ckChartCategoryAxisShow
            //
            this.ckChartCategoryAxisShow.AccessibleDescription = "OptionShow";
            this.ckChartCategoryAxisShow.AutoSize = true;
            this.ckChartCategoryAxisShow.Location = new System.Drawing.Point(414, 0);
            this.ckChartCategoryAxisShow.Name = "ckChartCategoryAxisShow";
            this.ckChartCategoryAxisShow.Size = new System.Drawing.Size(64, 21);
            this.ckChartCategoryAxisShow.TabIndex = 95;
            this.ckChartCategoryAxisShow.Text = "Show";
            this.ckChartCategoryAxisShow.UseVisualStyleBackColor = true;
            //
            // label23
            //
            this.label23.AccessibleDescription = "Colour";
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(359, 124);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(49, 17);
            this.label23.TabIndex = 81;
            this.label23.Text = "Colour";
            //
            // cbChartCategoryLabelColor
            //
            this.cbChartCategoryLabelColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartCategoryLabelColor.FormattingEnabled = true;
            this.cbChartCategoryLabelColor.Location = new System.Drawing.Point(362, 146);
            this.cbChartCategoryLabelColor.Name = "cbChartCategoryLabelColor";
            this.cbChartCategoryLabelColor.Size = new System.Drawing.Size(144, 25);
            this.cbChartCategoryLabelColor.TabIndex = 80;
            //
            // ckChartCategoryLabelFontSize
            //
            this.ckChartCategoryLabelFontSize.AccessibleDescription = "FontSizeLabel";
            this.ckChartCategoryLabelFontSize.AutoSize = true;
            this.ckChartCategoryLabelFontSize.Location = new System.Drawing.Point(19, 148);
            this.ckChartCategoryLabelFontSize.Name = "ckChartCategoryLabelFontSize";
            this.ckChartCategoryLabelFontSize.Size = new System.Drawing.Size(128, 21);
            this.ckChartCategoryLabelFontSize.TabIndex = 79;
            this.ckChartCategoryLabelFontSize.Text = "Label Font Size";
            this.ckChartCategoryLabelFontSize.UseVisualStyleBackColor = true;
            this.ckChartCategoryLabelFontSize.CheckedChanged += new System.EventHandler(this.ckChartCategoryLabelFontSize_CheckedChanged);
            //
            // spChartCategoryLabelFontSize
            //
            this.spChartCategoryLabelFontSize.Location = new System.Drawing.Point(275, 147);
            this.spChartCategoryLabelFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartCategoryLabelFontSize.Name = "spChartCategoryLabelFontSize";
            this.spChartCategoryLabelFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartCategoryLabelFontSize.TabIndex = 78;
            this.spChartCategoryLabelFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // ckChartCategoryTitleFontSize
            //
            this.ckChartCategoryTitleFontSize.AccessibleDescription = "FontSize";
            this.ckChartCategoryTitleFontSize.AutoSize = true;
            this.ckChartCategoryTitleFontSize.Location = new System.Drawing.Point(19, 62);
            this.ckChartCategoryTitleFontSize.Name = "ckChartCategoryTitleFontSize";
            this.ckChartCategoryTitleFontSize.Size = new System.Drawing.Size(89, 21);
            this.ckChartCategoryTitleFontSize.TabIndex = 77;
            this.ckChartCategoryTitleFontSize.Text = "Font Size";
            this.ckChartCategoryTitleFontSize.UseVisualStyleBackColor = true;
            this.ckChartCategoryTitleFontSize.CheckedChanged += new System.EventHandler(this.ckChartCategoryTitleFontSize_CheckedChanged);
            //
            // spChartCategoryTitleFontSize
            //
            this.spChartCategoryTitleFontSize.Location = new System.Drawing.Point(275, 60);
            this.spChartCategoryTitleFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartCategoryTitleFontSize.Name = "spChartCategoryTitleFontSize";
            this.spChartCategoryTitleFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartCategoryTitleFontSize.TabIndex = 76;
            this.spChartCategoryTitleFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // label11
            //
            this.label11.AccessibleDescription = "Colour";
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(359, 8);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(49, 17);
            this.label11.TabIndex = 69;
            this.label11.Text = "Colour";
            //
            // cbChartCategoryTitleColor
            //
            this.cbChartCategoryTitleColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartCategoryTitleColor.FormattingEnabled = true;
            this.cbChartCategoryTitleColor.Location = new System.Drawing.Point(362, 30);
            this.cbChartCategoryTitleColor.Name = "cbChartCategoryTitleColor";
            this.cbChartCategoryTitleColor.Size = new System.Drawing.Size(144, 25);
            this.cbChartCategoryTitleColor.TabIndex = 68;
            //
            // txChartCategoryTitle
            //
            this.txChartCategoryTitle.Location = new System.Drawing.Point(161, 32);
            this.txChartCategoryTitle.MaxLength = 200;
            this.txChartCategoryTitle.Name = "txChartCategoryTitle";
            this.txChartCategoryTitle.Size = new System.Drawing.Size(185, 23);
            this.txChartCategoryTitle.TabIndex = 47;
            //
            // ckChartCategoryAxisShowGridLines
            //
            this.ckChartCategoryAxisShowGridLines.AccessibleDescription = "GridLinesShow";
            this.ckChartCategoryAxisShowGridLines.AutoSize = true;
            this.ckChartCategoryAxisShowGridLines.Location = new System.Drawing.Point(19, 122);
            this.ckChartCategoryAxisShowGridLines.Name = "ckChartCategoryAxisShowGridLines";
            this.ckChartCategoryAxisShowGridLines.Size = new System.Drawing.Size(133, 21);
            this.ckChartCategoryAxisShowGridLines.TabIndex = 50;
            this.ckChartCategoryAxisShowGridLines.Text = "Show Grid Lines";
            this.ckChartCategoryAxisShowGridLines.UseVisualStyleBackColor = true;
            //
            // spChartCategoryRotation
            //
            this.spChartCategoryRotation.Location = new System.Drawing.Point(275, 87);
            this.spChartCategoryRotation.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.spChartCategoryRotation.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
            this.spChartCategoryRotation.Name = "spChartCategoryRotation";
            this.spChartCategoryRotation.Size = new System.Drawing.Size(55, 23);
            this.spChartCategoryRotation.TabIndex = 48;
            this.spChartCategoryRotation.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
            //
            // lbChartCategoryRotation
            //
            this.lbChartCategoryRotation.AccessibleDescription = "TitleRotationDegrees";
            this.lbChartCategoryRotation.AutoSize = true;
            this.lbChartCategoryRotation.Location = new System.Drawing.Point(19, 92);
            this.lbChartCategoryRotation.Name = "lbChartCategoryRotation";
            this.lbChartCategoryRotation.Size = new System.Drawing.Size(159, 17);
            this.lbChartCategoryRotation.TabIndex = 49;
            this.lbChartCategoryRotation.Text = "Rotation Title - Degrees";
            //
            // lbChartCategoryTitle
            //
            this.lbChartCategoryTitle.AccessibleDescription = "TitleCustom";
            this.lbChartCategoryTitle.AutoSize = true;
            this.lbChartCategoryTitle.Location = new System.Drawing.Point(164, 8);
            this.lbChartCategoryTitle.Name = "lbChartCategoryTitle";
            this.lbChartCategoryTitle.Size = new System.Drawing.Size(86, 17);
            this.lbChartCategoryTitle.TabIndex = 46;
            this.lbChartCategoryTitle.Text = "Custom Title";
            //
            // ckChartCategoryShowTitle
            //
            this.ckChartCategoryShowTitle.AccessibleDescription = "TitleShow";
            this.ckChartCategoryShowTitle.AutoSize = true;
            this.ckChartCategoryShowTitle.Location = new System.Drawing.Point(19, 35);
            this.ckChartCategoryShowTitle.Name = "ckChartCategoryShowTitle";
            this.ckChartCategoryShowTitle.Size = new System.Drawing.Size(95, 21);
            this.ckChartCategoryShowTitle.TabIndex = 45;
            this.ckChartCategoryShowTitle.Text = "Show Title";
            this.ckChartCategoryShowTitle.UseVisualStyleBackColor = true;
            this.ckChartCategoryShowTitle.CheckedChanged += new System.EventHandler(this.ckChartCategoryShowTitle_CheckedChanged);
            //
            // gpChartSize
            //
            this.gpChartSize.AccessibleDescription = "SizeDisplay";
            this.gpChartSize.Controls.Add(this.spChartMarginRight);
            this.gpChartSize.Controls.Add(this.spChartMarginLeft);
            this.gpChartSize.Controls.Add(this.spChartMarginBottom);
            this.gpChartSize.Controls.Add(this.spChartMarginTop);
            this.gpChartSize.Controls.Add(this.ckChartAutoMargins);
            this.gpChartSize.Controls.Add(this.spChartSizeHeight);
            this.gpChartSize.Controls.Add(this.lbChartSizeHeight);
            this.gpChartSize.Controls.Add(this.ckChartSizeHeightAuto);
            this.gpChartSize.Controls.Add(this.spChartSizeWidth);
            this.gpChartSize.Controls.Add(this.lbChartSizeWidth);
            this.gpChartSize.Controls.Add(this.ckChartSizeWidthAuto);
            this.gpChartSize.Location = new System.Drawing.Point(10, 298);
            this.gpChartSize.Name = "gpChartSize";
            this.gpChartSize.Size = new System.Drawing.Size(392, 146);
            this.gpChartSize.TabIndex = 49;
            this.gpChartSize.TabStop = false;
            this.gpChartSize.Text = "Size";
            //
            // spChartMarginRight
            //
            this.spChartMarginRight.AccessibleDescription = "|AlignmentRight";
            this.spChartMarginRight.Location = new System.Drawing.Point(300, 93);
            this.spChartMarginRight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spChartMarginRight.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spChartMarginRight.Name = "spChartMarginRight";
            this.spChartMarginRight.Size = new System.Drawing.Size(48, 23);
            this.spChartMarginRight.TabIndex = 81;
            this.spChartMarginRight.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // spChartMarginLeft
            //
            this.spChartMarginLeft.AccessibleDescription = "|AlignmentLeft";
            this.spChartMarginLeft.Location = new System.Drawing.Point(183, 93);
            this.spChartMarginLeft.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spChartMarginLeft.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spChartMarginLeft.Name = "spChartMarginLeft";
            this.spChartMarginLeft.Size = new System.Drawing.Size(55, 23);
            this.spChartMarginLeft.TabIndex = 80;
            this.toolTip1.SetToolTip(this.spChartMarginLeft, "Increase or decrease the margin size of the Table or Silverlight Table");
            this.spChartMarginLeft.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // spChartMarginBottom
            //
            this.spChartMarginBottom.AccessibleDescription = "|LocationBottom";
            this.spChartMarginBottom.Location = new System.Drawing.Point(244, 110);
            this.spChartMarginBottom.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spChartMarginBottom.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spChartMarginBottom.Name = "spChartMarginBottom";
            this.spChartMarginBottom.Size = new System.Drawing.Size(50, 23);
            this.spChartMarginBottom.TabIndex = 79;
            this.toolTip1.SetToolTip(this.spChartMarginBottom, "Increase or decrease the margin size of the Table or Silverlight Table");
            this.spChartMarginBottom.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // spChartMarginTop
            //
            this.spChartMarginTop.AccessibleDescription = "|LocationTop";
            this.spChartMarginTop.Location = new System.Drawing.Point(244, 82);
            this.spChartMarginTop.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spChartMarginTop.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spChartMarginTop.Name = "spChartMarginTop";
            this.spChartMarginTop.Size = new System.Drawing.Size(50, 23);
            this.spChartMarginTop.TabIndex = 78;
            this.toolTip1.SetToolTip(this.spChartMarginTop, "Increase or decrease the margin size of the Table or Silverlight Table");
            this.spChartMarginTop.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // ckChartAutoMargins
            //
            this.ckChartAutoMargins.AccessibleDescription = "SizeAutoMargins";
            this.ckChartAutoMargins.AutoSize = true;
            this.ckChartAutoMargins.Location = new System.Drawing.Point(16, 91);
            this.ckChartAutoMargins.Name = "ckChartAutoMargins";
            this.ckChartAutoMargins.Size = new System.Drawing.Size(113, 21);
            this.ckChartAutoMargins.TabIndex = 77;
            this.ckChartAutoMargins.Text = "Auto Margins";
            this.ckChartAutoMargins.UseVisualStyleBackColor = true;
            this.ckChartAutoMargins.CheckedChanged += new System.EventHandler(this.ckChartAutoMargins_CheckedChanged);
            //
            // spChartSizeHeight
            //
            this.spChartSizeHeight.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spChartSizeHeight.Location = new System.Drawing.Point(184, 47);
            this.spChartSizeHeight.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.spChartSizeHeight.Name = "spChartSizeHeight";
            this.spChartSizeHeight.Size = new System.Drawing.Size(72, 23);
            this.spChartSizeHeight.TabIndex = 51;
            this.toolTip1.SetToolTip(this.spChartSizeHeight, resources.GetString("spChartSizeHeight.ToolTip"));
            this.spChartSizeHeight.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            //
            // lbChartSizeHeight
            //
            this.lbChartSizeHeight.AccessibleDescription = "SizeHeightInPixels";
            this.lbChartSizeHeight.AutoSize = true;
            this.lbChartSizeHeight.Location = new System.Drawing.Point(261, 50);
            this.lbChartSizeHeight.Name = "lbChartSizeHeight";
            this.lbChartSizeHeight.Size = new System.Drawing.Size(103, 17);
            this.lbChartSizeHeight.TabIndex = 52;
            this.lbChartSizeHeight.Text = "Height in pixels";
            //
            // ckChartSizeHeightAuto
            //
            this.ckChartSizeHeightAuto.AccessibleDescription = "SizeHeightAuto|PublisherChartAutoHeightHint";
            this.ckChartSizeHeightAuto.AutoSize = true;
            this.ckChartSizeHeightAuto.Location = new System.Drawing.Point(18, 49);
            this.ckChartSizeHeightAuto.Name = "ckChartSizeHeightAuto";
            this.ckChartSizeHeightAuto.Size = new System.Drawing.Size(104, 21);
            this.ckChartSizeHeightAuto.TabIndex = 50;
            this.ckChartSizeHeightAuto.Text = "Auto Height";
            this.toolTip1.SetToolTip(this.ckChartSizeHeightAuto, resources.GetString("ckChartSizeHeightAuto.ToolTip"));
            this.ckChartSizeHeightAuto.UseVisualStyleBackColor = true;
            this.ckChartSizeHeightAuto.CheckedChanged += new System.EventHandler(this.ckChartSizeHeightAuto_CheckedChanged);
            //
            // spChartSizeWidth
            //
            this.spChartSizeWidth.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spChartSizeWidth.Location = new System.Drawing.Point(183, 20);
            this.spChartSizeWidth.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.spChartSizeWidth.Name = "spChartSizeWidth";
            this.spChartSizeWidth.Size = new System.Drawing.Size(72, 23);
            this.spChartSizeWidth.TabIndex = 48;
            this.spChartSizeWidth.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.spChartSizeWidth.ValueChanged += new System.EventHandler(this.spChartSizeWidth_ValueChanged);
            //
            // lbChartSizeWidth
            //
            this.lbChartSizeWidth.AccessibleDescription = "SizeWidthinPixels";
            this.lbChartSizeWidth.AutoSize = true;
            this.lbChartSizeWidth.Location = new System.Drawing.Point(261, 22);
            this.lbChartSizeWidth.Name = "lbChartSizeWidth";
            this.lbChartSizeWidth.Size = new System.Drawing.Size(98, 17);
            this.lbChartSizeWidth.TabIndex = 49;
            this.lbChartSizeWidth.Text = "Width in pixels";
            //
            // ckChartSizeWidthAuto
            //
            this.ckChartSizeWidthAuto.AccessibleDescription = "SizeWidthAuto";
            this.ckChartSizeWidthAuto.AutoSize = true;
            this.ckChartSizeWidthAuto.Location = new System.Drawing.Point(18, 22);
            this.ckChartSizeWidthAuto.Name = "ckChartSizeWidthAuto";
            this.ckChartSizeWidthAuto.Size = new System.Drawing.Size(99, 21);
            this.ckChartSizeWidthAuto.TabIndex = 45;
            this.ckChartSizeWidthAuto.Text = "Auto Width";
            this.ckChartSizeWidthAuto.UseVisualStyleBackColor = true;
            this.ckChartSizeWidthAuto.CheckedChanged += new System.EventHandler(this.ckChartSizeWidthAuto_CheckedChanged);
            //
            // grChartDataAxis
            //
            this.grChartDataAxis.AccessibleDescription = "ChartDataAxis";
            this.grChartDataAxis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grChartDataAxis.Controls.Add(this.ckChartDataAxisShow);
            this.grChartDataAxis.Controls.Add(this.ckChartDataLineThicknessSet);
            this.grChartDataAxis.Controls.Add(this.spChartDataLineThickness);
            this.grChartDataAxis.Controls.Add(this.cbChartDataLineStyle);
            this.grChartDataAxis.Controls.Add(this.label29);
            this.grChartDataAxis.Controls.Add(this.lbChartDataAxisShowValuesColor);
            this.grChartDataAxis.Controls.Add(this.cbChartDataAxisShowValuesColor);
            this.grChartDataAxis.Controls.Add(this.spChartDataAxisShowValuesFontSize);
            this.grChartDataAxis.Controls.Add(this.ckChartDataAxisShowValuesFontSize);
            this.grChartDataAxis.Controls.Add(this.label24);
            this.grChartDataAxis.Controls.Add(this.cbChartDataLabelColor);
            this.grChartDataAxis.Controls.Add(this.ckChartDataLabelFontSize);
            this.grChartDataAxis.Controls.Add(this.spChartDataLabelFontSize);
            this.grChartDataAxis.Controls.Add(this.ckChartDataTitleFontSize);
            this.grChartDataAxis.Controls.Add(this.spChartDataTitleFontSize);
            this.grChartDataAxis.Controls.Add(this.label12);
            this.grChartDataAxis.Controls.Add(this.cbChartDataTitleColor);
            this.grChartDataAxis.Controls.Add(this.ckChartDataAxisShowValues);
            this.grChartDataAxis.Controls.Add(this.spChartScaleDecimal);
            this.grChartDataAxis.Controls.Add(this.lbChartDecimalPlaces);
            this.grChartDataAxis.Controls.Add(this.txChartDataTitle);
            this.grChartDataAxis.Controls.Add(this.ckChartDataAxisShowGridLines);
            this.grChartDataAxis.Controls.Add(this.ckChartScaleOnMinValue);
            this.grChartDataAxis.Controls.Add(this.ckChartSetWidth);
            this.grChartDataAxis.Controls.Add(this.spChartDataWidth);
            this.grChartDataAxis.Controls.Add(this.cbChartCurrencySymbol);
            this.grChartDataAxis.Controls.Add(this.ckChartShowCurrencySymbol);
            this.grChartDataAxis.Controls.Add(this.spChartDataRotation);
            this.grChartDataAxis.Controls.Add(this.lbChartDataRotation);
            this.grChartDataAxis.Controls.Add(this.lbChartDataShowTitle);
            this.grChartDataAxis.Controls.Add(this.ckChartDataShowTitle);
            this.grChartDataAxis.Location = new System.Drawing.Point(422, 298);
            this.grChartDataAxis.Name = "grChartDataAxis";
            this.grChartDataAxis.Size = new System.Drawing.Size(528, 376);
            this.grChartDataAxis.TabIndex = 48;
            this.grChartDataAxis.TabStop = false;
            this.grChartDataAxis.Text = "Data Axis";
            //
            // ckChartDataAxisShow
            //
            this.ckChartDataAxisShow.AccessibleDescription = "OptionShow";
            this.ckChartDataAxisShow.AutoSize = true;
            this.ckChartDataAxisShow.Location = new System.Drawing.Point(415, 0);
            this.ckChartDataAxisShow.Name = "ckChartDataAxisShow";
            this.ckChartDataAxisShow.Size = new System.Drawing.Size(64, 21);
            this.ckChartDataAxisShow.TabIndex = 94;
            this.ckChartDataAxisShow.Text = "Show";
            this.ckChartDataAxisShow.UseVisualStyleBackColor = true;
            //
            // ckChartDataLineThicknessSet
            //
            this.ckChartDataLineThicknessSet.AccessibleDescription = "ChartLineThickness";
            this.ckChartDataLineThicknessSet.AutoSize = true;
            this.ckChartDataLineThicknessSet.Location = new System.Drawing.Point(19, 226);
            this.ckChartDataLineThicknessSet.Name = "ckChartDataLineThicknessSet";
            this.ckChartDataLineThicknessSet.Size = new System.Drawing.Size(125, 21);
            this.ckChartDataLineThicknessSet.TabIndex = 93;
            this.ckChartDataLineThicknessSet.Text = "Line Thickness";
            this.ckChartDataLineThicknessSet.UseVisualStyleBackColor = true;
            this.ckChartDataLineThicknessSet.CheckedChanged += new System.EventHandler(this.ckChartDataLineThicknessSet_CheckedChanged);
            //
            // spChartDataLineThickness
            //
            this.spChartDataLineThickness.Location = new System.Drawing.Point(291, 222);
            this.spChartDataLineThickness.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.spChartDataLineThickness.Name = "spChartDataLineThickness";
            this.spChartDataLineThickness.Size = new System.Drawing.Size(55, 23);
            this.spChartDataLineThickness.TabIndex = 92;
            this.spChartDataLineThickness.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            //
            // cbChartDataLineStyle
            //
            this.cbChartDataLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartDataLineStyle.FormattingEnabled = true;
            this.cbChartDataLineStyle.Location = new System.Drawing.Point(363, 96);
            this.cbChartDataLineStyle.Name = "cbChartDataLineStyle";
            this.cbChartDataLineStyle.Size = new System.Drawing.Size(144, 25);
            this.cbChartDataLineStyle.TabIndex = 91;
            //
            // label29
            //
            this.label29.AccessibleDescription = "Style";
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(360, 76);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(39, 17);
            this.label29.TabIndex = 90;
            this.label29.Text = "Style";
            //
            // lbChartDataAxisShowValuesColor
            //
            this.lbChartDataAxisShowValuesColor.AccessibleDescription = "Colour";
            this.lbChartDataAxisShowValuesColor.AutoSize = true;
            this.lbChartDataAxisShowValuesColor.Location = new System.Drawing.Point(359, 239);
            this.lbChartDataAxisShowValuesColor.Name = "lbChartDataAxisShowValuesColor";
            this.lbChartDataAxisShowValuesColor.Size = new System.Drawing.Size(49, 17);
            this.lbChartDataAxisShowValuesColor.TabIndex = 89;
            this.lbChartDataAxisShowValuesColor.Text = "Colour";
            //
            // cbChartDataAxisShowValuesColor
            //
            this.cbChartDataAxisShowValuesColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartDataAxisShowValuesColor.FormattingEnabled = true;
            this.cbChartDataAxisShowValuesColor.Location = new System.Drawing.Point(362, 259);
            this.cbChartDataAxisShowValuesColor.Name = "cbChartDataAxisShowValuesColor";
            this.cbChartDataAxisShowValuesColor.Size = new System.Drawing.Size(144, 25);
            this.cbChartDataAxisShowValuesColor.TabIndex = 88;
            //
            // spChartDataAxisShowValuesFontSize
            //
            this.spChartDataAxisShowValuesFontSize.Location = new System.Drawing.Point(291, 259);
            this.spChartDataAxisShowValuesFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartDataAxisShowValuesFontSize.Name = "spChartDataAxisShowValuesFontSize";
            this.spChartDataAxisShowValuesFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartDataAxisShowValuesFontSize.TabIndex = 87;
            this.spChartDataAxisShowValuesFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // ckChartDataAxisShowValuesFontSize
            //
            this.ckChartDataAxisShowValuesFontSize.AccessibleDescription = "FontSize";
            this.ckChartDataAxisShowValuesFontSize.AutoSize = true;
            this.ckChartDataAxisShowValuesFontSize.Location = new System.Drawing.Point(167, 262);
            this.ckChartDataAxisShowValuesFontSize.Name = "ckChartDataAxisShowValuesFontSize";
            this.ckChartDataAxisShowValuesFontSize.Size = new System.Drawing.Size(89, 21);
            this.ckChartDataAxisShowValuesFontSize.TabIndex = 86;
            this.ckChartDataAxisShowValuesFontSize.Text = "Font Size";
            this.ckChartDataAxisShowValuesFontSize.UseVisualStyleBackColor = true;
            this.ckChartDataAxisShowValuesFontSize.CheckedChanged += new System.EventHandler(this.ckChartDataAxisShowValuesFontSize_CheckedChanged);
            //
            // label24
            //
            this.label24.AccessibleDescription = "Colour";
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(359, 320);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(49, 17);
            this.label24.TabIndex = 85;
            this.label24.Text = "Colour";
            //
            // cbChartDataLabelColor
            //
            this.cbChartDataLabelColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartDataLabelColor.FormattingEnabled = true;
            this.cbChartDataLabelColor.Location = new System.Drawing.Point(362, 340);
            this.cbChartDataLabelColor.Name = "cbChartDataLabelColor";
            this.cbChartDataLabelColor.Size = new System.Drawing.Size(144, 25);
            this.cbChartDataLabelColor.TabIndex = 84;
            //
            // ckChartDataLabelFontSize
            //
            this.ckChartDataLabelFontSize.AccessibleDescription = "FontSizeLabel";
            this.ckChartDataLabelFontSize.AutoSize = true;
            this.ckChartDataLabelFontSize.Location = new System.Drawing.Point(19, 342);
            this.ckChartDataLabelFontSize.Name = "ckChartDataLabelFontSize";
            this.ckChartDataLabelFontSize.Size = new System.Drawing.Size(128, 21);
            this.ckChartDataLabelFontSize.TabIndex = 83;
            this.ckChartDataLabelFontSize.Text = "Label Font Size";
            this.ckChartDataLabelFontSize.UseVisualStyleBackColor = true;
            this.ckChartDataLabelFontSize.CheckedChanged += new System.EventHandler(this.ckChartDataLabelFontSize_CheckedChanged);
            //
            // spChartDataLabelFontSize
            //
            this.spChartDataLabelFontSize.Location = new System.Drawing.Point(291, 341);
            this.spChartDataLabelFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartDataLabelFontSize.Name = "spChartDataLabelFontSize";
            this.spChartDataLabelFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartDataLabelFontSize.TabIndex = 82;
            this.spChartDataLabelFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // ckChartDataTitleFontSize
            //
            this.ckChartDataTitleFontSize.AccessibleDescription = "FontSize";
            this.ckChartDataTitleFontSize.AutoSize = true;
            this.ckChartDataTitleFontSize.Location = new System.Drawing.Point(20, 62);
            this.ckChartDataTitleFontSize.Name = "ckChartDataTitleFontSize";
            this.ckChartDataTitleFontSize.Size = new System.Drawing.Size(89, 21);
            this.ckChartDataTitleFontSize.TabIndex = 79;
            this.ckChartDataTitleFontSize.Text = "Font Size";
            this.ckChartDataTitleFontSize.UseVisualStyleBackColor = true;
            this.ckChartDataTitleFontSize.CheckedChanged += new System.EventHandler(this.ckChartDataTitleFontSize_CheckedChanged);
            //
            // spChartDataTitleFontSize
            //
            this.spChartDataTitleFontSize.Location = new System.Drawing.Point(292, 62);
            this.spChartDataTitleFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartDataTitleFontSize.Name = "spChartDataTitleFontSize";
            this.spChartDataTitleFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartDataTitleFontSize.TabIndex = 78;
            this.spChartDataTitleFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // label12
            //
            this.label12.AccessibleDescription = "Colour";
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(360, 12);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(49, 17);
            this.label12.TabIndex = 71;
            this.label12.Text = "Colour";
            //
            // cbChartDataTitleColor
            //
            this.cbChartDataTitleColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbChartDataTitleColor.FormattingEnabled = true;
            this.cbChartDataTitleColor.Location = new System.Drawing.Point(363, 33);
            this.cbChartDataTitleColor.Name = "cbChartDataTitleColor";
            this.cbChartDataTitleColor.Size = new System.Drawing.Size(144, 25);
            this.cbChartDataTitleColor.TabIndex = 70;
            //
            // ckChartDataAxisShowValues
            //
            this.ckChartDataAxisShowValues.AccessibleDescription = "ValuesShow";
            this.ckChartDataAxisShowValues.AutoSize = true;
            this.ckChartDataAxisShowValues.Location = new System.Drawing.Point(19, 262);
            this.ckChartDataAxisShowValues.Name = "ckChartDataAxisShowValues";
            this.ckChartDataAxisShowValues.Size = new System.Drawing.Size(111, 21);
            this.ckChartDataAxisShowValues.TabIndex = 63;
            this.ckChartDataAxisShowValues.Text = "Show Values";
            this.toolTip1.SetToolTip(this.ckChartDataAxisShowValues, "Show the values near the chart data point.\r\nThis is useful when printing the cha" +
                    "rts");
            this.ckChartDataAxisShowValues.UseVisualStyleBackColor = true;
            this.ckChartDataAxisShowValues.CheckedChanged += new System.EventHandler(this.ckChartDataAxisShowValues_CheckedChanged);
            //
            // spChartScaleDecimal
            //
            this.spChartScaleDecimal.Location = new System.Drawing.Point(292, 164);
            this.spChartScaleDecimal.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.spChartScaleDecimal.Name = "spChartScaleDecimal";
            this.spChartScaleDecimal.Size = new System.Drawing.Size(55, 23);
            this.spChartScaleDecimal.TabIndex = 61;
            //
            // lbChartDecimalPlaces
            //
            this.lbChartDecimalPlaces.AccessibleDescription = "NumberDecimalPlaces";
            this.lbChartDecimalPlaces.AutoSize = true;
            this.lbChartDecimalPlaces.Location = new System.Drawing.Point(20, 165);
            this.lbChartDecimalPlaces.Name = "lbChartDecimalPlaces";
            this.lbChartDecimalPlaces.Size = new System.Drawing.Size(104, 17);
            this.lbChartDecimalPlaces.TabIndex = 62;
            this.lbChartDecimalPlaces.Text = "Decimal Places";
            //
            // txChartDataTitle
            //
            this.txChartDataTitle.Location = new System.Drawing.Point(162, 34);
            this.txChartDataTitle.MaxLength = 200;
            this.txChartDataTitle.Name = "txChartDataTitle";
            this.txChartDataTitle.Size = new System.Drawing.Size(185, 23);
            this.txChartDataTitle.TabIndex = 47;
            //
            // ckChartDataAxisShowGridLines
            //
            this.ckChartDataAxisShowGridLines.AccessibleDescription = "GridLinesShow";
            this.ckChartDataAxisShowGridLines.AutoSize = true;
            this.ckChartDataAxisShowGridLines.Location = new System.Drawing.Point(19, 315);
            this.ckChartDataAxisShowGridLines.Name = "ckChartDataAxisShowGridLines";
            this.ckChartDataAxisShowGridLines.Size = new System.Drawing.Size(133, 21);
            this.ckChartDataAxisShowGridLines.TabIndex = 58;
            this.ckChartDataAxisShowGridLines.Text = "Show Grid Lines";
            this.ckChartDataAxisShowGridLines.UseVisualStyleBackColor = true;
            //
            // ckChartScaleOnMinValue
            //
            this.ckChartScaleOnMinValue.AccessibleDescription = "ChartAxisScaleFromMinVal";
            this.ckChartScaleOnMinValue.AutoSize = true;
            this.ckChartScaleOnMinValue.Location = new System.Drawing.Point(19, 288);
            this.ckChartScaleOnMinValue.Name = "ckChartScaleOnMinValue";
            this.ckChartScaleOnMinValue.Size = new System.Drawing.Size(254, 21);
            this.ckChartScaleOnMinValue.TabIndex = 57;
            this.ckChartScaleOnMinValue.Text = "Start axis scale from minimum value";
            this.ckChartScaleOnMinValue.UseVisualStyleBackColor = true;
            //
            // ckChartSetWidth
            //
            this.ckChartSetWidth.AccessibleDescription = "SizeWidthSet";
            this.ckChartSetWidth.AutoSize = true;
            this.ckChartSetWidth.Location = new System.Drawing.Point(20, 199);
            this.ckChartSetWidth.Name = "ckChartSetWidth";
            this.ckChartSetWidth.Size = new System.Drawing.Size(91, 21);
            this.ckChartSetWidth.TabIndex = 56;
            this.ckChartSetWidth.Text = "Set Width";
            this.ckChartSetWidth.UseVisualStyleBackColor = true;
            this.ckChartSetWidth.CheckedChanged += new System.EventHandler(this.ckChartSetWidth_CheckedChanged);
            //
            // spChartDataWidth
            //
            this.spChartDataWidth.Location = new System.Drawing.Point(292, 195);
            this.spChartDataWidth.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.spChartDataWidth.Name = "spChartDataWidth";
            this.spChartDataWidth.Size = new System.Drawing.Size(55, 23);
            this.spChartDataWidth.TabIndex = 54;
            this.spChartDataWidth.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            //
            // cbChartCurrencySymbol
            //
            this.cbChartCurrencySymbol.FormattingEnabled = true;
            this.cbChartCurrencySymbol.Location = new System.Drawing.Point(292, 130);
            this.cbChartCurrencySymbol.Name = "cbChartCurrencySymbol";
            this.cbChartCurrencySymbol.Size = new System.Drawing.Size(54, 25);
            this.cbChartCurrencySymbol.TabIndex = 51;
            //
            // ckChartShowCurrencySymbol
            //
            this.ckChartShowCurrencySymbol.AccessibleDescription = "CurrencySymbolShow";
            this.ckChartShowCurrencySymbol.AutoSize = true;
            this.ckChartShowCurrencySymbol.Location = new System.Drawing.Point(20, 130);
            this.ckChartShowCurrencySymbol.Name = "ckChartShowCurrencySymbol";
            this.ckChartShowCurrencySymbol.Size = new System.Drawing.Size(175, 21);
            this.ckChartShowCurrencySymbol.TabIndex = 50;
            this.ckChartShowCurrencySymbol.Text = "Show Currency Symbol";
            this.ckChartShowCurrencySymbol.UseVisualStyleBackColor = true;
            this.ckChartShowCurrencySymbol.CheckedChanged += new System.EventHandler(this.ckChartShowCurrencySymbol_CheckedChanged);
            //
            // spChartDataRotation
            //
            this.spChartDataRotation.Location = new System.Drawing.Point(292, 95);
            this.spChartDataRotation.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.spChartDataRotation.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
            this.spChartDataRotation.Name = "spChartDataRotation";
            this.spChartDataRotation.Size = new System.Drawing.Size(55, 23);
            this.spChartDataRotation.TabIndex = 48;
            this.spChartDataRotation.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
            //
            // lbChartDataRotation
            //
            this.lbChartDataRotation.AccessibleDescription = "LabelRotationDegrees";
            this.lbChartDataRotation.AutoSize = true;
            this.lbChartDataRotation.Location = new System.Drawing.Point(20, 96);
            this.lbChartDataRotation.Name = "lbChartDataRotation";
            this.lbChartDataRotation.Size = new System.Drawing.Size(167, 17);
            this.lbChartDataRotation.TabIndex = 49;
            this.lbChartDataRotation.Text = "Rotation Label - Degrees";
            //
            // lbChartDataShowTitle
            //
            this.lbChartDataShowTitle.AccessibleDescription = "TitleCustom";
            this.lbChartDataShowTitle.AutoSize = true;
            this.lbChartDataShowTitle.Location = new System.Drawing.Point(162, 11);
            this.lbChartDataShowTitle.Name = "lbChartDataShowTitle";
            this.lbChartDataShowTitle.Size = new System.Drawing.Size(86, 17);
            this.lbChartDataShowTitle.TabIndex = 46;
            this.lbChartDataShowTitle.Text = "Custom Title";
            //
            // ckChartDataShowTitle
            //
            this.ckChartDataShowTitle.AccessibleDescription = "TitleShow";
            this.ckChartDataShowTitle.AutoSize = true;
            this.ckChartDataShowTitle.Location = new System.Drawing.Point(20, 34);
            this.ckChartDataShowTitle.Name = "ckChartDataShowTitle";
            this.ckChartDataShowTitle.Size = new System.Drawing.Size(95, 21);
            this.ckChartDataShowTitle.TabIndex = 45;
            this.ckChartDataShowTitle.Text = "Show Title";
            this.ckChartDataShowTitle.UseVisualStyleBackColor = true;
            this.ckChartDataShowTitle.CheckedChanged += new System.EventHandler(this.ckChartDataShowTitle_CheckedChanged);
            //
            // tabPage
            //
            this.tabPage.AccessibleDescription = "Page";
            this.tabPage.Controls.Add(this.btPageDesignerTemplateDown);
            this.tabPage.Controls.Add(this.btPageDesignerTemplateMoveUp);
            this.tabPage.Controls.Add(this.btPageDesignerTemplateDelete);
            this.tabPage.Controls.Add(this.btPageDesignerTemplateSideNew);
            this.tabPage.Controls.Add(this.lvPageDesignTemplates);
            this.tabPage.Controls.Add(this.label20);
            this.tabPage.Controls.Add(this.lvPageDesignerQueryList);
            this.tabPage.Controls.Add(this.ckPageEnabled);
            this.tabPage.Controls.Add(this.btPageDesignerQuerySideEdit);
            this.tabPage.Controls.Add(this.gpPageDesigner);
            this.tabPage.Controls.Add(this.lbPageDesignerListOfSubQueries);
        }
    }
}
