namespace galrarix.Windows.Library {
  /// <summary>
  /// Tag of a tree entry that the property grid shows by its code (for example "_applicationAbout").
  /// </summary>
  public class PropertyTag {
    public string code = "";
    public galrarix.Core core = null;

    public PropertyTag(string code, galrarix.Core core) {
      this.code = code;
      this.core = core;
    }
  }
}
