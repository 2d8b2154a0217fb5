/*
 * Reads and writes the product details that travel in a deployment zip's comment, as lines of
 * "Tag:=value". Create builds that text from a product Item, and GetDetails parses it back from a
 * zip file, accepting it only when the product code, product ID and Attributes1 are all present.
 */
using System;

using galrarix.Schema.Product;

namespace galrarix.Schema.Product
{
  /// <summary>
  /// Represents a structure of text for deployment files in a product category.
  /// </summary>
  public class PublishComments
  {
    public Guid ID;
    public string code = "";
    public DateTime modfiedDate;
    public string comments = "";
    public string author = "";
    public string description = "";
    public string company = "";
    public string copyright = "";
    public string versionStamp = "";
    public string versionMimiumApp = "";
    public string attributes1 = "";
    public string attributes2 = "";
    public string attributes3 = "";

    /// <summary>
    /// Generates a new instance of deployment comments used to read comments.
    /// </summary>
    public PublishComments() { }
    /// <summary>
    /// Returns any details found within the comments or false if file invalid.
    /// </summary>
    /// <returns></returns>
    public bool GetDetails(string fileName)
    {
      // Code and ID are reset first, so a failed read cannot keep values from an earlier call.
      try
      {
        this.code = "";
        this.ID = Guid.Empty;
        string data = galrarix.Library.Zip.GetComment(fileName);
        if (data.Length == 0)
          return false;
        // Splitting on '\r' leaves a '\n' at the start of each later line, which the Replace calls
        // below strip.
        string[] lines = data.Split('\r');
        foreach (string line in lines)
        {
          int index = line.IndexOf(":=");
          // Requiring index > 0 skips lines without ":=" and lines with an empty tag.
          if (index > 0)
          {
            string tag = line.Substring(0, index).Replace("\n", "").Trim();
            // The value is at most 1000 characters after ":=".
            string buffer = galrarix.Library.Strings.MidZ(line, index + 2, 1000).Replace("\n", "").Trim();
            // Unknown tags are ignored. A malformed ProductID or date throws, and the method
            // returns false.
            switch (tag)
            {
              case "ProductID": this.ID = new Guid(buffer); break;
              case "ProductCode": this.code = buffer; break;
              case "Description": this.description = buffer; break;
              case "ModfiedDate": this.modfiedDate = Convert.ToDateTime(buffer); break;
              case "Company": this.company = buffer; break;
              case "Author": this.author = buffer; break;
              case "Copyright": this.copyright = buffer; break;
              case "Version": this.versionStamp = buffer; break;
              case "VersionMiniumApp": this.versionMimiumApp = buffer; break;
              case "Comments": this.comments = buffer; break;
              case "Attributes1": this.attributes1 = buffer; break;
              case "Attributes2": this.attributes2 = buffer; break;
              case "Attributes3": this.attributes3 = buffer; break;
            }
          }
        }
        // Create writes Attributes1 from the item's attribute1, so a product with an empty
        // attribute1 produces a comment this check rejects.
        if (this.code.Length == 0 || this.ID == Guid.Empty || this.attributes1.Length == 0)
          return false;//invalid zip
        return true;
      }
      catch { }
      //invalid zip 
      return false;
    }
    /// <summary>
    /// Returns the comments string instance from a Product Item.
    /// </summary>
    /// <param name="productItem">Product Item</param>
    /// <returns></returns>
    public string Create(Item productItem)
    {
      // Writes the tags GetDetails reads, one per CRLF-terminated line. Attributes2 and
      // Attributes3 are always written empty.
      return
        "ProductID:=" + productItem.ID.ToString() + "\r\n" +
        "ProductCode:=" + productItem.code + "\r\n" +
        "Description:=" + productItem.description.getText() + "\r\n" +
        "ModfiedDate:=" + galrarix.Library.Strings.FormatObject(productItem.version.lastModified) + "\r\n" +
        "Version:=" + productItem.version.ToString() + "\r\n" +
        "VersionMiniumApp:=" + productItem.versionMimiumApp.ToString() + "\r\n" +
        "Attributes1:=" + productItem.attribute1 + "\r\n" +
        "Attributes2:=" + "\r\n" +
        "Attributes3:=" + "\r\n" +
        "Company:=" + productItem.details.company + "\r\n" +
        "Author:=" + productItem.details.author + "\r\n" +
        "Copyright:=" + productItem.details.copyright + "\r\n" +
        "Comments:=" + productItem.details.comment + "\r\n";
    }
  }
}
