using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using galrarix.Library;
using galrarix.Query.Command;

namespace galrarix.FormDesigner
  {
  /// <summary>
  /// Contains an item's submission 
  /// Reference table: mdFormDataForm
  /// </summary>
  [Serializable]      
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FormItemSubmission")]
  public partial class FormItemSubmission
    {
    #region FormItemSubmission

    /// <summary>
    /// Only filled when a submission is read back; a new submission still has zero here.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int row_ID;   //PK, present when reading only
    [System.Xml.Serialization.XmlAttribute]
    public string id;
    [System.Xml.Serialization.XmlAttribute]
    public string status;
    [System.Xml.Serialization.XmlAttribute]
    public string category;

    /// <summary>
    /// DateTime fields that are never set keep DateTime.MinValue, and that value is still written
    /// out as an attribute.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public DateTime reviewedDate;
    [System.Xml.Serialization.XmlAttribute]
    public string reviewedUser;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime approvedDate1;
    [System.Xml.Serialization.XmlAttribute]
    public string approvedUser1;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime approvedDate2;
    [System.Xml.Serialization.XmlAttribute]
    public string approvedUser2;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime approvedDate3;
    [System.Xml.Serialization.XmlAttribute]
    public string approvedUser3;
    [System.Xml.Serialization.XmlAttribute]
    public string comments;
    [System.Xml.Serialization.XmlAttribute]
    public string reference1;
    [System.Xml.Serialization.XmlAttribute]
    public string reference2;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime timeNext;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime timeDue;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime scheduledDate;

    /// <summary>
    /// The default version string is a non-null marker, so a submission without a version can be
    /// told apart from a null one.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string version = "0000.0000.0000";   //looks like escape key, as in version "none" vs. null
    [System.Xml.Serialization.XmlAttribute]
    public DateTime createdDate;
    [System.Xml.Serialization.XmlAttribute]
    public string createdBy;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime lastModified;
    [System.Xml.Serialization.XmlAttribute]
    public string modifiedBy;

    [System.Xml.Serialization.XmlAttribute]
    public int otherInt1;
    [System.Xml.Serialization.XmlAttribute]
    public int otherInt2;
    [System.Xml.Serialization.XmlAttribute]
    public double otherFloat1;
    [System.Xml.Serialization.XmlAttribute]
    public double otherFloat2;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime otherDate1;
    [System.Xml.Serialization.XmlAttribute]
    public DateTime otherDate2;
    [System.Xml.Serialization.XmlAttribute]
    public string otherText1;
    [System.Xml.Serialization.XmlAttribute]
    public string otherText2;

    /// <summary>
    /// This text is carried with the submission for table reports but is not stored in the
    /// database.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string attributes;   //json, viewable in a table report but not stored in DB

    /// <summary>
    /// Deflt constructor
    /// </summary>
    public FormItemSubmission()
        { }
    #endregion
    }


  /// <summary>
  /// Field validation attributes
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FieldItemAttributes")]
  public partial class FieldItemAttributes
    {
    #region FieldItem

    [System.Xml.Serialization.XmlAttribute]
    public string defaultValue = "";

    [System.Xml.Serialization.XmlAttribute]
    public string component = "";  //eTextBox, eDateTime, eDropDownList, eCheckBox, eRadioButton, eMemoBox, eImage, eButton, eDataGrid

    [System.Xml.Serialization.XmlAttribute]
    public string placeholder = "";
    [System.Xml.Serialization.XmlAttribute]
    public bool isUnique = false;
    [System.Xml.Serialization.XmlAttribute]
    public bool isNullable = false;
    [System.Xml.Serialization.XmlAttribute]
    public bool isMandatory = false;
    [System.Xml.Serialization.XmlAttribute]
    public string format = "";
    [System.Xml.Serialization.XmlAttribute]
    public string validation = "";
    [System.Xml.Serialization.XmlAttribute]
    public string errorMessage = "";
    [System.Xml.Serialization.XmlAttribute]
    public int maxLength = 0;

    [System.Xml.Serialization.XmlAttribute]
    public string groupFrame = "";
    [System.Xml.Serialization.XmlAttribute]
    public string groupTab = "";

    [System.Xml.Serialization.XmlAttribute]
    public string calculated = "";            //calculated field formula
    [System.Xml.Serialization.XmlAttribute]
    public string calculatedJavaScript = "";
    [System.Xml.Serialization.XmlAttribute]
    public string jsOnChange = "";
    [System.Xml.Serialization.XmlAttribute]
    public string calculatedColor = "";       //background color (string: "Yellow") could use rgb

    [System.Xml.Serialization.XmlAttribute]
    public string checkIncomplete = "";
    [System.Xml.Serialization.XmlAttribute]
    public string checkFlagged = "";

    [System.Xml.Serialization.XmlAttribute]
    public string collapseDisplay = "";

    [System.Xml.Serialization.XmlAttribute]
    public string conditionVisible = "";  //field-level wizard

    [System.Xml.Serialization.XmlAttribute]
    public string conditionReadonly = "";  //field-level wizard

    /// <summary>
    /// Only meaningful together with a calculated formula.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public bool calculatedWriteback = false;

    /// <summary>
    /// Sets the column order in table display; fields that keep the default 0 have no defined order
    /// among themselves.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int columnPos = 0;             //order in table display

    #endregion
    }


  /// <summary>
  /// Array item type, for array discrete selections (order, code, value, caption)
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FieldItemArray")]
  public partial class FieldItemArray
    {
    #region FieldItemArray

    [System.Xml.Serialization.XmlAttribute]
    public string itemCode = "";       //array code
    [System.Xml.Serialization.XmlAttribute]
    public string itemDescription = "";//original array long description
    [System.Xml.Serialization.XmlAttribute]
    public string itemValue = "";      //array value

    [System.Xml.Serialization.XmlAttribute]
    public string caption = "";
    /// <summary>
    /// One order value covers all the arrays in the form, and it is copied into
    /// DatasetField.arrayOrder.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public int order = 0;              //order of all the arrays in the form
    [System.Xml.Serialization.XmlAttribute]
    public string description = "";

    /// <summary>
    /// JSON version for tabled arrays
    /// </summary>
    public string list = "";
    #endregion
    }
    

  /// <summary>
  /// Field Lookup from reference table
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FieldItemLookup")]
  public partial class FieldItemLookup
    {
    #region FieldItemLookup

    /// <summary>
    /// Mode picks which of valueList, query, method or fieldList the lookup reads.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public string mode = "";     //fieldlist|query|method|valueList
    public string valueList = "";

    public string sqlConvertValue = "";

    public string method = "";     //storedmethod name, with RDS convention short assembly name
    /// <summary>
    /// The list gives the code field first and then the description field.
    /// </summary>
    public string fieldList = "";  //CSV list of corresponding code, description fields in business logic


    //filtering
    /// <summary>
    /// Writeback lookup field value
    /// </summary>
    public bool writebackValidation = false;
    public bool filterByDefault = false;
    public bool filterIsSingle = false;
    public bool wildCardSearch = false;
    /// <summary>
    /// When this is null the lookup has no cross-field references.
    /// </summary>
    public galrarix.Query.Command.Item query;
    /// <summary>
    /// Evaluates filter values for cross field references
    /// </summary>
    /// <returns></returns>
    public bool HasCrossFieldReferences() 
      {
      if (query == null)
        return false;
      // This assumes a query always carries a filter with item lists; only a missing query is
      // handled.
      foreach(FilterItem foundation in query.filter.items)
        {
        foreach (FilterValue item in foundation.items)
            {
            // A filter value holding "{%" refers to another field of the form, so the lookup
            // depends on other field values.
            if (item.value.Contains("{%"))
              return true;
            }                
        }
      return false;
      }
    public string filterDefaultFrom = "";
    public string filterDefaultTo = "";

    #endregion
    }


  /// <summary>
  /// Field order, name/type mapping, and caption properties
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FieldJoinColumnAttr")]
  public partial class FieldItemJoinColumnAttr
    {
    #region FieldItemJoinColumn

    [System.Xml.Serialization.XmlAttribute]
    public string code = "";       //column attr code
    [System.Xml.Serialization.XmlAttribute]
    public string description = "";//column attr description (can be same as the code)
    /// <summary>
    /// Guid.Empty means no field is linked.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public Guid ID = Guid.Empty;   //FK to galrarix.Fields.ID
    [System.Xml.Serialization.XmlAttribute]
    public string dataType = "";   //present for convenience and consistency, not used inside
    [System.Xml.Serialization.XmlAttribute]
    public string sqlTable = "";   //present for convenience and consistency, not used inside

    #endregion
    }


  /// <summary>
  /// Comparison operand column compare
  /// </summary>
  [Serializable]
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FieldJoinColumnItem")]
  public partial class FieldItemJoinColumnItem
    {
    #region FieldItemJoinColumnItem

    /// <summary>
    /// Both sides start as empty attribute objects, so code that reads source or target never gets
    /// null from a new item.
    /// </summary>
    public FieldItemJoinColumnAttr source = new FieldItemJoinColumnAttr();//form table
    public FieldItemJoinColumnAttr target = new FieldItemJoinColumnAttr();//some other |reference| table

    [System.Xml.Serialization.XmlAttribute]
    public string op = "";         //Equal|...

    #endregion
    }


  /// <summary>
  /// Defines the relationship between a form and a single outside joinn table
  /// </summary>
  [Serializable]  
  [System.Xml.Serialization.XmlType(Namespace = "FormDesigner", TypeName = "FieldJoin")]
  public partial class FieldItemJoin
    {
    #region FieldItemJoin

    //Table and column should be unique set across all the collection joins for a single form field

    [System.Xml.Serialization.XmlAttribute]
    public string tableCode = "";
    [System.Xml.Serialization.XmlAttribute]
    public string tableDescription = "";  //not used
    /// <summary>
    /// Guid.Empty means no table is linked, and IsValid then returns false.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute]
    public Guid tableID = Guid.Empty;     //FK to galrarix.ObjectsID

    [System.Xml.Serialization.XmlAttribute]
    public bool writebackValidation = false;
    [System.Xml.Serialization.XmlAttribute]
    public string sqlJoinType = "";  //inner, left, right, full
    [System.Xml.Serialization.XmlAttribute]
    public bool driveLookup = false;
    /// <summary>
    /// Each entry pairs a column of the form table with a column of the joined table through its op
    /// value.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ColumnsItems")]
    public List<FieldItemJoinColumnItem> columns = new List<FieldItemJoinColumnItem>();

    /// <summary>
    /// Checks the table and column are defined
    /// </summary>
    /// <returns></returns>
    public bool IsValid()
            {
            // A join needs a table code, a non-empty table id and at least one column pair; the
            // description is not checked.
            if (tableCode.Length == 0 || tableID.Equals(Guid.Empty) || columns.Count == 0)
                return false;
            return true;
            }
    
    #endregion
    }
  }
