/*
 * Data carriers for annotation actions and file replies, serialized to XML through XmlSerializer
 * attributes and to JSON with Newtonsoft. AnnotationAction holds one action record.
 * AnnotationSchedulerItem is built from such a record, renaming comments to comment and turning
 * the integer status into a bool, and it can write itself to JSON. GenernalResponse and
 * SystemFileResponse carry a status count and an error message and render JSON, wrapped in a
 * callback call when one is given. SystemFileResponse also derives the file name and extension
 * from its path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using galrarix.Library;
using Newtonsoft.Json;

// ***********************************************************
// ***** REDCAST - ANNOTATION ACTION *************************
// ***********************************************************

namespace galrarix.Types.JSON 
{
	[Serializable]
	[XmlType(Namespace="Schema.Types", TypeName="Json.AnnotationAction")]
	public class AnnotationAction
	{
		public int lineNo;
		/// <summary>
		/// String fields start empty rather than null; the DateTime fields start at
		/// DateTime.MinValue.
		/// </summary>
		public string action = "";
    public DateTime createdDateTimeUtc;
    public DateTime modifiedDateTimeUtc;
    public double clearDays;
    public int status;

		public string code = "";
		public string criteria1 = "";
		public string criteria2 = "";
		public string criteria3 = "";
    public string criteriaX = "";
    public string author = "";
    public string modifiedByUser = "";
    public string comments = "";
    public string viewedByUsers = "";
    /// <summary>
    /// taskList, taskOptions and clearDays have no counterpart in AnnotationSchedulerItem and are
    /// dropped when an item is built from this record.
    /// </summary>
    public string taskList = "";
    public string taskOptions = "";

	} // AnnotationAction 


  	// ***********************************************************
	// ***** REDCAST - ANNOTATION SCHEDULER ITEM ******
	// ***********************************************************

	[Serializable]
	[XmlType(Namespace="Schema.Types", TypeName="Json.AnnotationSchedulerItem")]
  public class AnnotationSchedulerItem 
	{
		/// <summary>
		/// Every serialized field is an XML attribute, so an item is written as one element with no
		/// children.
		/// </summary>
		[XmlAttribute] public int lineNo;
		[XmlAttribute] public string action = "";
		[XmlAttribute] public DateTime createdDateTimeUtc;
		[XmlAttribute] public DateTime modifiedDateTimeUtc;
    [XmlAttribute] public bool status;

    [XmlAttribute] public string code = "";
    [XmlAttribute] public string criteria1 = "";
    [XmlAttribute] public string criteria2 = "";
    [XmlAttribute] public string criteria3 = "";
    [XmlAttribute] public string criteriaX = "";
    [XmlAttribute] public string comment = "";
    [XmlAttribute] public string author = "";
    /// <summary>
    /// userName through userLanguage, and url, are not set by the copying constructor and stay
    /// empty unless assigned later.
    /// </summary>
    [XmlAttribute] public string userName = "";
    [XmlAttribute] public string userDescription = "";
    [XmlAttribute] public string userEmail = "";
    [XmlAttribute] public string groupEmail = "";
    [XmlAttribute] public string userLanguage = "";
    [XmlAttribute] public string modifiedByUser = "";
    [XmlAttribute] public string viewedByUsers = "";
    [XmlAttribute] public string url = "";

    /// <summary>
    /// XmlIgnore keeps dataText and dataJSON out of the XML.
    /// </summary>
    [XmlIgnore] public string dataText = "";
    [XmlIgnore] public string dataJSON = ""; // JSON Conversion of <Report> block

    /// <summary>
    /// Parameterless constructor that XmlSerializer needs to create items when reading.
    /// </summary>
    public AnnotationSchedulerItem()
	  { 
		}

		/// <summary>
		/// Copies the shared fields from an action; a null action throws NullReferenceException on
		/// the first field read.
		/// </summary>
		public AnnotationSchedulerItem(AnnotationAction action)
		{
			this.action	= action.action;
			this.code = action.code;
			this.lineNo	= action.lineNo;
			this.criteria1	= action.criteria1;
			this.criteria2	= action.criteria2;
			this.criteria3	= action.criteria3;
			this.criteriaX = action.criteriaX;
			this.comment	= action.comments;
			this.author	= action.author;
			this.createdDateTimeUtc	= action.createdDateTimeUtc;
			this.modifiedDateTimeUtc = action.modifiedDateTimeUtc;
			this.modifiedByUser	= action.modifiedByUser;
			this.viewedByUsers = action.viewedByUsers;
			// A status of 0 leaves the bool false; any other value, such as 2 or -1, gives true.
			if (action.status != 0) 
			{
				this.status = true;
			} 
		}
      
	  // ********************************************************* 
    // ***** SerializeStringWriteJson **************************
    // *********************************************************
    public string SerializeStringWriteJson(bool indent=false)
    {
			// indent true gives multi-line indented JSON, false gives a single line.
			return JsonConvert.SerializeObject(this, indent ? Formatting.Indented : Formatting.None); 
    }
	} // AnnotationSchedulerItem
}

  #region Version 5.6.909
// ******************************************************************* 
// ***** JSON RESPONSE  ********************************************** 
// *******************************************************************

namespace galrarix.Types.JSON 
{ 
	/// <summary>
	/// JSON reply with a status count, an error message and a status text; it has no parameterless
	/// constructor.
	/// </summary>
	public class GenernalResponse
	{
    public int statusCount;
		public string errorMessage = "";
		public string status = "";

	  /// <summary>
	  /// With this constructor, status keeps its empty-string default.
	  /// </summary>
	  public GenernalResponse(string errorMessage, int statusCount)
    { this.errorMessage = errorMessage;
		  this.statusCount = statusCount;
	  }

	  public GenernalResponse(string errorMessage, int statusCount, string status)
    { 
      this.errorMessage = errorMessage;
		  this.statusCount = statusCount;
			this.status = status;
    }


    // *******************************************************
    // ***** JsonGet *****************************************
    // *******************************************************
    public string JsonGet()
    { return JsonGet("");
    }

    // *******************************************************
    // ***** JsonGet *****************************************
    // *******************************************************
    public string JsonGet(string callback)
    { string json = JsonConvert.SerializeObject(this);
      // A non-empty callback wraps the JSON as a call, so callback f gives f({...}); a null or
      // empty callback, as passed by JsonGet(), returns the bare JSON.
      if (callback != null && callback.Length > 0)
      { json = callback + "(" + json + ")"; }

      return json;
    }
  } // GenernalResponse
  #endregion

	// *******************************************************************
  // ***** REDCAST - SYSTEM FILE *****************************************
  // *******************************************************************
    
	[Serializable]
	[XmlType(Namespace="Schema.Types", TypeName="Json.SystemFile")]
  public class SystemFile
  {
		public DateTime modifiedDateUtc;
		public string action = "";
		public string path = "";
		public string data = "";

    public SystemFile()
    {}
  } 

	#region Version 5.6.909
	public class SystemFileResponse
	{
    public int statusCount;
    public DateTime modifiedDateUtc;
    public long size;
		public string errorMessage = "";
    public string url = "";
    public string path = "";
    public string fileName = "";
    public string fileExtension = "";

    public SystemFileResponse(string errorMessage, int statusCount, string url, string path, long size, DateTime modifiedDateUtc)
    { this.errorMessage = errorMessage;
      this.statusCount = statusCount;
			// A null path becomes empty and leaves fileName and fileExtension empty, so the Path
			// calls never get null.
			if (path == null) 
			{
				this.path = "";
      } else 
			{ this.path = path;
        // For reports/a.csv this gives fileName a.csv and fileExtension .csv with its dot; a path
        // with no extension gives an empty string.
        this.fileName = Path.GetFileName(path);
        this.fileExtension = Path.GetExtension(path);
      }
      this.size = size;
      this.modifiedDateUtc = modifiedDateUtc;
      this.url = url;
    }
    // *******************************************************
    // ***** JsonGet *****************************************
    // *******************************************************
    public string JsonGet()
    { return JsonGet("");
    }

    // *******************************************************
    // ***** JsonGet *****************************************
    // *******************************************************
    public string JsonGet(string callback)
    { string json = JsonConvert.SerializeObject(this);
    	// Same wrapping as in GenernalResponse: a non-empty callback c yields c(json).
    	if (callback != null && callback.Length > 0)
      { json = callback + "(" + json + ")"; }
        
      return json;
    }
  } // SystemFileResponse
  #endregion
}
