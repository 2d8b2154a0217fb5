/*
 * A modal error dialog that Log.ShowError fills through SetErrorMessage and reads back through
 * _suppress after ShowDialog returns. The Copy and Save buttons both export the text GetBuffer
 * builds, which adds a header of date, user, machine, OS and the version fields from Log, and
 * moves any SQL and XML found in the message into separate sections. Load sets TopMost and Shown
 * clears it, so the window opens in front once without staying above other windows.
 */
using System;

namespace galrarix.Engine.Window
{
    public partial class Message : System.Windows.Forms.Form
    {
        /// <summary>
        /// Call only after construction, since the text boxes exist only once InitializeComponent
        /// has run; the message passes through GroomCrLfForTextBox before display.
        /// </summary>
        public void SetErrorMessage(string procedureName, string message)
        {
            Text = "Error";
            txMain.Text = procedureName;
            txMessage.Text =  galrarix.Library.Strings.GroomCrLfForTextBox(message);
        }

        public string _procedureName = "";
        public string _message = "";
        /// <summary>
        /// Set only by the Don't Show button and read by Log.ShowError once the dialog closes.
        /// </summary>
        public bool _suppress = false;

        // initialize all the controls
        public Message()
        {
            InitializeComponent();

            // Set the window Title Icon from the 'Error' icon, keep the default one if that fails
            try
            { 
                // A failed icon lookup keeps the form's default icon.
                this.Icon = galrarix.Library.Icons.GetIcon("Error"); 
            }
            catch { }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Go up and close this dialog now
            Close();
        }

        private void btCopy_Click(object sender, EventArgs e)
        {
            // Clipboard save with repeated attempts
            try
            {
                // Each clipboard call is tried on its own, so one failing does not stop the next;
                // the three SetText calls each replace the previous content, and line feeds are
                // removed while carriage returns stay.
                try { System.Windows.Forms.Clipboard.Clear(); }
                catch { }
                try { System.Windows.Forms.Clipboard.SetText(GetBuffer().Replace("\n", "")); }
                catch { }
                try { System.Windows.Forms.Clipboard.SetText(GetBuffer().Replace("\n", ""), System.Windows.Forms.TextDataFormat.Text); }
                catch { }
                try { System.Windows.Forms.Clipboard.SetText(GetBuffer().Replace("\n", ""), System.Windows.Forms.TextDataFormat.UnicodeText); }
                catch { }

            }
            catch { }
        }

        private void Message_Load(object sender, EventArgs e)
        {
            // Do this so The forms appears on top.  The following step, will disable it on top so it does not cover any of the windows.
            TopMost = true;
        }

        private void Message_Shown(object sender, EventArgs e)
        {
            // Now that it's shows, disable it always TopMost
            System.Windows.Forms.Application.DoEvents();
            // DoEvents lets the window finish showing in front before TopMost is cleared.
            TopMost = false;
        }

        private void btSuppress_Click(object sender, EventArgs e)
        {
            _suppress = true;
            Close();
        }

        // Saving this file to disk.
        private void btSaveToFile_Click(object sender, EventArgs e)
        {
            try
            {
                // Setup to use the save file options
                System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
                fileDialog.Title = "Save Error Message To File";
                fileDialog.FileName = "Error.txt";
                // Save the file to the chosen name
                if (fileDialog.ShowDialog()== System.Windows.Forms.DialogResult.OK)
                {
                    System.IO.File.WriteAllText(fileDialog.FileName, GetBuffer());
                }
            }
            catch { }
        }

        // This function takes the text fields and extracts any embned SQl and XML.  And then adds a header for the source version setup.
        private string GetBuffer()
        {
            // Example: 'Load failed SELECT * FROM t <?xml version="1.0"...' splits into main text
            // 'Load failed ', SQL 'SELECT * FROM t ' and the XML, which gets its own comment
            // block. The SQL test is case-sensitive and needs both SELECT and FROM; XML is only
            // looked for after SELECT, so XML without SQL stays in the main text. Any exception
            // falls back to the two text boxes with no header.
            try
            {
                string mainText = txMain.Text + "\r\n" + txMessage.Text + "\r\n";
                string sql = "";
                string xml = "";
                int n;
                // Is there SQL buffer embedded here
                if (mainText.Contains("SELECT") && mainText.Contains("FROM"))
                {
                    n = mainText.IndexOf("SELECT"); // extract from the key work select for SQL statments
                    sql = galrarix.Library.Strings.MidZ(mainText, n, mainText.Length);
                    mainText = galrarix.Library.Strings.MidZ(mainText, 0, n);
                }
                // Is there XML buffer embedded here
                if (sql.Contains("<?xml version=\"1.0\""))
                {
                    n = sql.IndexOf("<?xml version=\"1.0\"");
                    xml = galrarix.Library.Strings.MidZ(sql, n, sql.Length);
                    sql = galrarix.Library.Strings.MidZ(sql, 0, n);
                    xml = "/************************\r\n\r\n" + xml + "\r\n\r\n************************/\r\n";
                }
                // Add the header
                mainText = "/************************\r\n" +
                    "Date: " + DateTime.Now.ToLocalTime().ToString() + "  User: " + System.Environment.UserDomainName + "\\" + System.Environment.UserName + "\r\n" +
                    "Computer: " + System.Environment.MachineName + "  OS: " + System.Environment.OSVersion?.ToString() + "\r\n" +
                    "Version: " + galrarix.Debug.Log.appVersion + "  Build: " + galrarix.Debug.Log.appBuild + "\r\n" +
                    "Application: " + galrarix.Debug.Log.appID + "\r\n\r\n" +
                    mainText + "************************/\r\n\r\n" + sql + xml;
                return mainText;
            }
            catch 
            {
                return txMain.Text + "\r\n" + txMessage.Text;
            }
        }

    }
}
