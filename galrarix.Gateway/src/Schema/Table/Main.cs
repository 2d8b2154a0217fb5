/*
 * Answers table-schema requests by routing each one either to the local core or to a remote
 * connection, as chosen by the gateway's getTarget from the service and product codes. On the
 * local path the product is looked up by code with FindCodeUnique, and the work is handed to that
 * product's table collection. On the remote path the query is serialized to XML binary, the
 * connection is checked with ProxyAliveCheck, the proxy is called, and the reply is deserialized
 * into the result type. The methods that do the routing catch exceptions, log them under the class
 * and method name, and report failure as false or an empty string. Out values start as new empty
 * objects, so a failure still hands back an instance.
 */
using System;
using galrarix.Query;
using galrarix.Query.Command.Objects;
using galrarix.Types.Table;

namespace galrarix.Gateway.Schema.Table
{
    public class Main
    {
        /// <summary>
        /// Supplies the target lookup, the local core and the remote connection list used by the
        /// routing methods.
        /// </summary>
        private galrarix.Gateway.Main _gateway;

        public galrarix.Gateway.Schema.Field.Main field;

        public Main(galrarix.Gateway.Main gateway)
        {
            this._gateway = gateway;
            this.field = new galrarix.Gateway.Schema.Field.Main(gateway);
        }



        /// <summary>
        /// Fetches a table item for the query's product. Locally, a product code that
        /// FindCodeUnique does not resolve returns false with the empty item; otherwise the
        /// product's table Transfer fills the item and its result is returned. Remotely, the
        /// TableItemGet reply is deserialized only when the call reports success.
        /// </summary>
        public bool GetItem(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Table.Item tableItem)
        {
            tableItem = new galrarix.Types.Table.Item();

            try
            {
                // Any value other than TargetIsLocal is used directly as an index into
                // coreRemote.items.
                int returnTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    if (_gateway.coreLocal.product.FindCodeUnique(queryItem.productCode, out galrarix.Schema.Product.Item productItem) == false)
                    { return false; }

                    return productItem.table.Transfer(userSessionID, queryItem, out tableItem);
                }
                else
                {
                    byte[] outBytes;
                    // A query with details attached is serialized through Clone(); one without
                    // details is serialized as it is.
                    if (queryItem.details != null)
                    { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true); }
                    else
                    { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true); }

                    // The alive check comes before .proxy is read, so the call below goes to the
                    // proxy as it stands after the check.
                    _gateway
                        .coreRemote
                        .items[returnTarget]
                        .ProxyAliveCheck();

                    bool success = _gateway
                        .coreRemote
                        .items[returnTarget]
                        .proxy
                        .TableItemGet(
                            out byte[] inBytes,
                            userSessionID,
                            outBytes
                            );
                    // A failed remote call leaves tableItem as the empty item created at the
                    // start.
                    if (success == false)
                    { return false; }

                    tableItem = (galrarix.Types.Table.Item)galrarix.Library.Serialize.XmlBinaryRead(
                        inBytes,
                        typeof(galrarix.Types.Table.Item), true);

                    return true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Returns the full schema table item for the query, copied when clone is true. Locally,
        /// the query is first validated at Resolve level; when that passes, the table comes from
        /// the query's MainDetails, and when it fails the table is looked up by queryItem.tableCode
        /// in the product's tables instead. Remotely, the TableItemDetailedGet reply is always a
        /// newly deserialized item, so clone has no effect there.
        /// </summary>
        public bool GetItemDetail(Guid userSessionID, galrarix.Query.Command.Item queryItem,
            bool clone, out galrarix.Schema.Table.Item tableItem)
        {
            tableItem = new galrarix.Schema.Table.Item();

            try
            {
                int returnTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    if (_gateway.coreLocal.product.FindCodeUnique(queryItem.productCode, out galrarix.Schema.Product.Item productItem) == false)
                    { return false; }

                    // A failed validation is not treated as an error here; control falls through
                    // to a plain lookup by table code.
                    if (new galrarix.Query.Process(_gateway.coreLocal)
                        .Validate(userSessionID,
                        queryItem,
                        galrarix.Query.ValidLevel.Resolve,
                        galrarix.Query.ValidDetails.None)
                        == true)
                    {
                        // Details of any type other than MainDetails, or no details at all, end
                        // the call with false even though validation passed.
                        galrarix.Query.Command.Objects.MainDetails cache = queryItem.details as galrarix.Query.Command.Objects.MainDetails;
                        if (cache == null)
                        { return false; }

                        // Clone(false) hands back a copy; with clone false the caller receives the
                        // very instance held in the details.
                        if (clone == true)
                        { tableItem = cache.table.Clone(false); }
                        else
                        { tableItem = cache.table; }

                        return true;
                    }
                    else
                    {
                        // On success the found item is copied only when clone is true; otherwise
                        // the product's own instance is returned.
                        if (productItem.table.FindCode(queryItem.tableCode, false, out tableItem))
                        {
                            if (clone == true)
                            { tableItem = tableItem.Clone(false); }
                            return true;
                        }
                        return false;
                    }
                }
                else
                {
                    byte[] outBytes;
                    if (queryItem.details != null)
                    { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true); }
                    else
                    { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true); }

                    _gateway
                       .coreRemote
                       .items[returnTarget]
                       .ProxyAliveCheck();

                    bool success = _gateway
                        .coreRemote
                        .items[returnTarget]
                        .proxy
                        .TableItemDetailedGet(
                            out byte[] inBytes,
                            userSessionID,
                            outBytes
                            );
                    if (success == false)
                    { return false; }

                    tableItem = (galrarix.Schema.Table.Item)galrarix.Library.Serialize.XmlBinaryRead(
                        inBytes,
                        typeof(galrarix.Schema.Table.Item), true);

                    return true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Returns the string produced by the product's LoadDataTableOrder for tableCommaList, or
        /// by the remote TableLoadDataOrderGet. An unknown local product returns an empty string.
        /// </summary>
        public string GetLoadDataOrder(Guid userSessionID,
                                       string serviceCode,
                                       string productCode,
                                       string tableCommaList,
                                       bool showWritebackAttr)
        {

            try
            {
                int returnTarget = _gateway.getTarget(serviceCode, productCode);

                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    if (_gateway.coreLocal.product.FindCodeUnique(productCode, out galrarix.Schema.Product.Item productItem) == false)
                    { return ""; }

                    return productItem.table.LoadDataTableOrder(tableCommaList, showWritebackAttr);
                }
                else
                {
                    // Any exception from the remote call returns tableCommaList unchanged, so
                    // callers get back the list they passed in rather than an empty string. Only
                    // failures before this point, such as in getTarget, reach the outer catch and
                    // give an empty string.
                    try
                    {
                    _gateway
                       .coreRemote
                       .items[returnTarget]
                       .ProxyAliveCheck();

                    return _gateway
                        .coreRemote
                        .items[returnTarget]
                        .proxy
                        .TableLoadDataOrderGet(
                            userSessionID,
                            productCode,
                            tableCommaList,
                            showWritebackAttr);
                    }
                    catch
                    {
                       return tableCommaList;
                    }
                   
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return "";
            }

        }


        /// <summary>
        /// Shortcut that passes showHiddenTables as false.
        /// </summary>
        public bool GetHierarchy(Guid userSessionID, string serviceCode, string productCode, out galrarix.Types.Table.Hierarchy tableHierarchy)
        {

            return GetHierarchy(userSessionID, serviceCode, productCode, out tableHierarchy, false);
        }


        /// <summary>
        /// Builds a Detail-mode query from the service and product codes with an empty table code,
        /// then routes it through the query-based overload.
        /// </summary>
        public bool GetHierarchy(Guid userSessionID, string serviceCode, string productCode,
            out galrarix.Types.Table.Hierarchy tableHierarchy, bool showHiddenTables)
        {
            galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, serviceCode, productCode, "");
            return GetHierarchy(userSessionID, queryItem, out tableHierarchy, showHiddenTables);
        }

        /// <summary>
        /// Fills the product's table hierarchy. Locally it comes from the product's table Transfer
        /// overload that takes showHiddenTables. Remotely the same flag is passed to
        /// TableHierarchyGet alongside the serialized query, and the reply is deserialized only on
        /// success.
        /// </summary>
        public bool GetHierarchy(Guid userSessionID, galrarix.Query.Command.Item queryItem,
            out galrarix.Types.Table.Hierarchy tableHierarchy, bool showHiddenTables)
        {
            tableHierarchy = new galrarix.Types.Table.Hierarchy();

            try
            {
                int returnTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    if (_gateway.coreLocal.product.FindCodeUnique(queryItem.productCode, out galrarix.Schema.Product.Item productItem) == false)
                    { return false; }

                    return productItem.table.Transfer(userSessionID, queryItem, out tableHierarchy, showHiddenTables);
                }
                else
                {
                    byte[] outBytes;
                    if (queryItem.details != null)
                    { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true); }
                    else
                    { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true); }

                    _gateway
                        .coreRemote
                        .items[returnTarget]
                        .ProxyAliveCheck();

                    bool success = _gateway
                        .coreRemote
                        .items[returnTarget]
                        .proxy
                        .TableHierarchyGet(
                            out byte[] inBytes,
                            userSessionID,
                            outBytes,
                            showHiddenTables
                            );
                    if (success == false)
                    { return false; }

                    tableHierarchy = (galrarix.Types.Table.Hierarchy)galrarix.Library.Serialize.XmlBinaryRead(
                        inBytes,
                        typeof(galrarix.Types.Table.Hierarchy), true);

                    return true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

       

    }
}
