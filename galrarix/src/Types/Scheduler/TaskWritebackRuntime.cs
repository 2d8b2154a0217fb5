/*
 * Gathers the runtime items, a header list, and flags and state for expressions and an optional
 * row filter into one shared object.
 */
using System.Collections.Generic;
using galrarix.Types;
using galrarix.Types.Scheduler;
using galrarix.Library;
namespace galrarix.Types.Scheduler
{
    public class TaskWritebackRuntime
    {
        public TaskWritebackRuntime()
        { }
        public bool expressionPresent = false;
        public bool expressionWidthDestRef = false;
        public bool expressionWidthSourceRef = false;
        public List<TaskWritebackMapRuntimeItem> items = new List<TaskWritebackMapRuntimeItem>();
        public HeaderRuntimeList headerlist;
        public bool expressionRowFilterPresent = false;
        public string expressionRowFilter = "";
        /// <summary>
        /// Typed as object, so any evaluator instance can be kept here.
        /// </summary>
        public object exp_evaluator = null;
    }
}
