/*
 * Holds on/off flags for branding elements on the logon screen and window, kept as public fields
 * so XML and binary serialization can save and restore them; the empty constructor lets the
 * serializer create instances.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Client.Settings;
using static galrarix.Library.Serialize;
using SysDrawing = System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace galrarix.Client.Settings.App
{
    [Serializable, XmlType(Namespace = "galrarix.Client.Settings.App", TypeName = "BrandingOptions")]
    public class BrandingOptions
    {
        public BrandingOptions() { }

        /// <summary>
        /// Title-bar and corner icons default off, and every logon-screen element defaults on.
        /// </summary>
        public bool showOnLogonIconOnWindowTitleBar = false;
        public bool showIconInWindowCorner = false;
        public bool showOnLogonIcon = true;
        public bool showOnLogonCopyRight = true;
        public bool showOnLogonProductName = true;
        public bool showOnLogonCompany = true;
        public bool showOnLogonVersion = true;
        public bool showOnLogonBackground = true;
        public bool showOnLogonFrame = true;
    }
}
