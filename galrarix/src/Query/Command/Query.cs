/*
 * Holds the serializable query command model. An Item carries mode, service, product and table
 * codes, filters, outputs, drill, union, a nested cascade and an annotation spec, and a List holds
 * several Items. Storage uses Serialize's XML helpers, a JSON fallback on read, and a compressed
 * XML form built from a token table that reading reverses. Copies are made by a write-and-read
 * round trip, so XmlIgnore fields such as status and details drop out unless Clone(true) copies
 * them back. Annotation settings live as tagged text in annotate, parsed by AnnotationsGet and
 * rebuilt by AnnotationsBuildMetaBuffer.
 */
using galrarix.Library;
using galrarix.Schema;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace galrarix.Query.Command {
	using Data = global::galrarix.Library.Data;
	/// <summary>
	/// Per-code state for annotation expressions, looked up through
	/// AnnotationExpressionControl.Find. isDefault starts true, so a new item can answer empty-code
	/// lookups.
	/// </summary>
	public class AnnotationExpressionControlItem {
		public bool isDefault = true;
		public string code = "";
		public bool outputsPresent = false;
		public int overallCount = -1;
		public string[] lastList;
		public Annotation annotation = null;
		public string hintAdd = "";
		public string hintLast = "";

		public AnnotationExpressionControlItem (string code) {
			this.code = code;
		}
	}

	public class AnnotationExpressionControl {
		public int id = 0;
		public List<AnnotationExpressionControlItem> items = new List<AnnotationExpressionControlItem>();
		public string lastAddHint = "";
		public string lastLastHint = "";

		public AnnotationExpressionControl() {
		}

		/// <summary>
		/// Returns the first item whose code equals the argument, case-sensitive. Only when the
		/// requested code is empty and nothing matched does it fall back to the first item flagged
		/// isDefault; otherwise it returns null. An empty list returns null at once.
		/// </summary>
		public AnnotationExpressionControlItem Find (string code) {
			if (items.Count == 0) return null;
			if (items.Count == 1) {
				if (items[0].code.Equals(code)) return items[0];
			}
			for (int c = 0; c < items.Count; c++) {
				if (items[c].code.Equals(code)) return items[c];
			}
			if (code.Length == 0) {
				for (int c = 0; c < items.Count; c++) {
					if (items[c].isDefault) return items[c];
				}
			}
			return null;
		}

	}

	/// <summary>The annotation attributes</summary>
	[Serializable()]
	[XmlType (Namespace = "Query", TypeName = "QueryAnnotation")]
	public class Annotation {
		/// <summary>
		/// These values mirror the Mode tag text written by AnnotationsBuildMetaBuffer; None means
		/// no annotation.
		/// </summary>
		public enum Mode { None, ReportLevel, AllFilters, Selected };
		public Mode mode = Mode.None;
		public string code = "";
		public string list = "";
		/// <summary>
		/// listParsed is list after AnnotationsParse, where %name output references have become
		/// fN:name. hasOutputs is set when it contains a colon.
		/// </summary>
		public string listParsed = "";
		public double clearDays = 0;
		public int rowLimit = 0;
		public bool hasOutputs = false;
		public string taskList = "";
		public string taskOptions = "";

		public Annotation () {
		}

		/// <summary>
		/// Deep copy by an XML round trip. An empty serialization gives a fresh default Annotation
		/// instead of a parse.
		/// </summary>
		public Annotation Clone() {
			string buffer = Serialize.XmlStringWrite(this);
			if (buffer.Length == 0) return new Annotation();
			return (Annotation)Serialize.XmlStringRead(buffer, GetType());
		}

		/// <summary>
		/// Returns the XML form, or the exception message if serialization fails, so it never
		/// throws.
		/// </summary>
		public override string ToString () {
			try {
				return Serialize.XmlStringWrite (this);
			} catch (Exception e) {
				return e.Message;
			}
		}

	}

	/// <summary>The grand-daddy definition of a query</summary>
	[Serializable()]
	[XmlType (Namespace = "Query", TypeName = "QueryCommandItem")]
	public class Item {
		/// <summary>
		/// These attribute names are what the compressed form's token table matches, e.g. "
		/// Qmode=\"" and " Table=\"". Renaming one changes the compressed output and which
		/// compressed strings read back.
		/// </summary>
		[XmlAttribute("Qmode")]
		public QueryMode mode = QueryMode.None;
		[XmlAttribute("debug")]
		public bool debug = false;

		[XmlAttribute("Service")]
		public string serviceCode = "";

		[XmlAttribute("Product")]
		public string productCode = "";

		[XmlAttribute("Table")]
		public string tableCode = "";

		[XmlAttribute("resolve")]
		public bool resolve = true;

		[XmlElement("Options")]
		public Options options = null;

		[XmlElement("Filters")]
		public FilterList filter = new FilterList();

		[XmlElement("Outputs")]
		public OutputList output = new OutputList();

		[XmlElement("Drill")]
		public Drill drill = null;

		[XmlElement("Union")]
		public Union union = null;

		[XmlElement("Cascade")]
		public Item cascade = null;

		/// <summary>
		/// status and details are skipped by both serializers, so every round-trip clone loses
		/// them. Clone(true) copies details back by reference but never status.
		/// </summary>
		[XmlIgnore]
		[JsonIgnore]
		public Status.Item status = new Status.Item();

		[XmlAttribute("annotate")]
		public string annotate = "";

		[XmlIgnore]
		[JsonIgnore]
		public object details = null;

		/// <summary>
		/// Display label for each QueryMode; any value outside the listed cases gives "Unknown".
		/// </summary>
		public string modeDescription () {
			switch (this.mode) {
				case QueryMode.None:
					return "None";
				case QueryMode.Detail:
					return "Detail Report";
				case QueryMode.Summary:
					return "Summary Report";
				case QueryMode.Aggregation:
					return "Aggregations";
				case QueryMode.Reference:
					return "Reference";
				case QueryMode.Task:
					return "Task";
				case QueryMode.Lookup:
					return "Lookup";
				case QueryMode.Writeback:
					return "Write-Back";
				default:
					return "Unknown";
			}
		}

		public Item() {
		}
		/// <summary>
		/// Leaves serviceCode empty, which the compressed form drops entirely as Service="".
		/// </summary>
		public Item (QueryMode mode, string productCode, string tableCode) {
			this.mode = mode;
			serviceCode = "";
			this.productCode = productCode;
			this.tableCode = tableCode;
		}
		public Item(QueryMode mode, string serviceCode, string productCode, string tableCode) {
			this.mode = mode;
			this.serviceCode = serviceCode;
			this.productCode = productCode;
			this.tableCode = tableCode;
		}

		/// <summary>Detect the specified query item formats whether is partially done being defined/PRELOADED at the query server</summary>
		public bool PreloadDetect (out bool unionIsPresent) {
			bool result = false;
			unionIsPresent = false;
			// An active union alone decides the result and sets unionIsPresent. Expression outputs
			// are scanned only otherwise.
			if (this.union != null && this.union.Active()) {
				result = true;
				unionIsPresent = true;
			} else {
				// The cheap Contains("Row") test guards the four row-function checks. Any
				// exception during the scan is swallowed, and result keeps whatever was found
				// before it.
				try {
					for (int c = 0; c < output.items.Count; c ++) {
						if (output.items[c].function == OutputFunction.Expression && output.items[c].expression != null && output.items[c].expression.buffer.Contains("Row")) {
							if (output.items[c].expression.buffer.Contains("RowAdd(") || output.items[c].expression.buffer.Contains("RowAddAfter(") || output.items[c].expression.buffer.Contains("RowHeader(") || output.items[c].expression.buffer.Contains("RowHeaderAfter(")) {
								result = true;
								break;
							}
						}
					}
				} catch {
				}
			}
			// With the <InjectFormatting/> hint, the serialized outputs are searched for a group
			// list, a _format marker or negR=1.
			if (!result && options != null && options.hints.Length > 0 && options.hints.Contains("<InjectFormatting/>")) {
				var outputBuffer = output.ToString();
				if (outputBuffer.Contains (" group=\"[") || outputBuffer.Contains ("_format") || outputBuffer.Contains ("negR=1")) result = true;
			}
			return result;
		}

		/// <summary>
		/// options is null on items built without it, and then nothing is active.
		/// </summary>
		public bool OptionsActive() {
			if (options == null) return false;
			return options.Active();
		}

		/// <summary>Retrieve a cascade item from the command.  May return null.</summary>
		public Item OptionsQueryCascadeGet() {
			if (options == null) return null;
			// buffer is the text between the "<QueryCascade:" and "_>" markers in the hints. It is
			// decoded with Data.DecryptBase64 and parsed by SerializeStringRead, so a decoded text
			// under 12 characters gives a default Summary item rather than null.
			if (Strings.FindBlock("<QueryCascade:", "_>", ref options.hints, out string pk, out string buffer)) {
				buffer = Data.DecryptBase64(buffer);
				Item result = new Item();
				return result.SerializeStringRead(buffer);
			} else {
				return null;
			}
		}

		public void OptionsQueryCascadeRemove() {
			if (options == null) return;
			// The first out value from FindBlock is what gets replaced with an empty string to
			// drop the cascade from the hints.
			if (Strings.FindBlock("<QueryCascade:", "_>", ref options.hints, out string pk, out string buffer)) {
				options.hints = options.hints.Replace(pk, "");
			}
		}

		/// <summary>Wraps parent item as a hidden sub-process in the child item. These queries participate in filters and outputs but are not published</summary>
		/// <param name="parentQueryItem"></param>
		public void OptionsQueryCascadeSet (Item parentQueryItem) {
			if (options == null) options = new Options();
			// The old block is removed first, so the hints hold at most one cascade. The stored
			// copy has its own drill and cascade cleared, so it does not nest further.
			OptionsQueryCascadeRemove();
			Item clone = parentQueryItem.Clone();
			clone.drill = null; // this does not have the drill parent property set - none return drills will appear as orphans
			clone.cascade = null;
			// The parent's XML from ToString is encoded, and the markers around it are the ones
			// OptionsQueryCascadeGet searches for.
			options.hints += "<QueryCascade:" + Data.EncryptBase64(clone.ToString()) + "_>";
		}

		/// <summary>Predict if the queries need to be intercepted (because they work with the serviceCode[s] requested)</summary>
		public bool ServiceInterceptRequired (string gatewayServiceCodeList, out List queryList) {
			// queryList is created even when false is returned. The gateway list needs a comma
			// before and after each code: ",A,B," matches serviceCode B through ",B,", while "A,B"
			// matches neither code.
			queryList = new List();
			if (gatewayServiceCodeList == null || gatewayServiceCodeList.Length == 0) return false;
			bool found = false;
			if (serviceCode.Length > 0 && gatewayServiceCodeList.Contains("," + serviceCode + ",")) found = true;
			// Union members are checked only when the query's own service did not match. Disabled
			// items, parent items and items without a query are ignored.
			if (found == false && union != null && union.Active()) {
				foreach (UnionItem unionItem in union.items) {
					if (unionItem.enabled && !unionItem.IsParent() && unionItem.queryItem != null && unionItem.queryItem.serviceCode.Length > 0 && gatewayServiceCodeList.Contains("," + unionItem.queryItem.serviceCode + ",")) {
						found = true;
						break;
					}
				}
			}
			if (found == false) return false;
			// With an active union, the list holds a detail-carrying clone of this query without
			// its union, then clones of each eligible member. Without one, it holds this instance
			// itself, not a copy.
			if (union != null && union.Active()) {
				var clone = Clone(true);
				clone.union = null;
				queryList.Add(clone);
				foreach (UnionItem unionItem in union.items) {
					if (unionItem.enabled && !unionItem.IsParent() && unionItem.queryItem != null) {
						clone = unionItem.queryItem.Clone(true);
						queryList.Add(clone);
					}
				}
			} else {
				queryList.Add(this);
			}
			return true;
		}

		/// <summary>Recursively redirect this query and subqueries to the target service specified</summary>
		public void ServiceRedirect(string newServiceCode) {
			// Recurses into filter subqueries that report SubQueryActive, any output subquery with
			// a query item, every drill item and every union item, whether or not the union is
			// active.
			this.serviceCode = newServiceCode;
			if (this.filter != null) {
				foreach (var filterItem in this.filter.items) {
					if (filterItem.attributes != null && filterItem.attributes.SubQueryActive()) {
						filterItem.attributes.subQuery.queryItem.ServiceRedirect(newServiceCode);
					}
				}
			}
			if (this.output != null) {
				foreach (var outputItem in this.output.items) {
					if (outputItem.attributes != null && outputItem.attributes.subQuery != null && outputItem.attributes.subQuery.queryItem != null) {
						outputItem.attributes.subQuery.queryItem.ServiceRedirect(newServiceCode);
					}
				}
			}
			if (this.drill != null) {
				foreach (var drillItem in this.drill.items) {
					if (drillItem.queryItem != null) {
						drillItem.queryItem.ServiceRedirect(newServiceCode);
					}
				}
			}
			if (this.union != null) {
				foreach (var unionItem in this.union.items) {
					if (unionItem.queryItem != null) {
						unionItem.queryItem.ServiceRedirect(newServiceCode);
					}
				}
			}
		}

		/// <summary>Compact the wrapping tags but only remove white space ALSO Protect so it's easier to see it from in HTML parameter</summary>
		private string[,] _compressTags = new string[,]{
			{"~","~0"}, {"<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n",""}, {" Service=\"\"",""}, {"<QueryCommandItem Service=","~W"}, {"<QueryCommandItem Product=","~Q"}, {" Product=","~w"}, {" debug=\"false\"",""}, {" debug=\"true\"","~G"}, {"</QueryCommandItem>","~q"},
			{"  <Filters ","~C"}, {"  </Filters>\r\n","~c"}, {"top=\"0\"","~t"}, {" topPerc=\"false\"",""}, {" distinct=\"false\"",""}, {"      <Filter val=","~V"}, {"    <FilterItem code=","~F"}, {"    </FilterItem>\r\n","~f"},
			{"  <Outputs ","~O"}, {"  </Outputs>\r\n","~o"}, {"    <OutputItem code=","~I"}, {"    </OutputItem>\r\n","~i"},
			{" func=\"None\" "," "}, {" sort=\"0\" "," "}, {"      <attr cap=","<attr cap="}, {" cap=\"\" "," "}, {" hdr=\"\" "," "}, {" scale=\"0\" "," "}, {" nulls=\"false\" "," "}, {" nulls=\"true\" ","~N"}, {" filterLink=\"\" "," "},
			{"      <expression>\r\n        <buffer xmlns=\"Query.EvalExpress\">","~Z1"}, {"      </expression>\r\n","~Z2"}, {"</buffer>\r\n","~Z3"}, {" Qmode=\"","~M"}, {" Table=\"","~T"},
			{" op=\"Between\"","~B"}, {" op=\"Equal\"","~E"}, {" op=\"GreaterEqual\"","~e1"}, {" op=\"Greater\"","~e2"}, {" op=\"LessEqual\"","~e3"}, {" op=\"Less\"","~e4"}, {" op=\"IsLike\"","~e5"}, {" op=\"Not","~e8"}, {" op=\"All\"","~e9"}, {"_Expression(","~ee"}, {" op=\"","~P"},
			{" name=\"\" "," "}, {" type=\"None\""," "}, {" behav=\"None\""," "}, {" func=\"Sum\"","~S"}, {" func=\"Expression\"","~XE"}, {" func=\"","~m"}, {" sort=\"","~s"}, {"<attr cap=\"","~d"}, {" calc=\"\"",""}, {" resolve=\"true\"",""},
			{" dataType=\"None\"",""}, {" dataType=\"Decimal\"","~DN"}, {" dataType=\"Currency\"","~DC"}, {" dataType=\"Integer\"","~DI"}, {" dataType=\"String\"","~DS"}, {" dataType=\"Date\"","~DD"}, {" dataType=\"","~DX"},
			{" showTotal=\"false\"",""}, {" showTotal=\"true\"","~XS"}, {" hidden=\"false\"",""}, {" hidden=\"true\"","~XH"}, {" showTotal=\"Auto\"",""},
			{"      <attr logic=\"None\" bro=\"0\" brc=\"0\" ignorCase=\"false\" calc=","~X1"}, {" logic=\"None\"","~X2"}, {" ignorCase=\"false\"","~X3"}, {" showTotal=","~X4"}, {" filterLink=","~X5"}, {"<attr calc=","~X6"}, {" descr=\"\"","~X7"}, {"Month()","~XM"}, {"Year()","~XY"}, {" name=","~XN"}, {"DATE ","~XD"}, {"PERIOD ","~XP"},
			{"xmlns=\"Query\"","~2"}, {" xmlns=\"Query.Filter\"","~3"}, {" xmlns=\"Query.Output\"","~4"}, {" />\r\n","~/"}, {">\r\n","~>"}, {"\r\n","~R"}, {"\r","~r"}, {"\n","~n"},
		};
		/// <summary>
		/// Compressed mode applies each pair of _compressTags in table order, replacing the left
		/// text with the right token. The first pair turns every literal "~" into "~0", so it
		/// cannot be mistaken for a token. Pairs with an empty right side simply delete default
		/// values. For example, ' debug="true"' becomes "~G" and ' debug="false"' vanishes.
		/// </summary>
		public string SerializeStringWrite (bool compressTags, bool protectQuotes) {
			try {
				if (compressTags) {
					// Inactive attributes are set to null so the XML omits them. After serializing
					// they are replaced with new empty objects, not the originals, so callers
					// holding the old instances no longer see them on the item.
					foreach (FilterItem filterItem in filter.items) {
						if (!filterItem.attributes.Active()) filterItem.attributes = null;
					}
					foreach (OutputItem outputItem in output.items) {
						if (!outputItem.attributes.Active()) outputItem.attributes = null;
					}
					var buffer = Serialize.XmlStringWrite(this);
					buffer = System.Text.RegularExpressions.Regex.Replace(buffer, @"^<\?xml[^>]*\?>\r?\n", ""); // the header line ends in \n, not \r\n, under Mono
					var bufferLen = buffer.Length;
					int max = _compressTags.Length / 2;
					// Order matters: long patterns such as a whole FilterItem opening line come
					// before short ones such as "\r\n", and reading walks the table backwards.
					for (int c = 0; c < max; c ++) buffer = buffer.Replace(_compressTags[c, 0], _compressTags[c, 1]);
					// Existing single quotes become "~9" before double quotes turn into single
					// ones, so the reader can swap them back in the opposite order.
					if (protectQuotes) {
						buffer = buffer.Replace("'", "~9");
						buffer = buffer.Replace("\"", "'"); // HTML attrributes need single quoted values
					}
					var bufferLen2 = buffer.Length;
					foreach (FilterItem filterItem in filter.items) {
						if (filterItem.attributes == null) filterItem.attributes = new FilterAttributes();
					}
					foreach (OutputItem outputItem in output.items) {
						if (outputItem.attributes == null) outputItem.attributes = new OutputAttributes();
					}
					return buffer;
				} else {
					return Serialize.XmlStringWrite(this);
				}
			} catch (Exception e) {
				// Failures are rethrown as a plain Exception prefixed with this type and method
				// name, carrying only the inner message.
				throw new Exception (this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + e.Message);
			}
		}

		public void SerializeFileWrite(string filename) {
			Serialize.XmlFileWrite(filename, this);
		}

		public string SerializeStringWrite() {
			return Serialize.XmlStringWrite(this);
		}
		/// <summary>
		/// Uses Newtonsoft.Json; status and details are left out through JsonIgnore.
		/// </summary>
		public string SerializeStringWriteJson(bool indent = false) {
			return Newtonsoft.Json.JsonConvert.SerializeObject(this, indent? Formatting.Indented : Formatting.None);
		}

		public Item SerializeFileRead(string filename) {
			// The URL check ignores case. Remote XML goes through an XmlDocument and then
			// SerializeStringRead, so the short-text default applies to it; local files go
			// straight to Serialize.
			if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://")) {
				var xdoc = new System.Xml.XmlDocument();
				xdoc.Load(filename);
				string buffer = xdoc.InnerXml;
				return SerializeStringRead(buffer);
			} else {
				return (Item) Serialize.XmlFileRead(filename, GetType());
			}
		}

		public Item SerializeStringRead(string buffer, bool compressedTags, bool protectQuotes) {
			try {
				if (compressedTags) {
					// Quotes are undone first because writing swapped them last.
					if (protectQuotes) {
						buffer = buffer.Replace("'", "\"");
						buffer = buffer.Replace("~9", "'");
					}
					// Walks the table from its last pair to its first, so "~0" turns back into "~"
					// only after every other token is restored. Pairs whose token is empty or a
					// lone space are skipped because those removals cannot be found again. The
					// deserializer then keeps the field defaults, e.g. debug stays false.
					for (int c = this._compressTags.Length / 2 - 1; c >= 0; c--) {
						if (this._compressTags[c, 1].Length > 0) {
							if (!(this._compressTags[c, 1].Length == 1 && this._compressTags[c, 1].Equals(" "))) {
								buffer = buffer.Replace(this._compressTags[c, 1], this._compressTags[c, 0]);
							}
						}
					}
					return (Item)Serialize.XmlStringRead(buffer, GetType());
				} else {
					return (Item)Serialize.XmlStringRead(buffer, GetType());
				}
			} catch (Exception e) {
				// The message carries the buffer after token expansion, showing the restored XML
				// that failed.
				throw new Exception(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + e.Message + "\n" + buffer);
			}
		}

		public Item SerializeStringReadJson(string json) {
			return (Item)JsonConvert.DeserializeObject(json, GetType());
		}

		public Item SerializeStringRead (string buffer) {
			// Null or text under 12 characters returns a new Summary item with empty product and
			// table codes instead of parsing.
			if (buffer == null || buffer.Length < 12) {
				return new Item(QueryMode.Summary, "", "");
			} else {
				try {
					return (Item)Serialize.XmlStringRead(buffer, GetType());
				} catch (Exception e) {
					// After an XML failure, text naming both productCode and tableCode, with or
					// without quotes, is parsed as JSON. Anything else rethrows a new Exception
					// holding only the original message.
					if ((buffer.Contains("\"productCode\":") && buffer.Contains("\"tableCode\":")) || (buffer.Contains("productCode:") && buffer.Contains("tableCode:"))) {
						return SerializeStringReadJson(buffer);
					} else {
						throw new Exception(e.Message);
					}
				}
			}
		}

		/// <summary>Generate a simple hash (a file system friendly sha1 (base 64)) of the query command</summary>
		public string Hash() {
			// Hashes the uncompressed XML, so commands that differ only in ignored fields such as
			// details hash alike. The hash text is groomed for file names, with "=" and "+"
			// removed.
			return Files.GroomInvalidFileNameChars(Data.HashSHA1(SerializeStringWrite(false, false))).Replace("=", "").Replace("+", "");
		}

		/// <summary>Convert one version from the earlier to the newer</summary>
		public void AnnotationTransferFromOldPublisherVersion(string publisherAnnotationBuf) {
			if (annotate == null) annotate = "";
			if (annotate.Length > 0) return; // do not need to, already did
			if (publisherAnnotationBuf.Trim().Length == 0) {
				annotate = "<Mode>ReportLevel</Mode>"; // the default
				return;
			}
			if (publisherAnnotationBuf.Equals("<none>")) {
				annotate = ""; // none
				return;
			}
			if (publisherAnnotationBuf.Equals("<ALL>")) {
				annotate = "<Mode>AllFilters</Mode>"; // ALL the filters
				return;
			}
			// Some list
			annotate = "<Mode>Selected</Mode><IList>" + publisherAnnotationBuf.Replace(" ","").Replace(",,",",").Replace("\t","") + "</IList>";
		}

		/// <summary>Check whether annotation rules are active</summary>
		public bool AnnotationsActive() {
			// Parses annotate on every call. Empty annotate, or a Mode tag with unknown text,
			// gives None.
			return AnnotationsGet().mode != Annotation.Mode.None;
		}

		/// <summary>Build an annotation meta element</summary>
		public string AnnotationsBuildMetaBuffer (Annotation ann) {
			// Writes the same tags AnnotationsGet reads. Mode None returns an empty string
			// regardless of code, days, limit or task.
			string result = "";
			switch (ann.mode) {
				case Annotation.Mode.None:
					return "";	// no more
				case Annotation.Mode.AllFilters:
					result = "<Mode>AllFilters</Mode>";
					break;
				case Annotation.Mode.ReportLevel:
					result = "<Mode>ReportLevel</Mode>";
					break;
				case Annotation.Mode.Selected:		// option is the list
					result = "<Mode>Selected</Mode><IList>" + ann.list + "</IList>";
					break;
			}
			if (ann.code.Trim().Length > 0) result += "<UCode>" + ann.code + "</UCode>";
			// Commas become dots, so in cultures with a decimal comma one and a half days is still
			// written as 1.5.
			if (ann.clearDays > 0) result += "<CDays>" + ann.clearDays.ToString().Trim().Replace(",", ".") + "</CDays>";
			if (ann.rowLimit > 0) result += "<RLimit>" + ann.rowLimit.ToString().Trim().Replace(",", ".") + "</RLimit>";
			// TaskOn is written only together with Task, matching AnnotationsGet, which looks for
			// it only inside that branch.
			if (ann.taskList.Length > 0) {
				result += "<Task>" + ann.taskList.Trim() + "</Task>";
				result += "<TaskOn>" + ann.taskOptions + "</TaskOn>";
			}
			return result;
		}

		/// <summary>Parse the annotate items and return an object containing the values</summary>
		public Annotation AnnotationsGet() {
			Annotation ann = new Annotation();
			if (annotate == null) annotate = "";
			if (annotate.Length == 0) return ann;  // NO ANNOTATIONS specified at all!
			ann.mode = Annotation.Mode.None;
			// The Mode value must match exactly, case included; the other tag values are trimmed.
			if (Strings.FindBlock("<Mode>", "</Mode>", ref annotate, out _, out string buffer)) {
				if (buffer.Equals("ReportLevel")) ann.mode = Annotation.Mode.ReportLevel;
				if (buffer.Equals("AllFilters")) ann.mode = Annotation.Mode.AllFilters;
				if (buffer.Equals("Selected")) ann.mode = Annotation.Mode.Selected;
			}
			// -------------------------------------------------------------------------------------
			if (Strings.FindBlock("<UCode>", "</UCode>", ref annotate, out _, out buffer)) ann.code = buffer.Trim();
			if (Strings.FindBlock("<IList>", "</IList>", ref annotate, out _, out buffer)) {
				ann.list = buffer.Trim();
				// The parsed list depends on the current outputs, since %name references are
				// numbered by visible output position.
				ann.listParsed = AnnotationsParse(ann.list);
				ann.hasOutputs = ann.listParsed.Contains(":");
			}
			if (Strings.FindBlock("<CDays>", "</CDays>", ref annotate, out _, out buffer)) ann.clearDays = Data.ValDouble(buffer);
			if (Strings.FindBlock("<RLimit>", "</RLimit>", ref annotate, out _, out buffer)) ann.rowLimit = Data.ValInt(buffer);
			if (Strings.FindBlock("<Task>", "</Task>", ref annotate, out _, out buffer)) {
				ann.taskList = buffer.Trim();
				if (Strings.FindBlock("<TaskOn>", "</TaskOn>", ref annotate, out _, out buffer)) ann.taskOptions = buffer.Trim();
			}
			return ann;
		}

		/// <summary>Parse the annotate spec into a list with @% replacement markers replaced</summary>
		public string AnnotationsParse(string param) {
			if (param.Length == 0 || param.Equals ("<none>")) return "";
			// Strips @, spaces and tabs, and collapses doubled commas twice, so runs of up to four
			// commas become one.
			param = param.Replace("@", "").Replace(" ", "").Replace("\t", "").Replace(",,", ",").Replace(",,", ",");
			if (param.Contains ("%")) {
				// Only visible outputs are counted, and the list is wrapped in commas so each
				// %name matches a whole item. With visible Amt and Qty and a hidden output between
				// them, "%Qty" becomes ",%Qty," and then ",f2:Qty,".
				int ocount = 0; // output counter
				param = "," + param + ",";
				foreach (OutputItem outputItem in output.items) {
					if (outputItem.hidden == false) {
						ocount ++;
						if (param.Contains (",%" + outputItem.name + ",")) {
							param = param.Replace (",%" + outputItem.name + ",", ",f" + ocount.ToString() + ":" + outputItem.name + ",");
						}
					}
				}
			}
			// These run only when a leading or trailing comma remains, as after the wrapping above
			// or from input such as ",a".
			if (param.StartsWith (",")) param = Strings.MidZ (param, 1, param.Length);
			if (param.EndsWith (",")) param = Strings.MidZ (param, 0, param.Length - 1);
			return param;
		}

		/// <summary>
		/// Maps each parsed item to a marker. An item with a colon matches the first visible output
		/// whose name follows the colon, ignoring case, giving "&lt;!_outNAME&gt;". Any other item
		/// matches every named filter by name, or all of them for "&lt;ALL&gt;", giving
		/// "&lt;!_fltNAME&gt;". Returns false only when the parsed list is empty.
		/// </summary>
		public bool AnnotationsParse(string param, out string criteria1, out string criteria2, out string criteria3, out string criteriaX) {
			criteria1 = ""; criteria2 = ""; criteria3 = ""; criteriaX = ""; // param automatically parsed out @ and % for us
			param = AnnotationsParse(param);
			if (param.Length == 0) return false;
			string[] ss = param.Split(',');
			ArrayList results = new ArrayList();
			foreach (string s in ss) {
				if (s.Contains(":")) {
					foreach (OutputItem option in output.items) {
						if (option.name.Length > 0 && option.hidden == false && s.EndsWith(":" + option.name, StringComparison.OrdinalIgnoreCase)) {
							string replacementValue = "<!_out" + option.name.ToUpper() + ">";
							// The first four markers fill criteria1, criteria2, criteria3 and
							// criteriaX in order. Later ones are appended to the fourth with "&":
							// bare markers for filters, out<name>=marker for outputs. Five filters
							// A to E give criteriaX "<!_fltD>&<!_fltE>".
							if (results.Count < 4) {
								results.Add(replacementValue);
							} else {
								var str = (string)results[results.Count - 1];
								if (str.Length > 0) str += "&";
								str += "out" + option.name + "=" + replacementValue;
								results[results.Count - 1] = str;
							}
							break;
						}
					}
				} else {
					foreach (FilterItem filterItem in filter.items) {
						if (filterItem.name.Length > 0) {
							if (s.Equals("<ALL>") || s.Equals(filterItem.name, StringComparison.OrdinalIgnoreCase) || s.Equals("@" + filterItem.name, StringComparison.OrdinalIgnoreCase)) {
								string repl = "<!_flt" + filterItem.name.ToUpper() + ">";
								if (results.Count < 4) {
									results.Add(repl);
								} else {
									var str = (string) results[results.Count - 1];
									if (str.Length > 0) str += "&";
									str += repl;
									results[results.Count - 1] = str;
								}
							}
						}
					}
				}
			}
			for (int x = 0; x < results.Count; x ++) {
				if (x == 0) criteria1 = (string)results[x];
				if (x == 1) criteria2 = (string)results[x];
				if (x == 2) criteria3 = (string)results[x];
				if (x == 3) criteriaX = (string)results[x];
			}
			return true;
		}

		/// <summary>
		/// True as soon as a sorted output has "[_On]" in its group attribute.
		/// </summary>
		public bool SubTotalsActive() {
			if (output == null) return false;
			foreach (OutputItem outputItem in output.items) {
				if (outputItem.sort != 0 && outputItem.attributes.group.Contains("[_On]")) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Only showTotal decides the result: any output whose total is not None returns true.
		/// </summary>
		public bool TotalsActive() {
			if (output == null) return false;
			foreach (OutputItem outputItem in output.items) {
				if (outputItem.showTotal != galrarix.Schema.Field.OutputShowTotal.None || outputItem.dataType != galrarix.Schema.Field.CalDataType.String) {
					if (outputItem.showTotal != galrarix.Schema.Field.OutputShowTotal.None) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>Makes a separate clone (copy) of this item without the details attached</summary>
		public Item Clone() {
			// A plain XML round trip, so the copy gets a new status and null details.
			string buffer = SerializeStringWrite();
			return SerializeStringRead(buffer);
		}

		/// <summary>Makes a separate clone (copy) of this item WITH the details attached</summary>
		public Item Clone(bool includeDetails) {
			// details are assigned back by reference on the item, each filter, each filter value's
			// unresolvedValue, the output list and each output. This relies on the round trip
			// keeping item counts and order. Union members are cloned recursively with their
			// details; status is not copied.
			string buffer = SerializeStringWrite();
			var result = SerializeStringRead(buffer);
			if (includeDetails) {
				result.details = this.details;
				for (int p = 0; p < result.filter.items.Count; p ++) {
					result.filter.items[p].details = this.filter.items[p].details;
					for (int pp = 0; pp < result.filter.items[p].items.Count; pp ++) {
						result.filter.items[p].items[pp].unresolvedValue = this.filter.items[p].items[pp].unresolvedValue;
					}
				}
				result.output.details = this.output.details;
				for (int p = 0; p < result.output.items.Count; p ++) {
					result.output.items[p].details = this.output.items[p].details;
				}
				if (union != null) {
					for (int p = 0; p < result.union.items.Count; p ++) {
						if (union.items[p].queryItem != null) {
							result.union[p].queryItem = union.items[p].queryItem.Clone(true);
						}
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Same XML as SerializeStringWrite, but returns the error message instead of throwing.
        /// OptionsQueryCascadeSet stores this text.
        /// </summary>
        public override string ToString() {
            try {
                return Serialize.XmlStringWrite(this);
            } catch (Exception e) {
                return e.Message;
            }
        }
    }

	/// <summary>A simple list of queries</summary>
	[Serializable()]
	[XmlType (Namespace = "Query", TypeName = "QueryCommandList")]
	public class List {
		/// <summary>
		/// Items are written as repeated QueryCommandItem elements directly under the list element.
		/// </summary>
		[XmlElement("QueryCommandItem")]
		public List<Item> items = new List<Item>();

		public List() {
		}

		/// <summary>
		/// The indexer, Get and Set pass straight to the inner list, so an out-of-range index
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		[XmlIgnore]
		[JsonIgnore]
		public Item this[int index] {
			get {
				return items[index];
			}
			set {
				items[index] = value;
			}
		}

		public Item Get(int index) {
			return items[index];
		}
		public void Set(int index, Item item) {
			items[index] = item;
		}
		/// <summary>
		/// Removes the first entry equal to item. Item does not override Equals, so this means the
		/// same instance.
		/// </summary>
		public void Remove(Item item) {
			items.Remove(item);
		}
		public void Add(Item queryItem) {
			items.Add(queryItem);
		}
		public void Clear() {
			items.Clear();
		}
	
		public void SerializeWriteFile (string filename) {
			Serialize.XmlFileWrite(filename, this);
		}
		public string SerializeWriteString() {
			return Serialize.XmlStringWrite(this);
		}
		/// <summary>
		/// Both readers return a new List rather than filling this one.
		/// </summary>
		public List SerializeFileRead(string filename) {
			return (List) Serialize.XmlFileRead(filename, this.GetType());
		}
		public List SerializeReadString (string buffer) {
			return (List) Serialize.XmlStringRead(buffer, GetType());
		}

	}

}
