/*
 * Report detail settings and page titles as XML-serializable objects. ReportDetailsSettings holds
 * view, theme, tab placement and column settings. ReportDetailsTitleList holds title items for six
 * page positions, each with a font and colours. Parent back-references are XmlIgnore, so they are
 * lost whenever an object is cloned by writing it to an XML string and reading it back with the
 * library's Serialize helpers. The title list restores its items' parents with Sync, which
 * CreateDefaultsIfRequired and Clone both call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using galrarix.Library;

// ******************************
// ***** REPORT DETAILS ITEM ****

namespace galrarix.Types.QueryReport 
{ 
	[Serializable]
	[XmlType(Namespace="QueryReport.Details", TypeName="Settings")]
	public class ReportDetailsSettings
	{
		/// <summary>
		/// Excluded from XML, so only the constructor taking a parent sets it.
		/// </summary>
		[XmlIgnore]
		public ReportDetailsItem parent;

    
		/// <summary>
		/// Without XmlAttribute, extractMode is written as a child element, unlike view, theme and
		/// tabDock; all four start at zero, meaning Manual, Table, Default and Top.
		/// </summary>
		public ExtractMode extractMode = 0;
		[XmlAttribute] public View view = 0;
		[XmlAttribute] public Theme theme = 0;
		[XmlAttribute] public TabDock tabDock = 0;

		public  string splitOnFilterName="";
		public  Boolean showGroupings = true;
		public Boolean alternatingRows = true;
		public Boolean allowColumnFiltering = true;
		public ReportDetailsSettingsColumnList columns = new ReportDetailsSettingsColumnList();

		public enum ExtractMode {Manual, Auto};
		public enum View { Table, Card, Card_Compact, Card_3D };
		public enum Theme { Default, Classic, Luna, Luna_Metallic, Luna_Homestead, Zune, Auro, Royal };
		public enum TabDock { Top, Left, Right, Bottom };
    

		public ReportDetailsSettings()
		{
			parent = null;
		}

		public ReportDetailsSettings(ReportDetailsItem parent)
		{
			this.parent = parent;
		}
		// **********************************************************************************************
		// ***** Clone **********************************************************************************
		public ReportDetailsSettings Clone()
		{
			// The copy gets no parent from the XML text, unlike ReportDetailsTitleList.Clone,
			// which sets one.
			return (ReportDetailsSettings) Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType());
		}
	}
}




namespace galrarix.Types.QueryReport 
{ 

  [Serializable]
  [XmlType(Namespace="QueryReport.Details", TypeName="TitleList")]
  public class ReportDetailsTitleList 
  { 
    [XmlIgnore]
    public ReportDetailsItem parent;


    /// <summary>
    /// XmlElement writes each item as a repeated TitleItem element with no wrapping list element.
    /// </summary>
    [XmlElement("TitleItem")]
    public List<ReportDetailsTitleItem> items = new List<ReportDetailsTitleItem>();
 
    
    public ReportDetailsTitleList()
    { parent = null;
    } 

    public ReportDetailsTitleList(ReportDetailsItem parent)
    { this.parent = parent;
    } 

	   // **********************************************************************************************
    public void CreateDefaultsIfRequired()
    {
      // Only an empty list gets defaults: one item per Position, with Top_Center at font size 16
      // and the rest at the font default of 12; a partly filled list is left as it is.
      if (items.Count == 0)
      { // Need to create the default list

        items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Top_Center, this, 16));
        items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Top_Left, this));          
        items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Top_Right, this));
        items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Bottom_Center, this));          
        items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Bottom_Left, this));          
        items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Bottom_Right, this));          
      }
			// Runs even when items exist, to re-point every item at this list after XML reading
			// left their parents unset.
			Sync();
		}
    // **********************************************************************************************
    // ***** Sync ***********************************************************************************
    public void Sync()
    {
			for (int index = 0; index < items.Count; index++)
      { items[index].parent = this; }
		}
    // **********************************************************************************************
    // ***** Clone **********************************************************************************
    public ReportDetailsTitleList Clone(ReportDetailsItem parent)
    { CreateDefaultsIfRequired();

      // Defaults are added first, so an empty original is filled as well and the copy always has
      // items.
      ReportDetailsTitleList clone = (ReportDetailsTitleList) Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType());
      // Must follow the read: the copied items come back without a parent and would otherwise keep
      // null.
      clone.Sync();
      clone.parent = parent;
      return clone;
    } 
    // **********************************************************************************************
    // ***** Find ***********************************************************************************
    public ReportDetailsTitleItem Find(ReportDetailsTitleItem.Position position)
    {
      // On a partly filled list a missing position returns null; with duplicate positions the
      // first match is returned.
      CreateDefaultsIfRequired();

      foreach (ReportDetailsTitleItem count in items)
      { if (count.position == position)
        { return count; }
      }
      return null;
    } 
    // **********************************************************************************************

  } 

}


// **********************************************************************************************
// **********************************************************************************************


namespace galrarix.Types.QueryReport 
{

  [Serializable]
  [XmlType(Namespace="QueryReport.Details", TypeName="TitleItem")]
  public class ReportDetailsTitleItem
  {
		/// <summary>
		/// Top_Left is zero, so an item read without a position attribute lands at Top_Left.
		/// </summary>
		public enum Position { Top_Left, Top_Center, Top_Right, Bottom_Left, Bottom_Center, Bottom_Right }; 
    [XmlAttribute] public Position position;
		public string text = "";

    [XmlIgnore]
    public ReportDetailsTitleList parent;
    /// <summary>
    /// The initializer runs before any constructor body, so the fontSize constructor can set
    /// font.size directly.
    /// </summary>
    public ReportDetailsFont font = new ReportDetailsFont();

    public ReportDetailsTitleItem()
    {
    }

    public ReportDetailsTitleItem(Position position, ReportDetailsTitleList parent)
    {
      this.position = position;
      this.parent = parent;
    }
    public ReportDetailsTitleItem(Position position, ReportDetailsTitleList parent, float fontSize)
    {
      this.position = position;
      font.size = fontSize;
      this.parent = parent;
    }
  }
}

// **********************************************************************************************
// **********************************************************************************************


namespace galrarix.Types.QueryReport 
{

  [Serializable]
  [XmlType(Namespace="QueryReport.Details", TypeName="Font")]
  public class ReportDetailsFont
  {
		[XmlAttribute] public Boolean bold;
		[XmlAttribute] public Boolean italic;
		[XmlAttribute] public string name = "Arial";
		[XmlAttribute] public float size = 12;

		/// <summary>
		/// foreGround starts at 0,0,0 because bytes default to zero; backGround starts at
		/// 255,255,255.
		/// </summary>
		public ReportDetailsColor foreGround = new ReportDetailsColor();
		public ReportDetailsColor backGround = new ReportDetailsColor(255,255,255);
  }

// **********************************************************************************************
// **********************************************************************************************

  [Serializable]
  [XmlType(Namespace="QueryReport.Details", TypeName="Color")]
  public class ReportDetailsColor
  {
    /// <summary>
    /// Each channel is a byte, 0 to 255, written as the XML attributes R, G and B.
    /// </summary>
    [XmlAttribute] public byte R;
    [XmlAttribute] public byte G;
    [XmlAttribute] public byte B;

    public ReportDetailsColor()
    {}

    public ReportDetailsColor(byte R, byte G, byte B)
    {
      this.R = R;
			this.G = G;
			this.B = B;
		}
  }
}
