/*
 * Holds a slot window from slotsFrom to slotsTo, defaulting to -21 and 2, stored as XML child
 * elements.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.FormDesigner
{
	[Serializable]
	[XmlType(Namespace="FormDesigner",TypeName="FormItemWorkflowRange")]
	public class FormItemWorkflowRange
	{
		public int slotsFrom = -21;
		public int slotsTo = 2;

		public FormItemWorkflowRange()
		{
		}
	}
}
