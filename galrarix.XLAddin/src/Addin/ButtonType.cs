/*
 * Lists the button categories as consecutive codes, with None at zero.
 */
namespace galrarix.XLAddin.Addin
{
    public enum ButtonType
    {
        None = 0x0,
        Recalculate = 0x1,
        Writeback = 0x2,
        Navigation = 0x3,
        Protection = 0x4,
        Cache = 0x5,
        Other = 0x6,
    }
}
