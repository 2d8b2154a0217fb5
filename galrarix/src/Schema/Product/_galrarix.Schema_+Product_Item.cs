/*
 * Holds one product's metadata model and moves it between memory, disk and clients. The model
 * covers tables, dictionary, server and client processes, solution, properties, include files and
 * connection templates. _Save writes a header XML plus one serialized subset per collection into a
 * folder, and can compress that folder with the product password. Open reverses this: it
 * decompresses into the publish or temp folder, reads every subset and Syncs each child list back
 * to the product, and that re-linking must follow any read or binary deserialize. Extension
 * products are saved as a reduced Item that keeps only the parts flagged isExtension.
 * _ExtensionSaveHierarchy suffixes the hierarchy nodes of everything else with "_!", and
 * _ExtensionMerge folds such an extension into a master product. At runtime the class runs
 * server-side process events against shared state values, and Transfer projects the product into a
 * galrarix.Types.Product.Item for clients.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.IO;

namespace galrarix.Schema.Product
{
    /// <summary>
    /// Only public members without XmlIgnore go into _product.xml through XmlFileWrite. The large
    /// collections are marked XmlIgnore and written to their own files by their SerializeWrite
    /// calls in _Save. The binary INxSerializable path further down writes everything, collections
    /// included, into one positional stream.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Schema.Product", TypeName = "ProductItem")]
    public class Item : galrarix.Library.SerializeFast.INxSerializable
    {
        /// <summary>
        /// A fresh Guid per instance, later overwritten by Open or Deserialize. It keys the
        /// password and licence encryption and names the publish and temp folders, so changing it
        /// after a password is set makes the stored password undecryptable.
        /// </summary>
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        /// <summary>
        /// Combined with codeSub in codeUnique. Also used in the publish file name, the binary
        /// image file name and the "[Ext:code]" extension key.
        /// </summary>
        [XmlAttribute]
        public string code = "";
        /// <summary>
        /// Optional sub-code that separates several mounts of the same product. An empty value
        /// means none, and every folder, file and description builder tests its Length for that.
        /// </summary>
        [XmlAttribute]
        public string codeSub = "";
        public Description description = new Description();
        public Version version = new Version();
        /// <summary>
        /// Compared with the client app version in Transfer; a comparison result of 1 appends a
        /// localized note to the description.
        /// </summary>
        public Version versionMimiumApp = new Version();
        public Details details = new Details();
        /// <summary>
        /// Holds the encrypted password text; read and written only through the password property.
        /// </summary>
        public string attribute1 = "";
        /// <summary>
        /// Holds "&lt;[code:value_]&gt;" blocks appended one after another, managed by
        /// AttributeGet, AttributeSet and AttributeRemove.
        /// </summary>
        public string attribute2 = "";
        /// <summary>
        /// Holds bracketed flags tested with Contains, such as "[FeatureKey=...]", "[IsWrapper]",
        /// "[PreventExtension]", "[PreventWrapper]" and "[ExtCF=...]".
        /// </summary>
        public string attribute3 = "";
        public string history = "";
        /// <summary>
        /// A non-empty value marks this product as an extension, which makes Save route through
        /// _ExtensionSave.
        /// </summary>
        public string extensionToProduct = "";
        /// <summary>
        /// Private, so XML serialization skips it and the binary path does not write it; it lives
        /// only for the life of the instance.
        /// </summary>
        private string _wrapperToProduct = "";
        /// <summary>
        /// Kept as object and only cast to the database item type when its name is requested.
        /// </summary>
        [XmlIgnore()]
        private object _mqDbItem;
        public galrarix.Schema.Branding.Item branding = new galrarix.Schema.Branding.Item();
        public StudioOptions studioOptions = new StudioOptions();
        /// <summary>
        /// All collections marked XmlIgnore are persisted by their own SerializeWrite and
        /// SerializeRead calls rather than inside the header XML.
        /// </summary>
        [XmlIgnore()]
        public galrarix.Connection.Template.List connectionTemplate = new galrarix.Connection.Template.List();
        [XmlIgnore()]
        public galrarix.Connection.List connection = new galrarix.Connection.List();
        [XmlIgnore()]
        public galrarix.Schema.Lookup.List lookup = new galrarix.Schema.Lookup.List();
        [XmlIgnore()]
        public galrarix.Schema.Dictionary.List dictionary = new galrarix.Schema.Dictionary.List();
        [XmlIgnore()]
        public galrarix.Schema.Process.List processServerSide = new galrarix.Schema.Process.List(Process.Tier.ServerSide);
        [XmlIgnore()]
        public galrarix.Schema.Process.List processClientSide = new galrarix.Schema.Process.List(Process.Tier.ClientSide);
        [XmlIgnore()]
        public galrarix.Schema.Solution.List solution = new Schema.Solution.List();
        [XmlIgnore()]
        public Properties properties = new Properties();
        /// <summary>
        /// Not initialised here because Table.List takes the owning product; both constructors
        /// create it.
        /// </summary>
        [XmlIgnore()]
        public galrarix.Schema.Table.List table;
        [XmlIgnore()]
        public galrarix.Schema.IncludeFile.List includeFiles = new galrarix.Schema.IncludeFile.List();
        [XmlIgnore()]
        public SuperField superField = new SuperField();
        [XmlIgnore()]
        public ProcessEvents processEvents = new ProcessEvents();
        /// <summary>
        /// The licence type encrypted with a key built from ID. It stays public and unignored so
        /// the header XML keeps it, and the licenceType property fills it lazily.
        /// </summary>
        public string lx = "";

        [XmlIgnore()]
        public object appObject;
        [XmlIgnore()]
        public galrarix.Schema.State.List stateValues = new galrarix.Schema.State.List();

        /// <summary>
        /// Cached decrypted licence type; the value None means it has not been resolved yet.
        /// </summary>
        private LicenceTypeInternal _licenceType;
        [XmlIgnore()]
        public Licence licence;
        [XmlIgnore()]
        private bool _customFieldsPresent;
        [XmlIgnore()]
        private bool _customFieldsCheckDone;
        /// <summary>
        /// Regenerated on every Open. User session product items are matched to this product by
        /// this value, not by ID.
        /// </summary>
        public Guid mountID = System.Guid.NewGuid();
        /// <summary>
        /// Set by SetupErrorSet and copied into the Transfer output.
        /// </summary>
        [XmlIgnore()]
        private string _setupError = "";
        [XmlIgnore()]
        public bool serverSyncRequired = false;
        /// <summary>
        /// An internal field, so the XML header does not carry it; only the binary stream stores
        /// it, through the folderLastSave property.
        /// </summary>
        internal string _folderLastSave = "";
        [XmlIgnore()]
        public string fileNameLastSave = "";
        [XmlIgnore()]
        public string fileName = "";

        public const Int16 fixedID = 3841;

        /// <summary>
        /// Set by Open to the mode it loaded in.
        /// </summary>
        internal bool studioMode;

        /// <summary>
        /// The six period fields are only stored through the Period accessors below and copied into
        /// the Transfer output.
        /// </summary>
        internal int _periodCurrent;
        internal int _periodMax;
        internal bool _periodStartsAtZero;
        internal int _periodCurrent2;
        internal int _periodMax2;
        internal bool _periodStartsAtZero2;
        internal bool _withNoLock;
        [XmlIgnore()]
        public Core core;

        /// <summary>
        /// The refresh interval and last-done time are only stored here through their accessors.
        /// </summary>
        internal int _refreshIntervalSec;
        internal DateTime _refreshIntervalLastDone;

        /// <summary>
        /// Set through OpenOptionsSet. During a studio-mode Open it blanks the product ID, so a
        /// compared copy decompresses into a folder named by the empty Guid.
        /// </summary>
        private bool _compareMode = false;

        /// <summary>
        /// Serialises ResourceRepairTempFolder between threads so only one decompresses the temp
        /// folder at a time.
        /// </summary>
        private object _lockResourceRepair = new object();

        /// <summary>
        /// Parameterless constructor for deserializers. It builds no standard defaults and only
        /// binds a new table list to this product.
        /// </summary>
        public Item()
        {
            table = new Schema.Table.List(this);
            // Encrypts an empty password into attribute1 under the freshly generated ID; a later
            // ID change needs the password to be set again.
            password = "";
        }
        /// <summary>
        /// Builds a new product with all standard defaults. Process defaults come before the event
        /// lookups, tables before their special tables, and the Sync calls run last so every child
        /// list points back at this product.
        /// </summary>
        public Item(string code, string description)
        {
            this.code = code;
            this.description.xntext = description;
            branding.icon = galrarix.Library.Icons.GetIcon("Product");
            password = "";
            connectionTemplate.CreateStandardDefaults();
            processServerSide.CreateStandardDefaults();
            // Each product-level event refers to the server-side module of the matching system
            // category; reserved1 is tied to the SystemOnLoad module.
            processEvents.onStartUp = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnStartup);
            processEvents.onShutdown = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnShutdown);
            processEvents.onRefresh = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnRefresh);
            processEvents.onSuperField = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnSuperField);
            processEvents.onUserLogon = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnUserLogon);
            processEvents.onUserLogoff = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnUserLogoff);
            processEvents.onUserValidation = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnUserValidation);
            processEvents.onUserList = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnUserList);
            processEvents.onUserGroup = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnUserGroup);
            processEvents.onUserSuperField = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnUserSuperField);
            processEvents.onSerialisation = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnSerialisation);
            processEvents.onCustomInstall = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnCustomSetup);
            processEvents.onTestConnection = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnTestConnection);
            processEvents.reserved1 = processServerSide.FindEventCategory(Process.Module.ModCategory.SystemOnLoad);
            table = new Schema.Table.List(this);
            // Special tables are created and defaulted only here, not in the parameterless
            // constructor.
            table.specialTables = new Table.SpecialTables();
            table.specialTables.CreateDefaultsIfRequired();
            solution.CreateStandardDefaults();
            includeFiles.CreateDefaults();
            // Sync binds each child list's parent back to this product. Connection templates and
            // properties are not synced here, unlike in Deserialize and Open.
            dictionary.Sync(this);
            processClientSide.Sync(this);
            processServerSide.Sync(this);
            solution.Sync(this);
            // The false argument differs from the true used after Deserialize and extension save.
            table.Sync(this, false);
            includeFiles.Sync(this);

        }
        [XmlIgnore()]
        public string codeUnique
        {
            get
            {
                // Example: code "Sales" with codeSub "EU" gives "Sales_EU"; with an empty codeSub
                // it gives "Sales".
                if (codeSub.Length == 0) { return code; } else { return code + "_" + codeSub; }
            }
        }
        public string descriptionUnique
        {
            get
            {
                string buf = description.getText();
                // Example: description "Sales Model" with codeSub "EU" gives "Sales Model  (EU)",
                // with two spaces before the bracket.
                if (codeSub.Length > 0) { buf += "  (" + codeSub + ")"; }
                return buf;
            }
        }
        /// <summary>
        /// Only the product whose code is "System" (any case) is localized. Other products, or a
        /// null localization, get the plain description text.
        /// </summary>
        public string DescriptionLangGet(galrarix.Localization localization)
        {
            string buf = description.getText();
            if (localization == null) { return buf; }
            if (code.Equals("System", StringComparison.OrdinalIgnoreCase))
            {
                return DescriptionLangGet(localization._languageCode);
            }
            return buf;
        }

        /// <summary>
        /// For the "System" product, looks for a dictionary entry coded "System" and returns its
        /// translation for langCode when that translation is non-empty. Otherwise, or on any
        /// exception, it returns the plain description.
        /// </summary>
        public string DescriptionLangGet(string langCode)
        {
            string cc = description.getText();
            if (code.Equals("System", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Schema.Dictionary.Item dictionaryItem;
                    // The count check avoids a lookup on an empty dictionary; the out variable is
                    // only used when FindCode returns true.
                    if (dictionary != null && dictionary.items.Count > 0 && dictionary.FindCode("System", out dictionaryItem))
                    {
                        Schema.Dictionary.ItemTranslations dictionaryItemTransaction = dictionaryItem.Find(langCode);
                        if (dictionaryItemTransaction != null && dictionaryItemTransaction.text.Length > 0)
                        {
                            return dictionaryItemTransaction.text;
                        }
                    }
                }
                catch
                { }
            }
            return cc;
        }
        /// <summary>
        /// Stores an opaque database item; IsSellarenlisedQueryDB reports whether one has been set.
        /// </summary>
        public void SellarenlisedQueryDbSet(object mqDbItem)
        {
            _mqDbItem = mqDbItem;
        }
        public object SellarenlisedQueryDbGet()
        {
            return _mqDbItem;
        }
        public string SellarenlisedQueryDbNameGet()
        {
            // Returns "" both when nothing is stored and when the stored object is not a
            // SellarenlisedQuery.Database.Item.
            if (_mqDbItem == null) { return ""; }
            galrarix.SellarenlisedQuery.Database.Item mqDbItem = _mqDbItem as galrarix.SellarenlisedQuery.Database.Item;
            if (mqDbItem == null) { return ""; }
            return mqDbItem._dbName;
        }
        public bool IsSellarenlisedQueryDB()
        {
            if (_mqDbItem == null) { return false; } else { return true; }
        }
        /// <summary>
        /// Reads one value from attribute2. Example: with attribute2 "&lt;[Color:Red_]&gt;",
        /// AttributeGet("Color", "x") returns "Red", the inner text FindBlock gives between
        /// "&lt;[Color:" and "_]&gt;". A missing code or failed block match returns defaultValue.
        /// </summary>
        public string AttributeGet(string code, string defaultValue)
        {
            string startValue = "<[" + code + ":";
            // The Contains test skips FindBlock when the key is absent; a null attribute2 also
            // returns the default.
            if (this.attribute2 == null || !this.attribute2.Contains(startValue))
            {
                return defaultValue;
            }
            else
            {
                string buf, buf2;
                // FindBlock's first out is the whole marked block and its second is the text
                // between the markers; only the second is returned here.
                if (galrarix.Library.Strings.FindBlock(startValue, "_]>", ref this.attribute2, out buf, out buf2))
                {
                    return buf2;
                }
                else
                {
                    return defaultValue;
                }
            }
        }
        /// <summary>
        /// Replaces a value by removing any old block and then appending a new one at the end.
        /// Setting a key therefore always moves it to the end of attribute2.
        /// </summary>
        public void AttributeSet(string code, string value, bool removeIfBlank)
        {
            if (attribute2 == null) { attribute2 = ""; }
            this.AttributeRemove(code);
            if (value == null) { value = ""; }
            // A blank value with removeIfBlank leaves the key removed. Without the flag, a blank
            // value is stored as "<[code:_]>".
            if (value.Length == 0 && removeIfBlank) { return; }
            // No escaping is done, so a value containing "_]>" ends its block early on the next
            // read.
            attribute2 = attribute2 + "<[" + code + ":" + value + "_]>";
        }
        /// <summary>
        /// Removes the block for code by reading its current value and deleting that exact text.
        /// string.Replace removes every identical copy of the block.
        /// </summary>
        public void AttributeRemove(string code)
        {
            string startValue = "<[" + code + ":";
            if (attribute2 == null) { attribute2 = ""; }
            if (attribute2.Contains(startValue))
            {
                string old = this.AttributeGet(code, "");
                attribute2 = attribute2.Replace(startValue + old + "_]>", "");
            }
        }
        /// <summary>
        /// Returns the text between "[FeatureKey=" and the next "]" in attribute3, or "" when the
        /// marker is absent or FindBlock fails.
        /// </summary>
        public string CustomFeatureKeyGet()
        {
            string findValue, findEndFeatureKey;
            if (attribute3 != null && attribute3.Contains("[FeatureKey=") && galrarix.Library.Strings.FindBlock("[FeatureKey=", "]", ref this.attribute3, out findEndFeatureKey, out findValue))
            {
                return findValue;
            }
            return "";
        }
        /// <summary>
        /// Tests only for the marker, so an empty key still counts as active.
        /// </summary>
        public bool CustomFeatureKeyActive()
        {
            if (attribute3 != null && attribute3.Contains("[FeatureKey=")) { return true; } else { return false; }
        }
        /// <summary>
        /// A null or empty extensionToProduct means a standalone product.
        /// </summary>
        public bool IsExtension()
        {
            if (this.extensionToProduct == null || this.extensionToProduct.Length == 0) { return false; }
            return true;
        }
        /// <summary>
        /// The three flag tests below only look for a marker in attribute3; a null attribute3 means
        /// false.
        /// </summary>
        public bool IsExtensionWrapper()
        {
            if (this.attribute3 != null && this.attribute3.Contains("[IsWrapper]")) { return true; } else { return false; }
        }
        public bool PreventExtension()
        {
            if (this.attribute3 != null && this.attribute3.Contains("[PreventExtension]")) { return true; } else { return false; }
        }
        public bool PreventWrapper()
        {
            if (this.attribute3 != null && this.attribute3.Contains("[PreventWrapper]")) { return true; } else { return false; }
        }
        /// <summary>
        /// The wrapper target is kept in memory only and is not saved by either serialization path.
        /// </summary>
        public void WrapperToProductSet(string productCode)
        {
            _wrapperToProduct = productCode;
        }
        public string WrapperToProductGet()
        {
            return _wrapperToProduct;
        }
        [XmlIgnore()]
        public string password
        {
            // Decrypts attribute1 with the key "X" plus ID. Any failure, such as an ID changed
            // since the value was set, returns the marker text "!!invalid_password" instead of
            // throwing.
            get { try { return galrarix.Library.Data.DecryptTripleDES("X" + ID.ToString(), attribute1); } catch { return "!!invalid_password"; } }
            // Every set re-encrypts with the current ID, so ID must be final before the password
            // is assigned.
            set { attribute1 = galrarix.Library.Data.EncryptTripleDES("X" + ID.ToString(), value); }
        }
        [XmlIgnore()]
        public bool IsPostgreSQL
        {
            // True only when the primary connection template's code is exactly "PostgreSQL",
            // case-sensitive.
            get { if (connectionTemplate == null) { return false; } return connectionTemplate.GetPrimaryConnection().code.Equals("PostgreSQL"); }
        }

        /// <summary>
        /// Resolves the licence type lazily. An empty lx becomes Custom and is written back
        /// encrypted. Otherwise lx is decrypted with "LIC" plus ID and matched case-insensitively
        /// against the enum names, and a failed decrypt or unknown name falls back to Custom.
        /// </summary>
        public LicenceTypeInternal licenceType
        {
            get
            {
                // Any resolved value other than None is served from the cache; a value of None is
                // worked out again on the next read.
                if (_licenceType != LicenceTypeInternal.None) { return _licenceType; }
                // Custom is set first, so a loop that finds no matching name still returns Custom.
                _licenceType = LicenceTypeInternal.Custom;
                if (this.lx.Length == 0) { this.lx = galrarix.Library.Data.EncryptTripleDES("LIC" + ID.ToString(), _licenceType.ToString()); return _licenceType; }
                try
                {
                    string unencrypt = galrarix.Library.Data.DecryptTripleDES("LIC" + ID.ToString(), this.lx).ToString();
                    foreach (LicenceTypeInternal item in Enum.GetValues(typeof(LicenceTypeInternal)))
                    {
                        if (item.ToString().ToLower().Equals(unencrypt.ToLower()))
                        {
                            _licenceType = item;
                            return _licenceType;
                        }
                    }
                }
                catch { _licenceType = LicenceTypeInternal.Custom; }
                return _licenceType;
            }
            // The setter re-encrypts lx under the current ID, so the two stay in step whenever the
            // type is assigned.
            set { _licenceType = value; this.lx = galrarix.Library.Data.EncryptTripleDES("LIC" + ID.ToString(), value.ToString()); }
        }

        /// <summary>
        /// The overload that takes a value stores and returns it; the one without a value only
        /// reads it. Nothing in this class sets these flags itself.
        /// </summary>
        public bool CustomFieldActive(bool setValue)
        {
            _customFieldsPresent = setValue;
            return _customFieldsPresent;
        }
        public bool CustomFieldActive()
        {
            return _customFieldsPresent;
        }
        /// <summary>
        /// Same store-and-return pattern for the check-done flag.
        /// </summary>
        public bool CustomFieldCheckDone(bool setValue)
        {
            _customFieldsCheckDone = setValue;
            return _customFieldsCheckDone;
        }
        public bool CustomFieldCheckDone()
        {
            return _customFieldsCheckDone;
        }

        #region Serialization
        /// <summary>
        /// Writes fields in a fixed order that Deserialize reads back by position. Adding or moving
        /// a field in one method without the other breaks every stored binary image.
        /// </summary>
        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(ID);
            w.WriteObject(code);
            w.WriteObject(codeSub);
            w.WriteObject(description);
            w.WriteObject(version);
            w.WriteObject(versionMimiumApp);
            w.WriteObject(attribute1);
            w.WriteObject(attribute2);
            w.WriteObject(attribute3);
            w.WriteObject(lx);
            // Reading licenceType here can resolve and write lx, but lx has already been written
            // by this point.
            w.WriteObject(licenceType);
            w.WriteObject(mountID);
            w.WriteObject(details);
            w.WriteObject(branding);
            w.WriteObject(connection);
            w.WriteObject(connectionTemplate);
            w.WriteObject(dictionary);
            w.WriteObject(table);
            w.WriteObject(processServerSide);
            w.WriteObject(processClientSide);
            w.WriteObject(solution);
            w.WriteObject(properties);
            w.WriteObject(includeFiles);
            w.WriteObject(superField);
            w.WriteObject(processEvents);

            // Uses the folderLastSave property, which grooms the folder with a trailing slash
            // before it is written.
            w.WriteObject(folderLastSave);
            w.WriteObject(fileName);
            w.WriteObject(fileNameLastSave);
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize wrote them, then rebuilds parent links with
        /// Sync because the binary stream does not restore them.
        /// </summary>
        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            // ID is read first so the licenceType setter below encrypts lx with the restored ID.
            this.ID = (Guid)r.ReadObject();
            this.code = (string)r.ReadObject();
            this.codeSub = (string)r.ReadObject();
            this.description = (Description)r.ReadObject();
            version = (Version)r.ReadObject();
            versionMimiumApp = (Version)r.ReadObject();
            this.attribute1 = (string)r.ReadObject();
            this.attribute2 = (string)r.ReadObject();
            this.attribute3 = (string)r.ReadObject();
            this.lx = (string)r.ReadObject();
            // Assigning through the setter re-encrypts lx from the enum value just read, replacing
            // the lx text read two lines earlier.
            this.licenceType = (LicenceTypeInternal)r.ReadObject();
            this.mountID = (Guid)r.ReadObject();
            this.details = (Details)r.ReadObject();
            branding = (galrarix.Schema.Branding.Item)r.ReadObject();
            this.connection = (galrarix.Connection.List)r.ReadObject();
            this.connectionTemplate = (galrarix.Connection.Template.List)r.ReadObject();
            this.dictionary = (Dictionary.List)r.ReadObject();
            this.table = (Table.List)r.ReadObject();
            this.processServerSide = (Process.List)r.ReadObject();
            this.processClientSide = (Process.List)r.ReadObject();
            this.solution = (galrarix.Schema.Solution.List)r.ReadObject();
            properties = (Properties)r.ReadObject();
            this.includeFiles = (IncludeFile.List)r.ReadObject();
            superField = (SuperField)r.ReadObject();
            processEvents = (ProcessEvents)r.ReadObject();

            // Goes through the property setter, so the folder is groomed again on load.
            this.folderLastSave = (string)r.ReadObject();
            this.fileName = (string)r.ReadObject();
            this.fileNameLastSave = (string)r.ReadObject();
            // State values are runtime-only and start empty after a load.
            this.stateValues = new State.List();

            // --- Child link ---
            this.table.Sync(this, true);
            //--- Other
            this.connectionTemplate.Sync(this);
            // Properties and connection templates are synced here but not in the full constructor.
            this.properties.global.Sync(this);
            this.properties.user.Sync(this);
            this.properties.other.Sync(this);
            this.dictionary.Sync(this);
            this.processServerSide.Sync(this);
            this.processClientSide.Sync(this);
            this.solution.Sync(this);
            this.includeFiles.Sync(this);
        }
        #endregion

        public bool IsSystem()
        {
            // Case-insensitive test for the code "system".
            if (this.code.Equals("system", StringComparison.OrdinalIgnoreCase)) { return true; } else { return false; }
        }
        public bool IsSystemTableLimited(string tableCode)
        {
            //Usually more permissive hooks by *licensed* module and file based source tables
            //However limited on unlicensed systems as they might attempt access to hidden features from unlicensed desktop
            if (this.code.Equals("system", StringComparison.OrdinalIgnoreCase))
            {
                // Only the "system" product is ever limited; an empty or null table code is never
                // limited.
                if (tableCode == null || tableCode.Length == 0) { return false; }
                // The list starts and ends with commas and the code is wrapped in commas, so only
                // whole entries match. "CsvSet" matches, but "Csv" does not. A null licence means
                // not limited.
                if (",ExcelWorkbook,CsvSet,WebPageTable,WindowsDomain,LDAP,WindowsEventLog,GoogleSheetTable,GoogleSheetList,FinancialDataSpot,FinancialDataHist,".Contains("," + tableCode + ",") && licence != null && licence.systemIsLicensed == false)
                {
                    return true;
                }
            }
            return false;
        }
        #region Running environment

        //--------------------------------
        public void PeriodCurrentSet(int periodCurrent)
        {
            // The Period setters and getters only store values; Transfer copies all six into the
            // client item.
            _periodCurrent = periodCurrent;
        }
        public void PeriodCurrentSet2(int periodCurrent)
        {
            _periodCurrent2 = periodCurrent;
        }
        public int PeriodCurrentGet()
        {
            return _periodCurrent;
        }
        public int PeriodCurrentGet2()
        {
            return _periodCurrent2;
        }

        //--------------------------------
        public void PeriodMaxSet(int periodMax)
        {
            _periodMax = periodMax;
        }
        public void PeriodMaxSet2(int periodMax)
        {
            _periodMax2 = periodMax;
        }
        public int PeriodMaxGet()
        {
            return _periodMax;
        }
        public int PeriodMaxGet2()
        {
            return _periodMax2;
        }

        //--------------------------------
        public void PeriodStartsAtZeroSet(bool value)
        {
            _periodStartsAtZero = value;
        }
        public void PeriodStartsAtZeroSet2(bool value)
        {
            _periodStartsAtZero2 = value;
        }

        public bool PeriodStartsAtZeroGet()
        {
            return _periodStartsAtZero;
        }
        public bool PeriodStartsAtZeroGet2()
        {
            return _periodStartsAtZero2;
        }

        //--------------------------------
        public void RefreshIntervalSet(int seconds)
        {
            // Stored in seconds; nothing in this class reads it except RefreshIntervalGet.
            _refreshIntervalSec = seconds;
        }
        public int RefreshIntervalGet()
        {
            return _refreshIntervalSec;
        }


        public void RefreshIntervalLastDoneSet(DateTime value)
        {
            _refreshIntervalLastDone = value;
        }

        public DateTime RefreshIntervalLastDoneGet()
        {
            return _refreshIntervalLastDone;
        }

        /// <summary>
        /// Kept only in memory and passed to clients in Transfer.
        /// </summary>
        public void SetupErrorSet(string text)
        {
            _setupError = text;
        }
        public string SetupErrorGet()
        {
            return _setupError;
        }

        #endregion

        #region Files
        [XmlIgnore()]
        public string folderLastSave
        {
            get
            {
                // The getter grooms only non-empty values, so an empty folder stays empty.
                if (_folderLastSave.Length > 0) { galrarix.Library.Files.FolderGroomWithSlash(ref _folderLastSave); }
                return _folderLastSave;
            }
            set
            {
                _folderLastSave = value;
                // The setter grooms every assigned value, including empty ones.
                galrarix.Library.Files.FolderGroomWithSlash(ref _folderLastSave);
            }
        }
        /// <summary>
        /// Per-product working folder under the environment's temp metadata directory. The ID alone
        /// is used when there is no codeSub, otherwise the ID followed by "[codeSub]", so each
        /// mount unpacks separately.
        /// </summary>
        [XmlIgnore()]
        public string folderMetaDataTemp //will always have trailing '\'
        {
            get
            {
                if (codeSub.Length == 0)
                {
                    // Example: ID "1b2c..." with empty codeSub gives metaDataTemp + "1b2c...\".
                    return galrarix.Core.environment.directory.metaDataTemp + this.ID.ToString() + "\\";
                }
                else
                {
                    return galrarix.Core.environment.directory.metaDataTemp + this.ID.ToString() + "[" + codeSub + "]\\";
                }
            }
        }
        /// <summary>
        /// Both overloads return metaDataPublish plus the Guid plus a backslash. The overload with
        /// a Guid lets Open compute the folder before the product's ID is final.
        /// </summary>
        public string folderMetaDataPublish()
        {
            return folderMetaDataPublish(this.ID);
        }
        public string folderMetaDataPublish(Guid ID)
        {
            return galrarix.Core.environment.directory.metaDataPublish + ID.ToString() + "\\";
        }
        [XmlIgnore()]
        public string fileNameMetaDataBinaryImage //full path
        {
            get
            {
                // Example: code "Sales" gives "Sales_Image.bin"; with codeSub "EU" it gives
                // "Sales_[EU]_Image.bin".
                if (codeSub.Length == 0)
                {
                    return galrarix.Core.environment.directory.metaDataBinaryImage + code + "_Image.bin";
                }
                else
                {
                    return galrarix.Core.environment.directory.metaDataBinaryImage + code + "_[" + codeSub + "]_Image.bin";
                }
            }
        }
        [XmlIgnore()]
        public string fileNamePublish
        {
            get
            {
                // Leading and trailing spaces of the code are trimmed; ResourceRepairTempFolder
                // looks for this name in the metaData directory.
                return code.Trim() + ".meta";
            }
        }

        private string fileNameXML(string directory)
        {
            // Grooming makes sure the directory ends with a separator before "_product.xml" is
            // appended.
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return directory + "_product.xml";
        }

        /// <summary>
        /// Records the target as fileName and then always saves compressed.
        /// </summary>
        public void Save(string fileName)
        {
            this.fileName = fileName;
            this.Save(fileName, true);
        }

        public void Save(string fileNameOrFolder, bool asCompressedFile)
        {
            // Extensions are saved as a reduced copy holding only their extension parts; other
            // products save directly.
            if (this.IsExtension())
            {
                _ExtensionSave(fileNameOrFolder, asCompressedFile);
            }
            else
            {
                this._Save(fileNameOrFolder, asCompressedFile);
            }
        }
        /// <summary>
        /// Writes the product into a folder and optionally compresses it. When compressing, the
        /// data is staged in the publish folder for this ID and then zipped to the target file.
        /// Otherwise the given folder is written directly and remembered in folderLastSave. Every
        /// exception is logged and swallowed, so callers cannot tell that the save failed.
        /// </summary>
        public void _Save(string fileNameOrFolder, bool asCompressedFile)
        {
            try
            {
                string directory = folderMetaDataPublish();
                if (asCompressedFile)
                {
                    // In compressed mode only the file name part of the target is kept in
                    // fileNameLastSave.
                    fileNameLastSave = Path.GetFileName(fileNameOrFolder);
                }
                else
                {
                    folderLastSave = fileNameOrFolder;
                    directory = fileNameOrFolder;
                }
                // Grooming and creating the folder before any write lets every SerializeWrite
                // below assume the directory exists.
                galrarix.Library.Files.FolderGroomWithSlash(ref directory);
                galrarix.Library.Files.FolderEnsureExists(directory, false);
                //product
                galrarix.Library.Serialize.XmlFileWrite(this.fileNameXML(directory), this);
                //Subset
                this.dictionary.SerializeWrite(directory);
                table.FindUnusedTables();
                this.table.SerializeWrite(directory);
                // A null lookup list is replaced with an empty one so its folder is still written
                // and created.
                if (this.lookup == null) { lookup = new Lookup.List(); }
                this.lookup.SerializeWrite(directory);
                galrarix.Library.Files.FolderEnsureExists(this.lookup.folderName(directory), true);
                // The other subsets are each written by their own list under the same directory,
                // after the header XML.
                this.connectionTemplate.SerializeWrite(directory, true);
                this.processServerSide.SerializeWrite(Process.Tier.ServerSide, directory);
                this.processClientSide.SerializeWrite(Process.Tier.ClientSide, directory);
                this.processEvents.SerializeWrite(directory);
                this.solution.SerializeWrite(directory);
                this.properties.SerializeWrite(directory);
                this.includeFiles.SerializeWrite(directory);
                //Publish comments
                string comments = new PublishComments().Create(this);
                // The password is decrypted once and used as the archive password. If decryption
                // failed, this is the "!!invalid_password" marker text.
                string buf = password;

                //Finish
                if (asCompressedFile)
                {
                    // When no fileName is set, a fileNameLastSave that contains a backslash is
                    // used as the archive path; otherwise the target passed in is used.
                    if (this.fileName.Length == 0)
                    {
                        if (this.fileNameLastSave.Contains("\\")) { fileName = this.fileNameLastSave; } else { fileName = fileNameOrFolder; }
                    }
                    galrarix.Library.Zip.CompressFolder(directory, fileName, buf, comments);
                    // After compressing, fileName is set to the target passed in whichever path
                    // was used above.
                    fileName = fileNameOrFolder;

                    try
                    {
                        // Stamps the publish folder's creation time with the version's
                        // lastModified; any failure is ignored.
                        Directory.SetCreationTime(folderMetaDataPublish(), version.lastModified);
                    }
                    catch
                    { }
                }
            }
            catch (Exception Ex)
            {
                // Logs the method name, the message and the current fileName instead of
                // rethrowing.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
            }
        }


        /// <summary>
        /// Saves an extension as a separate Item. It copies identity and header fields, adds only
        /// extension-flagged tables, fields, dictionary items and properties, and shares several
        /// lists by reference. Sharing means that tagging non-extension hierarchy nodes with "_!"
        /// also changes this product's own objects. After _Save this product is resynced and the
        /// "_!" suffix is removed from its process module codes.
        /// </summary>
        private void _ExtensionSave(string fileNameOrFolder, bool asCompressedFile)
        {
            //Create Item
            Item extensionItem = new Item(code, description.xntext);
            // The new item comes from the full constructor, so it starts with standard defaults
            // that the extension contents then replace or extend.
            extensionItem.extensionToProduct = extensionToProduct;
            // Reusing the ID makes the extension item's publish folder the same path as this
            // product's.
            extensionItem.ID = ID;
            extensionItem.branding = branding.Clone();
            extensionItem.version = version.Clone();
            extensionItem.history = history;
            //-------------
            extensionItem.details.author = details.author;
            extensionItem.details.comment = details.comment;
            extensionItem.details.company = details.company;
            extensionItem.details.copyright = details.copyright;
            extensionItem.details.title = details.title;
            extensionItem.studioOptions = studioOptions;
            if (licence != null) { extensionItem.licence = licence.Clone(); }
            // Reading licenceType may resolve and store the type on this product before it is
            // copied.
            extensionItem.licenceType = licenceType;
            extensionItem.attribute1 = attribute1;
            extensionItem.attribute2 = attribute2;
            extensionItem.attribute3 = attribute3;
            extensionItem.fileName = fileName;
            // Example: code "Sales" gives the key "[Ext:Sales]", which marks whole-table
            // extensions in their comment.
            string key = "[Ext:" + code + "]";
            //----Sync connections
            extensionItem.connectionTemplate = connectionTemplate;
            //----Sync tables and fields
            foreach (galrarix.Schema.Table.Item table in this.table.items)
            {
                if (table.isExtension)
                {
                    // Appends the key when it is missing, otherwise removes every copy and appends
                    // one. The comment ends up with exactly one key at its end.
                    if (!table.comment.Contains(key)) { table.comment = table.comment + key; } else { table.comment = table.comment.Replace(key, "") + key; }
                    // Whole extension tables are added to the extension item as the same object,
                    // not as copies.
                    extensionItem.table.Add(table);
                }
                else
                {
                    // For an ordinary table, builds a shell table with the same code and ID that
                    // carries only its extension fields, so the merge can match it to the master
                    // table by ID.
                    galrarix.Schema.Table.Item newTable = null;
                    foreach (galrarix.Schema.Field.Item field in table.field.items)
                    {
                        if (field.isExtension)
                        {
                            // The shell is created lazily on the first extension field, so tables
                            // without extension fields produce nothing.
                            if (newTable == null) { newTable = new Table.Item(table.code, "", table.category, null); newTable.ID = table.ID; }
                            newTable.field.items.Add(field);
                        }
                    }
                    // The shell takes the source table's field hierarchy and process events by
                    // reference, after tagging that hierarchy's non-extension nodes.
                    if (newTable != null && newTable.field.items.Count > 0) { newTable.field.hierarchy = table.field.hierarchy; _ExtensionSaveHierarchy(newTable.field.hierarchy); newTable.processEvents = table.processEvents; extensionItem.table.Add(newTable); }
                }
            }
            //Table hierarchy has to be done last
            _ExtensionSaveHierarchy(this.table.hierarchy);
            // The extension item and this product share the same table hierarchy object.
            extensionItem.table.hierarchy = this.table.hierarchy;
            //----Sync dictionary
            foreach (Dictionary.Item dictionary in this.dictionary.items)
            {
                // Only dictionary items flagged as extensions are copied.
                if (dictionary.isExtension) { extensionItem.dictionary.items.Add(dictionary); }
            }
            //----Sync soluton
            if (solution.modules.Count > 0)
            {
                // Only the first solution module's hierarchy is tagged before the whole solution
                // is shared with the extension item; with no modules the extension keeps its
                // default solution.
                _ExtensionSaveHierarchy(solution.modules[0].hierarchy);
                extensionItem.solution = solution;
            }
            //----Sync module processes
            _ExtensionSaveProcessModules(this.processServerSide, extensionItem.processServerSide);
            // Both process tiers are copied through the same helper, which adds the "_!" suffix to
            // non-extension custom modules of this product.
            _ExtensionSaveProcessModules(this.processClientSide, extensionItem.processClientSide);

            //----Sync Properties
            extensionItem.properties.global.ID = this.properties.global.ID;
            // The list IDs are copied first so the merge can line the lists up. Then only
            // extension properties are added, and the same is done for the user and other lists
            // below.
            if (this.properties.global.items.Count > 0)
            {
                foreach (Property.Item property in this.properties.global.items)
                {
                    if (property.isExtension) { extensionItem.properties.global.items.Add(property); }
                }
            }
            extensionItem.properties.user.ID = this.properties.user.ID;
            if (this.properties.user.items.Count > 0)
            {
                foreach (Property.Item property in this.properties.user.items)
                {
                    if (property.isExtension) { extensionItem.properties.user.items.Add(property); }
                }
            }
            extensionItem.properties.other.ID = this.properties.other.ID;
            if (this.properties.other.items.Count > 0)
            {
                foreach (Property.Item property in this.properties.other.items)
                {
                    if (property.isExtension) { extensionItem.properties.other.items.Add(property); }
                }
            }
            //----Sync Include Files
            foreach (galrarix.Schema.Hierarchy.Node hierarchy in this.includeFiles.hierarchy.nodes)
            {
                // Folders are forced to non-extension so they are tagged "_!", and the merge then
                // skips them rather than copying folder nodes into the master.
                if (hierarchy.category == galrarix.Schema.Hierarchy.Category.Folder) { hierarchy.isExtension = false; }
            }
            // Tagging also copies extension include files into the publish folder.
            _ExtensionSaveHierarchy(this.includeFiles.hierarchy);
            // The include file list is shared, not filtered.
            extensionItem.includeFiles = this.includeFiles;

            // The extension item is saved non-recursively through _Save, since it goes straight to
            // the folder or archive writer.
            extensionItem._Save(fileNameOrFolder, asCompressedFile);
            // Tagging cleared table and field links on tagged nodes, so the table list is resynced
            // to this product to restore them.
            table.Sync(this, true);
            //Optimization
            this.table.hierarchy.SyncExtensionStudioMode(this);
            // Reverses the "_!" suffix that _ExtensionSaveProcessModules added to non-extension
            // custom module codes; hierarchy node codes are left as they are.
            foreach (Schema.Process.Module process in this.processClientSide.modules)
            {
                if (process.code.EndsWith("_!")) { process.code = process.code.Replace("_!", ""); }
            }
            foreach (Schema.Process.Module process in this.processServerSide.modules)
            {
                if (process.code.EndsWith("_!")) { process.code = process.code.Replace("_!", ""); }
            }

        }


        /// <summary>
        /// Copies modules from this product's list into the extension's list. Non-custom categories
        /// are matched by code, so they replace the constructor's standard defaults, and custom
        /// modules are matched by ID. Modules with no match are appended.
        /// </summary>
        private void _ExtensionSaveProcessModules(galrarix.Schema.Process.List thisProcessList, galrarix.Schema.Process.List extProcessList)
        {
            try
            {
                bool found = false;
                // The list ID is copied so the merge can treat both lists as the same list.
                extProcessList.ID = thisProcessList.ID;
                for (int i = 0; i < thisProcessList.modules.Count; i++)
                {
                    galrarix.Schema.Process.Module process = thisProcessList.modules[i];
                    // Non-extension custom modules get the "_!" suffix once, which tells the merge
                    // to leave them out of the master.
                    if (!process.isExtension && process.category == galrarix.Schema.Process.Module.ModCategory.Custom && !process.code.EndsWith("_!")) { process.code = process.code + "_!"; }
                    // The module's hierarchy is tagged before the module is placed, and the placed
                    // module is the same object, so the extension sees the tagged nodes.
                    _ExtensionSaveHierarchy(process.hierarchy);
                    //-- sync existing to this
                    for (int j = 0; j < extProcessList.modules.Count; j++)
                    {
                        found = false;
                        // A system module replaces the extension list entry that has the same
                        // code, so a default is overwritten rather than duplicated.
                        if (process.category != galrarix.Schema.Process.Module.ModCategory.Custom && process.code.Equals(extProcessList.modules[j].code)) { found = true; extProcessList.modules[j] = process; break; }
                        // A custom module replaces the entry with the same ID.
                        if (process.category == galrarix.Schema.Process.Module.ModCategory.Custom && process.ID.Equals(extProcessList.modules[j].ID)) { found = true; extProcessList.modules[j] = process; break; }
                    }
                    // Appends when the inner search ended without a match.
                    if (!found) { extProcessList.modules.Add(process); }
                }
            }
            catch (Exception Ex)
            {
                // Any exception is logged; the extension list may then be only partly filled.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
            }
        }
        /// <summary>
        /// Tags every node that is not an extension by appending "_!" to its code and clearing its
        /// table and field item links, so that only extension content survives in the saved
        /// extension. It also copies extension include files into the publish folder of their
        /// owning product.
        /// </summary>
        private void _ExtensionSaveHierarchy(galrarix.Schema.Hierarchy.List hierarchy)
        {
            if (hierarchy == null) { return; }
            if (hierarchy.nodes == null) { return; }
            // Null, missing or empty hierarchies need no work.
            if (hierarchy.nodes.Count == 0) { return; }

            // Works on a flat list taken before any change, so nested nodes are visited without
            // recursion.
            List<galrarix.Schema.Hierarchy.Node> flatList = hierarchy.GetFlatList();
            bool tag = true;
            foreach (Schema.Hierarchy.Node node in flatList)
            {
                // Tagging defaults to "not an extension node"; the cases below adjust it for
                // tables and fields.
                tag = !node.isExtension;
                switch (node.category)
                {
                    // A table node whose table is an extension is skipped entirely, keeping its
                    // code and links even when the node itself is not flagged.
                    case galrarix.Schema.Hierarchy.Category.Table: if (node.table != null && node.table.item != null && node.table.item.isExtension) { continue; }; break;
                    // For field nodes the field's own extension flag decides, not the node's flag.
                    case galrarix.Schema.Hierarchy.Category.Field: if (node.field != null && node.field.item != null) { tag = !node.field.item.isExtension; }; break;
                    case galrarix.Schema.Hierarchy.Category.IncludeFile:
                        {
                            try
                            {
                                if (node.isExtension)
                                {
                                    // The source path is the include file's directory plus its
                                    // file name.
                                    string source = node.includeFile.item.DirectoryGet() + "\\" + node.includeFile.item.fileName;
                                    if (File.Exists(source))
                                    {
                                        Schema.Product.Item parent = node.includeFile.item.parent;
                                        // Target is the owning product's publish folder +
                                        // "IncludeFiles\" + file ID + "\". For a file owned by
                                        // this product, that is the folder _Save then compresses,
                                        // because the extension item has the same ID.
                                        string target = parent.folderMetaDataPublish(parent.ID) + "IncludeFiles\\" + node.includeFile.item.ID.ToString() + "\\";
                                        string targetFile = target + node.includeFile.item.fileName;
                                        galrarix.Library.Files.FolderEnsureExists(target);
                                        // Any existing copy is deleted first so File.Copy does not
                                        // fail on an existing target.
                                        if (File.Exists(targetFile)) { File.Delete(targetFile); }
                                        File.Copy(source, targetFile);
                                    }
                                }
                            }
                            catch { }
                            break;
                        }
                }
                // Copy errors above are ignored, and tagging for include file nodes still follows
                // the node's own flag.
                if (tag)
                {
                    // The suffix is added only once, so tagging twice is harmless. Example: field
                    // node "Amount" becomes "Amount_!".
                    if (!node.code.EndsWith("_!")) { node.code = node.code + "_!"; }
                    // Clearing the item links stops the saved extension from carrying
                    // non-extension tables and fields; the caller resyncs afterwards to restore
                    // them.
                    if (node.table != null) { node.table.item = null; }
                    if (node.field != null) { node.field.item = null; }
                }
            }
        }
        /// <summary>
        /// Merges an extension product into a master product section by section: dictionary, tables
        /// with their fields, hierarchies and events, process modules, solution, properties and
        /// include files. In studio mode, items with matching IDs are replaced and the extension
        /// product then adopts the master's lists, so editing the extension shows the merged whole.
        /// Outside studio mode, extension items are appended. Any exception logs and returns false
        /// after a partial merge.
        /// </summary>
        public bool _ExtensionMerge(Schema.Product.Item extProductItem, Item masterProductItem, bool studioMode)
        {
            try
            {
                // The "[Ext:code]" key uses this instance's code and is what identifies
                // whole-table extensions below.
                string key = "[Ext:" + code + "]";
                string keyComment = "";
                if (extProductItem.CustomFeatureKeyActive())
                {
                    // When the extension has a feature key, keyComment "[CF=key]" is appended to
                    // newly added fields, tables and transferred solution modules.
                    keyComment = "[CF=" + extProductItem.CustomFeatureKeyGet() + "]";
                    if (masterProductItem.attribute3 == null) { masterProductItem.attribute3 = ""; }
                    string outerKey = "[ExtCF=" + extProductItem.CustomFeatureKeyGet() + "]";
                    // The master records "[ExtCF=key]" once; the check is case-insensitive so
                    // repeated merges don't duplicate it.
                    if (!masterProductItem.attribute3.ToUpper().Contains(outerKey.ToUpper())) { masterProductItem.attribute3 = masterProductItem.attribute3 + outerKey; }
                }
                //-----------------------------------------------------------
                //Dictionary - Replace in master or append if not found
                //-----------------------------------------------------------
                bool found = false;
                // Every extension dictionary item is flagged as an extension before it is placed.
                foreach (Schema.Dictionary.Item dictionary in extProductItem.dictionary.items)
                {
                    dictionary.isExtension = true;
                    found = false;
                    // Only studio mode replaces by ID. At runtime every item is appended, so the
                    // master may end up holding two entries with the same ID.
                    if (studioMode)
                    {
                        for (int i = 0; i < masterProductItem.dictionary.items.Count; i++)
                        {
                            if (masterProductItem.dictionary.items[i].ID.Equals(dictionary.ID))
                            {
                                masterProductItem.dictionary.items[i] = dictionary;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found) { masterProductItem.dictionary.items.Add(dictionary); }
                }

                if (studioMode)
                {
                    // In studio mode the extension shares the master's dictionary and is resynced
                    // to point at itself.
                    extProductItem.dictionary = masterProductItem.dictionary;
                    extProductItem.dictionary.Sync(extProductItem);
                }
                //-----------------------------------------------------------
                // Tables
                //-----------------------------------------------------------
                Schema.Table.Item masterProductTableItem;

                // Each extension table is either field-merged into the master table with the same
                // ID or added as a whole-table extension.
                foreach (Table.Item extProductTableItem in extProductItem.table.items)
                {
                    //Set master field on extension flag
                    foreach (Field.Item extProductFieldItem in extProductTableItem.field.items) { extProductFieldItem.isExtension = true; }

                    // Tables whose comment lacks the "[Ext:code]" key but exist in the master are
                    // field-merged; keyed or unknown tables go to the else branch.
                    if (!extProductTableItem.comment.Contains(key) && masterProductItem.table.FindID(extProductTableItem.ID, out masterProductTableItem))
                    {
                        //Merge fields & appease studio
                        foreach (Field.Item extProductFieldItem in extProductTableItem.field.items)
                        {
                            // Fields are matched by ID: a match is replaced in place, and a new
                            // field gets keyComment and is added.
                            found = false;
                            for (int i = 0; i < masterProductTableItem.field.items.Count; i++)
                            {
                                if (extProductFieldItem.ID.Equals(masterProductTableItem.field.items[i].ID))
                                {
                                    found = true;
                                    masterProductTableItem.field.items[i] = extProductFieldItem;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                if (keyComment.Length > 0) { extProductFieldItem.comment = extProductFieldItem.comment + keyComment; }
                                masterProductTableItem.field.Add(extProductFieldItem);
                            }
                        }

                        // Places the extension's field hierarchy nodes into the master table's
                        // hierarchy.
                        _ExtensionMergeHierarchy(extProductItem, extProductTableItem.field.hierarchy, masterProductTableItem.field.hierarchy);
                        // Each table event is merged through ref, so the master table's event
                        // field itself can be replaced.
                        _ExtensionMergerProcessEvent(extProductTableItem.processEvents.onInitialiseGlobal, ref masterProductTableItem.processEvents.onInitialiseGlobal, studioMode);
                        _ExtensionMergerProcessEvent(extProductTableItem.processEvents.onInitialiseUser, ref masterProductTableItem.processEvents.onInitialiseUser, studioMode);
                        _ExtensionMergerProcessEvent(extProductTableItem.processEvents.onTablePostProcess, ref masterProductTableItem.processEvents.onTablePostProcess, studioMode);
                        _ExtensionMergerProcessEvent(extProductTableItem.processEvents.onTablePreProcess, ref masterProductTableItem.processEvents.onTablePreProcess, studioMode);
                        _ExtensionMergerProcessEvent(extProductTableItem.processEvents.reserved1, ref masterProductTableItem.processEvents.reserved1, studioMode);
                        _ExtensionMergerProcessEvent(extProductTableItem.processEvents.reserved2, ref masterProductTableItem.processEvents.reserved2, studioMode);
                        if (studioMode)
                        {
                            // Studio mode relinks the master table's field hierarchy and the table
                            // to the master list after the merge.
                            masterProductTableItem.field.hierarchy.SyncTableFields(masterProductTableItem);
                            masterProductTableItem.Sync(masterProductItem.table);
                        }
                    }
                    else
                    {
                        //Submit table to master - IS EXTENSION
                        extProductTableItem.isExtension = true;

                        //##  REMOVE EXISTING TABLE
                        galrarix.Schema.Table.Item removeTable;
                        // Any master table with the same ID is removed first, so the extension
                        // table replaces it rather than appearing twice.
                        if (masterProductItem.table.FindID(extProductTableItem.ID, out removeTable))
                        {
                            masterProductItem.table.items.Remove(removeTable);
                        }
                        //##
                        if (keyComment.Length > 0 && !extProductTableItem.comment.Contains(keyComment)) { extProductTableItem.comment = extProductTableItem.comment + keyComment; }
                        // keyComment is added only when it is not already in the comment, so
                        // repeated merges don't stack it.
                        masterProductItem.table.Add(extProductTableItem);
                        if (studioMode) { extProductTableItem.Sync(masterProductItem.table); extProductTableItem.field.hierarchy.SyncTableFields(extProductTableItem); }
                    }
                }
                // The table hierarchy is merged after every table is in the master, so nodes that
                // refer to new tables find them.
                _ExtensionMergeHierarchy(extProductItem, extProductItem.table.hierarchy, masterProductItem.table.hierarchy);
                // Studio mode makes the extension share the master table list; runtime resyncs the
                // master list to the master product.
                if (studioMode) { extProductItem.table = masterProductItem.table; extProductItem.table.Sync(extProductItem, true); } else { masterProductItem.table.Sync(masterProductItem, true); }
                //----------

                _ExtensionMergerProcessModule(extProductItem, extProductItem.processServerSide, masterProductItem.processServerSide);
                // Both tiers merge through the same helper; studio mode then makes the extension
                // share the master's lists.
                _ExtensionMergerProcessModule(extProductItem, extProductItem.processClientSide, masterProductItem.processClientSide);
                if (studioMode)
                {
                    extProductItem.processServerSide = masterProductItem.processServerSide;
                    extProductItem.processServerSide.Sync(extProductItem);
                    extProductItem.processClientSide = masterProductItem.processClientSide;
                    extProductItem.processClientSide.Sync(extProductItem);
                }
                //-----------------------------------------------------------
                //Solution - Rule: When extension appending, only extension solution items can be transfered
                //-----------------------------------------------------------
                if (extProductItem.solution.modules != null && extProductItem.solution.modules.Count > 0)
                {
                    // The first solution module is the one whose hierarchy is merged.
                    var extStudioEmptyCheck = extProductItem.solution.modules[0];
                    // Studio mode with an empty master solution keeps the extension's own solution
                    // and only resyncs it; the master is left unchanged.
                    if (masterProductItem.solution.modules.Count < 1 & studioMode)
                    {
                        extProductItem.solution.Sync(extProductItem);
                    }
                    else
                    {
                        var extSolutionHierarchy = extStudioEmptyCheck.hierarchy;
                        var masterSolutionHierarchy = masterProductItem.solution.modules[0].hierarchy;

                        // Otherwise the first extension module's hierarchy is merged into the
                        // master's first module.
                        _ExtensionMergeHierarchy(extProductItem, extSolutionHierarchy, masterSolutionHierarchy);


                        if (studioMode)
                        {
                            // Studio mode then swaps in the master's first module so the extension
                            // shows the merged hierarchy.
                            extProductItem.solution.modules[0] = masterProductItem.solution.modules[0];
                            extProductItem.solution.Sync(extProductItem);
                        }
                    }

                }
                else

                //-----------------------------------------------------------
                //Solution - Studio Mode - Transfer Value
                //-----------------------------------------------------------
                if (studioMode && masterProductItem.solution.modules != null && masterProductItem.solution.modules.Count > 0)
                {
                    //--- Empty Solution ---
                    foreach (Solution.Module soultionItem in masterProductItem.solution.modules)
                    {
                        // Reached only when the extension has no solution modules, because the
                        // bare else above binds to this studio-mode if. The master's modules are
                        // then added to the extension with keyComment appended to each comment.
                        if (keyComment.Length > 0) { soultionItem.comment = soultionItem.comment + keyComment; }
                        extProductItem.solution.Add(soultionItem);
                    }
                    extProductItem.solution.Sync(extProductItem);
                }
                //-----------------------------------------------------------
                // Properties
                //-----------------------------------------------------------
                _ExtensionMergerProperties(extProductItem, extProductItem.properties.global, masterProductItem.properties.global, studioMode);
                // Each of the three property lists is merged the same way, by ID in studio mode
                // and by appending otherwise.
                _ExtensionMergerProperties(extProductItem, extProductItem.properties.user, masterProductItem.properties.user, studioMode);
                _ExtensionMergerProperties(extProductItem, extProductItem.properties.other, masterProductItem.properties.other, studioMode);

                //-----------------------------------------------------------
                // Include Files - Rule Extensions can't add valid include files that are not extensions.
                //-----------------------------------------------------------
                _ExtensionMergeHierarchy(extProductItem, extProductItem.includeFiles.hierarchy, masterProductItem.includeFiles.hierarchy);
                // Include file nodes are merged by hierarchy; studio mode then makes the extension
                // share the master's include file list.
                if (studioMode)
                {
                    extProductItem.includeFiles = masterProductItem.includeFiles;
                    extProductItem.includeFiles.Sync(extProductItem);
                }

                // Each helper called above logs and returns its own false, and those results are
                // not checked here, so true only means no exception reached this method.
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
                return false;
            }
        }

        /// <summary>
        /// Lets an extension event override a master event. An active extension event replaces an
        /// inactive master one. In studio mode it also replaces an active master event with the
        /// same ID. A null on either side is a no-op.
        /// </summary>
        public bool _ExtensionMergerProcessEvent(Schema.Process.Event extEvent, ref Schema.Process.Event masterEvent, bool studioMode)
        {
            try
            {
                // Returns true for null inputs so callers treat absent events as merged.
                if (extEvent == null || masterEvent == null) { return true; }
                //Merge per master override
                if (extEvent.Active())
                {
                    // An inactive extension event never replaces anything.
                    if (!masterEvent.Active()) { masterEvent = extEvent; }
                    else if (masterEvent.ID.Equals(extEvent.ID) && studioMode) { masterEvent = extEvent; }
                }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
                return false;
            }
        }

        /// <summary>
        /// Flags each extension property as an extension, then in studio mode replaces any master
        /// property with the same ID. Outside studio mode, or when no ID matches, the property is
        /// appended.
        /// </summary>
        public bool _ExtensionMergerProperties(Item extProductItem, Schema.Property.List extProperties, Schema.Property.List masterProperties, bool studioMode)
        {
            try
            {
                bool found = false;
                foreach (Schema.Property.Item properity in extProperties.items)
                {
                    properity.isExtension = true;
                    found = false;
                    if (studioMode)
                    {
                        for (int i = 0; i < masterProperties.items.Count; i++)
                        {
                            if (masterProperties.items[i].ID.Equals(properity.ID))
                            {
                                masterProperties.items[i] = properity;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found) { masterProperties.items.Add(properity); }
                }

                // In studio mode the extension list takes the master's ID and shares its items
                // list object, then is resynced to the extension product.
                if (studioMode)
                {
                    extProperties.ID = masterProperties.ID;
                    extProperties.items = masterProperties.items;
                    extProperties.Sync(extProductItem);
                }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
                return false;
            }
        }

        /// <summary>
        /// Merges each extension module into the master list. Non-custom modules match by code and
        /// custom modules by ID, and a match merges the two modules' hierarchies. Unmatched modules
        /// are appended under the "_!" rules below.
        /// </summary>
        public bool _ExtensionMergerProcessModule(Item extProductItem, galrarix.Schema.Process.List extProcessList, galrarix.Schema.Process.List masterProcessList)
        {
            try
            {
                galrarix.Schema.Process.Module masterModule = null;
                bool found = false;
                for (int i = 0; i < extProcessList.modules.Count; i++)
                {
                    galrarix.Schema.Process.Module extModule = extProcessList.modules[i];
                    for (int j = 0; j < masterProcessList.modules.Count; j++)
                    {
                        masterModule = masterProcessList.modules[j];
                        found = false;
                        // System modules match by code and pass this instance's studioMode field,
                        // not a parameter, to the module merge.
                        if (extModule.category != galrarix.Schema.Process.Module.ModCategory.Custom && extModule.code.Equals(masterModule.code)) { found = true; _ExtensionMergeProcessModule(extProductItem, extModule, masterProcessList.modules[j], studioMode); break; }
                        if (extModule.category == galrarix.Schema.Process.Module.ModCategory.Custom && extModule.ID.Equals(masterModule.ID))
                        {
                            found = true;
                            // A custom module counts as an extension exactly when its code lacks
                            // "_!".
                            extModule.isExtension = !extModule.code.EndsWith("_!");
                            _ExtensionMergeProcessModule(extProductItem, extModule, masterModule, studioMode);
                            // After merging, a non-extension custom module has its "_!" suffix
                            // stripped so its code matches the master again.
                            if (extModule.isExtension) { break; } else { extModule.code = extModule.code.Replace("_!", ""); break; }
                        }
                    }
                    if (!found)
                    {
                        // An unmatched module without the suffix is new extension content; one
                        // with the suffix is appended to the master and synced to it.
                        if (!extModule.code.EndsWith("_!"))
                        {
                            if (extModule.category == galrarix.Schema.Process.Module.ModCategory.Custom)
                            {
                                extModule.isExtension = true;
                                // New custom modules mark every hierarchy node as an extension.
                                foreach (Schema.Hierarchy.Node node in extModule.hierarchy.GetFlatList()) { node.isExtension = true; }
                            }
                            // A module with an empty hierarchy is not added, so empty extension
                            // modules are dropped.
                            if (extModule.hierarchy.nodes.Count > 0) { extModule.isExtension = true; masterProcessList.modules.Add(extModule); }
                        }
                        else
                        {
                            masterProcessList.Add(extModule);
                            extModule.Sync(masterProcessList);
                        }
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
                return false;
            }
        }

        /// <summary>
        /// Copies extension hierarchy nodes into the master hierarchy. Nodes whose code ends in
        /// "_!" are skipped, though their IDs remain usable as position anchors. A node already in
        /// the master by ID takes the extension's payload references. A new node is inserted after
        /// its previous sibling, under the matching parent when the master has it.
        /// </summary>
        public bool _ExtensionMergeHierarchy(Item extProductItem, Schema.Hierarchy.List extHierarchy, Schema.Hierarchy.List masterHierarchy)
        {
            try
            {
                if (extHierarchy == null) { return true; }
                // An empty extension hierarchy is a no-op. Only the extension side is checked for
                // null, so masterHierarchy must be non-null.
                if (extHierarchy.nodes.Count < 1) { return true; }
                // A flat list is taken once, so nodes moved into the master during the loop are
                // still visited.
                foreach (Schema.Hierarchy.Node extItem in extHierarchy.GetFlatList())
                {
                    // Nodes tagged "_!" by _ExtensionSaveHierarchy are placeholders for master
                    // content and are never copied.
                    if (!extItem.code.EndsWith("_!"))
                    {
                        Schema.Hierarchy.Node masterNode, masterParent;
                        if (masterHierarchy.FindID(extItem.ID, out masterNode, out masterParent))
                        {
                            // The existing master node keeps its position and ID and takes the
                            // extension's folder, table, field, process, solution and include file
                            // references.
                            masterNode.isExtension = true;
                            masterNode.folder = extItem.folder;
                            masterNode.table = extItem.table;
                            masterNode.field = extItem.field;
                            masterNode.process = extItem.process;
                            masterNode.solution = extItem.solution;
                            masterNode.includeFile = extItem.includeFile;
                            // An include file is stamped with the extension product's ID so it can
                            // be traced to that extension.
                            if (masterNode.includeFile != null && masterNode.includeFile.item != null) { masterNode.includeFile.item.extensionID = extProductItem.ID; }
                        }
                        else
                        {
                            extItem.isExtension = true;
                            if (extItem.includeFile != null && extItem.includeFile.item != null) { extItem.includeFile.item.extensionID = extProductItem.ID; }

                            //Find the parent in extension hierarchy - this is the best MATCH for where to place this node.
                            //If the parent is NOT found on the master hierarhcy there are two options...
                            //  1. Place the node at root level due to the ancestor already being on the extension.
                            //  2. Append to end.  Timing issue as the parent's parent did not make it to the master yet
                            Schema.Hierarchy.Node extItemFound, extItemParent;
                            if (extHierarchy.FindID(extItem.ID, out extItemFound, out extItemParent))
                            {
                                Schema.Hierarchy.Node masterItemParent, masterItemParentParent;
                                galrarix.Schema.Hierarchy.Node previousItem = null;
                                // A null parent means the node sits at root level in the extension
                                // hierarchy.
                                if (extItemParent == null)
                                {
                                    //Placed at root
                                    foreach (Schema.Hierarchy.Node item in extHierarchy.nodes)
                                    {
                                        if (item.ID.Equals(extItemFound.ID)) { break; }
                                        previousItem = item;
                                    }
                                    // With no previous sibling, the node is added and moved to the
                                    // top. Example: extension root [B, A_!] puts B first in the
                                    // master root.
                                    if (previousItem == null) { masterHierarchy.Add(extItemFound); masterHierarchy.MoveTop(extItemFound.ID); }
                                    else
                                    {
                                        // Example: extension root [A_!, B] inserts B after the
                                        // master node with A's ID. If Insert fails, B is appended
                                        // to the root.
                                        if (!masterHierarchy.Insert(previousItem.ID, extItemFound, true)) { masterHierarchy.Add(extItemFound); }
                                    }
                                }
                                else
                                {
                                    //Find the position of the extension item in the parent's nodes. We are searching for its previous for insertion purpose
                                    foreach (galrarix.Schema.Hierarchy.Node item in extItemParent.nodes)
                                    {
                                        // The previous sibling is the node just before this one in
                                        // its extension parent.
                                        if (item.ID.Equals(extItem.ID)) { break; }
                                        previousItem = item;
                                    }
                                    // The parent is looked up in the master by the extension
                                    // parent's ID, which placeholder parents keep.
                                    if (masterHierarchy.FindID(extItemParent.ID, out masterItemParent, out masterItemParentParent))
                                    {
                                        //Using parent id found in extension, append to parent

                                        if (previousItem == null) { masterItemParent.Add(extItem); masterHierarchy.MoveTop(extItem.ID); }
                                        else
                                        {
                                            // If the insert after the previous sibling fails, the
                                            // node goes to the master root, not to the parent.
                                            if (!masterItemParent.Insert(previousItem.ID, extItem, true)) { masterHierarchy.Add(extItem); }
                                        }
                                    }
                                    else
                                    {
                                        //Could not find so append to end of list
                                        masterHierarchy.Add(extItem);
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + fileName);
                return false;
            }

        }

        /// <summary>
        /// Merges one module pair. The hierarchy is merged only when the extension's is non-empty.
        /// For custom modules, both sides get the extension flag from the absence of "_!". In
        /// studio mode the extension then shares the master's hierarchy.
        /// </summary>
        public bool _ExtensionMergeProcessModule(Item extProductItem, Schema.Process.Module extModule, Schema.Process.Module masterModule, bool studioMode)
        {
            try
            {
                // A null extension module changes nothing and returns true; assigning masterModule
                // to the parameter has no effect outside this method.
                if (extModule == null)
                {
                    if (studioMode) { extModule = masterModule; }
                    return true;
                }
                if (extModule.hierarchy.nodes.Count != 0)
                {
                    _ExtensionMergeHierarchy(extProductItem, extModule.hierarchy, masterModule.hierarchy);
                }
                if (extModule.category == galrarix.Schema.Process.Module.ModCategory.Custom)
                {
                    extModule.isExtension = !extModule.code.EndsWith("_!");
                    masterModule.isExtension = extModule.isExtension;
                }
                // masterModule is checked for null only here; the hierarchy merge and flag copy
                // above already need it to be non-null.
                if (studioMode && masterModule != null) { extModule.hierarchy = masterModule.hierarchy; }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message);
                return false;
            }
        }
        #endregion

        #region Processes

        /// <summary>
        /// Compiles the server-side processes twice, first as C# and then as Visual Basic. The
        /// first failure returns false and any exception is logged as false.
        /// </summary>
        public bool CompileValidate()
        {
            try
            {
                if (!processServerSide.Compile(this, galrarix.Types.Scripting.Language.CSharp)) { return false; }
                if (!processServerSide.Compile(this, galrarix.Types.Scripting.Language.VBasic)) { return false; }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message);
                return false;
            }
        }
        #endregion

        #region Serialize Only
        /// <summary>
        /// Lightweight serialization of file header in metadata easier access for UI
        /// </summary>
        public Item SerializeReadRootOnly(string directory)
        {
            // Reads only the header XML from the folder, leaving the XmlIgnore collections at
            // whatever the deserializer creates, for callers that just need the product's
            // identity.
            string directoryWith = directory;
            galrarix.Library.Files.FolderGroomWithSlash(ref directoryWith);
            return (Item)galrarix.Library.Serialize.XmlFileRead(this.fileNameXML(directoryWith), this.GetType());
        }
        /// <summary>
        /// Lightweight serialization of connection meta data only
        /// </summary>
        public galrarix.Connection.Template.List SerializeReadConnectionTemplates(string directory)
        {
            // Reads the connection templates from the folder into a new list, without touching
            // this product.
            string directoryWith = directory;
            galrarix.Library.Files.FolderGroomWithSlash(ref directoryWith);

            galrarix.Connection.Template.List connectionTemplate = new galrarix.Connection.Template.List();
            return connectionTemplate.SerializeRead(directoryWith, true);
        }
        #endregion

        #region Serialize Read
        /// <summary>
        /// Non-studio open with an empty password; the password used is the one stored in the
        /// archive header.
        /// </summary>
        public LoadStatus Open(string fileName, out Item productItem)
        {
            return Open(fileName, "", false, out productItem);
        }


        /// <summary>
        /// Must be called before Open to take effect; it stays in force for later opens on the same
        /// instance.
        /// </summary>
        public void OpenOptionsSet(bool compareMode)
        {
            _compareMode = compareMode;
        }
        //Load meta file in preparation for its module to be either be prepped or operated on
        public LoadStatus Open(string fileName, string password, bool studioMode, out Item productItem)
        {
            // productItem stays null for every status except OK.
            productItem = null;
            string directory = "";
            string passwordReusable = "";
            Item product = null;
            string currentStage = ".";

            try
            {
                // A missing file returns InvalidFileName before anything is touched.
                if (!System.IO.File.Exists(fileName)) { return LoadStatus.InvalidFileName; }
                //1. Fix Path - the preview code editor gives a template file which is not compressed metadata.
                //This open routine handles both instead of two different open routines.
                bool isXMLFolder = Path.GetFileName(fileName).ToLower().Equals("_product.xml");
                // Always true, so every compressed file is decompressed, overwriting the target
                // folder.
                bool decompressFile = true;

                // Example: "...\Model\_product.xml" (any case) is read in place from "...\Model\"
                // with no archive and no password check.
                if (isXMLFolder)
                {
                    directory = Path.GetDirectoryName(fileName); Library.Files.FolderGroomWithSlash(ref directory);
                }
                else
                {
                    //2. Get Comments
                    PublishComments comments = new PublishComments();
                    // Reads the archive's comment header; failing to parse it returns
                    // InvalidFileFormat.
                    if (!comments.GetDetails(fileName)) { return LoadStatus.InvalidFileFormat; }
                    product = new Item(comments.code, comments.description);
                    // ID is set before attribute1 so the password property decrypts with the right
                    // key.
                    product.ID = comments.ID;
                    product.attribute1 = comments.attributes1;
                    //--------------------------
                    if (studioMode)
                    {
                        // In studio mode the caller's password must equal the stored one, or the
                        // accepted alternative below must apply; otherwise InvalidPassword is
                        // returned.
                        if (!password.Equals(product.password))
                        {
                            //Studio is passed the user's password and that does not match. Studio computes password from id as only admin should have permission to 2nd order systems/
                            if (password.Equals("STUDIO_MASTER_KEY_PLACEHOLDER" + System.DateTime.Now.Day))
                            {
                                // On the alternative path, the decrypted stored password replaces
                                // the caller's value so decompression uses the real one.
                                passwordReusable = product.password;
                                password = product.password;
                            }
                            else
                            {
                                return LoadStatus.InvalidPassword;
                            }
                        }
                        // In compare mode the ID and header ID are both emptied, so the files land
                        // in the publish folder named by the empty Guid.
                        if (_compareMode)
                        {
                            product.ID = Guid.Empty;
                            comments.ID = Guid.Empty;
                        }
                        // Studio mode unpacks into the publish folder named by the header ID and
                        // decompresses with the caller's password.
                        directory = product.folderMetaDataPublish(comments.ID);
                        passwordReusable = password;
                    }
                    else
                    {
                        //3. Common - Set paths
                        directory = product.folderMetaDataTemp;
                        // Runtime mode unpacks into the temp folder, which includes codeSub, and
                        // uses the stored password.
                        passwordReusable = product.password;
                    }
                    //4. Common - Validate rights before decompression
                    galrarix.Library.Files.FolderGroomWithSlash(ref directory);
                    // Permissions are checked only for an existing folder; a folder that does not
                    // yet exist skips the check.
                    if (Directory.Exists(directory))
                    {
                        // Write access is checked against "_product.xml" in that folder before
                        // decompressing over it.
                        Library.Files.PermissionsCheckStatus permissionsCheck = galrarix.Library.Files.FolderPermissionCheck(directory, "_product.xml", Library.Files.PermissionsCheckMode.Write);
                        if (permissionsCheck != galrarix.Library.Files.PermissionsCheckStatus.OK)
                        {
                            if (permissionsCheck == Library.Files.PermissionsCheckStatus.InsufficientPermissions)
                            {
                                return LoadStatus.PermissionsInsufficient;
                            }
                            else
                            {
                                return LoadStatus.Error;
                            }
                        }
                    }
                    //5. Common - Decompress
                    if (decompressFile)
                    {
                        // currentStage is updated before each step so a logged exception names the
                        // step that failed.
                        currentStage = "Decompress";
                        galrarix.Library.Zip.DecompressFolder(fileName, directory, passwordReusable, true);

                    }
                }
                //6. Common - Serialize - Product meta
                currentStage = "Product";
                // The XML read replaces the product built from the header. Every field now comes
                // from _product.xml, and the collections read below are attached to this new
                // object.
                product = (Item)galrarix.Library.Serialize.XmlFileRead(this.fileNameXML(directory), this.GetType());
                //6. Common - Serialize - Dictionary
                currentStage = "Dictionary";
                product.dictionary = product.dictionary.SerializeRead(directory);
                //7. Common - Serialize - Tables [fields only partial full read later on]
                currentStage = "Tables";
                // Only studio mode passes false here.
                product.table = product.table.SerializeRead(directory, !studioMode);
                product.table.Sync(product, false);
                // The super field is recomputed on every open: it is the first field of the global
                // table when that field is visible, and otherwise inactive.
                product.superField.active = false;
                product.superField.item = null;
                if (product.table.globalTable.field.items.Count >= 1 && product.table.globalTable.field.items[0].visible)
                {
                    product.superField.active = true;
                    product.superField.item = product.table.globalTable.field.items[0];
                    // Outside studio mode the super field filter is made never mandatory.
                    if (!studioMode) { product.superField.item.behaviour.filter.mandatory = Schema.Field.FilterMandatory.Never; }
                }
                //8. Common - Serialize - Connection templates
                currentStage = "Connection Templates";
                // Template reading replaces the list and is followed by a Sync that points it at
                // the product.
                product.connectionTemplate = product.connectionTemplate.SerializeRead(directory, true);
                product.connectionTemplate.Sync(product);
                //   ---connections created in client
                //9. Common - Serialize - Processes
                currentStage = "Processes Server Side";
                // The parent is set on the existing list before SerializeRead, whose returned list
                // then replaces it; the same pattern is used for client processes, include files
                // and solution.
                product.processServerSide.parent = product;
                product.processServerSide = product.processServerSide.SerializeRead(galrarix.Schema.Process.Tier.ServerSide, directory);
                currentStage = "Processes Client Side";
                product.processClientSide.parent = product;
                product.processClientSide = product.processClientSide.SerializeRead(Process.Tier.ClientSide, directory);
                //10. Common - Serialize - IncludeFiles
                currentStage = "Include Files";
                product.includeFiles.parent = product;
                product.includeFiles = product.includeFiles.SerializeRead(directory);
                product.includeFiles.Sync(product);
                //11. Common - Serialize - Solution
                currentStage = "Solution";
                product.solution.parent = product;
                product.solution = product.solution.SerializeRead(directory);
                //12. Common - Serialize - Events
                currentStage = "Product Process Events";
                product.processEvents = product.processEvents.SerializeRead(directory);
                // A reserved1 event with an empty ID is tied to the first server-side SystemOnLoad
                // module, matching the mapping the full constructor sets up.
                if (product.processEvents.reserved1 != null && product.processEvents.reserved1.ID.Equals(Guid.Empty))
                {
                    foreach (galrarix.Schema.Process.Module item in product.processServerSide.modules)
                    {
                        if (item.category == galrarix.Schema.Process.Module.ModCategory.SystemOnLoad) { product.processEvents.reserved1.ID = item.ID; break; }
                    }
                }
                
                //13. Common - Serialize - Properties
                currentStage = "Properties";
                // Properties are read into the existing object, since the return value is not
                // assigned, and the three lists are synced afterwards.
                product.properties.SerializeRead(directory);
                product.properties.global.Sync(product);
                product.properties.user.Sync(product);
                product.properties.other.Sync(product);

                //14. Common - Set Parent
                currentStage = "Resync";
                // Final Sync pass so every child list refers to this loaded product.
                product.dictionary.Sync(product);
                product.processServerSide.Sync(product);
                product.processClientSide.Sync(product);
                product.solution.Sync(product);
                product.includeFiles.Sync(product);

                // File name fields are recorded only for archives; an in-place XML folder keeps
                // the values from its header.
                if (!isXMLFolder)
                {
                    currentStage = "isXMLFolder";
                    product.fileName = fileName;
                    product.fileNameLastSave = Path.GetFileName(fileName);
                    product.folderLastSave = Path.GetDirectoryName(fileName);
                }
                //15. Finish Up
                currentStage = "Finish Up";
                // A new mountID per open means user session products tied to an earlier mount no
                // longer match this product.
                product.mountID = Guid.NewGuid();
                product.studioMode = studioMode;
                productItem = product;
                return LoadStatus.OK;
            }
            catch (Exception Ex)
            {
                // Logs the stage and message. A message containing "is denied" (any case) maps to
                // PermissionsInsufficient and anything else to Error.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Stage: " + currentStage + "\r\n" + Ex.Message);
                if (Ex.Message.ToLower().Contains("is denied")) { return LoadStatus.PermissionsInsufficient; }
                return LoadStatus.Error;
            }
        }

        /// <summary>
        /// Rebuilds the temp metadata folder from the published archive when the folder or its
        /// IncludeFiles subfolder is missing, or always when forceRepair is set. Returns true only
        /// when it decompressed, and also returns true when an exception occurs.
        /// </summary>
        public bool ResourceRepairTempFolder(bool forceRepair, string pathOfMissingFile)
        {
            try
            {
                //SellarenlizedQueryServer Database is skipped.
                if (this.code.StartsWith("MQ")) { return false; }

                // Repair is needed when the whole temp folder is gone, or when only its
                // IncludeFiles subfolder is gone.
                bool doteRescue = false;
                if (galrarix.Library.Files.FolderExists(this.folderMetaDataTemp))
                {
                    //Just the IncludeFiles subfolder of MetaDataTemp might be deleted so repair 
                    if (!galrarix.Library.Files.FolderExists(this.folderMetaDataTemp + "IncludeFiles\\"))
                    {
                        doteRescue = true;
                    }
                    else
                    {
                        // With IncludeFiles present and the named file on disk, nothing needs
                        // repair.
                        if (!string.IsNullOrEmpty(pathOfMissingFile) && File.Exists(pathOfMissingFile)) { return false; }
                    }
                }
                else
                {
                    //All of MetaDataTemp is deleted.
                    doteRescue = true;
                }

                if (doteRescue || forceRepair)
                {
                    // The lock object is recreated if null before it is used.
                    if (this._lockResourceRepair == null) { _lockResourceRepair = new object(); }
                    // Conditions are checked again under the lock because another thread may have
                    // finished the repair meanwhile.
                    lock (_lockResourceRepair)
                    {
                        //Someone got here first..
                        if (!string.IsNullOrEmpty(pathOfMissingFile) && File.Exists(pathOfMissingFile)) { return false; }
                        // Without forceRepair, an existing temp folder means another thread
                        // already restored it. This also makes a non-forced call that only lacked
                        // IncludeFiles return false here.
                        if (!forceRepair && galrarix.Library.Files.FolderExists(this.folderMetaDataTemp)) { return false; }
                        // The source archive is the published file in the metaData directory,
                        // named by fileNamePublish.
                        string fileName = galrarix.Core.environment.directory.metaData + this.fileNamePublish;
                        if (File.Exists(fileName))
                        {
                            if (pathOfMissingFile == null) { pathOfMissingFile = ""; }
                            galrarix.Debug.Log.Warning("ResourceRepairTempFolder", "Product:" + this.code + "\r\nAuto repaired the Metadata Temp folder or sub Folder IncludeFiles due it being deleted or parts being deleted\r\n" + this.folderMetaDataTemp + "\r\n" + pathOfMissingFile);
                            // A warning is logged and the archive is unpacked with the product
                            // password, returning true. A missing archive returns false.
                            galrarix.Library.Zip.DecompressFolder(fileName, this.folderMetaDataTemp, this.password, true);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return true;
            }
        }


        /// <summary>
        /// Replaces each "&lt;ResourceImport=path/&gt;" tag in buf with the contents of the
        /// matching include file from the temp IncludeFiles folder. A failed tag is rewritten to
        /// "!!ResourceImport=" so the next search skips it and an error line is added; any such
        /// failure makes the result false.
        /// </summary>
        public bool ResourceImportResolve(ref string buf, out string errorMessage, bool retryMode = false)
        {
            errorMessage = "";
            // Text with no tags returns true without any change.
            if (string.IsNullOrEmpty(buf) || buf.Contains("<ResourceImport=") == false) { return true; }
            string findResourcePath, findEndResourcePath;
            bool res = true;
            bool found = false;
            // Include files are looked up under temp + "IncludeFiles\" + file ID, the layout
            // produced by unpacking the archive.
            string directory = this.folderMetaDataTemp + "IncludeFiles\\";
            string firstPath = "";
            // At most 100 tags are processed. Inserted file text can contain further tags that
            // later passes expand, so the limit also caps nesting.
            for (int i = 0; i < 100; i++)
            {
                // FindBlock gives the whole tag, used for replacement, and the path inside it,
                // used for lookup; no tag left ends the loop.
                if (galrarix.Library.Strings.FindBlock("<ResourceImport=", "/>", ref buf, out findEndResourcePath, out findResourcePath) == false) { break; }
                found = false;
                //Locate path in the include files hierarchy
                for (int j = 0; j < this.includeFiles.hierarchy.nodes.Count; j++)
                {
                    // The path must begin with "\" + a top-level folder node's code + "\",
                    // compared without case.
                    if (findResourcePath.StartsWith("\\" + this.includeFiles.hierarchy.nodes[j].code + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (Schema.Hierarchy.Node node in this.includeFiles.hierarchy.nodes[j].nodes)
                        {
                            // A child node matches when the lower-cased path contains "\" plus the
                            // lower-cased include file code.
                            if (node.includeFile != null && node.includeFile.item != null && findResourcePath.ToLower().Contains("\\" + node.includeFile.item.code.ToLower()))
                            {
                                string newPath = findResourcePath;
                                if (newPath.StartsWith("\\")) { newPath = galrarix.Library.Strings.ReplaceFirst(newPath, "\\", ""); }
                                // The leading backslash is dropped and the text from the next
                                // backslash onward is kept. Example: "\Scripts\lib.js" becomes
                                // "\lib.js", giving the target temp\IncludeFiles\{file ID}\lib.js.
                                newPath = galrarix.Library.Strings.MidZ(newPath, newPath.IndexOf("\\"), 1000);
                                string target = directory + node.includeFile.item.ID.ToString() + newPath;
                                // The candidate path is remembered so a missing file can trigger a
                                // repair below.
                                firstPath = target;

                                // A target containing ".." is refused: the tag is disabled and the
                                // loop moves on.
                                if (target.Contains(".."))
                                {
                                    errorMessage = errorMessage + "ResourceImport access denied due to relative file path\r\nDatamodel: " + this.code + "\r\n" + findEndResourcePath + "\r\n";
                                    firstPath = "";
                                    buf = buf.Replace(findEndResourcePath, findEndResourcePath.Replace("<ResourceImport=", "!!ResourceImport="));
                                    res = false;
                                    break;
                                }

                                if (File.Exists(target))
                                {
                                    string buf2 = File.ReadAllText(target);
                                    found = true;
                                    // A file whose text contains the same tag would expand
                                    // forever, so the tag is disabled instead.
                                    if (buf2.Contains(findEndResourcePath))
                                    {
                                        errorMessage = errorMessage + "ResourceImport is recursive\r\nDatamodel: " + this.code + "\r\n" + findEndResourcePath + "\r\n";
                                        buf = buf.Replace(findEndResourcePath, findEndResourcePath.Replace("<ResourceImport=", "!!ResourceImport="));
                                        res = false;
                                        break;
                                    }
                                    else
                                    {
                                        // Replace changes every occurrence of the same tag at
                                        // once.
                                        buf = buf.Replace(findEndResourcePath, buf2);
                                    }
                                    break;
                                }
                            }
                        }
                        // Breaking out of both loops after the first hit keeps later nodes from
                        // replacing the tag again.
                        if (found) { break; }
                    }
                    if (found) { break; }
                }
                //If not found from hierarchy - mark the import as failed
                if (!found)
                {
                    // Only the first attempt repairs: a candidate path that is missing from disk
                    // forces a temp folder rebuild, then the whole resolve is retried once in
                    // retry mode.
                    if (!retryMode && firstPath.Length > 0)
                    {
                        try
                        {
                            if (!System.IO.File.Exists(firstPath))
                            {
                                //If we were unable to recover the file, then the temp folder is corrupt and needs to be rebuilt
                                bool repaired = this.ResourceRepairTempFolder(true, firstPath);
                                // The retry starts from the current buf, so tags already expanded
                                // or disabled stay as they are.
                                if (repaired) { return this.ResourceImportResolve(ref buf, out errorMessage, true); }
                            }
                        }
                        catch
                        { }
                    }
                    // With no match, or no successful repair, the tag is disabled and an error
                    // line is added.
                    errorMessage = errorMessage + "ResourceImport file path not found in File resouces list\r\nDatamodel: " + this.code + " \r\n" + findEndResourcePath + "\r\n";
                    buf = buf.Replace(findEndResourcePath, findEndResourcePath.Replace("<ResourceImport=", "!!ResourceImport="));
                    res = false;
                }
            }
            return res;

        }
        #endregion

        #region Transfer
        /// <summary>
        /// Projects this product into a client-side item. It can first run the startup event and
        /// the session's validation and logon events, then works out access and permissions, then
        /// copies details, super field, branding, licence, SQL function limitations and periods.
        /// Any exception is logged with the current stage and returns false.
        /// </summary>
        public bool Transfer(Guid userSessionID, galrarix.Library.Resolver resolver, bool doProcessEvents, out galrarix.Types.Product.Item productTypeItem)
        {
            string currentStage = ".";

            // The output item exists even when the method fails, so callers always receive a
            // non-null object.
            productTypeItem = new galrarix.Types.Product.Item();
            galrarix.Server.UserSession.Item userSession = null;

            try
            {
                bool accessGranted = true;
                string permissionsRaw = "";
                // With no user session the permissions string is 120 characters, 90 "1"s followed
                // by 30 "0"s.
                if (userSessionID.Equals(Guid.Empty))
                {
                    for (int i = 0; i < 120; i++)
                    {
                        if (i < 90) { permissionsRaw = permissionsRaw + "1"; } else { permissionsRaw = permissionsRaw + "0"; }
                    }
                }
                if (doProcessEvents)
                {
                    currentStage = "processEvents";
                    // A resolver bound to this product is created when none was passed, and the
                    // same resolver is reused for the user events and the super field below.
                    if (resolver == null) { resolver = new galrarix.Library.Resolver(this); }
                    // Startup runs only once per event, because ProcessEventExecute marks it done
                    // on the first call.
                    ProcessEventExecute(Process.Module.ModCategory.SystemOnStartup, processEvents.onStartUp, null, resolver);
                }

                if (!userSessionID.Equals(Guid.Empty))
                {
                    currentStage = "userSession";
                    // An unknown session ID leaves the default access and the empty permissions
                    // string.
                    if (core.server.userSession.FindID(userSessionID, out userSession))
                    {
                        if (!userSession.user.disabled)
                        {
                            foreach (galrarix.Server.ProductSettings.Item item in userSession.user.productSettings.runtime.items)
                            {
                                // The user's runtime settings entry must match both ID and
                                // codeSub; when it does, it supplies access, permissions and the
                                // mapped user name.
                                if (this.ID.Equals(item.productID) && codeSub.Equals(item.codeSub, StringComparison.OrdinalIgnoreCase))
                                {
                                    accessGranted = item.accessGranted;
                                    permissionsRaw = item.appPermissionsRaw;
                                    productTypeItem.mappedUser = item.userName;
                                    break;
                                }
                            }
                        }
                        if (doProcessEvents)
                        {
                            foreach (galrarix.Server.UserSession.ProductItem product in userSession.product.items)
                            {
                                // Session events are run for the session product whose mountID
                                // equals this product's current mount.
                                if (this.mountID.Equals(product.mountID))
                                {
                                    // Validation and logon run only when active and not yet
                                    // initialized, so each happens once per session product.
                                    if (product.processEvents.onUserValidation.active && !product.processEvents.onUserValidation.initialized)
                                    {
                                        ProcessEventExecuteUserSession(product.processEvents.onUserValidation, userSession, null, resolver);
                                    }
                                    if (product.processEvents.onUserLogon.active && !product.processEvents.onUserLogon.initialized)
                                    {
                                        ProcessEventExecuteUserSession(product.processEvents.onUserLogon, userSession, null, resolver);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                //---------------------------------------------------------------
                //  Main
                //---------------------------------------------------------------
                currentStage = "MainDetails";
                productTypeItem.ID = this.ID;
                productTypeItem.code = this.code;
                productTypeItem.codeSub = this.codeSub;
                // The unique code and description include codeSub as built by their properties.
                productTypeItem.codeUnique = this.codeUnique;
                productTypeItem.serviceCode = "";
                productTypeItem.description = this.description.getText();
                productTypeItem.descriptionUnique = this.descriptionUnique;
                productTypeItem.setupError = this._setupError;
                productTypeItem.accessGranted = accessGranted;
                productTypeItem.permissionsRaw = permissionsRaw;
                productTypeItem.version = version.Clone();
                productTypeItem.details.author = details.author;
                productTypeItem.details.comment = details.comment;
                productTypeItem.details.company = details.company;
                productTypeItem.details.copyright = details.copyright;
                productTypeItem.details.created = details.created;
                productTypeItem.details.title = details.title;
                try
                {
                    // When the app version comparison returns 1, a localized note is appended to
                    // both descriptions; any failure, such as a missing core, is ignored.
                    if (core.client.app.version.CompareTo(this.versionMimiumApp, false, true) == 1) { string htm = " (" + core.localization.GetText("VersionHigherReq") + ")"; productTypeItem.description = productTypeItem.description + htm; productTypeItem.descriptionUnique = productTypeItem.descriptionUnique + htm; }
                }
                catch
                {

                }
                //-------------------------------------------------------------
                // SuperField
                //-------------------------------------------------------------
                currentStage = "SuperField";
                productTypeItem.superField.active = superField.active;
                //---
                if (superField.active)
                {
                    // The super field is exported through its own Transfer using the shared
                    // resolver.
                    superField.item.Transfer(resolver, out productTypeItem.superField.field, true);
                    // Default filter values are resolved only for real sessions and only when they
                    // contain "{".
                    if (productTypeItem.superField.field.behaviour.filter.defaultValue1.Length > 0 && !userSessionID.Equals(Guid.Empty))
                    {
                        //Complex filters
                        try
                        {
                            if (productTypeItem.superField.field.behaviour.filter.defaultValue1.Contains("{"))
                            {
                                galrarix.Query.Command.Item commandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, code, "");
                                galrarix.Query.Process qProcess = new galrarix.Query.Process(core);
                                // A reference query on this product must validate at resolve level
                                // before the filter text is parsed.
                                if (qProcess.Validate(userSessionID, commandItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None))
                                {
                                    //Resolve with SQL Engine
                                    if (resolver == null) { resolver = new galrarix.Library.Resolver(commandItem); }
                                    // The session is attached to the resolver only if it has none.
                                    if (resolver._userSession == null) { resolver._userSession = userSession; }
                                    resolver.Parse(ref productTypeItem.superField.field.behaviour.filter.defaultValue1);
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                //-------------------------------------------------------------
                // Branding
                //-------------------------------------------------------------
                try
                {
                    // When cloning fails, a new branding item is used only if the output's
                    // branding is null.
                    productTypeItem.branding = branding.Clone();
                }
                catch
                {
                    if (productTypeItem.branding == null) { productTypeItem.branding = new Schema.Branding.Item(); }
                }
                //-------------------------------------------------------------
                // Licence LimitationsArray
                //-------------------------------------------------------------
                currentStage = "Licence";
                // The licence is created on first transfer and kept on this product for later
                // calls.
                if (this.licence == null) { this.licence = new Licence(this); }

                foreach (galrarix.Types.Product.Licence.Category item in Enum.GetValues(typeof(galrarix.Types.Product.Licence.Category)))
                {
                    // The category is copied by matching enum names without case; with no match
                    // the output keeps its default.
                    if (item.ToString().ToLower().Equals(this.licence.category.ToString().ToLower())) { productTypeItem.licence.category = item; break; }
                }

                if (this.licence.parent == null) { this.licence.parent = this; }

                // Copies the licence into the output after making sure it points back at this
                // product.
                this.licence.Transfer(productTypeItem.licence);
                productTypeItem.funcLimitations = "";
                try
                {
                    string limitations = "";
                    // Each SQL syntax attribute of the primary connection template that equals "!"
                    // adds a bracketed tag. Example: no concatenation and no top syntax gives
                    // "[Concatenate][Top]".
                    galrarix.Connection.Template.Item connectionTemplateItem = this.connection.GetPrimaryConnectionTemplate(this.connectionTemplate);
                    if (connectionTemplateItem.sqlAttributes.syntexConcatenate.Equals("!")) { limitations = limitations + "[Concatenate]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexConvertDate.Equals("!")) { limitations = limitations + "[ConvertDate]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexConvertDateTime.Equals("!")) { limitations = limitations + "[ConvertDateTime]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexConvertDateToTime.Equals("!")) { limitations = limitations + "[ConvertDateToTime]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexConvertNumToChar.Equals("!")) { limitations = limitations + "[ConvertNumToChar]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexConvertTextToChar.Equals("!")) { limitations = limitations + "[ConvertTextToChar]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateDayOfMonth.Equals("!")) { limitations = limitations + "[DateDayOfMonth]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateDayOfYear.Equals("!")) { limitations = limitations + "[DateDayOfYear]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateMonth.Equals("!")) { limitations = limitations + "[DateMonth]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDatePart.Equals("!")) { limitations = limitations + "[DatePart]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateQuarter.Equals("!")) { limitations = limitations + "[DateQuarter]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateWeekDay.Equals("!")) { limitations = limitations + "[DateWeekDay]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateWeekOfYear.Equals("!")) { limitations = limitations + "[DateWeekOfYear]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateWeekOfYearMonday.Equals("!")) { limitations = limitations + "[DateWeekOfYearMonday]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateWeekOfYearSunday.Equals("!")) { limitations = limitations + "[DateWeekOfYearSunday]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexDateYear.Equals("!")) { limitations = limitations + "[DateYear]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexHourPart.Equals("!")) { limitations = limitations + "[HourPart]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexSelectDistinct.Equals("!")) { limitations = limitations + "[SelectDistinct]"; }
                    // Several attributes share one tag, so a tag such as "[Top]" can appear twice.
                    if (connectionTemplateItem.sqlAttributes.syntexSelectDistinct2.Equals("!")) { limitations = limitations + "[SelectDistinct]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexSubString.Equals("!")) { limitations = limitations + "[SubString]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexTimePart.Equals("!")) { limitations = limitations + "[TimePart]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexTopAfterGroupBy.Equals("!")) { limitations = limitations + "[Top]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexTopSelect.Equals("!")) { limitations = limitations + "[Top]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexTopPercentSelect.Equals("!")) { limitations = limitations + "[TopPercent]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexTopPercentWhere.Equals("!")) { limitations = limitations + "[TopPercent]"; }
                    if (connectionTemplateItem.sqlAttributes.syntexUpper.Equals("!")) { limitations = limitations + "[Upper]"; }
                    // An empty result, or any exception above, leaves funcLimitations as "".
                    if (limitations.Length > 0) { productTypeItem.funcLimitations = limitations; }
                }
                catch
                {

                }
                //---------------------------------------------------------------
                // Transaction Refresh Rates
                //---------------------------------------------------------------
                productTypeItem.periodCurrent = _periodCurrent;
                // The period values set through the Period accessors are passed through unchanged.
                productTypeItem.periodMax = _periodMax;
                productTypeItem.periodStartsAtZero = _periodStartsAtZero;
                productTypeItem.periodCurrent2 = _periodCurrent2;
                productTypeItem.periodMax2 = _periodMax2;
                productTypeItem.periodStartsAtZero2 = _periodStartsAtZero2;

                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\nStage=" + currentStage);
                return false;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Shorthand overloads that pass ignoreInitialize false and lockObjects true.
        /// </summary>
        public bool ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory category, galrarix.Schema.Process.Event processEvent, galrarix.Query.Command.Item queryItem)
        {
            return ProcessEventExecute(category, processEvent, queryItem, null, false, true);
        }

        public bool ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory category, galrarix.Schema.Process.Event processEvent, galrarix.Query.Command.Item queryItem, galrarix.Library.Resolver resolver)
        {
            return ProcessEventExecute(category, processEvent, queryItem, resolver, false, true);
        }

        public bool ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory category, galrarix.Schema.Process.Event processEvent, galrarix.Query.Command.Item queryItem, galrarix.Library.Resolver resolver, bool ignoreInitialize, bool lockObjects)
        {
            //--- Bypass double entry
            if (!ignoreInitialize && processEvent.initializeDone) { return true; }
            // The done flag is set before the active check, so an inactive event is also treated
            // as done and later calls return at once.
            processEvent.initializeDone = true;
            if (!processEvent.Active()) { return true; } //not active
            //------
            if (resolver == null)
            {
                // A resolver is built from the query item when one is given, otherwise from this
                // product alone.
                if (queryItem != null)
                {
                    resolver = new galrarix.Library.Resolver(null, this, queryItem);
                }
                else
                {
                    resolver = new galrarix.Library.Resolver(this);
                }
            }
            // A passed-in resolver without a product is bound to this one.
            if (resolver._productItem == null) { resolver._productItem = this; }
            // Locking takes the event first and then stateValues; other callers must use the same
            // order to avoid deadlock.
            if (lockObjects)
            {
                lock (processEvent)
                {
                    lock (this.stateValues)
                    {
                        Schema.Process.Context processShare = new Schema.Process.Context(Schema.Process.Category.ProductInitlialize, this, queryItem, resolver);
                        // With locking, a null core is tolerated; without locking, core must be
                        // non-null.
                        if (this.core != null) { processShare.applicationObject = this.core.appType; }
                        this.processServerSide.Execute(processEvent, this, this.stateValues, processShare);
                        // After super field and startup events the state values are sorted, with
                        // 100 passed to SortIfRequired.
                        if (category == Schema.Process.Module.ModCategory.SystemOnSuperField || category == Schema.Process.Module.ModCategory.SystemOnStartup)
                        {
                            this.stateValues.SortIfRequired(100);
                        }
                    }
                }
            }
            else
            {
                // The unlocked path skips the sort; it is for callers that already hold the locks
                // or need none.
                Schema.Process.Context processShare = new Schema.Process.Context(Schema.Process.Category.ProductInitlialize, this, queryItem, resolver);
                processShare.applicationObject = this.core.appType;
                this.processServerSide.Execute(processEvent, this, this.stateValues, processShare);
            }
            return true;
        }
        /// <summary>
        /// Same flow as the previous overload, but it can reuse a caller's context and catches
        /// exceptions, logging the event's module and returning false.
        /// </summary>
        public bool ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory category, galrarix.Schema.Process.Event processEvent, galrarix.Query.Command.Item queryItem, galrarix.Library.Resolver resolver, bool ignoreInitialize, galrarix.Schema.Process.Context processShare, bool lockObjects)
        {
            try
            {
                //--- Bypass double entry
                if (!ignoreInitialize && processEvent.initializeDone) { return true; }
                // Marked done before the active test, as in the other overload.
                processEvent.initializeDone = true;
                if (!processEvent.Active()) { return true; } //not active
                //------
                if (resolver == null)
                {
                    if (queryItem != null)
                    {
                        resolver = new galrarix.Library.Resolver(null, this, queryItem);
                    }
                    else
                    {
                        resolver = new galrarix.Library.Resolver(this);
                    }
                }
                if (lockObjects)
                {
                    lock (processEvent)
                    {
                        lock (this.stateValues)
                        {
                            // A passed-in context is reused, but its applicationObject is always
                            // overwritten from core, which must be non-null.
                            if (processShare == null)
                            {
                                processShare = new Schema.Process.Context(Schema.Process.Category.ProductInitlialize, this, queryItem, resolver);
                            }
                            processShare.applicationObject = this.core.appType;
                            this.processServerSide.Execute(processEvent, this, this.stateValues, processShare);
                        }
                    }
                }
                else
                {
                    if (processShare == null) { processShare = new Schema.Process.Context(Schema.Process.Category.ProductInitlialize, this, queryItem, resolver); }
                    processShare.applicationObject = this.core.appType;
                    this.processServerSide.Execute(processEvent, this, this.stateValues, processShare);
                }
                return true;
            }
            catch (Exception Ex)
            {
                // The log line includes the event's module description.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + processEvent.module.GetDetailDescription());
                return false;
            }
        }

        /// <summary>
        /// Runs an event against one user session's state rather than the product's. It finds the
        /// session product by this mountID, locks that product's stateValues and executes with a
        /// user-initialize context. A session with no matching product throws, which is logged and
        /// returned as false.
        /// </summary>
        public bool ProcessEventExecuteUserSession(Schema.Process.Event processEvent, galrarix.Server.UserSession.Item userSession, galrarix.Query.Command.Item queryItem, galrarix.Library.Resolver resolver, bool ignoreInitialize)
        {
            try
            {
                //--- Bypass double entry
                if (!ignoreInitialize && processEvent.initializeDone) { return true; }
                // Marked done before the active check, so inactive events are also settled once.
                processEvent.initializeDone = true;
                if (!processEvent.Active()) { return true; } //not active
                //------
                lock (processEvent)
                {
                    // committed records whether the session holds a product with this mountID.
                    bool committed = false;
                    foreach (galrarix.Server.UserSession.ProductItem userSessionProduct in userSession.product.items)
                    {
                        if (this.mountID.Equals(userSessionProduct.mountID))
                        {
                            committed = true;
                            if (resolver == null)
                            {
                                if (queryItem != null)
                                {
                                    resolver = new galrarix.Library.Resolver(userSession, this, queryItem);
                                }
                                else
                                {
                                    resolver = new galrarix.Library.Resolver(this);
                                }
                                // Only a resolver created here is put in process test mode; a
                                // passed-in resolver is left unchanged.
                                resolver.processTestMode = true;
                            }
                            // Locking the session product's state values serialises events that
                            // change the same session state.
                            lock (userSessionProduct.stateValues)
                            {
                                // The context and its resolver both point at the session and the
                                // session product so scripts can reach user state.
                                Schema.Process.Context processShare = new Schema.Process.Context(Schema.Process.Category.UserInitialize, this, queryItem, resolver);
                                processShare.userSession = userSession;
                                processShare.userSessionID = userSession.ID;
                                processShare.resolver._userSession = userSession;
                                processShare.resolver._userSessionProductItem = userSessionProduct;
                                processShare.applicationObject = this.core.appType;
                                this.processServerSide.Execute(processEvent, this, userSessionProduct.stateValues, processShare);
                                break;
                            }
                        }
                    }
                    if (!committed)
                    {
                        //this should never happen unless the session and the server product have become out of psync
                        throw (new Exception("The user session product details are out of sync for product " + this.codeUnique));
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + processEvent.module.GetDetailDescription());
                return false;
            }
        }

        /// <summary>
        /// Runs a session event using the session item's own initialized and active flags.
        /// </summary>
        public bool ProcessEventExecuteUserSession(galrarix.Server.UserSession.ProductItemProcessEventsItem userSessionProcessEvent, galrarix.Server.UserSession.Item userSession, galrarix.Query.Command.Item queryItem, galrarix.Library.Resolver resolver)
        {
            return this.ProcessEventExecuteUserSession(userSessionProcessEvent, userSession, queryItem, resolver, false);
        }

        public bool ProcessEventExecuteUserSession(galrarix.Server.UserSession.ProductItemProcessEventsItem userSessionProcessEvent, galrarix.Server.UserSession.Item userSession, galrarix.Query.Command.Item queryItem, galrarix.Library.Resolver resolver, bool ignoreInitialize)
        {
            try
            {
                //--- Bypass double entry
                if (!ignoreInitialize && userSessionProcessEvent.initialized) { return true; }
                // Marked initialized before the active check, so an inactive entry is settled
                // once.
                userSessionProcessEvent.initialized = true;
                if (!userSessionProcessEvent.active) { return true; } //not active
                //------
                lock (userSessionProcessEvent)
                {
                    // A new Event wraps the session item's module, so the shared module runs
                    // against per-session state.
                    Schema.Process.Event processEvent = new Schema.Process.Event(userSessionProcessEvent.module);
                    bool committed = false;
                    foreach (galrarix.Server.UserSession.ProductItem userSessionProduct in userSession.product.items)
                    {
                        if (this.mountID.Equals(userSessionProduct.mountID))
                        {
                            if (resolver == null)
                            {
                                if (queryItem != null)
                                {
                                    resolver = new galrarix.Library.Resolver(userSession, this, queryItem);
                                }
                                else
                                {
                                    resolver = new galrarix.Library.Resolver(this);
                                }
                            }
                            // Unlike the other session overload, a resolver created here is not
                            // put in test mode.
                            committed = true;
                            lock (userSessionProduct.stateValues)
                            {

                                Schema.Process.Context processShare = new Schema.Process.Context(Schema.Process.Category.UserInitialize, this, queryItem, resolver);
                                processShare.userSession = userSession;
                                processShare.userSessionID = userSession.ID;
                                processShare.resolver._userSession = userSession;
                                processShare.resolver._userSessionProductItem = userSessionProduct;
                                processShare.applicationObject = this.core.appType;
                                this.processServerSide.Execute(processEvent, this, userSessionProduct.stateValues, processShare);
                                break;
                            }
                        }
                    }
                    // No session product with this mountID throws, which is caught and logged with
                    // the module description.
                    if (!committed)
                    {
                        //this should never happen unless the session and the server product have become out of psync
                        throw (new Exception("The user session product details are out of sync for product " + this.codeUnique));
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message + "\r\n" + userSessionProcessEvent.module.GetDetailDescription());
                return false;
            }
        }

        #endregion
        #region Stats
        /// <summary>
        /// Counts tables, fields and dictionary items. For an extension product only
        /// extension-flagged items count; otherwise everything does. Errors are logged and the
        /// partly filled stats are returned.
        /// </summary>
        public galrarix.Types.Product.Stats GetStats()
        {
            galrarix.Types.Product.Stats stats = new galrarix.Types.Product.Stats();
            bool isExtension = this.IsExtension();

            try
            {
                stats.ID = this.ID;
                // Runs before the loop, which reads each table's processStatus.
                table.FindUnusedTables();
                foreach (Table.Item table in this.table.items)
                {
                    // For an extension, a table counts only when it is itself an extension; its
                    // fields are counted one by one below.
                    if (isExtension)
                    {
                        if (table.isExtension)
                        {
                            stats.TableCount += 1;
                        }
                    }
                    else
                    {
                        stats.TableCount += 1;
                        // For a standalone product, every field of every table is counted here at
                        // once.
                        stats.FieldCount += table.field.items.Count;
                    }
                    // For an extension, fields that are not extensions are skipped before any
                    // count. Example: a plain table holding 2 extension fields out of 5 adds 2 to
                    // FieldCount and nothing to TableCount.
                    foreach (Field.Item field in table.field.items)
                    {
                        if (isExtension)
                        {
                            if (!field.isExtension)
                            {
                                continue;
                            }
                            stats.FieldCount += 1;
                        }
                        // Hidden, join, lookup and non-automatic validation counts apply to every
                        // counted field.
                        if (!field.visible) { stats.FieldHiddenCount += 1; }
                        if (field.category == galrarix.Schema.Field.Category.Join) { stats.JoinsCount += 1; }
                        if (field.lookup.category != galrarix.Schema.Field.ItemLookupCategory.None) { stats.FieldLookupsCount += 1; }
                        if (field.behaviour.filter.validationMethod != galrarix.Schema.Field.FilterValidationMethod.Auto) { stats.FieldValidationCount += 1; }
                    }
                    // Status counts use the same extension filter as TableCount. An unused table
                    // adds all its fields to FieldUnusedCount, extension or not.
                    if (isExtension)
                    {
                        if (table.isExtension)
                        {
                            switch (table.processStatus)
                            {

                                case ProcessStatus.Used: if (!table.visible) stats.TableHiddenCount += 1; break;
                                case ProcessStatus.NotDisplayed: stats.TableHiddenCount += 1; break;
                                case ProcessStatus.Unused: stats.TableUnusedCount += 1; stats.FieldUnusedCount += table.field.items.Count; break;
                            } //switch
                        } //if
                    } //if
                    else
                    {

                        switch (table.processStatus)
                        {

                            case ProcessStatus.Used: if (!table.visible) stats.TableHiddenCount += 1; break;
                            case ProcessStatus.NotDisplayed: stats.TableHiddenCount += 1; break;
                            case ProcessStatus.Unused: stats.TableUnusedCount += 1; stats.FieldUnusedCount += table.field.items.Count; break;
                        } //switch
                    }
                }
                if (isExtension)
                {
                    stats.DictionaryCount = 0;
                    foreach (Dictionary.Item dictionary in this.dictionary.items)
                    {
                        if (dictionary.isExtension)
                        {
                            stats.DictionaryCount += 1;
                        }
                    }
                }
                else
                {
                    // A standalone product counts every dictionary item.
                    stats.DictionaryCount = this.dictionary.items.Count;
                }
                return stats;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, Ex.Message);
                return stats;
            }
        }
        #endregion

        #region User Mapping
        /// <summary>
        /// Builds a detail query over the users special table using its visible field nodes as
        /// outputs, applies the super field filter and executes it for the session. A hidden users
        /// table, or one without visible fields, returns true with empty results.
        /// </summary>
        public bool UserMappingListGet(galrarix.Core core, Guid userSessionID, out galrarix.Query.Data.Results dataResults, out string errMessage)
        {
            errMessage = "";
            dataResults = new galrarix.Query.Data.Results();
            dataResults.row = new Query.Data.RowList();
            // Relies on table.specialTables having been created, which the full constructor does.
            Schema.Table.Item specialTable = table.specialTables.users;
            //Use semantic of user table to populate most likely subset
            galrarix.Query.Command.Item commandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, this.codeUnique, specialTable.code);
            galrarix.Query.Process qProcess = new galrarix.Query.Process(core);
            if (specialTable.visible)
            {
                int j = 0;
                int thisIsPrimary = 0;
                // The field hierarchy is synced to the table list first so node.field.item is set
                // before it is read.
                specialTable.field.hierarchy.Sync(this.table);
                //Push field and create
                foreach (galrarix.Schema.Hierarchy.Node node in specialTable.field.hierarchy.nodes)
                {
                    // j counts every node, not just fields, so a non-field first node leaves no
                    // output marked primary.
                    j += 1;
                    if (node.category == galrarix.Schema.Hierarchy.Category.Field && node.field.item.visible)
                    {
                        // Only an output from the first node gets primary index 1; every other
                        // output gets 0.
                        if (j == 1) { thisIsPrimary = j; } else { thisIsPrimary = 0; }
                        commandItem.output.Add(new galrarix.Query.Command.OutputItem("/" + node.field.item.code, galrarix.Query.Command.OutputFunction.None, thisIsPrimary));
                    }
                }
            }
            if (specialTable.visible == false || commandItem.output.items.Count == 0)
            {
                return true;
            }

            // A first validation resolves the query before the super field filter is added; its
            // result is ignored.
            qProcess.Validate(userSessionID, commandItem, galrarix.Query.ValidLevel.Resolve);
            if (this.superField.active)
            {
                // The super field's default filter is parsed by a session resolver and added as an
                // equality filter on the super field.
                string moreFilter = this.superField.item.behaviour.filter.defaultValue1;
                galrarix.Library.Resolver resolver = new Library.Resolver(userSessionID, this);
                resolver._queryItem = commandItem;
                resolver.Parse(ref moreFilter);
                commandItem.filter.Add(new galrarix.Query.Command.FilterItem(this.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, moreFilter));
            }
            // Validation or execution failure returns false with the query status message and a
            // hint to type the user name instead.
            if (!qProcess.Validate(userSessionID, commandItem, galrarix.Query.ValidLevel.Resolve))
            {
                errMessage = commandItem.status.message + "\r\nError on User Mapping. Please just type in the user name instead"; return false;
            }
            if (!qProcess.Execute(userSessionID, commandItem, true, out dataResults))
            {
                errMessage = commandItem.status.message + "\r\nError on User Mapping. Please just type in the user name instead"; return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// The application licence type levels
        /// </summary>
        public enum LicenceType
        {
            /// <summary>
            /// Public licence levels; LicenceTypeInternal below uses the same numbers for Custom
            /// and Distributed.
            /// </summary>
            Custom = 1,
            Distributed = 2
        }
        /// <summary>
        /// None, value 0, marks the cached licence type as unresolved in the licenceType property.
        /// </summary>
        public enum LicenceTypeInternal
        {
            None = 0,
            Custom = 1,
            Distributed = 2,
            Demo = 3,
            System = 9
        }

        /// <summary>
        /// Results returned by Open; only OK comes with a non-null product.
        /// </summary>
        public enum LoadStatus
        {
            OK = 0,
            InvalidPassword = 1,
            InvalidFileFormat = 2,
            InvalidFileName = 3,
            PermissionsInsufficient = 4,
            Error = 5
        }
    }

}
