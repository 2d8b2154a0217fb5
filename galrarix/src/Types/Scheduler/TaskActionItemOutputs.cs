/*
 * XML-serializable holder of one output file name for a scheduler task action item.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Scheduler {
	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskActionItemOutputs")]
	public class TaskActionItemOutputs {
		public string fileName = "";

		public TaskActionItemOutputs() {
		}
	}
}
