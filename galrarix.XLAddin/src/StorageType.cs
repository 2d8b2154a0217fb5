/*
 * Defines storage kinds as single-bit flags that can be combined and tested with bitwise
 * operators.
 */
using System;

namespace galrarix.XLAddin {

    [Flags]
    public enum StorageType {
        NotDefined = 0x00000,
        QueryCommand = 0x0001,
        DrillContact = 0x0002,
        Data = 0x0004,
        MetaData = 0x0008,
        ParameterDefaultValues = 0x0010,
        ButtonClickBindings = 0x0020,
        ButtonBindingsSolutionExecute = 0x0040,
        WriteBack = 0x0080,
        Planner = 0x0100,
        WritebackLookup = 0x0200,
        FloatingToolbars = 0x0400,
        RecalcCache = 0x0800,
        /// <summary>
        /// The sum equals 0x1BF, and addition acts as OR because each bit is distinct; 0x40, 0x200,
        /// 0x400 and 0x800 are excluded.
        /// </summary>
        All = (QueryCommand + DrillContact + Data + MetaData + ParameterDefaultValues + ButtonClickBindings + WriteBack + Planner)
    }
}
