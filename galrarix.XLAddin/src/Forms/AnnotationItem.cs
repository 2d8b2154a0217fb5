using System;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// One annotation in the annotations list: author and time above the comment, right-aligned
    /// for the user's own.
    /// </summary>
    public class AnnotationItem : Label
    {
        public AnnotationItem(string comment, DateTime when, string author, bool alignRight)
        {
            AutoSize = true;
            Text = author + " - " + when.ToString("g") + Environment.NewLine + comment;
            TextAlign = alignRight ? System.Drawing.ContentAlignment.TopRight : System.Drawing.ContentAlignment.TopLeft;
        }
    }
}
