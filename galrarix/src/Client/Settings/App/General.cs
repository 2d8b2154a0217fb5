/*
 * Saves help settings to _settingsApp.xml in the client settings folder and copies the loaded
 * values into the shared environment. A missing or unreadable file is replaced by defaults that
 * are written back, so reading always returns an instance.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Debug;
using static galrarix.Library.Serialize;

namespace galrarix.Client.Settings.App
{
    [Serializable, XmlType(Namespace = "galrarix.Client.Settings.App", TypeName = "General")]
    public class General
    {

        public bool helpOnline = false;
        public string helpCommandLine = "";

        #region SerializeProperties

        /// <summary>
        /// Marked XmlIgnore, so it never comes from the file; it turns true only through
        /// CreateDefaults or SerializeRead.
        /// </summary>
        [XmlIgnore]
        public bool initialized = false;

        #endregion SerializeProperties

        /// <summary>
        /// Leaves helpOnline at its field value, which is false on a fresh instance.
        /// </summary>
        public void CreateDefaults()
        {
            try
            {
                this.helpCommandLine = "";
                this.initialized = true;
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message); }
        }

        public void SerializeWrite()
        {
            galrarix.Library.Serialize.XmlFileWrite(galrarix.Core.environment.directory.clientSettings + "\\_settingsApp.xml", this);
        }

        /// <summary>
        /// Returns a new instance instead of filling this one, so callers must use the result.
        /// </summary>
        public General SerializeRead()
        {
            try
            {
                if (galrarix.Core.environment.directory.clientSettings.Length == 0) galrarix.Core.environment.LoadSettings();
                galrarix.Client.Settings.App.General retClass = (galrarix.Client.Settings.App.General)galrarix.Library.Serialize.XmlFileRead(galrarix.Core.environment.directory.clientSettings + "\\_settingsApp.xml", GetType());
                retClass.initialized = true;
                galrarix.Core.environment.helpOnline = retClass.helpOnline;
                galrarix.Core.environment.helpCommandLine = retClass.helpCommandLine;
                return retClass;
            }
            catch
            {
                // Any read failure, such as a missing file, bad XML or a failed cast, lands here.
                // The defaults are saved so the next read finds a file, and the environment help
                // values are left unchanged.
                galrarix.Client.Settings.App.General c = new galrarix.Client.Settings.App.General();
                c.CreateDefaults();
                c.SerializeWrite();
                return c;
            }

        }
    }
}
