/*
 * Builds the set of script-facing helper objects for one JavaScript engine run. AppLibrary creates
 * a single AppContext from the engine, gateway, service code, session id and folder restriction.
 * It then hands that same context to every helper it constructs, so all helpers share those
 * values.
 */
using System;
using Jint;

namespace galrarix.Gateway.JavaScript
{
    /// <summary>
    /// Every helper holds a reference to the same instance, and its fields are public and writable,
    /// so a change made through one helper is seen by all the others.
    /// </summary>
    public class AppContext
    {
        public galrarix.Gateway.Main gateway;
        public Jint.Engine jsEngine;
        /// <summary>
        /// These initial values are always overwritten by the only constructor, which assigns every
        /// field, including null when a null argument is passed.
        /// </summary>
        public string serviceCode = "";
        public Guid userSessionID = Guid.Empty;
        public string restrictAccessToFolder = "";

        public AppContext(Jint.Engine jsEngine, Main gateway, string serviceCode, Guid userSessionID, string restrictAccessToFolder)
        {
            this.jsEngine = jsEngine;
            this.gateway = gateway;
            this.serviceCode = serviceCode;
            this.userSessionID = userSessionID;
            this.restrictAccessToFolder = restrictAccessToFolder;
        }
    }

    public class AppLibrary
    {
        private AppContext context;
        public galrarix.Gateway.JavaScript.SystemProperty systemProperty;
        public galrarix.Gateway.JavaScript.Expression expression;
        public Writeback writeback;
        public License license;
        public galrarix.Gateway.JavaScript.Query query;
        public galrarix.Gateway.JavaScript.QueryData queryData;
        public galrarix.Gateway.JavaScript.Users users;
        public galrarix.Gateway.JavaScript.SQL sql;
        public galrarix.Gateway.JavaScript.AuthenicationTypes authentication;
        public galrarix.Gateway.JavaScript.Products products;
        public galrarix.Gateway.JavaScript.Webhooks webhooks;

        public AppLibrary(Jint.Engine jsEngine, Main gateway, string serviceCode, Guid userSessionID, string restrictAccessToFolder)
        {
            // The context is built before the helpers because each helper constructor below takes
            // it, and all of them receive this one instance rather than separate ones.
            context = new AppContext(jsEngine, gateway, serviceCode, userSessionID, restrictAccessToFolder);
            systemProperty = new galrarix.Gateway.JavaScript.SystemProperty(context);
            expression = new galrarix.Gateway.JavaScript.Expression(context);
            writeback = new galrarix.Gateway.JavaScript.Writeback(context);
            license = new galrarix.Gateway.JavaScript.License(context);
            query = new galrarix.Gateway.JavaScript.Query(context);
            queryData = new galrarix.Gateway.JavaScript.QueryData(context);
            users = new galrarix.Gateway.JavaScript.Users(context);
            sql = new galrarix.Gateway.JavaScript.SQL(context);
            authentication = new galrarix.Gateway.JavaScript.AuthenicationTypes(context);
            products = new galrarix.Gateway.JavaScript.Products(context);
            webhooks = new galrarix.Gateway.JavaScript.Webhooks(context);
        }
    }
}
