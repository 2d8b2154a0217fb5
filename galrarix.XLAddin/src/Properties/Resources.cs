using System.Drawing;

namespace galrarix.XLAddin.Properties
{
    /// <summary>
    /// Button images of the forms. The image files are not in the repository: an image reads as
    /// null (a button without a picture) unless the assembly carries it as
    /// galrarix.XLAddin.Resources.&lt;name&gt;.png.
    /// </summary>
    internal static class Resources
    {
        static Bitmap Get(string name)
        {
            var s = typeof(Resources).Assembly.GetManifestResourceStream("galrarix.XLAddin.Resources." + name + ".png");
            return s == null ? null : new Bitmap(s);
        }

        internal static Bitmap Filter { get { return Get("Filter"); } }
        internal static Bitmap calculator { get { return Get("calculator"); } }
        internal static Bitmap delete { get { return Get("delete"); } }
        internal static Bitmap find { get { return Get("find"); } }
        internal static Bitmap nav_left_blue { get { return Get("nav_left_blue"); } }
        internal static Bitmap nav_plain_red { get { return Get("nav_plain_red"); } }
        internal static Bitmap refresh { get { return Get("refresh"); } }
        internal static Bitmap sort_ascending { get { return Get("sort_ascending"); } }
        internal static Bitmap table { get { return Get("table"); } }
        internal static Bitmap text_code_colored { get { return Get("text_code_colored"); } }
    }
}
