// Stand-in for Excel-DNA's ExcelDna.Integration (IExcelAddIn, function/argument attributes, error values, XlCall,
// ExcelReference, ExcelDnaUtil, DnaLibrary): the members galrarix.XLAddin calls. The host state lives in Host.cs.
using System;
using System.Collections.Generic;

namespace ExcelDna.Integration
{
    public interface IExcelAddIn
    {
        void AutoOpen();
        void AutoClose();
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Name;
        public string Description;
        public string Category;
        public string HelpTopic;
        public bool IsMacroType;
        public bool IsVolatile;
        public bool IsThreadSafe;
        public bool IsExceptionSafe;
        public bool IsHidden;
        public ExcelFunctionAttribute() { }
        public ExcelFunctionAttribute(string description) { Description = description; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelCommandAttribute : Attribute
    {
        public string Name;
        public string Description;
        public string MenuName;
        public string MenuText;
        public ExcelCommandAttribute() { }
        public ExcelCommandAttribute(string description) { Description = description; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class ExcelArgumentAttribute : Attribute
    {
        public string Name;
        public string Description;
        public bool AllowReference;
        public ExcelArgumentAttribute() { }
        public ExcelArgumentAttribute(string description) { Description = description; }
    }

    public enum ExcelError
    {
        ExcelErrorNull = 0,
        ExcelErrorDiv0 = 7,
        ExcelErrorValue = 15,
        ExcelErrorRef = 23,
        ExcelErrorName = 29,
        ExcelErrorNum = 36,
        ExcelErrorNA = 42,
        ExcelErrorGettingData = 43
    }

    public static class ExcelErrorUtil
    {
        /// <summary>The COM (VARIANT) error code Excel uses for the error value.</summary>
        public static int ToComError(ExcelError e)
        {
            return unchecked((int)0x800A07D0) + (int)e;
        }
    }

    public sealed class ExcelMissing
    {
        public static readonly ExcelMissing Value = new ExcelMissing();
        private ExcelMissing() { }
    }

    public sealed class ExcelEmpty
    {
        public static readonly ExcelEmpty Value = new ExcelEmpty();
        private ExcelEmpty() { }
    }

    /// <summary>A rectangular block of cells on one sheet (0-based rows and columns).</summary>
    public class ExcelReference
    {
        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
        public IntPtr SheetId { get; }

        public ExcelReference(int row, int column) : this(row, row, column, column) { }
        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast) : this(rowFirst, rowLast, columnFirst, columnLast, IntPtr.Zero) { }
        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast, IntPtr sheetId)
        {
            RowFirst = rowFirst; RowLast = rowLast; ColumnFirst = columnFirst; ColumnLast = columnLast; SheetId = sheetId;
        }

        /// <summary>The cell's value, or a 0-based array for several cells; values come from the host's sheet.</summary>
        public object GetValue()
        {
            return Host.GetReferenceValue(this);
        }

        public override bool Equals(object obj)
        {
            var r = obj as ExcelReference;
            return r != null && r.RowFirst == RowFirst && r.RowLast == RowLast && r.ColumnFirst == ColumnFirst && r.ColumnLast == ColumnLast && r.SheetId == SheetId;
        }

        public override int GetHashCode()
        {
            unchecked { return ((((RowFirst * 397) ^ RowLast) * 397 ^ ColumnFirst) * 397 ^ ColumnLast) ^ SheetId.GetHashCode(); }
        }
    }

    public static class XlCall
    {
        public const int xlCoerce = 8;
        public const int xlfCaller = 89;
        public const int xlfReftext = 146;
        public const int xlcMessage = 32890;

        public enum XlReturn
        {
            XlReturnSuccess = 0,
            XlReturnAbort = 1,
            XlReturnInvXlfn = 2,
            XlReturnInvCount = 4,
            XlReturnInvXloper = 8,
            XlReturnFailed = 32
        }

        public static object Excel(int xlFunction, params object[] parameters)
        {
            object result;
            XlReturn r = TryExcel(xlFunction, out result, parameters);
            if (r != XlReturn.XlReturnSuccess)
                throw new InvalidOperationException("XlCall.Excel " + xlFunction + " failed: " + r);
            return result;
        }

        public static XlReturn TryExcel(int xlFunction, out object result, params object[] parameters)
        {
            return Host.Call(xlFunction, out result, parameters);
        }
    }

    public static class ExcelDnaUtil
    {
        /// <summary>The host's root (Application) object, reached late-bound by the add-in.</summary>
        public static object Application { get { return Host.Application; } }
        public static double ExcelVersion { get { return Host.ExcelVersion; } }
        public static IntPtr WindowHandle { get { return Host.WindowHandle; } }
        public static bool IsInFunctionWizard() { return false; }
    }

    public class DnaLibrary
    {
        public string Name { get; set; }
        public static DnaLibrary CurrentLibrary { get { return Host.Library; } }
    }
}
