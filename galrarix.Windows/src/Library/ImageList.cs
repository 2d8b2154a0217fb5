namespace galrarix.Windows.Library {
  /// <summary>
  /// Fills a window's image list with the standard icons (019 Icons), sized for the screen's DPI.
  /// </summary>
  public static class ImageList {
#region public rutines
    public static void Load(System.Windows.Forms.ImageList imageList) {
      galrarix.Library.Icons.Load(imageList);
    }

    public static void Load(System.Windows.Forms.ImageList imageList, int iconSize) {
      galrarix.Library.Icons.Load(imageList, iconSize);
    }
#endregion public rutines
  }
}
