// Stand-in for the Excel host that loads the add-in: the root Application object, the version, the window handle and
// the XLL callbacks (XlCall) that the add-in makes. Host.Application is set by whoever starts the add-in.
using System;
using System.Reflection;

namespace ExcelDna.Integration
{
    public static class Host
    {
        public static object Application;
        public static double ExcelVersion = 16.0;
        public static IntPtr WindowHandle = IntPtr.Zero;
        public static DnaLibrary Library = new DnaLibrary { Name = "Jalranex" };

        /// <summary>Answers xlfCaller, xlCoerce, xlfReftext and xlcMessage through the host's sheet model.</summary>
        public static Func<int, object[], object> Xll;

        /// <summary>Runs a macro by name (Application.Run).</summary>
        public static Action<string> Runner;

        internal static XlCall.XlReturn Call(int xlFunction, out object result, object[] parameters)
        {
            result = null;
            if (Xll == null)
                return XlCall.XlReturn.XlReturnFailed;
            try
            {
                result = Xll(xlFunction, parameters);
                return XlCall.XlReturn.XlReturnSuccess;
            }
            catch (Exception)
            {
                return XlCall.XlReturn.XlReturnFailed;
            }
        }

        internal static object GetReferenceValue(ExcelReference r)
        {
            object result;
            if (Call(XlCall.xlCoerce, out result, new object[] { r }) != XlCall.XlReturn.XlReturnSuccess)
                throw new InvalidOperationException("No value for the reference");
            return result;
        }

        public static void Run(string macro)
        {
            if (Runner == null)
                throw new InvalidOperationException("No host to run " + macro);
            Runner(macro);
        }
    }
}

namespace Excel
{
    /// <summary>Excel matches COM member names in any case, and the add-in spells Workbook.WorkSheets beside Worksheets;
    /// the VB.NET object model (stubs/ExcelDna/Excel) cannot declare both names, so this base holds the second spelling.</summary>
    public abstract class WorkbookBase
    {
        public object WorkSheets { get { return SheetsObject(); } }
        protected abstract object SheetsObject();
    }
}
