/*
 * Creates the remaining controls, suspends every container's layout, then configures the bottom
 * buttons and General tab; those layouts stay suspended until the final part resumes them.
 */
using galrarix.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : System.Windows.Forms.Form
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
            this.gpTriggerStartTime = new System.Windows.Forms.GroupBox();
            this.label196 = new System.Windows.Forms.Label();
            this.dtTriggerStartTime = new System.Windows.Forms.DateTimePicker();
            this.dtTriggerStartDate = new System.Windows.Forms.DateTimePicker();
            this.lbTriggerServiceTimerMaxProcesses = new System.Windows.Forms.Label();
            this.ckTriggerServiceTimerOutOfProcess = new System.Windows.Forms.CheckBox();
            this.txTriggerServiceTimerMaxProcesses = new System.Windows.Forms.TextBox();
            this.cbTriggerDelayTaskUpTo = new System.Windows.Forms.ComboBox();
            this.ckTriggerDelayTaskUpToEnabled = new System.Windows.Forms.CheckBox();
            this.cbTriggerStopTaskIfLongerThan = new System.Windows.Forms.ComboBox();
            this.ckTriggerStopTaskIfLongerThanEnabled = new System.Windows.Forms.CheckBox();
            this.cbTriggerRepeatTaskEvery = new System.Windows.Forms.ComboBox();
            this.ckTriggerRepeatTaskEveryEnabled = new System.Windows.Forms.CheckBox();
            this.ckTriggerEnabled = new System.Windows.Forms.CheckBox();
            this.ckTriggerExpiresOn = new System.Windows.Forms.CheckBox();
            this.gpTriggerExpiresOn = new System.Windows.Forms.GroupBox();
            this.dtTriggerExpireTime = new System.Windows.Forms.DateTimePicker();
            this.dtTriggerExpireDate = new System.Windows.Forms.DateTimePicker();
            this.tabTriggerDetails = new System.Windows.Forms.TabControl();
            this.tabOnTime = new System.Windows.Forms.TabPage();
            this.tabDaily = new System.Windows.Forms.TabPage();
            this.label37 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.txTriggerDailyRecur = new System.Windows.Forms.TextBox();
            this.tabWeekly = new System.Windows.Forms.TabPage();
            this.ckTriggerWeeklySaturday = new System.Windows.Forms.CheckBox();
            this.ckTriggerWeeklyFriday = new System.Windows.Forms.CheckBox();
            this.ckTriggerWeeklyThursday = new System.Windows.Forms.CheckBox();
            this.ckTriggerWeeklyWednesday = new System.Windows.Forms.CheckBox();
            this.ckTriggerWeeklyTuesday = new System.Windows.Forms.CheckBox();
            this.ckTriggerWeeklySunday = new System.Windows.Forms.CheckBox();
            this.ckTriggerWeeklyMonday = new System.Windows.Forms.CheckBox();
            this.label38 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.txTriggerWeeklyRecur = new System.Windows.Forms.TextBox();
            this.tabMonthly = new System.Windows.Forms.TabPage();
            this.opTriggerMonthModeOn = new System.Windows.Forms.RadioButton();
            this.opTriggerMonthModeDays = new System.Windows.Forms.RadioButton();
            this.gpTriggerMonthlyOn = new System.Windows.Forms.GroupBox();
            this.ckTriggerMonthOnLast = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnFourth = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnThird = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnSecond = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnFirst = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnSaturday = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnFriday = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnThursday = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnWednesday = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnTuesday = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnSunday = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthOnMonday = new System.Windows.Forms.CheckBox();
            this.gpTriggerMonthlyDays = new System.Windows.Forms.GroupBox();
            this.ckTriggerMonthDayLast = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay31 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay30 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay29 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay28 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay27 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay26 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay25 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay24 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay23 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay22 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay21 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay20 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay19 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay18 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay17 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay16 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay15 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay14 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay13 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay12 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay11 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay10 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay09 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay08 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay07 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay06 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay05 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay04 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay03 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay02 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonthDay01 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth12 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth11 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth10 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth09 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth08 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth07 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth06 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth05 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth04 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth03 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth02 = new System.Windows.Forms.CheckBox();
            this.ckTriggerMonth01 = new System.Windows.Forms.CheckBox();
            this.tabOnEvent = new System.Windows.Forms.TabPage();
            this.label55 = new System.Windows.Forms.Label();
            this.label54 = new System.Windows.Forms.Label();
            this.label53 = new System.Windows.Forms.Label();
            this.cbTriggerOnEventEventID = new System.Windows.Forms.ComboBox();
            this.cbTriggerOnEventSource = new System.Windows.Forms.ComboBox();
            this.cbTriggerOnEventLog = new System.Windows.Forms.ComboBox();
            this.tabServiceTimer = new System.Windows.Forms.TabPage();
            this.gpTriggerServiceTimerMonth = new System.Windows.Forms.GroupBox();
            this.ckTriggerServiceTimerMonth12 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth11 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth10 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth9 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth8 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth7 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth6 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth5 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth4 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth3 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth2 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerMonth1 = new System.Windows.Forms.CheckBox();
            this.gpTriggerServiceTimerDaily = new System.Windows.Forms.GroupBox();
            this.lbServerLocalTime = new System.Windows.Forms.Label();
            this.pkTriggerServiceTimerDailyStartTime = new System.Windows.Forms.DateTimePicker();
            this.label118 = new System.Windows.Forms.Label();
            this.gpTriggerServiceTimerMonthDays = new System.Windows.Forms.GroupBox();
            this.ckTriggerServiceTimerDayLast = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay31 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay30 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay29 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay28 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay27 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay26 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay25 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay24 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay23 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay22 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay21 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay20 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay19 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay18 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay17 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay16 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay15 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay14 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay13 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay12 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay11 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay10 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay9 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay8 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay7 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay6 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay5 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay4 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay3 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay2 = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDay1 = new System.Windows.Forms.CheckBox();
            this.gpTriggerServiceTimerWeekdays = new System.Windows.Forms.GroupBox();
            this.ckTriggerServiceTimerDaySun = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDaySat = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDayMon = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDayFri = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDayTue = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDayThu = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerDayWed = new System.Windows.Forms.CheckBox();
            this.ckTriggerServiceTimerEveryday = new System.Windows.Forms.CheckBox();
            this.gpTriggerServiceTimerInterval = new System.Windows.Forms.GroupBox();
            this.ckTriggerServiceTimerIntervalTimeRange = new System.Windows.Forms.CheckBox();
            this.gpTriggerServiceTimerIntervalTimeRange = new System.Windows.Forms.GroupBox();
            this.label195 = new System.Windows.Forms.Label();
            this.pkTriggerServiceTimerIntervalTimeRangeFinish = new System.Windows.Forms.DateTimePicker();
            this.label121 = new System.Windows.Forms.Label();
            this.pkTriggerServiceTimerIntervalTimeRangeStart = new System.Windows.Forms.DateTimePicker();
            this.label120 = new System.Windows.Forms.Label();
            this.cbTriggerServiceTimerInterval = new System.Windows.Forms.ComboBox();
            this.label117 = new System.Windows.Forms.Label();
            this.opTriggerServiceTimerDaily = new System.Windows.Forms.RadioButton();
            this.opTriggerServiceTimerInterval = new System.Windows.Forms.RadioButton();
            this.label119 = new System.Windows.Forms.Label();
            this.cbTriggerServiceTimerPriority = new System.Windows.Forms.ComboBox();
            this.tabMessageQueue = new System.Windows.Forms.TabPage();
            this.label106 = new System.Windows.Forms.Label();
            this.cbTriggerMessagePriority = new System.Windows.Forms.ComboBox();
            this.cbTriggerMessageIntervalSec = new System.Windows.Forms.ComboBox();
            this.cbTriggerMessageQueuePath = new System.Windows.Forms.ComboBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label112 = new System.Windows.Forms.Label();
            this.txTriggerMessageContainsBody = new System.Windows.Forms.TextBox();
            this.label111 = new System.Windows.Forms.Label();
            this.txTriggerMessageContainsLabel = new System.Windows.Forms.TextBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label110 = new System.Windows.Forms.Label();
            this.txTriggerMessageLabelName = new System.Windows.Forms.TextBox();
            this.txTriggerMessageIdName = new System.Windows.Forms.TextBox();
            this.label109 = new System.Windows.Forms.Label();
            this.label108 = new System.Windows.Forms.Label();
            this.txTriggerMessageDataName = new System.Windows.Forms.TextBox();
            this.opTriggerMessageModeReceive = new System.Windows.Forms.RadioButton();
            this.opTriggerMessageModePeek = new System.Windows.Forms.RadioButton();
            this.label107 = new System.Windows.Forms.Label();
            this.label105 = new System.Windows.Forms.Label();
            this.tabFileSystemChange = new System.Windows.Forms.TabPage();
            this.ckTriggerFileChangeFilterFoldersExclude = new System.Windows.Forms.CheckBox();
            this.txTriggerFileChangeFilterExclude = new System.Windows.Forms.TextBox();
            this.label179 = new System.Windows.Forms.Label();
            this.groupBox30 = new System.Windows.Forms.GroupBox();
            this.ckTriggerFileChangeEventFileOnRenamed = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventFileOnDeleted = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventFileOnChanged = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventFileOnCreated = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeIncludeSubFolders = new System.Windows.Forms.CheckBox();
            this.txTriggerFileChangeFilter = new System.Windows.Forms.TextBox();
            this.label178 = new System.Windows.Forms.Label();
            this.groupBox29 = new System.Windows.Forms.GroupBox();
            this.ckTriggerFileChangeEventSecurity = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventCreationTime = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventLastAccess = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventLastWrite = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventFileSize = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventAttributes = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventFolderName = new System.Windows.Forms.CheckBox();
            this.ckTriggerFileChangeEventFileName = new System.Windows.Forms.CheckBox();
            this.btTriggerFileChangeFolder = new System.Windows.Forms.Button();
            this.txTriggerFileChangeFolder = new System.Windows.Forms.TextBox();
            this.label177 = new System.Windows.Forms.Label();
            this.cbTriggerType = new System.Windows.Forms.ComboBox();
            this.lbTriggerType = new System.Windows.Forms.Label();
            this.btTriggerDelete = new System.Windows.Forms.Button();
            this.btTriggerNew = new System.Windows.Forms.Button();
            this.lvTriggers = new System.Windows.Forms.ListView();
            this.tabSecurity = new System.Windows.Forms.TabPage();
            this.groupBox34 = new System.Windows.Forms.GroupBox();
            this.ckAllowOpenAccess = new System.Windows.Forms.CheckBox();
            this.gpAllowQueryExecute = new System.Windows.Forms.GroupBox();
            this.btAllowQueryExecutePasswordAuthentication = new System.Windows.Forms.Button();
            this.lbAllowQueryExecutePassword = new System.Windows.Forms.Label();
            this.txAllowQueryExecutePassword = new System.Windows.Forms.TextBox();
            this.ckAllowQueryExecute = new System.Windows.Forms.CheckBox();
            this.ckOwnerLock = new System.Windows.Forms.CheckBox();
            this.gpRunWinTaskAs = new System.Windows.Forms.GroupBox();
            this.grUseThisAccount = new System.Windows.Forms.GroupBox();
            this.btUseThisUserAccountClear = new System.Windows.Forms.Button();
            this.lbUseThisUserAccount = new System.Windows.Forms.Label();
            this.txUseThisUserAccount = new System.Windows.Forms.TextBox();
            this.btUseThisUserAccountEdit = new System.Windows.Forms.Button();
            this.opUseThisUserAccount = new System.Windows.Forms.RadioButton();
            this.TxWinSchedRunAsServiceAccount = new System.Windows.Forms.ComboBox();
            this.opWinSchedRunAsServiceAccount = new System.Windows.Forms.RadioButton();
            this.opWinSchedRunAsUserS4U = new System.Windows.Forms.RadioButton();
            this.ckRunWithHighestPrivileges = new System.Windows.Forms.CheckBox();
            this.ckRunWhetherUserIsLoggedOnOrNot = new System.Windows.Forms.CheckBox();
            this.gpSecurity = new System.Windows.Forms.GroupBox();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.label86 = new System.Windows.Forms.Label();
            this.gpRunAs = new System.Windows.Forms.GroupBox();
            this.btRunAsAccountClear = new System.Windows.Forms.Button();
            this.lbRunAsAcount = new System.Windows.Forms.Label();
            this.txRunAsAccount = new System.Windows.Forms.TextBox();
            this.btRunAsAccountEdit = new System.Windows.Forms.Button();
            this.opRefreshAccountRunAccount = new System.Windows.Forms.RadioButton();
            this.opRefreshAccountCurrent = new System.Windows.Forms.RadioButton();
            this.opRefreshAccountLoggedOn = new System.Windows.Forms.RadioButton();
            this.tabDevelopers = new System.Windows.Forms.TabPage();
            this.gpSecurityWebhooks = new System.Windows.Forms.GroupBox();
            this.groupBox24 = new System.Windows.Forms.GroupBox();
            this.txRestApiAuthHeader = new System.Windows.Forms.TextBox();
            this.lbRestApiAuthHeader = new System.Windows.Forms.Label();
            this.btRestApiWebhookPostAuthHeaderUrlCopy = new System.Windows.Forms.Button();
            this.groupBox23 = new System.Windows.Forms.GroupBox();
            this.label180 = new System.Windows.Forms.Label();
            this.label160 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.lbRestApiWebhookPostUrl = new System.Windows.Forms.Label();
            this.txRestApiWebhookPostUrl = new System.Windows.Forms.TextBox();
            this.btRestApiWebhookPostUrlCopy = new System.Windows.Forms.Button();
            this.groupBox22 = new System.Windows.Forms.GroupBox();
            this.lbRestApiPostUrl = new System.Windows.Forms.Label();
            this.txRestApiPostUrl = new System.Windows.Forms.TextBox();
            this.btRestApiPostUrlCopy = new System.Windows.Forms.Button();
            this.txRestApiPostUrlParams = new System.Windows.Forms.TextBox();
            this.btRestApiPostUrlParamsCopy = new System.Windows.Forms.Button();
            this.lbRestApiPostUrlParams = new System.Windows.Forms.Label();
            this.btRestApiClientSecret = new System.Windows.Forms.Button();
            this.grWebhookGET = new System.Windows.Forms.GroupBox();
            this.label198 = new System.Windows.Forms.Label();
            this.txRestApiGetUrlParamsButton = new System.Windows.Forms.TextBox();
            this.btRestApiGetUrlParamsButtonCopy = new System.Windows.Forms.Button();
            this.lbRestApiGetUrlParams = new System.Windows.Forms.Label();
            this.lbRestApiGetUrl = new System.Windows.Forms.Label();
            this.txRestApiGetUrlParams = new System.Windows.Forms.TextBox();
            this.txRestApiGetUrl = new System.Windows.Forms.TextBox();
            this.btRestApiGetUrlParamsCopy = new System.Windows.Forms.Button();
            this.btRestApiGetUrlCopy = new System.Windows.Forms.Button();
            this.tabHistory = new System.Windows.Forms.TabPage();
            this.btHistoryLastRunReset = new System.Windows.Forms.Button();
            this.lbSchedulerTaskLastRun = new System.Windows.Forms.Label();
            this.btHistoryViewDetails = new System.Windows.Forms.Button();
            this.gpHistory = new System.Windows.Forms.GroupBox();
            this.grHistoryClearOptions = new System.Windows.Forms.GroupBox();
            this.lbHistoryOlderThanMin = new System.Windows.Forms.Label();
            this.txHistoryOlderThan = new System.Windows.Forms.TextBox();
            this.lbHistoryOlderThan = new System.Windows.Forms.Label();
            this.ckHistoryClearAllPrevious = new System.Windows.Forms.CheckBox();
            this.gpOnError = new System.Windows.Forms.GroupBox();
            this.btOnErrorTaskCodeLookup = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.txOnErrorTaskCode = new System.Windows.Forms.TextBox();
            this.opHistoryLoggingErrors = new System.Windows.Forms.RadioButton();
            this.opHistoryLoggingAll = new System.Windows.Forms.RadioButton();
            this.opHistoryLoggingNone = new System.Windows.Forms.RadioButton();
            this.btHistoryDelete = new System.Windows.Forms.Button();
            this.btHistoryRefresh = new System.Windows.Forms.Button();
            this.lvHistory = new System.Windows.Forms.ListView();
            this.btSystemPropertiesLookup = new System.Windows.Forms.Button();
            this.btFileResources = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.prActionConnection = new galrarix.Windows.UserControls.PropertyGrid();
            this.txActionJavaScriptScriptHighlight = new galrarix.Windows.UserControls.EditSql();
            this.txActionNodeJsScript = new galrarix.Windows.UserControls.EditSql();
            this.tcMain.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupBox26.SuspendLayout();
            this.gpTaskParameters.SuspendLayout();
            this.gpVersion.SuspendLayout();
            this.gpTaskMain.SuspendLayout();
            this.tabActions.SuspendLayout();
            this.gpActionDetails.SuspendLayout();
            this.tabActionDetails.SuspendLayout();
            this.tabActionFiles.SuspendLayout();
            this.gpActionFileFilterCritera.SuspendLayout();
            this.gpActionFileWait.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.gpActionFileExists.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.gpActionFileTo.SuspendLayout();
            this.tabActionPublisher.SuspendLayout();
            this.grActionPublisherPageMedia.SuspendLayout();
            this.tabActionPublisherCache.SuspendLayout();
            this.groupBox35.SuspendLayout();
            this.tabActionSellarenlisedQuery.SuspendLayout();
            this.gpActionSellarenlisedQueryDbAction.SuspendLayout();
            this.gpActionSellarenlisedQueryTableMode.SuspendLayout();
            this.gpActionSellarenlisedQueryTableModeUpdateOptions.SuspendLayout();
            this.tabActionExcel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox27.SuspendLayout();
            this.gpExcelDisplayContent.SuspendLayout();
            this.tabActionWord.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabActionTask.SuspendLayout();
            this.tabActionWriteback.SuspendLayout();
            this.groupBox25.SuspendLayout();
            this.gpActionWritebackSource.SuspendLayout();
            this.grActionWritebackSourceCSVFile.SuspendLayout();
            this.grActionWritebackSourceJsonFile.SuspendLayout();
            this.grActionWritebackSourceSQL.SuspendLayout();
            this.grActionWritebackSourceQuery.SuspendLayout();
            this.grActionWritebackSourceExcel.SuspendLayout();
            this.grActionWritebackSourceJsonTaskParam.SuspendLayout();
            this.gpActionWritebackDelete.SuspendLayout();
            this.tabActionCommandLine.SuspendLayout();
            this.tabActionFolder.SuspendLayout();
            this.gpActionFolderTo.SuspendLayout();
            this.tabActionEmail.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabActionQueryCombinations.SuspendLayout();
            this.tabActionWait.SuspendLayout();
            this.tabActionWebPage.SuspendLayout();
            this.gpActionWebPageChromeHeadless.SuspendLayout();
            this.gpActionWebPageChromeTypePDFOptions.SuspendLayout();
            this.gpActionWebPageChromeTypeImageOptions.SuspendLayout();
            this.gpActionWebPageAuthentication.SuspendLayout();
            this.gpActionWebPageUrlParams.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.gpActionWebPageHeaderContent.SuspendLayout();
            this.gpActionWebPageMethod.SuspendLayout();
            this.tabActionQuery.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabActionProcess.SuspendLayout();
            this.tabActionPdfMerge.SuspendLayout();
            this.tabActionBackup.SuspendLayout();
            this.tabActionLogMessage.SuspendLayout();
            this.tabActionSQL.SuspendLayout();
            this.tabActionPowerShell.SuspendLayout();
            this.tabActionJavaScript.SuspendLayout();
            this.gpActionJavaScriptLogging.SuspendLayout();
            this.tabActionNodeJs.SuspendLayout();
            this.tabActionWebHooks.SuspendLayout();
            this.grActionWebhookPostData.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.tabActionMqttServer.SuspendLayout();
            this.gpActionMqttServerRequireSignOn.SuspendLayout();
            this.tabActionMqttClient.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.tabActionGoto.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.tabActionExit.SuspendLayout();
            this.tabActionFTP.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.tabActionMicrosoftTeams.SuspendLayout();
            this.grActionMsTeamsMethodAdvanced.SuspendLayout();
            this.grActionMsTeamsMethodBasic.SuspendLayout();
            this.groupBox18.SuspendLayout();
            this.groupBox17.SuspendLayout();
            this.groupBox16.SuspendLayout();
            this.tabActionOfficeAsService.SuspendLayout();
            this.groupBox19.SuspendLayout();
            this.groupBox21.SuspendLayout();
            this.groupBox20.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.tabActionOCR.SuspendLayout();
            this.grActionOcrOutput.SuspendLayout();
            this.groupBox28.SuspendLayout();
            this.grActionOcrOptions.SuspendLayout();
            this.grActionOcrSource.SuspendLayout();
            this.tabActionFileToText.SuspendLayout();
            this.groupBox32.SuspendLayout();
            this.groupBox31.SuspendLayout();
            this.groupBox33.SuspendLayout();
            this.tabTriggers.SuspendLayout();
            this.gpTriggerDetails.SuspendLayout();
            this.gpTriggerStartTime.SuspendLayout();
            this.gpTriggerExpiresOn.SuspendLayout();
            this.tabTriggerDetails.SuspendLayout();
            this.tabDaily.SuspendLayout();
            this.tabWeekly.SuspendLayout();
            this.tabMonthly.SuspendLayout();
            this.gpTriggerMonthlyOn.SuspendLayout();
            this.gpTriggerMonthlyDays.SuspendLayout();
            this.tabOnEvent.SuspendLayout();
            this.tabServiceTimer.SuspendLayout();
            this.gpTriggerServiceTimerMonth.SuspendLayout();
            this.gpTriggerServiceTimerDaily.SuspendLayout();
            this.gpTriggerServiceTimerMonthDays.SuspendLayout();
            this.gpTriggerServiceTimerWeekdays.SuspendLayout();
            this.gpTriggerServiceTimerInterval.SuspendLayout();
            this.gpTriggerServiceTimerIntervalTimeRange.SuspendLayout();
            this.tabMessageQueue.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.tabFileSystemChange.SuspendLayout();
            this.groupBox30.SuspendLayout();
            this.groupBox29.SuspendLayout();
            this.tabSecurity.SuspendLayout();
            this.groupBox34.SuspendLayout();
            this.gpAllowQueryExecute.SuspendLayout();
            this.gpRunWinTaskAs.SuspendLayout();
            this.grUseThisAccount.SuspendLayout();
            this.gpSecurity.SuspendLayout();
            this.gpRunAs.SuspendLayout();
            this.tabDevelopers.SuspendLayout();
            this.gpSecurityWebhooks.SuspendLayout();
            this.groupBox24.SuspendLayout();
            this.groupBox23.SuspendLayout();
            this.groupBox22.SuspendLayout();
            this.grWebhookGET.SuspendLayout();
            this.tabHistory.SuspendLayout();
            this.gpHistory.SuspendLayout();
            this.grHistoryClearOptions.SuspendLayout();
            this.gpOnError.SuspendLayout();
            this.SuspendLayout();
            //
            // btApply
            //
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApply.Location = new System.Drawing.Point(567, 806);
            this.btApply.Name = "btApply";
            this.btApply.Size = new System.Drawing.Size(130, 33);
            this.btApply.TabIndex = 33;
            this.btApply.Text = "&Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            //
            // btHelp
            //
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(8, 806);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(107, 33);
            this.btHelp.TabIndex = 32;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            //
            // btSave
            //
            this.btSave.AccessibleDescription = "ButtonOK";
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(707, 806);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(122, 33);
            this.btSave.TabIndex = 31;
            this.btSave.Text = "&OK";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            //
            // btCancel
            //
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(857, 806);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(127, 33);
            this.btCancel.TabIndex = 30;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            //
            // tcMain
            //
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.Add(this.tabGeneral);
            this.tcMain.Controls.Add(this.tabActions);
            this.tcMain.Controls.Add(this.tabTriggers);
            this.tcMain.Controls.Add(this.tabSecurity);
            this.tcMain.Controls.Add(this.tabDevelopers);
            this.tcMain.Controls.Add(this.tabHistory);
            this.tcMain.Location = new System.Drawing.Point(1, 1);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.ShowToolTips = true;
            this.tcMain.Size = new System.Drawing.Size(983, 803);
            this.tcMain.TabIndex = 29;
            this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
            //
            // tabGeneral
            //
            this.tabGeneral.AccessibleDescription = "GeneralInformation";
            this.tabGeneral.Controls.Add(this.groupBox26);
            this.tabGeneral.Controls.Add(this.gpTaskParameters);
            this.tabGeneral.Controls.Add(this.gpVersion);
            this.tabGeneral.Controls.Add(this.gpTaskMain);
            this.tabGeneral.Location = new System.Drawing.Point(4, 25);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(975, 774);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            //
            // groupBox26
            //
            this.groupBox26.AccessibleDescription = "Options";
            this.groupBox26.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox26.Controls.Add(this.cbErrorsLogMessageCategory);
            this.groupBox26.Controls.Add(this.label29);
            this.groupBox26.Controls.Add(this.txRetryMax);
            this.groupBox26.Controls.Add(this.label189);
            this.groupBox26.Controls.Add(this.txIterationsMax);
            this.groupBox26.Controls.Add(this.label167);
            this.groupBox26.Location = new System.Drawing.Point(7, 593);
            this.groupBox26.MinimumSize = new System.Drawing.Size(0, 50);
            this.groupBox26.Name = "groupBox26";
            this.groupBox26.Size = new System.Drawing.Size(956, 81);
            this.groupBox26.TabIndex = 28;
            this.groupBox26.TabStop = false;
            this.groupBox26.Text = "Options";
            //
            // cbErrorsLogMessageCategory
            //
            this.cbErrorsLogMessageCategory.FormattingEnabled = true;
            this.cbErrorsLogMessageCategory.Items.AddRange(new object[] {
            "",
            "WARNING",
            "ERROR",
            "INFO",
            "DATA",
            "STATUS",
            "OTHER",
            "NONE"});
            this.cbErrorsLogMessageCategory.Location = new System.Drawing.Point(302, 43);
            this.cbErrorsLogMessageCategory.Name = "cbErrorsLogMessageCategory";
            this.cbErrorsLogMessageCategory.Size = new System.Drawing.Size(130, 24);
            this.cbErrorsLogMessageCategory.TabIndex = 151;
            //
            // label29
            //
            this.label29.AccessibleDescription = "IgnoreErrors";
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(299, 23);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(47, 17);
            this.label29.TabIndex = 150;
            this.label29.Text = "Errors";
            this.toolTip1.SetToolTip(this.label29, resources.GetString("label29.ToolTip"));
            //
            // txRetryMax
            //
            this.txRetryMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txRetryMax.Location = new System.Drawing.Point(176, 45);
            this.txRetryMax.Name = "txRetryMax";
            this.txRetryMax.Size = new System.Drawing.Size(73, 22);
            this.txRetryMax.TabIndex = 11;
            //
            // label189
            //
            this.label189.AccessibleDescription = "RetryCount";
            this.label189.AutoSize = true;
            this.label189.Location = new System.Drawing.Point(173, 23);
            this.label189.Name = "label189";
            this.label189.Size = new System.Drawing.Size(83, 17);
            this.label189.TabIndex = 10;
            this.label189.Text = "Retry Count";
            this.toolTip1.SetToolTip(this.label189, resources.GetString("label189.ToolTip"));
            //
            // txIterationsMax
            //
            this.txIterationsMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txIterationsMax.Location = new System.Drawing.Point(20, 45);
            this.txIterationsMax.Name = "txIterationsMax";
            this.txIterationsMax.Size = new System.Drawing.Size(75, 22);
            this.txIterationsMax.TabIndex = 9;
            //
            // label167
            //
            this.label167.AccessibleDescription = "IterationsMaximum";
            this.label167.AutoSize = true;
            this.label167.Location = new System.Drawing.Point(20, 23);
            this.label167.Name = "label167";
            this.label167.Size = new System.Drawing.Size(128, 17);
            this.label167.TabIndex = 8;
            this.label167.Text = "Maximum Iterations";
            this.toolTip1.SetToolTip(this.label167, resources.GetString("label167.ToolTip"));
            //
            // gpTaskParameters
            //
            this.gpTaskParameters.AccessibleDescription = "TaskParameters";
            this.gpTaskParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                       | System.Windows.Forms.AnchorStyles.Left)
                       | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTaskParameters.Controls.Add(this.btFolderDefaultLookup2);
            this.gpTaskParameters.Controls.Add(this.btFolderDefaultLookup);
            this.gpTaskParameters.Controls.Add(this.btParametersLookup);
            this.gpTaskParameters.Controls.Add(this.label17);
            this.gpTaskParameters.Controls.Add(this.txParameters);
            this.gpTaskParameters.Controls.Add(this.txFolderDefault);
            this.gpTaskParameters.Controls.Add(this.label3);
            this.gpTaskParameters.Location = new System.Drawing.Point(7, 289);
            this.gpTaskParameters.MinimumSize = new System.Drawing.Size(0, 137);
            this.gpTaskParameters.Name = "gpTaskParameters";
            this.gpTaskParameters.Size = new System.Drawing.Size(955, 298);
            this.gpTaskParameters.TabIndex = 27;
            this.gpTaskParameters.TabStop = false;
            this.gpTaskParameters.Text = "Task Parameters";
            //
            // btFolderDefaultLookup2
            //
            this.btFolderDefaultLookup2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFolderDefaultLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btFolderDefaultLookup2.Location = new System.Drawing.Point(809, 44);
            this.btFolderDefaultLookup2.Name = "btFolderDefaultLookup2";
            this.btFolderDefaultLookup2.Size = new System.Drawing.Size(37, 22);
            this.btFolderDefaultLookup2.TabIndex = 93;
            this.btFolderDefaultLookup2.Text = "...";
            this.btFolderDefaultLookup2.UseVisualStyleBackColor = true;
            this.btFolderDefaultLookup2.Click += new System.EventHandler(this.btFolderDefaultLookup2_Click);
            //
            // btFolderDefaultLookup
            //
            this.btFolderDefaultLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFolderDefaultLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btFolderDefaultLookup.Location = new System.Drawing.Point(851, 44);
            this.btFolderDefaultLookup.Name = "btFolderDefaultLookup";
            this.btFolderDefaultLookup.Size = new System.Drawing.Size(37, 22);
            this.btFolderDefaultLookup.TabIndex = 92;
            this.btFolderDefaultLookup.Text = "...";
            this.btFolderDefaultLookup.UseVisualStyleBackColor = true;
            this.btFolderDefaultLookup.Click += new System.EventHandler(this.btFolderDefaultLookup_Click);
            //
            // btParametersLookup
            //
            this.btParametersLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btParametersLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btParametersLookup.Location = new System.Drawing.Point(899, 98);
            this.btParametersLookup.Name = "btParametersLookup";
            this.btParametersLookup.Size = new System.Drawing.Size(37, 27);
            this.btParametersLookup.TabIndex = 91;
            this.btParametersLookup.Text = "...";
            this.btParametersLookup.UseVisualStyleBackColor = true;
            this.btParametersLookup.Click += new System.EventHandler(this.btParametersLookup_Click);
            //
            // label17
            //
            this.label17.AccessibleDescription = "DataParameters";
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(20, 78);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(81, 17);
            this.label17.TabIndex = 90;
            this.label17.Text = "Parameters";
            this.toolTip1.SetToolTip(this.label17, resources.GetString("label17.ToolTip"));
            //
            // txParameters
            //
            this.txParameters.AcceptsReturn = true;
            this.txParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txParameters.Location = new System.Drawing.Point(23, 98);
            this.txParameters.Multiline = true;
            this.txParameters.Name = "txParameters";
            this.txParameters.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txParameters.Size = new System.Drawing.Size(865, 172);
            this.txParameters.TabIndex = 89;
            this.txParameters.TextChanged += new System.EventHandler(this.txParameters_TextChanged);
            //
            // txFolderDefault
            //
            this.txFolderDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txFolderDefault.Location = new System.Drawing.Point(20, 45);
            this.txFolderDefault.Name = "txFolderDefault";
            this.txFolderDefault.Size = new System.Drawing.Size(768, 22);
            this.txFolderDefault.TabIndex = 9;
            this.txFolderDefault.TextChanged += new System.EventHandler(this.txFolderDefault_TextChanged);
            //
            // label3
            //
            this.label3.AccessibleDescription = "FolderDefaultLocation";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(155, 17);
            this.label3.TabIndex = 8;
            this.label3.Text = "Default Folder Location";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            //
            // gpVersion
            //
            this.gpVersion.AccessibleDescription = "Version";
            this.gpVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpVersion.Controls.Add(this.lbOwner);
            this.gpVersion.Controls.Add(this.lbModifiedBy);
            this.gpVersion.Controls.Add(this.txVersionMajor);
            this.gpVersion.Controls.Add(this.txVersionMinor);
            this.gpVersion.Controls.Add(this.txVersionRev);
            this.gpVersion.Controls.Add(this.lbVersion);
            this.gpVersion.Controls.Add(this.label4);
            this.gpVersion.Controls.Add(this.label5);
            this.gpVersion.Controls.Add(this.label6);
            this.gpVersion.Location = new System.Drawing.Point(7, 680);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Size = new System.Drawing.Size(955, 62);
            this.gpVersion.TabIndex = 25;
            this.gpVersion.TabStop = false;
            this.gpVersion.Text = "Version";
            //
            // lbOwner
            //
            this.lbOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbOwner.AutoSize = true;
            this.lbOwner.ForeColor = System.Drawing.Color.Navy;
            this.lbOwner.Location = new System.Drawing.Point(725, 18);
            this.lbOwner.Name = "lbOwner";
            this.lbOwner.Size = new System.Drawing.Size(26, 17);
            this.lbOwner.TabIndex = 21;
            this.lbOwner.Text = "xxx";
            this.toolTip1.SetToolTip(this.lbOwner, resources.GetString("lbOwner.ToolTip"));
            //
            // lbModifiedBy
            //
            this.lbModifiedBy.AutoSize = true;
            this.lbModifiedBy.ForeColor = System.Drawing.Color.Navy;
            this.lbModifiedBy.Location = new System.Drawing.Point(355, 14);
            this.lbModifiedBy.Name = "lbModifiedBy";
            this.lbModifiedBy.Size = new System.Drawing.Size(26, 17);
            this.lbModifiedBy.TabIndex = 20;
            this.lbModifiedBy.Text = "xxx";
            //
            // txVersionMajor
            //
            this.txVersionMajor.Location = new System.Drawing.Point(90, 34);
            this.txVersionMajor.MaxLength = 4;
            this.txVersionMajor.Name = "txVersionMajor";
            this.txVersionMajor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMajor.TabIndex = 11;
            this.txVersionMajor.TextChanged += new System.EventHandler(this.txVersionMajor_TextChanged);
            //
            // txVersionMinor
            //
            this.txVersionMinor.Location = new System.Drawing.Point(176, 34);
            this.txVersionMinor.MaxLength = 4;
            this.txVersionMinor.Name = "txVersionMinor";
            this.txVersionMinor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMinor.TabIndex = 12;
            //
            // txVersionRev
            //
            this.txVersionRev.Location = new System.Drawing.Point(260, 34);
            this.txVersionRev.MaxLength = 4;
            this.txVersionRev.Name = "txVersionRev";
            this.txVersionRev.Size = new System.Drawing.Size(56, 22);
            this.txVersionRev.TabIndex = 14;
            //
            // lbVersion
            //
            this.lbVersion.AutoSize = true;
            this.lbVersion.ForeColor = System.Drawing.Color.Navy;
            this.lbVersion.Location = new System.Drawing.Point(355, 39);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new System.Drawing.Size(26, 17);
            this.lbVersion.TabIndex = 17;
            this.lbVersion.Text = "xxx";
            //
            // label4
            //
            this.label4.AccessibleDescription = "VersionRevision";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(255, 14);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 17);
            this.label4.TabIndex = 16;
            this.label4.Text = "Revision";
            //
            // label5
            //
            this.label5.AccessibleDescription = "VersionMinor";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(175, 14);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 17);
            this.label5.TabIndex = 15;
            this.label5.Text = "Minor";
            //
            // label6
            //
            this.label6.AccessibleDescription = "VersionMajor";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(90, 14);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 17);
            this.label6.TabIndex = 13;
            this.label6.Text = "Major";
            //
            // gpTaskMain
            //
            this.gpTaskMain.AccessibleDescription = "DetailsInformation";
            this.gpTaskMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTaskMain.Controls.Add(this.label190);
            this.gpTaskMain.Controls.Add(this.txRestrictServices);
            this.gpTaskMain.Controls.Add(this.label11);
            this.gpTaskMain.Controls.Add(this.cbLocation);
            this.gpTaskMain.Controls.Add(this.ckEnabled);
            this.gpTaskMain.Controls.Add(this.cbGroup);
            this.gpTaskMain.Controls.Add(this.lbGroup);
            this.gpTaskMain.Controls.Add(this.txAuthor);
            this.gpTaskMain.Controls.Add(this.label2);
            this.gpTaskMain.Controls.Add(this.txComments);
            this.gpTaskMain.Controls.Add(this.label1);
            this.gpTaskMain.Controls.Add(this.txDescription);
            this.gpTaskMain.Controls.Add(this.lbHeaderDescription);
            this.gpTaskMain.Controls.Add(this.txCode);
            this.gpTaskMain.Controls.Add(this.lbCode);
            this.gpTaskMain.Location = new System.Drawing.Point(7, 7);
            this.gpTaskMain.Name = "gpTaskMain";
            this.gpTaskMain.Size = new System.Drawing.Size(955, 276);
            this.gpTaskMain.TabIndex = 0;
            this.gpTaskMain.TabStop = false;
            this.gpTaskMain.Text = "Details";
            //
            // label190
            //
            this.label190.AccessibleDescription = "ServicesRestrict";
            this.label190.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label190.AutoSize = true;
            this.label190.Location = new System.Drawing.Point(769, 24);
            this.label190.Name = "label190";
            this.label190.Size = new System.Drawing.Size(114, 17);
            this.label190.TabIndex = 32;
            this.label190.Text = "Restrict Services";
            this.toolTip1.SetToolTip(this.label190, resources.GetString("label190.ToolTip"));
            //
            // txRestrictServices
            //
            this.txRestrictServices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txRestrictServices.Location = new System.Drawing.Point(772, 44);
            this.txRestrictServices.MaxLength = 40;
            this.txRestrictServices.Name = "txRestrictServices";
            this.txRestrictServices.Size = new System.Drawing.Size(164, 22);
            this.txRestrictServices.TabIndex = 31;
            //
            // label11
            //
            this.label11.AccessibleDescription = "Location";
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(509, 24);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(62, 17);
            this.label11.TabIndex = 30;
            this.label11.Text = "Location";
            this.toolTip1.SetToolTip(this.label11, resources.GetString("label11.ToolTip"));
            //
            // cbLocation
            //
            this.cbLocation.AccessibleDescription = "";
            this.cbLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLocation.FormattingEnabled = true;
            this.cbLocation.Location = new System.Drawing.Point(512, 44);
            this.cbLocation.MaxLength = 200;
            this.cbLocation.Name = "cbLocation";
            this.cbLocation.Size = new System.Drawing.Size(239, 24);
            this.cbLocation.TabIndex = 29;
            this.cbLocation.SelectedIndexChanged += new System.EventHandler(this.cbLocation_SelectedIndexChanged);
            //
            // ckEnabled
            //
            this.ckEnabled.AccessibleDescription = "Enabled";
            this.ckEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckEnabled.AutoSize = true;
            this.ckEnabled.Checked = true;
            this.ckEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckEnabled.Location = new System.Drawing.Point(854, 0);
            this.ckEnabled.Name = "ckEnabled";
            this.ckEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckEnabled.TabIndex = 28;
            this.ckEnabled.Text = "Enabled";
            this.ckEnabled.UseVisualStyleBackColor = true;
            //
            // cbGroup
            //
            this.cbGroup.AccessibleDescription = "";
            this.cbGroup.FormattingEnabled = true;
            this.cbGroup.Location = new System.Drawing.Point(287, 45);
            this.cbGroup.MaxLength = 20;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Size = new System.Drawing.Size(202, 24);
            this.cbGroup.TabIndex = 27;
            this.cbGroup.SelectedIndexChanged += new System.EventHandler(this.cbGroup_SelectedIndexChanged);
            this.cbGroup.TextChanged += new System.EventHandler(this.cbGroup_TextChanged);
            //
            // lbGroup
            //
            this.lbGroup.AccessibleDescription = "Group";
            this.lbGroup.AutoSize = true;
            this.lbGroup.Location = new System.Drawing.Point(283, 25);
            this.lbGroup.Name = "lbGroup";
            this.lbGroup.Size = new System.Drawing.Size(48, 17);
            this.lbGroup.TabIndex = 26;
            this.lbGroup.Text = "Group";
            this.toolTip1.SetToolTip(this.lbGroup, "The Group is helpful to categorize Tasks");
            //
            // txAuthor
            //
            this.txAuthor.Location = new System.Drawing.Point(20, 238);
            this.txAuthor.Name = "txAuthor";
            this.txAuthor.Size = new System.Drawing.Size(346, 22);
            this.txAuthor.TabIndex = 7;
            this.txAuthor.TextChanged += new System.EventHandler(this.txAuthor_TextChanged);
            //
            // label2
            //
            this.label2.AccessibleDescription = "Author";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 217);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Author";
            //
            // txComments
            //
            this.txComments.AccessibleDescription = "Comments";
            this.txComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txComments.Location = new System.Drawing.Point(20, 155);
            this.txComments.Multiline = true;
            this.txComments.Name = "txComments";
            this.txComments.Size = new System.Drawing.Size(916, 56);
            this.txComments.TabIndex = 5;
            //
            // label1
            //
            this.label1.AccessibleDescription = "Comments";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 133);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Comments";
            //
            // txDescription
            //
            this.txDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txDescription.Location = new System.Drawing.Point(20, 105);
            this.txDescription.MaxLength = 100;
            this.txDescription.Name = "txDescription";
            this.txDescription.Size = new System.Drawing.Size(916, 22);
            this.txDescription.TabIndex = 3;
            //
            // lbHeaderDescription
            //
            this.lbHeaderDescription.AccessibleDescription = "Description";
            this.lbHeaderDescription.AutoSize = true;
            this.lbHeaderDescription.Location = new System.Drawing.Point(20, 83);
            this.lbHeaderDescription.Name = "lbHeaderDescription";
            this.lbHeaderDescription.Size = new System.Drawing.Size(79, 17);
            this.lbHeaderDescription.TabIndex = 2;
            this.lbHeaderDescription.Text = "Description";
            //
            // txCode
            //
            this.txCode.Location = new System.Drawing.Point(20, 46);
            this.txCode.MaxLength = 40;
            this.txCode.Name = "txCode";
            this.txCode.Size = new System.Drawing.Size(249, 22);
            this.txCode.TabIndex = 1;
            this.txCode.TextChanged += new System.EventHandler(this.txCode_TextChanged);
            //
            // lbCode
            //
            this.lbCode.AccessibleDescription = "Code";
            this.lbCode.AutoSize = true;
            this.lbCode.Location = new System.Drawing.Point(20, 25);
            this.lbCode.Name = "lbCode";
            this.lbCode.Size = new System.Drawing.Size(41, 17);
            this.lbCode.TabIndex = 0;
            this.lbCode.Text = "Code";
            this.toolTip1.SetToolTip(this.lbCode, "The Task Code and Group are combined to create a unique key that identifies the " +
                    "Task");
            //
            // tabActions
            //
            this.tabActions.AccessibleDescription = "SchedulerActions";
            this.tabActions.Controls.Add(this.lvActions);
            this.tabActions.Controls.Add(this.gpActionDetails);
            this.tabActions.Controls.Add(this.btActionMoveUp);
            this.tabActions.Controls.Add(this.btActionMoveDown);
            this.tabActions.Controls.Add(this.btActionCopy);
            this.tabActions.Controls.Add(this.btActionDelete);
            this.tabActions.Controls.Add(this.btActionNew);
            this.tabActions.Location = new System.Drawing.Point(4, 25);
            this.tabActions.Name = "tabActions";
            this.tabActions.Size = new System.Drawing.Size(975, 774);
            this.tabActions.TabIndex = 3;
            this.tabActions.Text = "Actions";
            this.tabActions.UseVisualStyleBackColor = true;
            this.tabActions.Click += new System.EventHandler(this.tabActions_Click);
            //
            // lvActions
            //
            this.lvActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvActions.HideSelection = false;
            this.lvActions.Location = new System.Drawing.Point(3, 3);
            this.lvActions.Name = "lvActions";
            this.lvActions.Size = new System.Drawing.Size(927, 190);
            this.lvActions.TabIndex = 41;
            this.lvActions.UseCompatibleStateImageBehavior = false;
            this.lvActions.View = System.Windows.Forms.View.Details;
            this.lvActions.SelectedIndexChanged += new System.EventHandler(this.lvActions_SelectedIndexChanged);
            this.lvActions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvActions_KeyUp);
            //
            // gpActionDetails
            //
            this.gpActionDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpActionDetails.Controls.Add(this.ckActionRetry);
            this.gpActionDetails.Controls.Add(this.txActionDescription);
            this.gpActionDetails.Controls.Add(this.btActionOnErrorLookup);
            this.gpActionDetails.Controls.Add(this.txActionOnError);
            this.gpActionDetails.Controls.Add(this.label165);
            this.gpActionDetails.Controls.Add(this.btActionType);
            this.gpActionDetails.Controls.Add(this.ckActionIgnoreErrors);
            this.gpActionDetails.Controls.Add(this.btActionConditional);
            this.gpActionDetails.Controls.Add(this.txActionConditional);
            this.gpActionDetails.Controls.Add(this.label12);
            this.gpActionDetails.Controls.Add(this.tabActionDetails);
            this.gpActionDetails.Controls.Add(this.ckActionEnabled);
            this.gpActionDetails.Controls.Add(this.txActionCode);
            this.gpActionDetails.Controls.Add(this.lbActionType);
            this.gpActionDetails.Controls.Add(this.lbActionDescription);
            this.gpActionDetails.Controls.Add(this.lbActionCode);
            this.gpActionDetails.Enabled = false;
            this.gpActionDetails.Location = new System.Drawing.Point(3, 199);
            this.gpActionDetails.Name = "gpActionDetails";
            this.gpActionDetails.Size = new System.Drawing.Size(967, 570);
            this.gpActionDetails.TabIndex = 44;
            this.gpActionDetails.TabStop = false;
            //
            // ckActionRetry
            //
            this.ckActionRetry.AccessibleDescription = "Retry";
            this.ckActionRetry.AutoSize = true;
            this.ckActionRetry.Checked = true;
            this.ckActionRetry.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckActionRetry.Location = new System.Drawing.Point(269, 66);
            this.ckActionRetry.Name = "ckActionRetry";
            this.ckActionRetry.Size = new System.Drawing.Size(64, 21);
            this.ckActionRetry.TabIndex = 68;
            this.ckActionRetry.Text = "Retry";
            this.toolTip1.SetToolTip(this.ckActionRetry, resources.GetString("ckActionRetry.ToolTip"));
            this.ckActionRetry.UseVisualStyleBackColor = true;
            this.ckActionRetry.CheckedChanged += new System.EventHandler(this.ckActionRetry_CheckedChanged);
            //
            // txActionDescription
            //
            this.txActionDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txActionDescription.Location = new System.Drawing.Point(509, 33);
            this.txActionDescription.Name = "txActionDescription";
            this.txActionDescription.Size = new System.Drawing.Size(451, 24);
            this.txActionDescription.TabIndex = 11;
            this.txActionDescription.TextChanged += new System.EventHandler(this.txActionDescription_TextChanged);
            //
            // btActionOnErrorLookup
            //
            this.btActionOnErrorLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionOnErrorLookup.Location = new System.Drawing.Point(239, 65);
            this.btActionOnErrorLookup.Name = "btActionOnErrorLookup";
            this.btActionOnErrorLookup.Size = new System.Drawing.Size(24, 22);
            this.btActionOnErrorLookup.TabIndex = 67;
            this.btActionOnErrorLookup.Text = "...";
            this.btActionOnErrorLookup.UseVisualStyleBackColor = true;
            this.btActionOnErrorLookup.Click += new System.EventHandler(this.btActionOnErrorLookup_Click);
            //
            // txActionOnError
            //
            this.txActionOnError.AccessibleDescription = "";
            this.txActionOnError.Location = new System.Drawing.Point(105, 65);
            this.txActionOnError.Name = "txActionOnError";
            this.txActionOnError.Size = new System.Drawing.Size(128, 22);
            this.txActionOnError.TabIndex = 66;
            this.txActionOnError.TextChanged += new System.EventHandler(this.txActionOnError_TextChanged);
            //
            // label165
            //
            this.label165.AccessibleDescription = "ErrorOn";
            this.label165.Location = new System.Drawing.Point(4, 67);
            this.label165.Name = "label165";
            this.label165.Size = new System.Drawing.Size(95, 17);
            this.label165.TabIndex = 65;
            this.label165.Text = "On Error";
            this.label165.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.label165, resources.GetString("label165.ToolTip"));
            //
            // btActionType
            //
            this.btActionType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionType.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btActionType.ImageList = this.imageListMain;
            this.btActionType.Location = new System.Drawing.Point(7, 33);
            this.btActionType.Name = "btActionType";
            this.btActionType.Size = new System.Drawing.Size(256, 28);
            this.btActionType.TabIndex = 64;
            this.btActionType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btActionType.UseVisualStyleBackColor = true;
        }
    }
}
