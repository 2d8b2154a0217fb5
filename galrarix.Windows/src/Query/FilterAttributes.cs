/*
 * A modal WinForms dialog for viewing and editing the attributes of a query filter item. A Display
 * overload stores the caller's session, gateway, query items, filter item, modes, parent control
 * and localization in fields, then opens the form with ShowDialog. When the form first appears,
 * its Shown handler loads the shared image list, translates the form, applies DPI scaling and then
 * calls the parameterless Display. The context fields must be assigned before ShowDialog, because
 * the Shown handler and the text helpers read them. The text helpers fall back to the untranslated
 * text when no localization is supplied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Gateway;
using galrarix.DataProvider;
using galrarix.Query.Command;
using galrarix.Windows.Library;

namespace galrarix.Windows.Query
{
    public partial class FilterAttributes : Form
    {
        /// <summary>
        /// Set by the Display overloads. When it is null, Display returns Cancel without showing
        /// the form.
        /// </summary>
        private Item _queryItem;
        private Item _queryItemResolved;
        private FilterItem _filterItem;
        private bool _displayMode;
        private bool _singleValuesOnly;
        private bool _singleValuesOnlyBehaviour;
        private UserControls.QueryDefineAdditionalModes _modes;
        private UserControls.QueryDefine _parentControl;
        private Gateway.Main _gateway;
        /// <summary>
        /// The session identifier passed to Display. It is kept with the gateway so that later
        /// handlers can reach it.
        /// </summary>
        private Guid _userSessionID;
        /// <summary>
        /// This is optional. When it is null, the Shown handler skips translation and both
        /// LanguageTextGet overloads return text built from their arguments.
        /// </summary>
        private Localization _localization;
        private System.ComponentModel.IContainer components;
        private Button btOK;
        private System.Windows.Forms.ImageList imageListMain;
        private Button btCancel;
        private TabControl tabAttributes;
        private TabPage tbQuerySettings;
        private TabPage tbFilterAtttributes;
        private Label lbValue2;
        private TextBox txValue2;
        private Label LbValue;
        private TextBox txValue1;
        private ComboBox cbOperators;
        private Label lbOperators;
        private CheckBox ckCaseInsensitive;
        private GroupBox gpFilterLogicOps;
        private RadioButton opLogicOpAnd;
        private RadioButton opLogicOpOr;
        private RadioButton opLogicOpAuto;
        private GroupBox gpFilterGrouping;
        private NumericUpDown upGroupingBracketsClose;
        private NumericUpDown upGroupingBracketsOpen;
        private Label label2;
        private Label label1;
        private Button btHelp;
        private GroupBox gpTop;
        private RadioButton opTopNone;
        private RadioButton opTopPercent;
        private RadioButton opTopRows;
        private Label lbTopPercentage;
        private NumericUpDown upTopPercentage;
        private NumericUpDown upTopRows;
        private CheckBox ckDistinctMode;
        private TextBox txName;
        private Label lbName;
        private TabPage tbFilterFunctions;
        private GroupBox gpDateOptions;
        private RadioButton opDateWeekDay;
        private RadioButton opDateQuarter;
        private RadioButton opDateDayOfYear;
        private RadioButton opDateDay;
        private RadioButton opDateWeek;
        private RadioButton opDateMonth;
        private RadioButton opDateYear;
        private RadioButton opDateNone;
        private GroupBox gpStringOptions;
        private GroupBox gpStringSegment;
        private TextBox txStringSubStringLength;
        private TextBox txStringSubstringPosition;
        private Label lbStringSubStringLength;
        private Label lbStringSubstringPosition;
        private RadioButton opStringSubString;
        private RadioButton opStringNone;
        private TextBox txDescription;
        private Label lbDescription;
        private CheckBox ckPromptOnly;
        private Button btSubQueryEdit;
        private Button btSubQueryDelete;
        private NumericUpDown spSuppressReportingColumnsUpTo;
        private CheckBox ckSuppressReportingColumns;
        private GroupBox gpHaving;
        private RadioButton opHavingMax;
        private RadioButton opHavingMin;
        private RadioButton opHavingCount;
        private RadioButton opHavingSum;
        private RadioButton opHavingNone;
        private RadioButton opHavingAverage;
        private RadioButton opTimePart;
        private RadioButton opDatePart;
        private RadioButton opDateYearMonth;
        private RadioButton opDateYearQuarter;
        private Button btValue1ExpressionLookup;
        private Button btValue2ExpressionLookup;
        private ToolTip toolTip1;
        private CheckBox ckCacheResults;
        private GroupBox grCacheRefresh;
        private NumericUpDown spRefreshSeconds;
        private Label lbRefreshSeconds;
        private NumericUpDown spRefreshMinutes;
        private Label lbRefreshMinutes;
        private NumericUpDown spRefreshHours;
        private Label lbRefreshHours;
        private NumericUpDown spRefreshDays;
        private Label lbRefreshDays;
        private RadioButton opHavingAverageDistinct;
        private RadioButton opHavingCountDistinct;
        private RadioButton opHavingSumDistinct;
        private RadioButton opHourPart;
        private RadioButton opDateTime;
        private RadioButton opDateWeekMonday;
        private RadioButton opDateWeekSunday;
        private GroupBox gpSubQueries;
        private RadioButton opSubQueryLookupRestricts;
        private RadioButton opSubQueryForLookup;
        private RadioButton opSubQueryDefault;
        private CheckBox ckMandatory;
        private CheckBox ckSuppressZeroRows;
        private GroupBox gpPickListCustom;
        private Button btPicklistCustomEdit;
        private TextBox txPickListCustom;
        private TextBox txComments;
        private Label lbComments;
        private Label lbSysFieldLabel;
        private Label lbFilterPickListCustomList;
        private CheckBox ckShowInPicklistShowDescription;
        private CheckBox ckSubQueryLookupUseFirstValue;
        private CheckBox ckShowInPicklistAllowAnyValues;
        private CheckBox ckShowInPicklistMultiSelect;
        private GroupBox gpFilterOptions;
        private RadioButton opPromptsAutoComplete;
        private RadioButton opPromptShowInPicklist;
        private CheckBox ckShowInPicklistStatic;
        private RadioButton opPromptsDefault;
        private CheckBox ckApplyToSqlJoin;
        private GroupBox gpFilterOther;
        private CheckBox ckRemoveAllFromLookups;
        private CheckBox ckFilterLock;
        private TextBox txFilterWidth;
        private Label lbFilterWidth;
        private CheckBox ckSeriesUseLookup;
        private RadioButton opDateTimeUtc;
        private CheckBox ckFilterMappingExclude;
        private GroupBox gpBehaviour;
        private CheckBox ckBehaviourHidden;
        private RadioButton opBehaviourSingle;
        private RadioButton opBehaviourDefault;
        private CheckBox ckFilterWhenBlankUseDefault;
        private ComboBox txFilterWhenBlankUseDefault;
        private Label label4;
        private Label label3;
        private TextBox txCheckBoxNo;
        private TextBox txCheckBoxYes;
        private RadioButton opPromptCheckbox;
        private CheckBox ckFilterValueListBasedOnDescription;
        private GroupBox gpPeriodOptions;
        private RadioButton opPeriodOptionsCustom;
        private RadioButton opPeriodOptionsDefault;
        private Label label5;
        private NumericUpDown spPeriodOptionsFinStartMonth;
        private Label label7;
        private Label lbFormatPeriodPreview;
        private Label label6;
        private ComboBox cbPeriodOptionsFormat;
        private ComboBox cbTotalCaption;
        private Label lbTableTotalCaption;
        private CheckBox ckSuppressTotalRow;
        private GroupBox grFilterPane;
        private Label lbCustomPaneFormat;
        private ComboBox cbFilterPaneState;
        private Label label8;
        private ComboBox txFormatCustom;
        private ComboBox cbFilterPanelComponent;
        private Label lbFilterPanelComponent;
        private ComboBox cbLocalDatasetAffinity;
        private Label lbLocalDatasetAffinity;
        private CheckBox ckWildCardSearch;

        /// <summary>
        /// Builds only the designer controls. Every context field keeps its default value until one
        /// of the Display overloads assigns it.
        /// </summary>
        public FilterAttributes()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Opens the dialog without a filter item or a parent control, passing null for both to the
        /// full overload.
        /// </summary>
        public DialogResult Display(Guid userSessionID, Gateway.Main gateway, Item queryItem, Item queryItemResolved, UserControls.QueryDefineAdditionalModes modes, Localization localization)
        {
            return Display(userSessionID, gateway, queryItem, queryItemResolved, null, modes, null, localization);
        }

        /// <summary>
        /// Each context field is assigned before ShowDialog, so the Shown handler that runs during
        /// ShowDialog already sees them. The method returns the dialog's result. It returns Cancel
        /// when queryItem is null or when any step throws.
        /// </summary>
        public DialogResult Display(Guid userSessionID, Gateway.Main gateway, Item queryItem, Item queryItemResolved, FilterItem filterItem, UserControls.QueryDefineAdditionalModes modes, UserControls.QueryDefine parentControl, Localization localization)
        {
            try
            {
                _queryItem = queryItem;
                _queryItemResolved = queryItemResolved;
                _filterItem = filterItem;
                _gateway = gateway;
                _modes = modes;
                _userSessionID = userSessionID;
                _parentControl = parentControl;
                _localization = localization;

                // The Cancel button image is set up before the null check, so it is configured
                // even when the dialog is never shown. The image list itself is filled only later,
                // in the Shown handler.
                btCancel.ImageAlign = ContentAlignment.MiddleRight;
                btCancel.ImageList = imageListMain;
                btCancel.ImageKey = "Delete";

                // The fields have already been overwritten at this point, so a call with a null
                // queryItem still replaces the previous context before returning Cancel.
                if ((_queryItem == null))
                {
                    return DialogResult.Cancel;
                }

                // Blocks until the form closes. The Shown event fires during this call, so the
                // setup in QueryFilterAttributes_Shown runs before the user can interact with the
                // form.
                return ShowDialog();

            }

            catch (Exception ex)
            {
                // The error source is the type's full name plus the method name. Returning Cancel
                // afterwards lets callers treat a failure the same as the user dismissing the
                // dialog.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Runs when the form first appears. The order matters: images are loaded before the
        /// sub-query buttons are given their keys, and translation and DPI scaling both finish
        /// before the parameterless Display runs.
        /// </summary>
        private void QueryFilterAttributes_Shown(object sender, EventArgs e)
        {
            try
            {
                // Fills imageListMain, which is the same list the Cancel button was given in the
                // Display overload.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                btSubQueryEdit.ImageList = imageListMain;
                btSubQueryEdit.ImageKey = "QueryBuilder";
                btSubQueryDelete.ImageList = imageListMain;
                btSubQueryDelete.ImageKey = "Delete";

                // Translation is skipped when no localization was passed, which leaves the
                // designer captions and tooltips as they are.
                if ((_localization != null))
                {
                    _localization.TranslateWinForm(this, toolTip1);
                }

                galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btCancel, tabAttributes);
                Display();
            }

            catch (Exception ex)
            {
                // The error is shown to the user, but the form is not closed, so the dialog stays
                // open in whatever state the setup reached.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns the text unchanged when there is no localization. Otherwise it returns the
        /// localization's lookup for that text.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if ((_localization == null))
            {
                return text;
            }
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without localization, p1 is appended after a single space. For example, text "Rows" with
        /// p1 "5" gives "Rows 5". With an empty or null p1, the value " " + p1 trims to an empty
        /// string, so the result is just "Rows" with no trailing space.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if ((_localization == null))
            {
                return text + (" " + p1).TrimStart();
            }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// These are literal placeholder captions held per instance. Unlike display text passed
        /// through LanguageTextGet, they are not translated at this point.
        /// </summary>
        private string _totalBlank = "<blank>";
        private string _totalDefault = "<default>";
    }
}
