/*
 * Describes one field of a form design and turns its free-text dataType into what other parts
 * need: an icon key, a display label, a storage table name, a schema data type, a data-model
 * column code and a built-in value list. Most of these translations are chains of prefix or exact
 * string tests on dataType, checked top to bottom, so the first match wins and the order of tests
 * decides overlapping names. Each constructor seeds a random id from a GUID. XML reading then
 * replaces that id with the stored one. Copies and persistence both go through XML serialization
 * in galrarix.Library.Serialize, so fields marked XmlIgnore are lost on a clone, save or load.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace galrarix.FormDesigner
{
	/// <summary>
	/// Public fields marked XmlAttribute are written as attributes of a FieldItem element in the
	/// FormDesigner XML namespace. The four sub-objects at the end are written as child elements.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "FormDesigner", TypeName = "FieldItem")]
	public class FieldItem : IComparable<FieldItem>
	{
		[XmlAttribute]
		public string parentId;

		/// <summary>
		/// This is the sort key for CompareTo. Two items with the same order compare as equal.
		/// </summary>
		[XmlAttribute]
		public int order = 0;

		/// <summary>
		/// row_ID and idOriginal are XmlIgnore. Any XML round trip, including both Clone overloads,
		/// resets them to -1 and the empty string.
		/// </summary>
		[XmlIgnore]
		public int row_ID = -1;
		[XmlIgnore]
		public string idOriginal = "";

		/// <summary>
		/// Every constructor overwrites this through IdUniqueSeed. DatamodelFieldCode puts a Q in
		/// front of it to form a column code.
		/// </summary>
		[XmlAttribute]
		public string id = "";

		[XmlAttribute]
		public string code = "";

		/// <summary>
		/// The type translators below all read this free-text type name. Their comparisons differ:
		/// some are exact and some match a prefix, some ignore case and some do not. Spelling and
		/// case therefore matter in a different way for each method.
		/// </summary>
		[XmlAttribute]
		public string dataType = "";

		[XmlAttribute]
		public string caption = "";

		[XmlAttribute]
		public string description = "";

		[XmlAttribute]
		public string header = "";

		[XmlAttribute]
		public string footer = "";

		[XmlAttribute]
		public string collection = "";

		[XmlAttribute]
		public string reference1 = "";
		[XmlAttribute]
		public string reference2 = "";

		[XmlAttribute]
		public bool enabled = true;

		[XmlAttribute]
		public string comments = "";

		/// <summary>
		/// The sub-objects are created here so that ArrayActive, IsCalculated and DataTypeDisplay
		/// can read attr.calculated, array.list and lookup.valueList directly. They have no
		/// XmlAttribute, so they serialize as child elements.
		/// </summary>
		public FieldItemAttributes attr = new FieldItemAttributes();

		public FieldItemLookup lookup = new FieldItemLookup();

		public FieldItemArray array = new FieldItemArray();

		public FieldItemJoin join = new FieldItemJoin();

		/// <summary>
		/// XmlSerializer uses this constructor when it reads an item. A deserialized item holds a
		/// fresh id until the stored id attribute replaces it, and it keeps the fresh id if the XML
		/// has no id attribute.
		/// </summary>
		public FieldItem()
		{		
			IdUniqueSeed();
		}

		public FieldItem(int order, string caption, string description)
		{			
			IdUniqueSeed();

			this.order = order;
			this.caption = caption;
			this.description = description;
		}

		public FieldItem(string dataType)
		{			
			IdUniqueSeed();

			this.dataType = dataType;
		}

		/// <summary>
		/// Returns true when the array sub-object lists any entries. DataTypeDisplay makes the same
		/// test to add its 'Array:' prefix.
		/// </summary>
		public bool ArrayActive()
		{			
			if (array.list.Length > 0) { return true; }
			return false;
		}

		/// <summary>
		/// The match is exact but ignores case, so 'join' counts. DataTypeDisplay's own Join test
		/// is exact and case-sensitive.
		/// </summary>
		public bool IsJoin()
		{
			return dataType.Equals("Join", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A field counts as calculated when attr.calculated holds any text. DataTypeTableGet and
		/// DataTypeDisplay both check this.
		/// </summary>
		public bool IsCalculated()
		{
			return attr.calculated.Length > 0;
		}

		/// <summary>
		/// Maps dataType to an image key, testing from the top down. Most tests are exact matches
		/// that ignore case. Password, Encrypt, YesNo, List and Submit are prefix tests, so
		/// 'YesNoNa' gives Field_YesNo and 'List_1_5_Star' gives Window_Sidebar. Integer and
		/// Decimal share Field_Number, Code and GUID share Field_ID, and both DateTime forms share
		/// Field_DateTime. A type that matches nothing, such as 'URL' or an empty string, returns
		/// 'Error'.
		/// </summary>
		public string GetIconKey()
		{
			if (IsJoin()) { return "Join"; }
			if (dataType.Equals("Integer", StringComparison.OrdinalIgnoreCase)) { return "Field_Number"; }
			if (dataType.Equals("Decimal", StringComparison.OrdinalIgnoreCase)) { return "Field_Number"; }
			if (dataType.Equals("Currency", StringComparison.OrdinalIgnoreCase)) { return "Field_Currency"; }
			if (dataType.Equals("Percentage", StringComparison.OrdinalIgnoreCase)) { return "Field_Percent"; }
			if (dataType.Equals("String", StringComparison.OrdinalIgnoreCase)) { return "Field_String"; }
			if (dataType.Equals("Code", StringComparison.OrdinalIgnoreCase)) { return "Field_ID"; }
			if (dataType.Equals("Text", StringComparison.OrdinalIgnoreCase)) { return "Field_Text"; }
			if (dataType.StartsWith("Password", StringComparison.OrdinalIgnoreCase)) { return "Key"; }
			if (dataType.StartsWith("Encrypt", StringComparison.OrdinalIgnoreCase)) { return "Lock"; }
			if (dataType.Equals("Period", StringComparison.OrdinalIgnoreCase)) { return "Field_Period"; }
			if (dataType.Equals("Date", StringComparison.OrdinalIgnoreCase)) { return "Field_Date"; }
			if (dataType.Equals("DateTime", StringComparison.OrdinalIgnoreCase)) { return "Field_DateTime"; }
			if (dataType.Equals("DateTimeUTC", StringComparison.OrdinalIgnoreCase)) { return "Field_DateTime"; }            
			if (dataType.Equals("Time", StringComparison.OrdinalIgnoreCase)) { return "Field_Time"; }
			if (dataType.Equals("TimeSec", StringComparison.OrdinalIgnoreCase)) { return "Field_Time"; }
			if (dataType.StartsWith("YesNo", StringComparison.OrdinalIgnoreCase)) { return "Field_YesNo"; }
			if (dataType.Equals("GUID", StringComparison.OrdinalIgnoreCase)) { return "Field_ID"; }
			if (dataType.Equals("Boolean", StringComparison.OrdinalIgnoreCase)) { return "Field_Boolean"; }
			if (dataType.Equals("HTML", StringComparison.OrdinalIgnoreCase)) { return "VisualStudio"; }
			if (dataType.Equals("XML", StringComparison.OrdinalIgnoreCase)) { return "Field_XML"; }
			if (dataType.Equals("ColorBasic", StringComparison.OrdinalIgnoreCase)) { return "Processes"; }
			if (dataType.Equals("Color", StringComparison.OrdinalIgnoreCase)) { return "Processes"; }
			if (dataType.Equals("Picture", StringComparison.OrdinalIgnoreCase)) { return "Field_Picture"; }
			if (dataType.Equals("File", StringComparison.OrdinalIgnoreCase)) { return "Document"; }
			if (dataType.StartsWith("List", StringComparison.OrdinalIgnoreCase)) { return "Window_Sidebar"; }
			if (dataType.StartsWith("Submit", StringComparison.OrdinalIgnoreCase)) { return "Attribute"; }
			return "Error";
		}

		/// <summary>
		/// These are prefix tests, so names with a suffix count. 'YesNoNa', 'List_Low_High' and
		/// 'Period' give true; 'Date', 'String' or an empty dataType give false. 'List' without the
		/// underscore does not match.
		/// </summary>
		public bool DataTypeIsNumber()
		{
			if (dataType.StartsWith("List_", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("YesNo", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("Integer", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("Number", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("Decimal", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("Currency", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("Percentage", StringComparison.OrdinalIgnoreCase)) { return true; }
			if (dataType.StartsWith("Boolean", StringComparison.OrdinalIgnoreCase)) { return true; }			
			if (dataType.StartsWith("Period", StringComparison.OrdinalIgnoreCase)) { return true; }
			return false;
		}

		/// <summary>
		/// This is a prefix test, so Date, DateTime and DateTimeUTC all return true.
		/// </summary>
		public bool DataTypeIsDate()
		{			
			if (dataType.StartsWith("Date", StringComparison.OrdinalIgnoreCase)) { return true; }
			return false;
		}

		/// <summary>
		/// This is a prefix test. Time and TimeSec return true, but DateTime does not, since it
		/// starts with Date.
		/// </summary>
		public bool DataTypeIsTime()
		{			
			if (dataType.StartsWith("Time", StringComparison.OrdinalIgnoreCase)) { return true; }
			return false;
		}

		/// <summary>
		/// When useAdjustedCode is true, the listed Submit_ types map to fixed column names;
		/// Submit_Category and Submit_Category_Color share _SubCategory. Every other case returns Q
		/// plus the id, for example id 'A3F09C' gives 'QA3F09C'. That includes an unlisted Submit_
		/// type and useAdjustedCode false. These tests are case-sensitive, unlike the
		/// OrdinalIgnoreCase checks elsewhere.
		/// </summary>
		public string DatamodelFieldCode(bool useAdjustedCode)
		{			
			if (useAdjustedCode && dataType.StartsWith("Submit"))
			{
				if (dataType.Equals("Submit_Status")) { return "_SubStatus"; }
				if (dataType.Equals("Submit_Category") || dataType.Equals("Submit_Category_Color")) { return "_SubCategory"; }
				if (dataType.Equals("Submit_Comment")) { return "_SubComment"; }
				if (dataType.Equals("Submit_Reference1")) { return "_SubReference1"; }
				if (dataType.Equals("Submit_Reference2")) { return "_SubReference2"; }
				if (dataType.Equals("Submit_NextTime")) { return "_SubTimeNext"; }
				if (dataType.Equals("Submit_DueDate")) { return "_SubTimeDue"; }
				if (dataType.Equals("Submit_ScheduledDate")) { return "_SubScheduledDate"; }
			}
			return "Q" + id;
		}

		/// <summary>
		/// Builds the type label in stages: first a value-list label or a length suffix, then the
		/// CALC, nullable, mandatory and unique markers. Trace for dataType 'String' with maxLength
		/// 0, calculated, nullable, mandatory and unique: 'String(200)' → 'CALC(String(200))' →
		/// 'CALC(String(200)) null' → '*CALC(String(200)) null' → '▤*CALC(String(200)) null'.
		/// </summary>
		public string DataTypeDisplay()
		{			
			string details = dataType;
			bool isValueList = false;
			// Only the exact, case-sensitive 'Join' returns early, before any markers are applied.
			if (dataType.Equals("Join")) { return "Join"; }
			// The prefix survives the length step, as in 'Array:String(200)'. The value-list
			// branch below replaces it whenever it sets details.
			if (array.list.Length > 0) { details = "Array:" + details; }
			// A value list changes the label only for types with a String, Text, Code, Integer or
			// Color prefix, checked case-sensitively. Other types with a list go on to the length
			// step.
			if (lookup.valueList.Length > 0)
			{
				if (dataType.StartsWith("String") || dataType.StartsWith("Text") || dataType.StartsWith("Code") || dataType.StartsWith("Integer") || dataType.StartsWith("Color"))
				{
					// isValueList suppresses the length suffix, so a String field with a list
					// reads 'String(ValueList)' with no '(200)'. 'ColorBasic' also matches the
					// Color prefix and reads 'Color(ValueList)'.
					isValueList = true;
					if (dataType.StartsWith("Integer")) { details = "Integer(ValueList)"; }
					else if (dataType.StartsWith("Code")) { details = "Code(ValueList)"; }
					else if (dataType.StartsWith("Text")) { details = "Text(ValueList)"; }
					else if (dataType.StartsWith("Color")) { details = "Color(ValueList)"; }
					else { details = "String(ValueList)"; }
				}
			}
			if (!isValueList)
			{
				// String caps the shown length at 200, and shows 200 when maxLength is 0 or
				// negative. For example, maxLength 80 gives 'String(80)' and 500 gives
				// 'String(200)'.
				if (dataType.StartsWith("String", StringComparison.OrdinalIgnoreCase))
				{
					if (attr.maxLength > 200) { details = details + "(200)"; }
					else if (attr.maxLength > 0) { details = details + "(" + attr.maxLength.ToString() + ")"; }
					else { details = details + "(200)"; }
				}
				else if (dataType.StartsWith("Code", StringComparison.OrdinalIgnoreCase))
				{
					// Code follows the same pattern with a cap of 50: maxLength 0 gives 'Code(50)'
					// and 20 gives 'Code(20)'.
					if (attr.maxLength > 50) { details = details + "(50)"; }
					else if (attr.maxLength > 0) { details = details + "(" + attr.maxLength.ToString() + ")"; }
					else { details = details + "(50)"; }
				}
				else if (dataType.StartsWith("Text", StringComparison.OrdinalIgnoreCase))
				{
					// Text has no cap. A maxLength of 0 or less shows as '(max)'.
					if (attr.maxLength > 0) { details = details + "(" + attr.maxLength.ToString() + ")"; }
					else { details = details + "(max)"; }
				}
			}
			if (attr.calculated.Length > 0) { details = "CALC(" + details + ")"; }
			// The markers apply in this order, so the unique mark ends up outermost, before the
			// mandatory star, and ' null' stays at the end.
			if (attr.isNullable) { details = details + " null"; }
			if (attr.isMandatory) { details = "*" + details; }		
			if (attr.isUnique) { details = "▤" + details; }	
			return details;
		}

		/// <summary>
		/// Returns the built-in choice list for a fixed set of types as pipe-separated entries of
		/// the form CODE:value=label. The label is usually a {_Dictionary.Code...} key that is left
		/// unresolved here. Any other type returns an empty string. Yes/no lists give N the value 0
		/// and Y the value 1, and NA, Unanswered or Unsure take 3 or 4. The same code can therefore
		/// have different values across variants: U is 4 in YesNoNaUnanswered but 3 in
		/// YesNoUnanswered.
		/// </summary>
		public string DataTypeToValueList()
		{		    
			if (dataType.Equals("YesNo", StringComparison.OrdinalIgnoreCase)) { return "N:0={_Dictionary.Code.ConfirmNo}|Y:1={_Dictionary.Code.ConfirmYes}"; }
			if (dataType.Equals("YesNoNa", StringComparison.OrdinalIgnoreCase)) { return "N:0={_Dictionary.Code.ConfirmNo}|Y:1={_Dictionary.Code.ConfirmYes}|NA:3={_Dictionary.Code.NotApplicable}"; }
			if (dataType.Equals("YesNoNaUnanswered", StringComparison.OrdinalIgnoreCase)) { return "N:0={_Dictionary.Code.ConfirmNo}|Y:1={_Dictionary.Code.ConfirmYes}|NA:3={_Dictionary.Code.NotApplicable}|U:4={_Dictionary.Code.Unanswered}"; }
			if (dataType.Equals("YesNoUnanswered", StringComparison.OrdinalIgnoreCase)) { return "N:0={_Dictionary.Code.ConfirmNo}|Y:1={_Dictionary.Code.ConfirmYes}|U:3={_Dictionary.Code.Unanswered}"; }
			if (dataType.Equals("YesNoNaUnsure", StringComparison.OrdinalIgnoreCase)) { return "N:0={_Dictionary.Code.ConfirmNo}|Y:1={_Dictionary.Code.ConfirmYes}|NA:3={_Dictionary.Code.NotApplicable}|U:4={_Dictionary.Code.Unsure}"; }
			if (dataType.Equals("YesNoUnsure", StringComparison.OrdinalIgnoreCase)) { return "N:0={_Dictionary.Code.ConfirmNo}|Y:1={_Dictionary.Code.ConfirmYes}|U:3={_Dictionary.Code.Unsure}"; }
			// Each List_ scale runs from 1 to 5 in the order the type name reads. For example,
			// List_Late_Early goes from VL:1 (very late) to VE:5 (very early). Some middle entries
			// use a literal 'OK' label, and the star scale uses glyphs as labels and digits as
			// codes.
			if (dataType.Equals("List_Bad_Good", StringComparison.OrdinalIgnoreCase)) { return "BD:1={_Dictionary.Code.RateBad}"
																								+ "|PR:2={_Dictionary.Code.RatePoor}"
																								+ "|OK:3=" + "OK" 
																								+ "|GD:4={_Dictionary.Code.RateGood}"
																								+ "|EX:5={_Dictionary.Code.RateExcellent}"; }
			if (dataType.Equals("List_Dissatisfied_Satisfied", StringComparison.OrdinalIgnoreCase)) { return "VD:1={_Dictionary.Code.RateDissatisfiedVery}"
																														+ "|DS:2={_Dictionary.Code.RateDissatisfied}"
																														+ "|OK:3=" + "OK" 
																														+ "|ST:4={_Dictionary.Code.RateSatisfied}"
																														+ "|VS:5={_Dictionary.Code.RateSatisfiedVery}"; }
			if (dataType.Equals("List_Disagree_Agree", StringComparison.OrdinalIgnoreCase)) { return "SD:1={_Dictionary.Code.RateDisagreeStrongly}"
																								+ "|DS:2={_Dictionary.Code.RateDisagree}"
																								+ "|NU:3={_Dictionary.Code.RateNeutral}"
																								+ "|AG:4={_Dictionary.Code.RateAgree}"
																								+ "|SA:5={_Dictionary.Code.RateAgreeStrongly}"; }
			if (dataType.Equals("List_Unlikely_Likely", StringComparison.OrdinalIgnoreCase)) { return "VU:1={_Dictionary.Code.RateUnlikelyVery}"
																								+ "|UL:2={_Dictionary.Code.RateUnlikely}"
																								+ "|MB:3={_Dictionary.Code.RateMaybe}"
																								+ "|LK:4={_Dictionary.Code.RateLikely}"
																								+ "|VL:5={_Dictionary.Code.RateLikelyVery}"; }
			if (dataType.Equals("List_Normal_Critical", StringComparison.OrdinalIgnoreCase)) { return "NM:1={_Dictionary.Code.RateNormal}"
																								+ "|MI:2={_Dictionary.Code.RateMinor}"
																								+ "|ME:3={_Dictionary.Code.RateMedium}"
																								+ "|UR:4={_Dictionary.Code.RateUrgent}"
																								+ "|CR:5={_Dictionary.Code.RateCritical}"; }
			if (dataType.Equals("List_Infrequently_Frequently", StringComparison.OrdinalIgnoreCase)) { return "NV:1={_Dictionary.Code.RateNever}"
																								+ "|IF:2={_Dictionary.Code.RateInfrequently}"
																								+ "|SM:3={_Dictionary.Code.RateSometimes}"
																								+ "|FR:4={_Dictionary.Code.RateFrequently}"
																								+ "|AL:5={_Dictionary.Code.RateAlways}"; }
			if (dataType.Equals("List_Low_High")) { return "VL:1={_Dictionary.Code.RateLowVery}"
														+ "|LW:2={_Dictionary.Code.RateLow}"
														+ "|MD:3={_Dictionary.Code.RateMedium}"
														+ "|HG:4={_Dictionary.Code.RateHigh}"
														+ "|VH:5={_Dictionary.Code.RateHighVery}"; }
			if (dataType.Equals("List_Short_Long", StringComparison.OrdinalIgnoreCase)) { return "TS:1={_Dictionary.Code.RateShortToo}"
																								+ "|SH:2={_Dictionary.Code.RateShort}"
																								+ "|JR:3={_Dictionary.Code.RateJustRight}"
																								+ "|LG:4={_Dictionary.Code.RateLong}"
																								+ "|TL:5={_Dictionary.Code.RateLongToo}"; }
			if (dataType.Equals("List_Small_Large", StringComparison.OrdinalIgnoreCase)) { return "VS:1={_Dictionary.Code.RateSmallVery}"
																								+ "|SM:2={_Dictionary.Code.RateSmall}"
																								+ "|MD:3={_Dictionary.Code.RateMedium}"
																								+ "|LG:4={_Dictionary.Code.RateLarge}"
																								+ "|VL:5={_Dictionary.Code.RateLargeVery}"; }
			if (dataType.Equals("List_Late_Early", StringComparison.OrdinalIgnoreCase)) { return "VL:1={_Dictionary.Code.RateLateVery}"
																								+ "|LA:2={_Dictionary.Code.RateLate}"
																								+ "|OS:3={_Dictionary.Code.RateOnSchedule}"
																								+ "|ER:4={_Dictionary.Code.RateEarly}"
																								+ "|VE:5={_Dictionary.Code.RateEarlyVery}"; }
			if (dataType.Equals("List_1_5_Star", StringComparison.OrdinalIgnoreCase)) { return "1:1=★☆☆☆☆"
																								+ "|2:2=★★☆☆☆"
																								+ "|3:3=★★★☆☆"
																								+ "|4:4=★★★★☆"
																								+ "|5:5=★★★★★"; }
			// Submit_Status entries have no numeric value, only CODE=label. The three approval
			// levels reuse one dictionary key with ' 1', ' 2' or ' 3' appended.
			if (dataType.Equals("Submit_Status", StringComparison.OrdinalIgnoreCase))
			{
				return "NON={_Dictionary.Code.FunctionNone}"
						+ "|PEN={_Dictionary.Code.Pending}"
						+ "|SUB={_Dictionary.Code.Submitted}"
						+ "|RSB={_Dictionary.Code.ReSubmit}"
						+ "|REV={_Dictionary.Code.Review}"
						+ "|AP1={_Dictionary.Code.Approval} 1"
						+ "|AP2={_Dictionary.Code.Approval} 2"
						+ "|AP3={_Dictionary.Code.Approval} 3"
						+ "|APP={_Dictionary.Code.Approved}"
						+ "|WAI={_Dictionary.Code.Wait}"
						+ "|HOL={_Dictionary.Code.OnHold}"
						+ "|CNF={_Dictionary.Code.Confirm}"
						+ "|PRO={_Dictionary.Code.Process}"
						+ "|INC={_Dictionary.Code.Incomplete}"
						+ "|CMP={_Dictionary.Code.Complete}"
						+ "|CLS={_Dictionary.Code.Closed}"
						+ "|CMM={_Dictionary.Code.Committed}"
						+ "|OK=OK"
						+ "|CAN={_Dictionary.Code.Cancelled}"
						+ "|CHK={_Dictionary.Code.Check}"
						+ "|REJ={_Dictionary.Code.Rejected}"
						+ "|REP={_Dictionary.Code.Repeat}"
						+ "|INV={_Dictionary.Code.DataInvalid}"
						+ "|ERR={_Dictionary.Code.Error}"
						+ "|LCK={_Dictionary.Code.Locked}"
						+ "|TST={_Dictionary.Code.ConnectionTest}"
						+ "|DEL={_Dictionary.Code.Delete}"
						+ "|OTH={_Dictionary.Code.Other}";
			}
			return "";
		}

		/// <summary>
		/// Every constructor and Clone(true) call this method. It passes a new GUID string and 6 to
		/// Strings.Right and upper-cases the result.
		/// </summary>
		public void IdUniqueSeed()
		{			
			id = galrarix.Library.Strings.Right(System.Guid.NewGuid().ToString(), 6).ToUpper();
		}

		/// <summary>
		/// Orders items by order alone. List.Sort puts lower order first and leaves items with
		/// equal order in no defined relative position.
		/// </summary>
		public int CompareTo(FieldItem other)
		{
			return order.CompareTo(other.order);
		}

		/// <summary>
		/// Picks the storage table name. Join and calculated fields are tested first, so a
		/// calculated Integer gives 'Calculated', not 'mdFormDataInteger'. The remaining tests are
		/// prefixes checked in order, so a broader prefix earlier in the list decides:
		/// 'DateTimeUTC' matches 'Date' and 'TimeSec' matches 'Time'. Integer, Period, Boolean and
		/// YesNo share the integer table. Anything unmatched, such as Submit_DueDate or a List_
		/// type, falls through to mdFormDataString.
		/// </summary>
		public string DataTypeTableGet()
		{
			if (dataType.StartsWith("Join", StringComparison.OrdinalIgnoreCase)) return "Join";
			if (IsCalculated()) { return "Calculated"; }

			if (dataType.StartsWith("Integer", StringComparison.OrdinalIgnoreCase)) return "mdFormDataInteger";
			if (dataType.StartsWith("Period", StringComparison.OrdinalIgnoreCase)) return "mdFormDataInteger";

			if (dataType.StartsWith("Boolean", StringComparison.OrdinalIgnoreCase)) return "mdFormDataInteger";
			if (dataType.StartsWith("YesNo", StringComparison.OrdinalIgnoreCase)) return "mdFormDataInteger";

			if (dataType.StartsWith("Decimal", StringComparison.OrdinalIgnoreCase)) return "mdFormDataNumber";
			if (dataType.StartsWith("Percentage", StringComparison.OrdinalIgnoreCase)) return "mdFormDataNumber";

			if (dataType.StartsWith("Currency", StringComparison.OrdinalIgnoreCase)) return "mdFormDataCurrency";

			if (dataType.StartsWith("Date", StringComparison.OrdinalIgnoreCase)) return "mdFormDataDate";
			if (dataType.StartsWith("DateTime", StringComparison.OrdinalIgnoreCase)) return "mdFormDataDate";
			if (dataType.StartsWith("DateTimeUTC", StringComparison.OrdinalIgnoreCase)) return "mdFormDataDate";

			if (dataType.StartsWith("Time", StringComparison.OrdinalIgnoreCase)) return "mdFormDataTime";
			if (dataType.StartsWith("TimeSec", StringComparison.OrdinalIgnoreCase)) return "mdFormDataTime";

			if (dataType.StartsWith("String", StringComparison.OrdinalIgnoreCase)) return "mdFormDataString";

			if (dataType.StartsWith("Code", StringComparison.OrdinalIgnoreCase)) return "mdFormDataCode";
			if (dataType.StartsWith("GUID", StringComparison.OrdinalIgnoreCase)) return "mdFormDataCode";

			if (dataType.StartsWith("Text", StringComparison.OrdinalIgnoreCase)) return "mdFormDataText";
			if (dataType.StartsWith("HTML", StringComparison.OrdinalIgnoreCase)) return "mdFormDataText";
			if (dataType.StartsWith("XML", StringComparison.OrdinalIgnoreCase)) return "mdFormDataText";
			if (dataType.StartsWith("URL", StringComparison.OrdinalIgnoreCase)) return "mdFormDataText";

			if (dataType.StartsWith("ColorBasic", StringComparison.OrdinalIgnoreCase)) return "mdFormDataString";
			if (dataType.StartsWith("Color", StringComparison.OrdinalIgnoreCase)) return "mdFormDataString";

			if (dataType.StartsWith("Password", StringComparison.OrdinalIgnoreCase)) return "mdFormDataString";
			if (dataType.StartsWith("Encrypt", StringComparison.OrdinalIgnoreCase)) return "mdFormDataText";

			if (dataType.StartsWith("File", StringComparison.OrdinalIgnoreCase)) return "mdFormDataBinary";
			if (dataType.StartsWith("Picture", StringComparison.OrdinalIgnoreCase)) return "mdFormDataBinary";

			if (dataType.StartsWith("Submit_Comment", StringComparison.OrdinalIgnoreCase)) return "mdFormDataText";
			if (dataType.StartsWith("Submit_Reference1", StringComparison.OrdinalIgnoreCase)) return "mdFormDataString";
			if (dataType.StartsWith("Submit_Reference2", StringComparison.OrdinalIgnoreCase)) return "mdFormDataString";
			if (dataType.StartsWith("Submit_NextTime", StringComparison.OrdinalIgnoreCase)) return "mdFormDataDate";

			if (dataType.StartsWith("Submit_Status", StringComparison.OrdinalIgnoreCase)) return "mdFormDataCode";
			if (dataType.StartsWith("Submit_Category", StringComparison.OrdinalIgnoreCase)) return "mdFormDataCode";
			if (dataType.StartsWith("Submit_Category_Color", StringComparison.OrdinalIgnoreCase)) return "mdFormDataCode";

			return "mdFormDataString";
		}

		/// <summary>
		/// Maps dataType to the schema's CalDataType. Unlike DataTypeTableGet, longer names are
		/// tested before their prefixes: DateTimeUTC before DateTime before Date, and TimeSec
		/// before Time. Each of these therefore gets its own value, and calculated fields are not
		/// handled separately. Join gives None, YesNo types map to Integer, Boolean stays Boolean,
		/// and unmatched types return String.
		/// </summary>
		public galrarix.Schema.Field.CalDataType DataTypeGet()
		{			
			if (dataType.StartsWith("Join", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.None;
			if (dataType.StartsWith("Integer", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Integer;
			if (dataType.StartsWith("YesNo", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Integer;
			if (dataType.StartsWith("Boolean", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Boolean;
			if (dataType.StartsWith("Decimal", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Decimal;
			if (dataType.StartsWith("Currency", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Currency;
			if (dataType.StartsWith("Percentage", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Percentage;
			if (dataType.StartsWith("Period", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Period;
			if (dataType.StartsWith("DateTimeUTC", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.DateTimeUtc;
			if (dataType.StartsWith("DateTime", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.DateTime;
			if (dataType.StartsWith("Date", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Date;
			if (dataType.StartsWith("TimeSec", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.TimeSec;
			if (dataType.StartsWith("Time", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Time;
			if (dataType.StartsWith("String", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Code", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("GUID", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.GUID;
			if (dataType.StartsWith("Text", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("HTML", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.HTML;
			if (dataType.StartsWith("XML", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("URL", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.URL;
			if (dataType.StartsWith("ColorBasic", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Color", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Password", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Encrypt", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;			
			if (dataType.StartsWith("File", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.BinaryDocument;
			if (dataType.StartsWith("Picture", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.BinaryPicture;
			if (dataType.StartsWith("Submit_Comment", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Submit_Reference1", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Submit_Reference2", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Submit_Status", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Submit_Category", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Submit_Category_Color", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.String;
			if (dataType.StartsWith("Submit_NextTime", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.DateTime;
			if (dataType.StartsWith("Submit_DueDate", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.DateTime;
			if (dataType.StartsWith("Submit_ScheduledDate", StringComparison.OrdinalIgnoreCase)) return galrarix.Schema.Field.CalDataType.Date;

			return galrarix.Schema.Field.CalDataType.String;
		}

		/// <summary>
		/// Deep-copies the item by writing it to an XML string and reading it back. The copy keeps
		/// the same id but loses the XmlIgnore fields row_ID and idOriginal. If the serialization
		/// is empty, it returns a new default item with a new id instead.
		/// </summary>
		public FieldItem Clone()
		{			
			string src = galrarix.Library.Serialize.XmlStringWrite(this);
			if (src.Length == 0) return new FieldItem();
			return (FieldItem)galrarix.Library.Serialize.XmlStringRead(src, GetType());
		}

		/// <summary>
		/// Uses the same round trip as Clone(). With doNewCode, the copy then gets a fresh id. It
		/// then no longer shares the source's id, which DatamodelFieldCode turns into the column
		/// code.
		/// </summary>
		public FieldItem Clone(Boolean doNewCode)
		{			
			FieldItem item;
			item = (FieldItem)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(this), GetType());
			if (doNewCode) { item.IdUniqueSeed(); }
			return item;
		}

		/// <summary>
		/// Returns a new item read from the source and leaves this instance unchanged. An http or
		/// https address, matched after lower-casing, is loaded into an XmlDocument whose
		/// XmlResolver is null, so external references in it are not fetched. Its XML text then
		/// goes through SerializeStringRead. Any other string is read as a file path by
		/// XmlFileRead.
		/// </summary>
		public FieldItem SerializeFileRead(string filename)
		{			
			if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
			{
				System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
				xml.XmlResolver = null;
				xml.Load(filename);
				string src = xml.InnerXml;
				return SerializeStringRead(src);
			}
			return (FieldItem)galrarix.Library.Serialize.XmlFileRead(filename, GetType());
		}

		public void SerializeFileWrite(string filename)
		{			
			galrarix.Library.Serialize.XmlFileWrite(filename, this);
		}

		/// <summary>
		/// For an empty buffer, this returns a default item with a fresh id and never calls the
		/// reader.
		/// </summary>
		public FieldItem SerializeStringRead(string buffer)
		{			
			if (buffer.Length == 0) return new FieldItem();
			return (FieldItem)galrarix.Library.Serialize.XmlStringRead(buffer, GetType());
		}

		public string SerializeStringWrite()
		{			
			return galrarix.Library.Serialize.XmlStringWrite(this);
		}
	}
}
