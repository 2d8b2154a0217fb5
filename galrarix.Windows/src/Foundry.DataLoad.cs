/*
 * Fills the tables of a product built by the Foundry form with rows, either generated test rows
 * for design-only tables or the results of each table's seed query, and saves them through the
 * gateway's writeback. ProductCreateDataLoad first checks that some table needs data, then
 * refreshes the product already connected or registers the new one with the local core and the
 * user session, and test-opens its connection. Tables are then walked in dependancyOrder.
 * Generated keys are recorded on the Foundry item for later tables to join to, and each
 * writeback's errors or inserted count go to the display log.
 */
using galrarix.Debug;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Server.UserSession;
using galrarix.Types.Writeback;
using System;
using System.Reflection;
using System.Windows.Forms;
using Command = galrarix.Query.Command;
using ProductSettings = galrarix.Server.ProductSettings;


namespace galrarix.Windows
{
    public partial class Foundry : Form
    {
  
        #region  Product/Data Create
        /// <summary>
        /// Returns false only when the break-on-first-error check stops the scan or an exception
        /// reaches the outer catch; every other exit, including a missing connection, a failed test
        /// connection or tables with no rows, returns true.
        /// </summary>
        public bool ProductCreateDataLoad(galrarix.Schema.Product.Item pi)
        {
        
            // Holds "Table: " plus the code of the table being loaded, so the outer catch can say
            // which table was in progress; it stays empty if the failure comes before any table is
            // reached.
            string tableCode = "";
            try
            {
                // Runs before any table is looked at; the TestDataPrimaryKeyListAdd and
                // TestDataPrimaryKeyTablesSet calls further down build on the state left after
                // this call.
                _foundryItem.TestDataReset();
                // A missing connection ends the load with true, so the caller does not treat it as
                // a data load failure.
                if (_conn == null)  //create of db failed 
                {
                    return true;
                }

                #region Check if any tables need data load and there is a Connection
                //check if any tables need data load and there is a connection 
                Boolean dataNeedsLoad = false;
                // Walks the tables in their plain list order and stops at the first table that
                // needs loading; the dependency order is used only later, for the load itself.
                foreach (galrarix.Schema.Foundry.Table tw in _foundryItem.tables)
                {
                    // This check sits only in the scan, so errors logged while tables are being
                    // loaded further down do not stop the load.
                    if (_foundryItem.breakOnFirstError && _loggingErrors > 0)
                    {
                        DisplayLogAdd("Data Load", "Exit", "Break on first error", "Info");
                        return false;
                    }
                    if (tw.enabled)
                    {
                        if (tw.fields.Count > 0)
                        {
                            // A design-only table counts only when both its loadData and
                            // createTestData flags are set, and a query-backed table only when its
                            // query has at least one output and loadData is set; disabled tables
                            // and tables with no fields never count.
                            if (tw.designOnly )
                            {
                                if (tw.loadData && tw.createTestData) 
                                {
                                    dataNeedsLoad = true;
                                    break;
                                }
                            }
                            else if (tw.queryItem != null)
                            {
                                if (tw.queryItem.output.items.Count > 0 && tw.loadData)
                                {
                                    dataNeedsLoad = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // When no table qualifies, nothing is connected or registered and the method
                // returns true after one info line.
                if (!dataNeedsLoad)
                {
                    DisplayLogAdd("Data Load", "Exit", "No Tables require data load, but this can be done using Excel Writeback later", "Info");
                    return true;
                }
                #endregion


                DisplayLogAdd("Data Load", "Start", "Table Data Loading", "Info");

                #region  Validation  Register Product Code or Find the current

                galrarix.Connection.Template.Item connPrimary;
                    
                // When the product already connected under _connPi has the Foundry item's code,
                // that product is refreshed in place with the new table and event definitions;
                // otherwise pi is registered as a new product and given a copy of _connPi's
                // primary connection.
                if (_connPi.code.Equals(_foundryItem.code))
                {
                        
                    //Use existing
                    _connPi.table = pi.table;
                    // The table set comes from pi, and each Sync is run against _connPi so the
                    // copied parts are linked to the product that keeps the connection.
                    _connPi.table.Sync(_connPi, true);
                    _connPi.processEvents.onStartUp.module.hierarchy = pi.processEvents.onStartUp.module.hierarchy;
                    _connPi.processEvents.onStartUp.module.hierarchy.Sync(_connPi);
                    _connPi.processServerSide.Sync(_connPi);
                    // Clearing initializeDone and values for both onStartUp and onRefresh makes
                    // those events start over with the new definitions; stateValues is reset for
                    // the same reason.
                    _connPi.processEvents.onStartUp.initializeDone = false;
                    _connPi.processEvents.onStartUp.values = "";
                    _connPi.processEvents.onRefresh.initializeDone = false;
                    _connPi.processEvents.onRefresh.values = "";
                    _connPi.processEvents.onUserLogon.module.hierarchy = pi.processEvents.onUserLogon.module.hierarchy;
                    _connPi.processEvents.onUserLogon.module.hierarchy.Sync(_connPi);
                    _connPi.processServerSide.Sync(_connPi);
                    _connPi.connectionTemplate.Sync(_connPi);
                    _connPi.stateValues.Reset();
                    _connPi.dictionary.Sync(_connPi);
                    DisplayLogAdd("Data Load", "Connection", "Reusing existing connection to " + _foundryItem.code, "Info");

                    try
                    {
                        // The Reference command points at pi's first table, so pi must have at
                        // least one table; an empty list throws here and ends in the warning
                        // below.
                        Command.Item command = new Command.Item(QueryMode.Reference, _connPi.code,pi.table.items[0].code);
                        galrarix.Library.Resolver resolver = new galrarix.Library.Resolver();
                        resolver._productItem = _connPi;
                        resolver._queryItem = command;
                        // The onStartUp event runs through a Resolver bound to _connPi and the
                        // command above; initializeDone is set only when the call returns without
                        // an exception.
                        _connPi.ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnStartup, _connPi.processEvents.onStartUp, command, resolver);
                        _connPi.processEvents.onStartUp.initializeDone = true;
                    }
                    catch
                    {
                        // A failed start-up event is only logged as a warning, and the load goes
                        // on with the refreshed product.
                        DisplayLogAdd("Data Load", "Connection", "OnStartUp failed " + _foundryItem.code, "Warning");
                    }
                }
                else
                {
                    DisplayLogAdd("Data Load", "Connection", "Creating connection to " + _foundryItem.code, "Info");

                    #region Create Server Product Items of the new Foundry product

                    // The new product is bound to the gateway's local core before any Sync, so the
                    // syncs and the later product registration see the same core.
                    pi.core = _gateway.coreLocal;
               
                    pi.table.Sync(pi, true);
                        
                
                    pi.processServerSide.Sync(pi);
                    pi.processEvents.onStartUp.initializeDone = false;
                    pi.processEvents.onStartUp.values = "";
                    pi.processEvents.onRefresh.initializeDone = false;
                    pi.processEvents.onRefresh.values = "";

                    pi.dictionary.Sync(pi);

                    #region Update the connection template so can log on as the new product Note: no script data load 
                        

                    // The connection copy is taken from _connPi's primary connection by its
                    // position in the template list, so the new product reaches the same server
                    // with the same settings.
                    connPrimary = _connPi.connectionTemplate.GetPrimaryConnection();
                    galrarix.Connection.Template.Item connPrimary2 = _connPi.connectionTemplate.Clone(_connPi.connectionTemplate.items.IndexOf(connPrimary));

                    galrarix.Schema.Property.Item propertyItem;
                    // When the copied connection has an InitialCatalog property, it is pointed at
                    // the database named by ProductCreateDatabaseNameGet; without that property
                    // the copy keeps its original catalog.
                    if (connPrimary2.property.FindCode("InitialCatalog", out propertyItem))
                    {
                        propertyItem.value = ProductCreateDatabaseNameGet();
                    }


                    // Set on the copy whatever the source connection's state, since the copy
                    // becomes the new product's only connection.
                    connPrimary2.enabled = true;   //must override
                        
                    // Any connections pi brought with it are dropped, so GetPrimaryConnection on
                    // pi later returns this copy.
                    pi.connectionTemplate.items.Clear();
                    pi.connectionTemplate.Add(connPrimary2);
                    pi.connectionTemplate.Sync(pi);
                    #endregion

                    // The licence is copied from _connPi and re-parented to pi, so the new product
                    // gets its own licence object rather than sharing _connPi's.
                    pi.licence =_connPi.licence.Clone(); //clone licence so can access this database  
                    pi.licence.parent = pi;

                    // Registering pi in the local core's product list comes before the session
                    // work below, which queries the product by its code.
                    _gateway.coreLocal.product.Add(pi);

                    //Add the new product to the current users existing session
                    galrarix.Server.UserSession.Item usi; 
                    // When the current session is not found, the product stays registered with the
                    // core but is not added to any user's session.
                    if (_gateway.coreLocal.server.userSession.FindID(_userSessionID, out usi))
                    {
                        // Removes the first session entry with the same code, so a re-run replaces
                        // the product rather than listing it twice.
                        for (int i = 0; i < usi.product.items.Count; i++)
                        {
                            if (usi.product.items[i].code.Equals(pi.code))
                            {
                                usi.product.items.RemoveAt(i);
                                break;
                            }
                        }
                        ProductItem pusi = new ProductItem(pi.ID, pi.code, "", pi.mountID);
                        usi.product.items.Add(pusi);      

                        // A runtime setting with accessGranted set lets the current user open the
                        // new product in this session.
                        ProductSettings.Item usp = new ProductSettings.Item(ProductSettings.Category.Other,Guid.Empty,pi);
                        usp.accessGranted = true;
                        usi.user.productSettings.runtime.Add(usp);

            
                        try
                        {
                            //sync all the events so login will work
                            pusi.processEvents.onUserValidation.Sync(pi.processEvents.onUserValidation);
                            // The session entry's user events are synced from pi's definitions;
                            // failures here and in the validation are swallowed, so a session that
                            // cannot log on shows up only later, in the writeback errors.
                            pusi.processEvents.onUserLogon.Sync(pi.processEvents.onUserLogon);
                            pusi.processEvents.onUserLogoff.Sync(pi.processEvents.onUserLogoff);
                            pusi.processEvents.onUserSuperField.Sync(pi.processEvents.onUserSuperField);

                            Command.Item command = new Command.Item(global::galrarix.Query.QueryMode.Reference, pi.code, pi.table.items[0].code);
                            // Validates a Reference command on pi's first table at Resolve level
                            // for this session; the result is not checked.
                            _gateway.query.Validate(_userSessionID, ref command, ValidLevel.Resolve);
                        }
                        catch
                        {

                        }
                    }
                    #endregion

                    #region  Create the database if requested
                    try
                    {
                        // Opens and closes one connection instance built from pi's primary
                        // connection, only to prove that the database can be reached before any
                        // rows are built.
                        galrarix.Connection.ItemInstance connInstance = new galrarix.Connection.ItemDetails(pi.connectionTemplate.GetPrimaryConnection()).CreateInstance();
                        Access.Open(connInstance);
                        Access.ConnectionClose(connInstance);
                    }
                    catch (Exception ex)
                    {
                        DisplayLogAdd("Data Load", "Connection", "Error while creating connection " + ex.Message, "Error");
                        // The message box result is not read; whichever button is pressed, the
                        // method returns true next and no table is loaded.
                        MessageBox.Show("Had trouble creating a connection to the '" + ProductCreateDatabaseNameGet() + "' to load the data. This maybe because of permissions. You can set the Connection details in Client Setup and run the Foundry again\r\n\r\n" + ex.Message, "SQL Error", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
                        // Returning true here skips the whole load while still reporting success
                        // to the caller.
                        return true;
                    }

                    #endregion
  

                }
                #endregion
           
                #region Load test data or the files
                // One generator with a fixed seed is shared by every table and field in this run,
                // so identical Foundry settings draw the same sequence of random values from it;
                // any added or removed draw changes all later values.
                Random rnd = new Random(1618);
                
                // Tables are processed in dependancyOrder, so codes and keys that one table
                // records are already in place when a later table in that order builds its join
                // values.
                foreach (galrarix.Schema.Foundry.Table tw in _foundryItem.dependancyOrder.tables)
                {
                    if (tw.enabled)
                    {
                        // The Foundry table is matched to its table in pi's data model; tables
                        // with no match, loadData off, or no fields are skipped.
                        galrarix.Schema.Table.Item tp = tw.FindDataModelTable(pi);
                        if (tp != null && tw.loadData && tw.fields.Count > 0)
                        {
                            // Updated before any work on the table, so the outer catch can name
                            // the table.
                            tableCode = "Table: " + tp.code;
                            galrarix.Query.Data.Results results = null;
                            if (tw.designOnly)
                            {
                                // A design-only table gets rows only when test data is switched on
                                // both for the whole Foundry item and for the table itself.
                                if (!_foundryItem.createTestData || !tw.createTestData) continue;
                                #region Load Test Data
                                try
                                {
                                    string prefixCode = tw.TestDataCodePrefix();
                                    // Rows are numbered from 1 to this count; with a count of zero
                                    // no row is made and the table ends in the no-records warning.
                                    int rowCount = tw.TestDataMaxRows();
                                    DisplayLogAdd("Data Load", tp.code, "Table Test Data Creation Prefix:" + prefixCode + "  Rows:" + rowCount.ToString(),"Info",tw);

                                    // The results object is made before any row, so if an
                                    // exception stops generation part way, the rows added so far
                                    // are still written back below.
                                    results = new galrarix.Query.Data.Results();
                                    results.row = new galrarix.Query.Data.RowList();
                                    // Read once per table before any row is made, so it holds the
                                    // key lines that earlier tables recorded and none that this
                                    // table adds.
                                    string primaryKeyDefinition = _foundryItem.TestDataPrimaryKeyListGet();

                                    // tablesCsv collects the codes of tables joined by unique
                                    // fields, each followed by ':'; hasUniqueKeys is set by unique
                                    // fields without a join; testDeals gets a 'y' for each join
                                    // placeholder; chosenBlock and chosenValues hold the parent
                                    // key lines chosen on row 1.
                                    string tablesCsv = "";
                                    bool hasUniqueKeys = false;
                                    string chosenBlock = "";
                                    string testDeals = "";

                                    string[] chosenValues = null;
                                                  
                                    // The same five-part test (enabled, writeback on, not
                                    // calculated, not identity, non-empty code) is used in each
                                    // later loop that counts writebackCellIndex; all copies must
                                    // stay the same, or cell positions stop matching columns.
                                    foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                    {
                                        if (!fw.isDisabled && fw.writeback.enabled && !fw.isCalculated && !fw.sql.isIdentity && fw.code.Length!=0)
                                        {
                                            galrarix.Query.Data.ColumnItem cw = new galrarix.Query.Data.ColumnItem();
                                            cw.uniqueCode = fw.code;
                                            cw.dataType = fw.dataType;
                                            cw.caption = fw.description;
                                            cw.dataTypeBase = galrarix.Library.Types.GetDataTypeBase(fw.dataType);
                                            results.column.Add(cw);
                                        }
                                    }

                                    // The per-field loop below must add exactly one cell per
                                    // column made above, so each branch that handles a column adds
                                    // a cell.
                                    for (int row=1;row<=rowCount;row++)
                                    {

                                        galrarix.Query.Data.RowItem rw = new galrarix.Query.Data.RowItem();
                                        // Collects the row's unique key values, each followed by a
                                        // tab, for the key list recorded at the end of the row.
                                        string uniqueValues = "";
                                        foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                        {
                                            if (!fw.isDisabled && fw.writeback.enabled && !fw.isCalculated && !fw.sql.isIdentity && fw.code.Length !=0)
                                            {

                                                galrarix.Schema.Field.CalDataTypeBase daType = galrarix.Library.Types.GetDataTypeBase(fw.dataType);

                                                // A field's own testData text takes priority over
                                                // every generated value, including unique keys, so a
                                                // unique field with testData does not set
                                                // hasUniqueKeys.
                                                if (fw.testData.Length > 0)
                                                {
                                                    galrarix.Query.Data.CellItem cell = new galrarix.Query.Data.CellItem(null);
                                                    // A testData of exactly "<<" or "<blank>" gives an
                                                    // empty string, while "<null>" gives a real null.
                                                    if (fw.testData.Equals("<<") || fw.testData.Equals("<blank>"))
                                                        cell.value = "";
                                                    else if (fw.testData.Equals("<null>"))
                                                        cell.value = null;
                                                    else if (fw.testData.Contains(".."))
                                                    {
                                                        // The text is split at the first "..": for "5..20"
                                                        // min is "5" and max is "20"; the range check comes
                                                        // before the list checks, so a value containing both
                                                        // ".." and '|' is treated as a range.
                                                        string min = galrarix.Library.Strings.MidZ(fw.testData, 0, fw.testData.IndexOf(".."));
                                                        string max = galrarix.Library.Strings.MidZ(fw.testData, fw.testData.IndexOf("..") + 2, 1000);

                                                        if (galrarix.Library.Data.IsNumeric(min) && galrarix.Library.Data.IsNumeric(max))
                                                        {
                                                            int iMin = galrarix.Library.Data.ValInt(min);
                                                            int iMax = galrarix.Library.Data.ValInt(max);
                                                            // The upper bound of Random.Next is exclusive, so
                                                            // "5..20" gives 5 to 19; a range whose max is below
                                                            // its min makes Next throw, which stops this table's
                                                            // row generation in the catch at the end.
                                                            int iRand = rnd.Next(iMin, iMax);
                                                            cell.value = iRand;
                                                        }
                                                        else
                                                        {
                                                            // Non-numeric ends pick one of the two texts with
                                                            // equal chance, so "A..Z" gives "A" or "Z" and
                                                            // nothing between.
                                                            if (rnd.Next(0, 2) == 0)
                                                                cell.value = min;
                                                            else
                                                                cell.value = max;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A '|' list picks a random item; with a leading
                                                        // "<<" the row number picks instead, and the "<<" is
                                                        // removed before splitting.
                                                        if (fw.testData.Contains("|"))
                                                        {
                                                            string[] fixedValues = fw.testData.Replace("<<", "").Split('|');
                                                            int index = rnd.Next(0, fixedValues.Length);
                                                            // The random draw above is still made for the "<<"
                                                            // form, which keeps the shared generator advancing
                                                            // the same way.
                                                            if (fw.testData.StartsWith("<<")) 
                                                            {
                                                                // For "<<red|green|blue", rows 1 to 3 give red,
                                                                // green and blue; row 4's index of 3 is past the
                                                                // end, so the catch gives red; row 5 gives 4 % 3 =
                                                                // 1, green; the values cycle in order.
                                                                index = row - 1;
                                                                if (index > fixedValues.Length)
                                                                {
                                                                    index = index % fixedValues.Length;
                                                                    if (index > fixedValues.Length) index = 0;
                                                                }
                                                            }
                                                            // Any index outside the array lands in the catch,
                                                            // which takes the first item.
                                                            try
                                                            {
                                                                cell.value = fixedValues[index];
                                                            }
                                                            catch
                                                            {
                                                                cell.value = fixedValues[0];
                                                            }
                                                        }
                                                        else if (fw.testData.Contains(","))
                                                        {
                                                            // A comma list is handled the same way as a '|'
                                                            // list, but only when the text has no '|'; "<<a,b"
                                                            // cycles a, b by row.
                                                            string[] fixedValues = fw.testData.Replace("<<", "").Split(',');
                                                            int index = rnd.Next(0, fixedValues.Length);
                                                            if (fw.testData.StartsWith("<<"))
                                                            {
                                                                index = row - 1;
                                                                if (index > fixedValues.Length)
                                                                {
                                                                    index = index % fixedValues.Length;
                                                                    if (index > fixedValues.Length) index = 0;
                                                                }
                                                            }
                                                            try
                                                            {
                                                                cell.value = fixedValues[index];
                                                            }
                                                            catch
                                                            {
                                                                cell.value = fixedValues[0];
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Text with no range, list or marker is used as
                                                            // given for every row.
                                                            cell.value = fw.testData;
                                                        }
                                                    }
                                                

                                                    //End of test value
                                                    rw.cell.Add(cell);
                                                }
                                                else if (fw.sql.isUnique)
                                                {
                                                    // Unique fields without testData start as a null
                                                    // cell; joined ones keep it until the key block
                                                    // after the field loop fills them.
                                                    galrarix.Query.Data.CellItem cell = new galrarix.Query.Data.CellItem(null);
                                                    if (!fw.join.TableID.Equals(Guid.Empty))
                                                    {
                                                        galrarix.Schema.Foundry.Table twJoin = _foundryItem.TableFindId(fw.join.TableID);
                                                        // Each joined table code is added once, on row 1, in
                                                        // field order; "Customer" and then "Product" give
                                                        // "Customer:Product:".
                                                        if (row == 1)
                                                            tablesCsv += twJoin.code + ":";
                                                    }
                                                    else
                                                    { //no join
                                                        hasUniqueKeys = true;
                                                        // Number keys are the row number; date keys are
                                                        // today plus row minus rowCount days, so with 10
                                                        // rows row 1 is 9 days ago and row 10 is today; time
                                                        // keys count back by hours as "HH:00"; others come
                                                        // from TestDataCodeGet.
                                                        if (daType == galrarix.Schema.Field.CalDataTypeBase.Number)
                                                            cell.value = row;
                                                        else if (daType == galrarix.Schema.Field.CalDataTypeBase.Date)
                                                            cell.value = DateTime.Now.AddDays(row - rowCount);
                                                        else if (daType == galrarix.Schema.Field.CalDataTypeBase.Time)
                                                            cell.value = DateTime.Now.AddHours(row - rowCount).ToString("HH:00");
                                                        else
                                                            cell.value = tw.TestDataCodeGet(prefixCode, rnd, row);
                                                        // When the key has a value list, a random list code
                                                        // replaces the generated value, so such keys can
                                                        // repeat across rows.
                                                        if (!fw.filter.valueListID.Equals(Guid.Empty))
                                                        {
                                                            Schema.Foundry.ValueListItem vl = _foundryItem.valueLists.FindId(fw.filter.valueListID);
                                                            if (vl != null)
                                                            {
                                                                int valIndex = rnd.Next(vl.items.Count);
                                                                cell.value = vl.items[valIndex].code;
                                                            }
                                                        }
                                                    }
                                                    rw.cell.Add(cell);
                                                }
                                                #region  Generated automatically
                                                else if (fw.writeback.defaultValue.Length > 0 && !fw.writeback.defaultValue.Contains("{"))
                                                {
                                                    // A default with no '{' is written as literal text;
                                                    // a default containing '{' falls through to the
                                                    // branches below.
                                                    rw.cell.Add(new global::galrarix.Query.Data.CellItem(fw.writeback.defaultValue));
                                                }
                                                else if (!fw.filter.valueListID.Equals(Guid.Empty))
                                                {
                                                    // A field with a value list gets a random item's
                                                    // code; when the list ID is not found the cell is
                                                    // null.
                                                    Schema.Foundry.ValueListItem vl = _foundryItem.valueLists.FindId(fw.filter.valueListID);
                                                    if (vl != null)
                                                    {
                                                        int valIndex = rnd.Next(vl.items.Count);
                                                        string value = vl.items[valIndex].code;
                                                        rw.cell.Add(new galrarix.Query.Data.CellItem(value));
                                                    }
                                                    else
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem(null));
                                                }
                                                else if (fw.sql.isNullable && !fw.writeback.required)
                                                {
                                                    // Nullable fields that are not required stay null,
                                                    // so optional columns are left empty in generated
                                                    // data.
                                                    rw.cell.Add(new global::galrarix.Query.Data.CellItem(null));
                                                }
                                                else if (!fw.join.TableID.Equals(Guid.Empty))
                                                { //Add dummy join value and replace later
                                                    // An empty string marks the join for the resolution
                                                    // step after the field branches, which may replace
                                                    // it with a code from the joined table.
                                                    rw.cell.Add(new global::galrarix.Query.Data.CellItem(""));
                                                    testDeals += "y";
                                                }
                                                else if (fw.writeback.required)
                                                {
                                                    // Required fields are filled by data type first,
                                                    // then by sql.dataIsOther, then by the start of the
                                                    // description, and the first test that matches wins;
                                                    // a description starting "Name" gives "Name 3" on
                                                    // row 3.
                                                    if (fw.dataType == Schema.Field.CalDataType.Boolean)
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Y"));
                                                    else if (daType == galrarix.Schema.Field.CalDataTypeBase.Number)
                                                    {
                                                        // A hidden nullable number stays null even when
                                                        // required.
                                                        if (!fw.visible && fw.sql.isNullable)
                                                            rw.cell.Add(new global::galrarix.Query.Data.CellItem(null));
                                                        else if (fw.filter.validWritebackOnly)
                                                        {
                                                            //IIF([Status]=1, -1, Null)
                                                            //IF([Financial_Year] = 2016, 0, 2000)
                                                            if (fw.filter.validValueFrom.ToLower().Contains("iif(") || fw.filter.validValueFrom.ToLower().Contains("switch("))
                                                            {
                                                                // When the lower bound holds an IIF( or SWITCH(
                                                                // expression, no numbers can be read from it, so 0
                                                                // is written.
                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(0));
                                                            }
                                                            else
                                                            {
                                                                // The bounds are read as whole numbers from
                                                                // validValueFrom and validValueTo, and the draw
                                                                // excludes the upper bound.
                                                                int min = galrarix.Library.Data.ValInt(fw.filter.validValueFrom);
                                                                int max = galrarix.Library.Data.ValInt(fw.filter.validValueTo);
                                                                // With From 50 and To 10, max becomes 150, so the
                                                                // draw is 50 to 149.
                                                                if (max < min) max = min + 100;

                                                                int iRand = rnd.Next(min, max);


                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(iRand));
                                                            }
                                                        }
                                                        else
                                                            rw.cell.Add(new global::galrarix.Query.Data.CellItem(0));
                                                    }
                                                    else if (daType == galrarix.Schema.Field.CalDataTypeBase.Date)
                                                    {
                                                        // A hidden nullable date stays null even when
                                                        // required.
                                                        if (!fw.visible && fw.sql.isNullable)
                                                            rw.cell.Add(new global::galrarix.Query.Data.CellItem(null));
                                                        else
                                                        {
                                                            // Birth dates start from 2001-01-01, move by row
                                                            // minus rowCount months, then by row days: with 10
                                                            // rows, row 1 is 2000-04-02 and row 10 is
                                                            // 2001-01-11; other dates count back by days to
                                                            // today.
                                                            if (fw.description.StartsWith("Date of birth", StringComparison.OrdinalIgnoreCase) || fw.description.StartsWith("Birthda", StringComparison.OrdinalIgnoreCase) || fw.description.Equals("DOB", StringComparison.OrdinalIgnoreCase))
                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(new DateTime(2001,1,1).AddMonths(row-rowCount).AddDays(row)));
                                                            else
                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(DateTime.Now.AddDays(row - rowCount)));
                                                        }
                                                    }
                                                    else if (daType == galrarix.Schema.Field.CalDataTypeBase.Time)
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem(DateTime.Now.AddHours(row - rowCount).ToString("HH:00")));
                                                    else if (fw.sql.dataIsOther.Equals("ColorHtml", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("#FFCCEE"));
                                                    else if (fw.sql.dataIsOther.Equals("GeoPointJson", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("{lat: 0.00, lng: 0.00}"));
                                                    else if (fw.sql.dataIsOther.Equals("GeoLineJson", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("[{lat: 0.00, lng: 0.00},{lat: 0.00, lng: 0.00}]"));
                                                    else if (fw.sql.dataIsOther.StartsWith("Geo", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("[{lat: 0.00, lng: 0.00},{lat: 0.00, lng: 0.00}]"));
                                                    else if (fw.description.StartsWith("Description", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Desc " + row.ToString()));
                                                    else if (fw.description.StartsWith("Caption", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Cap " + row.ToString()));
                                                    else if (fw.description.StartsWith("Name", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Name " + row.ToString()));
                                                    else if (fw.description.StartsWith("First N", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("First " + row.ToString()));
                                                    else if (fw.description.StartsWith("Last N", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Last " + row.ToString()));
                                                    else if (fw.description.StartsWith("Family N", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Family " + row.ToString()));
                                                    else if (fw.description.StartsWith("Surname", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Surname " + row.ToString()));
                                                    else if (fw.description.StartsWith("Mobile", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("0403 123 45" + row.ToString()));
                                                    else if (fw.description.StartsWith("Phone", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("1234567" + row.ToString()));
                                                    else if (fw.description.StartsWith("Email", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("name_" + row.ToString() + "@gmail.com"));
                                                    else
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem(galrarix.Library.Strings.MidZ(fw.description,0,1).ToUpper() + row.ToString()));
                                                }
                                                #endregion
                                                else
                                                { //Is not required so could be any junk
                                                    // For these fields a null cell keeps the cell
                                                    // positions in line with the columns, and the loop
                                                    // goes on to the next field.
                                                    if (fw.sql.dataIsOther.StartsWith("DateTime") || fw.sql.dataIsOther.StartsWith("User"))
                                                    { 
                                                        //Rem as will be generated server side
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem(null));
                                                        // The continue skips the join resolution check that
                                                        // follows the branches, but the null cell already
                                                        // keeps the column positions.
                                                        continue;
                                                    }
                                                    else if (fw.dataType == Schema.Field.CalDataType.Boolean)
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Y"));
                                                    else if (daType == galrarix.Schema.Field.CalDataTypeBase.Number)
                                                    {
                                                        // Fields that are neither required nor nullable are
                                                        // filled much like required ones, without the
                                                        // dataIsOther shapes, and the last fallback is an
                                                        // empty string rather than the description's first
                                                        // letter.
                                                        if (!fw.visible && fw.sql.isNullable)
                                                            rw.cell.Add(null);
                                                        else if (fw.filter.validWritebackOnly)
                                                        {
                                                            //IIF([Status]=1, -1, Null)
                                                            //IF([Financial_Year] = 2016, 0, 2000)
                                                            if (fw.filter.validValueFrom.ToLower().Contains("iif(") || fw.filter.validValueFrom.ToLower().Contains("switch("))
                                                            {
                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(0));
                                                            }
                                                            else
                                                            {
                                                                int min = galrarix.Library.Data.ValInt(fw.filter.validValueFrom);
                                                                int max = galrarix.Library.Data.ValInt(fw.filter.validValueTo);
                                                                // The same bound rule as for required numbers
                                                                // applies: a To below From widens the range to From
                                                                // plus 100.
                                                                if (max < min) max = min + 100;
                                        
                                                                int iRand = rnd.Next(min, max);
                                        


                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(iRand));
                                                            }
                                                        }
                                                        else
                                                            rw.cell.Add(new global::galrarix.Query.Data.CellItem(0));
                                                    }
                                                    else if (daType == galrarix.Schema.Field.CalDataTypeBase.Date)
                                                    {
                                                        if (!fw.visible && fw.sql.isNullable)
                                                            rw.cell.Add(null);
                                                        else
                                                        {
                                                            // Uses the same birth-date and today-relative rules
                                                            // as the required branch.
                                                            if (fw.description.StartsWith("Date of birth", StringComparison.OrdinalIgnoreCase) || fw.description.StartsWith("Birthda", StringComparison.OrdinalIgnoreCase) || fw.description.Equals("DOB", StringComparison.OrdinalIgnoreCase))
                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(new DateTime(2001,1,1).AddMonths(row-rowCount).AddDays(row)));
                                                            else
                                                                rw.cell.Add(new global::galrarix.Query.Data.CellItem(DateTime.Now.AddDays(row - rowCount)));
                                                        }
                                                    }
                                                    else if (daType == galrarix.Schema.Field.CalDataTypeBase.Time)
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem(DateTime.Now.AddHours(row - rowCount).ToString("HH:00")));
                                                    else if (fw.description.StartsWith("Description", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Desc " + row.ToString()));
                                                    else if (fw.description.StartsWith("Caption", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Cap " + row.ToString()));
                                                    else if (fw.description.StartsWith("Name", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Name " + row.ToString()));
                                                    else if (fw.description.StartsWith("First N", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("First " + row.ToString()));
                                                    else if (fw.description.StartsWith("Last N", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Last " + row.ToString()));
                                                    else if (fw.description.StartsWith("Family N", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Family " + row.ToString()));
                                                    else if (fw.description.StartsWith("Surname", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("Surname " + row.ToString()));
                                                    else if (fw.description.StartsWith("Mobile", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("0403 123 45" + row.ToString()));
                                                    else if (fw.description.StartsWith("Phone", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("1234567" + row.ToString()));
                                                    else if (fw.description.StartsWith("Email", StringComparison.OrdinalIgnoreCase))
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem("name_" + row.ToString() + "@gmail.com"));
                                                    else
                                                        rw.cell.Add(new global::galrarix.Query.Data.CellItem(""));
                                                }

                                                // Resolves the placeholder just added: only a
                                                // non-unique, non-nullable join field whose last
                                                // cell is an empty string qualifies.
                                                if (!fw.sql.isUnique && !fw.join.TableID.Equals(Guid.Empty) && !fw.sql.isNullable && rw.cell[rw.cell.Count-1].value!=null && rw.cell[rw.cell.Count - 1].value.ToString().Length==0) 
                                                { //Join which needs to be determined after this loop
                                                    testDeals += "y";

                                                    galrarix.Schema.Foundry.Table twJoin = _foundryItem.TableFindId(fw.join.TableID);
                                                    // The count of ':' in the joined table's key-tables
                                                    // string chooses the method: "Customer:=" has one
                                                    // colon, a table keyed by itself; "Customer:Order:="
                                                    // has two, a table whose key includes a join.
                                                    string twJoinTablesRef = twJoin.TestDataPrimaryKeyTablesGet();

                                                    //Is 1 to many so there is a chance to just use this value
                                                    if ((twJoinTablesRef.Length - twJoinTablesRef.Replace(":", "").Length) == 1 || twJoinTablesRef.Length == 0)
                                                    { //Just create a new key in the child
                                                        // A self-keyed or unrecorded parent gets one code
                                                        // from TestDataCodeGet with -1 as the row.
                                                        string joinCellValue = twJoin.TestDataCodeGet(twJoin.TestDataCodePrefix(), rnd, -1);
                                                        rw.cell[rw.cell.Count - 1].value = joinCellValue;
                                                    }
                                                    else { 
                                                        //Pick the ref and data from Many to Many
                                                        rw.cell[rw.cell.Count - 1].value = twJoin.TestDataCodeGet(twJoin.TestDataCodePrefix(), rnd, 1);

                                                        // For a parent with a joined key, a valid pair of
                                                        // values must come from that parent's recorded key
                                                        // lines, so only a key list holding the parent's
                                                        // key-tables string is searched.
                                                        if (primaryKeyDefinition.Contains(twJoinTablesRef))
                                                        {
                                                            try { 
                                                                // Reads the text between "####[" plus the key-tables
                                                                // string and the next "####"; the block begins with
                                                                // the recorded lines of that parent.
                                                                if (galrarix.Library.Strings.FindBlock("####[" + twJoinTablesRef,"####", ref  primaryKeyDefinition, out _,out string blockValues))
                                                                {
                                                                    // The header that FindBlock matched is put back, so
                                                                    // a line's '=' can be found when the first line is
                                                                    // matched.
                                                                    blockValues = "[" + twJoinTablesRef + blockValues;
                                                                    bool blockFound = false;
                                                                    // Up to 99 codes are drawn from the parent; a code
                                                                    // that is not followed by a tab in the block is
                                                                    // passed over, and after 99 misses the code set
                                                                    // before the search is kept.
                                                                    for (int c = 1; c < 100; c++)
                                                                    {
                                                                        string selectedValue = twJoin.TestDataCodeGet(twJoin.TestDataCodePrefix(), rnd, -1);
                                                                        if (blockValues.Contains(selectedValue+"\t"))
                                                                        {
                                                                            //Must be the first like the one selected to ignore part match
                                                                            int pos = blockValues.LastIndexOf(selectedValue + "\t");
                                                                            // Up to 50 characters before the chosen code hold
                                                                            // the values that come before it on its line; a
                                                                            // longer prefix is cut.
                                                                            int pos2= pos - 50; if (pos2 < 0) pos2 = 0;
                                                                            string header = galrarix.Library.Strings.MidZ(blockValues, pos2, pos-pos2);

                                                                            // Keeps only the text after the last '=', so for the
                                                                            // line "[Customer:Order:=C1\tO7\t" with O7 chosen,
                                                                            // the header becomes "C1\t".
                                                                            if (header.Contains("="))
                                                                                header = galrarix.Library.Strings.MidZ(header, header.LastIndexOf("=")+1, 1000);

                                                                            // "Customer:Order:=" splits into Customer, Order and
                                                                            // "=", so Customer is the table whose value pairs
                                                                            // with the chosen code.
                                                                            string[] selectedBlockTables = twJoinTablesRef.Split(':');
                                                                            if (selectedBlockTables.Length >= 3)
                                                                            { //ie Some table:Field:JoinTable:=
                                                                                string selectedTableCode = selectedBlockTables[0];
                                                                                galrarix.Schema.Foundry.Table twSelected = _foundryItem.TableFindCode(selectedTableCode);
                                                                                int writebackCellIndex = -1;
                                                                                foreach (galrarix.Schema.Foundry.Field fwx in tw.fields)
                                                                                { //Check all fields in source
                                                                                    if (!fwx.isDisabled && fwx.writeback.enabled && !fwx.isCalculated && !fwx.sql.isIdentity && fwx.code.Length != 0)
                                                                                    {
                                                                                        writebackCellIndex++;
                                                                                        // The first writeback field in this table that joins
                                                                                        // to that table gets the header value with its tabs
                                                                                        // removed, and the last cell gets the chosen code,
                                                                                        // so together they form a pair the parent really
                                                                                        // has.
                                                                                        if (fwx.join.TableID.Equals(twSelected.ID))
                                                                                        {
                                                                                            rw.cell[writebackCellIndex].value = header.Replace("\t", "");
                                                                                            rw.cell[rw.cell.Count - 1].value = selectedValue;
                                                                                            blockFound = true;
                                                                                            break;
                                                                                        }
                                                                                    }
                                                                                }
                                                                                // Both loops stop once a pair is written, so only
                                                                                // the first matching code counts.
                                                                                if (blockFound) break;
                                                                            }
                                                                        }
                                                                        if (blockFound) break;
                                                                    }
                                                                }
                                                            }
                                                            catch
                                                            { 

                                                            }
                                                        }
                                                    }
                                                  
                                                }
                                                

                                            } //field not disabled
                                        }
                                        // Runs when the row has unique keys, joined or not, to
                                        // finish those cells and record the row's key values.
                                        if ((tablesCsv.Length > 0 | hasUniqueKeys))
                                        {
                                            // Done once, on row 1: the parent key lines for
                                            // exactly the tables in tablesCsv are found, from
                                            // "[Customer:=" up to the next "####".
                                            if (tablesCsv.Length > 0 && chosenBlock.Length == 0 && row == 1)
                                            {
                                                if (primaryKeyDefinition.Contains("[" + tablesCsv + "="))
                                                {
                                                    int start = primaryKeyDefinition.IndexOf("[" + tablesCsv + "=");
                                                    int end = primaryKeyDefinition.IndexOf("####", start);
                                                    // The block holds one recorded line per parent row,
                                                    // each ended by a newline.
                                                    chosenBlock = galrarix.Library.Strings.MidZ(primaryKeyDefinition, start, end - start);
                                                    chosenValues = chosenBlock.Split('\n');
                                                }
                                            }
                                            if (chosenValues != null && chosenValues.Length > 0)
                                            {
                                                // The exclusive upper bound leaves out the last
                                                // item, which is the empty piece after the final
                                                // newline when the block ends with one.
                                                int index = rnd.Next(chosenValues.Length - 1);
                                                if (index > chosenValues.Length - 1) index = 0;
                                                string chosenValue = chosenValues[index] + "\n";

                                                // The line's values after '=' are split on tabs, so
                                                // "[Customer:=C4\t" gives C4 and an empty last item.
                                                galrarix.Library.Strings.FindBlock("=", "\n", ref chosenValue, out _, out string chosenValue2);
                                                string[] chosenValues2 = chosenValue2.Split('\t');
                                                int writebackCellIndex = -1;
                                                // Counts joined unique fields in order, so the first
                                                // such field takes the first value on the chosen
                                                // line, the second takes the next, and so on.
                                                int joinDone = -1;
                                                uniqueValues = "";
                                                foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                                {
                                                    if (!fw.isDisabled && fw.writeback.enabled && !fw.isCalculated && !fw.sql.isIdentity && fw.code.Length != 0)
                                                    {
                                                        writebackCellIndex++;
                                                        if (fw.sql.isUnique)
                                                        {

                                                            galrarix.Query.Data.CellItem cell = rw.cell[writebackCellIndex];
                                                            if (!fw.join.TableID.Equals(Guid.Empty))
                                                            {
                                                                joinDone++;
                                                                // Taking the values from one recorded line keeps
                                                                // joined key parts from the same parent row.
                                                                cell.value = chosenValues2[joinDone];
                                                            }
                                                            else
                                                            {
                                                                //Primary key
                                                                galrarix.Schema.Field.CalDataTypeBase daType = galrarix.Library.Types.GetDataTypeBase(fw.dataType);
                                                                // Non-joined unique keys are made again by the
                                                                // number, date and code rules, which overwrite the
                                                                // value set in the field loop.
                                                                if (daType == galrarix.Schema.Field.CalDataTypeBase.Number)
                                                                    cell.value = row;
                                                                else if (daType == galrarix.Schema.Field.CalDataTypeBase.Date)
                                                                    cell.value = DateTime.Now.AddDays(row - rowCount);
                                                                else
                                                                    cell.value = tw.TestDataCodeGet(prefixCode, rnd, row);
                                                                if (!fw.filter.valueListID.Equals(Guid.Empty))
                                                                {
                                                                    Schema.Foundry.ValueListItem vl = _foundryItem.valueLists.FindId(fw.filter.valueListID);
                                                                    if (vl != null)
                                                                    {
                                                                        int valIndex = rnd.Next(vl.items.Count);
                                                                        cell.value = vl.items[valIndex].code;
                                                                    }
                                                                }
                                                            }
                                                            // Each unique value is formatted and followed by a
                                                            // tab, in field order, giving the row's key line.
                                                            uniqueValues += galrarix.Library.Strings.FormatObject(cell.value) + "\t";
                                                        }
                                                    }
                                                }
                                            }
                                            else 
                                            { //Assume 1 to many where the PK was the unique key and we have set a join wo need to set the test data for the join
                                                // With no parent block found, each joined unique
                                                // field gets a fresh code from its table; unjoined
                                                // keys keep the values the field loop gave them.
                                                int writebackCellIndex = -1;
                                                foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                                {
                                                    if (!fw.isDisabled && fw.writeback.enabled && !fw.isCalculated && !fw.sql.isIdentity && fw.code.Length != 0)
                                                    {
                                                        writebackCellIndex++;
                                                        if (fw.sql.isUnique)
                                                        {
                                                            if (!fw.join.TableID.Equals(Guid.Empty))
                                                            {
                                                                galrarix.Schema.Foundry.Table twJoin = _foundryItem.TableFindId(fw.join.TableID);
                                                                string joinCellValue = twJoin.TestDataCodeGet(twJoin.TestDataCodePrefix(), rnd, -1);
                                                                rw.cell[writebackCellIndex].value = joinCellValue;
                                                                uniqueValues += galrarix.Library.Strings.FormatObject(rw.cell[writebackCellIndex].value) + "\t";
                                                            }
                                                            else
                                                            {
                                                                uniqueValues += galrarix.Library.Strings.FormatObject(rw.cell[writebackCellIndex].value) + "\t";
                                                            }
                                                        }
                                                    }
                                                }
                                            

                                            }

                                            // Appends "[" + tablesCsv + table code + ":=" + values
                                            // + newline; a table Order joined to Customer records
                                            // "[Customer:Order:=C1\tO7\t".
                                            if (uniqueValues.Length > 0)
                                            {
                                                _foundryItem.TestDataPrimaryKeyListAdd("[" + tablesCsv + tw.code + ":=" + uniqueValues + "\n");
                                                if (row == 1)
                                                {
                                                    // Saved on row 1 as the table's key-tables string,
                                                    // such as "Customer:Order:=", which later tables
                                                    // read when they join to this one.
                                                    tw.TestDataPrimaryKeyTablesSet(tablesCsv + tw.code + ":=");
                                                }
                                            }

                                         }

                                        if (testDeals.Length > 0) 
                                        { 
                                            int writebackCellIndex = -1;
                                            uniqueValues = "";

                                            foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                            {
                                                if (!fw.isDisabled && fw.writeback.enabled && !fw.isCalculated && !fw.sql.isIdentity && fw.code.Length != 0)
                                                {
                                                    writebackCellIndex++;
                                                    if (!fw.join.TableID.Equals(Guid.Empty))
                                                    {
                                                        if (!fw.sql.isNullable && rw.cell[rw.cell.Count - 1].value != null && rw.cell[rw.cell.Count - 1].value.ToString().Length == 0)
                                                        {
                                                            galrarix.Schema.Foundry.Table twJoin = _foundryItem.TableFindId(fw.join.TableID);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The row is kept even when some join values are still
                                        // empty strings, and the writeback reports any that fail.
                                        results.row.Add(rw);
                                    }// End for row=1 to records
                                    // Ends this table's key lines, which the block searches above
                                    // and in later tables need as their end.
                                    if (hasUniqueKeys)
                                        _foundryItem.TestDataPrimaryKeyListAdd("####");

                                }
                                catch (Exception ex)
                                {
                                    // Logged per table; rows made before the exception are still
                                    // written back below.
                                    DisplayLogAdd("Data Load", tp.code, "Runtime Error " + ex.Message, "Error", tw);
                                }

                                #endregion
                            }
                            else  
                            {
                                // A query-backed table with no query or no outputs is skipped.
                                if (tw.queryItem == null || tw.queryItem.output.items.Count == 0 || tw.designOnly) continue;
                                #region Select Data to Load
                                // The query runs on a copy, so status written during execution
                                // stays off the table's stored query.
                                Command.Item q = tw.queryItem.Clone();
                                DisplayLogAdd("Data Load", tp.code, "Table Query Execute", "Info", tw);
                                // A failed query is logged with its status message and the table
                                // is skipped.
                                if (!_gateway.query.Execute(this._userSessionID, q, true, out results))
                                {
                                    DisplayLogAdd("Data Load", tp.code, "Error Table Query Execute " + q.status.message, "Error", tw);
                                    continue;
                                }

                                #endregion
                            }

                            #region Load the data Items

                            // A null result, a missing row list or zero rows each give the same
                            // warning and no writeback.
                            if (results == null || results.row == null || results.row.items.Count == 0)
                            {
                                DisplayLogAdd("Data Load", tp.code, "Table Query has no Records!", "Warning",tw);
                            }
                            else
                            {
                                DisplayLogAdd("Data Load", tp.code, "Table Query Record Count: " + results.row.items.Count.ToString(), "Info",tw);

                                // A Detail command for the Foundry product and this table asks the
                                // writeback gateway for the table's display list, which sets the
                                // order of the values sent.
                                Command.Item command = new Command.Item(global::galrarix.Query.QueryMode.Detail, _foundryItem.code, tp.code);
                                
                                DisplayList list;
                                // The return value is discarded; the display list comes back
                                // through list and is used as is.
                                _ = _gateway.writeback.GetDisplayList(_userSessionID, command, out list);
                                
                                // Writeback records are built against this display list, so each
                                // record needs one value per display item.
                                DataList writebackData = new DataList(list);
                                DataRecordItem wb = null;
                                Schema.GeneralList.List matching = new Schema.GeneralList.List();
                                int calculatedCount = 0;
                                int passwordIndex = -1;

                                #region  Match the Data Rows to the Writeback
                                // matching gets entries in field order and is later read by
                                // position against the display list, so its order must follow the
                                // display list for values to land in the right columns.
                                foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                {
                                    if (!fw.isDisabled)
                                    {
                                        bool foundOutput = false;
                                        for (int ri = 0; ri < results.column.items.Count; ri++)
                                        {
                                            global::galrarix.Query.Data.ColumnItem rci = results.column.items[ri];
                                            // A field matches a column by its query output key or,
                                            // for test-data tables, by its own code, which is the
                                            // column code used when rows are generated.
                                            if (fw.queryOutputKey.Equals(rci.uniqueCode, StringComparison.OrdinalIgnoreCase) || (tw.createTestData && fw.code.Equals(rci.uniqueCode, StringComparison.OrdinalIgnoreCase)))
                                            {
                                                Schema.GeneralList.Item gli = new Schema.GeneralList.Item(fw.code, ri, fw);
                                                // The password column is marked with "PWD", and its
                                                // index shows later that password handling is
                                                // needed.
                                                if (fw.sql.dataIsPassword)
                                                {
                                                    gli.other = "PWD";
                                                    passwordIndex = ri;
                                                }
                                                matching.Add(gli);
                                                foundOutput = true;

                                                //Find the linked description
                                                if (!fw.join.showDescription) break;
                                                // The description field's ID is the field's ID with
                                                // its first eight characters replaced by ffeeffee;
                                                // when that field exists, it gets an auto entry with
                                                // an empty value.
                                                Guid FFguid = galrarix.Library.Data.ValGuid("ffeeffee" + galrarix.Library.Strings.MidZ(fw.ID.ToString(), 8, 100));
                                                Schema.Field.Item foundField;
                                                if (!tp.field.FindID(FFguid, out foundField)) break;

                                                // Index -2 marks an auto value taken from other, -1
                                                // a value that is sent as null, and 0 or more a
                                                // result column.
                                                Schema.GeneralList.Item gli2 = new Schema.GeneralList.Item(foundField.code, -2, fw);
                                                gli2.other = "";
                                                matching.Add(gli2);
                                                break;
                                            }
                                        }
                                        // Fields with no matching column get stamps, defaults or
                                        // null when their type allows; description-only join
                                        // fields and unmatched sql join fields add no entry.
                                        if (!foundOutput)
                                        {
                                            if (fw.sql.dataIsOther.Equals("UserModified", StringComparison.OrdinalIgnoreCase))
                                            {
                                                // Marking the field calculated changes the Foundry
                                                // field itself, so later loops in this run, such as
                                                // the generic key search, skip it.
                                                fw.isCalculated = true;
                                                Schema.GeneralList.Item gli = new Schema.GeneralList.Item(fw.code, -2, fw);
                                                // The current user's code is used as the modified-by
                                                // value for every row.
                                                gli.other = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                                                matching.Add(gli);
                                                foundOutput = true;
                                            }
                                            else if (fw.sql.dataIsOther.Equals("DateTimeCreatedUTC", StringComparison.OrdinalIgnoreCase) || fw.sql.dataIsOther.Equals("DateTimeModifiedUTC", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fw.isCalculated = true;
                                                Schema.GeneralList.Item gli = new Schema.GeneralList.Item(fw.code, -2, fw);
                                                gli.other = galrarix.Library.Strings.FormatObject(DateTime.UtcNow);
                                                matching.Add(gli);
                                                foundOutput = true;
                                            }
                                            else if (fw.sql.dataIsOther.Equals("DateTimeCreated", StringComparison.OrdinalIgnoreCase) || fw.sql.dataIsOther.Equals("DateTimeModified", StringComparison.OrdinalIgnoreCase))
                                            {
                                                fw.isCalculated = true;
                                                Schema.GeneralList.Item gli = new Schema.GeneralList.Item(fw.code, -2, fw);
                                                gli.other = galrarix.Library.Strings.FormatObject(DateTime.Now);
                                                matching.Add(gli);
                                                foundOutput = true;
                                            }
                                            else if (fw.isCalculated)
                                            {
                                                // Only calculated fields that writeback also
                                                // calculates get a null entry; other calculated
                                                // fields get none.
                                                calculatedCount++;
                                                if (fw.writeback.isCalculated)
                                                {
                                                    matching.Add(new Schema.GeneralList.Item(fw.code, -1, fw));
                                                }
                                                foundOutput = true;
                                            }
                                            else if (fw.join.showDescription)
                                            {
                                                //Descriptors chosen in the seed query automatically 
                                                calculatedCount++;
                                            }
                                            else if (!fw.sql.isJoin)
                                            {
                                                // A field with no output key is null when nullable,
                                                // otherwise its literal default, otherwise null.
                                                if (fw.queryOutputKey.Length == 0)
                                                {
                                                    if (fw.sql.isNullable)
                                                    {
                                                        Schema.GeneralList.Item gli = new Schema.GeneralList.Item(fw.code, -2, fw);
                                                        gli.other = null;
                                                        matching.Add(gli);
                                                        foundOutput = true;
                                                    }
                                                    else if (fw.writeback.defaultValue.Length > 0 && !fw.writeback.defaultValue.Contains("{"))
                                                    {
                                                        Schema.GeneralList.Item gli = new Schema.GeneralList.Item(fw.code, -2, fw);
                                                        gli.other = fw.writeback.defaultValue;
                                                        matching.Add(gli);
                                                        foundOutput = true;
                                                    }
                                                    else
                                                        matching.Add(new Schema.GeneralList.Item(fw.code, -1, fw));
                                                }
                                                else
                                                {
                                                    // A field with an output key but no matching column
                                                    // is sent as null and a warning names the key.
                                                    matching.Add(new Schema.GeneralList.Item(fw.code, -1, fw));
                                                    DisplayLogAdd("Data Load", tp.code + "." + fw.code, "Table Field mapping not found " + fw.queryOutputKey, "Warning", fw);
                                                }
                                            }
                                        }
                                    }
                                }

                                // The display list's last item is filled by the trailing -1 added
                                // to each record, so matching should have one entry fewer;
                                // calculated fields can make the counts differ.
                                if (matching.items.Count != list.items.Count - 1)
                                {
                                    DisplayLogAdd("Data Load", tp.code, "Table Field mappings do not match /  Query Count: " + matching.items.Count.ToString() + " WB Count: " + list.items.Count.ToString() + " Ignore this if you have Calculated fields","Warning",tw);
                                }
                                #endregion
                                #region Create display of the results
                                // tableGenericKey stays -1 when no field qualifies, and then the
                                // table's set codes are cleared.
                                int tableGenericKey = -1;
                                int currFieldnTW = -1;
                                foreach (galrarix.Schema.Foundry.Field fw in tw.fields)
                                {
                                    if (!fw.isDisabled && !fw.isCalculated)
                                    {
                                        currFieldnTW++;
                                        // The generic key is the first field with a unique, plain,
                                        // unjoined String50 key and no value list. Its index in the
                                        // result cells is the result column matched to it above
                                        // (negative when no column holds it).
                                        if (fw.sql.isUnique && !fw.sql.isJoin && fw.sql.joinCustomSql.Length ==0 && fw.join.TableID.Equals(Guid.Empty) && fw.dataType == Schema.Field.CalDataType.String && fw.filter.valueListID.Equals(Guid.Empty))
                                        {
                                            tableGenericKey = matching.FindCodeGetIndex(fw.code, -1);
                                            break;
                                        }
                                    }
                                }
                                #endregion

                                #region Used as reference for dependant data ie join lines in other tables
                                // The codes are kept on the Foundry table for TestDataCodeGet
                                // calls made while later tables are built.
                                if (tableGenericKey < 0)
                                    tw.TestDataSetCodesSet("");
                                else
                                {
                                    // The non-empty formatted values of the key column in every
                                    // result row are joined with tabs; null and empty values are
                                    // skipped.
                                    System.Text.StringBuilder bulk = new System.Text.StringBuilder();
                                    foreach (global::galrarix.Query.Data.RowItem resultsRow in results.row.items)
                                    {
                                        if (resultsRow.cell[tableGenericKey].value != null)
                                        {
                                            string tdsCode = galrarix.Library.Strings.FormatObject(resultsRow.cell[tableGenericKey].value);
                                            if (tdsCode.Length > 0)
                                            {
                                                if (bulk.Length > 0)
                                                    bulk.Append("\t");
                                                bulk.Append(tdsCode);
                                            }
                                        }
                                    }
                                    tw.TestDataSetCodesSet(bulk.ToString());
                                }
                                #endregion

                                #region Fields mapped
                                // One record is built per result row; an exception on any row ends
                                // the whole table in the catch, and rows not yet added are
                                // dropped.
                                try { 
                                    //Row by row but does not column by column
                                    foreach (global::galrarix.Query.Data.RowItem resultsRow in results.row.items)
                                    {
                                        wb = new DataRecordItem();

                                        // Fills every display item but the last, reading matching
                                        // by the same position, so a shorter matching list throws
                                        // and the table's load ends in the catch.
                                        for (int row = 0; row < writebackData.displayList.items.Count - 1; row++)
                                        {
                                            int matchDlIndex = matching.items[row].index;
                                            // Auto entries add their fixed value, such as the user
                                            // code, a timestamp or a default, to every record.
                                            if (matchDlIndex == -2)
                                            { //auto value 
                                                wb.Add(matching.items[row].other);
                                            }
                                            else if (matchDlIndex < 0 || matchDlIndex > resultsRow.cell.Count-1)
                                            {  //nothing matches 
                                                // An entry with no column, or a column past the
                                                // row's cells, is sent as null.
                                                object nullObj = null;
                                                wb.Add(nullObj);
                                            }
                                            else
                                            {
                                                if (matchDlIndex < writebackData.displayList.items.Count)
                                                {
                                                    // A Boolean stored as a string turns blank text into
                                                    // null and other text into IsYes's result.
                                                    if (writebackData.displayList.items[row].sqlDataType == Schema.Field.SqlDataType.Boolean && writebackData.displayList.items[row].dataType == Schema.Field.CalDataType.String)
                                                    {
                                                        if (resultsRow.cell[matchDlIndex].value == null   )
                                                        {
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else if (resultsRow.cell[matchDlIndex].value.ToString().Trim().Length==0)
                                                        {
                                                            resultsRow.cell[matchDlIndex].value = null;
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else
                                                        {
                                                            wb.Add(galrarix.Library.Data.IsYes(resultsRow.cell[matchDlIndex].value));
                                                        }
                                                    }
                                                    else if (writebackData.displayList.items[row].dataType == Schema.Field.CalDataType.Period)
                                                    {
                                                        // Period values are parsed with ValPeriod, and blank
                                                        // text becomes null.
                                                        if (resultsRow.cell[matchDlIndex].value == null)
                                                        {
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else if (resultsRow.cell[matchDlIndex].value.ToString().Trim().Length == 0)
                                                        {
                                                            resultsRow.cell[matchDlIndex].value = null;
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else
                                                        {
                                                            wb.Add(galrarix.Library.Data.ValPeriod(resultsRow.cell[matchDlIndex].value.ToString()));
                                                        }
                                                    }
                                                    else if (writebackData.displayList.items[row].dataType == Schema.Field.CalDataType.Date)
                                                    {
                                                        // Dates are parsed with ValDateTime, and blank text
                                                        // becomes null.
                                                        if (resultsRow.cell[matchDlIndex].value == null)
                                                        {
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else if (resultsRow.cell[matchDlIndex].value.ToString().Trim().Length == 0)
                                                        {
                                                            resultsRow.cell[matchDlIndex].value = null;
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else
                                                        {
                                                            DateTime match = galrarix.Library.Data.ValDateTime(resultsRow.cell[matchDlIndex].value);
                                                            string utc = match.ToString("HH:mm") + ":00";
                                                            wb.Add(match);

                                                        }
                                                    }
                                                    else if (writebackData.displayList.items[row].dataType == Schema.Field.CalDataType.Time)
                                                    {
                                                        if (resultsRow.cell[matchDlIndex].value == null)
                                                        {
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else if (resultsRow.cell[matchDlIndex].value.ToString().Trim().Length == 0)
                                                        {
                                                            resultsRow.cell[matchDlIndex].value = null;
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                        }
                                                        else
                                                        {
                                                            // Only the time of day is kept, on the date
                                                            // 1900-01-01: a value of 14:30 is sent as 1900-01-01
                                                            // 14:30:00.
                                                            DateTime match = galrarix.Library.Data.ValDateTime(resultsRow.cell[matchDlIndex].value);
                                                            string dateTimeStr = "1900-01-01 " + match.ToString("HH:mm:ss"); 
                                                            wb.Add(galrarix.Library.Data.ValDateTime(dateTimeStr));
                                                        }
                                                    }
                                                    else if (passwordIndex > -1 && writebackData.displayList.items[row].dataType == Schema.Field.CalDataType.String) 
                                                    {
                                                        // The catch also covers entries whose other is null,
                                                        // which throw on Equals; the value is then added
                                                        // unchanged.
                                                        try { 
                                                            if (matching.items[row].other.Equals("PWD") && resultsRow.cell[matchDlIndex].value !=null && resultsRow.cell[matchDlIndex].value.ToString().Length > 0 )
                                                            {
                                                                string match = resultsRow.cell[matchDlIndex].value.ToString();
                                                                // Values up to 40 characters are passed through
                                                                // HashSHA256 before sending; longer values and the
                                                                // text "<null>" are sent as they are.
                                                                if (match.Length <= 40 && !match.Equals("<null>"))
                                                                    { 
                                                                    resultsRow.cell[matchDlIndex].value = galrarix.Library.Data.HashSHA256(match);
                                                                }
                                                            }                                                            
                                                        }
                                                        catch
                                                        {
                                                             
                                                        }
                                                            wb.Add(resultsRow.cell[matchDlIndex].value);
                                                    }
                                                    else
                                                    {
                                                        wb.Add(resultsRow.cell[matchDlIndex].value);
                                                    }
                                                }
                                                else
                                                {
                                                    wb.Add(resultsRow.cell[matchDlIndex].value);
                                                }
                                            }
                                            
                                        }
                                        // The trailing -1 fills the last display item, which the
                                        // loop above does not fill.
                                        wb.Add(-1); //UpdateKeyIndex
                                        writebackData.Add(wb);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DisplayLogAdd("Data Load", tp.code, "Table Writeback Load Data Error " + ex.Message, "Warning", tp);
                                }

                                // Access and insert, update and delete rights are granted on the
                                // display list before the writeback runs.
                                writebackData.displayList.accessGranted = true;
                                writebackData.displayList.allowDelete = true;
                                writebackData.displayList.allowUpdate = true;
                                writebackData.displayList.allowInsert = true;
                                if (_foundryItem.createTestData || tw.createTestData)
                                {
                                    // For test data, a bad row does not stop the batch, and the
                                    // options string asks the writeback to skip errors and commit.
                                    writebackData.options.breakOnFirstRowError = false;
                                    writebackData.options.other = "<SkipErrorsAndCommit/><SqlTransCommitSuppress/>"; 
                                }

                                // saveResults is read only when the writeback reports failure; on
                                // success the inserted rows are counted instead.
                                if (!_gateway.writeback.Execute(_userSessionID, writebackData, out StatusList saveResults))
                                {
                                    string errorSeverity = "Error";
                                    string extraMessages = "";
                                    
                                    // Test data failures are logged as warnings with a note,
                                    // because generated rows can break constraints.
                                    if (_foundryItem.createTestData || tw.createTestData)
                                    {
                                        errorSeverity = "Warning";
                                        extraMessages =  " - Don't worry, test data can sometimes raise errors /";
                                    }
                                        
                                    // The summary stops taking error lines once it passes 2000
                                    // characters.
                                    string extraInfo = extraMessages + saveResults.errorMessageGeneral;
                                    for (int row = 0; row < saveResults.items.Count; row++)
                                    {
                                        StatusItem si = saveResults.items[row];
                                        if (si.description != null)
                                        {
                                            extraInfo += "\r\n" + si.fieldCode + ":" + si.description;
                                            if (extraInfo.Length > 2000)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    DisplayLogAdd("Data Load", tp.code, "Table Writeback Errors (" + saveResults.items.Count + ") " + extraInfo,errorSeverity,tp);

                                    int loggedCount = 0;
                                    try
                                    {
                                        // Each distinct error description is logged once with its
                                        // row and column; repeats of an earlier description are
                                        // skipped.
                                        for (int row = 0; row < saveResults.items.Count; row++)
                                        {
                                            StatusItem si = saveResults.items[row];
                                            if (si.description != null)
                                            {
                                                bool foundSi = false;
                                                try
                                                {
                                                    // Compares with every earlier status, so the check
                                                    // cost grows with the square of the error count.
                                                    for (int prev = 0; prev < row; prev++)
                                                    {
                                                        if (saveResults.items[prev].description != null && si.description.Equals(saveResults.items[prev].description))
                                                        {
                                                            foundSi = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    continue;
                                                }
                                                if (!foundSi)
                                                {
                                                    loggedCount++;
                                                    string fieldMessage = "";
                                                    if (si.colIndex >= 0)
                                                    {
                                                        try
                                                        {
                                                            // The status column counts only visible columns:
                                                            // with items A hidden, B and C, a colIndex of 1
                                                            // walks to C, the second visible item, and uses its
                                                            // description.
                                                            int foundColIndex = -1;
                                                            int colIndex = -1;
                                                            foreach (DisplayItem dw in writebackData.displayList.items)
                                                            {
                                                                colIndex++;
                                                                if (!dw.isHidden)
                                                                {
                                                                    foundColIndex++;
                                                                    if (foundColIndex >= si.colIndex) break;
                                                                }
                                                            }
                                                            if (colIndex == -1) colIndex = si.colIndex;
                                                            fieldMessage = " Field: " + writebackData.displayList.items[colIndex].description;
                                                        }
                                                        catch { }
                                                    }
                                                    // This database error gets a hint that the join
                                                    // fields do not pick one row.
                                                    if (si.description.Contains("Subquery returned more than 1 value"))
                                                    {
                                                        DisplayLogAdd("Data Load", tp.code, "Row "+(row+1)+": Add more Fields into Join to make unique. " + si.description + fieldMessage, errorSeverity, tw);
                                                    }
                                                    else
                                                    {
                                                        DisplayLogAdd("Data Load", tp.code, "Row:" + (row + 1) + " Col:" + (si.colIndex + 1) + fieldMessage + " / " + si.description, errorSeverity,tw);
                                                    }
                                                    // Logging stops after the 21st distinct error.
                                                    if (loggedCount > 20)
                                                        break;

                                                    if (_foundryItem.createTestData || tw.createTestData)
                                                    {
                                                        // loggedCount is at least 1 here, so for test data
                                                        // only the first distinct error is logged before
                                                        // TestDataAdjustForErrors runs once.
                                                        tw.TestDataAdjustForErrors(writebackData, saveResults, _foundryItem);
                                                        if (loggedCount >= 1) break; //only do once per run
                                                    }
                                                
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex )
                                    {
                                        string col = ex.Message;
                                        DisplayLogAdd("Data Load", tp.code, ex.Message, "Error", tp);
                                    }
                                }
                                else
                                {
                                    // After a successful writeback, an Aggregation query on the
                                    // table reads back one value and compares it with the number
                                    // of records sent.
                                    Command.Item q2 = new Command.Item(global::galrarix.Query.QueryMode.Aggregation, _foundryItem.code, tp.code);
                                    q2.debug = true;
                                    // The output is the table's first field with a leading '/', so
                                    // the table needs at least one field.
                                    Command.OutputItem oi = new Command.OutputItem("/" + tp.field.items[0].code, OutputFunction.None, 0);
                                    q2.output.Add(oi);
                                    // The flag is raised only around this check query and is
                                    // lowered on each path, including the outer catch.
                                    App.foundrySupportUserStateValueErrors = true;
                                    if (_gateway.query.Execute(_userSessionID, q2, out galrarix.Query.Data.Results checkResults))
                                    {
                                        App.foundrySupportUserStateValueErrors = false;
                                        try
                                        {
                                            int inserted = galrarix.Library.Data.ValInt(checkResults.row.items[0].cell[0].value);
                                            // A count that differs from the records sent is logged
                                            // as duplicates, unless this is the user table, the
                                            // user is not an admin, and nothing was inserted.
                                            if (inserted != writebackData.records.Count)
                                            {
                                                bool noLogin = true;
                                                if (_foundryItem.permissionsUserTableCode.Length > 0 && _foundryItem.permissionsUserTableCode.Equals(tp.code) && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
                                                {
                                                    if (inserted == 0)
                                                    {
                                                        DisplayLogAdd("Data Load", tp.code, "Cannot load data into the specified User table as you did not logon with an Site Setup Admin account. Close Foundry and use an Admin logon with an admin account", "Error", tp);
                                                        noLogin = false;
                                                    }
                                                }
                                                if (noLogin)
                                                    DisplayLogAdd("Data Load", tp.code, "Duplicate records present. Set more fields as 'Is Unique' or change the Query Mode to Summary Report.  Total inserted dropped " + writebackData.records.Count.ToString() + " to  " + inserted.ToString() + ".  Check the Seed Query mode isn't set to Detail Report", "Error", tp);
                                            }
                                        }
                                        catch 
                                        {}

                                    }
                                    else if (q2.status != null &&   q2.status.category != galrarix.Query.Status.Category.OK)
                                    {
                                        // A failed check query on the user table by a non-admin
                                        // user gets the admin logon message instead of the query
                                        // status.
                                        bool noLogin = true;
                                        if (_foundryItem.permissionsUserTableCode.Length > 0 && _foundryItem.permissionsUserTableCode.Equals(tp.code) && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
                                        {
                                            DisplayLogAdd("Data Load", tp.code, "Cannot load data into the specified User table as you did not logon with an Site Setup Admin account. Close Foundry and use an Admin logon with an admin account", "Error", tp);
                                            noLogin = false;
                                        }
                                        if(noLogin)
                                            DisplayLogAdd("Data Load", tp.code, q2.status.message, "Error", tp);
                                    }
                                    App.foundrySupportUserStateValueErrors = false;
                                 }
                                #endregion

                            }
                            #endregion
                        }
                    }
                }
                #endregion
                // Reached after every table, whatever was logged for each one.
                return true;
            }
            catch (Exception ex)
            {
                // The flag is lowered here too, since an exception inside the check query would
                // otherwise leave it set.
                App.foundrySupportUserStateValueErrors = false;
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                DisplayLogAdd("Data Load", tableCode, "Runtime Error " + ex.Message, "Error");
                return false;
            }
           
        }
        #endregion
    }
}
