/*
 * Defines the plain data shapes passed between the web front end and the query engine, in three
 * namespaces: query-block responses, a language-tagged dictionary, and the query-builder state.
 * Most types are public-field classes with XML type attributes, and several have JSON read and
 * write helpers built on Newtonsoft.Json; each read helper returns a new object rather than
 * filling the one it is called on. Main is the root of the builder state. It holds the session,
 * mode, display lists and command query, can deep-copy itself through an XML round trip, and
 * resolves placeholder filter values of a sub-query against its parent query. The display filter
 * attributes convert between the web operator enum and the command filter operator, storing null
 * and blank tests as keyword values in the filter's value list.
 */
using System;
using System.Collections.Generic;
using galrarix.Types;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Query.Publish;
using galrarix.Library;
using galrarix.Engine;
using Command = galrarix.Query.Command;

namespace galrarix.WebApp.QueryBlock
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	/// <summary>
	/// One formatting entry addressed by a row and column pair. The two-argument constructor sets
	/// only the position, so meth and value stay null and count stays 0.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBlock", TypeName = "ResponseItemResultCatFormat")]
	public class ResponseItemResultCatFormat
	{
		public string meth;
		public int row;
		public int col;
		public int count;
		public string value;

		public ResponseItemResultCatFormat() {}
		public ResponseItemResultCatFormat(int row, int col)
		{
			this.row = row;
			this.col = col;
		}
		public ResponseItemResultCatFormat(string meth, int row, int col, int count, string value)
		{
			this.meth = meth;
			this.row = row;
			this.col = col;
			this.count = count;
			this.value = value;
		}
	}


	/// <summary>
	/// Header, data and total settings for one result column. String fields start as empty strings
	/// rather than null, so serializers write empty values instead of omitting or nulling them.
	/// headerWidth starts at -1 rather than 0.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBlock", TypeName = "ResponseItemResultMetaColumns")]
	public class ResponseItemResultMetaColumns
	{
		public string code;
		public string map = "";
		public string headerText = "";
		public int headerWidth = -1;
		public string headerAlign = "";
		public string headerFC = "";
		public string headerBC = "";

		public string dataFormat = "";
		public string dataAlign = "";
		public bool dataIsHtml = false;
		public string totalText = "";
		public string totalFormula = "";
		public string totalFormat = "";
		public string totalAlign = "";
		public string totalFC = "";
		public string totalBC = "";

		public ResponseItemResultMetaColumns() { }
	}

	/// <summary>
	/// Result metadata. The columns list is created with the object, so callers can add to it
	/// without a null check. The counters and hasTotal start at their defaults of 0 and false.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBlock", TypeName = "ResponseItemResultMeta")]
	public class ResponseItemResultMeta
	{
		public string code = "";
		public List<ResponseItemResultMetaColumns> columns = new List<ResponseItemResultMetaColumns>();
		public int recordCount;
		public int rowCount;
		public int colCount;
		public int rowAdjAt;
		public int rowAdjCount;
		public bool hasTotal;

		public ResponseItemResultMeta() { }
	}

	/// <summary>
	/// Unlike most lists in this file, meta and format start null here, so consumers must check
	/// them before use.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBlock", TypeName = "ResponseItemResult")]
	public class ResponseItemResult
	{
		public int rowCount;
		public string valueType;
		public string valueStr;
		public double valueNum;
		public double seconds;
		public ResponseItemResultMeta meta;
		public List<ResponseItemResultCatFormat> format;

		public ResponseItemResult() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBlock", TypeName = "ResponseItem")]
	public class ResponseItem
	{
		public string code = "";
		public string sheet = "";
		public int row;
		public int col;
		public string errMess;
		public ResponseItemResult result;

		public ResponseItem() { }
		/// <summary>
		/// Copies only the addressing fields from the query. errMess and result stay null until the
		/// response is filled.
		/// </summary>
		public ResponseItem(QueryItem query)
		{
			code = query.code;
			sheet = query.sheet;
			row = query.row;
			col = query.col;
		}
	}

	[XmlType(Namespace = "WebApp.QueryBlock", TypeName = "ResponseList")]
	public class ResponseList
	{
		public List<ResponseItem> items = new List<ResponseItem>();

		public ResponseList() { }
		// JSON
		public ResponseList SerializeStringReadJson(string json)
		{
			return (ResponseList) Newtonsoft.Json.JsonConvert.DeserializeObject(json, GetType());
		}
		/// <summary>
		/// indent true selects Formatting.Indented, which gives multi-line output; the default
		/// false gives compact single-line JSON.
		/// </summary>
		public string SerializeStringWriteJson(bool indent = false)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, indent ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
		}
	}
}
namespace galrarix.WebApp.Dictionary
{
	using System;
	using System.Xml.Serialization;
	using System.Collections.Generic;

	/// <summary>
	/// The XML type name set here differs from the class name, so the XML contract follows the
	/// attribute rather than the class name.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.Dictionary", TypeName = "DictionayItem")]
	public class Item
	{
		public string code = "";
		public string id = "";
		public string caption = "";

		public Item() { }
	}

	/// <summary>
	/// Inside this class, List&lt;Item&gt; still resolves to the generic collection, because a type
	/// argument is given and this class takes none.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.Dictionary", TypeName = "List")]
	public class List
	{
		public string languageCode = "";
		public List<Item> items = new List<Item>();
		public List() { }

		// JSON
		public List SerializeStringReadJson(string json)
		{
			return (List) Newtonsoft.Json.JsonConvert.DeserializeObject(json, GetType());
		}
		public string SerializeStringWriteJson(bool indent = false)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, indent ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
		}
	}
}

namespace galrarix.WebApp.QueryBuilder
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using Newtonsoft.Json;


	/// <summary>
	/// Settings for one end of a date lookup. The offsetDate initializer reads DateTime.Now each
	/// time an instance is built, including when a deserializer creates it. If the input has no
	/// offsetDate, the field therefore keeps the construction time. result starts at
	/// default(DateTime), which is DateTime.MinValue.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "LookupDateItem")]
	public class LookupDateItem
	{
		public bool isUtc = false;
		public double offsetMinutes = 0;
		public double offsetHours = 0;
		public bool offsetNow = false;
		public double offsetDays = 0;
		public double offsetWeeks = 0;
		public int offsetMonths = 0;
		public int offsetYears = 0;
		public ResolverDates.Options options;
		public ResolverDates.OptionsTime optionsTime;
		public DateTime offsetDate = DateTime.Now;
		public DateTime result;
		public bool isRelativeDate = false;
		public bool active = true;
		public string rawDateBuf = "";
		public string timePortion = "";
		public string errorMessage = "";

		public LookupDateItem() { }
	}

	/// <summary>
	/// from and to each get their own new LookupDateItem, so the two ends never share an instance
	/// after construction.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "LookupDateState")]
	public class LookupDateState
	{
		public bool isUtc = false;
		public bool allMode = false;
		public bool resolve = true;
		public bool showTime = true;
		public LookupDateItem from = new LookupDateItem();
		public LookupDateItem to = new LookupDateItem();

		public LookupDateState() { }

		// JSON
		public LookupDateState SerializeStringReadJson(string json)
		{
			return (LookupDateState) JsonConvert.DeserializeObject(json, GetType());
		}
		public string SerializeStringWriteJson(bool indent = false)
		{
			return JsonConvert.SerializeObject(this, indent ? Formatting.Indented : Formatting.None);
		}
	}

	/// <summary>
	/// index and displayIndex start at -1 rather than 0, so an unset item cannot be mistaken for
	/// position 0.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "ActionMoveItem")]
	public class ActionMoveItem
	{
		public string source = "";
		public string target = "";
		public int index = -1;
		public int displayIndex = -1;
		public string codePath = "";
		public string category = "";

		public ActionMoveItem() { }
	}

	/// <summary>
	/// All three members are created non-null, so a move deserialized from partial JSON still has
	/// objects to read.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "ActionMove")]
	public class ActionMove
	{
		public ActionMoveItem move = new ActionMoveItem();
		public ActionMoveItem moveTo = new ActionMoveItem();
		public Command.Item query = new Command.Item();

		public ActionMove() { }

		// JSON
		public ActionMove SerializeStringReadJson(string json)
		{
			return (ActionMove) JsonConvert.DeserializeObject(json, GetType());
		}
		public string SerializeStringWriteJson(bool indent = false)
		{
			return JsonConvert.SerializeObject(this, indent ? Formatting.Indented : Formatting.None);
		}
	}

	/// <summary>
	/// move stays null unless it is assigned or deserialized, so handlers must check it before use.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Action")]
	public class Action
	{
		public string code = "";
		public ActionMove move;
		public Action() { }
	}

	/// <summary>
	/// Root of the builder state. action starts null while every other member is created up front.
	/// Clear later replaces action with an empty Action.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Main")]
	public class Main
	{
		public Action action;
		public Session session = new Session();
		public Response response = new Response();
		public Mode mode = new Mode();
		public Display display = new Display();
		public Command.Item query = new Command.Item();

		public Main() { }

		// JSON
		public Main SerializeStringReadJson(string json)
		{
			return (Main) JsonConvert.DeserializeObject(json, GetType());
		}
		public string SerializeStringWriteJson(bool indent = false)
		{
			return JsonConvert.SerializeObject(this, indent ? Formatting.Indented : Formatting.None);
		}

		/// <summary>
		/// For every value of every filter in query whose text contains a placeholder marker,
		/// resolves that text against the parent query and writes the result back into the value.
		/// Values with no marker are left as they are, and their unresolvedValue is not set.
		/// </summary>
		public void SubQueryResolve()
		{
			foreach (Command.FilterItem fi in query.filter.items)
			{
				foreach (Command.FilterValue fv in fi.items)
				{
					string raw = fv.value;
					// The markers "{@" and "{%" are the same prefixes DisplayFilterRefItem uses
					// when it builds refName. A value such as "{@Region}" is therefore picked up
					// here.
					if (raw.Contains("{@") || raw.Contains("{%") || raw.Contains("_Expression("))
					{
						// The original text is saved before raw is overwritten. Without this, the
						// placeholder would be lost once the resolver replaces it.
						fv.unresolvedValue = raw;
						// Resolves against mode.subQuery.parentQuery, so this needs mode.subQuery
						// and its parentQuery to be set. The resolver returns its result through
						// ref raw, which is copied back on the next line.
						Filter.NamedFilterResolver(this.mode.subQuery.parentQuery, fi, ref raw, true, false, false);
						fv.value = raw;
					}
				}
			}
		}

		/// <summary>
		/// In sub-query mode this returns the separately stored resolved sub-query, not query. That
		/// can be null if SubQueryResolvedSet has not been called since the object was built or
		/// deserialized.
		/// </summary>
		public Command.Item SelectTreeQueryGet()
		{
			if (mode.isSubQuery)
			{
				return mode.subQuery.SubQueryResolvedGet();
			}
			else
			{
				return query;
			}
		}

		/// <summary>
		/// Resets only the per-request parts: action, response and display. session, mode and query
		/// carry over.
		/// </summary>
		public void Clear()
		{
			action = new Action();
			response = new Response();
			display = new Display();
		}

		/// <summary>
		/// Builds "_QB_" followed by the session Guid in its default hyphenated form, for example
		/// "_QB_" plus a 36-character id. The part changes only when session.id changes, as it does
		/// in Clone(true).
		/// </summary>
		public string QueryUrlPartGet()
		{
			return "_QB_" + session.id.ToString();
		}

		/// <summary>
		/// Deep-copies through an XML write and read, so the copy shares no objects with the
		/// original. Anything XML serialization skips, such as private fields and read-only
		/// properties, is not carried over.
		/// </summary>
		public Main Clone(bool newId)
		{
			string buf = SerializeStringWrite();
			Main ret = SerializeStringRead(buf);
			// With newId true the copy gets a fresh session id, so its QueryUrlPartGet differs
			// from the original's. With false, both objects report the same id.
			if (newId)
				ret.session.id = Guid.NewGuid();
			return ret;
		}
		/// <summary>
		/// An empty buffer yields a new Main with a fresh session id instead of an XML parse error.
		/// A null buffer throws at the Length check.
		/// </summary>
		public Main SerializeStringRead(string buffer)
		{
			if (buffer.Length == 0)
				return new Main();
			return (Main) Serialize.XmlStringRead(buffer, GetType());
		}
		public string SerializeStringWrite()
		{
			return Serialize.XmlStringWrite(this);
		}
	}

	/// <summary>
	/// The nested enums in this file use StringEnumConverter, so JSON carries their names, such as
	/// "Warning", rather than their numbers.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Response")]
	public class Response
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Response.Category")]
		public enum Category { None=0, Info, Warning, Error, WebHook, AccessDenied, LicenseIssue };

		public Category category;
		public string title = "";
		public string message = "";
		public string url = "";

		public Response() { }
	}

	/// <summary>
	/// id gets a new Guid on every construction, while userSessionId starts as Guid.Empty.
	/// Deserialization overwrites either one when the input includes it.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Session")]
	public class Session
	{
		public bool isDarkTheme = false;
		public Guid id = Guid.NewGuid();
		public Guid userSessionId = Guid.Empty;
		public string languageCode = "";
		public string title = "";
		public string pubCode = "";
		public string addParams = "";
		public string regCode = "";
		public string callbackType = "";
		public string callback = "";
		public SessionState state = new SessionState();

		public Session() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "SessionState")]
	public class SessionState
	{
		public string selectCode = "";
		public int outputDisplayIndex = -3; 
		public int filterDisplayIndex = -3; 

		public SessionState() { }
	}

	/// <summary>
	/// subQuery starts null. When isSubQuery is set, SelectTreeQueryGet reads it, and
	/// SubQueryResolve reads it as well, so it must be assigned before either call.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Mode")]
	public class Mode
	{
		public bool isSubQuery = false;
		public SubQuery subQuery;

		public Mode() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "SubQuery")]
	public class SubQuery
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "SubQuery.Category")]
		public enum Category { None=0, Filter, Output, Union };

		public Guid parentId = Guid.Empty;
		public Category category;
		public Command.Item parentQuery;
		public DisplayFilterRefList refList = new DisplayFilterRefList();
		
		/// <summary>
		/// Because this field is private, XmlSerializer and Json.NET's default settings both skip
		/// it. After Clone or a JSON round trip it is null until SubQueryResolvedSet is called
		/// again.
		/// </summary>
		private Command.Item _subQueryResolved = null;
		public Command.Item SubQueryResolvedGet()
		{
			return _subQueryResolved;
		}
		public void SubQueryResolvedSet(Command.Item subQueryResolved)
		{
			_subQueryResolved = subQueryResolved;
		}

		public SubQuery() { }
	}

	/// <summary>
	/// All five display sections are created with the object, so the front end can fill them
	/// without null checks.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "Display")]
	public class Display
	{
		public DisplayFilterList filter  = new DisplayFilterList();
		public DisplayOutputList output = new DisplayOutputList();
		public DisplaySelectList select = new DisplaySelectList();
		public DisplayUrl url = new DisplayUrl();
		public DisplayPreview preview = new DisplayPreview();

		public Display()  { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayUrl")]
	public class DisplayUrl
	{
		public string lookupBase = "";
		public string querySeed = "";

		public DisplayUrl() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayPreview")]
	public class DisplayPreview
	{
		public string url = "";
		/// <summary>
		/// Preview row limit defaults to 20000 when the input does not set it.
		/// </summary>
		public int rowLimit = 20000;

		public DisplayPreview() { }
	}

	/// <summary>
	/// A named reference that can be inserted into a filter value. Its refName is the placeholder
	/// text that Main.SubQueryResolve detects.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterRefItem")]
	public class DisplayFilterRefItem
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterRefItem.Category")]
		public enum Category { None=0, Filter, Output };
		
		public Category category;
		public string name = "";
		public string refName = "";
		public string caption = "";
		public int index = -1;
		public string resolved = "";

		public DisplayFilterRefItem() { }
		public DisplayFilterRefItem(Category category, string name, string caption, int index, string resolved)
		{
			this.category = category;
			this.name = name;

			if (category == Category.Filter)
				this.refName = "{@" + name + "}";
			else if (category == Category.Output)
				this.refName = "{%" + name + "}";
			else
				this.refName = name;

			this.caption = caption;
			this.index = index;
			this.resolved = resolved;
		}
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterRefList")]
	public class DisplayFilterRefList
	{
		public List<DisplayFilterRefItem> items = new List<DisplayFilterRefItem>();

		public DisplayFilterRefList() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItemStyle")]
	public class DisplayFilterItemStyle
	{
		public string valueEdit1 = "";
		public string valueEdit2 = "";
		public string valueRef1 = "";
		public string valueRef2 = "";
		public string details = "";
		public string row = "";

		public DisplayFilterItemStyle() { }
	}

	/// <summary>
	/// Editable attributes of one filter row. op defaults to All, and the methods below map it to
	/// and from the command filter's operator and values.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItemAttr")]
	public class DisplayFilterItemAttr
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItemAttr.SelectMode")]
		public enum SelectMode { Default=0, AutoComplete, DropDownList };

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItemAttr.SubQueryMode")]
		public enum SubQueryMode { Restrict=0, LookupOnly, LookupAndRestrict };

		public DisplayFilterOperatorWeb op  = DisplayFilterOperatorWeb.All;
		public string description = "";
		public string comments = "";

		public bool isHidden = false;
		public bool isPromptOnly = false;
		public SelectMode selectMode = SelectMode.Default;

		public bool isRange = true;
		public bool isPickListStatic = false;
		public bool isPickListShowDesc = false;
		public string isPickListShowDescSep = "";
		public string isPickListCustomDesc = "";

		public bool isPickListMultiSelect = false;
		public bool isPickListAllowAnyValues = false;
		public bool isMandatory = false;
		public bool isLocked = false;
		public bool isRemoveAll = false;
		public bool isOutputSeries = false;
		public bool isApplyToJoinOnly = false;
		public bool isExFilterMapping = false;

		public Command.Logic logic;
		public int bracketOpen = 0;
		public int bracketClose = 0;
		public bool ignorCase = false;
		public Command.FilterBehaviour behaviour;
		public Command.FilterHaving having;
		public bool isApplyToJon = false;

		public bool subQueryActive = false;
		public SubQueryMode subQueryMode = SubQueryMode.Restrict;
		public bool subQueryUseFirstValue = false;

		// Calculation
		public string hasWidth = "";
		public string calc = "";
		public Command.FilterCalcFunc funcOption;
		public int textSegmentStart = 0;
		public int textSegmentLength = 0;
		public string options = "";

		public DisplayFilterItemAttr() { }

		/// <summary>
		/// Rewrites the filter so it tests for the given keyword. It replaces any existing values
		/// rather than adding to them.
		/// </summary>
		void _OperatorConvertGet(string keyword, galrarix.Query.QueryMode mode, Command.FilterItem fi)
		{
			// If the filter accepts only single values in this mode, or it currently holds exactly
			// one value, it becomes Equal with one keyword value. For example, IsNull gives Equal
			// with the single value "<null>".
			if (Filter.SingleValuesOnly(fi, mode) || fi.items.Count == 1)
			{
				fi.items.Clear();
				fi.op = Command.FilterOperator.Equal;
				fi.items.Add(new Command.FilterValue(keyword));
				return;
			}

			// Otherwise the keyword fills both ends of a Between, which gives two values such as
			// "<blank>" and "<blank>".
			fi.op = Command.FilterOperator.Between;
			fi.items.Clear();
			fi.items.Add(new Command.FilterValue(keyword)); // add left first value
			fi.items.Add(new Command.FilterValue(keyword)); // add right first value
		}

		/// <summary>
		/// Writes op into the command filter. The eight null, blank and zero tests become keyword
		/// values through _OperatorConvertGet, with a "!" prefix for the negated forms. Any other
		/// op is matched to a command operator by name, and if no name matches, the filter falls
		/// back to Between.
		/// </summary>
		public void OperatorConvertGet(galrarix.Query.QueryMode mode, Command.FilterItem fi)
		{
			if (op == DisplayFilterOperatorWeb.IsNull)
			{
				_OperatorConvertGet("<null>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.IsBlank)
			{
				_OperatorConvertGet("<blank>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.IsNullOrBlank)
			{
				_OperatorConvertGet("<null_or_blank>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.IsNullOrZero)
			{
				_OperatorConvertGet("<null_or_zero>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.NotIsNull)
			{
				_OperatorConvertGet("!<null>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.NotIsBlank)
			{
				_OperatorConvertGet("!<blank>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.NotIsNullOrBlank)
			{
				_OperatorConvertGet("!<null_or_blank>", mode, fi);
				return;
			}
			if (op == DisplayFilterOperatorWeb.NotIsNullOrZero)
			{
				_OperatorConvertGet("!<null_or_zero>", mode, fi);
				return;
			}
			
			// Matching compares enum names as text, so only operators whose names appear in both
			// enums carry over. The filter's values are not changed on this path.
			Type et = typeof(Command.FilterOperator);
			foreach (Command.FilterOperator o in Enum.GetValues(et))
			{
				if (o.ToString().Equals(op.ToString()))
				{
					fi.op = o;
					return;
				}
			}
			fi.op = Command.FilterOperator.Between;
		}

		/// <summary>
		/// Reverse of OperatorConvertGet: reads the command filter and sets op. It first looks for
		/// a keyword in the first value, then falls back to matching operator names.
		/// </summary>
		public void OperatorConvertSet(Command.FilterItem fi)
		{
			// A keyword is checked for only when the first value is non-empty and contains both
			// "<" and ">". TrimEnd removes trailing spaces only, so "<null> " matches but "
			// <null>" does not.
			if (fi.items.Count > 0 && !string.IsNullOrEmpty(fi.items[0].value) && fi.items[0].value.Contains("<") && fi.items[0].value.Contains(">"))
			{
				string k = fi.items[0].value.TrimEnd();
				if (k.Equals("<null>"))
				{
					op = DisplayFilterOperatorWeb.IsNull;
					return;
				}
				if (k.Equals("<blank>"))
				{
					op = DisplayFilterOperatorWeb.IsBlank;
					return;
				}
				if (k.Equals("<null_or_blank>"))
				{
					op = DisplayFilterOperatorWeb.IsNullOrBlank;
					return;
				}
				if (k.Equals("<null_or_zero>"))
				{
					op = DisplayFilterOperatorWeb.IsNullOrZero;
					return;
				}
				if (k.Equals("!<null>"))
				{
					op = DisplayFilterOperatorWeb.NotIsNull;
					return;
				}
				if (k.Equals("!<blank>"))
				{
					op = DisplayFilterOperatorWeb.NotIsBlank;
					return;
				}
				if (k.Equals("!<null_or_blank>"))
				{
					op = DisplayFilterOperatorWeb.NotIsNullOrBlank;
					return;
				}
				if (k.Equals("!<null_or_zero>"))
				{
					op = DisplayFilterOperatorWeb.NotIsNullOrZero;
					return;
				}
			}

			// When no keyword matches, op is set by comparing operator names as text. If nothing
			// matches, op becomes Between.
			Type et = typeof(Command.FilterOperator);
			foreach (DisplayFilterOperatorWeb o in Enum.GetValues(et))
			{
				if (o.ToString().Equals(fi.op.ToString()))
				{
					op = o;
					return;
				}
			}
			op = DisplayFilterOperatorWeb.Between;
		}

	}





	/// <summary>
	/// One filter row as shown in the web builder. filterIndex and displayIndex start at -1 until
	/// the row is placed.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItem")]
	public class DisplayFilterItem
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItem.Category")]
		public enum Category { None = 0, Mode = 1, Product = 2, SuperField = 3, Table = 4, Mandatory = 5, Normal = 6 };

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterItem.LookupCategory")]
		public enum LookupCategory { None = 0, Generic, Table, Date, DateTime, Period };

		public Category category;
		public Schema.Field.CalDataType dataType;
		public Schema.Field.CalDataTypeBase dataTypeBase;

		public int filterIndex = -1;
		public int displayIndex = -1;
		/// <summary>
		/// id is a read-only alias of filterIndex. XmlSerializer skips it, and Json.NET writes it
		/// but cannot set it on read, so filterIndex is the value that round-trips.
		/// </summary>
		public int id { get { return filterIndex; } }

		public string code = "";
		public string caption = "";
		public string name = "";
		public string lookupUrl = "";
		public string icon = "";
		public string value1 = "";
		public string value2 = "";

		public string value1Org = "";
		public string value2Org = "";
		public string details = "";
		public DisplayFilterRefList refList = new DisplayFilterRefList();
		public DisplayFilterItemStyle style = new DisplayFilterItemStyle();
		public DisplayFilterItemAttr attr = new DisplayFilterItemAttr();

		public DisplayFilterItem() { }
		/// <summary>
		/// Sets only displayIndex, so filterIndex and id stay -1.
		/// </summary>
		public DisplayFilterItem(int displayIndex)
		{
			this.displayIndex = displayIndex;
		}
	}

	/// <summary>
	/// TopMode has no explicit values, so None is 0 and is the default for topMode.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterOptions")]
	public class DisplayFilterOptions
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterOptions.topMode")]
		public enum TopMode { None, TopRows, TopPercentage };

		public TopMode topMode;
		public int topRows;
		public int topPercentage;
		public bool suppressZeroRows;
		public bool suppressRepeatUpToColActive;
		public int suppressRepeatUpToCol;
		public bool selectDistinct;

		public DisplayFilterOptions() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayFilterList")]
	public class DisplayFilterList
	{
		public DisplayFilterOptions options = new DisplayFilterOptions();
		public List<DisplayFilterItem> items = new List<DisplayFilterItem>();

		public DisplayFilterList() { }
	}


	/// <summary>
	/// Output column attributes. filterMapReturnVal defaults to UniqueCode, not the zero member
	/// UniqueCodeMapRaw, so a constructed object differs from the enum's default value.
	/// filterMapDriver's default, UniqueCode, is that enum's zero member.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr")]
	public class DisplayOutputItemAttr
	{
		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.Visibility")]
		public enum Visibility { Visible = 0, Hidden, Obscured };

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.NumberOptions")]
		public enum NumberOptions { None = 0, Absolute, ReverseSign, Scale };

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.TextOption")]
		public enum TextOption { None = 0, Segment };

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.StyleAlignment")]
		public enum StyleAlignment { Default=0, Left, Center, Right};

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.FilterMapOp")]
		public enum FilterMapOp { None=0, FilterMapping, CustomList};

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.FilterMapReturnVal")]
		public enum FilterMapReturnVal { UniqueCodeMapRaw=0, UniqueCode, Description, Group, Code, Category}

		[Serializable]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemAttr.FilterMapDriver")]
		public enum FilterMapDriver { UniqueCode=0, Group, Category }

		public string description = "";
		public bool descriptionCustom = false;
		public Schema.Field.CalDataType dataType;
		public Visibility visibility = Visibility.Visible;
		public Command.OutputFunction outputFunc;
		public NumberOptions optionNum = NumberOptions.None;
		public double optionNumScale = 0.0;
		public TextOption optionTxt = TextOption.None;
		public int optionTxtSegStart = 0;
		public int optionTxtSegLength = 0;
		public Command.OutputCalcFunc optionDate;
		public bool showNulls = false;
		public Schema.Field.OutputShowTotal showTotal;
		public FilterMapOp filterMapOp = FilterMapOp.None;
		public string filterMapList = "";
		public string filterMapCustom = "";
		public FilterMapReturnVal filterMapReturnVal = FilterMapReturnVal.UniqueCode;
		public FilterMapDriver filterMapDriver = FilterMapDriver.UniqueCode;
		public bool styleCustom = false;
		public int styleWidth;
		public Color styleBc;
		public Color styleFc;
		public StyleAlignment styleAlignment = StyleAlignment.Default;
		public Command.OutputFormat format;
		/// <summary>
		/// Created empty with the object, so categories can be added without a null check.
		/// </summary>
		public List<DisplayOutputFilteredItem.Category> filtered = new List<DisplayOutputFilteredItem.Category>();
		
		public DisplayOutputItemAttr() { }
	}

	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItemStyle")]
	public class DisplayOutputItemStyle
	{
		public string details = "";
		public string caption = "";

		public DisplayOutputItemStyle() { }
	}

	/// <summary>
	/// One output column. id is a read-only alias of outputIndex, which starts at -1, so only
	/// outputIndex is restored when deserialized.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputItem")]
	public class DisplayOutputItem
	{
		public Schema.Field.CalDataType dataType;
		public Schema.Field.CalDataTypeBase dataTypeBase;

		public int outputIndex = -1;
		public int id { get { return outputIndex; } }
		public string codePath = "";
		public string caption = "";
		public string name = "";
		public string icon = "";
		public string details = "";
		public DisplayOutputItemStyle style = new DisplayOutputItemStyle();
		public DisplayOutputItemAttr attr = new DisplayOutputItemAttr();

		public DisplayOutputItem() { }
	}


	/// <summary>
	/// Items, sorting, filtered and unions are all created with the list, so a new output section
	/// is complete but empty.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "WebApp.QueryBuilder", TypeName = "DisplayOutputList")]
	public class DisplayOutputList
	{
		public List<DisplayOutputItem> items = new List<DisplayOutputItem>();
		public DisplayOutputSorting sorting = new DisplayOutputSorting();
		public DisplayOutputFiltered filtered = new DisplayOutputFiltered();
		public DisplayOutputUnions unions = new DisplayOutputUnions();

		public DisplayOutputList() { }
	}
}
