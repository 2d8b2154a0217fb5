/*
 * Edits one date expression, or a from/to pair, held as text that ResolverDates parses and writes.
 * Display copies the caller's strings into _buffer and _buffer2, sets aside any text from the
 * first '&', and opens the form modally. Date_Shown then loads the parsed values into the pickers
 * and offset boxes. After that, each user edit runs GetValues, which rebuilds the buffers from the
 * controls through a new resolver and MakeBuffer, and then DisplayRefresh, which parses them again
 * and rewrites the controls. btOK checks the rebuilt expressions with Calculate before closing,
 * and only then does Display hand the buffers back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Data.Odbc;
using galrarix.Library;

namespace galrarix.Windows.Lookup
{
  /// <summary>
  /// Dialog for selecting a date or a date range.
  /// </summary>
  public class Date : System.Windows.Forms.Form
  {
    /// <summary>
    /// Set while code fills controls. Every ValueChanged, CheckedChanged and SelectedIndexChanged
    /// handler returns early while it is true, so programmatic writes do not re-enter GetValues and
    /// DisplayRefresh and loop.
    /// </summary>
    private bool _displayMode = false;
    /// <summary>
    /// Copied from the Display argument. It controls whether TimeShow reveals the time groups and
    /// whether Date_Shown loads times. DisplayRefresh also passes it to Calculate for the preview.
    /// </summary>
    private bool _showTime = false;
    /// <summary>
    /// Captured once at construction and passed to every Calculate call, so a later change of the
    /// thread culture does not affect this dialog.
    /// </summary>
    public string _cultureCode = "";
    /// <summary>
    /// Chooses UtcNow over Now for every default and "now" value, adds " UTC" to the title, and is
    /// passed to each Calculate call.
    /// </summary>
    public bool _useUtc;
    /// <summary>
    /// The from-date expression without its '&amp;' tail. It is rewritten by GetValues and by btOK,
    /// and Display copies it back to the caller only on OK.
    /// </summary>
    private string _buffer = "";
    /// <summary>
    /// The to-date expression. It is parsed, rebuilt and checked only while ToDateEnabled is true,
    /// and btOK clears it when All Dates is chosen.
    /// </summary>
    private string _buffer2 = "";
    /// <summary>
    /// Null makes every LanguageTextGet call return its key unchanged.
    /// </summary>
    Localization _localization = null;
    /// <summary>
    /// Holds the parsed from-date. GetValues swaps in a new instance on every edit, so code that
    /// reads its fields must run after the latest GetValues or DisplayRefresh.
    /// </summary>
    galrarix.Library.ResolverDates _dateResolver = new galrarix.Library.ResolverDates();
    /// <summary>
    /// The to-date counterpart of _dateResolver, replaced in GetValues only while range mode is on.
    /// </summary>
    galrarix.Library.ResolverDates _dateResolver2 = new galrarix.Library.ResolverDates();
    /// <summary>
    /// When false, the All Dates box is hidden unless the incoming buffer is already "&lt;ALL&gt;".
    /// </summary>
    public bool showAll = true;

    /// <summary>
    /// Passed to nothing in InitializeComponent; Dispose releases it only when it is non-null.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Button btOK;
    /// <summary>
    /// Parent of the from-date picker, its offsets and its time group. DisplayRefresh enables or
    /// disables it according to All Dates.
    /// </summary>
    private System.Windows.Forms.GroupBox gpDate;
    private System.Windows.Forms.DateTimePicker dtFrom;
    private System.Windows.Forms.Label lbDateFromResolved;
    private System.Windows.Forms.GroupBox gpOffsets;
    private System.Windows.Forms.NumericUpDown offsetYears;
    private System.Windows.Forms.Label lbYears;
    private System.Windows.Forms.NumericUpDown offsetMonths;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.NumericUpDown offsetWeeks;
    private System.Windows.Forms.Label lbWeeks;
    private System.Windows.Forms.NumericUpDown offsetDays;
    private System.Windows.Forms.Label lbDays;
    /// <summary>
    /// Parent of all to-date controls. Display sets both its Visible and Enabled, and
    /// DisplayRefresh restores Enabled from Visible when All Dates is cleared.
    /// </summary>
    private System.Windows.Forms.GroupBox gpDate2;
    private System.Windows.Forms.GroupBox gpOffsets2;
    private System.Windows.Forms.NumericUpDown offsetYears2;
    private System.Windows.Forms.Label lbYear2;
    private System.Windows.Forms.NumericUpDown offsetMonths2;
    private System.Windows.Forms.Label lbMonth2;
    private System.Windows.Forms.NumericUpDown offsetWeeks2;
    private System.Windows.Forms.Label lbWeek2;
    private System.Windows.Forms.NumericUpDown offsetDays2;
    private System.Windows.Forms.Label lbDay2;
    private System.Windows.Forms.Label lbDateToResolved;
    private System.Windows.Forms.DateTimePicker dtTo;
    /// <summary>
    /// Starts hidden in the designer. TimeShow sets its Visible and Enabled together, and the time
    /// offsets are read or written only while it is on.
    /// </summary>
    private System.Windows.Forms.GroupBox gpTime;
    private System.Windows.Forms.GroupBox gpTime2;
    private System.Windows.Forms.ComboBox cbOptions;
    private System.Windows.Forms.Label LbOptions;
    private System.Windows.Forms.ComboBox cbOptions2;
    private System.Windows.Forms.Label lbOptions2;
    private System.Windows.Forms.DateTimePicker dtTime;
    private System.Windows.Forms.DateTimePicker dtTime2;
    private System.Windows.Forms.Button btHelp;
    /// <summary>
    /// Public, so a caller can reach the All Dates box directly. Its state decides whether btOK
    /// writes "&lt;ALL&gt;".
    /// </summary>
    public System.Windows.Forms.CheckBox ckAll;
    private System.Windows.Forms.NumericUpDown offsetMinutes;
    private System.Windows.Forms.Label lbMinutes;
    private System.Windows.Forms.NumericUpDown offsetHours;
    private System.Windows.Forms.Label lbHours;
    private System.Windows.Forms.NumericUpDown offsetMinutes2;
    private System.Windows.Forms.Label lbMinutes2;
    private System.Windows.Forms.NumericUpDown offsetHours2;
    private System.Windows.Forms.Label lbHours2;
    /// <summary>
    /// While checked, the time picker is disabled and the expression stores offsetNow instead of a
    /// fixed time.
    /// </summary>
    private System.Windows.Forms.CheckBox ckTimeNow;
    private System.Windows.Forms.CheckBox ckTimeNow2;
    private System.Windows.Forms.ComboBox cbOptionsTime;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox cbOptionsTime2;
    private System.Windows.Forms.Label label3;

    /// <summary>
    /// constructor
    /// </summary>
    public Date(bool useUtc)
    {
      // A failure here is logged and swallowed, so the caller still receives a form that may be
      // only partly initialised.
      try  
      {
        // Must run before the fields below, because everything else in the form works on the
        // controls it creates.
        InitializeComponent();
        // A culture name such as "en-GB", stored once so that Calculate keeps formatting in the
        // same culture.
        _cultureCode = CultureInfo.CurrentCulture.Name;
        _useUtc = useUtc;
      }
      catch (Exception ex)     
      {
        // Constructors report as ".ctor", so the logged source reads like
        // "galrarix.Windows.Lookup.Date..ctor".
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); 
      } 
    }

    /// <summary>
    /// Same as the other constructor, but it also keeps the Localization. Date_Shown uses it to
    /// translate the form and to give the resolvers a language.
    /// </summary>
    public Date(Localization localization, bool useUtc)
    {
      try
      {
        InitializeComponent();
        _cultureCode = CultureInfo.CurrentCulture.Name;
        _localization = localization;
        _useUtc = useUtc;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }

    /// <summary>
    /// Without a Localization object, the key itself is returned as the display text.
    /// </summary>
    string LanguageTextGet(string text)
    {
      // With no Localization, LanguageTextGet("DateInvalid") returns "DateInvalid", so message
      // titles show the raw key.
      if (_localization == null) { return text; }
      return _localization.GetText(text);
    }
    string LanguageTextGet(string text, string p1)
    {
      // Without localization, "Key" with p1 "x" gives "Key x". An empty or null p1 turns into " ",
      // which TrimStart strips, leaving just "Key".
      if (_localization == null) { return text + (" " + p1).TrimStart(); }
      return _localization.GetText(text, p1);
    }
    /// <summary>
    /// Without localization the default wins, falling back to the key when the default is empty;
    /// with localization the default is ignored.
    /// </summary>
    string LanguageTextDefaultGet(string text, string defaultValue)
    {
      if (_localization == null) 
      {
        // An empty default falls back to the key, so ("Key", "") returns "Key" and ("Key", "Text")
        // returns "Text".
        if (defaultValue.Length == 0) { return text; }
        return defaultValue;
      }
      return _localization.GetText(text);
    }
    /// <summary>
    /// Show the dialog for a single date
    /// </summary>
    public bool Display(ref string buffer, bool showTime)
    {
      // The buffer holds the date expression, optionally followed by extra text starting at the
      // first '&'. Returns true only on OK; on cancel or error the ref argument is left unchanged.
      try
      {
        // The incoming text is copied, so the ref argument stays unchanged until OK is confirmed.
        _buffer = buffer;
        // Clearing the to-date buffer keeps a leftover range expression from an earlier call from
        // being shown or returned.
        _buffer2 = "";
        _showTime = showTime;
        // Stays empty when there is no '&', so nothing is appended on return.
        string external = "";
        // Text from the first '&' onward is held aside so the resolver only parses the date part.
        // It is re-appended after OK, joined by one space.
        if (_buffer.Contains("&")) 
        {
          // Only the first '&' counts; any later '&' stays inside the extra text.
          int pos = _buffer.IndexOf("&");
          external = galrarix.Library.Strings.MidZ(_buffer, pos, 1000).Trim();
          _buffer = galrarix.Library.Strings.MidZ(_buffer, 0, pos - 1).Trim();
        }
        // Hiding and disabling the to-date group switches the dialog to single-date mode, because
        // ToDateEnabled reads its Enabled state.
        gpDate2.Visible = false;
        gpDate2.Enabled = false;
        // Blocks until the form closes, and Date_Shown, the edit handlers and btOK all run inside
        // this call. OK is returned only after btOK has validated and closed.
        if (ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          // By now btOK has set _buffer to "<ALL>" or to the MakeBuffer result, not to the
          // caller's original text.
          buffer = _buffer;
          if (external.Length > 0) { buffer += " " + external; }
          return true;
        }
        // Cancel, a window close, or a failed btOK validation followed by closing all end here.
        return false;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    }
    /// <summary>
    /// In the range form each buffer is split on '&amp;' independently, and both are written back
    /// only on OK.
    /// </summary>
    public bool Display(ref string buffer, ref string buffer2, bool showTime)
    {
      try
      {
        // Both buffers are copied before the split, so each gets its own '&' tail.
        _buffer = buffer;
        _buffer2 = buffer2;
        string external = "";
        if (_buffer.Contains("&"))
        {
          int pos = _buffer.IndexOf("&");
          external = galrarix.Library.Strings.MidZ(_buffer, pos, 1000).Trim();
          _buffer = galrarix.Library.Strings.MidZ(_buffer, 0, pos - 1).Trim();
        }
        string external2 = "";
        if (_buffer2.Contains("&"))
        {
          int pos = _buffer2.IndexOf("&");
          external2 = galrarix.Library.Strings.MidZ(_buffer2, pos, 1000).Trim();
          _buffer2 = galrarix.Library.Strings.MidZ(_buffer2, 0, pos - 1).Trim();
        }
        // Must be set before ShowDialog, because Date_Shown reads it.
        _showTime = showTime;
        // Visible and Enabled are both set, so range mode stays on even after DisplayRefresh
        // rebuilds Enabled from Visible.
        gpDate2.Visible = true;
        gpDate2.Enabled = true;
        
        if (ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          // Both values are written back together, so one side is never returned without the
          // other.
          buffer = _buffer;
          buffer2 = _buffer2;
          if (external.Length > 0) { buffer += " " + external; }
          if (external2.Length > 0) { buffer2 += " " + external2; }
          return true;
        }
        return false;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    }
    /// <summary>
    /// Show time interface
    /// </summary>
    public void TimeShow(bool state, bool toValue)
    {
      // toValue selects the to-date controls. Visible decides which offsets DisplayRefresh writes,
      // and Enabled decides which ones GetValues reads back.
      if (toValue)
      {
        // The group flags control the picker, the Now box and the time options. The hour and
        // minute offset boxes sit in the offsets group, so they are shown or hidden separately
        // below.
        gpTime2.Visible = state;
        gpTime2.Enabled = state;

        // These labels and boxes only change visibility. GetValues decides whether to read them
        // from gpTime2.Enabled.
        lbHours2.Visible = state;
        offsetHours2.Visible = state;
        lbMinutes2.Visible = state;
        offsetMinutes2.Visible = state;
      }
      else
      {
        // The from-date counterpart. DisplayRefresh checks gpTime.Visible, and GetValues checks
        // gpTime.Enabled.
        gpTime.Visible = state;
        gpTime.Enabled = state;

        lbHours.Visible = state;
        offsetHours.Visible = state;
        lbMinutes.Visible = state;
        offsetMinutes.Visible = state;
      }
    }
    /// <summary>
    /// On show 
    /// </summary>
    private void Date_Shown(object sender, EventArgs e)
    {
      // Runs once the dialog is visible. Localization is handed to the resolvers before any
      // parsing so their messages are translated.
      try
      {
        // Set first because almost every assignment below raises a change event.
        _displayMode = true;
        if (_localization != null)
        {
          // Run before any message or option text is built, so the combo boxes later use the
          // translated wording.
          _localization.TranslateWinForm(this, null);

          _dateResolver._localization = _localization._localization; 
          _dateResolver._languageCode = _localization.languageCode;
          _dateResolver2._localization = _localization._localization; ;
          _dateResolver2._languageCode = _localization.languageCode;
        }
        // Pickers start at today (UTC when _useUtc), so an expression that is neither relative nor
        // a plain date leaves today selected.
        if (_useUtc) { dtFrom.Value = galrarix.Library.Data.ValDate(DateTime.UtcNow); this.Text = this.Text + " UTC"; } else { dtFrom.Value = galrarix.Library.Data.ValDate(DateTime.Now); }
        // Must run before DisplayRefresh, which reads gpTime.Visible to decide whether to show
        // time offsets.
        TimeShow(_showTime, false);
        string optionCriteria;
        // The result and criteria are ignored here. DisplayRefresh parses the buffer again and
        // shows any error once.
        _dateResolver.DeparseSyntax(_buffer, out optionCriteria);
        // A relative expression puts its base date in offsetDate, while a plain date string is
        // handled by the IsDate branch instead.
        if (_dateResolver.isRelativeDate)
        {
          // The picker gets only the date. The time of day goes to dtTime below.
          dtFrom.Value = galrarix.Library.Data.ValDate(_dateResolver.offsetDate);
          if (_showTime)
          {
            // DateTimePicker throws when a value lies outside its MinDate/MaxDate. The failure is
            // swallowed and the picker keeps its previous time.
            try { dtTime.Value = _dateResolver.offsetDate; } catch { }
            // Setting this raises ckTimeNow_CheckedChanged. That handler overwrites dtTime with
            // the current time and disables it, but the guard stops it from rebuilding the buffer.
            ckTimeNow.Checked = _dateResolver.offsetNow;
          }
        }
        else
        {
          // Reached only when the expression is not relative, and a buffer that is neither leaves
          // both pickers at today.
          if (galrarix.Library.Data.IsDate(_buffer, true)) 
          {
            // The second argument matches the IsDate call above, so the date that passed the check
            // is the one converted.
            dtFrom.Value = galrarix.Library.Data.ValDate(_buffer, true); 
            if (_showTime)
            {
              try { dtTime.Value = galrarix.Library.Data.ValDateTime(_buffer, true); } catch { }
            }
          }
          // "<ALL>" is the sentinel that btOK writes for the all-dates choice.
          if (_buffer.Equals("<ALL>")) { ckAll.Checked = true; }
          // Hides the box only when the caller turned showAll off and the buffer was not already
          // All Dates.
          if (!showAll && !ckAll.Checked) { ckAll.Visible = false; }
        }
        // Uses the same default as the from-date; the to-date buffer is parsed only in range mode.
        if (_useUtc) { dtTo.Value = galrarix.Library.Data.ValDate(DateTime.UtcNow); } else { dtTo.Value = galrarix.Library.Data.ValDate(DateTime.Now); }
        // Runs in single-date mode too, so the hidden to-date controls are in a known state.
        TimeShow(_showTime, true);
        if (ToDateEnabled())
        {
          // optionCriteria is reused from the first parse and not read afterwards.
          _dateResolver2.DeparseSyntax(_buffer2, out optionCriteria);
          if (_dateResolver2.isRelativeDate)
          {
            dtTo.Value = galrarix.Library.Data.ValDate(_dateResolver2.offsetDate);
            if (_showTime)
            {
              try { dtTime2.Value = _dateResolver2.offsetDate; } catch { }
              ckTimeNow2.Checked = _dateResolver2.offsetNow;
            }
          }
          else if (galrarix.Library.Data.IsDate(_buffer2, true))
          {
            dtTo.Value = galrarix.Library.Data.ValDate(_buffer2, true);
            if (_showTime)
            {
              try { dtTime2.Value = galrarix.Library.Data.ValDateTime(_buffer2, true); } catch { }
            }
          }
        }
        
        // Parses both buffers again and pushes the results into the offset, option and label
        // controls.
        DisplayRefresh();
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
      finally
      {
        // DisplayRefresh already clears the flag in its own finally. This line matters when an
        // exception skips DisplayRefresh.
        _displayMode = false;
      }
    }
    /// <summary>
    /// The to-date group's Enabled flag doubles as the range-mode switch. Anything that toggles
    /// gpDate2.Enabled changes whether the second buffer is parsed, validated and written back.
    /// </summary>
    bool ToDateEnabled()
    {
      // True only for the two-buffer Display while All Dates is unchecked.
      return gpDate2.Enabled;
    }
    /// <summary>
    /// Refresh display
    /// </summary>
    private void DisplayRefresh()
    {
      // Sets the guard so the control writes below do not fire handlers. Any exception aborts the
      // rest of the refresh and is only logged.
      try
      {
        // Also set by Date_Shown. Because this finally clears it, Date_Shown's remaining steps
        // after the call run unguarded, and DisplayRefresh is the last of them.
        _displayMode = true;
        // Checking All Dates disables both date groups. Because gpDate2 is off, GetValues stops
        // rebuilding _buffer2 until the box is cleared again.
        if (ckAll.Checked)
        {
          gpDate.Enabled = false;
          gpDate2.Enabled = false;
          gpOffsets.Enabled = false;
          cbOptions.Enabled = false;
          LbOptions.Enabled = false;
          gpOffsets2.Enabled = false;
          cbOptions2.Enabled = false;
          lbOptions2.Enabled = false;
          if (_useUtc)
          {
            // With All Dates checked, gpDate2 is disabled, so the to-date block below is skipped
            // and this label keeps today's date.
            lbDateToResolved.Text = DateTime.UtcNow.ToLongDateString();
          }
          else
          {
            lbDateToResolved.Text = DateTime.Now.ToLongDateString();
          }
        }
        else
        {
          gpDate.Enabled = true;
          // Restores range mode only in a range dialog. A single-date Display hid gpDate2, so it
          // stays disabled there.
          gpDate2.Enabled = gpDate2.Visible;
        }
        // This placeholder stays visible only if an exception stops the method before the resolved
        // date is written.
        lbDateFromResolved.Text = "???";
        gpOffsets.Enabled = true;
        cbOptions.Enabled = true;
        LbOptions.Enabled = true;
        // A syntax failure skips Calculate, so result keeps whatever the resolver held before.
        if (!_dateResolver.DeparseSyntax(_buffer, out string errorMessage))
        {
          // A parse failure on a blank buffer is silent; a calculation failure always shows a
          // message.
          if (_buffer.Trim().Length > 0) { MessageBox.Show(errorMessage, LanguageTextGet("DateInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
        }
        else
        {
          // The preview passes _showTime, so times are taken into account here when the time group
          // is shown.
          if (!_dateResolver.Calculate(_buffer, _showTime, _cultureCode, _useUtc)) 
          {
            MessageBox.Show(_dateResolver.errorMessage, LanguageTextGet("DateInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
        // Written even after a failed parse or calculation, so the label shows the resolver's
        // current result rather than "???".
        lbDateFromResolved.Text = _dateResolver.result.ToLongDateString();
        // NumericUpDown throws when a value is outside Minimum/Maximum: ±10000 days and weeks,
        // ±1000 months, -100 to 100 years. A resolver offset beyond that range ends the refresh
        // here through the outer catch.
        offsetDays.Value = (decimal)_dateResolver.offsetDays;
        offsetWeeks.Value = (decimal)_dateResolver.offsetWeeks;
        offsetMonths.Value = (decimal)_dateResolver.offsetMonths;
        offsetYears.Value = (decimal)_dateResolver.offsetYears;
        // Hidden time offsets are left untouched, so they keep their last values and GetValues
        // skips them while the group is disabled.
        if (gpTime.Visible)
        {
          // The range here is ±10000 hours and ±100000 minutes; the to-date hour box allows
          // ±100000.
          offsetHours.Value = (decimal)(_dateResolver.offsetHours);
          offsetMinutes.Value = (decimal)_dateResolver.offsetMinutes;
          // A result at exactly midnight shows the date alone; 00:00:01 shows the time as well.
          if ((_dateResolver.result.Hour > 0) || (_dateResolver.result.Minute > 0) || (_dateResolver.result.Second > 0)) 
          {
            lbDateFromResolved.Text += " " + _dateResolver.result.ToString("HH:mm:ss"); 
          }
        }
        // Rebuilding the lists selects the parsed option, and the guard keeps this from triggering
        // cbOptions_SelectedIndexChanged.
        DisplayOptions(cbOptions, _dateResolver.options);
        DisplayOptionsTime(cbOptionsTime, _dateResolver.optionsTime);
        if (gpTime.Visible)
        {
          // Only the time of day is used, so a fixed dummy date carries it into the parser. If an
          // empty or unparseable time portion makes the call throw, the picker keeps its value.
          try { dtTime.Value = galrarix.Library.Data.ValDateTime("2000-01-01 " + _dateResolver.timePortion); } catch { }
        }
        
        // Checked after the All Dates branch, which may just have disabled gpDate2, so the to-date
        // controls are not refreshed while All Dates is on.
        if (ToDateEnabled())
        {
          lbDateToResolved.Text = "???";
          gpOffsets2.Enabled = true;
          cbOptions2.Enabled = true;
          lbOptions2.Enabled = true;
          // errorMessage is reused from the from-date parse and is overwritten here.
          if (!_dateResolver2.DeparseSyntax(_buffer2, out errorMessage))
          {
            if (_buffer2.Trim().Length > 0) { MessageBox.Show(errorMessage, LanguageTextGet("DateInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
          }
          else
          {
            if (!_dateResolver2.Calculate(_buffer2, _showTime, _cultureCode, _useUtc)) 
            { 
              MessageBox.Show(_dateResolver2.errorMessage, LanguageTextGet("DateInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk); 
            }
          }
          // As with the from-date, the label reflects the resolver even after an error.
          lbDateToResolved.Text = _dateResolver2.result.ToLongDateString();
          offsetDays2.Value = (decimal)_dateResolver2.offsetDays;
          offsetWeeks2.Value = (decimal)_dateResolver2.offsetWeeks;
          offsetMonths2.Value = (decimal)_dateResolver2.offsetMonths;
          offsetYears2.Value = (decimal)_dateResolver2.offsetYears;
          // The to-date time offsets follow gpTime2, which TimeShow sets independently of gpTime.
          if (gpTime2.Visible)
          {
            offsetHours2.Value = (decimal)(_dateResolver2.offsetHours);
            offsetMinutes2.Value = (decimal)_dateResolver2.offsetMinutes;
            if ((_dateResolver2.result.Hour > 0) || (_dateResolver2.result.Minute > 0) || (_dateResolver2.result.Second > 0))
            {
              lbDateToResolved.Text += " " + _dateResolver2.result.ToString("HH:mm:ss");
            }
          }
          DisplayOptions(cbOptions2, _dateResolver2.options);
          DisplayOptionsTime(cbOptionsTime2, _dateResolver2.optionsTime);
          if (gpTime2.Visible)
          {
            try { dtTime2.Value = galrarix.Library.Data.ValDateTime("2000-01-01 " + _dateResolver2.timePortion); } catch { }
          }
        }
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
      finally
      {
        _displayMode = false;
      }
    }
    /// <summary>
    /// Display options
    /// </summary>
    public void DisplayOptionAdd(System.Windows.Forms.ComboBox cb, galrarix.Library.ResolverDates.Options option, string langKey, string appendText)
    {
      // Item text is the translated label, then the suffix, then the option's keyword in
      // parentheses, so the user sees the syntax each choice writes.
      string explanation = galrarix.Library.ResolverDates.OptionsKeywordGet(option, " (", ")");
      // Each item pairs an option value with its display text, and DisplayOptions later compares
      // the option to find the selection.
      cb.Items.Add(new DateOptions(option, LanguageTextGet(langKey) + appendText + explanation));
    }
    /// <summary>
    /// Display options
    /// </summary>
    public void DisplayOptions(System.Windows.Forms.ComboBox cb, galrarix.Library.ResolverDates.Options options)
    {
      // Clearing resets SelectedIndex to -1, and repopulating can raise SelectedIndexChanged, so
      // callers rely on _displayMode being set. If no item matches the given option, the box stays
      // unselected.
      cb.Items.Clear();

      // Without localization these suffixes read like " - ValueOffsetsBefore", because the key
      // stands in for the text.
      string optionBefore = " - " + LanguageTextGet("ValueOffsetsBefore");
      string optionAfter = " - " + LanguageTextGet("ValueOffsetsAfter");
      string optionDeprecated = " - " + LanguageTextGet("Deprecated");

      // None comes first, so index 0 is the neutral choice. The list order here is what users see,
      // but selection matches on the option value, not on position.
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.None, "FunctionNone", "");
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.WeekStart, "WeekStartOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.WeekStartAfter, "WeekStartOf", optionAfter);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.WeekEnd, "WeekEndOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.WeekEndAfter, "WeekEndOf", optionAfter);

      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.MonthStart, "MonthStartOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.MonthStartAfter, "MonthStartOf", optionAfter);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.MonthEnd, "MonthEndOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.MonthEndAfter, "MonthEndOf", optionAfter);

      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.QuarterStart, "DateQuarterStartOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.QuarterStartAfter, "DateQuarterStartOf", optionAfter);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.QuarterEnd, "DateQuarterEndOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.QuarterEndAfter, "DateQuarterEndOf", optionAfter);

      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearStart, "YearStartOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearStartAfter, "YearStartOf", optionAfter);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearEnd, "YearEndOf", optionBefore);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearEndAfter, "YearEndOf", optionAfter);

      // Financial-year entries carry no before/after suffix.
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearFinStart, "YearFinStartOf", "");
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearFinEnd, "YearFinEndOf", "");
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearFinStartAfter, "YearFinStartOf", optionDeprecated);
      DisplayOptionAdd(cb, galrarix.Library.ResolverDates.Options.YearFinEndAfter, "YearFinEndOf", optionDeprecated);

      // Stops at the first item whose option equals the parsed one. Setting SelectedIndex raises
      // SelectedIndexChanged, which the guard absorbs.
      for (int index = 0; index < cb.Items.Count; index++)
      {
        if (((DateOptions)cb.Items[index]).option == options)
        {
          cb.SelectedIndex = index;
          break;
        }
      }
    }
    /// <summary>
    /// Display options
    /// </summary>
    public void DisplayOptionTimeAdd(System.Windows.Forms.ComboBox cb, galrarix.Library.ResolverDates.OptionsTime option, string langKey, string appendText)
    {
      string explanation = galrarix.Library.ResolverDates.OptionsTimeKeywordGet(option, " (", ")");
      cb.Items.Add(new DateOptionsTime(option, LanguageTextGet(langKey) + appendText + explanation));
    }
    /// <summary>
    /// Display options
    /// </summary>
    public void DisplayOptionsTime(System.Windows.Forms.ComboBox cb, galrarix.Library.ResolverDates.OptionsTime options)
    {
      // Follows the same clear, fill and select pattern as DisplayOptions, with OptionsTime values
      // and the DateOptionsTime item type.
      cb.Items.Clear();

      string optionBefore = " - " + LanguageTextGet("ValueOffsetsBefore");
      string optionAfter = " - " + LanguageTextGet("ValueOffsetsAfter");
      // Appended before the before/after suffix, giving text like "HourStartOf - DateQuarter -
      // ValueOffsetsBefore" without localization.
      string optionQuater = " - " + LanguageTextGet("DateQuarter");

      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.None, "FunctionNone", "");
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.DayStart, "DayStartOf", optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.DayStartAfter, "DayStartOf", optionAfter);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.DayEnd, "DayEndOf", optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.DayEndAfter, "DayEndOf", optionAfter);

      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourStart, "HourStartOf", optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourStartAfter, "HourStartOf", optionAfter);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourEnd, "HourEndOf", optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourEndAfter, "HourEndOf", optionAfter);

      // Quarter-hour variants reuse the hour labels with a quarter suffix, so only the suffix
      // tells them apart.
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourQuarterStart, "HourStartOf", optionQuater + optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourQuarterStartAfter, "HourStartOf", optionQuater + optionAfter);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourQuarterEnd, "HourEndOf", optionQuater + optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.HourQuarterEndAfter, "HourEndOf", optionQuater + optionAfter);

      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteStart, "MinuteStartOf", optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteStartAfter, "MinuteStartOf", optionAfter);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteEnd, "MinuteEndOf", optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteEndAfter, "MinuteEndOf", optionAfter);

      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteQuarterStart, "MinuteStartOf", optionQuater + optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteQuarterStartAfter, "MinuteStartOf", optionQuater + optionAfter);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteQuarterEnd, "MinuteEndOf", optionQuater + optionBefore);
      DisplayOptionTimeAdd(cb, galrarix.Library.ResolverDates.OptionsTime.MinuteQuarterEndAfter, "MinuteEndOf", optionQuater + optionAfter);

      // With no match the box stays at -1, and a later GetValuesOptionsTime call on it would
      // throw.
      for (int index = 0; index < cb.Items.Count; index++)
      {
        if (((DateOptionsTime)cb.Items[index]).option == options)
        {
          cb.SelectedIndex = index;
          break;
        }
      }
    }
    /// <summary>
    /// Requires a selection: with SelectedIndex at -1 the indexer throws.
    /// </summary>
    public galrarix.Library.ResolverDates.Options GetValuesOptions(System.Windows.Forms.ComboBox cb)
    {
      return ((DateOptions)cb.Items[cb.SelectedIndex]).option;
    }
    /// <summary>
    /// Like GetValuesOptions, this needs a current selection, or the indexer throws.
    /// </summary>
    public galrarix.Library.ResolverDates.OptionsTime GetValuesOptionsTime(System.Windows.Forms.ComboBox cb)
    {
      return ((DateOptionsTime)cb.Items[cb.SelectedIndex]).option;
    }
    /// <summary>
    /// Populate values
    /// </summary>
    public void GetValues()
    {
      // Rebuilds both expressions from the controls. A fresh resolver is created each time, so any
      // field not copied here falls back to the resolver's default.
      try  
      {
        // A fresh instance means nothing from an earlier parse leaks into the rebuilt expression.
        _dateResolver = new galrarix.Library.ResolverDates();
        _dateResolver.offsetDate = dtFrom.Value;
        // Days and weeks pass through double and months and years through int, matching the types
        // of the resolver fields they fill.
        _dateResolver.offsetDays = (double)offsetDays.Value;
        _dateResolver.offsetWeeks = (double)offsetWeeks.Value;
        _dateResolver.offsetMonths = (int)offsetMonths.Value;
        _dateResolver.offsetYears = (int)offsetYears.Value;
        
        // Hours and minutes are read only while the time group is enabled; otherwise they keep the
        // resolver's defaults.
        if (gpTime.Enabled) 
        { 
          _dateResolver.offsetHours = (int)offsetHours.Value; 
          _dateResolver.offsetMinutes = (int)offsetMinutes.Value; 
        }
        
        // Throws when nothing is selected. The catch logs the error and skips MakeBuffer, so
        // _buffer keeps its previous value.
        _dateResolver.options = GetValuesOptions(cbOptions);
        // Reset before the gated read, so a disabled time group adds no time option or time text
        // to the expression.
        _dateResolver.optionsTime = galrarix.Library.ResolverDates.OptionsTime.None;
        _dateResolver.timePortion = "";
        if (gpTime.Enabled) 
        {
          _dateResolver.optionsTime = GetValuesOptionsTime(cbOptionsTime);
          // Midnight leaves timePortion empty. Whole minutes are written without seconds: 14:30:00
          // gives "14:30", while 14:30:15 gives "14:30:15".
          if ((dtTime.Value.Hour != 0) || (dtTime.Value.Minute != 0) || (dtTime.Value.Second != 0))
          {
            if (dtTime.Value.Second == 0) { _dateResolver.timePortion = string.Format("{0:HH:mm}", dtTime.Value); }
            else { _dateResolver.timePortion = string.Format("{0:HH:mm:ss}", dtTime.Value); }
          }
          // Read after timePortion is built, so the "now" choice can clear it on the next line.
          _dateResolver.offsetNow = ckTimeNow.Checked;
          // "Now" wins over the picker's time, so the expression records the current time rather
          // than a fixed one.
          if (_dateResolver.offsetNow) { _dateResolver.timePortion = ""; }
        }
        // Serialises the resolver back into expression text, which DisplayRefresh then parses
        // again.
        _buffer = _dateResolver.MakeBuffer();
        // Skipped in single-date mode and while All Dates is checked, so _buffer2 keeps its
        // previous text in those cases.
        if (ToDateEnabled())
        {
          _dateResolver2 = new galrarix.Library.ResolverDates();
          _dateResolver2.offsetDate = dtTo.Value;
          _dateResolver2.offsetDays = (double)offsetDays2.Value;
          _dateResolver2.offsetWeeks = (double)offsetWeeks2.Value;
          _dateResolver2.offsetMonths = (int)offsetMonths2.Value;
          _dateResolver2.offsetYears = (int)offsetYears2.Value;
          if (gpTime2.Enabled) 
          { 
            _dateResolver2.offsetHours = (int)offsetHours2.Value; 
            _dateResolver2.offsetMinutes = (int)offsetMinutes2.Value; 
          }
          _dateResolver2.options = GetValuesOptions(cbOptions2);
          _dateResolver2.optionsTime = galrarix.Library.ResolverDates.OptionsTime.None;
          _dateResolver2.timePortion = "";
          if (gpTime2.Enabled) 
          {
            _dateResolver2.optionsTime = GetValuesOptionsTime(cbOptionsTime2);
            if ((dtTime2.Value.Hour != 0) || (dtTime2.Value.Minute != 0) || (dtTime2.Value.Second != 0))
            {
              if (dtTime2.Value.Second == 0) { _dateResolver2.timePortion = string.Format("{0:HH:mm}", dtTime2.Value); }
              else { _dateResolver2.timePortion = string.Format("{0:HH:mm:ss}", dtTime2.Value); }
            }
            _dateResolver2.offsetNow = ckTimeNow2.Checked;
            if (_dateResolver2.offsetNow) { _dateResolver2.timePortion = ""; }
          }
          // Built from the to-date controls only, with no link to the from-date.
          _buffer2 = _dateResolver2.MakeBuffer();
        }
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
      finally
      {
        // Clears the guard even though this method does not set it. Calling GetValues from inside
        // a guarded section would reopen event handling early.
        _displayMode = false;
      }
    }
    /// <summary>
    /// Value from changed
    /// </summary>
    private void dtFrom_ValueChanged(object sender, EventArgs e)
    {
      // All editor handlers follow one pattern: read the controls into the buffers, then re-parse
      // so the controls show the normalised expression.
      if (_displayMode) { return; }
      // The order matters. Refreshing first would reload the controls from the old buffer and
      // discard the user's edit.
      GetValues();
      DisplayRefresh();
    }
    private void offsetWeeks_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetDays_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetMonths_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetYears_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    /// <summary>
    /// OK button click
    /// </summary>
    private void btOK_Click(object sender, System.EventArgs e)
    {
      // All Dates skips validation and clears the to-date buffer. Otherwise an invalid expression
      // shows a message and returns, keeping the dialog open.
      try  
      {
        // "<ALL>" skips GetValues, so the other controls are ignored while the box is checked.
        if (ckAll.Checked)
        {
          // Date_Shown checks for the same text to tick the box again the next time the dialog
          // opens.
          _buffer = "<ALL>";
          _buffer2 = "";
        }
        else
        {
          // If GetValues logs an exception, the checks below run on the last successfully built
          // buffers.
          GetValues();
          // Calculate is called with showTime false here, whereas the preview in DisplayRefresh
          // passes _showTime.
          if (!_dateResolver.Calculate(_buffer, false, _cultureCode, _useUtc))
          {
            MessageBox.Show(_dateResolver.errorMessage, LanguageTextGet("DateInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            // btOK has no designer DialogResult, so returning here leaves the modal dialog open.
            return;
          }
          if (ToDateEnabled())
          {
            // Reached only in range mode. The from-date has already passed its check.
            if (!_dateResolver2.Calculate(_buffer2, false, _cultureCode, _useUtc))
            {
              // The " (2)" title suffix marks a failure in the to-date.
              MessageBox.Show(_dateResolver2.errorMessage, LanguageTextGet("DateInvalid") + " (2)", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              return;
            }
          }
        }
        // Setting DialogResult closes a modal form on its own; Close then makes ShowDialog return
        // OK.
        this.DialogResult = DialogResult.OK;
        this.Close();
      }
      catch (Exception ex)     
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); 
      } 
    }
    /// <summary>
    /// Cancel button click
    /// </summary>
    private void btCancel_Click(object sender, System.EventArgs e)
    {
      // The designer also assigns DialogResult.Cancel to this button, which closes the modal
      // dialog by itself.
      try     
      {
        // Display treats Cancel as "leave the caller's strings unchanged".
        this.DialogResult = DialogResult.Cancel;
        this.Close();
      }
      catch (Exception ex)     
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); 
      } 
    }
    /// <summary>
    /// The to-date handlers call the same GetValues and DisplayRefresh pair, and both rebuild both
    /// buffers, not just the one edited.
    /// </summary>
    private void dtTo_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetDays2_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetWeeks2_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetMonths2_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void offsetYears2_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    /// <summary>
    /// Checking the box: GetValues still sees the date groups enabled and rebuilds both buffers,
    /// then DisplayRefresh disables them. Clearing it: GetValues runs while gpDate2 is still
    /// disabled, so _buffer2 is not rebuilt before DisplayRefresh re-enables it.
    /// </summary>
    private void ckAll_CheckedChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void cbOptions_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    private void cbOptions2_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }
    /// <summary>
    /// Load runs before Shown, so the icon is set before any control values are filled.
    /// </summary>
    private void Date_Load(object sender, EventArgs e)
    {
      try 
      {
        // A missing icon is ignored and the form keeps its default icon.
        this.Icon = galrarix.Library.Icons.GetIcon("Field_Date");
      }
      catch {}
    }
    /// <summary>
    /// Opens the help topic for date filters and leaves the dialog state unchanged.
    /// </summary>
    private void btHelp_Click(object sender, EventArgs e)
    {
      galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FilterDates);
    }

    /// <summary>
    /// The time offset handlers follow the same rebuild-then-refresh pattern, and GetValues reads
    /// these boxes only while the matching time group is enabled.
    /// </summary>
    private void offsetHours_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    private void offsetMinutes_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    private void offsetHours2_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    private void offsetMinutes2_ValueChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    /// <summary>
    /// The picker is enabled or disabled before the guard check, so it follows the box even when
    /// Date_Shown sets it. Checking the box overwrites the picker with the current time.
    /// </summary>
    private void ckTimeNow_CheckedChanged(object sender, EventArgs e)
    {
      // Example with _useUtc true: the picker shows the current UTC time, greyed out, and
      // GetValues then clears timePortion because offsetNow is set.
      if (ckTimeNow.Checked)
      {
        if (_useUtc) { dtTime.Value = DateTime.UtcNow; } else { dtTime.Value = DateTime.Now; }
        dtTime.Enabled = false;
      }
      else
      {
        dtTime.Enabled = true;
      }
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    /// <summary>
    /// Mirrors ckTimeNow_CheckedChanged for the to-date picker, using the same UTC rule.
    /// </summary>
    private void ckTimeNow2_CheckedChanged(object sender, EventArgs e)
    {
      if (ckTimeNow2.Checked)
      {
        if (_useUtc) { dtTime2.Value = DateTime.UtcNow; } else { dtTime2.Value = DateTime.Now; }
        dtTime2.Enabled = false;
      }
      else
      {
        dtTime2.Enabled = true;
      }
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    /// <summary>
    /// Selecting a time option rebuilds the expression, and DisplayRefresh then reselects the
    /// option as parsed.
    /// </summary>
    private void cbOptionsTime_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    private void cbOptionsTime2_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_displayMode) { return; }
      GetValues();
      DisplayRefresh();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only managed components need releasing here. The child controls are disposed through the
      // base Form.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // Always called, even when components is null, so the form's controls are still released.
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout
    /// </summary>
    private void InitializeComponent()
    {
      this.btCancel = new System.Windows.Forms.Button();
      this.btOK = new System.Windows.Forms.Button();
      this.gpDate = new System.Windows.Forms.GroupBox();
      this.gpTime = new System.Windows.Forms.GroupBox();
      this.cbOptionsTime = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.ckTimeNow = new System.Windows.Forms.CheckBox();
      this.dtTime = new System.Windows.Forms.DateTimePicker();
      this.gpOffsets = new System.Windows.Forms.GroupBox();
      this.cbOptions = new System.Windows.Forms.ComboBox();
      this.LbOptions = new System.Windows.Forms.Label();
      this.offsetMinutes = new System.Windows.Forms.NumericUpDown();
      this.lbMinutes = new System.Windows.Forms.Label();
      this.offsetHours = new System.Windows.Forms.NumericUpDown();
      this.lbHours = new System.Windows.Forms.Label();
      this.offsetYears = new System.Windows.Forms.NumericUpDown();
      this.lbYears = new System.Windows.Forms.Label();
      this.offsetMonths = new System.Windows.Forms.NumericUpDown();
      this.label1 = new System.Windows.Forms.Label();
      this.offsetWeeks = new System.Windows.Forms.NumericUpDown();
      this.lbWeeks = new System.Windows.Forms.Label();
      this.offsetDays = new System.Windows.Forms.NumericUpDown();
      this.lbDays = new System.Windows.Forms.Label();
      this.lbDateFromResolved = new System.Windows.Forms.Label();
      this.dtFrom = new System.Windows.Forms.DateTimePicker();
      this.gpDate2 = new System.Windows.Forms.GroupBox();
      this.gpTime2 = new System.Windows.Forms.GroupBox();
      this.cbOptionsTime2 = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.ckTimeNow2 = new System.Windows.Forms.CheckBox();
      this.dtTime2 = new System.Windows.Forms.DateTimePicker();
      this.gpOffsets2 = new System.Windows.Forms.GroupBox();
      this.cbOptions2 = new System.Windows.Forms.ComboBox();
      this.lbOptions2 = new System.Windows.Forms.Label();
      this.offsetMinutes2 = new System.Windows.Forms.NumericUpDown();
      this.lbMinutes2 = new System.Windows.Forms.Label();
      this.offsetHours2 = new System.Windows.Forms.NumericUpDown();
      this.lbHours2 = new System.Windows.Forms.Label();
      this.offsetYears2 = new System.Windows.Forms.NumericUpDown();
      this.lbYear2 = new System.Windows.Forms.Label();
      this.offsetMonths2 = new System.Windows.Forms.NumericUpDown();
      this.lbMonth2 = new System.Windows.Forms.Label();
      this.offsetWeeks2 = new System.Windows.Forms.NumericUpDown();
      this.lbWeek2 = new System.Windows.Forms.Label();
      this.offsetDays2 = new System.Windows.Forms.NumericUpDown();
      this.lbDay2 = new System.Windows.Forms.Label();
      this.lbDateToResolved = new System.Windows.Forms.Label();
      this.dtTo = new System.Windows.Forms.DateTimePicker();
      this.ckAll = new System.Windows.Forms.CheckBox();
      this.btHelp = new System.Windows.Forms.Button();
      this.gpDate.SuspendLayout();
      this.gpTime.SuspendLayout();
      this.gpOffsets.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMinutes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetHours)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetYears)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMonths)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetWeeks)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetDays)).BeginInit();
      this.gpDate2.SuspendLayout();
      this.gpTime2.SuspendLayout();
      this.gpOffsets2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMinutes2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetHours2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetYears2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMonths2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetWeeks2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetDays2)).BeginInit();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.AccessibleDescription = "ButtonCancel";
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(796, 611);
      this.btCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(153, 40);
      this.btCancel.TabIndex = 4;
      this.btCancel.Text = "&Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // btOK
      // 
      this.btOK.AccessibleDescription = "ButtonOK";
      this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btOK.Location = new System.Drawing.Point(644, 611);
      this.btOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(144, 40);
      this.btOK.TabIndex = 3;
      this.btOK.Text = "&OK";
      this.btOK.UseVisualStyleBackColor = true;
      this.btOK.Click += new System.EventHandler(this.btOK_Click);
      // 
      // gpDate
      // 
      this.gpDate.AccessibleDescription = "Date";
      this.gpDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.gpDate.Controls.Add(this.gpTime);
      this.gpDate.Controls.Add(this.gpOffsets);
      this.gpDate.Controls.Add(this.lbDateFromResolved);
      this.gpDate.Controls.Add(this.dtFrom);
      this.gpDate.Location = new System.Drawing.Point(8, 45);
      this.gpDate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpDate.Name = "gpDate";
      this.gpDate.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpDate.Size = new System.Drawing.Size(939, 265);
      this.gpDate.TabIndex = 5;
      this.gpDate.TabStop = false;
      this.gpDate.Text = "Date";
      // 
      // gpTime
      // 
      this.gpTime.AccessibleDescription = "Time";
      this.gpTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.gpTime.Controls.Add(this.cbOptionsTime);
      this.gpTime.Controls.Add(this.label2);
      this.gpTime.Controls.Add(this.ckTimeNow);
      this.gpTime.Controls.Add(this.dtTime);
      this.gpTime.Location = new System.Drawing.Point(614, 77);
      this.gpTime.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpTime.Name = "gpTime";
      this.gpTime.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpTime.Size = new System.Drawing.Size(320, 171);
      this.gpTime.TabIndex = 11;
      this.gpTime.TabStop = false;
      this.gpTime.Text = "Time";
      this.gpTime.Visible = false;
      // 
      // cbOptionsTime
      // 
      this.cbOptionsTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.cbOptionsTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOptionsTime.FormattingEnabled = true;
      this.cbOptionsTime.Location = new System.Drawing.Point(15, 125);
      this.cbOptionsTime.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.cbOptionsTime.Name = "cbOptionsTime";
      this.cbOptionsTime.Size = new System.Drawing.Size(296, 28);
      this.cbOptionsTime.TabIndex = 16;
      this.cbOptionsTime.SelectedIndexChanged += new System.EventHandler(this.cbOptionsTime_SelectedIndexChanged);
      // 
      // label2
      // 
      this.label2.AccessibleDescription = "Options";
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(10, 98);
      this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(64, 20);
      this.label2.TabIndex = 15;
      this.label2.Text = "Options";
      // 
      // ckTimeNow
      // 
      this.ckTimeNow.AccessibleDescription = "TimeNow";
      this.ckTimeNow.AutoSize = true;
      this.ckTimeNow.Location = new System.Drawing.Point(15, 26);
      this.ckTimeNow.Name = "ckTimeNow";
      this.ckTimeNow.Size = new System.Drawing.Size(66, 24);
      this.ckTimeNow.TabIndex = 2;
      this.ckTimeNow.Text = "Now";
      this.ckTimeNow.UseVisualStyleBackColor = true;
      this.ckTimeNow.CheckedChanged += new System.EventHandler(this.ckTimeNow_CheckedChanged);
      // 
      // dtTime
      // 
      this.dtTime.CustomFormat = "HH:mm:ss";
      this.dtTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtTime.Location = new System.Drawing.Point(15, 55);
      this.dtTime.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.dtTime.Name = "dtTime";
      this.dtTime.ShowUpDown = true;
      this.dtTime.Size = new System.Drawing.Size(112, 26);
      this.dtTime.TabIndex = 1;
      // 
      // gpOffsets
      // 
      this.gpOffsets.AccessibleDescription = "ValueOffsets";
      this.gpOffsets.Controls.Add(this.cbOptions);
      this.gpOffsets.Controls.Add(this.LbOptions);
      this.gpOffsets.Controls.Add(this.offsetMinutes);
      this.gpOffsets.Controls.Add(this.lbMinutes);
      this.gpOffsets.Controls.Add(this.offsetHours);
      this.gpOffsets.Controls.Add(this.lbHours);
      this.gpOffsets.Controls.Add(this.offsetYears);
      this.gpOffsets.Controls.Add(this.lbYears);
      this.gpOffsets.Controls.Add(this.offsetMonths);
      this.gpOffsets.Controls.Add(this.label1);
      this.gpOffsets.Controls.Add(this.offsetWeeks);
      this.gpOffsets.Controls.Add(this.lbWeeks);
      this.gpOffsets.Controls.Add(this.offsetDays);
      this.gpOffsets.Controls.Add(this.lbDays);
      this.gpOffsets.Location = new System.Drawing.Point(24, 77);
      this.gpOffsets.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpOffsets.Name = "gpOffsets";
      this.gpOffsets.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpOffsets.Size = new System.Drawing.Size(582, 171);
      this.gpOffsets.TabIndex = 10;
      this.gpOffsets.TabStop = false;
      this.gpOffsets.Text = "Offsets";
      // 
      // cbOptions
      // 
      this.cbOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOptions.FormattingEnabled = true;
      this.cbOptions.Location = new System.Drawing.Point(24, 125);
      this.cbOptions.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.cbOptions.Name = "cbOptions";
      this.cbOptions.Size = new System.Drawing.Size(342, 28);
      this.cbOptions.TabIndex = 14;
      this.cbOptions.SelectedIndexChanged += new System.EventHandler(this.cbOptions_SelectedIndexChanged);
      // 
      // LbOptions
      // 
      this.LbOptions.AccessibleDescription = "Options";
      this.LbOptions.AutoSize = true;
      this.LbOptions.Location = new System.Drawing.Point(20, 98);
      this.LbOptions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.LbOptions.Name = "LbOptions";
      this.LbOptions.Size = new System.Drawing.Size(64, 20);
      this.LbOptions.TabIndex = 13;
      this.LbOptions.Text = "Options";
      // 
      // offsetMinutes
      // 
      this.offsetMinutes.Location = new System.Drawing.Point(502, 55);
      this.offsetMinutes.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetMinutes.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      this.offsetMinutes.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
      this.offsetMinutes.Name = "offsetMinutes";
      this.offsetMinutes.Size = new System.Drawing.Size(68, 26);
      this.offsetMinutes.TabIndex = 20;
      this.offsetMinutes.ValueChanged += new System.EventHandler(this.offsetMinutes_ValueChanged);
      // 
      // lbMinutes
      // 
      this.lbMinutes.AccessibleDescription = "TimeIntervalMinutes";
      this.lbMinutes.AutoSize = true;
      this.lbMinutes.Location = new System.Drawing.Point(498, 26);
      this.lbMinutes.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbMinutes.Name = "lbMinutes";
      this.lbMinutes.Size = new System.Drawing.Size(65, 20);
      this.lbMinutes.TabIndex = 19;
      this.lbMinutes.Text = "Minutes";
      // 
      // offsetHours
      // 
      this.offsetHours.Location = new System.Drawing.Point(416, 55);
      this.offsetHours.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetHours.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.offsetHours.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
      this.offsetHours.Name = "offsetHours";
      this.offsetHours.Size = new System.Drawing.Size(68, 26);
      this.offsetHours.TabIndex = 18;
      this.offsetHours.ValueChanged += new System.EventHandler(this.offsetHours_ValueChanged);
      // 
      // lbHours
      // 
      this.lbHours.AccessibleDescription = "TimeIntervalHours";
      this.lbHours.AutoSize = true;
      this.lbHours.Location = new System.Drawing.Point(412, 26);
      this.lbHours.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbHours.Name = "lbHours";
      this.lbHours.Size = new System.Drawing.Size(52, 20);
      this.lbHours.TabIndex = 17;
      this.lbHours.Text = "Hours";
      // 
      // offsetYears
      // 
      this.offsetYears.Location = new System.Drawing.Point(322, 55);
      this.offsetYears.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetYears.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
      this.offsetYears.Name = "offsetYears";
      this.offsetYears.Size = new System.Drawing.Size(68, 26);
      this.offsetYears.TabIndex = 16;
      this.offsetYears.ValueChanged += new System.EventHandler(this.offsetYears_ValueChanged);
      // 
      // lbYears
      // 
      this.lbYears.AccessibleDescription = "TimeIntervalYears";
      this.lbYears.AutoSize = true;
      this.lbYears.Location = new System.Drawing.Point(324, 26);
      this.lbYears.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbYears.Name = "lbYears";
      this.lbYears.Size = new System.Drawing.Size(51, 20);
      this.lbYears.TabIndex = 15;
      this.lbYears.Text = "Years";
      // 
      // offsetMonths
      // 
      this.offsetMonths.Location = new System.Drawing.Point(218, 55);
      this.offsetMonths.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetMonths.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
      this.offsetMonths.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
      this.offsetMonths.Name = "offsetMonths";
      this.offsetMonths.Size = new System.Drawing.Size(68, 26);
      this.offsetMonths.TabIndex = 14;
      this.offsetMonths.ValueChanged += new System.EventHandler(this.offsetMonths_ValueChanged);
      // 
      // label1
      // 
      this.label1.AccessibleDescription = "TimeIntervalMonths";
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(219, 26);
      this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(62, 20);
      this.label1.TabIndex = 13;
      this.label1.Text = "Months";
      // 
      // offsetWeeks
      // 
      this.offsetWeeks.Location = new System.Drawing.Point(124, 55);
      this.offsetWeeks.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetWeeks.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.offsetWeeks.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
      this.offsetWeeks.Name = "offsetWeeks";
      this.offsetWeeks.Size = new System.Drawing.Size(68, 26);
      this.offsetWeeks.TabIndex = 12;
      this.offsetWeeks.ValueChanged += new System.EventHandler(this.offsetWeeks_ValueChanged);
      // 
      // lbWeeks
      // 
      this.lbWeeks.AccessibleDescription = "TimeIntervalWeeks";
      this.lbWeeks.AutoSize = true;
      this.lbWeeks.Location = new System.Drawing.Point(126, 26);
      this.lbWeeks.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbWeeks.Name = "lbWeeks";
      this.lbWeeks.Size = new System.Drawing.Size(58, 20);
      this.lbWeeks.TabIndex = 11;
      this.lbWeeks.Text = "Weeks";
      // 
      // offsetDays
      // 
      this.offsetDays.Location = new System.Drawing.Point(22, 55);
      this.offsetDays.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetDays.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.offsetDays.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
      this.offsetDays.Name = "offsetDays";
      this.offsetDays.Size = new System.Drawing.Size(68, 26);
      this.offsetDays.TabIndex = 10;
      this.offsetDays.ValueChanged += new System.EventHandler(this.offsetDays_ValueChanged);
      // 
      // lbDays
      // 
      this.lbDays.AccessibleDescription = "TimeIntervalDays";
      this.lbDays.AutoSize = true;
      this.lbDays.Location = new System.Drawing.Point(24, 26);
      this.lbDays.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbDays.Name = "lbDays";
      this.lbDays.Size = new System.Drawing.Size(45, 20);
      this.lbDays.TabIndex = 9;
      this.lbDays.Text = "Days";
      // 
      // lbDateFromResolved
      // 
      this.lbDateFromResolved.AutoSize = true;
      this.lbDateFromResolved.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lbDateFromResolved.ForeColor = System.Drawing.Color.Navy;
      this.lbDateFromResolved.Location = new System.Drawing.Point(398, 51);
      this.lbDateFromResolved.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbDateFromResolved.Name = "lbDateFromResolved";
      this.lbDateFromResolved.Size = new System.Drawing.Size(126, 20);
      this.lbDateFromResolved.TabIndex = 9;
      this.lbDateFromResolved.Text = "xxxxxxxxxxxxx";
      // 
      // dtFrom
      // 
      this.dtFrom.Location = new System.Drawing.Point(24, 42);
      this.dtFrom.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.dtFrom.Name = "dtFrom";
      this.dtFrom.Size = new System.Drawing.Size(342, 26);
      this.dtFrom.TabIndex = 0;
      this.dtFrom.ValueChanged += new System.EventHandler(this.dtFrom_ValueChanged);
      // 
      // gpDate2
      // 
      this.gpDate2.AccessibleDescription = "DateTo";
      this.gpDate2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.gpDate2.Controls.Add(this.gpTime2);
      this.gpDate2.Controls.Add(this.gpOffsets2);
      this.gpDate2.Controls.Add(this.lbDateToResolved);
      this.gpDate2.Controls.Add(this.dtTo);
      this.gpDate2.Location = new System.Drawing.Point(10, 335);
      this.gpDate2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpDate2.Name = "gpDate2";
      this.gpDate2.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpDate2.Size = new System.Drawing.Size(939, 266);
      this.gpDate2.TabIndex = 6;
      this.gpDate2.TabStop = false;
      this.gpDate2.Text = "To Date";
      // 
      // gpTime2
      // 
      this.gpTime2.AccessibleDescription = "Time";
      this.gpTime2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.gpTime2.Controls.Add(this.cbOptionsTime2);
      this.gpTime2.Controls.Add(this.label3);
      this.gpTime2.Controls.Add(this.ckTimeNow2);
      this.gpTime2.Controls.Add(this.dtTime2);
      this.gpTime2.Location = new System.Drawing.Point(612, 78);
      this.gpTime2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpTime2.Name = "gpTime2";
      this.gpTime2.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpTime2.Size = new System.Drawing.Size(320, 165);
      this.gpTime2.TabIndex = 12;
      this.gpTime2.TabStop = false;
      this.gpTime2.Text = "Time";
      this.gpTime2.Visible = false;
      // 
      // cbOptionsTime2
      // 
      this.cbOptionsTime2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.cbOptionsTime2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOptionsTime2.FormattingEnabled = true;
      this.cbOptionsTime2.Location = new System.Drawing.Point(14, 122);
      this.cbOptionsTime2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.cbOptionsTime2.Name = "cbOptionsTime2";
      this.cbOptionsTime2.Size = new System.Drawing.Size(296, 28);
      this.cbOptionsTime2.TabIndex = 18;
      this.cbOptionsTime2.SelectedIndexChanged += new System.EventHandler(this.cbOptionsTime2_SelectedIndexChanged);
      // 
      // label3
      // 
      this.label3.AccessibleDescription = "Options";
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(9, 97);
      this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(64, 20);
      this.label3.TabIndex = 17;
      this.label3.Text = "Options";
      // 
      // ckTimeNow2
      // 
      this.ckTimeNow2.AccessibleDescription = "TimeNow";
      this.ckTimeNow2.AutoSize = true;
      this.ckTimeNow2.Location = new System.Drawing.Point(15, 22);
      this.ckTimeNow2.Name = "ckTimeNow2";
      this.ckTimeNow2.Size = new System.Drawing.Size(66, 24);
      this.ckTimeNow2.TabIndex = 3;
      this.ckTimeNow2.Text = "Now";
      this.ckTimeNow2.UseVisualStyleBackColor = true;
      this.ckTimeNow2.CheckedChanged += new System.EventHandler(this.ckTimeNow2_CheckedChanged);
      // 
      // dtTime2
      // 
      this.dtTime2.CustomFormat = "HH:mm:ss";
      this.dtTime2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtTime2.Location = new System.Drawing.Point(15, 52);
      this.dtTime2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.dtTime2.Name = "dtTime2";
      this.dtTime2.ShowUpDown = true;
      this.dtTime2.Size = new System.Drawing.Size(112, 26);
      this.dtTime2.TabIndex = 2;
      // 
      // gpOffsets2
      // 
      this.gpOffsets2.AccessibleDescription = "ValueOffsets";
      this.gpOffsets2.Controls.Add(this.cbOptions2);
      this.gpOffsets2.Controls.Add(this.lbOptions2);
      this.gpOffsets2.Controls.Add(this.offsetMinutes2);
      this.gpOffsets2.Controls.Add(this.lbMinutes2);
      this.gpOffsets2.Controls.Add(this.offsetHours2);
      this.gpOffsets2.Controls.Add(this.lbHours2);
      this.gpOffsets2.Controls.Add(this.offsetYears2);
      this.gpOffsets2.Controls.Add(this.lbYear2);
      this.gpOffsets2.Controls.Add(this.offsetMonths2);
      this.gpOffsets2.Controls.Add(this.lbMonth2);
      this.gpOffsets2.Controls.Add(this.offsetWeeks2);
      this.gpOffsets2.Controls.Add(this.lbWeek2);
      this.gpOffsets2.Controls.Add(this.offsetDays2);
      this.gpOffsets2.Controls.Add(this.lbDay2);
      this.gpOffsets2.Location = new System.Drawing.Point(24, 78);
      this.gpOffsets2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpOffsets2.Name = "gpOffsets2";
      this.gpOffsets2.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gpOffsets2.Size = new System.Drawing.Size(580, 165);
      this.gpOffsets2.TabIndex = 10;
      this.gpOffsets2.TabStop = false;
      this.gpOffsets2.Text = "Offsets";
      // 
      // cbOptions2
      // 
      this.cbOptions2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOptions2.FormattingEnabled = true;
      this.cbOptions2.Location = new System.Drawing.Point(26, 122);
      this.cbOptions2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.cbOptions2.Name = "cbOptions2";
      this.cbOptions2.Size = new System.Drawing.Size(342, 28);
      this.cbOptions2.TabIndex = 16;
      this.cbOptions2.SelectedIndexChanged += new System.EventHandler(this.cbOptions2_SelectedIndexChanged);
      // 
      // lbOptions2
      // 
      this.lbOptions2.AccessibleDescription = "Options";
      this.lbOptions2.AutoSize = true;
      this.lbOptions2.Location = new System.Drawing.Point(22, 97);
      this.lbOptions2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbOptions2.Name = "lbOptions2";
      this.lbOptions2.Size = new System.Drawing.Size(64, 20);
      this.lbOptions2.TabIndex = 15;
      this.lbOptions2.Text = "Options";
      // 
      // offsetMinutes2
      // 
      this.offsetMinutes2.Location = new System.Drawing.Point(500, 55);
      this.offsetMinutes2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetMinutes2.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      this.offsetMinutes2.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
      this.offsetMinutes2.Name = "offsetMinutes2";
      this.offsetMinutes2.Size = new System.Drawing.Size(68, 26);
      this.offsetMinutes2.TabIndex = 24;
      this.offsetMinutes2.ValueChanged += new System.EventHandler(this.offsetMinutes2_ValueChanged);
      // 
      // lbMinutes2
      // 
      this.lbMinutes2.AccessibleDescription = "TimeIntervalMinutes";
      this.lbMinutes2.AutoSize = true;
      this.lbMinutes2.Location = new System.Drawing.Point(496, 26);
      this.lbMinutes2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbMinutes2.Name = "lbMinutes2";
      this.lbMinutes2.Size = new System.Drawing.Size(65, 20);
      this.lbMinutes2.TabIndex = 23;
      this.lbMinutes2.Text = "Minutes";
      // 
      // offsetHours2
      // 
      this.offsetHours2.Location = new System.Drawing.Point(414, 55);
      this.offsetHours2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetHours2.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      this.offsetHours2.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
      this.offsetHours2.Name = "offsetHours2";
      this.offsetHours2.Size = new System.Drawing.Size(68, 26);
      this.offsetHours2.TabIndex = 22;
      this.offsetHours2.ValueChanged += new System.EventHandler(this.offsetHours2_ValueChanged);
      // 
      // lbHours2
      // 
      this.lbHours2.AccessibleDescription = "TimeIntervalHours";
      this.lbHours2.AutoSize = true;
      this.lbHours2.Location = new System.Drawing.Point(410, 26);
      this.lbHours2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbHours2.Name = "lbHours2";
      this.lbHours2.Size = new System.Drawing.Size(52, 20);
      this.lbHours2.TabIndex = 21;
      this.lbHours2.Text = "Hours";
      // 
      // offsetYears2
      // 
      this.offsetYears2.Location = new System.Drawing.Point(320, 55);
      this.offsetYears2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetYears2.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
      this.offsetYears2.Name = "offsetYears2";
      this.offsetYears2.Size = new System.Drawing.Size(68, 26);
      this.offsetYears2.TabIndex = 16;
      this.offsetYears2.ValueChanged += new System.EventHandler(this.offsetYears2_ValueChanged);
      // 
      // lbYear2
      // 
      this.lbYear2.AccessibleDescription = "TimeIntervalYears";
      this.lbYear2.AutoSize = true;
      this.lbYear2.Location = new System.Drawing.Point(321, 26);
      this.lbYear2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbYear2.Name = "lbYear2";
      this.lbYear2.Size = new System.Drawing.Size(51, 20);
      this.lbYear2.TabIndex = 15;
      this.lbYear2.Text = "Years";
      // 
      // offsetMonths2
      // 
      this.offsetMonths2.Location = new System.Drawing.Point(218, 55);
      this.offsetMonths2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetMonths2.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
      this.offsetMonths2.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
      this.offsetMonths2.Name = "offsetMonths2";
      this.offsetMonths2.Size = new System.Drawing.Size(68, 26);
      this.offsetMonths2.TabIndex = 14;
      this.offsetMonths2.ValueChanged += new System.EventHandler(this.offsetMonths2_ValueChanged);
      // 
      // lbMonth2
      // 
      this.lbMonth2.AccessibleDescription = "TimeIntervalMonths";
      this.lbMonth2.AutoSize = true;
      this.lbMonth2.Location = new System.Drawing.Point(219, 26);
      this.lbMonth2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbMonth2.Name = "lbMonth2";
      this.lbMonth2.Size = new System.Drawing.Size(62, 20);
      this.lbMonth2.TabIndex = 13;
      this.lbMonth2.Text = "Months";
      // 
      // offsetWeeks2
      // 
      this.offsetWeeks2.Location = new System.Drawing.Point(122, 55);
      this.offsetWeeks2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetWeeks2.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.offsetWeeks2.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
      this.offsetWeeks2.Name = "offsetWeeks2";
      this.offsetWeeks2.Size = new System.Drawing.Size(68, 26);
      this.offsetWeeks2.TabIndex = 12;
      this.offsetWeeks2.ValueChanged += new System.EventHandler(this.offsetWeeks2_ValueChanged);
      // 
      // lbWeek2
      // 
      this.lbWeek2.AccessibleDescription = "TimeIntervalWeeks";
      this.lbWeek2.AutoSize = true;
      this.lbWeek2.Location = new System.Drawing.Point(123, 26);
      this.lbWeek2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbWeek2.Name = "lbWeek2";
      this.lbWeek2.Size = new System.Drawing.Size(58, 20);
      this.lbWeek2.TabIndex = 11;
      this.lbWeek2.Text = "Weeks";
      // 
      // offsetDays2
      // 
      this.offsetDays2.Location = new System.Drawing.Point(22, 55);
      this.offsetDays2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.offsetDays2.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.offsetDays2.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
      this.offsetDays2.Name = "offsetDays2";
      this.offsetDays2.Size = new System.Drawing.Size(68, 26);
      this.offsetDays2.TabIndex = 10;
      this.offsetDays2.ValueChanged += new System.EventHandler(this.offsetDays2_ValueChanged);
      // 
      // lbDay2
      // 
      this.lbDay2.AccessibleDescription = "TimeIntervalDays";
      this.lbDay2.AutoSize = true;
      this.lbDay2.Location = new System.Drawing.Point(24, 26);
      this.lbDay2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbDay2.Name = "lbDay2";
      this.lbDay2.Size = new System.Drawing.Size(45, 20);
      this.lbDay2.TabIndex = 9;
      this.lbDay2.Text = "Days";
      // 
      // lbDateToResolved
      // 
      this.lbDateToResolved.AutoSize = true;
      this.lbDateToResolved.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lbDateToResolved.ForeColor = System.Drawing.Color.Navy;
      this.lbDateToResolved.Location = new System.Drawing.Point(394, 52);
      this.lbDateToResolved.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbDateToResolved.Name = "lbDateToResolved";
      this.lbDateToResolved.Size = new System.Drawing.Size(126, 20);
      this.lbDateToResolved.TabIndex = 9;
      this.lbDateToResolved.Text = "xxxxxxxxxxxxx";
      // 
      // dtTo
      // 
      this.dtTo.Location = new System.Drawing.Point(24, 43);
      this.dtTo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.dtTo.Name = "dtTo";
      this.dtTo.Size = new System.Drawing.Size(342, 26);
      this.dtTo.TabIndex = 0;
      this.dtTo.ValueChanged += new System.EventHandler(this.dtTo_ValueChanged);
      // 
      // ckAll
      // 
      this.ckAll.AccessibleDescription = "FilterAllDates";
      this.ckAll.AutoSize = true;
      this.ckAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ckAll.Location = new System.Drawing.Point(21, 9);
      this.ckAll.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.ckAll.Name = "ckAll";
      this.ckAll.Size = new System.Drawing.Size(113, 24);
      this.ckAll.TabIndex = 12;
      this.ckAll.Text = "All Dates";
      this.ckAll.UseVisualStyleBackColor = true;
      this.ckAll.CheckedChanged += new System.EventHandler(this.ckAll_CheckedChanged);
      // 
      // btHelp
      // 
      this.btHelp.AccessibleDescription = "ButtonHelp";
      this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btHelp.Location = new System.Drawing.Point(10, 611);
      this.btHelp.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(142, 42);
      this.btHelp.TabIndex = 29;
      this.btHelp.Text = "&Help";
      this.btHelp.UseVisualStyleBackColor = true;
      this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
      // 
      // Date
      // 
      this.AccessibleDescription = "DateOptions";
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(957, 655);
      this.Controls.Add(this.btHelp);
      this.Controls.Add(this.gpDate2);
      this.Controls.Add(this.gpDate);
      this.Controls.Add(this.ckAll);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.Name = "Date";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Date Options";
      this.Load += new System.EventHandler(this.Date_Load);
      this.Shown += new System.EventHandler(this.Date_Shown);
      this.gpDate.ResumeLayout(false);
      this.gpDate.PerformLayout();
      this.gpTime.ResumeLayout(false);
      this.gpTime.PerformLayout();
      this.gpOffsets.ResumeLayout(false);
      this.gpOffsets.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMinutes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetHours)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetYears)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMonths)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetWeeks)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetDays)).EndInit();
      this.gpDate2.ResumeLayout(false);
      this.gpDate2.PerformLayout();
      this.gpTime2.ResumeLayout(false);
      this.gpTime2.PerformLayout();
      this.gpOffsets2.ResumeLayout(false);
      this.gpOffsets2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMinutes2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetHours2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetYears2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetMonths2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetWeeks2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.offsetDays2)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
