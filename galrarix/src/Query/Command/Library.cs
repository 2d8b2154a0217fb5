/*
 * Holds the union and drill-down settings of a query as XML-serializable objects. Union keeps a
 * list of UnionItem entries. It can add a "_parent" entry when none exists, and it reports which
 * entries are enabled, linked to a query item, last among the enabled ones, or asking for totals.
 * Each UnionItem stores its total settings as tagged text in totalMode, which the caption methods
 * edit in place. DrillItem describes a drill-down target: it maps between the Media enum,
 * free-form extension names and display captions, and decodes markers embedded in the split-on
 * filter name. Every class copies itself by writing an XML string and reading it back through the
 * library's Serialize helpers.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Library;
using Newtonsoft.Json;

namespace galrarix.Query.Command
{
	/// <summary>
	/// One entry of a query union. Fields marked with XmlAttribute map to attributes of a
	/// QueryUnionItem element. code both orders entries through CompareTo and marks the parent
	/// entry.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "Query", TypeName = "QueryUnionItem")]
	public class UnionItem : System.IComparable<UnionItem>
	{

		[XmlAttributeAttribute("ID")]
		public Guid ID = Guid.NewGuid();
		[XmlAttributeAttribute("code")]
		public string code = "";
		[XmlAttributeAttribute("description")]
		public string description = "";
		[XmlAttributeAttribute("conditional")]
		public string conditional = "";
		/// <summary>
		/// Tagged text such as "[_ShowTotalInclude][_Caption]Sub Total[Caption_]". Flags are tested
		/// with Contains, and captions sit between the [_Caption]/[Caption_] and
		/// [_Caption2]/[Caption2_] markers.
		/// </summary>
		[XmlAttributeAttribute("totalMode")]
		public string totalMode = "";
		[XmlAttributeAttribute("enabled")]
		public bool enabled = true;

		/// <summary>
		/// Has no XML attribute mapping. Active and UnionsPresent treat a null here as an entry
		/// with no query to union.
		/// </summary>
		public Item queryItem;

		public UnionItem()
		{
			// Default constructor
		}

		public UnionItem(Item queryItem, string code, string description)
		{
			this.queryItem = queryItem;
			this.code = code;
			this.description = description;
		}

		/// <summary>
		/// Replaces totalMode outright, dropping any second caption or flags set before.
		/// </summary>
		public void SetDefault()
		{
			// Defaults
			totalMode = "[_ShowTotalInclude][_Caption]Sub Total[Caption_]";
		}

		/// <summary>
		/// Removes the current caption block and any empty one, then appends the new block at the
		/// end. Example: "[_ShowTotalInclude][_Caption]Sub Total[Caption_]" with value "Net"
		/// becomes "[_ShowTotalInclude][_Caption]Net[Caption_]" when GetCaption yields "Sub Total".
		/// Other tags keep their place; only the caption moves to the end.
		/// </summary>
		public void SetCaption(string value)
		{
			string oCaption = totalMode;
			if (GetCaption().Length > 0)
			{
				oCaption = oCaption.Replace("[_Caption]" + GetCaption() + "[Caption_]", "");
			}
			oCaption = oCaption.Replace("[_Caption][Caption_]", "");
			totalMode = oCaption + "[_Caption]" + value + "[Caption_]";
		}

		/// <summary>
		/// Same edit as SetCaption but on the [_Caption2] block, which holds the second caption
		/// such as the "Grand Total" text CheckParentExists writes.
		/// </summary>
		public void SetCaption2(string value)
		{
			string oCaption = totalMode;
			if (GetCaption2().Length > 0)
			{
				oCaption = oCaption.Replace("[_Caption2]" + GetCaption2() + "[Caption2_]", "");
			}
			oCaption = oCaption.Replace("[_Caption2][Caption2_]", "");
			totalMode = oCaption + "[_Caption2]" + value + "[Caption2_]";
		}

		public string GetCaption()
		{
			return GetCaption(totalMode);
		}

		/// <summary>
		/// Returns the categoryText that FindBlock outputs for the [_Caption] markers, or an empty
		/// string when FindBlock reports no block. value is this method's own parameter, so the ref
		/// argument cannot change totalMode.
		/// </summary>
		public string GetCaption(string value)
		{
			string categoryText, categorySourceL;
			if (galrarix.Library.Strings.FindBlock("[_Caption]", "[Caption_]", ref value, out categorySourceL, out categoryText))
				return categoryText;
			return "";
		}

		public string GetCaption2()
		{
			return GetCaption2(totalMode);
		}

		public string GetCaption2(string value)
		{
			string categoryText, categorySourceL;
			if (galrarix.Library.Strings.FindBlock("[_Caption2]", "[Caption2_]", ref value, out categorySourceL, out categoryText))
				return categoryText;
			return "";
		}

		/// <summary>
		/// Grand total is on unless the suppress flag appears anywhere in totalMode.
		/// Union.ShowGrandTotal does not look at this flag.
		/// </summary>
		public bool GetGrandTotalEnabled()
		{
			return !totalMode.Contains("[_SuppressGrandTotal]");
		}

		/// <summary>
		/// Orders by code with String.CompareTo, which is culture-sensitive;
		/// Union.CheckParentExists relies on this when it sorts. A null other throws.
		/// </summary>
		public int CompareTo(UnionItem other)
		{
			return code.CompareTo(other.code);
		}

		/// <summary>
		/// Case-sensitive, unlike Union.Find(string), so an entry coded "_Parent" is found by Find
		/// but is not treated as the parent here.
		/// </summary>
		public bool IsParent()
		{
			return code.Equals("_parent");
		}

		public string SerializeStringWrite()
		{
			try
			{
				return galrarix.Library.Serialize.XmlStringWrite(this);
			}
			catch (System.Exception ex)
			{
				// Wraps any serializer failure in a new exception whose message starts with the
				// full type name and method name, followed by the original message on a new line.
				throw new System.Exception(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + ex.Message);
			}
		}

		public UnionItem SerializeStringRead(string buffer)
		{
			// An empty buffer yields a fresh default item with a new ID instead of calling the
			// reader; a null buffer throws on Length.
			if (buffer.Length == 0)
				return new UnionItem();
			return (UnionItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}

		public UnionItem Clone()
		{
			// Deep copy by XML round trip, so only what the XML write carries reaches the copy.
			return SerializeStringRead(SerializeStringWrite());
		}

	}

	/// <summary>
	/// Ordered list of union entries. The indexer is excluded from XML and JSON, so only items is
	/// persisted, each entry as a QueryUnionItem element.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "Query", TypeName = "QueryUnion")]
	public class Union
	{

		[XmlIgnore]
		[JsonIgnore]
		public UnionItem this[int index]
		{
			get
			{
				return items[index];
			}
			set
			{
				items[index] = value;
			}
		}

		[XmlElement("QueryUnionItem")]
		public List<UnionItem> items = new List<UnionItem>();

		public Union()
		{
			// Default constructor
		}

		public UnionItem Get(int index)
		{
			return items[index];
		}

		public void Set(int index, UnionItem item)
		{
			items[index] = item;
		}

		public void Add(UnionItem unionItem)
		{
			items.Add(unionItem);
		}

		public void Remove(UnionItem unionItem)
		{
			items.Remove(unionItem);
		}

		public void Insert(int index, UnionItem item)
		{
			items.Insert(index, item);
		}

		public void Clear()
		{
			items.Clear();
		}

		/// <summary>
		/// Case-insensitive match on code via ToLower. Returns the first match in list order, or
		/// null. A null code argument or an entry with a null code throws.
		/// </summary>
		public UnionItem Find(string code)
		{
			foreach (UnionItem item in items)
			{
				if (item.code.ToLower().Equals(code.ToLower()))
					return item;
			}
			return null;
		}

		public UnionItem Find(Guid ID)
		{
			foreach (UnionItem item in items)
			{
				if (item.ID.Equals(ID))
					return item;
			}
			return null;
		}

		/// <summary>
		/// Adds a parent entry when none passes IsParent. The new entry has no query item and the
		/// captions "Sub Total" and "Grand Total", and the list is created if it is null. Sorting
		/// by code happens only when an entry was added, so an existing list otherwise keeps its
		/// order.
		/// </summary>
		public void CheckParentExists()
		{
			bool notFound = true;
			if (items != null)
			{
				foreach (UnionItem itme in items)
				{
					if (itme.IsParent())
					{
						notFound = false;
						break;
					}
				}
			}
			if (notFound)
			{
				UnionItem parent = new UnionItem(null, "_parent", "Parent Query");
				parent.queryItem = null;
				parent.totalMode = "[_ShowTotalInclude][_Caption]Sub Total[Caption_][_Caption2]Grand Total[Caption2_]";
				if (items == null)
					items = new List<UnionItem>();
				items.Add(parent);
				items.Sort();
			}
		}

		/// <summary>
		/// True when at least one non-parent entry is both enabled and linked to a query item. An
		/// empty list, or one holding only the parent, gives false.
		/// </summary>
		public bool Active()
		{
			if (items == null)
				return false;
			if (items.Count < 1)
				return false;
			foreach (UnionItem item in items)
			{
				if (!item.IsParent())
				{
					if (item.enabled == true)
					{
						if (item.queryItem != null)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Like Active but ignores enabled, so disabled entries with a query item still count.
		/// </summary>
		public bool UnionsPresent()
		{
			if (items == null)
				return false;
			if (items.Count < 1)
				return false;
			foreach (UnionItem item in items)
			{
				if (!item.IsParent())
				{
					if (item.queryItem != null)
						return true;
				}
			}
			return false;
		}

		public UnionItem GetParentUnionItem()
		{
			if (items == null)
				return null;
			if (items.Count < 1)
				return null;
			foreach (UnionItem item in items)
			{
				if (item.IsParent())
					return item;
			}
			return null;
		}

		/// <summary>
		/// Compares the position of unionItem with the index of the last enabled entry, parent
		/// included. Example: [parent enabled, A enabled, B disabled] gives lastIndex 1, so A
		/// counts as last. An item not in the list gets index -1 and counts as last only when no
		/// entry is enabled. Null or empty lists answer true.
		/// </summary>
		public bool IsLastUnionItem(UnionItem unionItem)
		{
			if (items == null)
				return true;
			if (items.Count < 1)
				return true;
			int index = items.IndexOf(unionItem);
			int lastIndex = -1;
			for (int loop = 0; loop < items.Count; loop++)
			{
				if (items[loop].enabled)
					lastIndex = loop;
			}
			if (index == lastIndex)
				return true;
			return false;
		}

		/// <summary>
		/// True as soon as any enabled entry, parent included, carries either the show or the hide
		/// total-include flag. The suppress flag read by GetGrandTotalEnabled plays no part.
		/// </summary>
		public bool ShowGrandTotal()
		{
			if (items == null)
				return false;
			if (items.Count < 1)
				return false;
			bool show = false;
			for (int loop = 0; loop < items.Count; loop++)
			{
				if (items[loop].enabled)
				{
					if (items[loop].totalMode.Contains("[_HideTotalInclude]") || items[loop].totalMode.Contains("[_ShowTotalInclude]"))
					{
						show = true;
						break;
					}
				}
			}
			return show;
		}

		public string SerializeStringWrite()
		{
			try
			{
				return galrarix.Library.Serialize.XmlStringWrite(this);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + ex.Message);
			}
		}

		public Union SerializeStringRead(string buffer)
		{
			if (buffer.Length == 0)
				return new Union();
			return (Union)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}

		public Union Clone()
		{
			return SerializeStringRead(SerializeStringWrite());
		}
	}
	
	/// <summary>
	/// Describes one drill-down target: a query or a link, how it is bound, and the media it is
	/// shown in. Media names outside the enum are kept as text in mediaExt.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "Query", TypeName = "QueryDrillItem")]
	public class DrillItem
	{

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public enum Category
		{
			None,
			BindToRow
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public enum ContentType
		{
			Query,
			Link
		}

		/// <summary>
		/// Enum names double as stored values; MediaGet and MediaListGet derive display captions
		/// from them by inserting spaces.
		/// </summary>
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public enum Media
		{
			Default,
			Table,
			TableBasic,
			Silverlight,
			Pivot,
			Chart,
			ChartBar,
			ChartPie,
			ChartLine,
			ChartStacked,
			ChartArea,
			ChartTimeLine,
			ChartMotion,
		}

		/// <summary>
		/// A non-empty mediaExt overrides media, and a stored "Excel" is shown as "Spreadsheet".
		/// Caption mode inserts spaces around known words, then collapses double spaces. ChartArea
		/// becomes "Chart  Area" and then "Chart Area"; an extension "ChartHeatMapNormal" becomes
		/// "Chart Heat Map Normal".
		/// </summary>
		public string MediaGet(bool captionMode)
		{
			string mediaL = media.ToString();
			if (mediaExt != null && mediaExt.Length > 0)
			{
				mediaL = mediaExt;
				if (mediaL.Equals("Excel", StringComparison.OrdinalIgnoreCase))
					mediaL = "Spreadsheet";
			}
			if (captionMode)
			{
				mediaL = mediaL.Replace("Page", "Page ").Replace("Chart", "Chart ").Replace("Table", "Table ").Replace("Area", " Area").Replace("Stacked", " Stacked").Replace("Heat", "Heat ").Replace("Layer", "Layer ").Replace("Map", "Map ").Replace("  ", " ");
			}
			return mediaL;
		}

		/// <summary>
		/// Inverse of MediaGet. Spaces are stripped and the value is matched against enum names
		/// ignoring case, so "Chart Bar" sets ChartBar with an empty mediaExt. Anything else leaves
		/// media at Default and stores the space-free text in mediaExt, with "Spreadsheet" stored
		/// as "Excel"; "Page PDF" becomes "PagePDF". Both fields are reset first so no earlier
		/// value survives.
		/// </summary>
		public void MediaSet(string value)
		{
			media = DrillItem.Media.Default;
			mediaExt = "";
			foreach (DrillItem.Media item in Enum.GetValues(typeof(DrillItem.Media)))
			{
				if (item.ToString().ToLower().Equals(value.Replace(" ", "").ToLower()))
				{
					media = item;
					return;
				}
			}
			if (value.Equals("Spreadsheet", StringComparison.OrdinalIgnoreCase))
				value = "Excel";
			mediaExt = value.Replace(" ", "");
		}

		/// <summary>
		/// Builds the display list in enum order with extras spliced in. "Table Grid" comes just
		/// before TableBasic, the spreadsheet, page and menu entries come before the first chart
		/// value, and the extra chart kinds plus Silverlight come right after ChartArea.
		/// Silverlight is skipped at its own enum position. Table and Chart come out as "Table "
		/// and "Chart " with a trailing space, which MediaSet ignores because it strips spaces.
		/// </summary>
		public List<string> MediaListGet()
		{
			Array values = Enum.GetValues(typeof(DrillItem.Media));
			List<string> oItems = new List<string>();
			bool addedExtFormats = false;
			foreach (DrillItem.Media item in values)
			{
				if (item == DrillItem.Media.TableBasic)
					oItems.Add("Table Grid");
				if (item != DrillItem.Media.Silverlight)
				{
					if (item.ToString().ToLower().StartsWith("chart"))
					{
						if (!addedExtFormats)
						{
							addedExtFormats = true;
							oItems.Add("Spreadsheet");
							oItems.Add("Page HTML");
							oItems.Add("Page PDF");
							oItems.Add("Page Excel");
							oItems.Add("Page Word");
							oItems.Add("Page Image");
							oItems.Add("Menu Tree");
							oItems.Add("Menu Horizontal");
							oItems.Add("Menu Vertical");
							oItems.Add("Menu Panel");
							oItems.Add("Menu Scroll View");
						}
					}
					string item2 = item.ToString();
					item2 = item2.Replace("Page", "Page ").Replace("Chart", "Chart ").Replace("Table", "Table ").Replace("Stacked", " Stacked").Replace("  ", " ");
					oItems.Add(item2);
					if (item.ToString().ToLower().StartsWith("chartarea"))
					{
						oItems.Add("Chart Donut");
						oItems.Add("Chart Scatter");
						oItems.Add("Chart Scatter Line");
						oItems.Add("Chart Polar");
						oItems.Add("Chart Polar Line");
						oItems.Add("Chart Polar Area");
						oItems.Add("Chart Bubble");
						oItems.Add("Chart Column Stacked");
						oItems.Add("Chart Bar Stacked");
						oItems.Add("Chart Line Stacked");
						oItems.Add("Chart Area Stacked");
						oItems.Add("Chart Radar");
						oItems.Add("Chart Radar Area");
						oItems.Add("Chart Waterfall");
						oItems.Add("Chart Map Normal");
						oItems.Add("Chart Map Terrain");
						oItems.Add("Chart Map Satellite");
						oItems.Add("Chart Map Hybrid");
						oItems.Add("Chart Heat Map Normal");
						oItems.Add("Chart Heat Map Terrain");
						oItems.Add("Chart Heat Map Satellite");
						oItems.Add("Chart Heat Map Hybrid");
						oItems.Add("Chart Layer Map Normal");
						oItems.Add("Chart Layer Map Terrain");
						oItems.Add("Chart Layer Map Satellite");
						oItems.Add("Chart Layer Map Hybrid");
						oItems.Add(DrillItem.Media.Silverlight.ToString());
					}
				}
			}
			return oItems;
		}

		/// <summary>
		/// Strips the four total markers, then keeps only the text before the first plus. Example:
		/// "Region (WithTotal) + Year" becomes "Region  + Year", the plus sits at index 8, and the
		/// result trims to "Region". A plus at index 0 is not cut.
		/// </summary>
		public string SplitOnFilterNameGet()
		{
			if (_splitOnFilterName == null)
				return "";
			string result = _splitOnFilterName.Replace("(WithTotal)", "").Replace("(WithAll)", "").Replace("[WithTotal]", "").Replace("[WithAll]", "").Trim();
			int plusIndex = result.IndexOf("+");
			if (plusIndex > 0)
				result = galrarix.Library.Strings.MidZ(result, 0, plusIndex).Trim();
			return result;
		}

		/// <summary>
		/// True when any of the four markers appears anywhere in the text. A null
		/// _splitOnFilterName throws here.
		/// </summary>
		public bool SplitOnFilterNameTotalsRequiredGet()
		{
			if (_splitOnFilterName.Contains("(WithTotal)"))
			{
				return true;
			}
			else if (_splitOnFilterName.Contains("(WithAll)"))
			{
				return true;
			}
			else if (_splitOnFilterName.Contains("[WithTotal]"))
			{
				return true;
			}
			else if (_splitOnFilterName.Contains("[WithAll]"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks the markers in a fixed order, round brackets first, so "(WithAll)[WithTotal]"
		/// yields "all". Returns an empty string when no marker is present.
		/// </summary>
		public string SplitOnFilterNameType()
		{
			if (_splitOnFilterName.Contains("(WithTotal)"))
			{
				return "total";
			}
			else if (_splitOnFilterName.Contains("(WithAll)"))
			{
				return "all";
			}
			else if (_splitOnFilterName.Contains("[WithTotal]"))
			{
				return "total";
			}
			else if (_splitOnFilterName.Contains("[WithAll]"))
			{
				return "all";
			}
			return "";
		}

		public Guid ID = Guid.NewGuid();
		public string code = "";
		public string title = "";
		public string titleReport = "";
		public string mediaExt = "";
		public string openAs = "";
		public DrillItem.Category category;
		public DrillItem.ContentType contentType;
		public DrillItem.Media media;
		public string linkUrlBase = "";
		public string linkUrlParams = "";
		/// <summary>
		/// Filter name with optional (WithTotal), (WithAll), [WithTotal] or [WithAll] markers and
		/// an optional plus-separated suffix, decoded by the three methods above.
		/// </summary>
		public string _splitOnFilterName = "";
		public Item queryItem;
		public DrillItem()
		{
			// Default constructor
		}

		/// <summary>
		/// Trims code but stores title unchanged; a null code throws.
		/// </summary>
		public DrillItem(Item queryItem, DrillItem.Category category, DrillItem.ContentType contentType, string code, string title)
		{
			this.category = category;
			this.contentType = contentType;
			this.queryItem = queryItem;
			this.code = code.Trim();
			this.title = title;
		}

		public string SerializeStringWrite()
		{
			try
			{
				return galrarix.Library.Serialize.XmlStringWrite(this);
			}
			catch (System.Exception ex)
			{
				// Same wrapping as in UnionItem: type name and method name, then the original
				// message.
				throw new System.Exception(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + ex.Message);
			}
		}

		public DrillItem SerializeStringRead(string buffer)
		{
			// An empty buffer gives a new default DrillItem with a fresh ID.
			if (buffer.Length == 0)
				return new DrillItem();
			return (DrillItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}

		public DrillItem Clone()
		{
			return SerializeStringRead(SerializeStringWrite());
		}

	}
	
}
