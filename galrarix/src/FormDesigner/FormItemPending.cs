/*
 * Holds five day-count thresholds, an on/off flag and a status list for pending items, all stored
 * as XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.FormDesigner
{
	[Serializable()]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemPending")]
	public class FormItemPending
	{
		[XmlAttribute]
		public double days1 = 0;
		[XmlAttribute]
		public double days2 = 0;
		[XmlAttribute]
		public double days3 = 0;
        [XmlAttribute]
        public double days4 = 0;
        [XmlAttribute]
        public double days5 = 0;
        [XmlAttribute]
		public Boolean enable = true;
		[XmlAttribute]
		public string statusList = "";

		public FormItemPending()
		{			
		}

		/// <summary>
		/// The arguments go into days1 to days5 in order: soon, due, overdue, late, expired.
		/// </summary>
		public FormItemPending(double daysSoon, double daysDue, double daysOverdue, double daysLate, double daysExpired)
		{
			days1 = daysSoon;
			days2 = daysDue;
			days3 = daysOverdue;
            days4 = daysLate;
            days5 = daysExpired;
        }
	}
}
