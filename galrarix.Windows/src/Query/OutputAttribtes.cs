/*
 * Holds the state of a modal dialog that edits the attributes of one query output item, with one
 * field for each of its designer controls. Display stores the session, gateway, localization,
 * modes, category, item and parent editor, then shows the form modally. The Shown handler runs
 * once to set up images, translation and DPI scaling, and then fills the controls from those
 * stored fields. ProductSupports checks whether the item's product blocks a function code, and the
 * LanguageTextGet overloads return untranslated text when no localization was supplied.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

using galrarix.Debug;
using galrarix.Library;
using galrarix.Windows.Library;
using galrarix.Query.Command;
using System.Data.Common;
using System.Drawing;
using galrarix.Query.Publish;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Query
{
    public partial class OutputAttribtes : Form
    {
        /// <summary>
        /// Display assigns this and _outputItem before the form is shown, so the null-forgiving
        /// defaults are only seen if code runs before Display.
        /// </summary>
        private galrarix.Query.Command.Item _queryItem = null!;
        private galrarix.Query.Command.OutputItem _outputItem = null!;
        private bool _displayMode;
        private Category _category = Category.None;
        private Guid _userSessionID;
        /// <summary>
        /// Set only by the constructor that takes modes; it is a different field from _modes, which
        /// Display assigns.
        /// </summary>
        private QueryDefineAdditionalModes _defineAdditionalModes = null!;
        private Gateway.Main _gateway = null!;
        /// <summary>
        /// Assigned from the modes argument of Display on every call.
        /// </summary>
        private QueryDefineAdditionalModes _modes = null!;
        private QueryDefine _parentControl = null!;
        /// <summary>
        /// Holds the values of the Publish Color enum, read once when the form is built so later
        /// code does not call Enum.GetValues again.
        /// </summary>
        private readonly Array _colorList = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
        bool _findDisplayMode;
        private Localization _localization;
        public bool _applyToAllOutputsNum;
        public bool _applyToAllOutputsHeader;
        public bool _applyToAllOutputsDate;
        public bool _applyToAllOutputsPeriod;
        public bool _applyToAllOutputsTotalRows;
        public OutputFormat _applyToAllOutputFormat;
        public OutputFormatTotalRowList _applyToAllOutputRowList;
        public OutputFormatTotalRowList _totalRowList;
        /// <summary>
        /// Makes the Shown handler's setup run only once for this form instance.
        /// </summary>
        private bool _shownDone;
        private bool _outputFiltersItemCheckedActive;
        private bool _resizingActive;
        private bool _resizingDone;
        private bool _totalRowColorSetSuppress;

        private TabControl tabControl1;
        private TabPage tabGeneral;
        private TabPage tabSorting;
        private TabPage tabFunctions;
        private Button btOK;
        private TextBox txCaption;
        private CheckBox ckCustomiseCaption;
        private CheckBox ckCustomiseHeader;
        private TextBox txHeader;
        private System.Windows.Forms.ImageList imageListMain;
        private GroupBox gpAggregations;
        private RadioButton opAggregationNone;
        private RadioButton opAggregationSum;
        private RadioButton opAggregationMax;
        private RadioButton opAggregationMin;
        private RadioButton opAggregationAverage;
        private RadioButton opAggregationCount;
        private GroupBox gpNumberOptions;
        private RadioButton opScaleReverseSign;
        private RadioButton opScaleAbsolute;
        private RadioButton opScaleNone;
        private GroupBox gpScalingFactor;
        private RadioButton opScaleScale;
        private TextBox txNumberScalingFactor;
        private Button cmSortRemove;
        private Button cmSortAdd;
        private ListView lvSorted;
        private ListView lvUnsorted;
        private Button cmSortMoveDown;
        private Button cmSortMoveUp;
        private Button cmSortAscending;
        private Button cmSortDescending;
        private GroupBox gpDateOptions;
        private RadioButton opDateYear;
        private RadioButton opDateNone;
        private RadioButton opDateDay;
        private RadioButton opDateWeek;
        private RadioButton opDateMonth;
        private RadioButton opDateDayOfYear;
        private RadioButton opDateWeekDay;
        private RadioButton opDateQuarter;
        private GroupBox gpStringOptions;
        private GroupBox gpStringSegment;
        private TextBox txStringSubstringPosition;
        private Label lbStringSubStringLength;
        private Label lbStringSubstringPosition;
        private RadioButton opStringSubString;
        private RadioButton opStringNone;
        private TextBox txStringSubStringLength;
        private TabPage tabEvalExpression;
        private Label LbExpressionFormula;
        private TextBox txExpressionCode;
        private Label LbExpressionUniqueCode;
        private Label LbExpressionObjects;
        private System.Windows.Forms.TreeView tvExpressionList;
        private Label lbExpressionDataType;
        private ComboBox cbExpressionDataType;
        private Button btHelp;
        private ComboBox cbShowTotal;
        private Label lbShowTotal;
        private GroupBox grOutputFilters;
        private ListView lvOutputFilters;
        private CheckBox ckAllowNullValues;
        private TabPage tabRanking;
        private GroupBox grRankingDetails;
        private GroupBox grRankingLocation;
        private ListView lvRanking;
        private RadioButton opRankingLocationTop;
        private ComboBox cbRankingFilterName;
        private Label lbRankingFilterName;
        private TextBox txRankingDescription;
        private Label lbRankingDescription;
        private RadioButton opRankingLocationBottom;
        private Button btRankingDelete;
        private Button btRankingNew;
        private RadioButton opRankingLocationDefault;
        private TextBox txName;
        private Label lbName;
        private Button btSubQueryEdit;
        private Label lbCaptionOrginal;
        private Label lbHeaderOrginal;
        private TabPage tabFormatting;
        private CheckBox ckFormatNumber;
        private GroupBox grFormatNumber;
        private Label lbFormatCurrencyPrefix;
        private ComboBox cbFormatCurrency;
        private Label label1;
        private NumericUpDown spFormatNumberDecimalPlaces;
        private Label lbFormatNumber1000Sep;
        private Label lbFormatNumberSep;
        private ComboBox cbFormatNumber1000Sep;
        private ComboBox cbFormatNumberSep;
        private CheckBox ckFormatNumberShowNegInBrackets;
        private CheckBox ckFormatNumberShowNegInRed;
        private GroupBox grFormatDate;
        private CheckBox ckFormatDate;
        private ComboBox cbFormatDate;
        private ComboBox cbFormatNumberSuffix;
        private Label lbFormatNumberSuffix;
        private CheckBox ckFormatNumberShowZeros;
        private Label lbFormatDatePreview;
        private Label lbFormatDateSample;
        private SplitContainer splitContainerExpression;
        private Button btFiltedOutputsSetDynamicDriver;
        private Button btFiltedOutputsClearDynamicDriver;
        private RadioButton opTimePart;
        private RadioButton opDatePart;
        private RadioButton opDateYearMonth;
        private RadioButton opDateYearQuarter;
        private GroupBox gpLookupColumns;
        private RadioButton opLookupDescription;
        private RadioButton opLookupCode;
        private Button btCaptionExpressionLookup;
        private Button btHeaderExpressionLookup;
        private ToolTip toolTip1;
        private RadioButton opAggregationDistinctSum;
        private RadioButton opAggregationDistinctAverage;
        private RadioButton opAggregationDistinctCount;
        private RadioButton opHourPart;
        private RadioButton opDateTime;
        private RadioButton opDateWeekMonday;
        private RadioButton opDateWeekSunday;
        private Button btFindClose;
        private Label LbFind;
        private TextBox txFind;
        private System.Windows.Forms.TreeView tvFind;
        private Label lbCustomFormatingExcelWarning;
        private GroupBox gpGroupingOptions;
        private Button btSystemProperties;
        private Label lbExcelGroupingWarning;
        private GroupBox grWidth;
        private NumericUpDown spWidth;
        private CheckBox ckWidthCustomize;
        private Label label2;
        private Label lbTitleAlignment;
        private ComboBox cbAlign;
        private EditExpression txExpressionBuffer;
        private GroupBox gpVisibility;
        private RadioButton opVisibleObscured;
        private RadioButton opVisibleHidden;
        private RadioButton opVisible;
        private RadioButton ckGroupingBasic;
        private RadioButton ckGroupingCollapsed;
        private RadioButton ckGroupingExpand;
        private RadioButton ckGroupingNone;
        private ComboBox cbCustomizeFontColor;
        private Label label3;
        private ComboBox cbCustomizeBackColor;
        private Label lbReportPromptBackColor;
        private GroupBox gpMapping;
        private TextBox txMappingFilterMapList;
        private ComboBox cbMappingFilterMapType;
        private TextBox txMappingCustomList;
        private RadioButton opMappingCustom;
        private RadioButton opMappingFilterMap;
        private RadioButton opMappingNone;
        private Button btMappingFilterMapList;
        private ComboBox cbMappingFilterMapReturnValue;
        private Label label4;
        private Label lbFilterMapFilterMapList;
        private Label lbFilterMapDriver;
        private RadioButton opDateTimeUtc;
        private Button btApplyToAllOutputsMisc;
        private Button btApplyToAllOutputsDates;
        private Button btApplyToAllOutputsNums;
        private CheckBox ckFormatPeriods;
        private GroupBox grFormatPeriods;
        private NumericUpDown spFormatPeriodsFinStartMonth;
        private Label label7;
        private Button btApplyToAllOutputsPeriods;
        private Label lbFormatPeriodPreview;
        private Label label6;
        private ComboBox cbFormatPeriods;
        private CheckBox ckTotalRowCustomize;
        private GroupBox grTotalRow;
        private Button btApplyToAllOutputsTotal;
        private ComboBox cbTotalFontColor;
        private Label label5;
        private ComboBox cbTotalBackColor;
        private Label label8;
        private RadioButton opTotalLevelTotal4;
        private RadioButton opTotalLevelTotal3;
        private RadioButton opTotalLevelTotal2;
        private RadioButton opTotalLevelTotal1;
        private RadioButton opTotalLevelTotalGrand;
        private RadioButton opTotalLevelTotal;
        private RadioButton opTotalLevelData;

        /// <summary>
        /// Selects a category for the dialog; it is passed to Display and kept in _category, which
        /// starts as None.
        /// </summary>
        public enum Category
        {
            None,
            Query,
            Sorting,
            Functions,
            ExpressionList,
            Formatting
        }


        /// <summary>
        /// Builds the designer controls only; Display must still be called to supply the item,
        /// gateway and localization the dialog reads.
        /// </summary>
        public OutputAttribtes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the controls and keeps the supplied modes in _defineAdditionalModes; Display
        /// later sets the separate _modes field.
        /// </summary>
        public OutputAttribtes(QueryDefineAdditionalModes defineAdditionalModes)
        {
            InitializeComponent();
            _defineAdditionalModes = defineAdditionalModes;
        }

        /// <summary>
        /// Every argument is stored before any check, so the fields hold the latest call's values
        /// even when the method returns Cancel. If either item is null, the form is never shown.
        /// Otherwise ShowDialog blocks until the user closes the form, and its result is returned.
        /// Any exception is logged under the class and method name and turned into Cancel.
        /// </summary>
        public DialogResult Display(Guid userSessionID, Gateway.Main gateway, Localization localization, QueryDefineAdditionalModes modes, Category category, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.OutputItem outputItem, QueryDefine parentControl)
        {

            try
            {
                _queryItem = queryItem;
                _outputItem = outputItem;
                _category = category;
                _gateway = gateway;
                _modes = modes;
                _userSessionID = userSessionID;
                _parentControl = parentControl;
                _localization = localization;

                // The Shown handler and ProductSupports read _queryItem, so the dialog is not
                // opened without it.
                if (_queryItem == null)
                    return DialogResult.Cancel;

                // The output item is the thing being edited, so a null item ends the call before
                // the form opens.
                if (_outputItem == null)
                    return DialogResult.Cancel;

                // The Shown event fires during this call, so the setup that depends on the fields
                // above runs only after they have been assigned.
                return ShowDialog();
            }

            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// With no localization, the key text is returned unchanged and used as the display text.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
                return text;

            return _localization.GetText(text);
        }

        /// <summary>
        /// Without localization, the text and parameter are joined with one space. For example,
        /// text "Rows" and p1 "5" give "Rows 5". If p1 is empty, " " trims to nothing, so the
        /// result is just "Rows".
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
                return text + (@" " + p1).TrimStart();

            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Runs the one-time setup when the form first appears, because the fields set by Display
        /// are filled in by then.
        /// </summary>
        private void LookupQueryOutputAttribtes_Shown(object sender, EventArgs e)
        {

            try
            {
                // The flag is set before the setup work starts, so a setup that throws partway is
                // not tried again on a later Shown event.
                if (_shownDone)
                    return;

                _shownDone = true;

                // The hint text goes through LanguageTextGet, so it falls back to the key itself
                // when there is no localization.
                toolTip1.SetToolTip(lvOutputFilters, LanguageTextGet("OutputDynamicListApplyHint"));

                // The shared images are loaded into imageListMain before Display fills the
                // controls that may use them.
                Windows.Library.ImageList.Load(imageListMain);
                
                if (_localization != null)
                {
                    // Translates the form's controls and tooltips, then hands the same
                    // localization to the expression editor control through its own field.
                    _localization.TranslateWinForm(this, toolTip1);
                    txExpressionBuffer._localization = _localization;
                }

                // The DPI adjustment is applied before the controls are filled and before the
                // first resize pass, so layout uses the scaled sizes.
                DpiScaling.WindowsDPIScaleFix(this, btOK, tabControl1);
                // This is the parameterless overload, not the public Display method that opened
                // the form.
                Display();
                // Runs the resize handler once by hand with null arguments, so that handler must
                // not depend on its sender or event arguments.
                OutputAttribtes_Resize(null, null);
            }
            catch (Exception ex)
            {
                // A setup failure is logged and the form stays open, possibly only partly filled.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Returns false only when the item's details are editor MainDetails and the product's
        /// funcLimitations list contains the code exactly, since array Contains compares strings by
        /// ordinal value. In every other case it returns true. For example, limitations {"A","B"}
        /// with code "B" give false, and code "C" gives true.
        /// </summary>
        public bool ProductSupports(string code)
        {
            try
            {
                // Items without details, or with details of another type, have no product to
                // check, so every function is allowed.
                if (_queryItem.details == null)
                    return true;

                if (_queryItem.details is not galrarix.Query.Editor.MainDetails)
                    return true;

                Types.Product.Item product = ((galrarix.Query.Editor.MainDetails)_queryItem.details).product;

                // A null or empty limitation list means the product blocks nothing.
                if (product.funcLimitations == null || product.funcLimitations.Length == 0)
                    return true;
                
                if (product.funcLimitations.Contains(code))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return true;
            }
        }
    }
}
