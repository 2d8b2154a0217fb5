using Jint;
using System;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// One script engine held in the ManagementPool under an id, with an optional expiry time.
    /// </summary>
    public class ManagementPoolItem
    {
        public string id = "";
        public Jint.Engine jsEngine;
        public bool deadWood = false;
        public bool canExpire = false;
        public DateTime timeExpires = DateTime.MaxValue;

        public ManagementPoolItem(string id, Jint.Engine jsEngine, int seconds)
        {
            this.id = id ?? "";
            this.jsEngine = jsEngine;
            if (seconds > 0)
            {
                canExpire = true;
                timeExpires = DateTime.Now.AddSeconds(seconds);
            }
        }

        /// <summary>
        /// True while the script's lib_sys context still holds work that must be killed to end it.
        /// </summary>
        public bool RequiresKill()
        {
            Sys_Lib lib = jsEngine == null ? null : jsEngine.GetValue("lib_sys").ToObject() as Sys_Lib;
            return lib != null && lib.RequiresKill();
        }

        /// <summary>
        /// Aborts the script's lib_sys context, which closes its timers, sockets, MQTT and FTP instances.
        /// </summary>
        public void Kill()
        {
            try
            {
                Sys_Lib lib = jsEngine == null ? null : jsEngine.GetValue("lib_sys").ToObject() as Sys_Lib;
                if (lib != null) lib.Abort();
            }
            catch { }
            jsEngine = null;
        }
    }
}
