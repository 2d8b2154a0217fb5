using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.FormDesigner
  {
  /// <summary>
  /// A binary field type
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "DatasetFieldBinary")]
  public partial class DatasetFieldBinary
    {
    #region DatasetFieldBinary

    [System.Xml.Serialization.XmlAttribute]
    public long size = 0;
    [System.Xml.Serialization.XmlAttribute]
    public string value = null;

    [System.Xml.Serialization.XmlAttribute]
    public string meta = "";   //filename
    [System.Xml.Serialization.XmlAttribute]
    public string type = "";   //content type

    /// <summary>
    /// Default constructor
    /// </summary>
    public DatasetFieldBinary()
        {
        }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="meta"></param>
    /// <param name="type"></param>
    /// <param name="size"></param>
    /// <param name="value"></param>
    public DatasetFieldBinary(string meta, string type, int size, string value)
        {
        this.meta = meta;
        this.type = type;
        // The int size widens to the long field without loss.
        this.size = size;
        this.value = value;
        }

    #endregion
    }


  /// <summary>
  /// A data field value submission
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "DatasetSubmission")]
  public partial class DatasetSubmission
    {
    #region DatasetSubmission

    public FormItemSubmission sub;
    /// <summary>
    /// Values are kept in the order they are added, so they should follow the column order of the
    /// dataset fields; a binary value sits in its slot as a DatasetFieldBinary.
    /// </summary>
    public List<object> values = new List<object>();

    /// <summary>
    /// Default constructor
    /// </summary>
    public DatasetSubmission()
        { }

    /// <summary>
    /// Constructor
    /// </summary>
    public DatasetSubmission(FormItemSubmission sub)
        {
        this.sub = sub;
        }


    /// <summary>
    /// Adds a static value to the dataset
    /// </summary>
    /// <param name="value"></param>
    public void Add(object value)
        {
        values.Add(value);
        }
    /// <summary>
    /// Adds a static binary value to the dataset
    /// </summary>
    /// <param name="bin"></param>
    public void AddBinary(DatasetFieldBinary bin)
        {
        values.Add(bin);
        }

    #endregion
    }


  /// <summary>
  /// Describes a single data field
  /// </summary>
  [Serializable]
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "DatasetField")]
  public partial class DatasetField
    {
    #region DatasetField

    [System.Xml.Serialization.XmlAttribute]
    public int index = 0;      //position in dataset
    [System.Xml.Serialization.XmlAttribute]
    public int row_ID;

    [System.Xml.Serialization.XmlAttribute]
    public string id = "";
    [System.Xml.Serialization.XmlAttribute]
    public string parentId = "";

    [System.Xml.Serialization.XmlAttribute]
    public string dataType = "";
    [System.Xml.Serialization.XmlAttribute]
    public string dataTypeTable = "";
    [System.Xml.Serialization.XmlAttribute]
    public bool isDate = false;
    [System.Xml.Serialization.XmlAttribute]
    public bool isNumber = false;
    [System.Xml.Serialization.XmlAttribute]
    public bool isBinary = false;   // is this a binary field handle

    [System.Xml.Serialization.XmlAttribute]
    public bool isArray = false;
    [System.Xml.Serialization.XmlAttribute]
    public string arrayCode = "";
    [System.Xml.Serialization.XmlAttribute]
    public string arrayValue = "";
    [System.Xml.Serialization.XmlAttribute]
    public int arrayOrder = 0;

    /// <summary>
    /// Default constructor
    /// </summary>
    public DatasetField()
        { }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="index"></param>
    /// <param name="field"></param>
    public DatasetField(int index, FieldItem field)
        {
        this.index = index;
        row_ID = field.row_ID;
        id = field.id;
        parentId = field.parentId;
        dataType = field.dataType;

        // The table name taken here decides the number, binary and date flags below, and at most
        // one of the three is ever set.
        dataTypeTable = field.DataTypeTableGet();

        if (dataTypeTable.Equals("mdFormDataInteger") || dataTypeTable.Equals("mdFormDataNumber") || dataTypeTable.Equals("mdFormDataCurrency"))
            isNumber = true;
        else
        if (dataTypeTable.Equals("mdFormDataBinary"))
            isBinary = true;
        else
        if (dataTypeTable.Equals("mdFormDataDate") || dataTypeTable.Equals("mdFormDataTime"))
            isDate = true;

        // A field counts as an array column only when it has an array with a non-empty item code;
        // an array with an empty code leaves isArray false.
        if (field.array != null && field.array.itemCode.Length > 0)
            {
            isArray = true;
            arrayCode = field.array.itemCode;
            arrayValue = field.array.itemValue;
            arrayOrder = field.array.order;
            }
        }

    #endregion
    }


  /// <summary>
  /// Represents a flat dataset used to pass data into and out of the virtual database engine interchangeably
  /// </summary>
  [Serializable]
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "Dataset")]
  public partial class Dataset
    {
    #region Dataset

    /// <summary>
    /// dataset columns
    /// </summary>
    [System.Xml.Serialization.XmlElement("fields")]
    public List<DatasetField> fields = new List<DatasetField>();

    /// <summary>
    /// dataset rows (submissions)
    /// </summary>
    [System.Xml.Serialization.XmlElement("sub")]
    public List<DatasetSubmission> submissions = new List<DatasetSubmission>();


    /// <summary>
    /// Default constructor
    /// </summary>
    public Dataset()
        { }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="formItem"></param>
    public Dataset(FormItem formItem)
        {
        // Column positions count only the fields kept, so a skipped disabled, array, calculated or
        // join field leaves no gap: with five fields where the second is disabled, the other four
        // get index 0 to 3.
        int col = 0;
        foreach (FieldItem field in formItem.fields)
            {
            //not array columns
            if (!field.enabled || field.ArrayActive() || field.IsCalculated() || field.IsJoin())
                continue;
            fields.Add(new DatasetField(col, field));
            col++;
            }
        }

    /// <summary>
    /// Adds a column
    /// </summary>
    /// <param name="xitem"></param>
    public void Add(DatasetField xitem)
        {
        this.fields.Add(xitem);
        }

    /// <summary>
    /// Finds a data field (column) by its id
    /// </summary>
    /// <param name="id"></param>
    /// <param name="xItem"></param>
    /// <returns></returns>
    public bool Find(string id, out DatasetField xItem)
        {
        xItem = null;
        for (int c = 0; c < fields.Count; c++)
            {
            // Ids are compared without case, and the first match wins, so duplicate ids that
            // differ only in case hide every later column.
            if (fields[c].id.Equals(id, StringComparison.OrdinalIgnoreCase))
                {
                xItem = fields[c];
                return true;
                }
            }
        return false;
        }


    /// <summary>
    /// Reads a file into this object
    /// </summary>
    /// <param name="filename"></param>
    public Dataset SerializeFileRead(string filename)
        {
        if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
            //if it's a URL, download it first
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, loading the document does not fetch external entities or DTDs
            // named inside it.
            doc.XmlResolver = null;
            doc.Load(filename);

            // The downloaded document is turned back into text so it goes through the same string
            // reader as other XML input.
            string buf = doc.InnerXml;
            // This returns a new Dataset and does not fill the current instance; callers must use
            // the return value.
            return this.SerializeStringRead(buf);
            }

        return (Dataset)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
        }

    /// <summary>
    /// Reads an xml buffer into this object
    /// </summary>
    /// <param name="buffer"></param>
    public Dataset SerializeStringRead(string buffer)
        {
        // An empty buffer gives an empty Dataset instead of an XML parse error; a null buffer
        // throws here.
        if (buffer.Length == 0)
            return new Dataset();
        return (Dataset)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }


    /// <summary>
    /// Writes an object into a file
    /// </summary>
    /// <param name="filename"></param>
    public void SerializeFileWrite(string filename)
        {
        galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }
    /// <summary>
    /// Writes an object into an xml buffer
    /// </summary>
    /// <returns></returns>
    public string SerializeStringWrite()
        {
        return galrarix.Library.Serialize.XmlStringWrite(this);
        }

    /// <summary>
    /// Writes this object to a json buffer
    /// </summary>
    /// <returns></returns>
    public string SerializeStringWriteJson()
        {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

    /// <summary>
    /// Writes this object to a zipped json buffer
    /// </summary>
    /// <returns></returns>
    public string SerializeStringWriteJsonZip()
        {
        return galrarix.Library.Zip.NetZipToBase64(Newtonsoft.Json.JsonConvert.SerializeObject(this));
        }

    public Dataset SerializeStringReadJsonZip(string zippedDataBuf)
        {
        // Both null and empty input give an empty Dataset, unlike the XML string reader, which
        // accepts only empty.
        if (zippedDataBuf == null || zippedDataBuf.Length == 0)
            return new Dataset();
        string unzippedDataBuf = galrarix.Library.Zip.NetUnZipFromBase64(zippedDataBuf);
        // The unzipped text is expected to be the JSON written by SerializeStringWriteJsonZip, so
        // both sides must agree on the encoding.
        return (Dataset)Newtonsoft.Json.JsonConvert.DeserializeObject(unzippedDataBuf, this.GetType());
        }

    #endregion
    }
  }
