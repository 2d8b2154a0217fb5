/*
 * Maps a fixed set of icon names to string keys, then uses those keys to load icons and images
 * from Resources for Windows Forms code. Each constant is used twice: as the name handed to
 * Resources when an icon is fetched, and as the key under which Load stores that icon in an
 * ImageList. A control bound to the list can therefore pick an image with the same constant.
 * GetIcon and GetImage pass straight through to Resources, with GetImage adding an ".ico" suffix
 * first. Load first sets the caller's list to a square size and 32-bit depth, then appends one
 * icon for every constant except KeyRadioOptionPrefix, 213 in all, each fetched at that single
 * size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Library {
   /// <summary>
   /// Holds no fields or state of its own, only constants and static methods. Filling one ImageList
   /// has no effect on any other list, and the methods can be called in any order.
   /// </summary>
   public static class Icons {
      /// <summary>
      /// Each value is the exact text sent to Resources and used as the ImageList key. The member
      /// name is never used at run time. Renaming a constant therefore changes nothing, while
      /// changing its value changes both the resource that is fetched and the key that callers must
      /// look up.
      /// </summary>
      public const string KeyProduct = "Product";
      public const string KeyJalraNex = "JalraNex";
      public const string KeyTables = "Tables";
      public const string KeyDictionary = "Dictionary";
      public const string KeySiteSetup = "SiteSetup";
      public const string KeyService = "Service";
      public const string KeyDataModelInstaller = "DataModelInstaller";
      public const string KeyStudio = "Studio";
      public const string KeyExplorer = "Explorer";
      public const string KeyDrilldownSummary = "DrilldownSummary";
      public const string KeyDrilldownDetail = "DrilldownDetail";
      public const string KeyDrillThrough = "DrillThrough";
      public const string KeyDrillThroughLink = "DrillThroughLink";
      public const string KeyDrillLink = "DrillLink";
      public const string KeyClientSetup = "ClientSetup";
      public const string KeyQueryBuilder = "QueryBuilder";
      public const string KeyNew = "New";
      public const string KeyFeeds = "Feeds";
      public const string KeyPivot = "Pivot";
      public const string KeyExcel = "Excel";
      public const string KeySpreadsheet = "Spreadsheet";
      public const string KeyWord = "Word";
      public const string KeyPDF = "PDF";
      public const string KeyLock = "Lock";
      public const string KeyKey = "Key";
      public const string KeyRangeRecal = "RangeRecal";
      public const string KeyFormulaToValue = "FormulaToValue";
      public const string KeyLookup = "Lookup";
      public const string KeyLookupSQL = "LookupSQL";
      public const string KeyLookupFixed = "LookupFixed";
      public const string KeyLookupHierarchy = "LookupHierarchy";
      public const string KeyLookupHierarchyLazy = "LookupHierarchyLazy";
      public const string KeySolutions = "Solutions";
      public const string KeyProcesses = "Processes";
      public const string KeyProcessSystem = "ProcessSystem";
      public const string KeyProcessCustom = "ProcessCustom";
      public const string KeyProcessClientSide = "ProcessClientSide";
      public const string KeyFolderOpen = "FolderOpen";
      public const string KeyFolderClosed = "FolderClosed";
      public const string KeyTable = "Table";
      public const string KeyTableWriteback = "TableWriteback";
      public const string KeyTableShared = "TableShared";
      public const string KeyTableColumn = "TableColumn";
      public const string KeyTableRow = "TableRow";
      public const string KeyTableRun = "TableRun";
      public const string KeyView = "View";
      public const string KeyJoin = "Join";
      public const string KeyField = "Field";
      /// <summary>
      /// The Field_ group keeps the underscore in both name and value, so KeyField_Date resolves to
      /// the key "Field_Date". Load adds all sixteen typed variants directly after the plain
      /// KeyField entry.
      /// </summary>
      public const string KeyField_String = "Field_String";
      public const string KeyField_Text = "Field_Text";
      public const string KeyField_Date = "Field_Date";
      public const string KeyField_DateTime = "Field_DateTime";
      public const string KeyField_Time = "Field_Time";
      public const string KeyField_Period = "Field_Period";
      public const string KeyField_Number = "Field_Number";
      public const string KeyField_Currency = "Field_Currency";
      public const string KeyField_Percent = "Field_Percent";
      public const string KeyField_Picture = "Field_Picture";
      public const string KeyField_Sound = "Field_Sound";
      public const string KeyField_ID = "Field_ID";
      public const string KeyField_XML = "Field_XML";
      public const string KeyField_YesNo = "Field_YesNo";
      public const string KeyField_Boolean = "Field_Boolean";
      public const string KeyField_Variant = "Field_Variant";
      public const string KeyGlobal = "Global";
      public const string KeyUser = "User";
      public const string KeyUserWindows = "UserWindows";
      public const string KeyUserAdd = "UserAdd";
      public const string KeyUserGroup = "UserGroup";
      public const string KeyClose = "Close";
      public const string KeyDatabase = "Database";
      /// <summary>
      /// The value here is shortened, so the key stored in an ImageList is "ConnTemplate", not the
      /// member's spelling. The next three connection keys follow the same pattern and resolve to
      /// "ConnEnabled", "ConnDisabled" and "ConnError".
      /// </summary>
      public const string KeyConnectionTemplate = "ConnTemplate";
      public const string KeyConnection = "Connection";
      public const string KeyConnectionEnabled = "ConnEnabled";
      public const string KeyConnectionDisabled = "ConnDisabled";
      public const string KeyConnectionError = "ConnError";
      public const string KeyProperty = "Property";
      public const string KeyRadioOptionOn = "RadioOptionOn";
      public const string KeyRadioOptionOff = "RadioOptionOff";
      /// <summary>
      /// Load never adds this value as an image, so no ImageList key equals "RadioOption". Both
      /// KeyRadioOptionOn and KeyRadioOptionOff begin with this text, so appending "On" or "Off" to
      /// it produces exactly one of those two loaded keys.
      /// </summary>
      public const string KeyRadioOptionPrefix = "RadioOption";
      public const string KeyDelete = "Delete";
      public const string KeyError = "Error";
      public const string KeyRefresh = "Refresh";
      public const string KeyRefresh2 = "Refresh2";
      public const string KeyAudit = "Audit";
      public const string KeyAttribute = "Attribute";
      public const string KeyRow = "Row";
      public const string KeyColumn = "Column";
      public const string KeySortAscending = "SortAscending";
      public const string KeySortDescending = "SortDescending";
      public const string KeyStatusBrown = "StatusBrown";
      public const string KeyStatusGrey = "StatusGrey";
      public const string KeyStatusRed = "StatusRed";
      public const string KeyStatusYellow = "StatusYellow";
      public const string KeyStatusOrange = "StatusOrange";
      public const string KeyStatusBlue = "StatusBlue";
      public const string KeyStatusGreen = "StatusGreen";
      public const string KeyTriangleUp = "TriangleUp";
      public const string KeyTriangleDown = "TriangleDown";
      public const string KeyExpression = "Expression";
      public const string KeyIncludeFile = "IncludeFile";
      public const string KeyFile = "File";
      public const string KeyScript = "Script";
      public const string KeyScriptCSharp = "ScriptCSharp";
      public const string KeyScriptVBasic = "ScriptVBasic";
      public const string KeyVisualStudio = "VisualStudio";
      public const string KeySQL = "SQL";
      public const string KeyStateValueBuffer = "StateValueBuffer";
      public const string KeyStateValueSQL = "StateValueSQL";
      public const string KeySetup = "Setup";
      public const string KeyDebug = "Debug";
      public const string KeyInformation = "Information";
      public const string KeyPrinter = "Printer";
      public const string KeyFind = "Find";
      public const string KeyFilter = "Filter";
      public const string KeyImport = "Import";
      public const string KeyExport = "Export";
      public const string KeySave = "Save";
      public const string KeySaveAs = "SaveAs";
      public const string KeyQueryModeSummaryReport = "QueryModeSummaryReport";
      public const string KeyQueryModeDetailedReport = "QueryModeDetailedReport";
      /// <summary>
      /// The value is "QueryModeAggregation" and differs in spelling from the member name. Code
      /// that looks the image up by literal text must use the value as written here.
      /// </summary>
      public const string KeyQueryModeAggreation = "QueryModeAggregation";
      public const string KeyQueryModeReference = "QueryModeReference";
      public const string KeyQueryModeLookup = "QueryModeLookup";
      public const string KeyCompany = "Company";
      /// <summary>
      /// These values carry an underscore that the member names lack. For example, KeyFormBlue
      /// resolves to "Form_Blue", and the Window_ and Navigate_ constants below do the same.
      /// KeyWindowSideBar resolves to "Window_Sidebar", with a lower-case b.
      /// </summary>
      public const string KeyFormBlue = "Form_Blue";
      public const string KeyFormGreen = "Form_Green";
      public const string KeyFormYellow = "Form_Yellow";
      public const string KeyFormRed = "Form_Red";
      public const string KeyDocument = "Document";
      public const string KeyDocument2 = "Document2";
      public const string KeyChart = "Chart";
      public const string KeyWindow = "Window";
      public const string KeyWindowDialog = "Window_Dialog";
      public const string KeyWindowEdit = "Window_Edit";
      public const string KeyWindowApplication = "Window_Application";
      public const string KeyWindowGear = "Window_Gear";
      public const string KeyWindowNew = "Window_New";
      public const string KeyWindowPreferences = "Window_Preferences";
      public const string KeyWindowSideBar = "Window_Sidebar";
      public const string KeyNavigateBeginning = "Navigate_Beginning";
      public const string KeyNavigateBottom = "Navigate_Bottom";
      public const string KeyNavigateDown = "Navigate_Down";
      public const string KeyNavigateEnd = "Navigate_End";
      public const string KeyNavigateLeft = "Navigate_Left";
      public const string KeyNavigateLeft2 = "Navigate_Left2";
      public const string KeyNavigateRight = "Navigate_Right";
      public const string KeyNavigateRight2 = "Navigate_Right2";
      public const string KeyNavigateTop = "Navigate_Top";
      public const string KeyNavigateUp = "Navigate_Up";
      public const string KeyClock = "Clock";
      public const string KeyClockAlarm = "ClockAlarm";
      public const string KeyHistory = "History";
      public const string KeyPreferences = "Preferences";
      public const string KeyWorker = "Worker";
      public const string KeyBookmark = "Bookmark";
      public const string KeyFactory = "Factory";
      public const string KeyCopy = "Copy";
      public const string KeyArrowDownBlue = "ArrowDownBlue";
      public const string KeyArrowUpBlue = "ArrowUpBlue";
      public const string KeyArrowLeftBlue = "ArrowLeftBlue";
      public const string KeyArrowRightBlue = "ArrowRightBlue";
      public const string KeyArrowDownGreen = "ArrowDownGreen";
      public const string KeyArrowUpGreen = "ArrowUpGreen";
      public const string KeyArrowLeftGreen = "ArrowLeftGreen";
      public const string KeyArrowRightGreen = "ArrowRightGreen";
      public const string KeyArrowDownRed = "ArrowDownRed";
      public const string KeyArrowUpRed = "ArrowUpRed";
      public const string KeyArrowLeftRed = "ArrowLeftRed";
      public const string KeyArrowRightRed = "ArrowRightRed";
      public const string KeyArrowDownRound = "ArrowDownRound";
      public const string KeyArrowUpRound = "ArrowUpRound";
      public const string KeyArrowLeftRound = "ArrowLeftRound";
      public const string KeyArrowRightRound = "ArrowRightRound";
      public const string KeyAttributeNew = "AttributeNew";
      public const string KeyClipboard = "Clipboard";
      public const string KeyCut = "Cut";
      public const string KeyLink = "Link";
      public const string KeyPlus = "Plus";
      public const string KeyTransform = "Transform";
      public const string KeyAddressBook = "AddressBook";
      public const string KeyBell = "Bell";
      public const string KeyBusinessman = "Businessman";
      public const string KeyBusinessman2 = "Businessman2";
      public const string KeyBusinessmen = "Businessmen";
      public const string KeyBox = "Box";
      public const string KeyCalendar = "Calendar";
      public const string KeyCalendarTick = "CalendarTick";
      public const string KeyComponents = "Components";
      public const string KeyCarRed = "CarRed";
      public const string KeyCarBlue = "CarBlue";
      public const string KeyCarGreen = "CarGreen";
      public const string KeyCarGrey = "CarGrey";
      /// <summary>
      /// The value is "Email", not "EMail", so a literal lookup by the member's spelling would not
      /// match the key that Load stores.
      /// </summary>
      public const string KeyEMail = "Email";
      public const string KeyGauge = "Gauge";
      public const string KeyHeart = "Heart";
      public const string KeyIdCard = "IdCard";
      public const string KeyHome = "Home";
      public const string KeyMessages = "Messages";
      public const string KeyMessageEdit = "MessageEdit";
      public const string KeyToolbox = "Toolbox";
      public const string KeyWrench = "Wrench";
      public const string KeyUserMale = "UserMale";
      public const string KeyUserFemale = "UserFemale";
      public const string KeyDataCopy = "DataCopy";
      public const string KeyDataInto = "DataInto";
      public const string KeyDataOut = "DataOut";
      public const string KeyDataNew = "DataNew";
      public const string KeyDataScroll = "DataScroll";
      public const string KeyStar = "Star";
      public const string KeyReplace = "Replace";
      public const string KeyFindNext = "FindNext";
      /// <summary>
      /// The value "selection_recycle" does not follow the pattern of the other keys. It is still
      /// used unchanged as both the resource name and the ImageList key.
      /// </summary>
      public const string KeyRecycle = "selection_recycle";
      public const string KeyFormDesigner = "FormDesigner";

      /// <summary>
      /// Passes the bare key with no size, so the size of the returned Icon is whatever this
      /// overload of Resources.GetIcon yields. Load, by contrast, always passes an explicit size.
      /// </summary>
      public static Icon GetIcon(string code) {
         return Resources.GetIcon(code);
      }

      /// <summary>
      /// Forwards both arguments unchanged. This is the same call Load makes for every entry, so an
      /// icon fetched here with the same size matches the ones in a list filled by Load.
      /// </summary>
      public static Icon GetIcon(string code, int iconSize) {
         return Resources.GetIcon(code, iconSize);
      }

      /// <summary>
      /// Unlike GetIcon, this appends ".ico" before the lookup. GetImage(KeyRecycle) therefore asks
      /// Resources for "selection_recycle.ico", and GetImage(KeyFolderOpen) asks for
      /// "FolderOpen.ico". The call returns an Image rather than an Icon.
      /// </summary>
      public static Image GetImage(string code) {
         return Resources.GetImage(code + ".ico");
      }

      /// <summary>
      /// Uses DpiScaling.iconSmallSize as the pixel size, so the list ends up with square images of
      /// that size. All other work is done by the two-argument overload.
      /// </summary>
      public static void Load(ImageList imageList) {
         Load(imageList, DpiScaling.iconSmallSize);
      }

      /// <summary>
      /// Changes the caller's list in place and returns nothing. A null imageList fails on the
      /// first property read below. Each call appends a fresh set of entries, so calling it twice
      /// on the same list leaves two copies of every key.
      /// </summary>
      public static void Load(ImageList imageList, int iconSize) {
         // Only the height is compared with iconSize. A list at 16x16 with iconSize 16 is left
         // alone, and the same list with iconSize 24 becomes 24x24. A list at 32x16 with iconSize
         // 16 keeps its 32-pixel width, because its height already matches.
         if (imageList.ImageSize.Height != iconSize) {
            imageList.ImageSize = new Size(iconSize, iconSize);
         }
         // Set on every call and before any Add, so the icons appended below are stored at 32 bits
         // per pixel, which keeps their alpha channel instead of reducing them to a lower depth.
         imageList.ColorDepth = ColorDepth.Depth32Bit;

         // Each Add below appends one keyed entry, so indexes follow call order. On a list that
         // starts empty, KeyFolderOpen is index 0, KeyFolderClosed is 1 and KeyFormDesigner is
         // 212. On a list that already holds entries, every index shifts by the starting count.
         var images = imageList.Images;
         // Every entry is fetched with the same iconSize that set ImageSize above. The key and the
         // resource name are the same constant, so the key shown in the list always names the
         // resource it came from.
         images.Add(KeyFolderOpen, Resources.GetIcon(KeyFolderOpen, iconSize));
         images.Add(KeyFolderClosed, Resources.GetIcon(KeyFolderClosed, iconSize));
         images.Add(KeyJalraNex, Resources.GetIcon(KeyJalraNex, iconSize));
         images.Add(KeyProduct, Resources.GetIcon(KeyProduct, iconSize));
         images.Add(KeySiteSetup, Resources.GetIcon(KeySiteSetup, iconSize));
         images.Add(KeyService, Resources.GetIcon(KeyService, iconSize));
         images.Add(KeyDataModelInstaller, Resources.GetIcon(KeyDataModelInstaller, iconSize));
         images.Add(KeyStudio, Resources.GetIcon(KeyStudio, iconSize));
         images.Add(KeyExplorer, Resources.GetIcon(KeyExplorer, iconSize));
         images.Add(KeyDrilldownSummary, Resources.GetIcon(KeyDrilldownSummary, iconSize));
         images.Add(KeyDrilldownDetail, Resources.GetIcon(KeyDrilldownDetail, iconSize));
         images.Add(KeyDrillThrough, Resources.GetIcon(KeyDrillThrough, iconSize));
         images.Add(KeyDrillThroughLink, Resources.GetIcon(KeyDrillThroughLink, iconSize));
         images.Add(KeyDrillLink, Resources.GetIcon(KeyDrillLink, iconSize));
         images.Add(KeyClientSetup, Resources.GetIcon(KeyClientSetup, iconSize));
         images.Add(KeyQueryBuilder, Resources.GetIcon(KeyQueryBuilder, iconSize));
         images.Add(KeyNew, Resources.GetIcon(KeyNew, iconSize));
         images.Add(KeyFeeds, Resources.GetIcon(KeyFeeds, iconSize));
         images.Add(KeyPivot, Resources.GetIcon(KeyPivot, iconSize));
         images.Add(KeyExcel, Resources.GetIcon(KeyExcel, iconSize));
         images.Add(KeySpreadsheet, Resources.GetIcon(KeySpreadsheet, iconSize));
         images.Add(KeyWord, Resources.GetIcon(KeyWord, iconSize));
         images.Add(KeyPDF, Resources.GetIcon(KeyPDF, iconSize));
         images.Add(KeyLock, Resources.GetIcon(KeyLock, iconSize));
         images.Add(KeyKey, Resources.GetIcon(KeyKey, iconSize));
         images.Add(KeyRangeRecal, Resources.GetIcon(KeyRangeRecal, iconSize));
         images.Add(KeyFormulaToValue, Resources.GetIcon(KeyFormulaToValue, iconSize));

         // On an initially empty list, this group occupies indexes 27 to 33: KeyTable at 27,
         // KeyTables at 28 and KeyTableRun at 33. The order is as written, not the order in which
         // the constants are declared.
         images.Add(KeyTable, Resources.GetIcon(KeyTable, iconSize));
         images.Add(KeyTables, Resources.GetIcon(KeyTables, iconSize));
         images.Add(KeyTableWriteback, Resources.GetIcon(KeyTableWriteback, iconSize));
         images.Add(KeyTableShared, Resources.GetIcon(KeyTableShared, iconSize));
         images.Add(KeyTableColumn, Resources.GetIcon(KeyTableColumn, iconSize));
         images.Add(KeyTableRow, Resources.GetIcon(KeyTableRow, iconSize));
         images.Add(KeyTableRun, Resources.GetIcon(KeyTableRun, iconSize));

         // On an empty starting list, KeyView is index 34 and KeyJoin is index 35.
         images.Add(KeyView, Resources.GetIcon(KeyView, iconSize));
         images.Add(KeyJoin, Resources.GetIcon(KeyJoin, iconSize));

         // The plain KeyField entry comes first at index 36 on an empty list, followed by the
         // sixteen typed variants at 37 to 52. Their order here differs from declaration order:
         // Currency is loaded third, for example, although it is declared later.
         images.Add(KeyField, Resources.GetIcon(KeyField, iconSize));
         images.Add(KeyField_String, Resources.GetIcon(KeyField_String, iconSize));
         images.Add(KeyField_Text, Resources.GetIcon(KeyField_Text, iconSize));
         images.Add(KeyField_Currency, Resources.GetIcon(KeyField_Currency, iconSize));
         images.Add(KeyField_Date, Resources.GetIcon(KeyField_Date, iconSize));
         images.Add(KeyField_DateTime, Resources.GetIcon(KeyField_DateTime, iconSize));
         images.Add(KeyField_Time, Resources.GetIcon(KeyField_Time, iconSize));
         images.Add(KeyField_Number, Resources.GetIcon(KeyField_Number, iconSize));
         images.Add(KeyField_Period, Resources.GetIcon(KeyField_Period, iconSize));
         images.Add(KeyField_Percent, Resources.GetIcon(KeyField_Percent, iconSize));
         images.Add(KeyField_ID, Resources.GetIcon(KeyField_ID, iconSize));
         images.Add(KeyField_XML, Resources.GetIcon(KeyField_XML, iconSize));
         images.Add(KeyField_YesNo, Resources.GetIcon(KeyField_YesNo, iconSize));
         images.Add(KeyField_Boolean, Resources.GetIcon(KeyField_Boolean, iconSize));
         images.Add(KeyField_Picture, Resources.GetIcon(KeyField_Picture, iconSize));
         images.Add(KeyField_Sound, Resources.GetIcon(KeyField_Sound, iconSize));
         images.Add(KeyField_Variant, Resources.GetIcon(KeyField_Variant, iconSize));

         // With an empty starting list, KeyGlobal lands at 53 and the four user keys at 54 to 57.
         images.Add(KeyGlobal, Resources.GetIcon(KeyGlobal, iconSize));
         images.Add(KeyUser, Resources.GetIcon(KeyUser, iconSize));
         images.Add(KeyUserWindows, Resources.GetIcon(KeyUserWindows, iconSize));
         images.Add(KeyUserAdd, Resources.GetIcon(KeyUserAdd, iconSize));
         images.Add(KeyUserGroup, Resources.GetIcon(KeyUserGroup, iconSize));

         // These eleven adds, from the lookup keys through KeyProcessClientSide, take indexes 58
         // to 68 on an empty list. KeyDictionary and KeySolutions are loaded here rather than near
         // where they are declared.
         images.Add(KeyLookup, Resources.GetIcon(KeyLookup, iconSize));
         images.Add(KeyLookupFixed, Resources.GetIcon(KeyLookupFixed, iconSize));
         images.Add(KeyLookupHierarchy, Resources.GetIcon(KeyLookupHierarchy, iconSize));
         images.Add(KeyLookupHierarchyLazy, Resources.GetIcon(KeyLookupHierarchyLazy, iconSize));
         images.Add(KeyLookupSQL, Resources.GetIcon(KeyLookupSQL, iconSize));
         images.Add(KeyDictionary, Resources.GetIcon(KeyDictionary, iconSize));
         images.Add(KeySolutions, Resources.GetIcon(KeySolutions, iconSize));
         images.Add(KeyProcesses, Resources.GetIcon(KeyProcesses, iconSize));
         images.Add(KeyProcessSystem, Resources.GetIcon(KeyProcessSystem, iconSize));
         images.Add(KeyProcessCustom, Resources.GetIcon(KeyProcessCustom, iconSize));
         images.Add(KeyProcessClientSide, Resources.GetIcon(KeyProcessClientSide, iconSize));

         // The database and the five connection keys take indexes 69 to 74 on an empty list. They
         // are stored under the shortened values such as "ConnTemplate" and "ConnError".
         images.Add(KeyDatabase, Resources.GetIcon(KeyDatabase, iconSize));
         images.Add(KeyConnectionTemplate, Resources.GetIcon(KeyConnectionTemplate, iconSize));
         images.Add(KeyConnection, Resources.GetIcon(KeyConnection, iconSize));
         images.Add(KeyConnectionEnabled, Resources.GetIcon(KeyConnectionEnabled, iconSize));
         images.Add(KeyConnectionDisabled, Resources.GetIcon(KeyConnectionDisabled, iconSize));
         images.Add(KeyConnectionError, Resources.GetIcon(KeyConnectionError, iconSize));

         // On an empty list, KeyProperty is 75 and KeyClose is 76.
         images.Add(KeyProperty, Resources.GetIcon(KeyProperty, iconSize));
         images.Add(KeyClose, Resources.GetIcon(KeyClose, iconSize));

         // Only the On and Off entries are added, at 77 and 78 on an empty list.
         // KeyRadioOptionPrefix is the one constant with no image of its own.
         images.Add(KeyRadioOptionOn, Resources.GetIcon(KeyRadioOptionOn, iconSize));
         images.Add(KeyRadioOptionOff, Resources.GetIcon(KeyRadioOptionOff, iconSize));

         // These nineteen adds cover the attribute, row, column, action, sort, status and triangle
         // keys, at indexes 79 to 97 on an empty list. The seven status keys are loaded with Green
         // before Blue, the reverse of their declaration order.
         images.Add(KeyAttribute, Resources.GetIcon(KeyAttribute, iconSize));
         images.Add(KeyRow, Resources.GetIcon(KeyRow, iconSize));
         images.Add(KeyColumn, Resources.GetIcon(KeyColumn, iconSize));
         images.Add(KeyDelete, Resources.GetIcon(KeyDelete, iconSize));
         images.Add(KeyError, Resources.GetIcon(KeyError, iconSize));
         images.Add(KeyRefresh, Resources.GetIcon(KeyRefresh, iconSize));
         images.Add(KeyRefresh2, Resources.GetIcon(KeyRefresh2, iconSize));
         images.Add(KeyAudit, Resources.GetIcon(KeyAudit, iconSize));
         images.Add(KeySortAscending, Resources.GetIcon(KeySortAscending, iconSize));
         images.Add(KeySortDescending, Resources.GetIcon(KeySortDescending, iconSize));
         images.Add(KeyStatusBrown, Resources.GetIcon(KeyStatusBrown, iconSize));
         images.Add(KeyStatusGrey, Resources.GetIcon(KeyStatusGrey, iconSize));
         images.Add(KeyStatusRed, Resources.GetIcon(KeyStatusRed, iconSize));
         images.Add(KeyStatusYellow, Resources.GetIcon(KeyStatusYellow, iconSize));
         images.Add(KeyStatusOrange, Resources.GetIcon(KeyStatusOrange, iconSize));
         images.Add(KeyStatusGreen, Resources.GetIcon(KeyStatusGreen, iconSize));
         images.Add(KeyStatusBlue, Resources.GetIcon(KeyStatusBlue, iconSize));
         images.Add(KeyTriangleDown, Resources.GetIcon(KeyTriangleDown, iconSize));
         images.Add(KeyTriangleUp, Resources.GetIcon(KeyTriangleUp, iconSize));

         // The expression, file, script and SQL entries follow at 98 to 105 on an empty list.
         images.Add(KeyExpression, Resources.GetIcon(KeyExpression, iconSize));
         images.Add(KeyIncludeFile, Resources.GetIcon(KeyIncludeFile, iconSize));
         images.Add(KeyFile, Resources.GetIcon(KeyFile, iconSize));
         images.Add(KeyScript, Resources.GetIcon(KeyScript, iconSize));
         images.Add(KeyScriptCSharp, Resources.GetIcon(KeyScriptCSharp, iconSize));
         images.Add(KeyScriptVBasic, Resources.GetIcon(KeyScriptVBasic, iconSize));
         images.Add(KeyVisualStudio, Resources.GetIcon(KeyVisualStudio, iconSize));
         images.Add(KeySQL, Resources.GetIcon(KeySQL, iconSize));

         // On an empty list, the two state-value entries land at 106 and 107.
         images.Add(KeyStateValueBuffer, Resources.GetIcon(KeyStateValueBuffer, iconSize));
         images.Add(KeyStateValueSQL, Resources.GetIcon(KeyStateValueSQL, iconSize));

         // These 48 consecutive adds, from KeySetup to KeyBookmark, fill indexes 108 to 155 on an
         // empty list. This includes the Form_, Window_ and Navigate_ keys, whose stored text
         // contains an underscore.
         images.Add(KeySetup, Resources.GetIcon(KeySetup, iconSize));
         images.Add(KeyDebug, Resources.GetIcon(KeyDebug, iconSize));
         images.Add(KeyInformation, Resources.GetIcon(KeyInformation, iconSize));
         images.Add(KeyPrinter, Resources.GetIcon(KeyPrinter, iconSize));
         images.Add(KeyFind, Resources.GetIcon(KeyFind, iconSize));
         images.Add(KeyQueryModeAggreation, Resources.GetIcon(KeyQueryModeAggreation, iconSize));
         images.Add(KeyQueryModeSummaryReport, Resources.GetIcon(KeyQueryModeSummaryReport, iconSize));
         images.Add(KeyQueryModeDetailedReport, Resources.GetIcon(KeyQueryModeDetailedReport, iconSize));
         images.Add(KeyQueryModeReference, Resources.GetIcon(KeyQueryModeReference, iconSize));
         images.Add(KeyQueryModeLookup, Resources.GetIcon(KeyQueryModeLookup, iconSize));
         images.Add(KeyFilter, Resources.GetIcon(KeyFilter, iconSize));
         images.Add(KeyImport, Resources.GetIcon(KeyImport, iconSize));
         images.Add(KeyExport, Resources.GetIcon(KeyExport, iconSize));
         images.Add(KeySave, Resources.GetIcon(KeySave, iconSize));
         images.Add(KeySaveAs, Resources.GetIcon(KeySaveAs, iconSize));
         images.Add(KeyCompany, Resources.GetIcon(KeyCompany, iconSize));
         images.Add(KeyFormBlue, Resources.GetIcon(KeyFormBlue, iconSize));
         images.Add(KeyFormGreen, Resources.GetIcon(KeyFormGreen, iconSize));
         images.Add(KeyFormYellow, Resources.GetIcon(KeyFormYellow, iconSize));
         images.Add(KeyFormRed, Resources.GetIcon(KeyFormRed, iconSize));
         images.Add(KeyDocument, Resources.GetIcon(KeyDocument, iconSize));
         images.Add(KeyDocument2, Resources.GetIcon(KeyDocument2, iconSize));
         images.Add(KeyChart, Resources.GetIcon(KeyChart, iconSize));
         images.Add(KeyWindow, Resources.GetIcon(KeyWindow, iconSize));
         images.Add(KeyWindowDialog, Resources.GetIcon(KeyWindowDialog, iconSize));
         images.Add(KeyWindowEdit, Resources.GetIcon(KeyWindowEdit, iconSize));
         images.Add(KeyWindowApplication, Resources.GetIcon(KeyWindowApplication, iconSize));
         images.Add(KeyWindowGear, Resources.GetIcon(KeyWindowGear, iconSize));
         images.Add(KeyWindowNew, Resources.GetIcon(KeyWindowNew, iconSize));
         images.Add(KeyWindowPreferences, Resources.GetIcon(KeyWindowPreferences, iconSize));
         images.Add(KeyWindowSideBar, Resources.GetIcon(KeyWindowSideBar, iconSize));
         images.Add(KeyNavigateBeginning, Resources.GetIcon(KeyNavigateBeginning, iconSize));
         images.Add(KeyNavigateBottom, Resources.GetIcon(KeyNavigateBottom, iconSize));
         images.Add(KeyNavigateDown, Resources.GetIcon(KeyNavigateDown, iconSize));
         images.Add(KeyNavigateEnd, Resources.GetIcon(KeyNavigateEnd, iconSize));
         images.Add(KeyNavigateLeft, Resources.GetIcon(KeyNavigateLeft, iconSize));
         images.Add(KeyNavigateLeft2, Resources.GetIcon(KeyNavigateLeft2, iconSize));
         images.Add(KeyNavigateRight, Resources.GetIcon(KeyNavigateRight, iconSize));
         images.Add(KeyNavigateRight2, Resources.GetIcon(KeyNavigateRight2, iconSize));
         images.Add(KeyNavigateTop, Resources.GetIcon(KeyNavigateTop, iconSize));
         images.Add(KeyNavigateUp, Resources.GetIcon(KeyNavigateUp, iconSize));
         images.Add(KeyClock, Resources.GetIcon(KeyClock, iconSize));
         images.Add(KeyClockAlarm, Resources.GetIcon(KeyClockAlarm, iconSize));
         images.Add(KeyHistory, Resources.GetIcon(KeyHistory, iconSize));
         images.Add(KeyPreferences, Resources.GetIcon(KeyPreferences, iconSize));
         images.Add(KeyWorker, Resources.GetIcon(KeyWorker, iconSize));
         images.Add(KeyFactory, Resources.GetIcon(KeyFactory, iconSize));
         images.Add(KeyBookmark, Resources.GetIcon(KeyBookmark, iconSize));

         // KeyCopy is 156 and the sixteen arrow keys are 157 to 172 on an empty list, loaded in
         // Blue, Green, Red, Round order with Down, Up, Left, Right inside each colour.
         images.Add(KeyCopy, Resources.GetIcon(KeyCopy, iconSize));
         images.Add(KeyArrowDownBlue, Resources.GetIcon(KeyArrowDownBlue, iconSize));
         images.Add(KeyArrowUpBlue, Resources.GetIcon(KeyArrowUpBlue, iconSize));
         images.Add(KeyArrowLeftBlue, Resources.GetIcon(KeyArrowLeftBlue, iconSize));
         images.Add(KeyArrowRightBlue, Resources.GetIcon(KeyArrowRightBlue, iconSize));
         images.Add(KeyArrowDownGreen, Resources.GetIcon(KeyArrowDownGreen, iconSize));
         images.Add(KeyArrowUpGreen, Resources.GetIcon(KeyArrowUpGreen, iconSize));
         images.Add(KeyArrowLeftGreen, Resources.GetIcon(KeyArrowLeftGreen, iconSize));
         images.Add(KeyArrowRightGreen, Resources.GetIcon(KeyArrowRightGreen, iconSize));
         images.Add(KeyArrowDownRed, Resources.GetIcon(KeyArrowDownRed, iconSize));
         images.Add(KeyArrowUpRed, Resources.GetIcon(KeyArrowUpRed, iconSize));
         images.Add(KeyArrowLeftRed, Resources.GetIcon(KeyArrowLeftRed, iconSize));
         images.Add(KeyArrowRightRed, Resources.GetIcon(KeyArrowRightRed, iconSize));
         images.Add(KeyArrowDownRound, Resources.GetIcon(KeyArrowDownRound, iconSize));
         images.Add(KeyArrowUpRound, Resources.GetIcon(KeyArrowUpRound, iconSize));
         images.Add(KeyArrowLeftRound, Resources.GetIcon(KeyArrowLeftRound, iconSize));
         images.Add(KeyArrowRightRound, Resources.GetIcon(KeyArrowRightRound, iconSize));

         // The editing keys from KeyAttributeNew to KeyTransform take indexes 173 to 178 on an
         // empty list.
         images.Add(KeyAttributeNew, Resources.GetIcon(KeyAttributeNew, iconSize));
         images.Add(KeyClipboard, Resources.GetIcon(KeyClipboard, iconSize));
         images.Add(KeyCut, Resources.GetIcon(KeyCut, iconSize));
         images.Add(KeyLink, Resources.GetIcon(KeyLink, iconSize));
         images.Add(KeyPlus, Resources.GetIcon(KeyPlus, iconSize));
         images.Add(KeyTransform, Resources.GetIcon(KeyTransform, iconSize));

         // On an empty list, KeyAddressBook through KeyCalendarTick take indexes 179 to 186.
         images.Add(KeyAddressBook, Resources.GetIcon(KeyAddressBook, iconSize));
         images.Add(KeyBell, Resources.GetIcon(KeyBell, iconSize));
         images.Add(KeyBusinessman, Resources.GetIcon(KeyBusinessman, iconSize));
         images.Add(KeyBusinessman2, Resources.GetIcon(KeyBusinessman2, iconSize));
         images.Add(KeyBusinessmen, Resources.GetIcon(KeyBusinessmen, iconSize));
         images.Add(KeyBox, Resources.GetIcon(KeyBox, iconSize));
         images.Add(KeyCalendar, Resources.GetIcon(KeyCalendar, iconSize));
         images.Add(KeyCalendarTick, Resources.GetIcon(KeyCalendarTick, iconSize));

         // KeyComponents sits alone at index 187 on an empty list.
         images.Add(KeyComponents, Resources.GetIcon(KeyComponents, iconSize));

         // These thirteen adds, from the four car colours through KeyWrench, take indexes 188 to
         // 200 on an empty list. KeyEMail is stored under "Email".
         images.Add(KeyCarRed, Resources.GetIcon(KeyCarRed, iconSize));
         images.Add(KeyCarBlue, Resources.GetIcon(KeyCarBlue, iconSize));
         images.Add(KeyCarGreen, Resources.GetIcon(KeyCarGreen, iconSize));
         images.Add(KeyCarGrey, Resources.GetIcon(KeyCarGrey, iconSize));
         images.Add(KeyEMail, Resources.GetIcon(KeyEMail, iconSize));
         images.Add(KeyGauge, Resources.GetIcon(KeyGauge, iconSize));
         images.Add(KeyHeart, Resources.GetIcon(KeyHeart, iconSize));
         images.Add(KeyIdCard, Resources.GetIcon(KeyIdCard, iconSize));
         images.Add(KeyHome, Resources.GetIcon(KeyHome, iconSize));
         images.Add(KeyMessages, Resources.GetIcon(KeyMessages, iconSize));
         images.Add(KeyMessageEdit, Resources.GetIcon(KeyMessageEdit, iconSize));
         images.Add(KeyToolbox, Resources.GetIcon(KeyToolbox, iconSize));
         images.Add(KeyWrench, Resources.GetIcon(KeyWrench, iconSize));

         // On an empty list, KeyUserMale is 201 and KeyUserFemale is 202. Both are separate from
         // the KeyUser group loaded earlier.
         images.Add(KeyUserMale, Resources.GetIcon(KeyUserMale, iconSize));
         images.Add(KeyUserFemale, Resources.GetIcon(KeyUserFemale, iconSize));

         // The five data keys take indexes 203 to 207 on an empty list.
         images.Add(KeyDataCopy, Resources.GetIcon(KeyDataCopy, iconSize));
         images.Add(KeyDataInto, Resources.GetIcon(KeyDataInto, iconSize));
         images.Add(KeyDataOut, Resources.GetIcon(KeyDataOut, iconSize));
         images.Add(KeyDataNew, Resources.GetIcon(KeyDataNew, iconSize));
         images.Add(KeyDataScroll, Resources.GetIcon(KeyDataScroll, iconSize));

         // On an empty list, KeyStar through KeyRecycle take 208 to 211, with KeyRecycle stored
         // under "selection_recycle".
         images.Add(KeyStar, Resources.GetIcon(KeyStar, iconSize));
         images.Add(KeyReplace, Resources.GetIcon(KeyReplace, iconSize));
         images.Add(KeyFindNext, Resources.GetIcon(KeyFindNext, iconSize));
         images.Add(KeyRecycle, Resources.GetIcon(KeyRecycle, iconSize));

         // This is the last entry, at index 212 on an empty list, which makes 213 images for 214
         // declared constants. A constant declared later appears in no ImageList until a matching
         // Add is written here.
         images.Add(KeyFormDesigner, Resources.GetIcon(KeyFormDesigner, iconSize));
      }
   }
}
