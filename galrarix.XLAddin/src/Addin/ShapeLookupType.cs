/*
 * Lists shape lookup kinds as consecutive codes, with None at zero.
 */
namespace galrarix.XLAddin.Addin
{
    public enum ShapeLookupType
    {
        None = 0x0,
        Writeback = 0x1,
        WorkbookWriteback = 0x2,
        Drillthrough = 0x3,
        NamedRange = 0x4,
    }
}
