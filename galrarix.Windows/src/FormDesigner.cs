/*
 * Declares the state of FormDesigner, a Windows Forms window derived from Form. The state is a
 * galrarix.Gateway.Main reference, a localization object, a session Guid, mode and display flags,
 * cached lists of designer items, user groups and users, and several hundred control fields
 * grouped by tab. No field has an initializer, so every reference field starts as null and every
 * bool as false until some code assigns it. Six fields are public (_gateway, _userSessionID,
 * _newMode, _saveDone, _securityGroupCopy and openFileDialog), so any holder of the form object
 * can read or replace them directly; all the others are private.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Windows.Forms;
using Microsoft.VisualBasic;

using Jint;

namespace galrarix.Windows
{
    public partial class FormDesigner : Form
    {

        // Core stuff

        public galrarix.Gateway.Main _gateway;
        /// <summary>
        /// _localization is private, while _gateway just above is public, so outside code can swap
        /// the gateway object on a live form but cannot reach the localization object.
        /// </summary>
        private galrarix.Windows.Localization _localization;
        /// <summary>
        /// Guid is a value type, so _userSessionID can never be null; it holds the default Guid
        /// until something assigns it.
        /// </summary>
        public Guid _userSessionID;

        // Mode Tracking

        public bool _newMode;
        /// <summary>
        /// _newMode and _saveDone are plain public bools with no property or event around them, so
        /// outside writes go unnoticed by the form and both read false until set.
        /// </summary>
        public bool _saveDone;
        private bool _displayAll;

        // Shared Info

        private galrarix.FormDesigner.List _list;
        /// <summary>
        /// _list, _userGroupList and _userList are three unrelated list types that stay null until
        /// assigned, so any reader reached before assignment has to expect null.
        /// </summary>
        private galrarix.Types.UserGroup.List _userGroupList;
        private galrarix.Types.User.List _userList;

        /// <summary>
        /// _securityGroup and _securityGroupCopy share a type but are separate fields: assigning an
        /// object to one does not change what the other references, and only the copy is public.
        /// </summary>
        private galrarix.FormDesigner.SecurityGroupItem _securityGroup;
        public galrarix.FormDesigner.SecurityGroupItem _securityGroupCopy;

        /// <summary>
        /// _accessDenied and _isAdmin are independent bools; nothing in these declarations stops
        /// both from being true at once.
        /// </summary>
        private bool _accessDenied;
        private bool _isAdmin;
        private galrarix.Types.Product.Item _userPermissionsSystemProductTypeItem;

        /// <summary>
        /// The flag below is spelled _displaySecurtityMode, and text searches must use that exact
        /// spelling.
        /// </summary>
        private bool _shownDone;
        private bool _displaySecurtityMode;

        private bool _displayFieldJoin;

        /// <summary>
        /// _fieldItem (a designer FieldItem) and _fieldViewItem (a ListViewItem) are two separate
        /// references; nothing in the types links one to the other.
        /// </summary>
        private galrarix.FormDesigner.FieldItem _fieldItem;
        private ListViewItem _fieldViewItem;
        /// <summary>
        /// _DisplayField starts with a capital D unlike its neighbours, and since C# names are
        /// case-sensitive, a field spelled _displayField would be a different member.
        /// </summary>
        private bool _DisplayField;
        private galrarix.Query.Command.Item _queryItem;

        // Find user or group

        private bool _findUserOrGroupDisplayMode;

        // Designer Fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// tcMain is the one TabControl field; eight TabPage fields are declared: tabForm,
        /// tabFields, tabSecurity, tabAdmin, tabSchedule, tabWorkflow, tabStyle and tabOther.
        /// </summary>
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tabForm;
        private System.Windows.Forms.TabPage tabFields;
        private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ImageList imageListMain;
        private ToolTip toolTip1;
        /// <summary>
        /// Only openFileDialog is public; saveFileDialog1 is private, so outside code can configure
        /// the open dialog but not the save dialog.
        /// </summary>
        public OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog1;
        private GroupBox gpHeaderDetails;
        private TextBox txFormAuthor;
        private Label label2;
        private TextBox txFormComments;
        private Label label1;
        private TextBox txFormDescription;
        private Label lbFormDescription;
        private TextBox txFormCode;
        private Label lbFormCode;
        private GroupBox gpVersion;
        /// <summary>
        /// The three version inputs are TextBoxes, whose Text is a string, so any numeric use of
        /// the major, minor and revision values needs parsing first.
        /// </summary>
        private TextBox txVersionMajor;
        private TextBox txVersionMinor;
        private TextBox txVersionRev;
        private Label lbVersion;
        private Label label4;
        private Label label5;
        private Label label6;
        private TextBox txFieldCodeUser;
        private Label lbFieldCodeUser;
        private ListView lvFields;
        private GroupBox gpFieldDetails;
        private TextBox txFieldCaption;
        private Label lbFieldCaption;
        private TextBox txFieldDescription;
        private Label lbDescription;
        private CheckBox ckFieldEnabled;
        /// <summary>
        /// The six side buttons are Refresh, Delete, New, Copy, MoveUp and MoveDown; btSideJoinAdd
        /// further down is a seventh button with the same prefix.
        /// </summary>
        private Button btSideRefresh;
        private Button btSideDelete;
        private Button btSideNew;
        private Button btSideCopy;
        private Button btSideMoveUp;
        private Button btSideMoveDown;
        private TextBox txFormTitle;
        private Label label12;
        private ComboBox cbFormCategory;
        private Label label18;
        private ComboBox cbFormGroup;
        private Label lbGroup;
        private CheckBox ckEnabled;
        private Button btFormHistory;
        private TabPage tabSecurity;
        private CheckBox ckFormSecurityAllowDelete;
        private CheckBox ckFormSecurityAllowEdit;
        private CheckBox ckFormOwnerLock;
        private ComboBox cbFieldErrorMessage;
        private Label lbFieldErrorMessage;
        private ComboBox cbFieldValidation;
        private Label lbFieldValidation;
        private ComboBox cbFieldDefaultValue;
        private Label lbFieldDefaultValue;
        private CheckBox ckFieldMandatory;
        private ComboBox cbFieldFormat;
        private Label lbFieldFormat;
        private ComboBox cbFieldPlaceholder;
        private Label lbFieldPlaceholder;
        private TextBox txFieldReference;
        private Label lbFieldReference;
        /// <summary>
        /// txFieldMaxLength is a TextBox rather than a NumericUpDown, so unlike the spinners
        /// elsewhere it accepts any text.
        /// </summary>
        private TextBox txFieldMaxLength;
        private Label lbFieldMaxLength;
        private ComboBox cbFieldDataType;
        private Label lbFieldDataType;
        private TextBox txFieldComments;
        private Label lbFieldComments;
        private Label lbFieldICollection;
        /// <summary>
        /// cbFieldCollection sits beside a label named lbFieldICollection; the label's name does
        /// not match the combo box's name.
        /// </summary>
        private ComboBox cbFieldCollection;
        private TextBox txFormReference;
        private Label lbFormReference;
        private Button btFieldAdvanced;
        private CheckBox ckFieldIsNullable;
        private Label lbFieldComponent;
        private ComboBox cbFieldComponent;

        /// <summary>
        /// The admin controls are two DateTimePickers (from and to), text boxes for a creator and a
        /// submission code, and the conditional-delete and cleardown buttons.
        /// </summary>
        private TabPage tabAdmin;
        private Label lbDeleteDataDateTo;
        private Label lbDeleteDataDateFrom;
        private Label lbDeletaDataCreatedBy;
        private TextBox txDeleteDataUserCreator;
        private DateTimePicker dtDeleteDataTo;
        private DateTimePicker dtDeleteDataFrom;
        private Button btDeleteDataConditional;
        private Button btCleardownAllData;
        private Button btView;
        private TextBox txFieldReference2;
        private Label lbFieldReference2;
        private TextBox txFormReference2;
        private Label lbFormReference2;
        private Label label3;
        private TextBox txDeleteDataSubmissionCode;
        private TabPage tabSchedule;
        /// <summary>
        /// The twelve month check boxes are numbered 1 to 12 and declared from 12 down to 1; each
        /// CheckBox keeps its own Checked value, so any combination can be ticked.
        /// </summary>
        private GroupBox gpFormScheduleMonth;
        private CheckBox ckFormScheduleMonth12;
        private CheckBox ckFormScheduleMonth11;
        private CheckBox ckFormScheduleMonth10;
        private CheckBox ckFormScheduleMonth9;
        private CheckBox ckFormScheduleMonth8;
        private CheckBox ckFormScheduleMonth7;
        private CheckBox ckFormScheduleMonth6;
        private CheckBox ckFormScheduleMonth5;
        private CheckBox ckFormScheduleMonth4;
        private CheckBox ckFormScheduleMonth3;
        private CheckBox ckFormScheduleMonth2;
        private CheckBox ckFormScheduleMonth1;
        /// <summary>
        /// There are thirty-two day check boxes: ckFormScheduleDay1 through ckFormScheduleDay31
        /// plus ckFormScheduleDayLast, all independent flags rather than one choice.
        /// </summary>
        private GroupBox gpFormScheduleMonthDays;
        private CheckBox ckFormScheduleDayLast;
        private CheckBox ckFormScheduleDay31;
        private CheckBox ckFormScheduleDay30;
        private CheckBox ckFormScheduleDay29;
        private CheckBox ckFormScheduleDay28;
        private CheckBox ckFormScheduleDay27;
        private CheckBox ckFormScheduleDay26;
        private CheckBox ckFormScheduleDay25;
        private CheckBox ckFormScheduleDay24;
        private CheckBox ckFormScheduleDay23;
        private CheckBox ckFormScheduleDay22;
        private CheckBox ckFormScheduleDay21;
        private CheckBox ckFormScheduleDay20;
        private CheckBox ckFormScheduleDay19;
        private CheckBox ckFormScheduleDay18;
        private CheckBox ckFormScheduleDay17;
        private CheckBox ckFormScheduleDay16;
        private CheckBox ckFormScheduleDay15;
        private CheckBox ckFormScheduleDay14;
        private CheckBox ckFormScheduleDay13;
        private CheckBox ckFormScheduleDay12;
        private CheckBox ckFormScheduleDay11;
        private CheckBox ckFormScheduleDay10;
        private CheckBox ckFormScheduleDay9;
        private CheckBox ckFormScheduleDay8;
        private CheckBox ckFormScheduleDay7;
        private CheckBox ckFormScheduleDay6;
        private CheckBox ckFormScheduleDay5;
        private CheckBox ckFormScheduleDay4;
        private CheckBox ckFormScheduleDay3;
        private CheckBox ckFormScheduleDay2;
        private CheckBox ckFormScheduleDay1;
        /// <summary>
        /// The seven weekday boxes are declared out of calendar order; Everyday and the OnFirst to
        /// OnFourth and OnLast boxes after them are plain check boxes too, so the types put no
        /// limit on which may be ticked together.
        /// </summary>
        private GroupBox gpFormScheduleWeekdays;
        private CheckBox ckFormScheduleDaySun;
        private CheckBox ckFormScheduleDaySat;
        private CheckBox ckFormScheduleDayMon;
        private CheckBox ckFormScheduleDayFri;
        private CheckBox ckFormScheduleDayTue;
        private CheckBox ckFormScheduleDayThu;
        private CheckBox ckFormScheduleDayWed;
        private CheckBox ckFormScheduleEveryday;
        private CheckBox ckFormScheduleOnLast;
        private CheckBox ckFormScheduleOnFourth;
        private CheckBox ckFormScheduleOnThird;
        private CheckBox ckFormScheduleOnSecond;
        private CheckBox ckFormScheduleOnFirst;
        private TabPage tabWorkflow;
        private GroupBox gpFormSubmissionFinalization;
        private Label label11;
        /// <summary>
        /// NumericUpDown.Value is a decimal clamped to Minimum and Maximum; with the defaults of 0
        /// and 100, a typed 150 becomes 100. The Expired spinner for each group is declared lower
        /// down.
        /// </summary>
        private NumericUpDown spFormWorkflowFinalLate;
        private NumericUpDown spFormWorkflowFinalOverdue;
        private NumericUpDown spFormWorkflowFinalDue;
        private NumericUpDown spFormWorkflowFinalSoon;
        private Label label14;
        private Label label15;
        private Label label16;
        private Label label17;
        private GroupBox gpFormSubmissionPending;
        private Label label13;
        private NumericUpDown spFormWorkflowPendingLate;
        private NumericUpDown spFormWorkflowPendingOverdue;
        private NumericUpDown spFormWorkflowPendingDue;
        private NumericUpDown spFormWorkflowPendingSoon;
        private Label label10;
        private Label label9;
        private Label label8;
        private Label label7;
        private GroupBox gpFormWorkflowOptions;
        /// <summary>
        /// These three check boxes are spelled ckFormWorkflowAllowApprova3, 2 and 1, without the
        /// final l, unlike ckFormWorkflowAllowApproval3CustomLabelShow further down; searches have
        /// to match each spelling.
        /// </summary>
        private CheckBox ckFormWorkflowAllowApprova3;
        private CheckBox ckFormWorkflowAllowApprova2;
        private CheckBox ckFormWorkflowAllowApprova1;
        private CheckBox ckFormWorkflowAllowReview;
        private TextBox txFormWorkflowFinalStatusList;

        private TabPage tabStyle;
        private Label lbFormAlignment;
        private ComboBox cbFormAlignment;
        private GroupBox gpFormSubmit;
        private TextBox txFormRedirectURL;
        private Label lbFormRedirectURL;
        private TextBox txFormSubmitCaption;
        private TextBox txFormSubmitMessage;
        private Label lbFormSubmitMessage;
        private Label lbFormSubmitCaption;
        private GroupBox gpFormLink;
        private TextBox txFormLinkCaption;
        private TextBox txFormLinkUrl;
        private Label lbFormLinkUrl;
        private Label lbFormLinkCaption;
        /// <summary>
        /// ckFormThemeEdit and btFormThemeEdit share a stem but differ in type, a CheckBox and a
        /// Button.
        /// </summary>
        private CheckBox ckFormThemeEdit;
        private Button btFormThemeEdit;
        private Label lbFormMandatoryStyle;
        private ComboBox cbFormMandatoryStyle;
        private Label label19;
        private GroupBox groupBox2;
        private Button btQueryBuilder;

        /// <summary>
        /// These Expired spinners belong with the Final and Pending spinner sets above, giving five
        /// spinners per set: Soon, Due, Overdue, Late and Expired.
        /// </summary>
        private NumericUpDown spFormWorkflowFinalExpired;
        private Label label21;
        private NumericUpDown spFormWorkflowPendingExpired;
        private Label label20;

        private CheckBox ckFormSubmissionFinalizationEnabled;
        private CheckBox ckFormSubmissionPendingEnabled;
        private ComboBox cbFieldLookupMode;
        private Label lbFieldLookupMode;
        /// <summary>
        /// opFormSecurityStageCreate and the Review and Approval1 to Approval3 radio buttons
        /// declared below make five stage options; WinForms radio buttons that share a parent
        /// container exclude one another automatically.
        /// </summary>
        private RadioButton opFormSecurityStageCreate;
        private GroupBox grSecurityRestrict;
        private TreeView tvFind;
        private Button btFindUserOrGroupClear;
        private Label label22;
        private TextBox txFindUserOrGroup;
        private Button btUserGroupListPaste;
        private Button btUserGroupListCopy;
        private CheckBox ckSecurityAdminExclude;
        private Button btSecurityRestrictClearAll;
        private Button btSecurityRestrictRemove;
        private Button btSecurityRestrictAdd;
        private TreeView tvSecurityList;
        /// <summary>
        /// lvSecurityRestrict has coItem as its only declared column header, and tvFind and
        /// tvSecurityList are the two TreeViews that sit alongside it.
        /// </summary>
        private ListView lvSecurityRestrict;
        private ColumnHeader coItem;
        private RadioButton opFormSecurityStageApproval3;
        private RadioButton opFormSecurityStageApproval2;
        private RadioButton opFormSecurityStageApproval1;
        private RadioButton opFormSecurityStageReview;
        /// <summary>
        /// Each workflow stage group (Review, Create, Approval1 to Approval3 and, further down,
        /// Delete) has the same trio: a Button, a TextBox and a Label.
        /// </summary>
        private GroupBox gpFormWorkflowAllowReview;
        private TextBox txFormWorkflowAllowReviewTasks;
        private Label label23;
        private Button btFormWorkflowAllowReviewTasks;
        private GroupBox gpFormWorkflowCreateEdit;
        private Button btFormWorkflowAllowCreateTasks;
        private TextBox txFormWorkflowAllowCreateTasks;
        private Label label27;
        private GroupBox groupBox5;
        private Button btFormWorkflowAllowApproval3Tasks;
        private TextBox txFormWorkflowAllowApproval3Tasks;
        private Label label26;
        private GroupBox groupBox4;
        private Button btFormWorkflowAllowApproval2Tasks;
        private TextBox txFormWorkflowAllowApproval2Tasks;
        private Label label25;
        private GroupBox groupBox3;
        private Button btFormWorkflowAllowApproval1Tasks;
        private TextBox txFormWorkflowAllowApproval1Tasks;
        private Label label24;
        private Label lbFormFooter;
        private TextBox txFormFooter;
        private Label lbFormHeader;
        private TextBox txFormHeader;
        private Label lbFormInheritPublisher;
        private Button btFormInheritPublishedReportStyling;
        private TextBox txFormInheritPublishedReportStyling;
        private CheckBox ckFormShowTitle;
        private CheckBox ckFormShowDescription;
        private GroupBox gpFormScheduleCustomDates;
        private Button btFormScheduleCustomDatesRemove;
        private Button btFormScheduleCustomDatesAdd;
        /// <summary>
        /// lvFormScheduleCustomDatesList has one declared column, clDate, and is paired with a date
        /// picker and Add and Remove buttons.
        /// </summary>
        private ListView lvFormScheduleCustomDatesList;
        private ColumnHeader clDate;
        private DateTimePicker dtFormScheduleCustomDatesPick;
        private GroupBox gpFormScheduleScheduledDates;
        /// <summary>
        /// Despite its tx prefix, txFieldIdEdit is declared as a Button; the TextBox is txFieldId.
        /// btFormIdEdit and txFormId follow the same Button and TextBox pairing.
        /// </summary>
        private Button txFieldIdEdit;
        private TextBox txFieldId;
        private Label lbFieldID;
        private Button btFormIdEdit;
        private TextBox txFormId;
        private Label lbFormId;
        private CheckBox ckFieldIsUnique;
        private CheckBox ckFormWorkflowAllowIncomplete;
        private Label lbAccessDenied;
        private CheckBox ckFormWorkflowAllowAdjustments;
        private ComboBox cbFieldFlagged;
        private Label lbFieldCheckFlagged;
        private ComboBox cbFieldIncomplete;
        private Label lbFieldIncomplete;
        private CheckBox ckFormWorkflowAllowCreate;
        private TextBox txFormUrlParameters;
        private Label label28;
        /// <summary>
        /// Seven lookup buttons follow: Title, Description, Comments, Footer, Header, RedirectURL
        /// and SubmitMessage; button5 is a separate unnamed button.
        /// </summary>
        private Button btFormTitleLookup;
        private Button btFormDescriptionLookup;
        private Button btFormCommentsLookup;
        private Button btFormFooterLookup;
        private Button btFormHeaderLookup;
        private Button btFormRedirectURLLookup;
        private Button btFormSubmitMessageLookup;
        private Button button5;
        private CheckBox ckFormSecurityAllowPublicSubmissions;
        /// <summary>
        /// A CheckBox paired with a NumericUpDown recurs for the default font size, title and
        /// description font sizes, default height and records per day; these types alone do not
        /// link a box to its spinner.
        /// </summary>
        private CheckBox ckFormFontSizeDefault;
        private NumericUpDown spFormFontSizeDefault;
        private Label lbFormTitleAlignment;
        private ComboBox cbFormTitleAlign;
        private GroupBox gpFormTitleSection;
        private NumericUpDown spFormDescFontSize;
        private CheckBox ckFormDescFontSize;
        private NumericUpDown spFormTitleFontSize;
        private CheckBox ckFormTitleFontSize;
        private Button btSideJoinAdd;
        private GroupBox gpFieldJoin;
        private GroupBox gpFieldJoinAdditional;
        /// <summary>
        /// The join combo boxes come in From, Op and To triples numbered 2 through 7, eighteen in
        /// all, declared out of order; match them by suffix, not by position.
        /// </summary>
        private ComboBox cbFieldJoinTo7;
        private ComboBox cbFieldJoinOp7;
        private ComboBox cbFieldJoinFrom7;
        private ComboBox cbFieldJoinOp6;
        private ComboBox cbFieldJoinTo6;
        private ComboBox cbFieldJoinFrom6;
        private ComboBox cbFieldJoinOp5;
        private ComboBox cbFieldJoinTo5;
        private ComboBox cbFieldJoinFrom5;
        private ComboBox cbFieldJoinOp4;
        private ComboBox cbFieldJoinOp3;
        private ComboBox cbFieldJoinOp2;
        private ComboBox cbFieldJoinTo4;
        private ComboBox cbFieldJoinFrom4;
        private Label label30;
        private Label label31;
        private ComboBox cbFieldJoinTo2;
        private ComboBox cbFieldJoinFrom3;
        private ComboBox cbFieldJoinFrom2;
        private ComboBox cbFieldJoinTo3;
        private Label lbFieldJoinTableInfo;
        private Button btFieldJoinTableSelect;
        private Label lbFieldJoinTableError;
        private CheckBox ckFieldLookupWritebackValidation;
        private GroupBox gpFormScheduleLimit;
        private NumericUpDown spFormScheduleLimitRecordsPerDay;
        private CheckBox ckFormScheduleLimitRecordsPerDay;
        /// <summary>
        /// DateTimePicker.Value is a non-nullable DateTime, so the pickers for start and expiry
        /// always hold some date; the paired check boxes are separate controls.
        /// </summary>
        private CheckBox ckFormSecurityStartsOn;
        private DateTimePicker dtFormSecurityStartsOn;
        private CheckBox ckFormSecurityExpiresOn;
        private DateTimePicker dtFormSecurityExpiresOn;
        private GroupBox gpFormWorkflowWorkingRange;
        private Label label33;
        private Label label32;
        private Label label29;
        /// <summary>
        /// The working-range From and To spinners are independent controls, and nothing in these
        /// declarations keeps From at or below To.
        /// </summary>
        private NumericUpDown spFormWorkflowRangeTo;
        private NumericUpDown spFormWorkflowRangeFrom;
        private Button btGrid;
        private TabPage tabOther;
        /// <summary>
        /// Three custom report groups, numbered 1 to 3, each pair a TextBox title with a ComboBox
        /// for the address.
        /// </summary>
        private GroupBox gpFormCustomReport1;
        private Label label35;
        private Label label34;
        private TextBox txFormCustomReportTitle1;
        private ComboBox cbFormCustomReportUrl1;
        private GroupBox gpFormCustomReport2;
        private Label label36;
        private Label label37;
        private TextBox txFormCustomReportTitle2;
        private ComboBox cbFormCustomReportUrl2;
        private GroupBox gpFormCustomReport3;
        private Label label38;
        private Label label39;
        private TextBox txFormCustomReportTitle3;
        private ComboBox cbFormCustomReportUrl3;
        private Button btFieldCommentsButton;
        private Button btFieldDescriptionLookup;
        private CheckBox ckFormWorkflowPreventFutureDates;
        private GroupBox gpFormScheduleDateLablesList;
        private TextBox txFormScheduleDateLablesList;
        private Button btFormScheduleDateLablesRemove;
        private Button btFormScheduleDateLablesAdd;
        private DateTimePicker dtFormScheduleDateLablesPick;
        private GroupBox gpFormScheduleMode;
        /// <summary>
        /// The schedule mode is offered as three radio buttons: Custom, Scheduled and None.
        /// </summary>
        private RadioButton opFormScheduleModeCustom;
        private RadioButton opFormScheduleModeScheduled;
        private RadioButton opFormScheduleModeNone;
        private GroupBox gpFormScheduleDateRange;
        private Label lbModifiedBy;
        private ComboBox cbFormBorders;
        private Label label40;
        private ComboBox cbFieldJoinSqlType;
        private Label label41;
        private CheckBox ckFieldLookupUseJoin;
        private Label lbRefreshHint;
        /// <summary>
        /// A System.Windows.Forms.Timer raises Tick on the UI thread, so its handlers can touch
        /// these controls without marshalling.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private CheckBox ckFormNavigationButtonsShow;
        private Label label42;
        private NumericUpDown spFormDependencyOrder;
        private NumericUpDown spFormDefaultHeight;
        private CheckBox ckFormDefaultHeight;
        /// <summary>
        /// The five show-attribute check boxes are Ref2, Ref1, Status, Comments and Colour.
        /// </summary>
        private GroupBox gpFormWorkflowShowAttr;
        private CheckBox ckFormWorkflowShowAttrRef2;
        private CheckBox ckFormWorkflowShowAttrRef1;
        private CheckBox ckFormWorkflowShowAttrStatus;
        private CheckBox ckFormWorkflowShowAttrComments;
        private CheckBox ckFormWorkflowShowAttrColour;
        private CheckBox ckFormWorkflowEnable;
        private GroupBox gpFormScheduleLimitModeNone;
        private CheckBox ckFormSchedulerAllowOnlyOneRecord;
        private Label label46;
        /// <summary>
        /// Approval3, Approval2, Approval1 and Review each get a CheckBox plus a TextBox for a
        /// custom label.
        /// </summary>
        private CheckBox ckFormWorkflowAllowApproval3CustomLabelShow;
        private TextBox txFormWorkflowAllowApproval3CustomLabel;
        private Label label45;
        private CheckBox ckFormWorkflowAllowApproval2CustomLabelShow;
        private TextBox txFormWorkflowAllowApproval2CustomLabel;
        private Label label44;
        private CheckBox ckFormWorkflowAllowApproval1CustomLabelShow;
        private TextBox txFormWorkflowAllowApproval1CustomLabel;
        private Label label43;
        private CheckBox ckFormWorkflowAllowReviewCustomLabelShow;
        private TextBox txFormWorkflowAllowReviewCustomLabel;
        private GroupBox gpUrlLinks;
        /// <summary>
        /// The three web channel groups (Grid, EntryForm and DashPage) each pair a TextBox with a
        /// Button.
        /// </summary>
        private TextBox txWebChannelUrlGrid;
        private Label label48;
        private TextBox txWebChannelUrlEntryForm;
        private Label label47;
        private Button btWebChannelUrlGrid;
        private Button btWebChannelUrlEntryForm;
        private Button btWebChannelUrlDashPage;
        private TextBox txWebChannelUrlDashPage;
        private Label label49;
        private GroupBox gpFormImage;
        /// <summary>
        /// The two image slots mirror each other: a Load, Clear and Link button, a PictureBox and a
        /// name label per slot.
        /// </summary>
        private Button btStylingImageLoad1;
        private Button btStylingImageClear1;
        private PictureBox pcStylingImage1;
        private Label lbStylingImageName2;
        private Label lbStylingImageName1;
        private PictureBox pcStylingImage2;
        private Button btStylingImageClear2;
        private Button btStylingImageLoad2;
        private Button btStylingImageLink2;
        private Button btStylingImageLink1;
        private GroupBox gpFormWorkflowDelete;
        private Button btFormWorkflowAllowDeleteTasks;
        private TextBox txFormWorkflowAllowDeleteTasks;
        private Label label50;
        private GroupBox gpReportPack;
        /// <summary>
        /// The report pack has four rows (Scheduler, DashPage, Publisher and ReportRows), each with
        /// a TextBox and Import, Clear and Export buttons; the Publisher row's label is named
        /// lbReportPackPublisherImport.
        /// </summary>
        private TextBox txReportPackScheduler;
        private TextBox txReportPackDashPage;
        private TextBox txReportPackPublisher;
        private Label lbReportPackScheduler;
        private Label lbReportPackDashPage;
        private Label lbReportPackPublisherImport;
        private Button btReportPackPublisherImport;
        private Button btReportPackSchedulerImport;
        private Button btReportPackDashPageImport;
        private Button btReportPackSchedulerClear;
        private Button btReportPackDashPageClear;
        private Button btReportPackPublisherClear;
        private Button btReportPackSchedulerExport;
        private Button btReportPackDashPageExport;
        private Button btReportPackPublisherExport;
        private Button btReportPackReportRowsExport;
        private Button btReportPackReportRowsClear;
        private Button btReportPackReportRowsImport;
        private TextBox txReportPackReportRows;
        private Label lbReportPackReportRows;
        private GroupBox gpFormJavaScript;
        /// <summary>
        /// Four JavaScript buttons are declared: Submit, Library, Validate and Setup.
        /// </summary>
        private Button btJsFormSubmit;
        private Button btJsFormLibrary;
        private Button btJsFormValidate;
        private Button btJsFormSetup;
        private CheckBox ckFormSecurityReadOnlyCondition;
        /// <summary>
        /// txFormSecurityReadOnlyCondition is a ComboBox despite its tx prefix; with the default
        /// DropDown style its Text can hold typed text that is not among its Items.
        /// </summary>
        private ComboBox txFormSecurityReadOnlyCondition;
    }
}
