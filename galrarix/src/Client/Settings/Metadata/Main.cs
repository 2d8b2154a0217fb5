/*
 * Reconciles the client's saved product list with the .meta files in the metadata folder, and
 * saves and loads that list together with the settings property list. SerializeRead calls
 * ProductLoad, which reads the stored list and drops stored entries that share a product code. It
 * then matches each entry to a file by name and write time, re-reads changed files and merges
 * their connection templates. It also rebuilds stale binary images and hides entries whose files
 * are gone. Each binary image carries its source file's last-write time as its creation time, and
 * that pairing is how a stale image is detected. The reconciled list replaces the product field
 * only when loading completes.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Connection;
using galrarix.Debug;
using static galrarix.Library.Serialize;

namespace galrarix.Client.Settings.Metadata
{
    [Serializable, XmlType(Namespace = "Schema.Client", TypeName = "ClientSettingsMainDetails")]
    public class Main
    {
        /// <summary>
        /// Static, so the binary folder check in VersionCheckBinaryFolder runs once per process
        /// across all Main instances unless a caller forces it.
        /// </summary>
        public static bool _versionCheckDone = false;
        public Metadata.ProductList product = new Metadata.ProductList();
        /// <summary>
        /// Starts as an empty list tied to no product; SerializeRead replaces it with what is read
        /// from _settingsProperties.xml.
        /// </summary>
        public galrarix.Schema.Property.List property = new galrarix.Schema.Property.List((galrarix.Schema.Product.Item)null);
        public Main() { }

        #region settingsMainHandlers

        /// <summary>
        /// Writes the product list and the property list into the client settings folder; with no
        /// folder set it reports the error and writes nothing.
        /// </summary>
        public void SerializeWrite()
        {
            try
            {
                if (galrarix.Core.environment.directory.clientSettings.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "settingsDirectory has not been set!");
                    return;
                }

                product.SerializeWrite(galrarix.Core.environment.directory.clientSettings);
                // A null property list is replaced by an empty one so the properties file is still
                // written.
                if (property == null) property = new galrarix.Schema.Property.List((galrarix.Schema.Product.Item)null);
                property.SerializeWrite(galrarix.Core.environment.directory.clientSettings, "_settingsProperties.xml");
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Missing folder paths are reported but do not stop the read. ProductLoad runs first and
        /// sets product, then property is replaced by the list read from its own file. A caught
        /// error is reported and leaves whatever was already assigned.
        /// </summary>
        public void SerializeRead()
        {
            try
            {
                if (galrarix.Core.environment.directory.clientSettings.Length == 0) Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "settingsDirectory has not been set!");
                if (galrarix.Core.environment.directory.metaData.Length == 0) Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "metadataDirectory has not been set!");

                ProductLoad();
                property = property.SerializeRead(galrarix.Core.environment.directory.clientSettings, "_settingsProperties.xml");
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }
        #endregion settingsMainHandlers

        #region FunctionsLocal

        /// <summary>
        /// Builds a New settings entry for a freshly opened product, adds it to the list and writes
        /// the product's binary image. Returns false and reports a bad datamodel folder if any step
        /// throws; if only the image write fails, the entry has already been added.
        /// </summary>
        private bool _ProductSettingstListAdd(Metadata.ProductList settingsProductList, galrarix.Schema.Product.Item productItem)
        {
            try
            {
                ProductItem settingsProductItem = new ProductItem();
                settingsProductItem.processAction = ProductItem.ProcessAction.New;
                settingsProductItem.product = productItem;
                // The meta file's write time becomes the reference stamp that later loads compare
                // against both the file and the binary image's creation time.
                settingsProductItem.metaDataFileLastModifiedDateTime = File.GetLastWriteTime(productItem.fileName);
                settingsProductItem.metaDataFileName = productItem.fileName;
                // Templates come from the product's temporary metadata folder, and each template's
                // property values are reset to their defaults before the entry is stored.
                settingsProductItem.connectionTemplate = settingsProductItem.product.SerializeReadConnectionTemplates(productItem.folderMetaDataTemp);

                for (int t = 0; t < settingsProductItem.connectionTemplate.items.Count; t++)
                {
                    galrarix.Connection.Template.Item settingsconnTemplateItem = settingsProductItem.connectionTemplate.items[t];
                    _ProductSettingstConnectionTemplateTransferDefaults(settingsconnTemplateItem);
                }
                settingsProductList.Add(settingsProductItem);


                galrarix.Library.Serialize.BinaryFileWrite(productItem.fileNameMetaDataBinaryImage, productItem, true);
                // Setting the image's creation time to the meta file's write time marks the image
                // as current; ProductLoad rebuilds any image whose creation time no longer
                // matches.
                File.SetCreationTime(productItem.fileNameMetaDataBinaryImage, settingsProductItem.metaDataFileLastModifiedDateTime);

                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name
                    , "Bad Datamodel folder, no connection templates found\r\n\r\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Overwrites every property value of the template with its valueDefault, discarding any
        /// value already set.
        /// </summary>
        private void _ProductSettingstConnectionTemplateTransferDefaults(galrarix.Connection.Template.Item settingsconnTemplateItem)
        {
            for (int a = 0; a < settingsconnTemplateItem.property.items.Count; a++)
            {
                settingsconnTemplateItem.property.items[a].value = settingsconnTemplateItem.property.items[a].valueDefault;
            }
        }

        /// <summary>
        /// Copies the template value over the settings value when they differ and raises updated.
        /// It never clears updated, so one flag gathers the outcome of a series of calls. Example:
        /// template "x" and settings "y" leave settings "x" and updated true. A null templateValue
        /// throws, which the caller's catch turns into a false result.
        /// </summary>
        private void _SyncValues(string templateValue, ref string settingsValue, ref bool updated)
        {
            if (!templateValue.Equals(settingsValue))
            {
                settingsValue = templateValue;
                updated = true;
            }
        }

        /// <summary>
        /// Boolean overload with the same copy-and-flag behaviour.
        /// </summary>
        private void _SyncValues(bool templateValue, ref bool settingsValue, ref bool updated)
        {
            if (!templateValue.Equals(settingsValue))
            {
                settingsValue = templateValue;
                updated = true;
            }
        }

        /// <summary>
        /// Merges a freshly read template list into the templates stored on a settings entry,
        /// matching by ID. Matching templates get their fields copied from the new list, new
        /// templates are appended with default values, and stored templates missing from the new
        /// list are removed. Returns true if anything changed, and false if nothing did or an
        /// exception was caught.
        /// </summary>
        private bool _ProductSettingstConnectionTemplateUpdate(ProductItem settingsProductItem, galrarix.Connection.Template.List connTemplateList)
        {
            try
            {
                // currentList is the entry's own list, so the additions and removals below change
                // the stored settings directly.
                galrarix.Connection.Template.List currentList = settingsProductItem.connectionTemplate;
                bool found = false;
                bool changed = false;
                foreach (galrarix.Connection.Template.Item ct in connTemplateList.items)
                {
                    found = false;
                    foreach (galrarix.Connection.Template.Item cs in currentList.items)
                    {
                        if (ct.ID.Equals(cs.ID))
                        {
                            found = true;

                            // Descriptions are compared by text, but the whole description object
                            // is replaced.
                            if (!ct.description.xntext.Equals(cs.description.xntext)) { changed = true; cs.description = ct.description; }

                            _SyncValues(ct.connectionStringTemplate, ref cs.connectionStringTemplate, ref changed);
                            _SyncValues(ct.comment, ref cs.comment, ref changed);
                            _SyncValues(ct.code, ref cs.code, ref changed);
                            _SyncValues(ct.providerName, ref cs.providerName, ref changed);
                            _SyncValues(ct.providerPooling, ref cs.providerPooling, ref changed);
                            if (ct.platform != cs.platform) { changed = true; cs.platform = ct.platform; }
                            _SyncValues(ct.visible, ref cs.visible, ref changed);
                            _SyncValues(ct.showCustomInstall, ref cs.showCustomInstall, ref changed);
                            _SyncValues(ct.showCustomTest, ref cs.showCustomTest, ref changed);
                            _SyncValues(ct.testConnectionSql, ref cs.testConnectionSql, ref changed);

                            _SyncValues(ct.sqlAttributes.charRtrim, ref cs.sqlAttributes.charRtrim, ref changed);
                            _SyncValues(ct.sqlAttributes.namePrefix, ref cs.sqlAttributes.namePrefix, ref changed);
                            _SyncValues(ct.sqlAttributes.nameSuffix, ref cs.sqlAttributes.nameSuffix, ref changed);
                            _SyncValues(ct.sqlAttributes.nameSep, ref cs.sqlAttributes.nameSep, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexConvertDate, ref cs.sqlAttributes.syntexConvertDate, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexConvertDateTime, ref cs.sqlAttributes.syntexConvertDateTime, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexConvertDateToTime, ref cs.sqlAttributes.syntexConvertDateToTime, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexConvertTextToChar, ref cs.sqlAttributes.syntexConvertTextToChar, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateDayOfMonth, ref cs.sqlAttributes.syntexDateDayOfMonth, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateDayOfYear, ref cs.sqlAttributes.syntexDateDayOfYear, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateMonth, ref cs.sqlAttributes.syntexDateMonth, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateQuarter, ref cs.sqlAttributes.syntexDateQuarter, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateWeekDay, ref cs.sqlAttributes.syntexDateWeekDay, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateWeekOfYear, ref cs.sqlAttributes.syntexDateWeekOfYear, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateWeekOfYearSunday, ref cs.sqlAttributes.syntexDateWeekOfYearSunday, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateWeekOfYearMonday, ref cs.sqlAttributes.syntexDateWeekOfYearMonday, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDateYear, ref cs.sqlAttributes.syntexDateYear, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexSubString, ref cs.sqlAttributes.syntexSubString, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexTopPercentSelect, ref cs.sqlAttributes.syntexTopPercentSelect, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexTopPercentWhere, ref cs.sqlAttributes.syntexTopPercentWhere, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexTopSelect, ref cs.sqlAttributes.syntexTopSelect, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexTopWhere, ref cs.sqlAttributes.syntexTopWhere, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexTopAfterGroupBy, ref cs.sqlAttributes.syntexTopAfterGroupBy, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexSelectDistinct, ref cs.sqlAttributes.syntexSelectDistinct, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexSelectDistinct2, ref cs.sqlAttributes.syntexSelectDistinct2, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexUpper, ref cs.sqlAttributes.syntexUpper, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexConcatenate, ref cs.sqlAttributes.syntexConcatenate, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexConvertNumToChar, ref cs.sqlAttributes.syntexConvertNumToChar, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexTimePart, ref cs.sqlAttributes.syntexTimePart, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexHourPart, ref cs.sqlAttributes.syntexHourPart, ref changed);
                            _SyncValues(ct.sqlAttributes.syntexDatePart, ref cs.sqlAttributes.syntexDatePart, ref changed);

                            // Properties are compared by position, not looked up by ID. A count
                            // difference, a reorder, or a change in ID, code, description text,
                            // data type, encrypt or protect replaces the whole stored property
                            // list with the template's. Example: stored IDs A,B against template
                            // IDs B,A differ at index 0, so the list is replaced. If only values
                            // differ the stored list is kept, so values the user set survive.
                            bool changedP = false;
                            if (ct.property.items.Count != cs.property.items.Count)
                            {
                                changedP = true;
                            }
                            else
                            {
                                for (int p = 0; p < ct.property.items.Count; p++)
                                {
                                    if (!ct.property.items[p].ID.Equals(cs.property.items[p].ID)) changedP = true;
                                    if (!ct.property.items[p].code.Equals(cs.property.items[p].code)) changedP = true;
                                    if (!ct.property.items[p].description.xntext.Equals(cs.property.items[p].description.xntext)) changedP = true;
                                    if (ct.property.items[p].dataType != cs.property.items[p].dataType) changedP = true;
                                    if (ct.property.items[p].encrypt != cs.property.items[p].encrypt) changedP = true;
                                    if (ct.property.items[p].protect != cs.property.items[p].protect) changedP = true;
                                }
                            }
                            if (changedP)
                            {
                                changed = true;
                                // The replacement takes the template's property objects as they
                                // are, without resetting their values to defaults.
                                cs.property = ct.property;
                            }
                        }
                    }
                    // A template ID absent from the stored list is added with its property values
                    // set to defaults.
                    if (!found)
                    {
                        changed = true;
                        galrarix.Connection.Template.Item newct = ct;
                        _ProductSettingstConnectionTemplateTransferDefaults(newct);
                        currentList.Add(newct);
                    }
                }

                // Removing an item shifts later items down, so a pass can step past one; the outer
                // loop repeats until a full pass removes nothing. Example: stored A,X,Y against
                // template A alone; the first pass removes X and skips Y, the second removes Y,
                // and the third finds nothing and stops.
                bool removeflag = true;
                while (removeflag)
                {
                    removeflag = false;
                    for (int c = 0; c < currentList.items.Count; c++)
                    {
                        galrarix.Connection.Template.Item cs = currentList.items[c];
                        found = false;
                        for (int t = 0; t < connTemplateList.items.Count; t++)
                        {
                            if (cs.ID.Equals(connTemplateList.items[t].ID)) found = true;
                        }
                        if (!found)
                        {
                            removeflag = true;
                            currentList.Remove(cs);
                            changed = true;
                        }
                    }
                }

                return changed;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        #endregion FunctionsLocal

        #region galrarix.ClientSettingsCore

        /// <summary>
        /// Ensures a version.txt stamp file exists in the binary image folder with its creation
        /// time equal to a fixed stamp, returning true once it does or already did. Later calls
        /// return true at once unless forceAction is set. The flag is set before the work, so a
        /// failed first attempt is not retried without forceAction. Errors are reported and return
        /// false.
        /// </summary>
        public bool VersionCheckBinaryFolder(bool cleanDirectoryIfOutOfSync, bool forceAction)
        {
            try
            {
                if (_versionCheckDone && !forceAction) return true;
                _versionCheckDone = true;

                // Loads the environment settings first if the binary image path is still empty.
                if (galrarix.Core.environment.directory.metaDataBinaryImage.Length == 0) galrarix.Core.environment.LoadSettings();
                String retDirectory = galrarix.Core.environment.directory.metaDataBinaryImage;
                // The file name is appended directly, so the folder path must already end with a
                // separator.
                String statusFileName = retDirectory + "version.txt";

                // A stamp file whose creation time equals this value means the check has already
                // passed; changing the value makes the next check rewrite the stamp file.
                System.DateTime curDateTime = new System.DateTime(2000, 1, 29);
                if (File.Exists(statusFileName))
                {
                    if (File.GetCreationTime(statusFileName).Equals(curDateTime))
                    {
                        return true;
                    }
                }

                // If the first FolderEnsureExists call reports failure, it is called again with
                // false as its second argument.
                if (!Files.FolderEnsureExists(retDirectory, true))
                    Files.FolderEnsureExists(retDirectory, false);

                // Recreates the file, overwriting any stamp file whose creation time did not
                // match.
                using (StreamWriter sw = File.CreateText(statusFileName))
                {
                    sw.WriteLine("version stamp " + curDateTime.ToString());
                }
                File.SetCreationTime(statusFileName, curDateTime);
                // Mono on Unix reports the last write time as the creation time.
                if (System.Environment.OSVersion.Platform == PlatformID.Unix) File.SetLastWriteTime(statusFileName, curDateTime);

                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the product list from the stored settings and the *.meta files and assigns it
        /// to product. Returns true when it finishes, and false with product unchanged if an
        /// exception reaches the outer catch; several inner steps swallow their own errors and
        /// carry on.
        /// </summary>
        public bool ProductLoad()
        {
            try
            {
                // oMDConnItem is used only to open meta files; each successful Open hands back a
                // product through oPI.
                galrarix.Schema.Product.Item oMDConnItem = new galrarix.Schema.Product.Item();
                galrarix.Client.Settings.Metadata.ProductList oProductSettingstList = new Metadata.ProductList();
                string retMessage = "";
                galrarix.Schema.Product.Item oPI = null;

                oProductSettingstList = oProductSettingstList.SerializeRead(galrarix.Core.environment.directory.clientSettings);
                // Full paths of the .meta files in the metadata folder; these are what the stored
                // list is reconciled against.
                ArrayList metaFiles = galrarix.Library.Files.FolderGetFiles(galrarix.Core.environment.directory.metaData, "*.meta");

                bool invalid = false;
                // A missing or empty stored list triggers a full rebuild from the meta files
                // instead of a reconcile.
                if (oProductSettingstList == null) invalid = true;
                else if (oProductSettingstList.items.Count == 0) invalid = true;

                // Runs before any binary image is written below; on the first check it ensures the
                // binary image folder exists and writes its stamp file.
                VersionCheckBinaryFolder(true, false);

                if (invalid)
                {
                    // The enabled flag is carried over to the rebuilt list; with no stored list at
                    // all it defaults to true.
                    bool productsEnabled = oProductSettingstList == null || oProductSettingstList.enabled;   // a remote client's setting
                    oProductSettingstList = new Metadata.ProductList();
                    oProductSettingstList.enabled = productsEnabled;
                    // Only files that open with status OK and yield a product are added; the rest
                    // are skipped without a message.
                    for (int m = 0; m < metaFiles.Count; m++)
                    {
                        if (oMDConnItem.Open(metaFiles[m].ToString(), out oPI) == galrarix.Schema.Product.Item.LoadStatus.OK)
                        {
                            if (oPI != null)
                                _ProductSettingstListAdd(oProductSettingstList, oPI);
                        }
                    }
                }
                else
                {
                    // Every stored entry starts visible and marked Delete. The matching below
                    // moves entries that still have a file to Same or Updated, and whatever is
                    // still Delete at the end is hidden. Making every entry visible again lets
                    // entries hidden on an earlier load match their file once more.
                    for (int ii = 0; ii < oProductSettingstList.items.Count; ii++)
                    {
                        oProductSettingstList.items[ii].visible = true;
                        oProductSettingstList.items[ii].processAction = Metadata.ProductItem.ProcessAction.Delete;
                    }

                    try
                    {
                        // Removes stored entries that share a product code, compared without case.
                        // It removes at most one entry for each m in a pass, and runs at most 50
                        // passes, stopping after a pass that finds no duplicates. An entry whose
                        // meta file is missing loses first; otherwise version decides, then
                        // last-modified time. Each duplicate code is appended to retMessage, which
                        // later forces a save. Any exception ends the removal silently.
                        for (int cc = 0; cc < 50; cc++)
                        {
                            bool productCodeDoubleUp = false;
                            for (int m = oProductSettingstList.items.Count - 1; m >= 0; m--)
                            {
                                for (int pc = 0; pc < oProductSettingstList.items.Count; pc++)
                                {
                                    if (m != pc && oProductSettingstList.items[m].product.code.Equals(oProductSettingstList.items[pc].product.code, StringComparison.OrdinalIgnoreCase))
                                    {
                                        productCodeDoubleUp = true;
                                        retMessage += "[" + oProductSettingstList.items[m].product.code + "]";
                                        if (!File.Exists(oProductSettingstList.items[pc].metaDataFileName))
                                        {
                                            oProductSettingstList.items.RemoveAt(pc);
                                        }
                                        else
                                        {
                                            if (!File.Exists(oProductSettingstList.items[m].metaDataFileName))
                                            {
                                                oProductSettingstList.items.RemoveAt(m);
                                            }
                                            else
                                            {
                                                // If m's version compares less than or equal to
                                                // pc's, pc is removed. Example: two entries with
                                                // equal versions at indexes 0 and 1 meet with m = 1
                                                // and pc = 0, so index 0 is removed and index 1
                                                // kept.
                                                if (oProductSettingstList.items[m].product.version.CompareTo(oProductSettingstList.items[pc].product.version, true) <= 0)
                                                {
                                                    oProductSettingstList.items.RemoveAt(pc);
                                                }
                                                else
                                                {
                                                    // Reached only when m's version is higher; m is then
                                                    // removed if its last-modified time is not later
                                                    // than pc's, otherwise pc is removed.
                                                    if (oProductSettingstList.items[m].metaDataFileLastModifiedDateTime.CompareTo(oProductSettingstList.items[pc].metaDataFileLastModifiedDateTime) <= 0)
                                                    {
                                                        oProductSettingstList.items.RemoveAt(m);
                                                    }
                                                    else
                                                    {
                                                        oProductSettingstList.items.RemoveAt(pc);
                                                    }
                                                }
                                            }
                                        }
                                        // Stops looking for partners of this m after one removal,
                                        // since indexes have shifted.
                                        break;
                                    }
                                }
                            }
                            if (!productCodeDoubleUp)
                                break;
                        }
                    }
                    catch
                    {
                    }

                    // For each meta file, looks for visible stored entries with the same file
                    // name, ignoring folder and case, so entries still match when only the folder
                    // path differs. A file that no entry matches is opened and added as New.
                    for (int m = 0; m < metaFiles.Count; m++)
                    {
                        bool found = false;
                        for (int cs = 0; cs < oProductSettingstList.items.Count; cs++)
                        {
                            // oPI is cleared for each entry; any product left in it afterwards was
                            // still read from the current meta file, which is why the later steps
                            // may reuse it.
                            oPI = null;
                            ProductItem oProductItem = oProductSettingstList.items[cs];
                            if (oProductItem.visible && Path.GetFileName(oProductItem.metaDataFileName).Equals(Path.GetFileName(metaFiles[m].ToString()), StringComparison.OrdinalIgnoreCase))
                            {
                                // An unchanged write time keeps the stored product as it is and
                                // marks the entry Same.
                                if (galrarix.Library.Data.DateTimCompareTo(oProductItem.metaDataFileLastModifiedDateTime, File.GetLastWriteTime(metaFiles[m].ToString())) == 0)
                                {
                                    found = true;
                                    oProductItem.processAction = ProductItem.ProcessAction.Same;
                                }
                                else
                                {
                                    // Extension products, files that fail to open and null results
                                    // skip the rest of this entry, including the image check
                                    // below; the entry keeps its current mark.
                                    if ((oProductItem.product != null && oProductItem.product.IsExtension()) || oMDConnItem.Open(metaFiles[m].ToString(), out oPI) != galrarix.Schema.Product.Item.LoadStatus.OK || oPI == null)
                                        continue;
                                    // A file with the same name but a different product code
                                    // leaves the entry marked as it was, and unless another entry
                                    // matches, the file is added as a new entry further down.
                                    if (oProductItem.product.code.Equals(oPI.code, StringComparison.OrdinalIgnoreCase))
                                    {
                                        oProductItem.processAction = ProductItem.ProcessAction.Updated;
                                        oProductItem.metaDataFileLastModifiedDateTime = File.GetLastWriteTime(metaFiles[m].ToString());
                                        oProductItem.product = oPI;
                                        found = true;
                                        // Templates are re-read from the new product's temporary
                                        // folder and merged, so stored connection settings carry
                                        // over into the updated entry.
                                        galrarix.Connection.Template.List tempConnTemplateList = new galrarix.Connection.Template.List();
                                        tempConnTemplateList = tempConnTemplateList.SerializeRead(oPI.folderMetaDataTemp, true);
                                        _ProductSettingstConnectionTemplateUpdate(oProductItem, tempConnTemplateList);
                                    }
                                }

                                // The binary image is rebuilt when it is missing or its creation
                                // time differs from the entry's recorded last-modified time, for
                                // any entry that reaches this point.
                                bool changed_imageFile = false;
                                if (!File.Exists(oProductItem.product.fileNameMetaDataBinaryImage))
                                {
                                    changed_imageFile = true;
                                }
                                else if (galrarix.Library.Data.DateTimCompareTo(File.GetCreationTime(oProductItem.product.fileNameMetaDataBinaryImage), oProductItem.metaDataFileLastModifiedDateTime) != 0)
                                {
                                    changed_imageFile = true;
                                }
                                if (changed_imageFile)
                                {
                                    // Only non-extension products or extension wrappers get an
                                    // image; a product already opened from this file is reused,
                                    // otherwise the file is opened now.
                                    if (oProductItem.product == null || !oProductItem.product.IsExtension() || oProductItem.product.IsExtensionWrapper())
                                        if (oPI != null || (oMDConnItem.Open(metaFiles[m].ToString(), out oPI) == galrarix.Schema.Product.Item.LoadStatus.OK && oPI != null))
                                        {
                                            // need to read in user mods to the dictionary file so be passed into the Image file
                                            try
                                            {
                                                // A file named from the product code plus
                                                // _Dictionary.xml in the metadata folder holds user
                                                // changes that are merged into the product's
                                                // dictionary before the image is written; a read
                                                // failure is logged and the image is written without
                                                // them.
                                                string userDictionaryFileName = galrarix.Core.environment.directory.metaData + oPI.code + "_Dictionary.xml";
                                                try
                                                {
                                                    if (File.Exists(userDictionaryFileName))
                                                    {
                                                        galrarix.Schema.Dictionary.List dd = oPI.dictionary.SerializeRead(userDictionaryFileName, true);
                                                        oPI.dictionary.MergeCustomDictionary(dd);
                                                    }
                                                }
                                                catch (Exception ixe)
                                                {
                                                    Log.Error("StartupLoadImage Read Custom Dictionary", ixe.Message + "\r\n" + userDictionaryFileName);
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            galrarix.Library.Serialize.BinaryFileWrite(oPI.fileNameMetaDataBinaryImage, oPI, true);
                                            // Stamps the new image with the entry's recorded time
                                            // so the next load sees it as current.
                                            File.SetCreationTime(oPI.fileNameMetaDataBinaryImage, oProductItem.metaDataFileLastModifiedDateTime);
                                        }
                                }
                            }
                        }
                        // A file that no stored entry matched is added as a New entry, reusing a
                        // product already opened from it when there is one.
                        if (!found)
                        {
                            if (oPI != null || (oMDConnItem.Open(metaFiles[m].ToString(), out oPI) == galrarix.Schema.Product.Item.LoadStatus.OK && oPI != null))
                            {
                                _ProductSettingstListAdd(oProductSettingstList, oPI);
                            }
                        }
                    }

                    // Each entry still marked Delete has no file behind it. It is hidden but kept
                    // in the list, and its temporary folder and binary image are deleted, ignoring
                    // errors. The scan restarts after each one; because Delete becomes Hide, the
                    // loop ends once none remain.
                    bool finished = false;
                    while (!finished)
                    {
                        finished = true;
                        for (int cs = 0; cs < oProductSettingstList.items.Count; cs++)
                        {
                            if (oProductSettingstList.items[cs].processAction == Metadata.ProductItem.ProcessAction.Delete)
                            {
                                oProductSettingstList.items[cs].visible = false;
                                oProductSettingstList.items[cs].processAction = ProductItem.ProcessAction.Hide;
                                finished = false;
                                try
                                {
                                    if (Directory.Exists(oProductSettingstList.items[cs].product.folderMetaDataTemp))
                                    {
                                        galrarix.Library.Files.FolderDelete(oProductSettingstList.items[cs].product.folderMetaDataTemp, true);
                                    }
                                    if (File.Exists(oProductSettingstList.items[cs].product.fileNameMetaDataBinaryImage))
                                    {
                                        File.Delete(oProductSettingstList.items[cs].product.fileNameMetaDataBinaryImage);
                                    }
                                }
                                catch
                                {
                                }
                                break;
                            }
                        }
                    }
                }

                // Any entry not marked Same, hidden and new ones included, means the list changed,
                // so it is saved once and imageRecompileRequired is set. An empty list is neither
                // saved nor flagged.
                oProductSettingstList.imageRecompileRequired = false;
                for (int m = 0; m < oProductSettingstList.items.Count; m++)
                {
                    if (oProductSettingstList.items[m].processAction != Metadata.ProductItem.ProcessAction.Same)
                    {
                        oProductSettingstList.SerializeWrite(galrarix.Core.environment.directory.clientSettings);
                        oProductSettingstList.imageRecompileRequired = true;
                        break;
                    }
                }


                // Reports each product code shared by two or more entries that are neither Delete
                // nor Hide, once per code through duplicateMessage, naming both files. These
                // entries are reported but kept.
                string duplicateMessage = "";
                for (int cd = 0; cd < oProductSettingstList.items.Count; cd++)
                {
                    if (oProductSettingstList.items[cd].processAction != ProductItem.ProcessAction.Delete && oProductSettingstList.items[cd].processAction != ProductItem.ProcessAction.Hide)
                    {
                        for (int cc = 0; cc < oProductSettingstList.items.Count; cc++)
                        {
                            if (cd != cc)
                            {
                                if (oProductSettingstList.items[cc].processAction != ProductItem.ProcessAction.Delete && oProductSettingstList.items[cc].processAction != ProductItem.ProcessAction.Hide)
                                {
                                    if (!duplicateMessage.Contains("[" + oProductSettingstList.items[cd].product.code + "]"))
                                    {
                                        if (oProductSettingstList.items[cd].product.code.Equals(oProductSettingstList.items[cc].product.code, StringComparison.OrdinalIgnoreCase))
                                        {
                                            duplicateMessage += "[" + oProductSettingstList.items[cd].product.code + "]";
                                            Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name
                                                , "There are two Datamodels with the same Product code \'" + oProductSettingstList.items[cd].product.code + "\' in the MetaData Folder!\r\nThis may be because someone copied the file and renamed it as a backup in the same folder\r\nPlease ensure that only valid files are in the MetaData Folder by removing one of the follow files\r\n\r\n" + oProductSettingstList.items[cd].metaDataFileName + "\r\n" + oProductSettingstList.items[cc].metaDataFileName + "\r\n");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Uses ProductItem.CompareTo, so system products come first.
                oProductSettingstList.items.Sort();
                // Duplicates removed earlier change the list without changing any processAction,
                // so the list is saved again here after sorting; save errors are ignored.
                if (retMessage.Length > 0)
                {
                    try
                    {
                        oProductSettingstList.SerializeWrite(galrarix.Core.environment.directory.clientSettings);
                    }
                    catch
                    {
                    }
                }

                // The product field changes only here, after the whole reconcile has run.
                product = oProductSettingstList;
                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        #endregion galrarix.ClientSettingsCore
    }
}
