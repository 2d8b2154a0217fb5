/*
 * Part of the Process class that opens, closes and exports the product datamodel Studio works on.
 * ProductOpen gets a file from a dialog or from the given path, warns if another Studio window
 * already shows the same product code, and loads it through a temporary Item. It retries for
 * passwords or permissions, then hands extensions and wrappers to ProductExtensionLoad to merge
 * them over their master. The open product lives in the shared fields _productItem and
 * _connDetails and is registered in _core.product. ProductClose undoes this, and SyncObjects runs
 * after each open or close. ProductCreateSchema writes a SQL script from the open product's
 * tables.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Collections;
using galrarix.Library;
using galrarix.Connection;
using galrarix.Schema;

namespace galrarix.Windows.Studio.Menu
{
    public partial class Process
    {
        /// <summary>
        /// An empty backupPath or the value "Compare" shows the file dialog, and any other value is
        /// used directly as the filename. "Compare" also skips the duplicate-window check, screen
        /// clearing, extension merge, registration and the final SyncObjects, and only assigns
        /// _productItem. Returns false on any cancel, refusal or load failure.
        /// </summary>
        public bool ProductOpen(String backupPath)
        {
            Schema.Product.Item workingProductItem;
            Schema.Product.Item tempProductItem;
            String filename;

            try
            {
                // Only one product can be open at a time, so the caller must run ProductClose
                // first.
                if (_productItem != null)
                {
                    MessageBox.Show("Please close the current project '" + _productItem.code + "' before opening a new one.", "Open project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return (false);
                }

                //
                // are we doing a full file open or opening a backup file
                workingProductItem = new Schema.Product.Item();
                tempProductItem = new Schema.Product.Item();
                // This item is only used to seed the dialog folder. The out parameter of Open
                // replaces it later.
                workingProductItem.folderLastSave = Core.environment.directory.metaData;

                _mainWin.openFileDialog.Reset();
                filename = backupPath;
                if (backupPath.Length == 0 || backupPath.Equals("Compare"))
                {
                    _mainWin.openFileDialog.InitialDirectory = workingProductItem.folderLastSave;
                    if (Files.FolderExists(_mainWin.openFileDialog.InitialDirectory) == false)
                    {
                        _mainWin.openFileDialog.InitialDirectory = Core.environment.directory.metaData;
                    }
                    // Collapses doubled backslashes into single ones, so "C:\meta\\images" becomes
                    // "C:\meta\images".
                    _mainWin.openFileDialog.InitialDirectory = _mainWin.openFileDialog.InitialDirectory.Replace("\\\\", "\\");
                    _mainWin.openFileDialog.Title = "Open a Product Datamodel file";
                    // The dialog starts with the folder path as its file name.
                    _mainWin.openFileDialog.FileName = _mainWin.openFileDialog.InitialDirectory;
                    _mainWin.openFileDialog.Filter = "Datamodel Files (*.meta)|*.meta|" +
                                                     "Metadata XML folder (_product.xml)|_product.xml|" +
                                                     "All files (*.*)|*.*";

                    _mainWin.openFileDialog.RestoreDirectory = true;
                    // If ShowDialog throws, which can come from the preset FileName, the catch
                    // clears the name and shows the dialog once more. Cancelling either time
                    // returns false.
                    try
                    {
                        if (_mainWin.openFileDialog.ShowDialog() != DialogResult.OK)
                        {
                            return (false);
                        }
                    }
                    catch
                    {
                        _mainWin.openFileDialog.FileName = "";
                        if (_mainWin.openFileDialog.ShowDialog() != DialogResult.OK)
                        {
                            return (false);
                        }
                    }
                    filename = _mainWin.openFileDialog.FileName;
                }

                //
                // see if the same file is open in another copy of Studio
                try
                {
                    if (backupPath.Equals("Compare") == false)
                    {
                        // Any failure in this check falls to the empty catch below, so the check
                        // can warn but never blocks an open by itself failing.
                        System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("md.Applications");
                        if (processes.Length > 0)
                        {
                            // Gets the product code from the file name without its extension,
                            // trimmed and shortened at its first space by Strings.MidZ. This lets
                            // a name with extra words after the code still match.
                            String l_productCode = Path.GetFileNameWithoutExtension(filename).Trim();
                            if (l_productCode.Contains(" "))
                            {
                                l_productCode = Strings.MidZ(l_productCode, 0, l_productCode.IndexOf(" ")).Trim();
                            }

                            foreach (System.Diagnostics.Process p in processes)
                            {
                                // Matches case-insensitively against the title format set further
                                // down, "Studio: CODE / ...". The trailing space stops code
                                // "SALES" from matching a window for "SALES2".
                                if ((p.MainWindowTitle.ToLower().Contains("studio")) &&
                                    p.MainWindowTitle.ToLower().Contains(": " + l_productCode.ToLower() + " "))
                                {
                                    // Each matching window asks separately. Any answer but Yes,
                                    // including Cancel, aborts the open.
                                    if (MessageBox.Show(
                                            "Warning:\r\nThis Datamodel Product Code '" + l_productCode + "' may already opened in Studio by you or another user on this computer." +
                                            "  Having the same Datamodel Product Code open more than once can cause issues when saving as they use the same workspace." +
                                            "\r\n\r\nDo you wish to continue?", "Already Open? " + l_productCode, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                                    {
                                        return (false);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {

                }


                Cursor.Current = Cursors.WaitCursor;

                //
                // create working product with a sepearate folderCache but uses exact same workspace folder as the
                // master product
                if (backupPath.Equals("Compare") == false)
                {
                    // A normal open clears the current tabs, trees and property grid before
                    // loading. A compare leaves the screen as it is and passes true to
                    // OpenOptionsSet instead of false.
                    ProductChangeClearScreen();
                    tempProductItem.OpenOptionsSet(false);
                }
                else
                {
                    tempProductItem.OpenOptionsSet(true);                   
                }
                String workingFolder = Path.GetDirectoryName(filename);
                
                // The first attempt uses an empty password. The loaded product comes back through
                // the out parameter, not through tempProductItem.
                Schema.Product.Item.LoadStatus loadStatus = tempProductItem.Open(filename, "", true, out workingProductItem);
                Cursor.Current = Cursors.Default;

                // Only the password and permission cases retry. The other failures show a message
                // and fall through to the check below, which rejects any product that is null or
                // has no code.
                switch (loadStatus)
                {
                    case Schema.Product.Item.LoadStatus.OK : break;
                    case Schema.Product.Item.LoadStatus.InvalidPassword :
                        {
                            bool _isOpen = false;
                            String _password = "";
                            InputPrompt l_inputPrompt = new InputPrompt();

                            // Allows up to three password attempts. Cancelling the prompt,
                            // declining Retry or a successful open ends the loop early. Wrong,
                            // Retry three times leaves _isOpen false and returns false.
                            for (int i = 1; i <= 3; i++)
                            {
                                _password = "";
                                if (l_inputPrompt.Display("Enter Password " + Path.GetFileName(filename),
                                                            "Please enter the password to open this Datamodel file", ref _password, true) == false)
                                {
                                    break;
                                }

                                Cursor.Current = Cursors.WaitCursor;
                                Schema.Product.Item.LoadStatus _status = tempProductItem.Open(filename, _password, true, out workingProductItem);
                                Cursor.Current = Cursors.Default;

                                if (_status == Schema.Product.Item.LoadStatus.OK)
                                {
                                    _isOpen = true;
                                    break;
                                }

                                // The caption shows the actual status, which on a later attempt
                                // may be other than InvalidPassword.
                                if (MessageBox.Show("Invalid password\r\n\r\n" + filename, "Failed to Open:" + _status, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) != DialogResult.Retry)
                                {
                                    break;
                                }
                            }

                            if (_isOpen == false)
                            {
                                return (false);
                            }
                        }

                        break;
                    case Schema.Product.Item.LoadStatus.InvalidFileFormat :
                        MessageBox.Show("Invalid file format\r\n" + filename, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    case Schema.Product.Item.LoadStatus.InvalidFileName :
                        MessageBox.Show("Invalid filename or directory\r\n" + filename, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                    case Schema.Product.Item.LoadStatus.PermissionsInsufficient :
                        {
                            if (MessageBox.Show("Your current Windows User Account doesn't have sufficient permissions to open this file or create temporary work folders and files." +
                                                "\r\nSometimes this error occurs because files have been set as readonly by source safe." +
                                                "\r\n\r\nWould you like to provide an Administrator Account details?", "Insufficient Permissions", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand) == DialogResult.Yes)
                            {
                                // After the administrator logon returns OK, the file is opened
                                // again with an empty password. If the user declines or cancels
                                // the logon, control breaks out to the validity check below.
                                UserLogonWindows logonWindowsAdmin = new UserLogonWindows(true);
                                if (logonWindowsAdmin.ShowDialog() == DialogResult.OK)
                                {
                                    Schema.Product.Item.LoadStatus _status = tempProductItem.Open(filename, "", true, out workingProductItem);
                                    if (_status != Schema.Product.Item.LoadStatus.OK)
                                    {
                                        // The retry can now hit a password. The user is told to
                                        // open the file again, because this path has no password
                                        // prompt.
                                        if (_status == Schema.Product.Item.LoadStatus.InvalidPassword)
                                        {
                                            MessageBox.Show("The file now requires a password.  Please try opening the file again.\r\n\r\n" + filename, "Failed to Open", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return (false);
                                        }

                                        // The impersonation is undone before the failure message.
                                        // The InvalidPassword return above does not reach this
                                        // call.
                                        galrarix.Library.Security.WindowsImpersonateUndoNow();
                                        MessageBox.Show("The file still failed to open. This may because your account permissions are still insufficient to access all the required files." +
                                                        "\r\nTry running this application using the right click 'Run as Administrator' option." +
                                                        "\r\n\r\n" + filename, "Failed to Open", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        return (false);
                                    }
                                }
                            }
                            break;
                        }
                    case Schema.Product.Item.LoadStatus.Error :
                        MessageBox.Show("Internal error when loading file\r\n" + filename, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        break;
                }

                // Every failure path that did not return already ends here, so one failed load can
                // show two messages.
                if (workingProductItem == null || workingProductItem.code.Length == 0)
                {
                    MessageBox.Show("This is not a valid Product Datamodel file\r\n" + filename, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return (false);
                }


                //
                // compare only requires the toppart of the file open, not a full merge
                if (backupPath.Equals("Compare"))
                {
                    // A compare keeps only the loaded item. It is not added to _core.product, and
                    // the title and tree are not touched.
                    _productItem = workingProductItem;
                    return (true);
                }

                //
                // see if it's a normal file or an extension, if an extension, reload over the parent product
                // otherwise file will only contain the tables.  system & localisation won't be loaded
                if (!ProductExtensionLoad(workingProductItem, false))
                {
                    return (false);
                }

                //
                // load working final product
                _core.product.Add(workingProductItem);
                _productItem  = workingProductItem;
                _connDetails  = workingProductItem.connection.GetPrimaryConnection (workingProductItem.connectionTemplate);

                // SyncObjects runs again in the finally block, so a successful open syncs twice:
                // once before the title and tree are built, once after.
                SyncObjects();
                _mainWin.Text = "Studio: " + _productItem.code + " / " + _productItem.description.xntext + App.instance.GetTitle();

                // For example, an extension shows "Studio: SALES / Sales model<app title> /
                // Extension to BASE".
                if (_productItem.extensionToProduct.Length > 0)
                {
                    if (_productItem.IsExtensionWrapper())
                    {
                        _mainWin.Text = _mainWin.Text + " / Wrapper over " + _productItem.extensionToProduct;
                    }
                    else
                    {
                        _mainWin.Text = _mainWin.Text + " / Extension to " + _productItem.extensionToProduct;
                    }
                }

                //
                // build the menu tree
                _mainWin._studioMainTree.ProductDisplayNodes();
                return (true);
            }
            catch (Exception e)
            {
                // The cursor is also reset in finally. Errors are logged with the class and method
                // name, and the method returns false.
                Cursor.Current = Cursors.Default;
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);	
                return (false);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                // A cancelled or failed normal open still runs SyncObjects, so dependent objects
                // see _productItem as it stands, possibly null.
                if (backupPath.Equals("Compare") == false)
                {
                    SyncObjects();
                }
            }
        }

        /// <summary>
        /// Returns true at once for a product without extensionToProduct. Otherwise it gets a
        /// binary image of the master by launching an external run, checks that the master allows
        /// this kind of child, and merges the master into extProductItem. newMode covers a newly
        /// created extension: it also aligns hierarchy IDs and takes the master's connection
        /// template.
        /// </summary>
        public bool ProductExtensionLoad (galrarix.Schema.Product.Item extProductItem, bool newMode)
        {
            try
            {
                if (extProductItem.extensionToProduct.Length == 0)
                {
                    return (true);
                }
                                
                String extType = "Extension";
                if (extProductItem.IsExtensionWrapper())
                {
                    extType = "Wrapper";
                }
               
                MessageBox.Show("This is an " + extType +" Datamodel over the Product '" + extProductItem.extensionToProduct + "'" +
                                "\r\nPlease use Query Builder to initialize the Master Product so it may be used as a Template for this " + extType,
                                extType, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                
                // The path is built by plain concatenation, so metaDataBinaryImage must end with a
                // separator. Master "BASE" gives "<metaDataBinaryImage>BASE_Image.ext".
                String masterFilename = Core.environment.directory.metaDataBinaryImage + extProductItem.extensionToProduct + "_Image.ext";
                try
                {
                    // Deleting any old image first means the existence check below proves the
                    // launched run wrote a fresh one. A failed delete is ignored.
                    File.Delete(masterFilename);
                }
                catch { }

                // Launches the image build with the trimmed master code in quotes, for example
                // ExtensionImage "BASE".
                global::galrarix.Library.Misc.ApplicationsLaunchWithArgs("ExtensionImage \"" + extProductItem.extensionToProduct.Trim() + "\"", true, 30000);
                if (File.Exists(masterFilename) == false)
                {
                    MessageBox.Show("Master Product Image could not be found. Please start again", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return (false);
                }
                    
                //
                // load master
                Schema.Product.Item masterProductItem = (Schema.Product.Item) Serialize.BinaryFileRead(masterFilename, true);

                // An extension is refused when the master prevents extensions, and a wrapper when
                // it prevents wrappers. Each check only applies to its own kind.
                if (masterProductItem.PreventExtension() && !extProductItem.IsExtensionWrapper())
                {
                    MessageBox.Show("The Master Product " + masterProductItem.description.getTextGroomed() + " does not allow Datamodel Extensions." +
                                    "\r\nPlease contact the orginal author to see if they will allow extensions.", "Extensions", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return (false);
                }

                if (masterProductItem.PreventWrapper() && extProductItem.IsExtensionWrapper())
                {
                    MessageBox.Show("The Master Product " + masterProductItem.description.getTextGroomed() + " does not allow Datamodel Wrappers." +
                                    "\r\nPlease contact the orginal author to see if they will allow wrappers.", "Wrappers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return (false);
                }

                //
                // new extension, we need to sync up these as they're now different
                if (newMode)
                {
                    // For each master node, the first extension node with the same code takes the
                    // master's ID. Extension nodes with no match keep their own ID.
                    foreach (galrarix.Schema.Hierarchy.Node _master in masterProductItem.includeFiles.hierarchy.nodes)
                    {
                        foreach (galrarix.Schema.Hierarchy.Node _ext in extProductItem.includeFiles.hierarchy.nodes)
                        {
                            if (_master.code.Equals(_ext.code))
                            {
                                _ext.ID = _master.ID;
                                break;
                            }
                        }
                    }
                }

                // The extension item is passed as both the target and the first argument, with the
                // master second.
                extProductItem._ExtensionMerge(extProductItem, masterProductItem, true);


                if (newMode)
                {
                    bool templateUsed = false;

                    // The extension takes the master's template and then syncs it against itself.
                    extProductItem.connectionTemplate = masterProductItem.connectionTemplate;
                    extProductItem.connectionTemplate.Sync(extProductItem);
                    // If any template item is enabled, ClientSetup is shown once, as a modal
                    // dialog.
                    foreach (galrarix.Connection.Template.Item template in extProductItem.connectionTemplate.items)
                    {
                        if (template.enabled)
                        {
                            templateUsed = true;
                        }
                    }

                    if (templateUsed)
                    {
                        ClientSetup f = new ClientSetup(_core, true);
                        f.ShowDialog();
                    }
                }

                return (true);
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);	
                return (false);
            }
        }

        /// <summary>
        /// Errors are logged but not rethrown, so a failure partway can leave some views uncleared.
        /// </summary>
        public void ProductChangeClearScreen()
        {
            try
            {
                //
                // close all controls/forms
                _mainWin._studioLibrary.ContentTabCloseAll();
                _mainWin.tvMainTree.Nodes.Clear();
                _mainWin.tvFind.Nodes.Clear();
                _mainWin.tsFindClose_Click(null, null);

                //
                // close all other forms
                ArrayList close = new ArrayList();
                for (int i = 0; i < _mainWin.tbContentList.Controls.Count; i++)
                {
                    close.Add(_mainWin.tbContentList.Controls[i]);
                }
                for (int i = 0; i < close.Count; i++)
                {
                    _mainWin.tbContentList.Controls.Remove ((Control) close[i]);
                }

                _mainWin.propertySettings.Clear();
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);	
            }
        }

        /// <summary>
        /// Closes with the save prompt.
        /// </summary>
        public bool ProductClose()
        {
            return (ProductClose(false));
        }

        /// <summary>
        /// forceClose skips the save prompt. On Yes, a product with no file name goes to
        /// ProductSaveAs and the rest to ProductSave, and a failed save cancels the close. Cancel
        /// returns false, but finally still runs SyncObjects.
        /// </summary>
        public bool ProductClose(bool forceClose)
        {
            try
            {
                if (_productItem != null && forceClose == false)
                {
                    switch (MessageBox.Show("Do you wish to save the current project '" + _productItem.code + "' before opening a new one?", "Close project", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.No:
                            break;
                        case DialogResult.Yes:
                            if (_productItem.fileName.Length == 0)
                            {
                                if (ProductSaveAs(false) == false)
                                {
                                    return (false);
                                }
                            }
                            else
                            {
                                if (ProductSave() == false)
                                {
                                    return (false);
                                }
                            }
                            break;
                        case DialogResult.Cancel:
                            return (false);
                    }
                }

                //
                // close the master, then set the current references
                // then clear the display        
                ProductChangeClearScreen();
                _core.product.Remove (_productItem);
                _connDetails = null;
                _productItem = null;
                _mainWin.Text = "Studio" + App.instance.GetTitle();
                
                return (true);
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);	
                return (false);
            }
            finally
            {
                //
                // global reset
                SyncObjects();
            }
         }

        public void      ProductHelp()
        {
            galrarix.Library.Help.Execute (galrarix.Library.Help.Category.Studio);
        }

        public void      ProductCreateSqlScriptBasedOnCsvFiles()
        {
            // The using block disposes the converter form after its modal dialog closes.
            using (StudioCsvConvertToSqlSchema _f = new StudioCsvConvertToSqlSchema())
            {
                _f.ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing unless a product with a non-empty code is open. The default file is
        /// "&lt;code&gt;_generate_schema.sql" in the user's Personal folder.
        /// </summary>
        public void     ProductCreateSchema()
        {
            try
            {
                if (_productItem == null)
                {
                    return;
                }

                if (_productItem.code.Length == 0)
                {
                    return;
                }

                //
                // file dialog to get the filename
                _mainWin.saveFileDialog.DefaultExt = "sql";
                _mainWin.saveFileDialog.Filter = "Datamodel DB Schema (*.sql)|*.sql|" +
                                                 "All files (*.*)|*.*";

                _mainWin.saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                _mainWin.saveFileDialog.Title = "Generate DB SQL Schema";
                _mainWin.saveFileDialog.FileName = (_productItem.code + "_generate_schema.sql");

                if (_mainWin.saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String absoluteFilename = _mainWin.saveFileDialog.FileName;

                //
                // get platform type
                Connection.Platform platform = Connection.Platform.MsSQL;
                // If the primary connection template can't be resolved, the exception is ignored
                // and the platform stays MsSQL.
                try
                {
                    platform = this._productItem.connection.GetPrimaryConnectionTemplate(_productItem.connectionTemplate).platform;
                }
                catch { }


                //
                // ask about indexes position
                bool createPrimaryIndexesAtEnd = false;
                // Yes collects each table's index SQL separately and appends it after all tables.
                // No writes each table's index right after that table.
                if (MessageBox.Show("Put Create Indexes at end", "Index Position", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    createPrimaryIndexesAtEnd = true;
                }


                //
                // loop all Tables and create the SQL
                String  schema = "";
                String  indexes = "";

                DatabaseSchema l_dbSchema = new DatabaseSchema();
                // sortSchema is on only for this Sort and reset right after. The table list stays
                // in the sorted order afterwards.
                _productItem.table.sortSchema = true;
                _productItem.table.items.Sort();
                _productItem.table.sortSchema = false;
                foreach (Schema.Table.Item item in _productItem.table.items)
                {
                    // Tables that CreateSchemaTableSkip accepts are left out entirely.
                    if (l_dbSchema.CreateSchemaTableSkip(item))
                    {
                        continue;
                    }

                    try
                    {
                        String temp_schema;
                        String temp_index;

                        // Each piece ends with its own "GO" line, so one table yields "<table
                        // sql>\r\nGO\r\n<index sql>\r\nGO\r\n" when indexes are inline. An
                        // exception for one table is swallowed, so that table is silently missing
                        // from the script.
                        l_dbSchema.CreateSchemaTableSqlGet(item, "", platform, out temp_schema, out temp_index);
                        // A table that returns no schema text contributes nothing, and its index
                        // text is dropped too.
                        if (temp_schema.Length > 0)
                        {
                            schema = schema + temp_schema + "\r\n" + "GO" + "\r\n";

                            if (createPrimaryIndexesAtEnd == false)
                            {
                                schema = schema + temp_index + "\r\n" + "GO" + "\r\n";
                            }
                            else
                            {
                                indexes = indexes + temp_index + "\r\n" + "GO" + "\r\n";
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                //
                // move indexes to end of file
                schema = schema + indexes;


                //
                // write file
                using (StreamWriter writer = new StreamWriter (absoluteFilename))
                {
                    writer.Write (schema);
                }
            }
            catch (Exception r)
            {
                // Failures are only logged, and success gives no message.
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, r.Message);	
            }
        }
    }
}
