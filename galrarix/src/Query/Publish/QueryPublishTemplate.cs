/*
 * Describes publish templates. Each template has a header and a footer section, and each section
 * carries text formatting with margins, an optional image, and flags for the Excel, PDF and
 * filter-criteria outputs. All types are XmlSerializer shapes with public fields. The image class
 * keeps the picture in a private Image and exposes it to the serializer only as a byte array.
 * Templates are copied by writing XML and reading it back, and a template list is read from a file
 * path or an http or https address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Schema;
using System.Drawing.Design;
using System.Drawing;
using System.Xml;
using System.Drawing.Imaging;

namespace galrarix.Query.Publish
{
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTemplateItemMargin")]
    public class TemplateItemMargin
    {
        /// <summary>
        /// All four sides default to 0 and are written as attributes.
        /// </summary>
        [XmlAttribute]
        public decimal left = 0;
        [XmlAttribute]
        public decimal right = 0;
        [XmlAttribute]
        public decimal top = 0;
        [XmlAttribute]
        public decimal bottom = 0;

        public TemplateItemMargin() { }
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTemplateItemFormatText")]
    public class TemplateItemFormatText
    {
        public enum Alignment
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// A size of 0 and empty font name and colors are the defaults when a section sets no
        /// formatting.
        /// </summary>
        [XmlAttribute]
        public float fontSize = 0;
        [XmlAttribute]
        public string fontName = "";
        [XmlAttribute]
        public string foreColor = "";
        [XmlAttribute]
        public string backColor = "";

        [XmlElement(Namespace = "Query.Publish")]
        public TemplateItemMargin margin = new TemplateItemMargin();

        /// <summary>
        /// Section text is centred by default, while TemplateItemImage defaults to left alignment.
        /// </summary>
        [XmlAttribute]
        public Alignment align = Alignment.Center;

        public TemplateItemFormatText() { }
      
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTemplateItemImage")]
    public class TemplateItemImage
    {
        public enum AlignImage
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// Without XmlAttribute these two sizes are written as child elements, unlike align.
        /// </summary>
        public decimal height = 0;
        public decimal width = 0;
        [XmlAttribute]
        public AlignImage align = AlignImage.Left;

        public TemplateItemImage() { }

        /// <summary>
        /// Private, so the picture reaches XML only through imageByteArray.
        /// </summary>
        [XmlIgnore]
        private Image _image = null;

        public void ImageSet(Image value)
        {
            _image = value;
        }
        public Image ImageGet()
        {
            return _image;
        }

        /// <summary>
        /// Serialized as a base64 "data" element. The getter asks the TypeConverter for the image's
        /// runtime type for a byte array; if that conversion throws, null is written and the
        /// picture is dropped from the output without an error. The setter rebuilds a Bitmap from
        /// the bytes, and null clears the image.
        /// </summary>
        [XmlElement("data")]
        public byte[] imageByteArray
        {
            get
            {
                byte[] byteArray;
                if (_image != null)
                    try
                    {
                        TypeConverter tc = TypeDescriptor.GetConverter(_image.GetType());
                        byteArray = (byte[])tc.ConvertTo(_image, typeof(byte[]));
                    }
                    catch
                    {
                        byteArray = null;
                    }
                else
                    return null;

                return byteArray;

            }
            set
            {
                if (value != null)
                {
                    _image = new Bitmap(new System.IO.MemoryStream(value));
                }
                else
                    _image = null;
            }
        }


    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTemplateItemSection")]
    public class TemplateItemSection
    {
        [XmlAttribute]
        public string title = "";

        [XmlElement(Namespace = "Query.Publish")]
        public TemplateItemFormatText format = new TemplateItemFormatText();

        [XmlElement(Namespace = "Query.Publish")]
        public TemplateItemImage image = new TemplateItemImage();

        [XmlAttribute]
        public bool applyExcel = true;
        [XmlAttribute]
        public bool applyPdf = true;
        [XmlAttribute]
        public bool applyFilterCritera = true;

        public TemplateItemSection() { }
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTemplateItem")]
    public class TemplateItem : IComparable<TemplateItem>
    {
        [XmlAttribute]
        public bool ownerLocked = false;

        [XmlAttribute]
        public string code = "";

        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string scope = "";
        [XmlAttribute]
        public string author = "";

        [XmlAttribute]
        public string modifiedBy = "";

        public galrarix.Schema.Version version = new galrarix.Schema.Version();

        [XmlAttribute]
        public bool enabled = true;

        public string history = "";

        [XmlElement(Namespace = "Query.Publish")]
        public TemplateItemSection sectionHeader = new TemplateItemSection();

        [XmlElement(Namespace = "Query.Publish")]
        public TemplateItemSection sectionFooter = new TemplateItemSection();

        /// <summary>
        /// XmlIgnore, so it comes back empty after Clone or any read from XML.
        /// </summary>
        [XmlIgnore]
        public string orginalCodeUnique = "";
        public TemplateItem() { }

        /// <summary>
        /// Sets only these four fields; sections, version and the rest keep their defaults.
        /// </summary>
        public TemplateItem(string code, string description, string scope, bool enabled)
        {
            this.code = code;
            this.description = description;
            this.scope = scope;
            this.enabled = enabled;
        }

        /// <summary>
        /// Templates sort by code alone, using culture-aware string comparison.
        /// </summary>
        public int CompareTo(TemplateItem other)
        {
            return this.code.CompareTo(other.code);
        }

        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
        public TemplateItem SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new TemplateItem();
            else 
                return (TemplateItem)Serialize.XmlStringRead(buffer, this.GetType());
        }
        public TemplateItem Clone()
        {
            // The same write-then-read round trip as SerializeStringWrite and SerializeStringRead,
            // written inline. An empty buffer gives a default template.
            string buffer = Serialize.XmlStringWrite(this);
            if (buffer.Length == 0)
                return new TemplateItem();
            else
                return (TemplateItem)Serialize.XmlStringRead(buffer, this.GetType());
        }
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishTemplateList")]
    public class TemplateList
    {
        /// <summary>
        /// XmlElement on the list writes each template as a repeated TemplateItems element directly
        /// under the list, with no wrapper element.
        /// </summary>
        [XmlElement("TemplateItems")]
        public List<TemplateItem> items = new List<TemplateItem>();

        public TemplateList() { }
        public void Add(TemplateItem item)
        {
            items.Add(item);
        }

        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
        public TemplateList SerializeFileRead(string filename)
        {
            // http and https addresses, matched without regard to case, are fetched through
            // XmlDocument and parsed from its text; other values are file paths. Returns a new
            // list and leaves this one unchanged.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer);
            }

            return (TemplateList)Serialize.XmlFileRead(filename, this.GetType());
        }
        public TemplateList SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty list rather than a parse error.
            if (buffer.Length == 0)
                return new TemplateList();
            else 
                return (TemplateList)Serialize.XmlStringRead(buffer, this.GetType());
        }
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }
    }

}
