/*
 * Holds the table import dialog's state. InitializeComponent creates the controls, and the
 * constructor then stores the core, product and connection the import works against. The private
 * options below start with fixed defaults that the import steps read and change: an empty table
 * list, "." as the path separator, joins included, display mode off and no module prefix.
 */
namespace galrarix.Windows.Studio
{
    using System.Windows.Forms;

    /// <summary>
    /// Fields and constructor of the table import dialog: the controls InitializeComponent lays out, the product
    /// and connection imported into, the tables read from the source, and the options the import steps share.
    /// </summary>
    public partial class TableImport : Form
    {
        /// <summary>
        /// Container for the components that InitializeComponent creates.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView tvImportObjects;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.GroupBox gpFilter;
        private System.Windows.Forms.Label lbFilterClassName;
        private System.Windows.Forms.Button btBrowseForFile;
        /// <summary>
        /// Groups one check box for each HTTP method: GET, POST, PUT, PATCH and DELETE.
        /// </summary>
        private System.Windows.Forms.GroupBox gpSwaggerMethods;
        private System.Windows.Forms.CheckBox ckSwaggerMethodDelete;
        private System.Windows.Forms.CheckBox ckSwaggerMethodPatch;
        private System.Windows.Forms.CheckBox ckSwaggerMethodPut;
        private System.Windows.Forms.CheckBox ckSwaggerMethodPost;
        private System.Windows.Forms.CheckBox ckSwaggerMethodGet;
        private System.Windows.Forms.ComboBox cbSource;
        private System.Windows.Forms.ComboBox cbFilterClassName;
        private System.Windows.Forms.Label lbFilterRemoveClassName;
        private System.Windows.Forms.TextBox txFilterRootClassName;
        private System.Windows.Forms.TextBox txFilterShemaOwner;
        private System.Windows.Forms.Label lbFilterTable;
        private System.Windows.Forms.TextBox txFilterTables;
        private System.Windows.Forms.Label lbFilterSchemaOwner;
        private System.Windows.Forms.Button btGetTables;
        private System.Windows.Forms.GroupBox gpMofifiySchemaSql;
        private System.Windows.Forms.GroupBox gpApi;
        private System.Windows.Forms.TextBox txApiFieldDataPaths;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox ckApiSystemObjectsCreate;
        /// <summary>
        /// Depth and field limits are entered as text in these boxes.
        /// </summary>
        private System.Windows.Forms.TextBox txFieldDepthMax;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txFieldMax;
        private System.Windows.Forms.TextBox txSuperFieldSet;
        private System.Windows.Forms.Label lbSuperFieldSet;
        private System.Windows.Forms.TextBox txFieldHideCondition;
        private System.Windows.Forms.TextBox txTableHideCondition;
        private System.Windows.Forms.TextBox txDefaultSqlSchemaName;
        private System.Windows.Forms.TextBox txModulePrefix;
        private System.Windows.Forms.Label lbDefaultSchema;
        private System.Windows.Forms.CheckBox ckCodePathBaseOnSqlColumnName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txNewFieldsIntoFolder;
        private System.Windows.Forms.CheckBox ckMergeNewFieldsIntoFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox ckExploreAllTables;
        private System.Windows.Forms.CheckBox ckCreateDictionaryKeys;
        private System.Windows.Forms.CheckBox ckMerge;
        private System.Windows.Forms.Button btGetJoinSQL;
        private System.Windows.Forms.Button btGetKeysSchemaSQL;
        private System.Windows.Forms.Button btGetFieldSchemaSQL;
        private System.Windows.Forms.Button btGetTableSchemaSQL;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.Button btDeSelectAll;
        private System.Windows.Forms.Button btSelectAll;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.GroupBox gpConfig;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

        private galrarix.Core _core;
        private galrarix.Schema.Product.Item _productItem;
        private galrarix.Connection.ItemDetails _connDetails;
        /// <summary>
        /// Created empty with the form, so it is never null, even before anything has been read.
        /// </summary>
        private galrarix.Schema.Table.List _tableList = new galrarix.Schema.Table.List();
        // Nested (JSON/OpenAPI) field codes are joined with this separator; SQL names replace it with "_".
        private string _pathSep = ".";
        /// <summary>
        /// Joins are included unless an import step turns this off.
        /// </summary>
        private bool _includeJoins = true;
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _displayMode;
        /// <summary>
        /// Empty by default, meaning no module prefix code.
        /// </summary>
        private string _modulePrefixCode = "";

        public TableImport(galrarix.Core core, galrarix.Schema.Product.Item productItem, galrarix.Connection.ItemDetails connDetails)
        {
            // The controls are built before the product and connection are assigned, so
            // InitializeComponent must not rely on them.
            InitializeComponent();
            _core = core;
            _productItem = productItem;
            _connDetails = connDetails;
        }
    }
}
