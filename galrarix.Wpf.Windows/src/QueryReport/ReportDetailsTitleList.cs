/*
 * Holds the XML-serializable title items of a report detail item, each linked back to this list.
 * Six default positions are added when the list is empty, before any clone or lookup. Sync
 * re-links the items to their owning list, which Clone needs after its XML round trip.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using galrarix.Engine;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Types;
using System.Xml;
using System.Xml.Serialization;
using Xceed.Wpf.DataGrid;

namespace galrarix.Wpf.Windows.QueryReport
{
	[Serializable]
	[XmlType(TypeName ="TitleList",Namespace = "QueryReport.Details")]
	public class ReportDetailsTitleList
	{
		/// <summary>
		/// Not serialized, so a deserialized list has no parent until one is assigned.
		/// </summary>
		[XmlIgnore]
		public ReportDetailsItem parent;

		[XmlElement("TitleItem")]
		public List<ReportDetailsTitleItem> items = new List<ReportDetailsTitleItem>();

		public ReportDetailsTitleList()
		{
		
		}

		public ReportDetailsTitleList(ReportDetailsItem parent)
		{
			this.parent = parent;
		}

		public void CreateDefaultsIfRequired()
		{
			// Only an empty list gets defaults; a partly filled list is left alone, so Find can
			// still return null.
			if (items.Count == 0)
			{
				// Only the top-center title gets the extra 16 argument.
				items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Top_Center, this,16));
				items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Top_Left, this));
				items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Top_Right, this));
				items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Bottom_Center, this));
				items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Bottom_Left, this));
				items.Add(new ReportDetailsTitleItem(ReportDetailsTitleItem.Position.Bottom_Right, this));
			}
			Sync();
		}

		public void Sync()
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i].parent = this;
			}
		}

		public ReportDetailsTitleList Clone(ReportDetailsItem parent)
		{
			CreateDefaultsIfRequired();
			// Deep copy made by writing this list to XML text and reading it back as a new object.
			var x= (ReportDetailsTitleList)Serialize.XmlStringRead(Serialize.XmlStringWrite(this),this.GetType());
			x.Sync();
			x.parent = parent;
			return x;
		}

		public ReportDetailsTitleItem Find(ReportDetailsTitleItem.Position position)
		{
			CreateDefaultsIfRequired();
			foreach(ReportDetailsTitleItem item in this.items)
			{
				if (item.position == position)
					return item;
			}
			// No item has the requested position.
			return null;
		}
	}
}
