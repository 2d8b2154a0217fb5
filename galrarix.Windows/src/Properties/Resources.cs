#nullable disable
namespace galrarix.Windows.Properties
{
    /// <summary>
    /// The assembly's own images (Properties/galrarix.Windows.Properties.Resources.resx): the button images the
    /// designer code reads by name.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager _resourceManager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null) _resourceManager = new System.Resources.ResourceManager("galrarix.Windows.Properties.Resources", typeof(Resources).Assembly);
                return _resourceManager;
            }
        }

        internal static System.Drawing.Bitmap refresh
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("refresh"); }
        }
    }
}
