namespace galrarix.Schema.Branding
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "BrandingItem", Namespace = "Schema.Branding")]
    public class Item
    {
        public string copyRight = "";

        public string url = "";

        private Icon _icon;

        private Image _splashScreen;

        /// <summary>
        /// Hidden from XML; the icon travels through iconByteArray instead.
        /// </summary>
        [XmlIgnore()]
        public System.Drawing.Icon icon
        {
            get
            {
                return this._icon;
            }
            set
            {
                this._icon = value;
            }
        }

        /// <summary>
        /// Serialized in place of the icon object. The getter asks the icon type's TypeDescriptor
        /// converter for a byte array, and it returns null both when there is no icon and when the
        /// conversion throws. The setter rebuilds an Icon from the bytes, or clears it on null.
        /// </summary>
        [XmlElement("Icon")]
        public byte[] iconByteArray
        {
            get
            {
                byte[] xout;
                if (this._icon != null)
                {
                    try
                    {
                        xout = (byte[])System.ComponentModel.TypeDescriptor.GetConverter(this._icon.GetType()).ConvertTo(this._icon, typeof(byte[]));
                    }
                    catch
                    {
                        xout = null;
                    }
                }
                else
                {
                    return null;
                }
                return xout;
            }
            set
            {
                if (value != null)
                {
                    this._icon = new System.Drawing.Icon(new System.IO.MemoryStream(value));
                }
                else
                {
                    this._icon = null;
                }
            }
        }

        [XmlIgnore()]
        public System.Drawing.Image splashScreen
        {
            get
            {
                return this._splashScreen;
            }
            set
            {
                this._splashScreen = value;
            }
        }

        /// <summary>
        /// Same scheme as iconByteArray, except that the setter always rebuilds the image as a
        /// Bitmap, whatever image type was written.
        /// </summary>
        [XmlElement("splashScreen")]
        public byte[] splashScreenByteArray
        {
            get
            {
                byte[] xout;
                if (this._splashScreen != null)
                {
                    try
                    {
                        xout = (byte[])System.ComponentModel.TypeDescriptor.GetConverter(this._splashScreen.GetType()).ConvertTo(this._splashScreen, typeof(byte[]));
                    }
                    catch
                    {
                        xout = null;
                    }
                }
                else
                {
                    return null;
                }
                return xout;
            }
            set
            {
                if (value != null)
                {
                    this._splashScreen = new Bitmap(new System.IO.MemoryStream(value));
                }
                else
                {
                    this._splashScreen = null;
                }
            }
        }

        public Item()
        {
        }

        public void SerializeWrite(string directory)
        {
            try
            {
                // The file name is appended straight to directory, so a folder path must already
                // end with its separator: with "out/" the file is out/_branding.xml.
                Serialize.XmlFileWrite(directory + "_branding.xml", this);
            }
            catch
            {
                // If writing this item throws, a blank default Item is written to the same path
                // instead; a failure there is not caught.
                Serialize.XmlFileWrite(directory + "_branding.xml", new galrarix.Schema.Branding.Item());
            }
        }

        public galrarix.Schema.Branding.Item SerializeRead(string directory)
        {
            galrarix.Schema.Branding.Item xItem;
            try
            {
                // Returns the item read from the file rather than filling this instance; any
                // exception gives a default Item.
                xItem = (galrarix.Schema.Branding.Item)Serialize.XmlFileRead(directory + "_branding.xml", this.GetType());
            }
            catch
            {
                xItem = new galrarix.Schema.Branding.Item();
            }
            return xItem;
        }

        public galrarix.Schema.Branding.Item Clone()
        {
            try
            {
                // Deep copy by XML round trip, which also carries the images through their
                // byte-array properties.
                string xData = Serialize.XmlStringWrite(this);
                if (xData.Length == 0)
                {
                    return new galrarix.Schema.Branding.Item();
                }
                return (galrarix.Schema.Branding.Item)Serialize.XmlStringRead(xData, this.GetType());
            }
            catch
            {
                try
                {
                    return new galrarix.Schema.Branding.Item
                    {
                        url = this.url,
                        copyRight = this.copyRight,
                    };
                }
                catch
                {
                    return new galrarix.Schema.Branding.Item();
                }
            }
        }
    }
}
