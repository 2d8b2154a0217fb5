/*
 * Holds the resolved state for one mapping entry: the writeback index, fixed start and width, the
 * source column and the parsed map kind. It sits next to the stored TaskWritebackMapItem it came
 * from.
 */
using System;
using galrarix.Types;
using galrarix.Types.Scheduler;
using galrarix.Library;

namespace galrarix.Types.Scheduler
{
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskWritebackMapRuntimeItem")]
    [System.Xml.Serialization.XmlInclude(typeof(TaskWritebackMapItem))]
    [System.Xml.Serialization.SoapInclude(typeof(TaskWritebackMapItem))]
    public class TaskWritebackMapRuntimeItem
    {
        public TaskWritebackMapRuntimeItem()
        { }
        public int mapToWbIndex;
        public int fixedStartPos;
        public int fixedWidth;
        public string sourceColumnName = "";
        /// <summary>
        /// Starts at -1, which is outside every zero-based index, so a source column not yet
        /// resolved stands apart from column 0.
        /// </summary>
        public int sourceColumnIndex = -1;

        public TaskWritebackMapItem.MapType mapType;
        public TaskWritebackMapItem mapItem;
        [System.Xml.Serialization.XmlIgnore]
        public bool allowAutoMap;
    }


}
