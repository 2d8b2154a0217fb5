/*
 * Gives each shape kind a fixed code; the codes are not consecutive.
 */
namespace galrarix.XLAddin.Addin
{
    public enum ShapeType
    {
        none = 0x0,
        defaultShape = 0x5,
        LeftArrow = 0x22,
        RightArrow = 0x21,
        LastArrow = 0x35,
        FirstArrow = 0x36,
    }
}
