using System;

namespace galrarix.XLAddin.Addin
{
    /// <summary>
    /// Marks a worksheet function listed in the ribbon's Functions menu, grouped by Category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MenuFunctionAttribute : Attribute
    {
        public enum FunctionCategory
        {
            None = 0x0,
            Other = 0x1,
            Action = 0x2,
            MTQ = 0x3,
            Save = 0x4,
            Writeback = 0x5,
        }

        public FunctionCategory Category { get; set; }
    }
}
