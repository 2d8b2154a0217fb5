/*
 * Describes a stored table definition together with its security, refresh schedule, data model and
 * seeding query, and adds list and dependency-ordering types plus a server-side update routine.
 * Item combines Security, Seed, Refresh and DataModel and round-trips through XML, and that round
 * trip also serves as its deep copy. The IsSame and "changed" checks compare old and new settings
 * by building strings from selected fields, and the change checks count any exception as a change.
 * ProcessAsync runs Process.TableUpdate on a thread tracked by a response object. TableUpdate
 * checks the session, deserializes the streams, finds the database, creates or updates the table,
 * and finally posts a sync packet.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Schema.Table;

namespace galrarix.SellarenlisedQuery.Table
{
    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="ItemSecurity")]
    public class Security
    {
        [XmlAttribute]
        public bool ownerLocked;
        [XmlAttribute]
        public string editUserName = "";
        [XmlAttribute]
        public string refreshUserMode = "";
        [XmlAttribute]
        public string runAsUserName = "";
        [XmlAttribute]
        public string runAsToken = "";
        [XmlAttribute]
        public string other = "";

        public Security(){}

        /// <summary>
        /// Only refreshUserMode, runAsUserName and other are compared. Differences in ownerLocked,
        /// editUserName or runAsToken still count as the same. A null i throws.
        /// </summary>
        public bool IsSame(Security i)
        {
            if (!refreshUserMode.Equals(i.refreshUserMode)) { return false; }
            if (!runAsUserName.Equals(i.runAsUserName)) { return false; }
            if (!other.Equals(i.other)) { return false; }
            return true;
        }
        
    }

    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="ItemRefresh")]
    public class Refresh
    {
        [XmlAttribute]
        public bool enabled = true;
        /// <summary>
        /// The four refresh fields together form one interval. RefreshActive and RefreshRequired
        /// treat any positive part as a scheduled refresh.
        /// </summary>
        [XmlAttribute]
        public int refreshDays;
        [XmlAttribute]
        public int refreshHours;
        [XmlAttribute]
        public int refreshMinutes;
        [XmlAttribute]
        public int refreshSeconds;
        [XmlAttribute]
        public int dependencyOrder;
        [XmlAttribute]
        public bool triggerOnTables;
        [XmlAttribute]
        public bool useTempTable = true;
        [XmlAttribute]
        public bool useInMemory;

        [XmlAttribute]
        public bool blockIncludeNulls;
        [XmlAttribute]
        public string blockFiltertName = "";
        /// <summary>
        /// This field and blockQuery have no XmlAttribute, so the XmlSerializer writes them as
        /// child elements.
        /// </summary>
        public string triggerTableIdList = "";
        public Query.Command.Item blockQuery;

        [XmlAttribute]
        public int timeTakenSec;
        [XmlAttribute]
        public DateTime timeStarted;
        [XmlAttribute]
        public DateTime timeFinished;

        [XmlAttribute]
        public int rowCount = -1;

        public Refresh(){}

        /// <summary>
        /// Compares the schedule and behaviour flags plus the trigger table list. The block
        /// settings, timing results and rowCount are left out, so a new run's timings never make
        /// two settings differ.
        /// </summary>
        public bool IsSame(Refresh i)
        {
            if (enabled != i.enabled) { return false; }
            if (refreshDays != i.refreshDays) { return false; }
            if (refreshHours != i.refreshHours) { return false; }
            if (refreshMinutes != i.refreshMinutes) { return false; }
            if (refreshSeconds != i.refreshSeconds) { return false; }
            if (dependencyOrder != i.dependencyOrder) { return false; }
            if (triggerOnTables != i.triggerOnTables) {  return false; }
            if (useTempTable != i.useTempTable) {  return false; }
            if (useInMemory != i.useInMemory) {  return false; }
            if (triggerTableIdList != i.triggerTableIdList) { return false; }
            return true;
        }

        /// <summary>
        /// Any positive part turns on the schedule. If all four parts are zero or negative, the
        /// schedule is off.
        /// </summary>
        public bool RefreshActive()
        {
            if (refreshDays > 0) { return true; }
            if (refreshHours > 0) { return true; }
            if (refreshMinutes > 0) { return true; }
            if (refreshSeconds > 0) { return true; }
            return false;
        }

        /// <summary>
        /// Adds the interval to the last extraction time and compares the result with the current
        /// UTC time, so the argument should be in UTC. Example: last extracted 10:00, refreshHours
        /// 1, refreshMinutes 30 gives a due time of 11:30. At 11:31 the method returns true; at
        /// exactly 11:30 it returns false, because the comparison is strict.
        /// </summary>
        public bool RefreshRequired(DateTime useThisLastExtracted)
        {
            // With no interval set, every call reports a refresh as required.
            if (!RefreshActive()) { return true; }      //Manaual refresh feature is active
            DateTime now = DateTime.UtcNow;
            useThisLastExtracted= useThisLastExtracted.AddDays(refreshDays);
            useThisLastExtracted= useThisLastExtracted.AddHours(refreshHours);
            useThisLastExtracted= useThisLastExtracted.AddMinutes(refreshMinutes);
            useThisLastExtracted= useThisLastExtracted.AddSeconds(refreshSeconds);
            if (now > useThisLastExtracted) { return true; }
            return false;
        }



    }

    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="TableIndexItem")]
    public class TableIndexItem
    {
        [XmlAttribute]
        public string name = "";
        [XmlAttribute]
        public string columns = "";

        public TableIndexItem(){}
    }

    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="ItemDM")]
    public class DataModel
    {
        /// <summary>
        /// The schema table this data model describes. TableNameGet may write a generated name into
        /// its sql fields.
        /// </summary>
        public galrarix.Schema.Table.Item tableItem = new galrarix.Schema.Table.Item();
        [XmlAttribute]
        public string orginalTableName = "";
        [XmlAttribute]
        public string updateMode = "";
        [XmlAttribute]
        public string updateOutputName = "";
        [XmlAttribute]
        public string updateOffset = "";
        [XmlAttribute]
        public string filterParams = "";
        [XmlAttribute]
        public string deleteParams = "";
        [XmlAttribute]
        public string outputOverride = "";
        [XmlElement("tableIndexes")]
        public List<TableIndexItem> tableIndexes = new List<TableIndexItem>();


        public DataModel() { }

        /// <summary>
        /// Works from the table's current sql.name, so the blank-name case below changes tableItem
        /// itself.
        /// </summary>
        public string TableNameGet()
        {
            return TableNameGet(tableItem.sql.name);
        }

        public string TableNameGet(string sqlTableName)
        {
            // A blank name is replaced by "MQT_" plus the ID with its dashes removed, 32 hex
            // digits in all. The result is saved both bare (orginal.name) and bracketed
            // (sql.name), so later calls find a name and reuse it.
            if (sqlTableName.Trim().Length == 0)
            {
                tableItem.sql.orginal.name = "MQT_" + tableItem.ID.ToString().Replace("-", "");
                tableItem.sql.name = "[" + tableItem.sql.orginal.name + "]";
                sqlTableName = tableItem.sql.name;
            }
            // replace /* comment block */
            string s = sqlTableName;
            if (s.Contains("/*") && s.Contains("*/"))
            {
                string before, between;
                // Removes each block that FindBlock reports, stopping when none is found or after
                // 20 passes. Replace removes every occurrence of the found text, not just the
                // first one.
                for (int k = 0; k < 20; k++)
                {
                    if (!galrarix.Library.Strings.FindBlock("/*","*/",ref s,out between,out before)) {break;}
                    s = s.Replace(between, "").Trim();
                }
            }
            // remove cr/lf chars
            s = s.Replace("\n", "").Replace("\r", "").Replace("\t", "").Trim();
            return s;
        }


        /// <summary>
        /// Matches the field code "slmqs_id" exactly, case included.
        /// </summary>
        public bool IdentityPresent()
        {
            foreach (galrarix.Schema.Field.Item item in tableItem.field.items)
            {
                if (item.code.Equals("slmqs_id")) { return true; }
            }
            return false;
        }

       
        /// <summary>
        /// Builds a signature from every Field-category field, in order: name, data type, length
        /// and the lower-cased original data type. It compares that signature and the SQL table
        /// name with the old item. Reordering fields also counts as a change. Any exception, such
        /// as a null oldTableItem, is logged and treated as needing a resync.
        /// </summary>
        public bool ResyncRequiredDueToPropertyChanges(galrarix.Schema.Table.Item oldTableItem)                   
        {
            try{
                string s = "";
                foreach (galrarix.Schema.Field.Item item in tableItem.field.items)
                {
                    if (item.category == Schema.Field.Category.Field)
                    {
                        s = s + "," + item.sql.name + "," + item.sql.dataType.ToString() + "," + item.sql.length.ToString() + "," + item.sql.orginal.dataType.ToLower();
                    }
                }

                string s2 = "";
                foreach (galrarix.Schema.Field.Item item in oldTableItem.field.items)
                {
                    if (item.category == Schema.Field.Category.Field)
                    {
                        s2 = s2 + "," + item.sql.name + "," + item.sql.dataType.ToString() + "," + item.sql.length.ToString() + "," + item.sql.orginal.dataType.ToLower();
                    }
                }

                if (!s.Equals(s2)) { return true; }
                if (!tableItem.sql.name.Equals(oldTableItem.sql.name)) { return true; }
                return false;
            }
            catch (Exception e) {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return true;
            }
        }
    }



    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="ItemSeed")]
    public class Seed
    {
        public galrarix.Query.Command.Item queryItem;

        public Seed(){}


        /// <summary>
        /// Compares the filters by their serialized XML text, so any difference in the serialized
        /// form counts. If queryItem is still null, the method throws, and the catch then reports
        /// true.
        /// </summary>
        public bool FiltersHaveChangedWillNeedDataRefresh(galrarix.Query.Command.Item newQueryItem)
        {
            try
            {
                string s = galrarix.Library.Serialize.XmlStringWrite(newQueryItem.filter);
                string s2 = galrarix.Library.Serialize.XmlStringWrite(queryItem.filter);
                if (!s.Equals(s2)) { return true; }
                return false;
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return true;
            }        
        }

        /// <summary>
        /// Builds a signature from the visible outputs only. Hidden outputs are skipped and do not
        /// use up a position. Example: outputs A, hidden B, C give "[0,A,...]" and "[1,C,...]". A
        /// sort value is added only when it is not zero.
        /// </summary>
        public bool OutputsHaveChangedWillNeedRebuildMerge(galrarix.Query.Command.Item newQueryItem)
        {
            try {
                string o = "";
                int z = -1;
                for (int i = 0; i < newQueryItem.output.items.Count; i++)
                {
                    galrarix.Query.Command.OutputItem oi = newQueryItem.output.items[i];
                    if (oi.hidden) { continue; }
                    z++;
                    string s = z.ToString() + "," + oi.name + "," + oi.dataType.ToString() + "," + oi.attributes.GetCalFunction().ToString();
                    if (oi.sort != 0) { s += "," + oi.sort.ToString(); }
                    o = o + "[" + s + "]\r\n";
                }

                string o2 = "";
                 z = -1;
                for (int i = 0; i < queryItem.output.items.Count; i++)
                {
                    galrarix.Query.Command.OutputItem oi = queryItem.output.items[i];
                    if (oi.hidden) { continue; }
                    z++;
                    string s = z.ToString() + "," + oi.name + "," + oi.dataType.ToString() + "," + oi.attributes.GetCalFunction().ToString();
                    if (oi.sort != 0) { s +=  ","  + oi.sort.ToString(); } 
                    o2 = o2 + "[" + s + "]\r\n";
                }

                // A difference in the position, name, data type, calc function or non-zero sort of
                // any visible output returns true.
                if (!o.Equals(o2)) { return true; }

                if ((queryItem.union == null) && (newQueryItem.union != null)) { return false; }   //only union in this sql query? was none in previous? but union added now
                if ((queryItem.union != null) && (newQueryItem.union == null)) { return false; }   //was union in this sql query? none in new query ? no union any more
                if ((queryItem.union != null) && (newQueryItem.union != null)) {                   //union existed previously and now                                             
                    if (queryItem.union.Active() != newQueryItem.union.Active()) { return false; }
                    if (queryItem.union.items.Count != newQueryItem.union.items.Count) { return false; }
                    string k1 = galrarix.Library.Serialize.XmlStringWrite(queryItem.union);
                    string k2 = galrarix.Library.Serialize.XmlStringWrite(newQueryItem.union);
                    if (!k1.Equals(k2)) { return false; }       //return false so rebuild can be considered instead of 100% full refresh
                    return false;
                }
                return false;
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return true;
            }        
        }
    }



    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="Item")]
    public class Item : IComparable<Item> 
    {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();            //unique
        [XmlAttribute]
        public string code = "";            //XML tag safe, no spaces
        [XmlAttribute]
        public bool enabled = true;
        [XmlAttribute]
        public bool visible = true;
        [XmlAttribute]
        public string title = "";
        public string author = "";
        /// <summary>
        /// Unlike the other strings, description and comments start as null. The code-and-title
        /// constructor sets description to the title.
        /// </summary>
        public string description;
        public string comments;
        public string history = "";
        public galrarix.Schema.Version version = new galrarix.Schema.Version();

        public Security security = new Security();
        public Seed seed = new Seed();
        public Refresh refresh = new Refresh();
        public DataModel dataModel = new DataModel();

        public Item() { }
        
        public Item(string code, string title)
        {
            this.code = code;
            this.title = title;
            this.description = title;
        }

        /// <summary>
        /// Sorts by "productCode_code" in lower case when a seed query exists, otherwise by the
        /// lower-cased code alone. Example: productCode "Sales" with code "Orders" gives
        /// "sales_orders". A non-null queryItem with a null productCode throws.
        /// </summary>
        public int CompareTo(Item other)
        {
            string t1;
            if (this.seed.queryItem != null) 
            { t1 = this.seed.queryItem.productCode.ToLower() + "_" + this.code.ToLower(); } 
            else 
            { t1 = this.code.ToLower(); }

            string t2;
            if (other.seed.queryItem != null) 
            { t2 = other.seed.queryItem.productCode.ToLower() + "_" + other.code.ToLower(); } 
            else 
            { t2 = other.code.ToLower(); }

            return t1.CompareTo(t2);
        }

        #region Serialize

        /// <summary>
        /// An http or https address is first loaded into an XmlDocument through an XmlReader that
        /// prohibits DTDs, so a document that contains a DTD throws. Its InnerXml is then
        /// deserialized. Any other string is read as a file path.
        /// </summary>
        public Item SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                XmlDocument xd = new System.Xml.XmlDocument();
                using (XmlReader xr = XmlReader.Create(filename, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    xd.Load(xr);
                }
                string s1 = xd.InnerXml;
                return SerializeStringRead(s1);
            }

            return (Item)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
        }

        public Item SerializeStringRead(string buffer)
        {
            // An empty buffer gives a fresh Item with a new ID instead of an error.
            if (buffer.Length == 0) { return new Item(); }
            return (Item)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        public void SerializeFileWrite(string filename)
        {
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Makes a deep copy by round-tripping through XML. Only what the XmlSerializer writes is
        /// copied, and the copy keeps the same ID.
        /// </summary>
        public Item Clone()
        {
            string sql = this.SerializeStringWrite();
            return SerializeStringRead(sql);
        }

        /// <summary>
        /// Serialization errors are returned as the message text instead of being thrown.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return galrarix.Library.Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        #endregion
    }



    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="List")]
    public class List 
    {
        [XmlElement("Item")]
        public List<Item> items = new List<Item>();

        public List() { }

        #region Item

        /// <summary>
        /// XmlIgnore keeps the indexer out of serialization, so items is the only serialized
        /// member.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(Item xitem)
        {
            items.Add(xitem);
        }

        public void Remove(Item xitem)
        {
            items.Remove(xitem);
        }

        public bool Find(string mqCode)
        {
            Item xItem;
            return Find(mqCode, out xItem);
        }

        /// <summary>
        /// Matches codes with an ordinal, case-insensitive comparison and returns the first hit.
        /// The item returned is the same instance held in items.
        /// </summary>
        public bool Find(string mqCode, out Item xItem)
        {
            for (int i = 0; i < items.Count ;i++)
            {
                if (items[i].code.Equals(mqCode, StringComparison.OrdinalIgnoreCase)) 
                { 
                    xItem = items[i];               //so that we can modify xItem and have it reflected in the source collection
                    return true; 
                }
            }
            xItem = null;
            return false;
        }

        public bool Find(Guid id)
        {
            Item xItem;
            return Find(id, out xItem);
        }

        /// <summary>
        /// Returns the first item with an equal ID, or null and false when there is none.
        /// </summary>
        public bool Find(Guid ID, out Item xItem)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ID.Equals(ID)) 
                {
                    xItem = items[i];               //so that we can modify xItem and have it reflected in the source collection
                    return true; 
                }
            }
            xItem = null;
            return false;
        }

       
        #endregion

        #region Serialize

        /// <summary>
        /// Handles URLs and file paths the same way as Item.SerializeFileRead.
        /// </summary>
        public List SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                XmlDocument xd = new System.Xml.XmlDocument();
                using (XmlReader xr = XmlReader.Create(filename, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    xd.Load(xr);
                }
                string s1 = xd.InnerXml;
                return SerializeStringRead(s1);
            }

            return (List)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
        }

        public void SerializeFileWrite(string filename)
        {
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }
        

        public List SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty List.
            if (buffer.Length == 0) { return new List(); }
            return (List)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        #endregion
    }


    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="RefreshDependentItem")]
    public class RefreshDependentItem : IComparable<RefreshDependentItem> 
    {
        public Item mqTableItem = null;
        public Guid ID = Guid.NewGuid();            //unique
        public string code = "";            //XML tag safe, no spaces
        public bool enabled = true;
        public int dependencyOrder;
        
        public RefreshDependentItem(){}

        /// <summary>
        /// Copies the ID, code and dependency order from the table item and keeps a reference to
        /// it. enabled keeps its default of true, whatever the table's own setting.
        /// </summary>
        public RefreshDependentItem(Item mqTableItem)
        {
            this.ID = mqTableItem.ID;
            this.code = mqTableItem.code;
            this.dependencyOrder = mqTableItem.refresh.dependencyOrder;
            this.mqTableItem = mqTableItem;
        }

        /// <summary>
        /// Pads dependencyOrder to six digits, so the string comparison follows numeric order for
        /// values from 0 to 999999, with code breaking ties. Example: order 5 gives "000005orders",
        /// which sorts before order 12's "000012...".
        /// </summary>
        public int CompareTo(RefreshDependentItem other) 
        {
            string t1  =  String.Format("{0:000000}", dependencyOrder) + this.code.ToLower();
            string t2  =  String.Format("{0:000000}", other.dependencyOrder) + other.code.ToLower();
            return t1.CompareTo(t2);
        }
    }
    


    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="RefreshDependentList")]
    public class RefreshDependentList
    {
        public List<RefreshDependentItem> items = new List<RefreshDependentItem>();

        public RefreshDependentList() { }

        public void Add(RefreshDependentItem xitem)
        {
            items.Add(xitem);
        }
    }


    [Serializable, XmlType(Namespace="MQ.Table" , TypeName="Package")]
    public class Package
    {
        public string errorMessage = "";

        public Package()
        {
        }
    }


    public class ProcessAsync
    {
        public Guid userSessionID;
        public Guid mqDatabaseId;
        /// <summary>
        /// XML-binary bytes of a table item. Process.TableUpdate deserializes them.
        /// </summary>
        public Byte[] mqTableItemStream;       //galrarix.SellarenlisedQuery.Table.Item
        public Byte[] newSeedQueryItemStream;    //galrarix.Query.Command.Item
        public bool newMode;
        public bool forceDataRefresh;
        public galrarix.SellarenlisedQuery.Table.Process process;
        public Guid id = Guid.NewGuid();
        public galrarix.Schema.Response.Item _response;

        /// <summary>
        /// Every field is assigned before the thread starts, because Start reads them on that
        /// thread. The response is added to core._threadResponse before ThreadStart so that it can
        /// be tracked from the start.
        /// </summary>
        public ProcessAsync(
            galrarix.Core core,
            Guid userSessionID,
            Guid mqDatabaseId,
            byte[] mqTableItemStream,
            byte[] newSeedQueryItemStream,
            bool newMode,
            bool forceDataRefresh)
            
        {
            this.userSessionID = userSessionID;
            this.mqDatabaseId = mqDatabaseId;
            this.mqTableItemStream = mqTableItemStream;
            this.newSeedQueryItemStream = newSeedQueryItemStream;
            this.newMode = newMode;
            this.forceDataRefresh = forceDataRefresh;

            this.process = new galrarix.SellarenlisedQuery.Table.Process(core);
            this._response = new galrarix.Schema.Response.Item(this.id, galrarix.Schema.Response.Item.Category.MqTableRefresh);
            core._threadResponse.Add(this._response);
            this._response.ThreadStart(new System.Threading.ThreadStart(this.Start));
        }

        //thread
        public void Start()
        {
            // The Package carries the error message back with the response in both the success and
            // the failure path.
            galrarix.SellarenlisedQuery.Table.Package p = new galrarix.SellarenlisedQuery.Table.Package();
            try
            {
                // On a normal return, result holds TableUpdate's outcome, which may be false with
                // errorMessage set. Only exceptions take the StateError path.
                this._response.result = this.process.TableUpdate(
                    out p.errorMessage,
                    this.userSessionID ,
                    this.mqDatabaseId,
                    this.mqTableItemStream,
                    this.newSeedQueryItemStream,
                    this.newMode,
                    this.forceDataRefresh
                );
                _response.StateCompleted(p);
            }
            catch (System.Exception e)
            {
                this._response.result = false;
                p.errorMessage = e.Message;
                _response.StateError(p, e.Message);
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
    }



    // entity process

    public class Process
    {
        galrarix.Core _core;

        public Process(galrarix.Core core)
        { 
            this._core = core;
        }

        /// <summary>
        /// Steps: check the session, deserialize the item and the optional seed query, load the
        /// database list, find and sync the target database, then create or update the table. Every
        /// path, including early returns and exceptions, ends in the finally block that posts a
        /// sync packet.
        /// </summary>
        public bool TableUpdate(
            out string errorMessage,
            Guid userSessionID,
            Guid mqDatabaseId,
            byte[] mqTableItemStream,       //galrarix.SellarenlisedQuery.Table.Item
            byte[] newSeedQueryItemStream,    //galrarix.Query.Command.Item
            bool newMode,
            bool forceDataRefresh)
        {
            errorMessage = "";
            galrarix.SellarenlisedQuery.Table.Item mqTableItem = null;
            galrarix.Query.Command.Item newSeedQueryItem = null;

            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }

                mqTableItem = (galrarix.SellarenlisedQuery.Table.Item)galrarix.Library.Serialize.XmlBinaryRead(mqTableItemStream, typeof(galrarix.SellarenlisedQuery.Table.Item), true);
                if (newSeedQueryItemStream != null)
                {
                    // newSeedQueryItem stays null when no stream is passed, and the database's
                    // TableUpdate then gets null for the seed.
                    newSeedQueryItem = (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlBinaryRead(newSeedQueryItemStream, typeof(galrarix.Query.Command.Item), true);
                }

                galrarix.SellarenlisedQuery.Database.List mqDatabaseList = new SellarenlisedQuery.Database.List(this._core);
                if (!mqDatabaseList.SqlDatabaseListLoad(out errorMessage))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
                    mqDatabaseList = null;
                    return false;
                }

                galrarix.SellarenlisedQuery.Database.Item mqDatabaseItem;
                if (mqDatabaseList.Find(mqDatabaseId, out mqDatabaseItem))
                {
                    mqDatabaseItem.Sync(this._core, false);


                    if (newMode)
                    {
                        // New mode refuses a table whose ID or code already exists in the
                        // database.
                        if (mqDatabaseItem.tables.Find(mqTableItem.ID) || mqDatabaseItem.tables.Find(mqTableItem.code))
                        {
                            errorMessage = "Cannot update Sellarenlised Query Table as code or id because it already exists.\r\nID: " + mqTableItem.ID.ToString() + " Code:" + mqTableItem.code;
                            mqDatabaseItem = null;
                            return false; 
                        }

                        if (mqTableItem.refresh.useInMemory)
                        {
                            if (!mqDatabaseItem.InMemorySetupOK(out errorMessage)) { return false; }
                        }

                        // The "<clone>" marker in author flags a cloned table. It is removed
                        // before the snapshot is taken, so neither the created table nor the
                        // snapshot keeps it.
                        if (mqTableItem.author.Contains("<clone>"))
                        {
                            mqTableItem.author = mqTableItem.author.Replace("<clone>", "");
                            // The snapshot is taken before TableCreate. Afterward the listed
                            // data-model parts (comment, join, where clauses, fields, writeback,
                            // visible) are copied back from it, so those parts end up as they were
                            // before creation.
                            galrarix.SellarenlisedQuery.Table.Item tempCloneCopy = mqTableItem.Clone();

                            if (!mqDatabaseItem.TableCreate(userSessionID, mqTableItem, out errorMessage))
                            {
                                mqDatabaseItem = null;
                                return false;
                            }


                                mqTableItem.dataModel.tableItem.comment = tempCloneCopy.dataModel.tableItem.comment;
                                mqTableItem.dataModel.tableItem.sql.join = tempCloneCopy.dataModel.tableItem.sql.join;
                                mqTableItem.dataModel.tableItem.sql.where = tempCloneCopy.dataModel.tableItem.sql.where;
                                mqTableItem.dataModel.tableItem.sql.whereGlobal = tempCloneCopy.dataModel.tableItem.sql.whereGlobal;
                                mqTableItem.dataModel.tableItem.field = tempCloneCopy.dataModel.tableItem.field;
                                mqTableItem.dataModel.tableItem.writeback = tempCloneCopy.dataModel.tableItem.writeback;
                                mqTableItem.dataModel.tableItem.visible = tempCloneCopy.dataModel.tableItem.visible;

                            // After the data model is restored, the clone is updated with a null
                            // seed query.
                            return mqDatabaseItem.TableUpdate(userSessionID, mqTableItem, null, forceDataRefresh, out errorMessage);     //clone, use default command item  
                        }


                        return mqDatabaseItem.TableCreate(userSessionID, mqTableItem, out errorMessage);
                    }


                    return mqDatabaseItem.TableUpdate(userSessionID, mqTableItem, newSeedQueryItem, forceDataRefresh, out errorMessage);
                }
                
                errorMessage = "Cannot update Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();
                
                // Clearing mqTableItem means the sync packet in the finally block carries no table
                // item when the database is not found.
                mqTableItem = null;
                mqDatabaseItem = null;
                return false;

            }
            catch (System.Exception e)
            {
                // The message is prefixed with type and method name; the exception is not logged
                // here.
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + e.Message;               
                return false;
            }
            finally
            {
                // This runs after every return. It posts the request, as a SyncPacket wrapped in a
                // "MqTableUpdate" command packet, to the REST service's CommandPacket endpoint.
                // Any failure while posting is ignored and does not change the result or
                // errorMessage.
                try 
                {
                    string u = galrarix.Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    Byte[] b = galrarix.Library.Serialize.XmlBinaryWrite(new galrarix.SellarenlisedQuery.Table.SyncPacket() { 
                        mqTableItem = mqTableItem,
                        newSeedQueryItem = newSeedQueryItem,
                        mqDatabaseId = mqDatabaseId,
                        newMode = newMode,
                        forceDataRefresh = forceDataRefresh
                    }, true);
                    galrarix.Schema.CommandPacket.Item cmd = new Schema.CommandPacket.Item("MqTableUpdate", 0, "", b);
                    galrarix.Library.Misc.WebPagePost(u, "", "", "", galrarix.Library.Serialize.XmlBinaryWrite(cmd ,true), true);
                }
                catch { }
            }

        }

    }

}
