/*
 * Gives script code read, write, delete and existence checks on server global settings values.
 * Every call is scoped by the session and service code held in the shared AppContext.
 */
using System;
using Newtonsoft.Json.Serialization;
using galrarix.Library;

namespace galrarix.Gateway.JavaScript
{
    public class SystemProperty
    {

        private AppContext context;

        public SystemProperty(AppContext context)
        {
            this.context = context;
        }

        public void Set(string code, object value)
        {
            // Defaults to storing the value unencrypted.
            this.Set(code, value, false);
        }

        public void Set(string code, object value, bool encrypt)
        {

            context.gateway.server.settings.GlobalValueUpdate(context.userSessionID, context.serviceCode, code, encrypt, value);
        }

        public object Get(string code)
        {
            // A missing code yields null.
            return this.Get(code, null);
        }

        public object Get(string code, object defaultValue )
        {

            return context.gateway.server.settings.GlobalValueFind(context.userSessionID, context.serviceCode, code, defaultValue);
        }

        public bool Delete(string code)
        {
            return context.gateway.server.settings.GlobalValueRemove(context.userSessionID, context.serviceCode, code);
        }

        public bool Exists(string code)
        {
            // Looks the code up with a sentinel string as the default, formats the result as text
            // and compares it with the sentinel. Any stored value that formats to that same text
            // is therefore reported as absent.
            return !galrarix.Library.Strings.FormatObject(context.gateway.server.settings.GlobalValueFind(context.userSessionID, context.serviceCode, code, "<!!_NOTFOUND!!>")).Equals("<!!_NOTFOUND!!>");
        }

    }
}
