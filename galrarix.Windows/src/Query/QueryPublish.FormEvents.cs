/*
 * Handles the publish editor form's control events. Check boxes switch their dependent controls on
 * and off, spinners and text boxes copy their values into the shared _publishItem, and buttons
 * open sub-dialogs whose results are written back into _publishItem, form fields or server
 * settings. These dialogs cover the two-factor key, fonts, annotations, resources, theme,
 * authentication, client secret keys and report lookup. After most edits that change _publishItem,
 * HighlightButtonDisplay recomputes which buttons are tinted to show that their section holds
 * content. Server calls go through _gateway with _userSessionID and _serviceCode, and most
 * handlers catch exceptions, either silently or by reporting them through Debug.Log.ShowError with
 * the class and method name.
 */
using galrarix.Library;
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class QueryPublish : Form
    {
        #region form events

        /// <summary>
        /// The seconds spinner and its label follow the check box. Unchecking also resets the
        /// spinner to 0, which, if it held another value, raises
        /// spSecurityPeriodOfTimeSecs_ValueChanged and so stores 0 in security.twoFASec.
        /// </summary>
        private void ckSecurityPeriodOfTime_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spSecurityPeriodOfTimeSecs.Enabled = ckSecurityPeriodOfTime.Checked;
                lbSecurityPeriodOfTimeSeconds.Enabled = ckSecurityPeriodOfTime.Checked;
                if (!spSecurityPeriodOfTimeSecs.Enabled)
                {
                    spSecurityPeriodOfTimeSecs.Value = 0;
                }
            }
            catch { }

        }

        /// <summary>
        /// Each spinner change is copied straight into security.twoFASec through Data.ValInt. A
        /// conversion failure is ignored and leaves the previous stored value.
        /// </summary>
        private void spSecurityPeriodOfTimeSecs_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                _publishItem.security.twoFASec = Data.ValInt(spSecurityPeriodOfTimeSecs.Value);
            }
            catch { }
        }

        /// <summary>
        /// Prompts for a two-factor secret key, rejects unusable input and stores an accepted key
        /// in security.twoFactorSecretKey.
        /// </summary>
        private void btTwoFactorRestore_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog title carries group.code when a group is set, otherwise the code
                // alone. For example, group "Sales" with code "Q1" gives "Sales.Q1".
                string pref = GetCode();
                if (GetGroup().Length > 0) { pref = GetGroup() + "." + GetCode(); }

                string title = LanguageTextGet("DataRestore") + " / " + LanguageTextGet("TwoFactorAuthentication") + ": " + pref;
                InputPrompt prompt = new InputPrompt(_localization);
                string result = "";
                // Display returns true only when the user accepts, with the typed text passed back
                // through result. A cancel skips every check and goes straight to the highlight
                // refresh.
                if (prompt.Display(title, LanguageTextGet("SecretKey") + ":\r\n\r\nSLXXXXXXXX5C3Y4Y", ref result, false))
                {
                    result = result.Trim();
                    // Anything shorter than 16 characters after trimming is refused before any
                    // code is computed.
                    if (result.Length < 16)
                    {
                        MessageBox.Show(LanguageTextGet("DataInvalid") + "\r\n\r\n" + result, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // The sample key printed in the prompt text is refused in any letter case, so
                    // pasting the example never gets stored.
                    if (result.Equals("SLXXXXXXXX5C3Y4Y", StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show(LanguageTextGet("DataInvalid") + "\r\n\r\n" + "This Secret Key is just an example" + "\r\n" + result, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // A code is computed from the entered key and formatted to six digits with
                    // leading zeros, for example 4821 becomes "004821". That code is then checked
                    // against the same key, and a key that fails its own check is reported
                    // invalid.
                    int currentCode = new galrarix.Library.Security2FA.Calculate(result).GetCode();
                    string code = currentCode.ToString("000000");

                    if (result.Length > 0 && galrarix.Library.Security2FA.Util.IsValidSecret(result, code))
                    {
                        _publishItem.security.twoFactorSecretKey = result;
                        MessageBox.Show(LanguageTextGet("Success"), title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(LanguageTextGet("DataInvalid") + "\r\n\r\n" + result, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // Only the cancel and success paths reach this point, because every rejection
                // returns early and leaves the button colours as they were.
                HighlightButtonDisplay();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the table output of this published query in the default browser.
        /// </summary>
        private void btView_Click(object sender, EventArgs e)
        {
            try
            {
                // An item still in new mode is not opened; the user gets a message naming the
                // apply button and the handler stops.
                if (_newMode) { MessageBox.Show(LanguageTextGet("ApplyBeforeViewing"), btApply.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                string code = GetCode();
                // The unique code combines group and code in the same way the annotations dialog
                // does, so both handlers address the same published item.
                string uniqueCode = galrarix.Query.Library.Publish.GetUniqueCode(GetGroup(), code);
                string accessCode = GetAccessCode();
                string externalRestUrl = "";
                // getTarget yields an index into coreRemote.items. The values -1 and -99 are both
                // treated as having no entry, which leaves externalRestUrl empty when UrlQuery
                // builds the link.
                int i = _gateway.getTarget(_serviceCode);
                if (i != -1 && i != -99) { externalRestUrl = _gateway.coreRemote.items[i].externalRestUrl; }


                string url = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl, galrarix.Query.Publish.OutputType.Table, uniqueCode, accessCode);
                // Starting the process through ProcessStartInfo hands the URL to the shell. Any
                // failure here is swallowed without a message.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
            }
            catch
            {
            }
        }

        /// <summary>
        /// PublisherResources receives _publishItem itself, and its dialog result is not checked.
        /// The highlight is refreshed afterwards either way, so btResourcesEdit reflects whatever
        /// resources the item holds once the dialog closes.
        /// </summary>
        private void btResourcesEdit_Click(object sender, EventArgs e)
        {
            try
            {
                PublisherResources q = new PublisherResources(_gateway, _userSessionID, _serviceCode, _publishItem, _localization, false);
                q.ShowDialog();
                HighlightButtonDisplay();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Tints each section button pale green when its feature is switched on and actually has
        /// content, and transparent otherwise. For example, btCustomHTMLHeader turns green only
        /// when ckCustomHtmlHeader is checked and customHtmlHeader holds non-whitespace text;
        /// checked with "  " leaves it transparent.
        /// </summary>
        private void HighlightButtonDisplay()
        {
            // If any member read below is null, the resulting exception ends the pass in the empty
            // catch, and the buttons after that point keep their previous colour.
            try
            {
                HighlightButton(btCustomHTMLHeader, (ckCustomHtmlHeader.Checked && _publishItem.customHtmlHeader.Trim().Length > 0));
                HighlightButton(btCustomHTMLFooter, (ckCustomHtmlFooter.Checked && _publishItem.customHtmlFooter.Trim().Length > 0));
                HighlightButton(btCustomHTMLStyle, (ckCustomHtmlCssStyle.Checked && _publishItem.customHtmlStyle.Trim().Length > 0));
                HighlightButton(btCustomThemeEdit, (ckCustomTheme.Checked && _publishItem.customHtmlTheme.Trim().Length > 0));

                HighlightButton(btCustomHTMLColour, (ckCustomHtmlColours.Checked && _publishItem.customHtmlColors.Trim().Length > 0));
                HighlightButton(btCustomHtmlEdit, (ckCustomHtmlEnable.Checked && _publishItem.customHtml.Trim().Length > 0));
                // The layout counts as set only when it exists and holds at least one item.
                HighlightButton(btLayoutEdit, (ckLayoutEnable.Checked && _publishItem.layout != null && _publishItem.layout.items.Count >= 1));

                // Resources, title and description formats, annotations, page designer, two-factor
                // key, history and client token have no check box and light on content alone.
                HighlightButton(btResourcesEdit, (_publishItem.resources != null && _publishItem.resources.items.Count > 0));

                // A stored font name or a positive size lights the format buttons, and a colour
                // alone does not. cmtDescFormat_Click stores 0 for certain sizes, and a format
                // holding only that 0 and no name stays unlit.
                HighlightButton(cmtTitleFormat, (_publishItem.titleReportFormat.fontName.Length > 0 || _publishItem.titleReportFormat.fontSize > 0));
                HighlightButton(cmtDescFormat, (_publishItem.descReportFormat.fontName.Length > 0 || _publishItem.descReportFormat.fontSize > 0));

                HighlightButton(btAnnotationsFilters, (_publishItem.queryItem.AnnotationsActive()));

                //------------------chart tab------------------------------
                HighlightButton(btChartCustomizeColors, (ckChartCustomizeColors.Checked && _publishItem.chart.customColors.Trim().Length > 0));

                //------------------Page designer------------------------------
                HighlightButton(btPageDesignerEdit, (_publishItem.pageDesigner.Active()));

                //------------------Security tab------------------------------
                HighlightButton(btSecurityTwoFactorActivate, (_publishItem.security.twoFactorSecretKey.Trim().Length > 0));

                //------------------History tab------------------------------
                HighlightButton(btHistory, (_publishItem.history.Trim().Length > 0));

                //------------------Rest API tab------------------------------
                HighlightButton(btRestApiClientSecret, (this._secretClientUseToken.Length > 0));
            }
            catch { }
        }

        /// <summary>
        /// This is the single place that maps the active flag to a colour, PaleGreen when true and
        /// Transparent when false.
        /// </summary>
        private void HighlightButton(Button b, bool active)
        {
            if (active) { b.BackColor = System.Drawing.Color.PaleGreen; }
            else { b.BackColor = System.Drawing.Color.Transparent; }
        }

        /// <summary>
        /// Annotations are edited on a clone of the query, so a cancelled dialog leaves
        /// _publishItem.queryItem untouched. Only the annotate setting is copied back on OK.
        /// </summary>
        private void btAnnotationsFilters_Click(object sender, EventArgs e)
        {
            try
            {
                if (_publishItem.queryItem == null) { return; }
                galrarix.Query.Command.Item queryItem = _publishItem.queryItem.Clone();
                // The clone is validated at Resolve level before the dialog opens. Any validation
                // error is ignored, and the dialog still opens with the clone as it is.
                try { _gateway.query.Validate(_userSessionID, ref queryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None, true); } catch { }
                using (Annotations an = new Annotations(_gateway, _userSessionID, _serviceCode, queryItem, galrarix.Query.Library.Publish.GetUniqueCode(GetGroup(), GetCode()), _localization))
                {
                    DialogResult dr = an.ShowDialog();
                    if (dr == DialogResult.OK)
                    {
                        // On OK the separate annotations string is emptied, and the clone's
                        // annotate value replaces the original's.
                        _publishItem.annotations = "";
                        _publishItem.queryItem.annotate = queryItem.annotate;
                        string message = "";
                        // The tooltip shows a bracketed localized label for report-level mode and
                        // the annotation's list text otherwise.
                        if (an._annotation.mode == galrarix.Query.Command.Annotation.Mode.ReportLevel)
                        {
                            message = "<" + LanguageTextGet("ReportLevel") + ">";
                        }
                        else if (an._annotation.mode == galrarix.Query.Command.Annotation.Mode.ReportLevel)
                        {
                            message = "<" + LanguageTextGet("FilterAll") + ">";
                        }
                        else
                        {
                            message = an._annotation.list;
                        }
                        toolTip1.SetToolTip(btAnnotationsFilters, message);
                        HighlightButtonDisplay();
                    }
                }
                // The collection runs after the using block has disposed the dialog, whatever
                // result the dialog returned.
                GC.Collect();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the font dialog seeded from descReportFormat and stores the chosen font, size and
        /// colour back into it.
        /// </summary>
        private void cmtDescFormat_Click(object sender, EventArgs e)
        {
            try
            {
                string fontName = _publishItem.descReportFormat.fontName;
                // An empty stored name falls back to Arial so that a valid Font can be
                // constructed.
                if (fontName.Length == 0)
                {
                    fontName = "Arial";
                }
                float fontSize = _publishItem.descReportFormat.fontSize;
                // A stored size of 3 or less, including the 0 used for "not set", opens the dialog
                // at 10.
                if (fontSize <= 3)
                {
                    fontSize = 10;
                }

                System.Drawing.Color foreColor = System.Drawing.Color.Black;
                // The colour starts as black and is replaced only by a stored HTML colour that
                // ColorTranslator can parse; a parse failure keeps black.
                if (_publishItem.descReportFormat.foreColor.Length > 0)
                {
                    try { foreColor = System.Drawing.ColorTranslator.FromHtml(_publishItem.descReportFormat.foreColor); }
                    catch { }
                }

                System.Drawing.Font f = new System.Drawing.Font(fontName, fontSize);
                this.fontDialog1.Color = foreColor;
                this.fontDialog1.Font = f;
                this.fontDialog1.ShowColor = true;
                DialogResult fr = this.fontDialog1.ShowDialog();
                // A cancel returns before anything is written, leaving the format and the tooltip
                // unchanged.
                if (fr != DialogResult.OK) { return; }
                _publishItem.descReportFormat.fontName = this.fontDialog1.Font.Name;
                _publishItem.descReportFormat.fontSize = this.fontDialog1.Font.Size;
                // Sizes below 3 and sizes from 20 through 20.9 are stored as 0, which
                // HighlightButtonDisplay reads as no size. For example, 20.25 becomes 0, 21 is
                // kept and 2.5 becomes 0.
                if (_publishItem.descReportFormat.fontSize < 3 || (_publishItem.descReportFormat.fontSize >= 20 && _publishItem.descReportFormat.fontSize <= 20.9))
                {
                    _publishItem.descReportFormat.fontSize = 0;
                }
                // The chosen colour is saved as an HTML colour string, the same form that FromHtml
                // reads above.
                try { _publishItem.descReportFormat.foreColor = System.Drawing.ColorTranslator.ToHtml(fontDialog1.Color); }
                catch { }

                HighlightButtonDisplay();
                // The tooltip shows the stored values after the size rule above, so a chosen 20 pt
                // font is listed with size 0.
                toolTip1.SetToolTip(cmtDescFormat, LanguageTextGet("Font") + ":" + _publishItem.descReportFormat.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + _publishItem.descReportFormat.fontSize.ToString());
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Replaces the whole description format with a new FormatText object and recomputes the
        /// highlight from its values.
        /// </summary>
        private void cmtDescFormatReset_Click(object sender, EventArgs e)
        {
            _publishItem.descReportFormat = new galrarix.Query.Publish.FormatText();
            HighlightButtonDisplay();
        }

        /// <summary>
        /// Replaces the whole title format with a new FormatText object and recomputes the
        /// highlight from its values.
        /// </summary>
        private void cmtTitleFormatReset_Click(object sender, EventArgs e)
        {
            _publishItem.titleReportFormat = new galrarix.Query.Publish.FormatText();
            HighlightButtonDisplay();
        }

        /// <summary>
        /// Each chart font-size spinner is usable only while its check box is ticked. Unticking
        /// only disables the spinner and leaves its value in place.
        /// </summary>
        private void ckChartShowLegendFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartShowLegendFontSize.Enabled = ckChartShowLegendFontSize.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckChartCategoryTitleFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartCategoryTitleFontSize.Enabled = ckChartCategoryTitleFontSize.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckChartCategoryLabelFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartCategoryLabelFontSize.Enabled = ckChartCategoryLabelFontSize.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckChartDataTitleFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartDataTitleFontSize.Enabled = ckChartDataTitleFontSize.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckChartDataLabelFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartDataLabelFontSize.Enabled = ckChartDataLabelFontSize.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The value font-size spinner needs both its own box and the show-values box. The colour
        /// combo and its label depend on show-values alone.
        /// </summary>
        private void ckChartDataAxisShowValuesFontSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartDataAxisShowValuesFontSize.Enabled = ckChartDataAxisShowValuesFontSize.Checked && ckChartDataAxisShowValues.Checked;
                cbChartDataAxisShowValuesColor.Enabled = ckChartDataAxisShowValues.Checked;
                lbChartDataAxisShowValuesColor.Enabled = ckChartDataAxisShowValues.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This handler applies the same two-box rule for the spinner, so either tick order gives
        /// the same state. It also disables the font-size check box itself whenever values are
        /// hidden.
        /// </summary>
        private void ckChartDataAxisShowValues_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartDataAxisShowValuesFontSize.Enabled = ckChartDataAxisShowValuesFontSize.Checked && ckChartDataAxisShowValues.Checked;
                ckChartDataAxisShowValuesFontSize.Enabled = ckChartDataAxisShowValues.Checked;
                cbChartDataAxisShowValuesColor.Enabled = ckChartDataAxisShowValues.Checked;
                lbChartDataAxisShowValuesColor.Enabled = ckChartDataAxisShowValues.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }


        /// <summary>
        /// Loads the band picked in the selector into the band editor controls through
        /// DisplayBandItem.
        /// </summary>
        private void cbChartBandColorSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DisplayBandItem(cbChartBandColorSelector.SelectedIndex);
            }
            catch { }
        }

        /// <summary>
        /// Writes the parsed minimum into the band at the selector's index, and does nothing while
        /// _displayMode is true. An index outside the list, such as -1 with nothing selected,
        /// throws, and the empty catch ignores it.
        /// </summary>
        private void txChartBandColorMin_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode) { return; }
            try
            {
                _publishItem.chart.bands.items[cbChartBandColorSelector.SelectedIndex].min = galrarix.Library.Data.ValDouble(txChartBandColorMin.Text.Trim());
            }
            catch { }
        }

        /// <summary>
        /// Stores the opacity spinner value on the selected band, under the same _displayMode and
        /// index rules as the minimum.
        /// </summary>
        private void spChartBandColorOpactiy_ValueChanged(object sender, EventArgs e)
        {
            if (_displayMode) { return; }
            try
            {
                _publishItem.chart.bands.items[cbChartBandColorSelector.SelectedIndex].opacity = galrarix.Library.Data.ValDouble(spChartBandColorOpactiy.Value);
            }
            catch { }
        }

        /// <summary>
        /// Stores the parsed maximum on the selected band, under the same _displayMode and index
        /// rules as the minimum.
        /// </summary>
        private void txChartBandColorMax_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode) { return; }
            try
            {
                _publishItem.chart.bands.items[cbChartBandColorSelector.SelectedIndex].max = galrarix.Library.Data.ValDouble(txChartBandColorMax.Text.Trim());
            }
            catch { }
        }

        /// <summary>
        /// Sets the selected band's colour from the colour combo, falling back to Default.
        /// </summary>
        private void cbChartBandColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayMode) { return; }
            try
            {
                galrarix.Query.Publish.ChartBandItem b = _publishItem.chart.bands.items[cbChartBandColorSelector.SelectedIndex];
                // The colour is reset to Default first, so a failed cast leaves Default and never
                // the old colour. A null or non-Color selection makes the cast throw.
                b.color = galrarix.Query.Publish.Color.Default;
                try
                {
                    b.color = (galrarix.Query.Publish.Color)cbChartBandColor.SelectedItem;
                }
                catch
                {
                    b.color = galrarix.Query.Publish.Color.Default;
                }
            }
            catch { }
        }

        /// <summary>
        /// The filter options spinner can be used only while its check box is ticked.
        /// </summary>
        private void ckPromptFilterOptions_CheckedChanged(object sender, EventArgs e)
        {
            spPromptFilterOptions.Enabled = ckPromptFilterOptions.Checked;
        }

        private void txCSVLink_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the basic table link shown in the text box to the clipboard.
        /// </summary>
        private void btTableBasicHtmlLink_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(txTableBasicLink.Text);
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Empties only the restriction list view. _publishItem is not touched here.
        /// </summary>
        private void btSecurityRestrictClearAll_Click(object sender, EventArgs e)
        {
            lvSecurityRestrict.Items.Clear();
        }

        /// <summary>
        /// The line-thickness spinner can be used only while its check box is ticked.
        /// </summary>
        private void ckChartDataLineThicknessSet_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                spChartDataLineThickness.Enabled = ckChartDataLineThicknessSet.Checked;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckExcelRequiresJalraNexAddin_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the authentication dialog for a user-details box and its lookup button. It returns
        /// true with auth filled on OK. On cancel or error it returns false and auth stays the new
        /// empty object created first.
        /// </summary>
        private bool AuthenticationLookup(TextBox userDetailsTextBox, Button lookupButton, string restrictTo, bool siteSetupUsersOnly, out galrarix.Library.AuthenticationTypes auth)
        {
            auth = new AuthenticationTypes();
            try
            {
                string currentUserCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                bool isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
                string userDetails = "";
                if (userDetailsTextBox != null)
                {
                    // Only the first "AuthRef:" is removed, so the dialog receives the bare token.
                    // For example, "AuthRef:abc" becomes "abc".
                    userDetails = galrarix.Library.Strings.ReplaceFirst(userDetailsTextBox.Text.Trim(), "AuthRef:", "");
                }
                string code = GetUniqueCode();
                galrarix.Windows.Security.WebHeaderAuthentication wha = new galrarix.Windows.Security.WebHeaderAuthentication(_userSessionID, _gateway, _serviceCode, userDetails, currentUserCode, code, isAdmin, _localization);
                wha._restrictTo = restrictTo.Trim();
                wha._restrictSiteSetupAccountsOnly = siteSetupUsersOnly;
                if (wha.ShowDialog() == DialogResult.OK)
                {
                    auth = wha._auth;
                    // The result token gets the prefix back, so the Contains tests below and the
                    // text box work with "AuthRef:..." text.
                    userDetails = "AuthRef:" + wha._resultToken;
                    if (userDetailsTextBox != null)
                    {
                        userDetailsTextBox.Tag = "";
                        // In site-setup mode the box takes the code box's background colour and
                        // shows just the user name when the result contains "Windows:" or
                        // "Basic:". Otherwise it shows the prefixed token.
                        if (siteSetupUsersOnly)
                        {
                            userDetailsTextBox.BackColor = this.txCode.BackColor;
                            if (userDetails.Contains("Windows:"))
                            {
                                userDetailsTextBox.Text = wha._auth.userName;
                            }
                            else if (userDetails.Contains("Basic:"))
                            {
                                userDetailsTextBox.Text = wha._auth.userName;
                            }
                            else
                            {
                                userDetailsTextBox.Text = userDetails;
                            }
                        }
                        else
                        {
                            userDetailsTextBox.Text = userDetails;
                        }
                    }
                    else
                    {
                        // With no text box to fill, the prefixed token is put on the clipboard and
                        // also shown in a message.
                        galrarix.Library.Misc.ClipBoard(userDetails);
                        MessageBox.Show(LanguageTextGet("Clipboard") + "\r\n" + userDetails, LanguageTextGet("SecurityAuthenticationSharedNames"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    // The button is transparent when no authentication type is set, pale green
                    // when one is set, and yellow when the set one has expired.
                    if (lookupButton != null)
                    {
                        if (wha._auth.AuthTypeGet() == AuthenticationTypes.AuthType.None)
                        {
                            lookupButton.BackColor = System.Drawing.Color.Transparent;
                        }
                        else
                        {
                            lookupButton.BackColor = System.Drawing.Color.PaleGreen;
                            if (wha._auth.HasExpired())
                            {
                                lookupButton.BackColor = System.Drawing.Color.Yellow;
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Chooses the Windows account used to run the published office output as a service and
        /// saves it in the "Pub" settings.
        /// </summary>
        private void btExcelRunAsServiceUser_Click(object sender, EventArgs e)
        {
            try
            {
                string runAccount = "";
                string auxHash = "";
                // The current settings are read first so that auxHash can be passed back unchanged
                // when saving; runAccount is not used afterwards.
                _gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "Pub", out runAccount, out auxHash);
                TextBox tb = txExcelRunAsServiceUser;
                galrarix.Library.AuthenticationTypes auth;
                // The lookup is restricted to Windows accounts from site setup, so on success the
                // text box holds the user name that is saved below.
                if (AuthenticationLookup(tb, btExcelRunAsServiceUser, "Windows", true, out auth))
                {
                    // The returned credentials are checked on the server before saving. A failure
                    // turns the button red, shows a warning and stores nothing.
                    bool valid = _gateway.server.user.ValidateUser(auth.userName, auth.userPwd);
                    if (!valid)
                    {
                        btExcelRunAsServiceUser.BackColor = System.Drawing.Color.Red;
                        MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n" + auth.userName + "\r\n\r\n" + LanguageTextGet("AuditPossibleIssues") + ":" + "\r\n\r\n" + LanguageTextGet("UserSiteSetupNotTrusted") + "\r\n" + LanguageTextGet("UserPermissionChangeInSiteSetup"), LanguageTextGet("OfficeRunAsService"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        _gateway.server.settings.OfficeAsServiceSet(_userSessionID, _serviceCode, "Pub", tb.Text, auxHash);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Picks or creates one of the current user's client secret feed keys and opens the key
        /// editor for it.
        /// </summary>
        private void btRestApiClientSecret_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Types.Security.FeedKeyList feedKeyList = null;
                Guid currentUserId = _gateway.server.user.GetCurrentUserID(_userSessionID);
                string currentUserCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                string keyid = new galrarix.Types.Security.FeedKeyList().SettingsKeyIdGet(currentUserId);
                // A non-admin must log on with an admin account once per form instance. That
                // session is closed at once, and only _secretClientProvedAdmin is kept. Answering
                // No or Cancel, or failing the logon, ends the handler.
                if (!this._secretClientProvedAdmin && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
                {
                    DialogResult d1 = MessageBox.Show(LanguageTextGet("UserAdminRequired") + "\r\n\r\n" + LanguageTextGet("UserLogonWithAdminAccountConfirm"), LanguageTextGet("SecurityPermissions"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (d1 == DialogResult.Yes)
                    {
                        UserLogon f2 = new UserLogon(_gateway);
                        Guid newUserSessionId;
                        if (f2.Display("", "admin", false, true, out newUserSessionId))
                        {
                            this._secretClientProvedAdmin = true;
                            _gateway.server.user.SessionClose(newUserSessionId);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // The user's saved key list is looked up under a per-user settings key id and
                // decrypted. A missing, empty or undecryptable value leaves the list null.
                string sf2 = galrarix.Library.Strings.FormatObject(_gateway.server.settings.Find(_userSessionID, _serviceCode, "", keyid, ""));
                if (sf2 != null && sf2.Length > 0)
                {
                    try
                    {
                        feedKeyList = new galrarix.Types.Security.FeedKeyList().BufferDecrypt(sf2);
                    }
                    catch
                    {
                        feedKeyList = null;
                    }
                }
                else
                {
                    feedKeyList = null;
                }

                // A new key is always prepared. With no saved keys it becomes the only list entry
                // and goes straight to the editor without a picker.
                galrarix.Types.Security.FeedKey feedKey = new galrarix.Types.Security.FeedKey(currentUserId);
                if (feedKeyList == null || feedKeyList.items.Count == 0)
                {
                    feedKeyList = new galrarix.Types.Security.FeedKeyList();
                    feedKeyList.Add(feedKey);
                }
                else
                {
                    System.Collections.Generic.List<galrarix.Windows.Lookup.Item> iList = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();
                    // The picker's first row is a "create new" entry that carries the prepared key
                    // in its tag.
                    galrarix.Windows.Lookup.Item ima = new galrarix.Windows.Lookup.Item(feedKey.id.ToString(), LanguageTextGet("CreateNewItem"), "", feedKey);
                    ima.iconKey = "New";
                    iList.Add(ima);
                    foreach (galrarix.Types.Security.FeedKey fkx in feedKeyList.items)
                    {
                        string fkxDescription = fkx.description;
                        // A key with no description is listed by its id.
                        if (fkxDescription.Length == 0) { fkxDescription = fkx.id.ToString(); }
                        galrarix.Windows.Lookup.Item fkxi = new galrarix.Windows.Lookup.Item(fkx.id.ToString(), fkxDescription, "", fkx);
                        fkxi.iconKey = "Key";
                        if (fkx.enabled)
                        {
                            // An enabled key whose expiry is at or before now is marked expired.
                            // Otherwise the remaining days are shown rounded, so 10.4 days shows
                            // "10" and 10.6 shows "11". A disabled key gets its own label and
                            // icon.
                            if (fkx.expiresOnUtc.CompareTo(DateTime.UtcNow) <= 0)
                            {
                                fkxDescription += " - " + LanguageTextGet("IntervalExpired");
                                fkxi.iconKey = "Error";
                            }
                            else
                            {
                                fkxDescription += " - " + LanguageTextGet("LicenseDaysRemaining", ((fkx.expiresOnUtc - DateTime.UtcNow).TotalDays).ToString("0"));
                            }
                        }
                        else
                        {
                            fkxDescription += " - " + LanguageTextGet("Disabled");
                            fkxi.iconKey = "RadioOptionOff";
                        }
                        fkxDescription += " - " + LanguageTextGet("CreatedDate") + ": " + fkx.createdOnUtc.ToLocalTime().ToString();
                        fkxi.description = fkxDescription;
                        iList.Add(fkxi);
                    }
                    galrarix.Windows.Lookup.List l1 = new galrarix.Windows.Lookup.List(LanguageTextGet("ClientSecret") + " / " + LanguageTextGet("AuthenticationFeedKey") + ": " + currentUserCode, iList, null, galrarix.Windows.Lookup.List.Mode.None, _localization);
                    l1._hideCopy = true;
                    DialogResult r1 = l1.ShowDialog();
                    // Cancelling the picker or closing it without a selection ends the handler and
                    // leaves the token unchanged.
                    if (r1 != DialogResult.OK) { return; }
                    if (l1._currentItem == null) { return; }

                    // The chosen row's tag becomes the key to edit. For the first row that is the
                    // prepared new key.
                    feedKey = l1._currentItem.tag as galrarix.Types.Security.FeedKey;
                }

                // The editor receives the whole list and the chosen key. On OK the key's token is
                // kept in _secretClientUseToken, which is what lights btRestApiClientSecret.
                galrarix.Windows.Security.FeedKey f1 = new galrarix.Windows.Security.FeedKey(_gateway, _serviceCode, _localization, _userSessionID, currentUserId, currentUserCode, feedKeyList, feedKey);
                DialogResult r2 = f1.ShowDialog();
                if (r2 == DialogResult.OK)
                {
                    _secretClientUseToken = feedKey.TokenGet();
                }
                // DisplayUrlLinks is called whether or not the key editor was accepted.
                DisplayUrlLinks();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Edits the custom theme in its own dialog and stores the returned style on OK.
        /// </summary>
        private void btCustomThemeEdit_Click(object sender, EventArgs e)
        {
            try
            {
                QueryPublishTheme f = new QueryPublishTheme(this._publishItem, _publishItem.customHtmlTheme, _localization);
                DialogResult d = f.ShowDialog();
                if (d == DialogResult.OK)
                {
                    _publishItem.customHtmlTheme = f._style;
                    // Saving an empty style unticks the check box, which, if it was ticked, fires
                    // ckCustomTheme_CheckedChanged and disables the edit button.
                    if (_publishItem.customHtmlTheme.Length == 0)
                    {
                        ckCustomTheme.Checked = false;
                    }
                    HighlightButtonDisplay();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The edit button follows the check box. The highlight is recomputed because the theme
        /// button is lit only while the box is ticked.
        /// </summary>
        private void ckCustomTheme_CheckedChanged(object sender, EventArgs e)
        {
            btCustomThemeEdit.Enabled = ckCustomTheme.Checked;
            HighlightButtonDisplay();
        }

        /// <summary>
        /// The zoom spinner can be used only while its check box is ticked.
        /// </summary>
        private void ckZoomAll_CheckedChanged(object sender, EventArgs e)
        {
            spZoomAll.Enabled = ckZoomAll.Checked;
        }

        /// <summary>
        /// Looks up published items whose UniqueCode equals the text in txTableDetailsReport and
        /// writes the chosen one's value back into the box.
        /// </summary>
        private void btTableDetailsReportLookup_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item item = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Lookup, "System", "Publisher");
                item.serviceCode = _serviceCode;
                // The lookup query holds one filter with one value, which is why items[0] is read
                // after the lookup returns.
                item.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal));
                item.filter.items[0].items.Add(new galrarix.Query.Command.FilterValue(txTableDetailsReport.Text.Trim()));
                // Validation here is at All level and is not wrapped, so a failure goes to the
                // outer catch and is logged, and no lookup window opens.
                _gateway.query.Validate(_userSessionID, ref item, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None);
                Windows.Lookup.Generic f = new Lookup.Generic(_gateway);
                bool r = f.Display(_userSessionID, item, 0, Lookup.Generic.DisplayMode.Auto);
                if (r)
                {
                    string value1; string desc1; string value2; string desc2;
                    galrarix.Query.Library.Filter.GetDisplayWindowValues(item.filter.items[0], item.mode, out value1, out desc1, out value2, out desc2);
                    txTableDetailsReport.Text = value1;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The report box and its lookup button are usable only while the check box is ticked.
        /// </summary>
        private void ckTableDetailsReport_CheckedChanged(object sender, EventArgs e)
        {
            txTableDetailsReport.Enabled = ckTableDetailsReport.Checked;
            btTableDetailsReportLookup.Enabled = ckTableDetailsReport.Checked;
        }

        private void chartPreview_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the external documentation page about obtaining an API key in the default browser.
        /// Failures are ignored.
        /// </summary>
        private void lbChartAdditionalApiKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://developers.google.com/maps/documentation/javascript/get-api-key");
            }
            catch { }
        }

        /// <summary>
        /// Admin-only access disables every security list and restriction control, and unticking
        /// re-enables them. Their contents are kept either way.
        /// </summary>
        private void ckSecurityAdminAccessOnly_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                bool enable = !ckSecurityAdminAccessOnly.Checked;
                tvSecurityList.Enabled = enable;
                lvSecurityRestrict.Enabled = enable;
                btSecurityRestrictAdd.Enabled = enable;
                btSecurityRestrictRemove.Enabled = enable;
                btSecurityRestrictClearAll.Enabled = enable;
            }
            catch { }
        }

        /// <summary>
        /// Each additional-label spinner can be used only while its matching check box is ticked.
        /// </summary>
        private void ckChartAdditionalLabelFontSize_CheckedChanged(object sender, EventArgs e)
        {
            spChartAdditionalLabelFontSize.Enabled = ckChartAdditionalLabelFontSize.Checked;
        }

        private void ckChartAdditionalLabelOffsetY_CheckedChanged(object sender, EventArgs e)
        {
            spChartAdditionalLabelOffsetY.Enabled = ckChartAdditionalLabelOffsetY.Checked;
        }

        private void ckChartAdditionalLabelOffsetX_CheckedChanged(object sender, EventArgs e)
        {
            spChartAdditionalLabelOffsetX.Enabled = ckChartAdditionalLabelOffsetX.Checked;
        }

        /// <summary>
        /// Copies the authentication header link shown in the text box to the clipboard.
        /// </summary>
        private void cmAuthHeaderLink_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(txRestApiAuthHeaderLink.Text);
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The font combo and the exclude-data option are both enabled and shown only while custom
        /// fonts is ticked.
        /// </summary>
        private void ckCustomFonts_CheckedChanged(object sender, EventArgs e)
        {
            cbCustomFont.Enabled = ckCustomFonts.Checked;
            ckCustomFontsExcludeData.Enabled = ckCustomFonts.Checked;
            ckCustomFontsExcludeData.Visible = ckCustomFonts.Checked;
            this.HighlightButtonDisplay();
        }

        /// <summary>
        /// Legacy mode swaps which Excel group boxes are visible and relabels the displayed-sheet
        /// option to match.
        /// </summary>
        private void ckExcelLegacy_CheckedChanged(object sender, EventArgs e)
        {
            gpExcelOptions.Visible = !ckExcelLegacy.Checked;
            gpExcelWebLock.Visible = !ckExcelLegacy.Checked;

            gpExcelLegacyMedia.Visible = ckExcelLegacy.Checked;
            gpExcelLegacyOptions.Visible = ckExcelLegacy.Checked;

            opExcelDisplaySpecifiedSheet.Text = LanguageTextGet(ckExcelLegacy.Checked ? "ExcelSpecifiedSheetName" : "ExcelListedSheets");
        }

        /// <summary>
        /// Both radio handlers apply the same rule, so whichever button of the pair fires, the
        /// sheet-name box is enabled only when the specified-name option is selected.
        /// </summary>
        private void opExcelActiveSheetUseDefaults_CheckedChanged(object sender, EventArgs e)
        {
            this.txExcelActiveSheetSpecifiedSheetName.Enabled = opExcelActiveSheetSpecifiedSheetName.Checked;
        }

        private void opExcelActiveSheetSpecifiedSheetName_CheckedChanged(object sender, EventArgs e)
        {
            this.txExcelActiveSheetSpecifiedSheetName.Enabled = opExcelActiveSheetSpecifiedSheetName.Checked;
        }
    }
}
