namespace galrarix.Windows
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Data;
    using System.DirectoryServices.AccountManagement;
    using System.Text.RegularExpressions;

    using galrarix.Gateway;
    using galrarix.Types;

    public partial class FormDesigner : Form
    {
        /// <summary>
        /// Creates all controls and suspends their layout; InitializeComponentPart2 to Part7
        /// continue setup afterwards.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));

            this.tcMain = new System.Windows.Forms.TabControl();

            // ==========
            // tabForm
            // ==========
            this.tabForm = new System.Windows.Forms.TabPage();
            this.gpVersion = new System.Windows.Forms.GroupBox();
            this.lbModifiedBy = new System.Windows.Forms.Label();
            this.btFormHistory = new System.Windows.Forms.Button();
            this.txVersionMajor = new System.Windows.Forms.TextBox();
            this.txVersionMinor = new System.Windows.Forms.TextBox();
            this.txVersionRev = new System.Windows.Forms.TextBox();
            this.lbVersion = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.gpHeaderDetails = new System.Windows.Forms.GroupBox();
            this.label42 = new System.Windows.Forms.Label();
            this.spFormDependencyOrder = new System.Windows.Forms.NumericUpDown();
            this.ckFormNavigationButtonsShow = new System.Windows.Forms.CheckBox();
            this.btFormCommentsLookup = new System.Windows.Forms.Button();
            this.btFormDescriptionLookup = new System.Windows.Forms.Button();
            this.btFormTitleLookup = new System.Windows.Forms.Button();
            this.lbAccessDenied = new System.Windows.Forms.Label();
            this.btFormIdEdit = new System.Windows.Forms.Button();
            this.txFormId = new System.Windows.Forms.TextBox();
            this.lbFormId = new System.Windows.Forms.Label();
            this.lbFormReference2 = new System.Windows.Forms.Label();
            this.txFormReference2 = new System.Windows.Forms.TextBox();
            this.txFormReference = new System.Windows.Forms.TextBox();
            this.lbFormReference = new System.Windows.Forms.Label();
            this.ckEnabled = new System.Windows.Forms.CheckBox();
            this.cbFormCategory = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.cbFormGroup = new System.Windows.Forms.ComboBox();
            this.lbGroup = new System.Windows.Forms.Label();
            this.txFormTitle = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txFormAuthor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txFormComments = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txFormDescription = new System.Windows.Forms.TextBox();
            this.lbFormDescription = new System.Windows.Forms.Label();
            this.txFormCode = new System.Windows.Forms.TextBox();
            this.lbFormCode = new System.Windows.Forms.Label();

            // ==========
            // tabFields
            // ==========
            this.tabFields = new System.Windows.Forms.TabPage();
            this.btSideJoinAdd = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btSideMoveUp = new System.Windows.Forms.Button();
            this.btSideMoveDown = new System.Windows.Forms.Button();
            this.btSideCopy = new System.Windows.Forms.Button();
            this.btSideRefresh = new System.Windows.Forms.Button();
            this.btSideDelete = new System.Windows.Forms.Button();
            this.btSideNew = new System.Windows.Forms.Button();
            this.gpFieldDetails = new System.Windows.Forms.GroupBox();
            this.btFieldCommentsButton = new System.Windows.Forms.Button();
            this.btFieldDescriptionLookup = new System.Windows.Forms.Button();
            this.gpFieldJoin = new System.Windows.Forms.GroupBox();
            this.ckFieldLookupUseJoin = new System.Windows.Forms.CheckBox();
            this.cbFieldJoinSqlType = new System.Windows.Forms.ComboBox();
            this.label41 = new System.Windows.Forms.Label();
            this.ckFieldLookupWritebackValidation = new System.Windows.Forms.CheckBox();
            this.lbFieldJoinTableError = new System.Windows.Forms.Label();
            this.lbFieldJoinTableInfo = new System.Windows.Forms.Label();
            this.btFieldJoinTableSelect = new System.Windows.Forms.Button();
            this.gpFieldJoinAdditional = new System.Windows.Forms.GroupBox();
            this.cbFieldJoinTo7 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinOp7 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinFrom7 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinOp6 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinTo6 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinFrom6 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinOp5 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinTo5 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinFrom5 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinOp4 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinOp3 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinOp2 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinTo4 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinFrom4 = new System.Windows.Forms.ComboBox();
            this.label30 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.cbFieldJoinTo2 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinFrom3 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinFrom2 = new System.Windows.Forms.ComboBox();
            this.cbFieldJoinTo3 = new System.Windows.Forms.ComboBox();
            this.cbFieldFlagged = new System.Windows.Forms.ComboBox();
            this.lbFieldCheckFlagged = new System.Windows.Forms.Label();
            this.cbFieldIncomplete = new System.Windows.Forms.ComboBox();
            this.lbFieldIncomplete = new System.Windows.Forms.Label();
            this.ckFieldIsUnique = new System.Windows.Forms.CheckBox();
            this.txFieldIdEdit = new System.Windows.Forms.Button();
            this.txFieldId = new System.Windows.Forms.TextBox();
            this.lbFieldID = new System.Windows.Forms.Label();
            this.cbFieldLookupMode = new System.Windows.Forms.ComboBox();
            this.lbFieldLookupMode = new System.Windows.Forms.Label();
            this.txFieldReference2 = new System.Windows.Forms.TextBox();
            this.lbFieldReference2 = new System.Windows.Forms.Label();
            this.lbFieldComponent = new System.Windows.Forms.Label();
            this.cbFieldComponent = new System.Windows.Forms.ComboBox();
            this.ckFieldIsNullable = new System.Windows.Forms.CheckBox();
            this.btFieldAdvanced = new System.Windows.Forms.Button();
            this.cbFieldErrorMessage = new System.Windows.Forms.ComboBox();
            this.lbFieldErrorMessage = new System.Windows.Forms.Label();
            this.cbFieldValidation = new System.Windows.Forms.ComboBox();
            this.lbFieldValidation = new System.Windows.Forms.Label();
            this.lbFieldReference = new System.Windows.Forms.Label();
            this.cbFieldDefaultValue = new System.Windows.Forms.ComboBox();
            this.txFieldReference = new System.Windows.Forms.TextBox();
            this.lbFieldDefaultValue = new System.Windows.Forms.Label();
            this.ckFieldMandatory = new System.Windows.Forms.CheckBox();
            this.cbFieldFormat = new System.Windows.Forms.ComboBox();
            this.lbFieldFormat = new System.Windows.Forms.Label();
            this.cbFieldPlaceholder = new System.Windows.Forms.ComboBox();
            this.lbFieldPlaceholder = new System.Windows.Forms.Label();
            this.txFieldMaxLength = new System.Windows.Forms.TextBox();
            this.lbFieldMaxLength = new System.Windows.Forms.Label();
            this.cbFieldDataType = new System.Windows.Forms.ComboBox();
            this.lbFieldDataType = new System.Windows.Forms.Label();
            this.txFieldComments = new System.Windows.Forms.TextBox();
            this.lbFieldComments = new System.Windows.Forms.Label();
            this.ckFieldEnabled = new System.Windows.Forms.CheckBox();
            this.lbFieldICollection = new System.Windows.Forms.Label();
            this.cbFieldCollection = new System.Windows.Forms.ComboBox();
            this.txFieldDescription = new System.Windows.Forms.TextBox();
            this.txFieldCaption = new System.Windows.Forms.TextBox();
            this.lbFieldCaption = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.txFieldCodeUser = new System.Windows.Forms.TextBox();
            this.lbFieldCodeUser = new System.Windows.Forms.Label();
            this.lvFields = new System.Windows.Forms.ListView();

            // ==========
            // tabStyle
            // ==========
            this.tabStyle = new System.Windows.Forms.TabPage();
            this.gpFormJavaScript = new System.Windows.Forms.GroupBox();
            this.btJsFormSubmit = new System.Windows.Forms.Button();
            this.btJsFormLibrary = new System.Windows.Forms.Button();
            this.btJsFormValidate = new System.Windows.Forms.Button();
            this.btJsFormSetup = new System.Windows.Forms.Button();
            this.gpFormImage = new System.Windows.Forms.GroupBox();
            this.btStylingImageLink2 = new System.Windows.Forms.Button();
            this.btStylingImageLink1 = new System.Windows.Forms.Button();
            this.lbStylingImageName2 = new System.Windows.Forms.Label();
            this.lbStylingImageName1 = new System.Windows.Forms.Label();
            this.pcStylingImage2 = new System.Windows.Forms.PictureBox();
            this.btStylingImageClear2 = new System.Windows.Forms.Button();
            this.btStylingImageLoad2 = new System.Windows.Forms.Button();
            this.pcStylingImage1 = new System.Windows.Forms.PictureBox();
            this.btStylingImageClear1 = new System.Windows.Forms.Button();
            this.btStylingImageLoad1 = new System.Windows.Forms.Button();
            this.spFormDefaultHeight = new System.Windows.Forms.NumericUpDown();
            this.ckFormDefaultHeight = new System.Windows.Forms.CheckBox();
            this.cbFormBorders = new System.Windows.Forms.ComboBox();
            this.label40 = new System.Windows.Forms.Label();
            this.gpFormTitleSection = new System.Windows.Forms.GroupBox();
            this.spFormDescFontSize = new System.Windows.Forms.NumericUpDown();
            this.ckFormDescFontSize = new System.Windows.Forms.CheckBox();
            this.spFormTitleFontSize = new System.Windows.Forms.NumericUpDown();
            this.ckFormTitleFontSize = new System.Windows.Forms.CheckBox();
            this.cbFormTitleAlign = new System.Windows.Forms.ComboBox();
            this.lbFormTitleAlignment = new System.Windows.Forms.Label();
            this.ckFormShowDescription = new System.Windows.Forms.CheckBox();
            this.ckFormShowTitle = new System.Windows.Forms.CheckBox();
            this.spFormFontSizeDefault = new System.Windows.Forms.NumericUpDown();
            this.ckFormFontSizeDefault = new System.Windows.Forms.CheckBox();
            this.btFormFooterLookup = new System.Windows.Forms.Button();
            this.btFormHeaderLookup = new System.Windows.Forms.Button();
            this.txFormUrlParameters = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.btFormInheritPublishedReportStyling = new System.Windows.Forms.Button();
            this.txFormInheritPublishedReportStyling = new System.Windows.Forms.TextBox();
            this.lbFormInheritPublisher = new System.Windows.Forms.Label();
            this.lbFormFooter = new System.Windows.Forms.Label();
            this.txFormFooter = new System.Windows.Forms.TextBox();
            this.lbFormHeader = new System.Windows.Forms.Label();
            this.txFormHeader = new System.Windows.Forms.TextBox();
            this.lbFormAlignment = new System.Windows.Forms.Label();
            this.cbFormAlignment = new System.Windows.Forms.ComboBox();
            this.ckFormThemeEdit = new System.Windows.Forms.CheckBox();
            this.gpFormSubmit = new System.Windows.Forms.GroupBox();
            this.btFormRedirectURLLookup = new System.Windows.Forms.Button();
            this.btFormSubmitMessageLookup = new System.Windows.Forms.Button();
            this.txFormRedirectURL = new System.Windows.Forms.TextBox();
            this.lbFormRedirectURL = new System.Windows.Forms.Label();
            this.txFormSubmitCaption = new System.Windows.Forms.TextBox();
            this.txFormSubmitMessage = new System.Windows.Forms.TextBox();
            this.lbFormSubmitMessage = new System.Windows.Forms.Label();
            this.lbFormSubmitCaption = new System.Windows.Forms.Label();
            this.cbFormMandatoryStyle = new System.Windows.Forms.ComboBox();
            this.gpFormLink = new System.Windows.Forms.GroupBox();
            this.txFormLinkCaption = new System.Windows.Forms.TextBox();
            this.txFormLinkUrl = new System.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.lbFormLinkUrl = new System.Windows.Forms.Label();
            this.lbFormLinkCaption = new System.Windows.Forms.Label();
            this.lbFormMandatoryStyle = new System.Windows.Forms.Label();
            this.btFormThemeEdit = new System.Windows.Forms.Button();

            // ==========
            // tabSchedule
            // ==========
            this.tabSchedule = new System.Windows.Forms.TabPage();
            this.gpFormScheduleLimitModeNone = new System.Windows.Forms.GroupBox();
            this.ckFormSchedulerAllowOnlyOneRecord = new System.Windows.Forms.CheckBox();
            this.gpFormScheduleDateRange = new System.Windows.Forms.GroupBox();
            this.ckFormSecurityExpiresOn = new System.Windows.Forms.CheckBox();
            this.dtFormSecurityExpiresOn = new System.Windows.Forms.DateTimePicker();
            this.dtFormSecurityStartsOn = new System.Windows.Forms.DateTimePicker();
            this.ckFormSecurityStartsOn = new System.Windows.Forms.CheckBox();
            this.gpFormScheduleMode = new System.Windows.Forms.GroupBox();
            this.opFormScheduleModeCustom = new System.Windows.Forms.RadioButton();
            this.opFormScheduleModeScheduled = new System.Windows.Forms.RadioButton();
            this.opFormScheduleModeNone = new System.Windows.Forms.RadioButton();
            this.gpFormScheduleDateLablesList = new System.Windows.Forms.GroupBox();
            this.txFormScheduleDateLablesList = new System.Windows.Forms.TextBox();
            this.btFormScheduleDateLablesRemove = new System.Windows.Forms.Button();
            this.btFormScheduleDateLablesAdd = new System.Windows.Forms.Button();
            this.dtFormScheduleDateLablesPick = new System.Windows.Forms.DateTimePicker();
            this.gpFormScheduleCustomDates = new System.Windows.Forms.GroupBox();
            this.btFormScheduleCustomDatesRemove = new System.Windows.Forms.Button();
            this.btFormScheduleCustomDatesAdd = new System.Windows.Forms.Button();
            this.lvFormScheduleCustomDatesList = new System.Windows.Forms.ListView();
            this.clDate = new System.Windows.Forms.ColumnHeader();
            this.dtFormScheduleCustomDatesPick = new System.Windows.Forms.DateTimePicker();
            this.gpFormScheduleScheduledDates = new System.Windows.Forms.GroupBox();
            this.gpFormScheduleMonth = new System.Windows.Forms.GroupBox();
            this.ckFormScheduleMonth12 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth11 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth10 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth9 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth8 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth7 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth6 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth5 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth4 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth3 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth2 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleMonth1 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleEveryday = new System.Windows.Forms.CheckBox();
            this.gpFormScheduleMonthDays = new System.Windows.Forms.GroupBox();
            this.ckFormScheduleDayLast = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay31 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay30 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay29 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay28 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay27 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay26 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay25 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay24 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay23 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay22 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay21 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay20 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay19 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay18 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay17 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay16 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay15 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay14 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay13 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay12 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay11 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay10 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay9 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay8 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay7 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay6 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay5 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay4 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay3 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay2 = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDay1 = new System.Windows.Forms.CheckBox();
            this.gpFormScheduleWeekdays = new System.Windows.Forms.GroupBox();
            this.ckFormScheduleOnLast = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDaySun = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleOnFourth = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDaySat = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleOnThird = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDayMon = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleOnSecond = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleOnFirst = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDayFri = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDayTue = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDayThu = new System.Windows.Forms.CheckBox();
            this.ckFormScheduleDayWed = new System.Windows.Forms.CheckBox();
            this.gpFormScheduleLimit = new System.Windows.Forms.GroupBox();
            this.spFormScheduleLimitRecordsPerDay = new System.Windows.Forms.NumericUpDown();
            this.ckFormScheduleLimitRecordsPerDay = new System.Windows.Forms.CheckBox();

            // ==========
            // tabWorkflow
            // ==========
            this.tabWorkflow = new System.Windows.Forms.TabPage();
            this.ckFormWorkflowEnable = new System.Windows.Forms.CheckBox();
            this.ckFormSubmissionPendingEnabled = new System.Windows.Forms.CheckBox();
            this.ckFormSubmissionFinalizationEnabled = new System.Windows.Forms.CheckBox();
            this.gpFormWorkflowShowAttr = new System.Windows.Forms.GroupBox();
            this.ckFormWorkflowShowAttrRef2 = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowShowAttrRef1 = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowShowAttrStatus = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowShowAttrComments = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowShowAttrColour = new System.Windows.Forms.CheckBox();
            this.gpFormWorkflowWorkingRange = new System.Windows.Forms.GroupBox();
            this.label33 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.spFormWorkflowRangeTo = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowRangeFrom = new System.Windows.Forms.NumericUpDown();
            this.gpFormSubmissionPending = new System.Windows.Forms.GroupBox();
            this.spFormWorkflowPendingExpired = new System.Windows.Forms.NumericUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.spFormWorkflowPendingLate = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowPendingOverdue = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowPendingDue = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowPendingSoon = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.gpFormWorkflowOptions = new System.Windows.Forms.GroupBox();
            this.gpFormWorkflowDelete = new System.Windows.Forms.GroupBox();
            this.btFormWorkflowAllowDeleteTasks = new System.Windows.Forms.Button();
            this.txFormWorkflowAllowDeleteTasks = new System.Windows.Forms.TextBox();
            this.label50 = new System.Windows.Forms.Label();
            this.ckFormSecurityAllowDelete = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowAllowAdjustments = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowAllowIncomplete = new System.Windows.Forms.CheckBox();
            this.gpFormWorkflowCreateEdit = new System.Windows.Forms.GroupBox();
            this.ckFormWorkflowPreventFutureDates = new System.Windows.Forms.CheckBox();
            this.ckFormWorkflowAllowCreate = new System.Windows.Forms.CheckBox();
            this.btFormWorkflowAllowCreateTasks = new System.Windows.Forms.Button();
            this.txFormWorkflowAllowCreateTasks = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label46 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowApproval3CustomLabelShow = new System.Windows.Forms.CheckBox();
            this.txFormWorkflowAllowApproval3CustomLabel = new System.Windows.Forms.TextBox();
            this.txFormWorkflowAllowApproval3Tasks = new System.Windows.Forms.TextBox();
            this.btFormWorkflowAllowApproval3Tasks = new System.Windows.Forms.Button();
            this.label26 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowApprova3 = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label45 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowApproval2CustomLabelShow = new System.Windows.Forms.CheckBox();
            this.txFormWorkflowAllowApproval2CustomLabel = new System.Windows.Forms.TextBox();
            this.txFormWorkflowAllowApproval2Tasks = new System.Windows.Forms.TextBox();
            this.btFormWorkflowAllowApproval2Tasks = new System.Windows.Forms.Button();
            this.label25 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowApprova2 = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label44 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowApproval1CustomLabelShow = new System.Windows.Forms.CheckBox();
            this.txFormWorkflowAllowApproval1CustomLabel = new System.Windows.Forms.TextBox();
            this.txFormWorkflowAllowApproval1Tasks = new System.Windows.Forms.TextBox();
            this.btFormWorkflowAllowApproval1Tasks = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowApprova1 = new System.Windows.Forms.CheckBox();
            this.gpFormWorkflowAllowReview = new System.Windows.Forms.GroupBox();
            this.label43 = new System.Windows.Forms.Label();
            this.txFormWorkflowAllowReviewTasks = new System.Windows.Forms.TextBox();
            this.ckFormWorkflowAllowReviewCustomLabelShow = new System.Windows.Forms.CheckBox();
            this.txFormWorkflowAllowReviewCustomLabel = new System.Windows.Forms.TextBox();
            this.btFormWorkflowAllowReviewTasks = new System.Windows.Forms.Button();
            this.label23 = new System.Windows.Forms.Label();
            this.ckFormWorkflowAllowReview = new System.Windows.Forms.CheckBox();
            this.gpFormSubmissionFinalization = new System.Windows.Forms.GroupBox();
            this.spFormWorkflowFinalExpired = new System.Windows.Forms.NumericUpDown();
            this.label21 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txFormWorkflowFinalStatusList = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.spFormWorkflowFinalLate = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowFinalOverdue = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowFinalDue = new System.Windows.Forms.NumericUpDown();
            this.spFormWorkflowFinalSoon = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();

            // ==========
            // tabSecurity
            // ==========
            this.tabSecurity = new System.Windows.Forms.TabPage();
            this.txFormSecurityReadOnlyCondition = new System.Windows.Forms.ComboBox();
            this.ckFormSecurityReadOnlyCondition = new System.Windows.Forms.CheckBox();
            this.ckFormSecurityAllowPublicSubmissions = new System.Windows.Forms.CheckBox();
            this.opFormSecurityStageApproval3 = new System.Windows.Forms.RadioButton();
            this.opFormSecurityStageApproval2 = new System.Windows.Forms.RadioButton();
            this.opFormSecurityStageApproval1 = new System.Windows.Forms.RadioButton();
            this.opFormSecurityStageReview = new System.Windows.Forms.RadioButton();
            this.opFormSecurityStageCreate = new System.Windows.Forms.RadioButton();
            this.grSecurityRestrict = new System.Windows.Forms.GroupBox();
            this.tvFind = new System.Windows.Forms.TreeView();
            this.btFindUserOrGroupClear = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Label();
            this.txFindUserOrGroup = new System.Windows.Forms.TextBox();
            this.btUserGroupListPaste = new System.Windows.Forms.Button();
            this.btUserGroupListCopy = new System.Windows.Forms.Button();
            this.ckSecurityAdminExclude = new System.Windows.Forms.CheckBox();
            this.btSecurityRestrictClearAll = new System.Windows.Forms.Button();
            this.btSecurityRestrictRemove = new System.Windows.Forms.Button();
            this.btSecurityRestrictAdd = new System.Windows.Forms.Button();
            this.tvSecurityList = new System.Windows.Forms.TreeView();
            this.lvSecurityRestrict = new System.Windows.Forms.ListView();
            this.coItem = new System.Windows.Forms.ColumnHeader();
            this.ckFormOwnerLock = new System.Windows.Forms.CheckBox();
            this.ckFormSecurityAllowEdit = new System.Windows.Forms.CheckBox();

            // ==========
            // tabAdmin
            // ==========
            this.tabAdmin = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btDeleteDataConditional = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.dtDeleteDataFrom = new System.Windows.Forms.DateTimePicker();
            this.txDeleteDataSubmissionCode = new System.Windows.Forms.TextBox();
            this.dtDeleteDataTo = new System.Windows.Forms.DateTimePicker();
            this.lbDeleteDataDateTo = new System.Windows.Forms.Label();
            this.txDeleteDataUserCreator = new System.Windows.Forms.TextBox();
            this.lbDeleteDataDateFrom = new System.Windows.Forms.Label();
            this.lbDeletaDataCreatedBy = new System.Windows.Forms.Label();
            this.btCleardownAllData = new System.Windows.Forms.Button();

            // ==========
            // tabOther
            // ==========
            this.tabOther = new System.Windows.Forms.TabPage();
            this.gpReportPack = new System.Windows.Forms.GroupBox();
            this.btReportPackReportRowsExport = new System.Windows.Forms.Button();
            this.btReportPackReportRowsClear = new System.Windows.Forms.Button();
            this.btReportPackReportRowsImport = new System.Windows.Forms.Button();
            this.txReportPackReportRows = new System.Windows.Forms.TextBox();
            this.lbReportPackReportRows = new System.Windows.Forms.Label();
            this.btReportPackSchedulerExport = new System.Windows.Forms.Button();
            this.btReportPackDashPageExport = new System.Windows.Forms.Button();
            this.btReportPackPublisherExport = new System.Windows.Forms.Button();
            this.btReportPackSchedulerClear = new System.Windows.Forms.Button();
            this.btReportPackDashPageClear = new System.Windows.Forms.Button();
            this.btReportPackPublisherClear = new System.Windows.Forms.Button();
            this.btReportPackSchedulerImport = new System.Windows.Forms.Button();
            this.btReportPackDashPageImport = new System.Windows.Forms.Button();
            this.btReportPackPublisherImport = new System.Windows.Forms.Button();
            this.txReportPackScheduler = new System.Windows.Forms.TextBox();
            this.txReportPackDashPage = new System.Windows.Forms.TextBox();
            this.txReportPackPublisher = new System.Windows.Forms.TextBox();
            this.lbReportPackScheduler = new System.Windows.Forms.Label();
            this.lbReportPackDashPage = new System.Windows.Forms.Label();
            this.lbReportPackPublisherImport = new System.Windows.Forms.Label();
            this.gpUrlLinks = new System.Windows.Forms.GroupBox();
            this.btWebChannelUrlDashPage = new System.Windows.Forms.Button();
            this.txWebChannelUrlDashPage = new System.Windows.Forms.TextBox();
            this.label49 = new System.Windows.Forms.Label();
            this.btWebChannelUrlGrid = new System.Windows.Forms.Button();
            this.btWebChannelUrlEntryForm = new System.Windows.Forms.Button();
            this.txWebChannelUrlGrid = new System.Windows.Forms.TextBox();
            this.label48 = new System.Windows.Forms.Label();
            this.txWebChannelUrlEntryForm = new System.Windows.Forms.TextBox();
            this.label47 = new System.Windows.Forms.Label();
            this.gpFormCustomReport3 = new System.Windows.Forms.GroupBox();
            this.label38 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.txFormCustomReportTitle3 = new System.Windows.Forms.TextBox();
            this.cbFormCustomReportUrl3 = new System.Windows.Forms.ComboBox();
            this.gpFormCustomReport2 = new System.Windows.Forms.GroupBox();
            this.label36 = new System.Windows.Forms.Label();
            this.label37 = new System.Windows.Forms.Label();
            this.txFormCustomReportTitle2 = new System.Windows.Forms.TextBox();
            this.cbFormCustomReportUrl2 = new System.Windows.Forms.ComboBox();
            this.gpFormCustomReport1 = new System.Windows.Forms.GroupBox();
            this.label35 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.txFormCustomReportTitle1 = new System.Windows.Forms.TextBox();
            this.cbFormCustomReportUrl1 = new System.Windows.Forms.ComboBox();

            this.btApply = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbRefreshHint = new System.Windows.Forms.Label();
            this.btView = new System.Windows.Forms.Button();
            this.btGrid = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btQueryBuilder = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tcMain.SuspendLayout();

            // ==========
            // tabForm
            // ==========
            this.tabForm.SuspendLayout();
            this.gpVersion.SuspendLayout();
            this.gpHeaderDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormDependencyOrder)).BeginInit();

            // ==========
            // tabFields
            // ==========
            this.tabFields.SuspendLayout();
            this.gpFieldDetails.SuspendLayout();
            this.gpFieldJoin.SuspendLayout();
            this.gpFieldJoinAdditional.SuspendLayout();

            // ==========
            // tabStyle
            // ==========
            this.tabStyle.SuspendLayout();
            this.gpFormJavaScript.SuspendLayout();
            this.gpFormImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcStylingImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcStylingImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormDefaultHeight)).BeginInit();
            this.gpFormTitleSection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormDescFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormTitleFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormFontSizeDefault)).BeginInit();
            this.gpFormSubmit.SuspendLayout();
            this.gpFormLink.SuspendLayout();

            // ==========
            // tabSchedule
            // ==========
            this.tabSchedule.SuspendLayout();
            this.gpFormScheduleLimitModeNone.SuspendLayout();
            this.gpFormScheduleDateRange.SuspendLayout();
            this.gpFormScheduleMode.SuspendLayout();
            this.gpFormScheduleDateLablesList.SuspendLayout();
            this.gpFormScheduleCustomDates.SuspendLayout();
            this.gpFormScheduleScheduledDates.SuspendLayout();
            this.gpFormScheduleMonth.SuspendLayout();
            this.gpFormScheduleMonthDays.SuspendLayout();
            this.gpFormScheduleWeekdays.SuspendLayout();
            this.gpFormScheduleLimit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormScheduleLimitRecordsPerDay)).BeginInit();

            // ==========
            // tabWorkflow
            // ==========
            this.tabWorkflow.SuspendLayout();
            this.gpFormWorkflowShowAttr.SuspendLayout();
            this.gpFormWorkflowWorkingRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowRangeTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowRangeFrom)).BeginInit();
            this.gpFormSubmissionPending.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingExpired)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingLate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingOverdue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingDue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingSoon)).BeginInit();
            this.gpFormWorkflowOptions.SuspendLayout();
            this.gpFormWorkflowDelete.SuspendLayout();
            this.gpFormWorkflowCreateEdit.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.gpFormWorkflowAllowReview.SuspendLayout();
            this.gpFormSubmissionFinalization.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalExpired)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalLate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalOverdue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalDue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalSoon)).BeginInit();

            // ==========
            // tabSecurity
            // ==========
            this.tabSecurity.SuspendLayout();
            this.grSecurityRestrict.SuspendLayout();

            // ==========
            // tabAdmin
            // ==========
            this.tabAdmin.SuspendLayout();
            this.groupBox2.SuspendLayout();

            // ==========
            // tabOther
            // ==========
            this.tabOther.SuspendLayout();
            this.gpReportPack.SuspendLayout();
            this.gpUrlLinks.SuspendLayout();
            this.gpFormCustomReport3.SuspendLayout();
            this.gpFormCustomReport2.SuspendLayout();
            this.gpFormCustomReport1.SuspendLayout();
            this.SuspendLayout();

            // tcMain
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.Add(this.tabForm);
            this.tcMain.Controls.Add(this.tabFields);
            this.tcMain.Controls.Add(this.tabStyle);
            this.tcMain.Controls.Add(this.tabSchedule);
            this.tcMain.Controls.Add(this.tabWorkflow);
            this.tcMain.Controls.Add(this.tabSecurity);
            this.tcMain.Controls.Add(this.tabAdmin);
            this.tcMain.Controls.Add(this.tabOther);
            this.tcMain.Location = new System.Drawing.Point(8, 6);
            this.tcMain.Margin = new System.Windows.Forms.Padding(2);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(1002, 768);
            this.tcMain.TabIndex = 0;
            this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);

            // tabForm
            this.tabForm.AccessibleDescription = "";
            this.tabForm.Controls.Add(this.gpVersion);
            this.tabForm.Controls.Add(this.gpHeaderDetails);
            this.tabForm.Location = new System.Drawing.Point(4, 25);
            this.tabForm.Margin = new System.Windows.Forms.Padding(2);
            this.tabForm.Name = "tabForm";
            this.tabForm.Padding = new System.Windows.Forms.Padding(2);
            this.tabForm.Size = new System.Drawing.Size(994, 739);
            this.tabForm.TabIndex = 0;
            this.tabForm.Text = "Form";
            this.tabForm.UseVisualStyleBackColor = true;

            // gpVersion
            this.gpVersion.AccessibleDescription = "Version";
            this.gpVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpVersion.Controls.Add(this.lbModifiedBy);
            this.gpVersion.Controls.Add(this.btFormHistory);
            this.gpVersion.Controls.Add(this.txVersionMajor);
            this.gpVersion.Controls.Add(this.txVersionMinor);
            this.gpVersion.Controls.Add(this.txVersionRev);
            this.gpVersion.Controls.Add(this.lbVersion);
            this.gpVersion.Controls.Add(this.label4);
            this.gpVersion.Controls.Add(this.label5);
            this.gpVersion.Controls.Add(this.label6);
            this.gpVersion.Location = new System.Drawing.Point(8, 652);
            this.gpVersion.Margin = new System.Windows.Forms.Padding(2);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Padding = new System.Windows.Forms.Padding(2);
            this.gpVersion.Size = new System.Drawing.Size(978, 79);
            this.gpVersion.TabIndex = 25;
            this.gpVersion.TabStop = false;
            this.gpVersion.Text = "Version";

            // lbModifiedBy
            this.lbModifiedBy.AutoSize = true;
            this.lbModifiedBy.ForeColor = System.Drawing.Color.Navy;
            this.lbModifiedBy.Location = new System.Drawing.Point(276, 25);
            this.lbModifiedBy.Name = "lbModifiedBy";
            this.lbModifiedBy.Size = new System.Drawing.Size(26, 17);
            this.lbModifiedBy.TabIndex = 24;
            this.lbModifiedBy.Text = "xxx";

            // btFormHistory
            this.btFormHistory.AccessibleDescription = "History";
            this.btFormHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btFormHistory.Location = new System.Drawing.Point(859, 22);
            this.btFormHistory.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.btFormHistory.Name = "btFormHistory";
            this.btFormHistory.Size = new System.Drawing.Size(98, 28);
            this.btFormHistory.TabIndex = 23;
            this.btFormHistory.Text = "History";
            this.btFormHistory.UseVisualStyleBackColor = true;
            this.btFormHistory.Click += new System.EventHandler(this.btFormHistory_Click);

            // txVersionMajor
            this.txVersionMajor.Location = new System.Drawing.Point(15, 45);
            this.txVersionMajor.Margin = new System.Windows.Forms.Padding(2);
            this.txVersionMajor.MaxLength = 4;
            this.txVersionMajor.Name = "txVersionMajor";
            this.txVersionMajor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMajor.TabIndex = 11;

            // txVersionMinor
            this.txVersionMinor.Location = new System.Drawing.Point(100, 45);
            this.txVersionMinor.Margin = new System.Windows.Forms.Padding(2);
            this.txVersionMinor.MaxLength = 4;
            this.txVersionMinor.Name = "txVersionMinor";
            this.txVersionMinor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMinor.TabIndex = 12;

            // txVersionRev
            this.txVersionRev.Location = new System.Drawing.Point(182, 45);
            this.txVersionRev.Margin = new System.Windows.Forms.Padding(2);
            this.txVersionRev.MaxLength = 4;
            this.txVersionRev.Name = "txVersionRev";
            this.txVersionRev.Size = new System.Drawing.Size(56, 22);
            this.txVersionRev.TabIndex = 14;

            // lbVersion
            this.lbVersion.AutoSize = true;
            this.lbVersion.ForeColor = System.Drawing.Color.Navy;
            this.lbVersion.Location = new System.Drawing.Point(276, 50);
            this.lbVersion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new System.Drawing.Size(26, 17);
            this.lbVersion.TabIndex = 17;
            this.lbVersion.Text = "xxx";

            // label4
            this.label4.AccessibleDescription = "VersionRevision";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(180, 25);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 17);
            this.label4.TabIndex = 16;
            this.label4.Text = "Revision";

            // label5
            this.label5.AccessibleDescription = "VersionMinor";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(96, 25);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 17);
            this.label5.TabIndex = 15;
            this.label5.Text = "Minor";

            // label6
            this.label6.AccessibleDescription = "VersionMajor";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 25);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 17);
            this.label6.TabIndex = 13;
            this.label6.Text = "Major";

            // gpHeaderDetails
            this.gpHeaderDetails.AccessibleDescription = "DetailsInformation";
            this.gpHeaderDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpHeaderDetails.Controls.Add(this.label42);
            this.gpHeaderDetails.Controls.Add(this.spFormDependencyOrder);
            this.gpHeaderDetails.Controls.Add(this.ckFormNavigationButtonsShow);
            this.gpHeaderDetails.Controls.Add(this.btFormCommentsLookup);
            this.gpHeaderDetails.Controls.Add(this.btFormDescriptionLookup);
            this.gpHeaderDetails.Controls.Add(this.btFormTitleLookup);
            this.gpHeaderDetails.Controls.Add(this.lbAccessDenied);
            this.gpHeaderDetails.Controls.Add(this.btFormIdEdit);
            this.gpHeaderDetails.Controls.Add(this.txFormId);
            this.gpHeaderDetails.Controls.Add(this.lbFormId);
            this.gpHeaderDetails.Controls.Add(this.lbFormReference2);
            this.gpHeaderDetails.Controls.Add(this.txFormReference2);
            this.gpHeaderDetails.Controls.Add(this.txFormReference);
            this.gpHeaderDetails.Controls.Add(this.lbFormReference);
            this.gpHeaderDetails.Controls.Add(this.ckEnabled);
            this.gpHeaderDetails.Controls.Add(this.cbFormCategory);
            this.gpHeaderDetails.Controls.Add(this.label18);
            this.gpHeaderDetails.Controls.Add(this.cbFormGroup);
            this.gpHeaderDetails.Controls.Add(this.lbGroup);
            this.gpHeaderDetails.Controls.Add(this.txFormTitle);
            this.gpHeaderDetails.Controls.Add(this.label12);
            this.gpHeaderDetails.Controls.Add(this.txFormAuthor);
            this.gpHeaderDetails.Controls.Add(this.label2);
            this.gpHeaderDetails.Controls.Add(this.txFormComments);
            this.gpHeaderDetails.Controls.Add(this.label1);
            this.gpHeaderDetails.Controls.Add(this.txFormDescription);
            this.gpHeaderDetails.Controls.Add(this.lbFormDescription);
            this.gpHeaderDetails.Controls.Add(this.txFormCode);
            this.gpHeaderDetails.Controls.Add(this.lbFormCode);
            this.gpHeaderDetails.Location = new System.Drawing.Point(8, 6);
            this.gpHeaderDetails.Margin = new System.Windows.Forms.Padding(2);
            this.gpHeaderDetails.Name = "gpHeaderDetails";
            this.gpHeaderDetails.Padding = new System.Windows.Forms.Padding(2);
            this.gpHeaderDetails.Size = new System.Drawing.Size(978, 641);
            this.gpHeaderDetails.TabIndex = 0;
            this.gpHeaderDetails.TabStop = false;
            this.gpHeaderDetails.Text = "Details";

            // label42
            this.label42.AccessibleDescription = "DependencyOrder";
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(18, 591);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(129, 17);
            this.label42.TabIndex = 109;
            this.label42.Text = "Dependency Order";

            // spFormDependencyOrder
            this.spFormDependencyOrder.Location = new System.Drawing.Point(195, 591);
            this.spFormDependencyOrder.Maximum = new decimal(new int[] {999, 0, 0, 0});
            this.spFormDependencyOrder.Name = "spFormDependencyOrder";
            this.spFormDependencyOrder.Size = new System.Drawing.Size(55, 22);
            this.spFormDependencyOrder.TabIndex = 108;
            this.toolTip1.SetToolTip(this.spFormDependencyOrder, resources.GetString("spFormDependencyOrder.ToolTip"));

            // ckFormNavigationButtonsShow
            this.ckFormNavigationButtonsShow.AccessibleDescription = "NavigationButtonsShow";
            this.ckFormNavigationButtonsShow.AutoSize = true;
            this.ckFormNavigationButtonsShow.Location = new System.Drawing.Point(15, 551);
            this.ckFormNavigationButtonsShow.Name = "ckFormNavigationButtonsShow";
            this.ckFormNavigationButtonsShow.Size = new System.Drawing.Size(184, 21);
            this.ckFormNavigationButtonsShow.TabIndex = 107;
            this.ckFormNavigationButtonsShow.Text = "Show navigation buttons";
            this.toolTip1.SetToolTip(this.ckFormNavigationButtonsShow, "Show Previous, Next and finally Submit buttons to navigate through the Form Tabs\r\n");
            this.ckFormNavigationButtonsShow.UseVisualStyleBackColor = true;

            // btFormCommentsLookup
            this.btFormCommentsLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFormCommentsLookup.Location = new System.Drawing.Point(928, 268);
            this.btFormCommentsLookup.Margin = new System.Windows.Forms.Padding(2);
            this.btFormCommentsLookup.Name = "btFormCommentsLookup";
            this.btFormCommentsLookup.Size = new System.Drawing.Size(32, 22);
            this.btFormCommentsLookup.TabIndex = 106;
            this.btFormCommentsLookup.Text = "...";
            this.btFormCommentsLookup.UseVisualStyleBackColor = true;
            this.btFormCommentsLookup.Click += new System.EventHandler(this.btFormCommentsLookup_Click);

            // btFormDescriptionLookup
            this.btFormDescriptionLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFormDescriptionLookup.Location = new System.Drawing.Point(928, 198);
            this.btFormDescriptionLookup.Margin = new System.Windows.Forms.Padding(2);
            this.btFormDescriptionLookup.Name = "btFormDescriptionLookup";
            this.btFormDescriptionLookup.Size = new System.Drawing.Size(32, 22);
            this.btFormDescriptionLookup.TabIndex = 105;
            this.btFormDescriptionLookup.Text = "...";
            this.btFormDescriptionLookup.UseVisualStyleBackColor = true;
            this.btFormDescriptionLookup.Click += new System.EventHandler(this.btFormDescriptionLookup_Click);

            // btFormTitleLookup
            this.btFormTitleLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFormTitleLookup.Location = new System.Drawing.Point(928, 152);
            this.btFormTitleLookup.Margin = new System.Windows.Forms.Padding(2);
            this.btFormTitleLookup.Name = "btFormTitleLookup";
            this.btFormTitleLookup.Size = new System.Drawing.Size(32, 22);
            this.btFormTitleLookup.TabIndex = 104;
            this.btFormTitleLookup.Text = "...";
            this.btFormTitleLookup.UseVisualStyleBackColor = true;
            this.btFormTitleLookup.Click += new System.EventHandler(this.btFormTitleLookup_Click);

            // lbAccessDenied
            this.lbAccessDenied.AccessibleDescription = "SecurityAccessDeniedToData";
            this.lbAccessDenied.AutoSize = true;
            this.lbAccessDenied.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbAccessDenied.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbAccessDenied.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F,
            System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAccessDenied.ForeColor = System.Drawing.Color.White;
            this.lbAccessDenied.Location = new System.Drawing.Point(420, 25);
            this.lbAccessDenied.Margin = new System.Windows.Forms.Padding(4);
            this.lbAccessDenied.Name = "lbAccessDenied";
            this.lbAccessDenied.Size = new System.Drawing.Size(437, 42);
            this.lbAccessDenied.TabIndex = 103;
            this.lbAccessDenied.Text = "Access Denied\r\nYour permission settings do not allow access to this data";
            this.lbAccessDenied.Visible = false;

            // btFormIdEdit
            this.btFormIdEdit.AccessibleDescription = "Edit";
            this.btFormIdEdit.Location = new System.Drawing.Point(266, 42);
            this.btFormIdEdit.Margin = new System.Windows.Forms.Padding(2);
            this.btFormIdEdit.Name = "btFormIdEdit";
            this.btFormIdEdit.Size = new System.Drawing.Size(98, 26);
            this.btFormIdEdit.TabIndex = 80;
            this.btFormIdEdit.Text = "Edit";
            this.btFormIdEdit.UseVisualStyleBackColor = true;
            this.btFormIdEdit.Click += new System.EventHandler(this.btFormIdEdit_Click);

            // txFormId
            this.txFormId.Enabled = false;
            this.txFormId.Location = new System.Drawing.Point(15, 44);
            this.txFormId.Margin = new System.Windows.Forms.Padding(2);
            this.txFormId.MaxLength = 50;
            this.txFormId.Name = "txFormId";
            this.txFormId.Size = new System.Drawing.Size(229, 22);
            this.txFormId.TabIndex = 50;

            // lbFormId
            this.lbFormId.AccessibleDescription = "Id";
            this.lbFormId.AutoSize = true;
            this.lbFormId.Location = new System.Drawing.Point(15, 24);
            this.lbFormId.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFormId.Name = "lbFormId";
            this.lbFormId.Size = new System.Drawing.Size(21, 17);
            this.lbFormId.TabIndex = 49;
            this.lbFormId.Text = "ID";
            this.toolTip1.SetToolTip(this.lbFormId, resources.GetString("lbFormId.ToolTip"));

            // lbFormReference2
            this.lbFormReference2.AccessibleDescription = "DataReference";
            this.lbFormReference2.AutoSize = true;
            this.lbFormReference2.Location = new System.Drawing.Point(15, 489);
            this.lbFormReference2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFormReference2.Name = "lbFormReference2";
            this.lbFormReference2.Size = new System.Drawing.Size(86, 17);
            this.lbFormReference2.TabIndex = 47;
            this.lbFormReference2.Text = "Reference 2";

            // txFormReference2
            this.txFormReference2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormReference2.Location = new System.Drawing.Point(15, 509);
            this.txFormReference2.Margin = new System.Windows.Forms.Padding(2);
            this.txFormReference2.MaxLength = 30000;
            this.txFormReference2.Name = "txFormReference2";
            this.txFormReference2.Size = new System.Drawing.Size(936, 22);
            this.txFormReference2.TabIndex = 48;

            // txFormReference
            this.txFormReference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormReference.Location = new System.Drawing.Point(15, 452);
            this.txFormReference.Margin = new System.Windows.Forms.Padding(2);
            this.txFormReference.MaxLength = 30000;
            this.txFormReference.Name = "txFormReference";
            this.txFormReference.Size = new System.Drawing.Size(936, 22);
            this.txFormReference.TabIndex = 46;

            // lbFormReference
            this.lbFormReference.AccessibleDescription = "DataReference";
            this.lbFormReference.AutoSize = true;
            this.lbFormReference.Location = new System.Drawing.Point(15, 432);
            this.lbFormReference.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFormReference.Name = "lbFormReference";
            this.lbFormReference.Size = new System.Drawing.Size(86, 17);
            this.lbFormReference.TabIndex = 45;
            this.lbFormReference.Text = "Reference 1";

            // ckEnabled
            this.ckEnabled.AccessibleDescription = "Enabled";
            this.ckEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckEnabled.AutoSize = true;
            this.ckEnabled.Location = new System.Drawing.Point(864, 0);
            this.ckEnabled.Margin = new System.Windows.Forms.Padding(2);
            this.ckEnabled.Name = "ckEnabled";
            this.ckEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckEnabled.TabIndex = 44;
            this.ckEnabled.Text = "Enabled";
            this.ckEnabled.UseVisualStyleBackColor = true;

            // cbFormCategory
            this.cbFormCategory.AccessibleDescription = "";
            this.cbFormCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFormCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFormCategory.FormattingEnabled = true;
            this.cbFormCategory.Location = new System.Drawing.Point(602, 95);
            this.cbFormCategory.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFormCategory.MaxLength = 200;
            this.cbFormCategory.Name = "cbFormCategory";
            this.cbFormCategory.Size = new System.Drawing.Size(352, 25);
            this.cbFormCategory.TabIndex = 43;

            // label18
            this.label18.AccessibleDescription = "Category";
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(600, 75);
            this.label18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(65, 17);
            this.label18.TabIndex = 42;
            this.label18.Text = "Category";

            // cbFormGroup
            this.cbFormGroup.AccessibleDescription = "";
            this.cbFormGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFormGroup.FormattingEnabled = true;
            this.cbFormGroup.Location = new System.Drawing.Point(266, 95);
            this.cbFormGroup.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFormGroup.MaxLength = 200;
            this.cbFormGroup.Name = "cbFormGroup";
            this.cbFormGroup.Size = new System.Drawing.Size(312, 25);
            this.cbFormGroup.TabIndex = 41;

            // lbGroup
            this.lbGroup.AccessibleDescription = "Group";
            this.lbGroup.AutoSize = true;
            this.lbGroup.Location = new System.Drawing.Point(266, 75);
            this.lbGroup.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbGroup.Name = "lbGroup";
            this.lbGroup.Size = new System.Drawing.Size(48, 17);
            this.lbGroup.TabIndex = 40;
            this.lbGroup.Text = "Group";

            // txFormTitle
            this.txFormTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormTitle.Location = new System.Drawing.Point(15, 152);
            this.txFormTitle.Margin = new System.Windows.Forms.Padding(2);
            this.txFormTitle.MaxLength = 500;
            this.txFormTitle.Name = "txFormTitle";
            this.txFormTitle.Size = new System.Drawing.Size(906, 22);
            this.txFormTitle.TabIndex = 27;

            // label12
            this.label12.AccessibleDescription = "Title";
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(15, 132);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(35, 17);
            this.label12.TabIndex = 26;
            this.label12.Text = "Title";

            // txFormAuthor
            this.txFormAuthor.Location = new System.Drawing.Point(15, 396);
            this.txFormAuthor.Margin = new System.Windows.Forms.Padding(2);
            this.txFormAuthor.MaxLength = 80;
            this.txFormAuthor.Name = "txFormAuthor";
            this.txFormAuthor.Size = new System.Drawing.Size(312, 22);
            this.txFormAuthor.TabIndex = 7;

            // label2
            this.label2.AccessibleDescription = "Author";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 376);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Author";

            // txFormComments
            this.txFormComments.AccessibleDescription = "Comments";
            this.txFormComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormComments.Location = new System.Drawing.Point(15, 268);
            this.txFormComments.Margin = new System.Windows.Forms.Padding(2);
            this.txFormComments.Multiline = true;
            this.txFormComments.Name = "txFormComments";
            this.txFormComments.Size = new System.Drawing.Size(906, 106);
            this.txFormComments.TabIndex = 5;

            // label1
            this.label1.AccessibleDescription = "Comments";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 248);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Comments";

            // txFormDescription
            this.txFormDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormDescription.Location = new System.Drawing.Point(15, 198);
            this.txFormDescription.Margin = new System.Windows.Forms.Padding(2);
            this.txFormDescription.Multiline = true;
            this.txFormDescription.Name = "txFormDescription";
            this.txFormDescription.Size = new System.Drawing.Size(906, 46);
            this.txFormDescription.TabIndex = 3;

            // lbFormDescription
            this.lbFormDescription.AccessibleDescription = "Description";
            this.lbFormDescription.AutoSize = true;
            this.lbFormDescription.Location = new System.Drawing.Point(15, 178);
            this.lbFormDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFormDescription.Name = "lbFormDescription";
            this.lbFormDescription.Size = new System.Drawing.Size(79, 17);
            this.lbFormDescription.TabIndex = 2;
            this.lbFormDescription.Text = "Description";

            // txFormCode
            this.txFormCode.Location = new System.Drawing.Point(15, 98);
            this.txFormCode.Margin = new System.Windows.Forms.Padding(2);
            this.txFormCode.MaxLength = 50;
            this.txFormCode.Name = "txFormCode";
            this.txFormCode.Size = new System.Drawing.Size(229, 22);
            this.txFormCode.TabIndex = 1;
            this.txFormCode.TextChanged += new System.EventHandler(this.txFormCode_TextChanged);

            // lbFormCode
            this.lbFormCode.AccessibleDescription = "Code";
            this.lbFormCode.AutoSize = true;
            this.lbFormCode.Location = new System.Drawing.Point(15, 78);
            this.lbFormCode.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFormCode.Name = "lbFormCode";
            this.lbFormCode.Size = new System.Drawing.Size(41, 17);
            this.lbFormCode.TabIndex = 0;
            this.lbFormCode.Text = "Code";

            // tabFields
            this.tabFields.Controls.Add(this.btSideJoinAdd);
            this.tabFields.Controls.Add(this.btSideMoveUp);
            this.tabFields.Controls.Add(this.btSideMoveDown);
            this.tabFields.Controls.Add(this.btSideCopy);
            this.tabFields.Controls.Add(this.btSideRefresh);
            this.tabFields.Controls.Add(this.btSideDelete);
            this.tabFields.Controls.Add(this.btSideNew);

            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
            this.InitializeComponentPart6();
            this.InitializeComponentPart7();
        }
    }
}
