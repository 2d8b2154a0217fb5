/*
 * Defines a form definition that is stored as XML: FormItem gathers attribute, schedule, workflow,
 * report, security and field settings, each in its own class under the FormDesigner XML namespace.
 * Several of these classes flatten their flags into bracketed tag strings or URL query text.
 * FormItem also rewrites calculated-field expressions. It replaces bracketed field references by
 * id, code or caption with table-alias column references, and the SQL variant also builds one LEFT
 * OUTER JOIN for each referenced field. Saving, loading and deep copies go through the Serialize
 * library, and http or https names are first loaded through XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Query;

namespace galrarix.FormDesigner
{
	//========================================================================================
	// === FormItemWorkflow ===
	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemWorkflow")]
	public class FormItemWorkflow
	{
		/// <summary>
		/// Holds a form's workflow settings: approval stages, the task lists for each stage, stage
		/// labels and which submission columns are shown. DisplayTasks searches approvalOptions for
		/// the substrings REV, AP1, AP2 and AP3, so any text containing one of them enables that
		/// stage there.
		/// </summary>
		[XmlAttribute]
		public string approvalOptions="";
		[XmlAttribute]
		public bool enable=true;
		[XmlAttribute]
		public bool allowSubmit=true;
		[XmlAttribute]
		public bool submitPreventFutureDates;
		[XmlAttribute]
		public bool allowIncomplete=true;
		[XmlAttribute]
		public bool allowAdjustments=true;
		[XmlAttribute]
		public string tasksSubmit="";
		[XmlAttribute]
		public string tasksDelete="";
		[XmlAttribute]
		public string tasksReview="";
		[XmlAttribute]
		public string tasksApproval1="";
		[XmlAttribute]
		public string tasksApproval2="";
		[XmlAttribute]
		public string tasksApproval3="";

		/// <summary>
		/// Each label pairs with a Show flag below. DisplaySettings writes a label tag only for
		/// non-empty text and a Show tag only when the flag is set, independently of each other.
		/// </summary>
		[XmlAttribute]
		public string labelReview="";
		[XmlAttribute]
		public string labelApproval1="";
		[XmlAttribute]
		public string labelApproval2="";
		[XmlAttribute]
		public string labelApproval3="";

		[XmlAttribute]
		public bool labelReviewShow;
		[XmlAttribute]
		public bool labelApproval1Show;
		[XmlAttribute]
		public bool labelApproval2Show;
		[XmlAttribute]
		public bool labelApproval3Show;

		/// <summary>
		/// These default to true, and DisplaySettings records only the hidden ones, as Hide tags.
		/// </summary>
		[XmlAttribute]
		public bool showColor=true;
		[XmlAttribute]
		public bool showComments=true;
		[XmlAttribute]
		public bool showStatus=true;
		[XmlAttribute]
		public bool showRef1=true;
		[XmlAttribute]
		public bool showRef2=true;

		/// <summary>
		/// range, pending and finalise have no XmlAttribute, so they serialize as child elements;
		/// DisplaySettings reads range.slotsFrom and range.slotsTo.
		/// </summary>
		public FormItemWorkflowRange range=new FormItemWorkflowRange();
		/// <summary>
		/// pending and finalise are built from different fixed constructor arguments, so a new
		/// workflow starts with distinct values for the two.
		/// </summary>
		public FormItemPending pending=new FormItemPending(-1,0,1,7,0);
		public FormItemPending finalise=new FormItemPending(1,3,5,10,60);

		#region METHODS

		/// <summary>
		/// Lists task names by stage. Submit is always considered, while Review and Approve1 to
		/// Approve3 appear only if approvalOptions contains their token and their task text is
		/// non-empty.
		/// </summary>
		public string DisplayTasks()
		{
			string result="";

			if(tasksSubmit.Length>0) result+="Submit:["+tasksSubmit+"]";
			if(approvalOptions.Contains("REV") && tasksReview.Length>0) result+=" Review:["+tasksReview+"]";
			if(approvalOptions.Contains("AP1") && tasksApproval1.Length>0) result+=" Approve1:["+tasksApproval1+"]";
			if(approvalOptions.Contains("AP2") && tasksApproval2.Length>0) result+=" Approve2:["+tasksApproval2+"]";
			if(approvalOptions.Contains("AP3") && tasksApproval3.Length>0) result+=" Approve3:["+tasksApproval3+"]";

			// Trim removes the leading space left when no Submit part was written. With
			// tasksSubmit empty, approvalOptions "REV AP1", tasksReview "T1" and tasksApproval1
			// "T2", the result is "Review:[T1] Approve1:[T2]".
			return result.Trim();
		}

		/// <summary>
		/// Flattens the workflow flags into a run of bracketed tags. dateLabels is
		/// newline-separated text from the caller, and both range bounds are always written, even
		/// when zero.
		/// </summary>
		public string DisplaySettings(string dateLabels)
		{
			string result="";

			if(allowSubmit) result+="[AllowSubmit]";
			if(submitPreventFutureDates) result+="[SubmitPreventFuture]";
			if(allowIncomplete) result+="[AllowIncomplete]";
			if(allowAdjustments) result+="[AllowAdjustments]";

			result+="[RangeFrom:"+range.slotsFrom.ToString()+"]";
			result+="[RangeTo:"+range.slotsTo.ToString()+"]";

			if(!showColor) result+="[HideColor]";
			if(!showComments) result+="[HideComment]";
			if(!showStatus) result+="[HideStatus]";
			if(!showRef1) result+="[HideRef1]";
			if(!showRef2) result+="[HideRef2]";

			if(labelReview.Length>0) result+="[LabelRev:"+labelReview+":]";
			if(labelReviewShow) result+="[LabelRevShow]";
			if(labelApproval1.Length>0) result+="[LabelAp1:"+labelApproval1+":]";
			if(labelApproval1Show) result+="[LabelAp1Show]";
			if(labelApproval2.Length>0) result+="[LabelAp2:"+labelApproval2+":]";
			if(labelApproval2Show) result+="[LabelAp2Show]";
			if(labelApproval3.Length>0) result+="[LabelAp3:"+labelApproval3+":]";
			if(labelApproval3Show) result+="[LabelAp3Show]";
			if(dateLabels.Length>0)
			{
				// Every newline becomes a tag boundary, so "Start\n\nEnd" turns into
				// "[DL:Start:][DL::][DL:End:]". The next line drops the empty "[DL::]" tags left
				// by blank lines, giving "[DL:Start:][DL:End:]". A "\r" before a newline stays
				// inside the label.
				string list="[DL:"+dateLabels.Replace("\n",":][DL:")+":]";
				result+=list.Replace("[DL::]","");
			}

			return result;
		}
		#endregion
	}


	//========================================================================================
	// === FormItemSchedule ===
	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemSchedule")]
	public class FormItemSchedule
	{
		/// <summary>
		/// Holds a form's submission schedule: mode selects how Display renders it, and settings
		/// carries the schedule text.
		/// </summary>
		[XmlAttribute]
		public string mode="";
		[XmlAttribute]
		public string customList="";
		[XmlAttribute]
		public string settings="";
		[XmlAttribute]
		public int limitRecordsPerDay;
		[XmlAttribute]
		public bool limitOneOnly;
		/// <summary>
		/// expiresOn and startsOn stay at DateTime.MinValue, which is year 1, until set.
		/// </summary>
		[XmlAttribute]
		public DateTime expiresOn;
		[XmlAttribute]
		public DateTime startsOn;
		[XmlAttribute]
		public string dateLabels="";

		[XmlAttribute]
		public DateTime timeNext;		//next time we should submit
		[XmlAttribute]
		public DateTime calTimeNext;	//next time we should submit
		[XmlAttribute]
		public DateTime calTimePrevious;//prev time scheduled to have been submitted
		[XmlAttribute]
		public DateTime calTimeSubmitLast;	//actual time the last submit happened

		#region METHODS

		/// <summary>
		/// Builds the text to store by appending optional tags to settings without changing the
		/// field itself. startsOn is written only when its year is after 1901, so an unset date is
		/// skipped. Example: settings "X", limitRecordsPerDay 3, limitOneOnly true and startsOn
		/// unset give "X[#2:3][#3:]".
		/// </summary>
		public string SettingsSave()
		{
			string result=settings;

			if(startsOn.Year>1901) result+="[#1:"+Strings.FormatObject(startsOn)+"]";
			if(limitRecordsPerDay>0) result+="[#2:"+limitRecordsPerDay.ToString()+"]";
			if(limitOneOnly) result+="[#3:]";

			return result;
		}

		/// <summary>
		/// The mode prefix is matched ignoring case. Any other mode is returned as is, so an empty
		/// mode yields an empty string.
		/// </summary>
		public string Display()
		{
			if(mode.StartsWith("SCHEDULE",StringComparison.OrdinalIgnoreCase)) return "SCHEDULE: "+settings;
			if(mode.StartsWith("CUSTOM",StringComparison.OrdinalIgnoreCase)) return settings;
			return mode;
		}
		#endregion
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemSecurityRestrictItem")]
	//========================================================================================
	public class SecurityRestrictItem
	{
		/// <summary>
		/// Tells whether ID names a user or a group.
		/// </summary>
		public enum Category
		{
			User,
			Group,
		};

		[XmlAttribute]
		public Guid ID;
		[XmlAttribute]
		public Category category;

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to rebuild this type.
		/// </summary>
		public SecurityRestrictItem()
		{
			//do nothing
		}

		//START: SecurityRestrictItem -----------------------------------------------------
		public SecurityRestrictItem(Category category,Guid ID)
		{
			this.category=category;
			this.ID=ID;
		}
		//END: SecurityRestrictItem -------------------------------------------------------
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemSecurityGroupItem")]
	//========================================================================================
	public class SecurityGroupItem
	{
		/// <summary>
		/// Holds a restriction list of users and groups plus their display text. The display lists
		/// are stored separately from the restrict entries and are not derived from them here.
		/// </summary>
		[XmlAttribute]
		public string userDisplayList="";
		[XmlAttribute]
		public string groupDisplayList="";

		/// <summary>
		/// XmlElement with no wrapper writes each entry as its own Restrict element directly inside
		/// the parent.
		/// </summary>
		[XmlElement("Restrict")]
		public List<SecurityRestrictItem> restrict=new List<SecurityRestrictItem>();
		[XmlAttribute]
		public bool adminExclude=false;

		#region METHODS

		//START: DisplayList --------------------------------------------------------------
		public string DisplayList(bool crlf)
		{
			// With crlf set, each ";" becomes a line break, so "A; B" becomes "A\r\n B" with the
			// space kept at the start of the second line.
			string list=DisplayList();
			if(crlf && list.Length>0) return list.Replace(";","\r\n");
			return list;
		}

		//START: DisplayList --------------------------------------------------------------
		public string DisplayList()
		{
			// The second test holds whenever the group list is empty, since a length is never
			// negative. So the third test only sees an empty user list with a non-empty group
			// list.
			if(userDisplayList.Length==0 && groupDisplayList.Length==0) return "";
			if(userDisplayList.Length>=0 && groupDisplayList.Length==0) return userDisplayList;
			if(userDisplayList.Length==0 && groupDisplayList.Length>0) return groupDisplayList;
			// When both lists are present they are joined by "; ", after Strings.ReplaceFirst is
			// applied to the group list with the pattern "*; ".
			return userDisplayList+"; "+Strings.ReplaceFirst(groupDisplayList,"*; ","");
		}

		//START: SerializeFileRead -------------------------------------------------------
		//can load from disk or web http address
		public SecurityGroupItem SerializeFileRead(string filename)
		{
			//CHECKS
			if(filename.ToLower().StartsWith("http://") ||
				filename.ToLower().StartsWith("https://"))
			{
				// Web addresses are fetched through XmlDocument.Load and the resulting XML text is
				// deserialized; any other name goes to Serialize.XmlFileRead. Either way a new
				// object is returned and this instance stays unchanged.
				System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
				doc.Load(filename);
				string buffer=doc.InnerXml;
				return SerializeStringRead(buffer);
			}
			return (SecurityGroupItem)Serialize.XmlFileRead(filename,GetType());
		}

		//START: SerializeFileWrite ------------------------------------------------------
		//writes serializations to a XML file
		public void SerializeFileWrite(string filename)
		{
			Serialize.XmlFileWrite(filename,this);
		}

		//START: SerializationStringRead -------------------------------------------------
		//Reads from an XML serialized string and returns the object
		public SecurityGroupItem SerializeStringRead(string buffer)
		{
			// An empty buffer yields a fresh default instance without calling the deserializer.
			if(buffer.Length==0) return new SecurityGroupItem();
			return (SecurityGroupItem)Serialize.XmlStringRead(buffer,GetType());
		}

		//START: SerializeStringWrite ----------------------------------------------------
		//Returns XML serialization as a string.
		public string SerializeStringWrite()
		{
			return Serialize.XmlStringWrite(this);
		}

		//START: Clone --------------------------------------------------------------------
		public SecurityGroupItem Clone()
		{
			// Makes a deep copy by writing this object to XML and reading it back, so only
			// serialized members carry over.
			string buf=SerializeStringWrite();
			return SerializeStringRead(buf);
		}
		#endregion
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemReportDrill")]
	//========================================================================================
	public class FormItemReportDrill
	{
		/// <summary>
		/// Both fields lack XmlAttribute and serialize as child elements.
		/// </summary>
		public string title="";
		public string url="";

		#region METHODS

		public bool Active()
		{
			// A drill link counts only when both title and url have non-whitespace text.
			return (title.Trim().Length>0 && url.Trim().Length>0);
		}

		public string SettingsGet(int index)
		{
			if(!Active()) return "";
			// The index goes into both tag names. For index 2 with title "Sales" and url "u", the
			// result is "<DrillTitle2:[Sales]/><DrillUrl2:[u]/>". Values are inserted as given.
			return "<DrillTitle"+index.ToString()+":["+title+"]/><DrillUrl"+index.ToString()+":["+url+"]/>";
		}
		#endregion
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemReport")]
	//========================================================================================
	public class FormItemReport
	{
		public FormItemReportDrill drill1=new FormItemReportDrill();
		public FormItemReportDrill drill2=new FormItemReportDrill();
		public FormItemReportDrill drill3=new FormItemReportDrill();

		#region METHODS

		public string SettingsGet()
		{
			string result="";
			// Drills are emitted in the fixed order 1, 2, 3, each with its own index. Skipping an
			// inactive drill leaves a gap in the numbering rather than renumbering the later ones.
			if(drill1.Active()) result+=drill1.SettingsGet(1);
			if(drill2.Active()) result+=drill2.SettingsGet(2);
			if(drill3.Active()) result+=drill3.SettingsGet(3);
			return result;
		}
		#endregion
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemSecurity")]
	//========================================================================================
	public class FormItemSecurity
	{
		/// <summary>
		/// Holds edit, delete and public-access flags, read-only rules, and one restriction group
		/// for each workflow stage, from submit through the three approval levels.
		/// </summary>
		[XmlAttribute]
		public string ownerLocked="";
		[XmlAttribute]
		public bool allowEdit=true;
		[XmlAttribute]
		public bool allowDelete=true;
		[XmlAttribute]
		public bool allowPublic=false;
		[XmlAttribute]
		public string recReadOnlyCond="";
		[XmlAttribute]
		public bool recReadOnly;
		[XmlAttribute]
		public DateTime createdDate;

		public SecurityGroupItem restrictSubmit=new SecurityGroupItem();
		public SecurityGroupItem restrictReview=new SecurityGroupItem();
		public SecurityGroupItem restrictApprove1=new SecurityGroupItem();
		public SecurityGroupItem restrictApprove2=new SecurityGroupItem();
		public SecurityGroupItem restrictApprove3=new SecurityGroupItem();

		#region METHODS

		/// <summary>
		/// Only the three allow flags appear here; the restriction groups and read-only settings
		/// are left out.
		/// </summary>
		public string DisplaySettings()
		{
			string result="";

			if(allowEdit) result+="[AllowEdit]";
			if(allowDelete) result+="[AllowDelete]";
			if(allowPublic) result+="[AllowPublic]";

			return result;
		}
		#endregion
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormImageItem")]
	//========================================================================================
	public class FormImageItem
	{
		//private field for the property
		private System.Drawing.Image _image=null;
		
		/// <summary>
		/// XmlIgnore keeps the Image object out of the XML. It is saved through imageByteArray
		/// instead, which uses the same backing field.
		/// </summary>
		[XmlIgnore]
		public System.Drawing.Image image
		{
			get
			{
				return _image;
			}
			set
			{
				_image=value;
			}
		}
		
		[XmlElement("splashScreen")]
		public byte[] imageByteArray
		{
			get
			{
				byte[] array;
				if(_image!=null)
				{
					try
					{
						// TypeDescriptor returns the converter for the image type, which encodes
						// the image to bytes. Any failure there yields null, so the image is left
						// out of the XML and serialization carries on.
						array=(byte[])System.ComponentModel.TypeDescriptor.GetConverter(
							_image.GetType()).ConvertTo(_image,typeof(byte[]));
					}
					catch
					{
						array=null;
					}
				}
				else return null;
				return array;
			}
			set
			{
				// On deserialization the bytes are decoded into a new Bitmap, and a null value
				// clears the image. A GDI+ Bitmap built from a stream keeps reading that stream,
				// so the stream must stay open as long as the bitmap lives.
				if(value!=null)
				{
					byte[] imageArray=value;
					System.IO.MemoryStream mstream=new System.IO.MemoryStream(imageArray);
					_image=new System.Drawing.Bitmap(mstream);
				}
				else _image=null;
			}
		}

		public string path="";
		public string name="";

		#region METHODS

		/// <summary>
		/// Resets image, path and name to their empty state.
		/// </summary>
		public void Clear()
		{
			_image=null;
			path="";
			name="";
		}
		#endregion
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormBranding")]
	//========================================================================================
	public class FormBranding
	{
		/// <summary>
		/// Two branding images, each serialized with its own bytes, path and name.
		/// </summary>
		public FormImageItem image1=new FormImageItem();
		public FormImageItem image2=new FormImageItem();
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemAttributes")]
	//========================================================================================
	public class FormItemAttributes
	{
		/// <summary>
		/// Layout and behaviour options that FormItem.UrlParamsGet turns into URL query parameters.
		/// </summary>
		[XmlAttribute]
		public string styleAlignment="";
		[XmlAttribute]
		public string styleTheme="";
		[XmlAttribute]
		public string styleMandatory="";
		[XmlAttribute]
		public string submitCaption="";
		[XmlAttribute]
		public string submitMessage="";
		[XmlAttribute]
		public string urlParameters="";
		[XmlAttribute]
		public string urlRedirect="";
		[XmlAttribute]
		public string urlLink="";
		[XmlAttribute]
		public string urlLinkCaption="";

		[XmlAttribute]
		public string header="";
		[XmlAttribute]
		public string footer="";
		[XmlAttribute]
		public string inheritPublisher="";
		[XmlAttribute]
		public bool titleShow=true;
		[XmlAttribute]
		public string titleAlignment="";
		/// <summary>
		/// UrlParamsGet treats font sizes below 5 and formHeight below 20 as unset.
		/// </summary>
		[XmlAttribute]
		public double titleFontSize;
		[XmlAttribute]
		public double descriptionFontSize;
		[XmlAttribute]
		public bool descriptionShow=true;
		/// <summary>
		/// The recognised bordersShow values are 1, -1, 2 and -2; anything else, including 0, adds
		/// no border parameter.
		/// </summary>
		[XmlAttribute]
		public int bordersShow;
		[XmlAttribute]
		public string jsLibrary="";
		[XmlAttribute]
		public string jsSetup="";
		[XmlAttribute]
		public string jsValidate="";
		[XmlAttribute]
		public string jsSubmitComplete="";
		[XmlAttribute]
		public double fontSizeDefault;
		[XmlAttribute]
		public int formHeight;

		public FormBranding branding=new FormBranding();
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemData")]
	//========================================================================================
	public class FormItemData
	{
		//WARNING: This is a copy of the dataset from a submission event.
		[XmlAttribute]
		public DateTime dateTakenUtc;
		/// <summary>
		/// recordCount and data come from the same Dataset in the constructor, so the count matches
		/// what the serialized data held at that moment.
		/// </summary>
		[XmlAttribute]
		public int recordCount;
		public string data;

		#region CONSTRUCTORS

		/// <summary>
		/// XmlSerializer calls this constructor too, so dateTakenUtc is first set to now and then
		/// replaced by the stored attribute when one is present.
		/// </summary>
		public FormItemData()
		{
			dateTakenUtc=DateTime.UtcNow;
		}

		public FormItemData(Dataset dataset)
		{
			dateTakenUtc=DateTime.UtcNow;
			recordCount=dataset.submissions.Count;
			// data holds the dataset as the text returned by SerializeStringWriteJsonZip, not as
			// XML.
			data=dataset.SerializeStringWriteJsonZip();
		}
		#endregion
	}

		
	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormReportPack")]
	//========================================================================================
	public class FormItemReportPack
	{
		/// <summary>
		/// The four payloads default to null, and each has a matching path string.
		/// </summary>
		public Query.Publish.List publisher;
		public Schema.Dash.PageList dashPage;
		public Query.ReportRows.List reportingRows;
		public Types.Scheduler.List scheduler;

		public string publisherPath="";
		public string dashPagePath="";
		public string reportingRowsPath="";
		public string schedulerPath="";
	}


	//========================================================================================
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItem")]
	//========================================================================================
	public class FormItem:IComparable<FormItem>
	{
		/// <summary>
		/// row_ID and idOriginal are XmlIgnore, so they are not saved and come back as -1 and ""
		/// after any XML round-trip, including Clone. CalculatedFieldResolve writes row_ID into the
		/// join conditions it builds.
		/// </summary>
		[XmlIgnore]
		public int row_ID=-1;
		[XmlIgnore]
		public string idOriginal="";

		[XmlAttribute]
		public bool navigateButtonsShow;
		/// <summary>
		/// id is the short code from IdUniqueSeed. It also feeds the table code, the
		/// calculated-field aliases and the sort key.
		/// </summary>
		[XmlAttribute]
		public string id="";
		[XmlAttribute]
		public string code="";
		[XmlAttribute]
		public string title="";
		[XmlAttribute]
		public string description="";
		[XmlAttribute]
		public bool enabled=true;
		[XmlAttribute]
		public string group="";
		[XmlAttribute]
		public string category="";
		[XmlAttribute]
		public string reference1="";
		[XmlAttribute]
		public string reference2="";
		[XmlAttribute]
		public string author="";
		[XmlAttribute]
		public string email="";
		/// <summary>
		/// Members without XmlAttribute, such as comments, modifiedBy, createdDate, version and
		/// history, serialize as child elements.
		/// </summary>
		public string comments="";
		/// <summary>
		/// dependencyOrder is the first part of the sort key in CompareTo.
		/// </summary>
		[XmlAttribute]
		public int dependencyOrder;
		public string modifiedBy="";
		public DateTime createdDate=DateTime.UtcNow;
		public galrarix.Schema.Version version=new galrarix.Schema.Version();
		public string history="";

		/// <summary>
		/// data and reportPack default to null and are written only when assigned.
		/// </summary>
		public FormItemData data;
		public FormItemReportPack reportPack;

		public FormItemAttributes attr=new FormItemAttributes();
		public FormItemSchedule schedule=new FormItemSchedule();
		public FormItemWorkflow workflow=new FormItemWorkflow();
		public FormItemReport report=new FormItemReport();
		public FormItemSecurity security=new FormItemSecurity();

		/// <summary>
		/// Each field is written as a FieldItems element directly under the form, with no wrapping
		/// list element.
		/// </summary>
		[XmlElement("FieldItems")]
		public List<FieldItem> fields=new List<FieldItem>();

		#region CONSTRUCTORS

		//START: FormItem ----------------------------------------------------------------
		public FormItem()
		{
			// XmlSerializer also runs this constructor, so a fresh id is generated and then
			// overwritten by the stored id attribute during deserialization.
			IdUniqueSeed();
		}

		//START: FormItem ----------------------------------------------------------------
		public FormItem(string description, string user, string comments)
		{
			this.description=description;
			this.modifiedBy=user;
			this.author=user;
			this.comments=comments;
			createdDate=DateTime.UtcNow;
			IdUniqueSeed();
		}
		#endregion

		#region METHODS

		//START: DatamodelTableCodeGet ---------------------------------------------------
		public string DatamodelTableCodeGet()
		{
			// Example: id "A1B2C3" gives "FMA1B2C3".
			return "FM"+id;
		}

		//START: FindId-------------------------------------------------------------------
		public FieldItem FindId(string id)
		{
			foreach(FieldItem item in fields)
			{
				// The comparison ignores case, and the first match in list order wins; null means
				// no field has that id.
				if(item.id.Equals(id,StringComparison.OrdinalIgnoreCase)) return item;
			}
			return null;
		}

		//START: FindDatamodelCode--------------------------------------------------------
		public FieldItem FindDatamodelCode(string datamodelFieldCode)
		{
			// Matches each field's DatamodelFieldCode(true) ignoring case and returns the first
			// hit, or null.
			foreach(FieldItem item in fields)
			{
				//Example: [F002-200]
				if(item.DatamodelFieldCode(true).Equals(datamodelFieldCode,StringComparison.OrdinalIgnoreCase)) return item;
			}
			return null;
		}

		//START ---------------------------------------------------------------------------
		public string UrlParamsGet()
		{
			// Builds query-string text in which every parameter starts with "&". The base address
			// and "?" are not added here.
			string result="";

			// Only non-empty text attributes are added, and they pass through Data.UrlEncode. The
			// one exception is titleAlignment, which is only lowercased.
			if(attr.styleTheme.Length>0) result+="&style="+Data.UrlEncode(attr.styleTheme);

			if(attr.styleAlignment.Length>0)
			{
				if(attr.styleAlignment.Equals("STACKED",StringComparison.OrdinalIgnoreCase)) result+="&stackContent=1";
				if(attr.styleAlignment.Equals("LEFT",StringComparison.OrdinalIgnoreCase)) result+="&labelAlign=left";
				if(attr.styleAlignment.Equals("RIGHT",StringComparison.OrdinalIgnoreCase)) result+="&labelAlign=right";
				if(attr.styleAlignment.Equals("CENTER",StringComparison.OrdinalIgnoreCase)) result+="&labelAlign=center";
			}
			
			if(attr.submitCaption.Length>0) result+="&submitLabel="+Data.UrlEncode(attr.submitCaption);
			if(attr.submitMessage.Length>0) result+="&submitMes="+Data.UrlEncode(attr.submitMessage);
			if(attr.urlRedirect.Length>0) result+="&submitUrl="+Data.UrlEncode(attr.urlRedirect);
			if(attr.urlLink.Length>0) result+="&linkURL="+Data.UrlEncode(attr.urlLink);
			if(attr.urlLinkCaption.Length>0) result+="&linkLabel="+Data.UrlEncode(attr.urlLinkCaption);
			if(attr.inheritPublisher.Length>0) result+="&customHTML="+Data.UrlEncode(attr.inheritPublisher);
			// When the title or description is hidden, an empty parameter for it is emitted.
			if(!attr.titleShow) result+="&title=";
			if(attr.titleAlignment.Length>0) result+="&titleAlign="+attr.titleAlignment.ToLower();
			if(attr.titleFontSize>=5) result+="&titleFontSize="+Strings.FormatObject(attr.titleFontSize);
			if(attr.descriptionFontSize>=5) result+="&descriptionFontSize="+Strings.FormatObject(attr.descriptionFontSize);
			if(!attr.descriptionShow) result+="&description=";

			// Example for bordersShow: -2 maps to showBorders=3 and -1 maps to showBorders=0.
			if(attr.bordersShow==1) result+="&showBorders=1";
			else if(attr.bordersShow==-1) result+="&showBorders=0";
			else if(attr.bordersShow==2) result+="&showBorders=2";
			else if(attr.bordersShow==-2) result+="&showBorders=3";

			if(attr.fontSizeDefault>=5) result+="&fontSize="+Strings.FormatObject(attr.fontSizeDefault);
			if(attr.formHeight>=20) result+="&minHeight="+Strings.FormatObject(attr.formHeight);
			if(navigateButtonsShow) result+="&showNav=1";
			// urlParameters is appended as raw text after trimming, without encoding, so it must
			// carry its own leading "&".
			if(attr.urlParameters.Length>0) result+=attr.urlParameters.Trim();
			// mandatoryStyle is always present and falls back to STAR-RED when no style is set.
			// Example: titleShow false, bordersShow -1 and nothing else set give
			// "&title=&showBorders=0&mandatoryStyle=" followed by the encoded default.
			if(attr.styleMandatory.Length>0) result+="&mandatoryStyle="+galrarix.Library.Data.UrlEncode(attr.styleMandatory);
			else result+="&mandatoryStyle="+galrarix.Library.Data.UrlEncode("STAR-RED");

			return result;
		}

		//START: FieldOrderSet -----------------------------------------------------------
		public void FieldOrderSet()
		{
			//This just sets the '[order]' of the field indexes so we can save the order in the 'Item'
			for(int n=0;n<fields.Count;n++) fields[n].order=n+1;
		}

		//START: IdUniqueSeed -------------------------------------------------------------
		public void IdUniqueSeed()
		{
			// Applies Strings.Right with length 6 to the text of a new GUID and uppercases the
			// result. The new id is not checked against other forms here.
			id=Strings.Right(Guid.NewGuid().ToString(),6).ToUpper();
		}

		//START: CalculatedFieldResolve --------------------------------------------------
		public bool CalculatedFieldResolve(FieldItem field,out string sqlColumn,out string sqlJoin,
			out string errorMessage)
		{
			// The expression comes from field.attr.calculated. An empty one returns false with
			// empty outputs; otherwise the method returns true and errorMessage stays empty.
			sqlColumn=field.attr.calculated;
			sqlJoin="";
			errorMessage="";
			if(sqlColumn.Length==0) return false;

			string fieldName1="";
			string fieldName2="";
			string fieldName3="";
			string aliasName="";
			string tableName="";
			bool found;
			foreach(FieldItem item in this.fields)
			{
				// A field can be referenced as [id], [code] or [caption], and also as its caption
				// with spaces removed. "[]" forms that come from an empty code or caption are
				// skipped.
				fieldName1="["+item.id+"]";
				fieldName2="["+item.code+"]";
				fieldName3="["+item.caption+"]";
				// The alias combines the calculated field's id with the referenced field's id, so
				// each referenced field gets its own join alias.
				aliasName="{_Table.Alias}C"+field.id+"_"+item.id;
				tableName=aliasName;
				found=false;

				//Assume valid ID is always used. If not found then we can try word aliases below.
				if(sqlColumn.Contains(fieldName1))
				{
					// References are replaced in list order, id first, so once a token is
					// rewritten a later field's caption cannot match it again. Example: field X
					// with "[A1B2C3]*2" and item A1B2C3 becomes
					// "{_Table.Alias}CX_A1B2C3.[Value]*2".
					sqlColumn=sqlColumn.Replace(fieldName1,aliasName+".[Value]");
					found=true;
				}

				//If used caption words instead of id then we need to find it in the string
				if(!fieldName2.Equals("[]") && sqlColumn.Contains(fieldName2))
				{
					sqlColumn=sqlColumn.Replace(fieldName2,aliasName+".[Value]");
					found=true;
				}
				if(!fieldName3.Equals("[]") && sqlColumn.Contains(fieldName3))
				{
					sqlColumn=sqlColumn.Replace(fieldName3,aliasName+".[Value]");
					found=true;
				}
				// Because of the space-free form, a caption such as "[Unit Price]" is also matched
				// when written as "[UnitPrice]".
				if(!fieldName3.Equals("[]") && sqlColumn.Contains(fieldName3.Replace(" ","")))
				{
					sqlColumn=sqlColumn.Replace(fieldName3.Replace(" ",""),aliasName+".[Value]");
					found=true;
				}

				// A join is added once for each referenced field, however many of its forms
				// matched. The field's reference to itself is rewritten but not joined.
				if(found && !item.id.Equals(field.id))
				{
					//We dont join the field with itself, and only when the caption is used in the string
					string newSql="LEFT OUTER JOIN [dbo].["+item.DataTypeTableGet()+"] "+tableName+
						" ON "+tableName+".[Form_ID] = "+this.row_ID.ToString()+" and "+tableName+
						".[FormField_ID] = "+item.row_ID.ToString()+" and "+
						tableName+".[FormSubmission_ID] = "+
						"##IF(\"{_Table.Alias}\"=\"J001\"){_Table.Alias}.[Row_ID]##ELSE{_Table.Alias}X.[FormSubmission_ID]##ENDIF\r\n";
					// Each join ends with "\r\n" and uses the form row_ID and the field row_ID as
					// literal numbers. The submission key is written as ##IF/##ELSE/##ENDIF text
					// that picks {_Table.Alias}.[Row_ID] when the alias is J001 and
					// {_Table.Alias}X.[FormSubmission_ID] otherwise.
					sqlJoin+=newSql;
				}
			}

			return true;
		}

		//START: JavaScriptCalculatedFieldResolve -----------------------------------------
		public bool JavaScriptCalculatedFieldResolve(FieldItem field,out string sqlColumn,out string errorMessage)
		{
			sqlColumn=field.attr.calculated;
			// A non-empty calculatedJavaScript takes precedence over calculated.
			if(field.attr.calculatedJavaScript.Length>0) sqlColumn=field.attr.calculatedJavaScript;
			errorMessage="";
			if(sqlColumn.Length==0) return false;

			string fieldName1="";
			string fieldName2="";
			string fieldName3="";
			string tableName="";
			bool found;
			foreach(FieldItem item in this.fields)
			{
				fieldName1="["+item.id+"]";
				fieldName2="["+item.code+"]";
				fieldName3="["+item.caption+"]";
				// Unlike the SQL version, no joins are built here. Each reference becomes
				// {_Table.Alias} plus the field's DatamodelFieldCode(true), followed by
				// ".[Value]".
				tableName="{_Table.Alias}"+item.DatamodelFieldCode(true);
				
				found=false;
				//Assume valid ID is always used. If not found then we can try word aliases below.
				if(sqlColumn.Contains(fieldName1))
				{
					sqlColumn=sqlColumn.Replace(fieldName1,tableName+".[Value]");
					found=true;
				}

				//If used caption words instead of id then we need to find it in the string
				if(!fieldName2.Equals("[]") && sqlColumn.Contains(fieldName2))
				{
					sqlColumn=sqlColumn.Replace(fieldName2,tableName+".[Value]");
					found=true;
				}
				if(!fieldName3.Equals("[]") && sqlColumn.Contains(fieldName3))
				{
					sqlColumn=sqlColumn.Replace(fieldName3,tableName+".[Value]");
					found=true;
				}
				if(!fieldName3.Equals("[]") && sqlColumn.Contains(fieldName3.Replace(" ","")))
				{
					sqlColumn=sqlColumn.Replace(fieldName3.Replace(" ",""),tableName+".[Value]");
					found=true;
				}
			}

			return true;
		}

		//START: JavaScriptOnChangeFieldResolve -----------------------------------------
		public bool JavaScriptOnChangeFieldResolve(FieldItem field,out string sqlColumn,
			out string errorMessage)
		{
			sqlColumn=field.attr.calculated;
			// The on-change script is used when it is non-empty. Otherwise
			// the SQL calculated expression is what gets resolved.
			if(field.attr.jsOnChange.Length>0) sqlColumn=field.attr.jsOnChange;
			errorMessage="";
			if(sqlColumn.Length==0) return false;

			string fieldName1="";
			string fieldName2="";
			string fieldName3="";
			string tableName="";
			bool found;
			foreach(FieldItem item in this.fields)
			{
				fieldName1="["+item.id+"]";
				fieldName2="["+item.code+"]";
				fieldName3="["+item.caption+"]";
				// Rewrites references the same way as JavaScriptCalculatedFieldResolve, using each
				// field's data-model code as the alias.
				tableName="{_Table.Alias}"+item.DatamodelFieldCode(true);
				
				found=false;
				//Assume valid ID is always used. If not found then we can try word aliases below.
				if(sqlColumn.Contains(fieldName1))
				{
					sqlColumn=sqlColumn.Replace(fieldName1,tableName+".[Value]");
					found=true;
				}

				//If used caption words instead of id then we need to find it in the string
				if(!fieldName2.Equals("[]") && sqlColumn.Contains(fieldName2))
				{
					sqlColumn=sqlColumn.Replace(fieldName2,tableName+".[Value]");
					found=true;
				}
				if(!fieldName3.Equals("[]") && sqlColumn.Contains(fieldName3))
				{
					sqlColumn=sqlColumn.Replace(fieldName3,tableName+".[Value]");
					found=true;
				}
				if(!fieldName3.Equals("[]") && sqlColumn.Contains(fieldName3.Replace(" ","")))
				{
					sqlColumn=sqlColumn.Replace(fieldName3.Replace(" ",""),tableName+".[Value]");
					found=true;
				}
			}

			return true;
		}

		//IComparable Members: ////////////////////////////////////////////////////
		//START: CompareTo ---------------------------------------------------------------
		//This is the default ordering if both are the same set to 0, this just orders the
		//items on screen.
		//we want: OrderNum then code (based on version alpha dash numeric format) then ID codes
		public int CompareTo(FormItem other)
		{
			// dependencyOrder is zero-padded to three digits, so 7 ("007") sorts before 12
			// ("012"), and code then id break ties. Values of 1000 or more get four digits and
			// compare as text, so 1000 sorts before 200. string.CompareTo is culture-sensitive.
			string thisText=dependencyOrder.ToString("000")+code+id;
			string otherText=other.dependencyOrder.ToString("000")+other.code+other.id;
			return thisText.CompareTo(otherText);
		}

		//START --------------------------------------------------------------------------
		public string OtherSettingsGet()
		{
			// Returns only the report drill-down tags from report.SettingsGet.
			return report.SettingsGet();
		}

		//START: SerializeFileRead -------------------------------------------------------
		public FormItem SerializeFileRead(string filename)
		{
			//can load from disk or web http address
			if(filename.ToLower().StartsWith("http://") ||
				filename.ToLower().StartsWith("https://"))
			{
				// Same loading rule as in SecurityGroupItem: web addresses go through XmlDocument,
				// other names through Serialize.XmlFileRead, and a new FormItem is returned.
				System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
				doc.Load(filename);
				string buffer=doc.InnerXml;
				return SerializeStringRead(buffer);
			}
			return (FormItem)Serialize.XmlFileRead(filename,GetType());
		}

		//START: SerializeFileWrite ------------------------------------------------------
		//writes serializations to a XML file
		public void SerializeFileWrite(string filename)
		{
			Serialize.XmlFileWrite(filename,this);
		}

		//START: SerializationStringRead -------------------------------------------------
		//Reads from an XML serialized string and returns the object
		public FormItem SerializeStringRead(string buffer)
		{
			// An empty buffer yields a new FormItem, which carries a freshly generated id.
			if(buffer.Length==0) return new FormItem();
			return (FormItem)Serialize.XmlStringRead(buffer,GetType());
		}

		//START: SerializeStringWrite ----------------------------------------------------
		//Returns XML serialization as a string.
		public string SerializeStringWrite()
		{
			return Serialize.XmlStringWrite(this);
		}

		//START: Clone --------------------------------------------------------------------
		public FormItem Clone()
		{
			// The copy keeps the same id, while row_ID and idOriginal reset because they are not
			// serialized.
			string buf=SerializeStringWrite();
			return SerializeStringRead(buf);
		}

		//START: Clone --------------------------------------------------------------------
		public FormItem Clone(bool doNewCode)
		{
			// Unlike Clone(), an empty serialization is not handled specially here. With doNewCode
			// set, the copy gets a new id and no longer shares the original's.
			string buf=Serialize.XmlStringWrite(this);
			FormItem copy=(FormItem)Serialize.XmlStringRead(buf,GetType());
			if(doNewCode) copy.IdUniqueSeed();
			return copy;
		}
		#endregion
	}
}
