/*
 * Shows the license sessions that are still active, from the "mdUserLog" table joined to
 * "mdUserAccounts", and manages that log's history. Every operation branches on _gatewayMode:
 * either it calls the gateway with the user session ID and service code, or it opens a direct
 * connection through _core and runs SQL written for PostgreSQL or for SQL Server. The constructor
 * only stores its dependencies, so the list stays empty until Display is called. The Clear, Clear
 * History and Refresh buttons each call Display again afterwards. The months spinner saves the
 * auto-clear setting under the same key that Display reads.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using galrarix.Library;


namespace galrarix.Windows.UserControls
{
  public class EditLicenseCurrentUsage : System.Windows.Forms.UserControl
  {
    private Core _core;
    private Localization _localization;
    private galrarix.Gateway.Main _gateway;
    /// <summary>
    /// Selects the path for every method: when true, only _gateway, _userSessionID and _serviceCode
    /// are used; when false, only _core.
    /// </summary>
    private bool _gatewayMode;
    private Guid _userSessionID;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ListView lvList;
    private System.Windows.Forms.Button btClear;
    private System.Windows.Forms.Button btRefresh;
    private System.Windows.Forms.Button btHistoryClear;
    private System.Windows.Forms.Label LbHistorySize;
    private System.Windows.Forms.NumericUpDown spAutoClearMonths;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private ToolTip toolTip1;
    private string _serviceCode="";
    /// <summary>
    /// Settings key that Display reads (falling back to 60 when the setting is absent) and
    /// spAutoClearMonths_ValueChanged writes.
    /// </summary>
    private string _historyClearMonthsKey = "System.Settings.UserLog.History.Clear.Months";

    public EditLicenseCurrentUsage(Core core, galrarix.Gateway.Main gateway, bool gatewayMode, Guid userSessionID, string serviceCode, Localization localization)
    {
      InitializeComponent();
      _core = core;
      _gateway = gateway;
      _gatewayMode = gatewayMode;
      _localization = localization;
      _userSessionID = userSessionID;
      _serviceCode = serviceCode;

    }

    /// <summary>
    /// Without a localization the key itself is returned as the display text.
    /// </summary>
    private string LanguageTextGet(string text)
    {
      if (_localization == null)
      {
        return text;
      }
      return _localization.GetText(text);
    }

    /// <summary>
    /// Fallback joins the key and parameter with one space, dropping that space when the parameter
    /// is empty: ("X", "5") gives "X 5" and ("X", "") gives "X".
    /// </summary>
    private string LanguageTextGet(string text, string p1)
    {
      if (_localization == null)
      {
        return text + (" " + p1).TrimStart();
      }
      return _localization.GetText(text, p1);
    }

    /// <summary>
    /// Unlike LanguageTextGet, this method calls _localization directly, so it needs a non-null
    /// localization; otherwise the outer catch reports the error. Columns and rows are cleared
    /// first, so repeated calls rebuild the list instead of appending to it.
    /// </summary>
    public void Display()
    {
      string SQL = "";
      IDataReader rd = null;
      galrarix.Connection.ItemInstance connInstance = null;
      int historyClearMonths=0;

      try
      {
        _localization.TranslateWinForm(this);

        // Counts every log row except category 9000; both paths run this same text to fill the
        // history size label.
        string sqlHistorySize = "SELECT COUNT(\"Category\") FROM \"mdUserLog\" J001 WHERE \"Category\" <>9000 ";
        // The count is appended to this caption later; if the count query fails, the label shows
        // only the caption.
        LbHistorySize.Text = LanguageTextGet("SizeDisplay") + ": ";

        lvList.Columns.Clear();
        lvList.Items.Clear();
        lvList.View = View.Details;
        lvList.FullRowSelect = true;
        // Cells are added by position, so these eight columns must stay in the same order as the
        // gateway output fields and the SELECT columns below.
        lvList.Columns.Add(_localization.GetText("StartTime"), 135);
        lvList.Columns.Add(_localization.GetText("LastAccess"), 135);
        lvList.Columns.Add(_localization.GetText("TimeIntervalMinutes"), 50);
        lvList.Columns.Add(_localization.GetText("MachineName"), 100);
        lvList.Columns.Add(_localization.GetText("Account"), 130);
        lvList.Columns.Add(_localization.GetText("UserName"), 100);
        lvList.Columns.Add(_localization.GetText("UserDescription"), 100);
        lvList.Columns.Add(_localization.GetText("Application"), 130);
        DpiScaling.ResizeListViewColumns(this, lvList);


        if (_gatewayMode)
        {
          // The output paths are requested in column order; each result row's cells are then
          // copied one-to-one into the list.
          galrarix.Query.Command.Item qy = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "LicenceCurrentInUse");
          qy.output.Add(new galrarix.Query.Command.OutputItem("/StartTime"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/ExitTime"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/Minutes"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/MachineName"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/Account"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/UserName"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/UserDescription"));
          qy.output.Add(new galrarix.Query.Command.OutputItem("/App"));
          qy.serviceCode = _serviceCode;

          galrarix.Query.Data.Results res;
          // When Execute returns false, the list stays empty and no message is shown.
          if (_gateway.query.Execute(_userSessionID, qy, true, out res))
          {
            foreach (var row in res.row.items)
            {
              ListViewItem item = lvList.Items.Add(Strings.FormatObject(row.cell[0].value));
              item.SubItems.Add(Strings.FormatObject(row.cell[1].value));
              for (int i = 2; i < row.cell.Count; i++)
              {
                item.SubItems.Add(Strings.FormatObject(row.cell[i].value));
              }
            }

          }
          lvList.Refresh();


          object[] recordset;
          string errorText;
          // The recordset is an array of rows, each an object[]; the count is the first cell of
          // the first row, formatted with separators, so 12345 shows as "12,345".
          if (_gateway.query.SqlQueryToArray(_userSessionID, _serviceCode, "System", sqlHistorySize, out errorText, out recordset))
          {
            object[] r1 = recordset[0] as object[];
            LbHistorySize.Text += galrarix.Library.Data.ValDouble(r1[0]).ToString("#,##0");
          }


          // The same default of 60 months as the direct path; the value is normalized after both
          // branches.
          historyClearMonths = Data.ValInt(_gateway.server.settings.Find(_userSessionID, _serviceCode, "",  _historyClearMonthsKey, 60));


        }
        else
        {
          // This instance serves both readers below and is released in the inner finally.
          connInstance = _core.server.connDetails.CreateInstance();

          if (connInstance.IsPostgreSQL)
          {
            // Keeps logons (Category 1) other than AppID 3 that are not marked Closed or Cleared
            // and that started in the last 8 UTC hours. A row stays live while ExitTime plus a
            // grace period is still in the future: 2 minutes for AppID 16 when StartTime equals
            // ExitTime, 10 for other AppID 16 rows, and 20 for the rest. For example, AppID 5 with
            // ExitTime 10:00 UTC is listed until 10:20. Times are cut to the minute, and Duration
            // is the epoch difference divided by 60.
            SQL = @"SELECT DISTINCT CAST(TO_CHAR(J1.""StartTime"" AT TIME ZONE 'UTC', 'YYYY-MM-DD HH24:MI') AS TIMESTAMP) AS ""StartTime"",
CAST(TO_CHAR(J1.""ExitTime"" AT TIME ZONE 'UTC', 'YYYY-MM-DD HH24:MI') AS TIMESTAMP) AS ""ExitTime"",
EXTRACT(EPOCH FROM (J1.""ExitTime"" - J1.""StartTime"")) / 60 AS ""Duration"",
J1.""MachineName"", J1.""Account"", J2.""UserName"", J2.""UserDescription"",
CASE J1.""AppID"" WHEN 1 THEN 'Excel' WHEN 2 THEN 'Reporting Services' WHEN 3 THEN 'Site Setup' WHEN 4 THEN 'Data Provider' WHEN 5 THEN 'Explorer' WHEN 6 THEN 'Query Builder' WHEN 7 THEN 'Solutions' WHEN 8 THEN 'Performance Tester'
  WHEN 9 THEN 'Studio' WHEN 10 THEN 'Process' WHEN 11 THEN 'Service' WHEN 12 THEN 'Cache' WHEN 13 THEN 'Cache Data Provider' WHEN 14 THEN 'Publisher' WHEN 15 THEN 'Java Service' WHEN 16 THEN 'Web Channel' WHEN 21 THEN 'Web App' WHEN 0 THEN 'Unknown'
  ELSE CAST(J1.""AppID"" AS TEXT)
END AS ""App""
FROM ""mdUserLog"" J1
LEFT OUTER JOIN ""mdUserAccounts"" J2 ON J2.""ID"" = J1.""UserID""
WHERE
""Category"" = 1 /*Logon*/
AND ""AppID"" NOT IN (3) /*Site Setup*/
AND ""Other"" NOT IN ('Closed', 'Cleared')
AND ""StartTime"" >= NOW() AT TIME ZONE 'UTC' - INTERVAL '8 hours' /*Last 8 hours*/
AND (""ExitTime"" + INTERVAL '1 minute' * (
   CASE ""AppID"" WHEN 16 THEN /*Restful*/ CASE WHEN ""StartTime"" = ""ExitTime"" THEN 2 ELSE 10 END ELSE 20 END
  )) > NOW() AT TIME ZONE 'UTC'
AND NOT (""AppID"" <> 16 AND ""ExitTime"" > ""StartTime"" AND ""Other"" = '') /*Older logoff entries */
ORDER BY ""StartTime"" DESC, ""ExitTime"" DESC;";
          }
          else
          {
            // The SQL Server form of the same filter. CONVERT style 120 cut to 16 characters keeps
            // "yyyy-mm-dd hh:mi", DATEDIFF gives whole minutes, and rows are sorted by start time
            // descending, then exit time ascending.
            SQL = "select distinct \r\n" +
            "CAST(CONVERT(CHAR(16),J1.StartTime,120) AS datetime)  StartTime\r\n"
            + ",CAST(CONVERT(CHAR(16),J1.ExitTime,120) AS datetime)  ExitTime\r\n"
            + ",DATEDIFF(minute,J1.StartTime,J1.ExitTime)\r\n"
            + ",J1.[MachineName],J1.[Account],J2.UserName, J2.UserDescription\r\n"
            + "   ,case J1.[AppID] when 1 then 'Excel' when 2 then 'Reporting Services' when 3 then 'Site Setup' when 4 then 'Data Provider' when 5 then 'Explorer' when 6 then 'Query Builder' when 7 then 'Solutions' when 8 then 'Performance Tester' when 9 then 'Studio' when 10 then 'Process' when 11 then 'Service' when 12 then 'Cache' when 13 then 'Cache Data Provider' when 14 then 'Publisher' when 15 then 'Java Service' when 16 then 'Web Channel' when 21 then 'Web App' when 0 then 'Unknown' else cast(J1.[AppID] as char) end as App\r\n"
            + "  from [dbo].[mdUserLog] J1"
            + "\r\n  left outer join mdUserAccounts J2 ON J2.ID = J1.UserID"
            + "\r\n  where"
            + "\r\n   [Category]=1 /*Logon*/"
            + "\r\n  and [AppID] not in(3) /*Site Setup*/ "
            + "\r\n  and [Other] not in ('Closed','Cleared') "
            + "\r\n  and [StartTime]>=DATEADD(HOUR,-8, GETUTCDATE()) /*Last 8 hours*/"
            + "\r\n  and DATEADD(MINUTE,"
            + "\r\n  case [AppID] "
            + "\r\n\twhen 16 then /*Restful*/"
            + "\r\n\t  case [StartTime] when [ExitTime] then 2 else 10  end"
            + "\r\n\telse 20"
            + "\r\n  end ,[ExitTime] ) > GETUTCDATE()"
            + "\r\nand  not ( [AppID]<>16 and [ExitTime]>[StartTime] and [Other]='' ) /*Older logoff entries */"
            + "\r\norder by 1 desc ,2"
            + "\r\n";
          }
          try
          {

            rd = Access.DataReaderOpen(Access.ParameterStart(connInstance), SQL);

            while (rd.Read())
            {
              // i walks the SELECT columns in order, so the reads must follow the column order of
              // both query texts.
              int i = 0;// Read values 

              // The query compares these times with UTC now, and ToLocalTime converts them to
              // local time for display.
              DateTime startTime = Data.ValDateTime(rd.GetValue(i++)).ToLocalTime();
              DateTime exitTime = Data.ValDateTime(rd.GetValue(i++)).ToLocalTime();
              string duration = Strings.FormatObject(rd.GetValue(i++));
              string machineName = Strings.FormatObject(rd.GetValue(i++));
              string account = Strings.FormatObject(rd.GetValue(i++));
              string userName = Strings.FormatObject(rd.GetValue(i++));
              string userDescription = Strings.FormatObject(rd.GetValue(i++));
              string application = Strings.FormatObject(rd.GetValue(i++));

              //insert columns values
              ListViewItem item = lvList.Items.Add(startTime.ToString());
              item.SubItems.Add(exitTime.ToString());
              item.SubItems.Add(duration);
              item.SubItems.Add(machineName);
              item.SubItems.Add(account);
              item.SubItems.Add(userName);
              item.SubItems.Add(userDescription);
              item.SubItems.Add(application);

            }

            lvList.Refresh();
            // The first reader is closed before rd is reused for the count query; the finally
            // block closes again after the second reader.
            Access.DataReaderClose(connInstance, rd);




            // Reuses the same connection instance for the history size count.
            rd = Access.DataReaderOpen(Access.ParameterStart(connInstance), sqlHistorySize);

            while (rd.Read())
            {
              // COUNT returns a single row, so this appends exactly one number to the caption.
              LbHistorySize.Text += galrarix.Library.Data.ValDouble(rd.GetValue(0)).ToString("#,##0");
            }
            historyClearMonths = Data.ValInt(_core.server.settings.Find(_historyClearMonthsKey, 60)); /*Default 60 months*/

          }
          catch (Exception e1)
          {
            // The message appends the session query text, held in SQL, to help diagnose failures.
            galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e1.Message + "\r\n" + SQL);
          }
          finally
          {
            // Runs on success and on error, releasing the reader and connection.
            Access.DataReaderClose(connInstance, rd);

          }
        }//connInstance

        // Normalizes to the spinner's range of 24 to 999: zero or negative (including a failed
        // read) becomes 60, and 1 to 23 becomes 24, so 12 shows as 24. A stored value above 999
        // makes the assignment throw, which the outer catch reports. When the new value differs,
        // the assignment fires ValueChanged, which writes the normalized value back to settings.
        if (historyClearMonths <= 0)
        {
          historyClearMonths = 60; //Default
        }
        else if (historyClearMonths < 24)
        {
          historyClearMonths = 24; //Min
        }

        spAutoClearMonths.Value = historyClearMonths;

      }
      catch (Exception e)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
      }

    }
    /// <summary>
    /// Marks current sessions as 'Cleared' so that Display's filter no longer lists them. Gateway
    /// mode hands this to the server and refreshes.
    /// </summary>
    private void btClear_Click(object sender, System.EventArgs e)
    {
      if (_gatewayMode)
      {
        _gateway.server.siteSetup.LicenseUsersCurrentClear(_userSessionID,_serviceCode);
        Display();
        return;
      }

      string SQL = "";
      galrarix.Connection.ItemInstance connInstance = null;


      try
      {
        connInstance = _core.server.connDetails.CreateInstance();

        // The same Category, AppID and Other filters as the list query, without the expiry
        // conditions, so every uncleared logon from the last 8 hours is marked. Only the time
        // expression differs between dialects.
        SQL = "update \"mdUserLog\" set \"Other\"='Cleared'\r\n" +
        "where\r\n" +
        "   \"Category\"=1 /*Logon*/\r\n" +
        "  and \"AppID\" not in(3) /*Site Setup*/ \r\n" +
        "  and \"Other\" not in ('Closed','Cleared')\r\n";

        if (connInstance.IsPostgreSQL)
        {
          SQL += "  and \"StartTime\" >= NOW() AT TIME ZONE 'UTC' - INTERVAL '8 hours' /*Last 8 hours*/\r\n";
        }
        else
        {
          SQL += "  and \"StartTime\" >= DATEADD(HOUR,-8, GETUTCDATE()) /*Last 8 hours*/\r\n";
        }

        Access.ExecuteCommand(Access.ParameterStart(connInstance), SQL);
        Display();
      }
      catch (Exception e1)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e1.Message);
      }
      finally
      {
        // The connection is closed even if the update or the refresh fails.
        Access.ConnectionClose(connInstance);
      }

    }

    /// <summary>
    /// Display already catches its own errors; this catch also hides anything thrown outside them.
    /// </summary>
    private void btRefresh_Click(object sender, System.EventArgs e)
    {
      try
      {
        Display();
      }
      catch { }

    }


    /// <summary>
    /// Deletes log history older than a date the user enters, which must be at least 24 months in
    /// the past.
    /// </summary>
    private void btHistoryClear_Click(object sender, System.EventArgs e)
    {
      try
      {
        InputPrompt inputPrompt = new InputPrompt(_localization);
        // The limit is 24 months before the current local time, and it also seeds the prompt's
        // default text.
        DateTime dateMax = DateTime.Now.AddMonths(-24);
        string dateText = dateMax.ToString("yyyy-MM-dd");
        DateTime dateEnd;
        // Cancelling returns without deleting, and text that is not a date aborts with an error. A
        // date later than the limit shows a warning and prompts again, keeping the user's entry
        // because dateText is passed by ref.
        while (true)
        {
          if (!inputPrompt.Display(btHistoryClear.Text + ": " + LanguageTextGet("UserLog"), LanguageTextGet("HistoryDeleteUpToDate"), ref dateText))
          {
            return;
          }
          if (!Data.IsDate(dateText))
          {
            MessageBox.Show(LanguageTextGet("DateInvalid"), btHistoryClear.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
          dateEnd = Data.ValDate(dateText);
          // The limit date itself is accepted.
          if (dateEnd <= dateMax)
          {
            break;
          }
          MessageBox.Show(LanguageTextGet("DateInvalid") + "\r\n\r\nCan only delete history that is 2 years or older.", btHistoryClear.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // Removes all rows except category 9000 whose StartTime is strictly before the chosen
        // date, matching the rows the history count includes.
        string SQL = @"DELETE FROM ""mdUserLog"" WHERE ""Category"" <> 9000 AND ""StartTime"" < " + Data.SqlDate(dateEnd);


        if (_gatewayMode)
        {
          string errorText;
          // On failure the gateway's error text is shown, and Display still refreshes the list.
          if (!_gateway.query.SqlExecute(_userSessionID, _serviceCode, "System", SQL, "", out errorText))
          {
            MessageBox.Show(errorText, btHistoryClear.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
        else
        {
          galrarix.Connection.ItemInstance connInstance = null;

          try
          {
            connInstance = _core.server.connDetails.CreateInstance();

            Access.ExecuteCommand(Access.ParameterStart(connInstance), SQL);

          }
          catch (Exception e1)
          {
            galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e1.Message);
          }
          finally
          {
            Access.ConnectionClose(connInstance);
          }
        }


        // Refreshes the list and the history count after the deletion.
        Display();
      }
      catch 
      {
      }
    }

    /// <summary>
    /// Saves the auto-clear months on every change, including the assignment made by Display.
    /// Values below 24 are stored as 24.
    /// </summary>
    private void spAutoClearMonths_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        int months = Data.ValInt(spAutoClearMonths.Value);
        if (months < 24)
        {
          months = 24; //Min 24 months
        }

        if (_gatewayMode)
        {
          _gateway.server.settings.Update(_userSessionID, _serviceCode, "", _historyClearMonthsKey, months);
        }
        else
        {
          _core.server.settings.Update(_historyClearMonthsKey, months);
        }
      }
      catch 
      {
      }
    }



    #region Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposing the container also disposes components registered with it, such as toolTip1.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditLicenseCurrentUsage));
      this.lvList = new System.Windows.Forms.ListView();
      this.btClear = new System.Windows.Forms.Button();
      this.btRefresh = new System.Windows.Forms.Button();
      this.btHistoryClear = new System.Windows.Forms.Button();
      this.LbHistorySize = new System.Windows.Forms.Label();
      this.spAutoClearMonths = new System.Windows.Forms.NumericUpDown();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.spAutoClearMonths)).BeginInit();
      this.SuspendLayout();
      // 
      // lvList
      // 
      this.lvList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvList.Location = new System.Drawing.Point(4, 4);
      this.lvList.Margin = new System.Windows.Forms.Padding(4);
      this.lvList.Name = "lvList";
      this.lvList.Size = new System.Drawing.Size(805, 345);
      this.lvList.TabIndex = 0;
      this.lvList.UseCompatibleStateImageBehavior = false;
      // 
      // btClear
      // 
      this.btClear.AccessibleDescription = "DataClear";
      this.btClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btClear.Location = new System.Drawing.Point(4, 357);
      this.btClear.Margin = new System.Windows.Forms.Padding(4);
      this.btClear.Name = "btClear";
      this.btClear.Size = new System.Drawing.Size(99, 29);
      this.btClear.TabIndex = 1;
      this.btClear.Text = "Clear";
      this.btClear.UseVisualStyleBackColor = true;
      this.btClear.Click += new System.EventHandler(this.btClear_Click);
      // 
      // btRefresh
      // 
      this.btRefresh.AccessibleDescription = "RefreshDisplay";
      this.btRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btRefresh.Location = new System.Drawing.Point(111, 357);
      this.btRefresh.Margin = new System.Windows.Forms.Padding(4);
      this.btRefresh.Name = "btRefresh";
      this.btRefresh.Size = new System.Drawing.Size(99, 29);
      this.btRefresh.TabIndex = 2;
      this.btRefresh.Text = "Refresh";
      this.btRefresh.UseVisualStyleBackColor = true;
      this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
      // 
      // btHistoryClear
      // 
      this.btHistoryClear.AccessibleDescription = "HistoryClear";
      this.btHistoryClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btHistoryClear.Location = new System.Drawing.Point(218, 357);
      this.btHistoryClear.Margin = new System.Windows.Forms.Padding(4);
      this.btHistoryClear.Name = "btHistoryClear";
      this.btHistoryClear.Size = new System.Drawing.Size(158, 29);
      this.btHistoryClear.TabIndex = 3;
      this.btHistoryClear.Text = "Clear History";
      this.btHistoryClear.UseVisualStyleBackColor = true;
      this.btHistoryClear.Click += new System.EventHandler(this.btHistoryClear_Click);
      // 
      // LbHistorySize
      // 
      this.LbHistorySize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.LbHistorySize.AutoSize = true;
      this.LbHistorySize.ForeColor = System.Drawing.Color.Blue;
      this.LbHistorySize.Location = new System.Drawing.Point(383, 363);
      this.LbHistorySize.Name = "LbHistorySize";
      this.LbHistorySize.Size = new System.Drawing.Size(24, 17);
      this.LbHistorySize.TabIndex = 4;
      this.LbHistorySize.Text = "##";
      // 
      // spAutoClearMonths
      // 
      this.spAutoClearMonths.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.spAutoClearMonths.Location = new System.Drawing.Point(657, 360);
      this.spAutoClearMonths.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
      this.spAutoClearMonths.Minimum = new decimal(new int[] {
            24,
            0,
            0,
            0});
      this.spAutoClearMonths.Name = "spAutoClearMonths";
      this.spAutoClearMonths.Size = new System.Drawing.Size(56, 22);
      this.spAutoClearMonths.TabIndex = 5;
      this.spAutoClearMonths.Value = new decimal(new int[] {
            900,
            0,
            0,
            0});
      this.spAutoClearMonths.ValueChanged += new System.EventHandler(this.spAutoClearMonths_ValueChanged);
      // 
      // label1
      // 
      this.label1.AccessibleDescription = "AutoClear";
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(577, 363);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(74, 17);
      this.label1.TabIndex = 6;
      this.label1.Text = "Auto Clear";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
      // 
      // label2
      // 
      this.label2.AccessibleDescription = "TimeIntervalMonths";
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(719, 363);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(54, 17);
      this.label2.TabIndex = 7;
      this.label2.Text = "Months";
      // 
      // toolTip1
      // 
      this.toolTip1.AutoPopDelay = 25000;
      this.toolTip1.InitialDelay = 500;
      this.toolTip1.ReshowDelay = 100;
      // 
      // EditLicenseCurrentUsage
      // 
      this.AccessibleDescription = "DataClear";
      this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.spAutoClearMonths);
      this.Controls.Add(this.LbHistorySize);
      this.Controls.Add(this.btHistoryClear);
      this.Controls.Add(this.btRefresh);
      this.Controls.Add(this.btClear);
      this.Controls.Add(this.lvList);
      this.Margin = new System.Windows.Forms.Padding(4);
      this.Name = "EditLicenseCurrentUsage";
      this.Size = new System.Drawing.Size(813, 440);
      ((System.ComponentModel.ISupportInitialize)(this.spAutoClearMonths)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
