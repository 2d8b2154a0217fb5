// Stand-in for the Word host (Microsoft Word is a host program and is not rebuilt): the "Word.Application" that 004's
// WordExport creates with CreateObject (found by its type name among the assemblies beside the programs), holding only
// the members 004 calls late-bound: DisplayAlerts, Visible, ScreenUpdating, Documents.Open, ActiveWindow.View.ReadingLayout
// and Quit. There is no screen: the window settings are kept and nothing is shown.
using System.Collections.Generic;

namespace Word
{
    public class Application
    {
        public bool DisplayAlerts { get; set; } = true;
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; } = true;
        public Documents Documents { get; }
        public Window ActiveWindow { get; } = new Window();

        public Application()
        {
            Documents = new Documents();
        }

        /// <summary>Quit([SaveChanges]): closes the open documents, saving them only with wdSaveChanges (-1).</summary>
        public void Quit(object SaveChanges = null)
        {
            foreach (Document d in new List<Document>(Documents.Items))
                d.Close(SaveChanges);
        }
    }

    public class Documents
    {
        internal readonly List<Document> Items = new List<Document>();

        /// <summary>Open(FileName, ConfirmConversions, ReadOnly): a .docx/.docm read with Open XML.</summary>
        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null)
        {
            return Open(FileName, ConfirmConversions, ReadOnly, null, null);
        }

        /// <summary>Open(FileName, ConfirmConversions, ReadOnly, AddToRecentFiles, PasswordDocument): the password is not
        /// used (Open XML reads no encrypted package, so such a file fails to open).</summary>
        public Document Open(object FileName, object ConfirmConversions, object ReadOnly, object AddToRecentFiles, object PasswordDocument)
        {
            var doc = new Document(this, System.IO.Path.GetFullPath((string)FileName));
            Items.Add(doc);
            return doc;
        }
    }

    public class Window
    {
        public View View { get; } = new View();
    }

    public class View
    {
        public bool ReadingLayout { get; set; }
    }
}
