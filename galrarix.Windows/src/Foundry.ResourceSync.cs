/*
 * Keeps the product's resources in step with the server and the local disk, and deploys them.
 * ResourceSyncItem captures each resource: server items are serialized, compressed and stored as
 * Base64 in buf, file and folder resources are read from disk, and the status text tells whether
 * the stored copy is new, older or waiting to deploy. ResourceExportItem goes the other way,
 * writing buf back to the server or the disk when the stored copy wins the version or date
 * comparison, and logging the outcome. The remaining handlers order, edit and delete resources.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows
{
    public partial class Foundry : Form
    {
        /// <summary>
        /// Deploys one resource from its stored buf. The status starts empty and collects errors,
        /// and after the switch the values of updateRequired, folderExists and the status decide
        /// which log line is written. pubListBuf is only searched for a Publisher item's
        /// "[codeUnique]".
        /// </summary>
        void ResourceExportItem(String pubListBuf, galrarix.Schema.Foundry.ResourceItem ri)
        {
            try
            {
                ri.status = "";
                if (ri.type.Length == 0 || ri.code.Trim().Length == 0)
                    return;
                // A blank type or code skips the resource without logging. Of the other types,
                // only FileOpen may come without a buf.
                if (!ri.type.Equals("FileOpen") && ri.buf.Length == 0)
                {
                    ri.status = "No BLOB found!";
                    return;
                }

                var updateRequired = false;
                var folderExists = false;
                var targetPath = "";
                switch (ri.type)
                {
                    case "Publisher":
                        {
                            galrarix.Query.Publish.Item item;
                            // The stored buf is decoded from Base64 and read with BinaryArrayRead.
                            // A failure to read ends the method with the error message as the
                            // status.
                            try { item = galrarix.Library.Serialize.BinaryArrayRead(Convert.FromBase64String(ri.buf), true) as galrarix.Query.Publish.Item; }
                            catch (Exception ex) { ri.status = ex.Message; return; }

                            // ri.code holds the group and the code together, and GetGroup and
                            // GetCode split them. The item is committed when the server lacks it,
                            // when its unique code is listed in pubListBuf, or when comparing the
                            // stored version with the server's returns -1; otherwise nothing is
                            // sent.
                            if (_gateway.query.PublishFind(_userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(ri.code), galrarix.Query.Library.Publish.GetCode(ri.code), out galrarix.Query.Publish.Item itemEx))
                            {
                                if (pubListBuf.Contains("[" + itemEx.codeUnique + "]"))
                                    updateRequired = true;
                                else if (item.version.CompareTo(itemEx.version, true) == -1)
                                    updateRequired = true;
                            }
                            else
                                updateRequired = true;
                            // A failed commit leaves its out text as the status, which is logged
                            // as a warning below.
                            if (updateRequired && !_gateway.query.PublishCommit(_userSessionID, _serviceCode, item, out targetPath))
                                ri.status = targetPath;
                        }
                        break;

                    case "DashboardPage":
                        {
                            galrarix.Schema.Dash.PageItem item;
                            try { item = galrarix.Library.Serialize.BinaryArrayRead(Convert.FromBase64String(ri.buf), true) as galrarix.Schema.Dash.PageItem; }
                            catch (Exception ex) { ri.status = ex.Message; return; }

                            if (_gateway.query.DashPageFind(_userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(ri.code), galrarix.Query.Library.Publish.GetCode(ri.code), out var itemEx))
                            {
                                // A server page whose unique code is the product code plus ".Main"
                                // is always replaced; otherwise the same version rule as for
                                // publisher items applies. Example: product "ABC" matches a server
                                // page "abc.main", since case is ignored.
                                if (itemEx.codeUnique.Equals(_foundryItem.code + ".Main", StringComparison.OrdinalIgnoreCase))
                                    updateRequired = true;
                                if (item.version.CompareTo(itemEx.version, true) == -1)
                                    updateRequired = true;
                            }
                            else
                                updateRequired = true;
                            if (updateRequired && !_gateway.query.DashPageCommit(_userSessionID, _serviceCode, item, out targetPath))
                                ri.status = targetPath;
                        }
                        break;

                    case "ReportRows":
                        {
                            galrarix.Query.ReportRows.HeaderItem item;
                            try { item = galrarix.Library.Serialize.BinaryArrayRead(Convert.FromBase64String(ri.buf), true) as galrarix.Query.ReportRows.HeaderItem; }
                            catch (Exception ex) { ri.status = ex.Message; return; }

                            // Report rows and scheduled tasks are looked up by the whole code and
                            // follow the same rule: commit when the server lacks the item or when
                            // the version comparison returns -1.
                            if (_gateway.query.ReportRowsFind(_userSessionID, _serviceCode, ri.code, out galrarix.Query.ReportRows.HeaderItem itemEx))
                            {
                                if (item.version.CompareTo(itemEx.version, true) == -1)
                                    updateRequired = true;
                            }
                            else
                                updateRequired = true;
                            if (updateRequired && !_gateway.query.ReportRowsCommit(_userSessionID, _serviceCode, item, out targetPath))
                                ri.status = targetPath;
                        }
                        break;

                    case "ScheduledTask":
                        {
                            galrarix.Types.Scheduler.TaskItem item;
                            try { item = galrarix.Library.Serialize.BinaryArrayRead(Convert.FromBase64String(ri.buf), true) as galrarix.Types.Scheduler.TaskItem; }
                            catch (Exception ex) { ri.status = ex.Message; return; }

                            if (_gateway.server.scheduler.TaskFind(_userSessionID, _serviceCode, ri.code, "", out galrarix.Types.Scheduler.TaskItem itemEx))
                            {
                                if (item.version.CompareTo(itemEx.version, true) == -1)
                                    updateRequired = true;
                            }
                            else
                                updateRequired = true;
                            if (updateRequired && !_gateway.server.scheduler.TaskCommit(_userSessionID, _serviceCode, item, "", out targetPath))
                                ri.status = targetPath;
                        }
                        break;

                    // A file is written when it is missing or when the stored date is later than
                    // the file's last write time. buf holds the compressed bytes that
                    // ResourceSyncItem stored, so they are decompressed, and the folder is created
                    // before the write.
                    case "File":
                        try
                        {
                            if (File.Exists(ri.code))
                            {
                                var date = File.GetLastWriteTime(ri.code);
                                if (ri.modifiedDate.CompareTo(date) > 0)
                                    updateRequired = true;
                            }
                            else updateRequired = true;

                            if (updateRequired)
                            {
                                // Need to update the file
                                var buf = galrarix.Library.Zip.DecompressMemory(Convert.FromBase64String(ri.buf));
                                galrarix.Library.Files.FolderEnsureExists(Path.GetDirectoryName(ri.code));
                                File.WriteAllBytes(ri.code, buf);
                                // "OK" here leads to the deployed log line below.
                                ri.status = "OK";
                            }
                        }
                        catch (Exception ex)
                        {
                            ri.status = ex.Message;
                        }
                        break;

                    // Folder resources deploy into the folder named by the code. A missing folder
                    // is created and the zip is extracted into it whole, while an existing folder
                    // is merged file by file.
                    case "Folder":
                        try
                        {
                            updateRequired = false;
                            folderExists = false;
                            ri.targetFolder = ri.code.Trim();

                            // An existing folder only sets folderExists, which sends it to the
                            // merge below, where each file is compared on its own.
                            if (galrarix.Library.Files.FolderExists(ri.targetFolder))
                            {
                                var foundDateUtc = galrarix.Library.Files.FolderLastestLastModifiedUtcFile(ri.targetFolder);
                                folderExists = true;
                            }
                            else
                            {
                                updateRequired = true;

                                galrarix.Library.Files.FolderEnsureExists(ri.targetFolder);
                                // When the folder still cannot be created, the content goes under
                                // the Foundry temp folder instead. It lands in a subfolder named
                                // after the product code, followed by the path after the first
                                // colon.
                                if (!System.IO.Directory.Exists(ri.targetFolder))
                                {
                                    var newTF = ri.targetFolder;
                                    if (newTF.Contains(":"))
                                        newTF = galrarix.Library.Strings.MidZ(newTF, newTF.IndexOf(":") + 1, 100).Trim();
                                    ri.targetFolder =  galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "Foundry") + "\\" + _foundryItem.code + "\\" + newTF + "\\";
                                    // Each doubled backslash left by joining the parts is
                                    // collapsed into one.
                                    ri.targetFolder = ri.targetFolder.Replace(@"\\", @"\");
                                }
                            }

                            // Write the zip over
                            var tempGuid = Guid.NewGuid().ToString();
                            // The stored buf is the zip itself, written unchanged to a temp file
                            // named by a new GUID. The same GUID later names the merge folder.
                            var tempFolder = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "Foundry") + tempGuid + ".zip";
                            galrarix.Library.Files.FolderEnsureExists(Path.GetDirectoryName(tempFolder));
                            File.WriteAllBytes(tempFolder, Convert.FromBase64String(ri.buf));

                            if (updateRequired)
                            {
                                // If the folder is new just extract to that location and set date
                                try
                                {
                                    // For a new folder: extract everything, delete the zip, then
                                    // pass the resource's date to the folder and to
                                    // FolderLastestLastModifiedUtcFileSet. That is the date
                                    // ResourceSyncItem compares the folder's newest file against.
                                    galrarix.Library.Zip.DecompressFolder(tempFolder, ri.targetFolder, "", false, true);
                                    File.Delete(tempFolder);
                                    Directory.SetLastWriteTime(ri.targetFolder, ri.modifiedDate.ToLocalTime());
                                    galrarix.Library.Files.FolderLastestLastModifiedUtcFileSet(ri.targetFolder, ri.modifiedDate);
                                }
                                catch (Exception ex)
                                {
                                    ri.status = ex.Message;
                                    // On failure the zip is still removed, and errors from that
                                    // delete are ignored.
                                    try { File.Delete(tempFolder); } catch { }
                                }
                            }
                            else if (folderExists)
                            {
                                // If the folder already exists merge the files in
                                string mergeFolder = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "Foundry") + tempGuid;
                                // For an existing folder, the zip is extracted into the temp merge
                                // folder, and each extracted file is matched against the target
                                // folder's files by name and relative folder.
                                try
                                {
                                    galrarix.Library.Zip.DecompressFolder(tempFolder, mergeFolder, "", false, true);

                                    // Get a list of the files in the merge folder
                                    var mergeFiles = galrarix.Library.Files.FolderGetFiles(mergeFolder, true);

                                    // Get a list of files in the target folder
                                    var targetFiles = galrarix.Library.Files.FolderGetFiles(ri.targetFolder, true);

                                    // Set target folder to update date
                                    Directory.SetLastWriteTime(ri.targetFolder, ri.modifiedDate.ToLocalTime());

                                    // Merge the folders
                                    foreach (string mergeFile in mergeFiles)
                                    {
                                        if (mergeFile.Length != 0)
                                        {
                                            var mergeExists = false;

                                            // Relative folder of the extracted file. Example:
                                            // merge folder "T\g" and file "T\g\sub\a.txt" give
                                            // "\sub", which is stored as "\sub\"; a file at the
                                            // top gives "".
                                            var targetPathEx = Path.GetDirectoryName(mergeFile).Replace(mergeFolder, "");
                                            if (targetPathEx.Length > 0)
                                                targetPathEx = targetPathEx + @"\";

                                            foreach (string targetFile in targetFiles)
                                            {
                                                if (Path.GetFileName(mergeFile).Equals(Path.GetFileName(targetFile), StringComparison.OrdinalIgnoreCase))
                                                {
                                                    // A top-level file matches a target file of the same
                                                    // name that sits directly in the target folder. A
                                                    // nested file matches a target path that contains
                                                    // its relative folder plus its name, ignoring case.
                                                    if ((targetPathEx.Length == 0 && Path.GetFullPath(Path.GetDirectoryName(targetFile)).TrimEnd('\\').Equals(Path.GetFullPath(ri.targetFolder).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                                                        || (targetPathEx.Length > 0 && targetFile.ToLower().Contains(targetPathEx.ToLower() + Path.GetFileName(targetFile).ToLower())))
                                                    {
                                                        mergeExists = true;
                                                        var dt1 = ri.modifiedDate.ToLocalTime();
                                                        var dt2 = File.GetLastWriteTime(targetFile);
                                                        // A matched file is replaced only when the
                                                        // resource's date, in local time, is later than the
                                                        // target's last write time. Every file is compared
                                                        // with the one resource date, not a date of its own,
                                                        // and copy errors are ignored, leaving that file as
                                                        // it was.
                                                        if (dt1.CompareTo(dt2) > 0)
                                                        {
                                                            try
                                                            {
                                                                try { File.Delete(targetFile); } catch { }
                                                                File.Copy(mergeFile, targetFile);
                                                                // The copy is stamped with the resource's date as
                                                                // UTC.
                                                                File.SetLastWriteTimeUtc(targetFile, ri.modifiedDate);
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                }
                                            }

                                            // An extracted file with no match is copied to the
                                            // same relative place under the target folder, with
                                            // folders created as needed. It never overwrites a
                                            // file that is already there.
                                            if (!mergeExists)
                                            {
                                                var targetFile = ri.targetFolder + @"\" + targetPathEx + Path.GetFileName(mergeFile);
                                                try
                                                {
                                                    galrarix.Library.Files.FolderEnsureExists(Path.GetDirectoryName(targetFile));
                                                    if (!File.Exists(targetFile))
                                                    {
                                                        File.Copy(mergeFile, targetFile);
                                                        File.SetLastWriteTimeUtc(targetFile, ri.modifiedDate);
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ri.status = ex.Message;
                                    try { File.Delete(tempFolder); } catch { }
                                }

                                // Folder cleanup
                                try
                                {
                                    // The zip and the merge folder are removed whether or not the
                                    // merge succeeded, and errors here are ignored.
                                    File.Delete(tempFolder);
                                    galrarix.Library.Files.FolderDelete(mergeFolder, true);
                                }
                                catch { }
                            }
                        }
                        catch (Exception ex)
                        {
                            ri.status = ex.Message;
                        }
                        break;
                }

                // With no error status, a merged folder is logged first, then a deployed item,
                // then an untouched item, and each ends as "OK". The first two log targetFolder
                // and the others log the code. A status beginning with "." is logged as deployed,
                // and any other status as a warning. FileOpen has no case above, so it is logged
                // as already existing.
                if (folderExists && (ri.status.Length == 0 || ri.status.Equals("OK")))
                {
                    DisplayLogAdd("Resources", ri.targetFolder, ri.type + " - Merged with existing folder", "Info", ri);
                    ri.status = "OK";
                }
                else if (updateRequired && (ri.status.Length == 0 || ri.status.Equals("OK")))
                {
                    DisplayLogAdd("Resources", ri.targetFolder, ri.type + " - Deployed", "Info", ri);
                    ri.status = "OK";
                }
                else if (ri.status.Equals("OK") || ri.status.Length == 0)
                {
                    ri.status = "OK";
                    DisplayLogAdd("Resources", ri.code, ri.type + " - Already exists", "Info", ri);
                }
                else if (ri.status.StartsWith("."))
                {
                    ri.status = "OK";
                    DisplayLogAdd("Resources", ri.code, ri.type + " - Deployed", "Info", ri);
                }
                else
                    DisplayLogAdd("Resources", ri.code, ri.type + " - " + ri.status, "Warning", ri);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Syncs every resource in list order, creating the list first when the product has none.
        /// </summary>
        void ResourceSyncAll(bool refreshMode)
        {
            try
            {
                if (_foundryItem.resources == null)
                    _foundryItem.resources = new galrarix.Schema.Foundry.ResourceList();

                for (int i = 0; i < _foundryItem.resources.items.Count; i++)
                {
                    var item = _foundryItem.resources.items[i];
                    ResourceSyncItem(item, refreshMode);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Captures one resource from its source. An item without a type or code is reset: empty
        /// description, a new version, a fixed early date, size 0 and an empty buf.
        /// </summary>
        void ResourceSyncItem(galrarix.Schema.Foundry.ResourceItem ri, bool refreshMode)
        {
            try
            {
                ri.status = "";
                if (ri.type.Length == 0 || ri.code.Trim().Length == 0)
                {
                    ri.description = "";
                    ri.version = new galrarix.Schema.Version();
                    ri.modifiedDate = new DateTime(1901, 1, 1);
                    ri.size = 0;
                    ri.buf = "";
                    return;
                }

                // Status texts: a leading space marks the VersionNew or VersionOlder result of a
                // comparison. "." plus Deploy marks an item missing at its source but holding
                // stored content, and DataInvalid marks one missing with nothing stored.
                switch (ri.type)
                {
                    // Update the publisher item from the server
                    case "Publisher":
                        {
                            if (_gateway.query.PublishFind(_userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(ri.code), galrarix.Query.Library.Publish.GetCode(ri.code), out galrarix.Query.Publish.Item pubItem))
                            {
                                // When comparing the stored version with the server's returns 1,
                                // the server item is taken: the description from its title, or
                                // from the report title when that is blank, plus its version and
                                // date. buf becomes the Base64 of the compressed, serialized item,
                                // and size is the Base64 length, not the item's byte size. Any
                                // other non-zero result only marks the stored copy as older.
                                if (ri.version.CompareTo(pubItem.version, true) == 1)
                                {
                                    ri.description = pubItem.title.Trim();
                                    if (ri.description.Length == 0)
                                        ri.description = pubItem.titleReport.Trim();
                                    ri.version = pubItem.version;
                                    ri.modifiedDate = pubItem.version.lastModified;
                                    ri.status = "OK";
                                    var buf = galrarix.Library.Zip.CompressMemory(galrarix.Library.Serialize.BinaryArrayWrite(pubItem, false));
                                    ri.buf = Convert.ToBase64String(buf);
                                    ri.size = ri.buf.Length;
                                    ri.status = " " + LanguageTextGet("VersionNew");
                                }
                                else if (ri.version.CompareTo(pubItem.version, true) != 0)
                                    ri.status = " " + LanguageTextGet("VersionOlder");
                            }
                            else
                            {
                                // When the item is not on the server, stored content marks it for
                                // deploying; without stored content it is marked invalid.
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        break;

                    // Update the dashpage item from the server
                    case "DashboardPage":
                        {
                            if (_gateway.query.DashPageFind(_userSessionID, _serviceCode, galrarix.Query.Library.Publish.GetGroup(ri.code), galrarix.Query.Library.Publish.GetCode(ri.code), out galrarix.Schema.Dash.PageItem pageItem))
                            {
                                // Dashboard pages, report rows and scheduled tasks follow the same
                                // steps as publisher items, taking their description from the page
                                // title or the item description.
                                if (ri.version.CompareTo(pageItem.version, true) == 1)
                                {
                                    ri.description = pageItem.title.Trim();
                                    ri.version = pageItem.version;
                                    ri.modifiedDate = pageItem.version.lastModified;
                                    ri.status = "OK";
                                    var buf = galrarix.Library.Zip.CompressMemory(galrarix.Library.Serialize.BinaryArrayWrite(pageItem, false));
                                    ri.buf = Convert.ToBase64String(buf);
                                    ri.size = ri.buf.Length;
                                    ri.status = " " + LanguageTextGet("VersionNew");
                                }
                                else if (ri.version.CompareTo(pageItem.version, true) != 0)
                                    ri.status = " " + LanguageTextGet("VersionOlder");
                            }
                            else
                            {
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        break;

                    // Update the report rule item from the server
                    case "ReportRows":
                        {
                            if (_gateway.query.ReportRowsFind(_userSessionID, _serviceCode, ri.code, out galrarix.Query.ReportRows.HeaderItem item))
                            {
                                if (ri.version.CompareTo(item.version, true) == 1)
                                {
                                    ri.description = item.description.Trim();
                                    ri.version = item.version;
                                    ri.modifiedDate = item.version.lastModified;
                                    ri.status = "OK";
                                    var buf = galrarix.Library.Zip.CompressMemory(galrarix.Library.Serialize.BinaryArrayWrite(item, false));
                                    ri.buf = Convert.ToBase64String(buf);
                                    ri.size = ri.buf.Length;
                                    ri.status = " " + LanguageTextGet("VersionNew");
                                }
                                else if (ri.version.CompareTo(item.version, true) != 0)
                                    ri.status = " " + LanguageTextGet("VersionOlder");
                            }
                            else
                            {
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        break;

                    // Update the Scheduled Task from the server
                    case "ScheduledTask":
                        {
                            if (_gateway.server.scheduler.TaskFind(_userSessionID, _serviceCode, ri.code, "", out galrarix.Types.Scheduler.TaskItem item))
                            {
                                if (ri.version.CompareTo(item.version, true) == 1)
                                {
                                    ri.description = item.description.Trim();
                                    ri.version = item.version;
                                    ri.modifiedDate = item.version.lastModified;
                                    ri.status = "OK";
                                    var buf = galrarix.Library.Zip.CompressMemory(galrarix.Library.Serialize.BinaryArrayWrite(item, false));
                                    ri.buf = Convert.ToBase64String(buf);
                                    ri.size = ri.buf.Length;
                                    ri.status = " " + LanguageTextGet("VersionNew");
                                }
                                else if (ri.version.CompareTo(item.version, true) != 0)
                                    ri.status = " " + LanguageTextGet("VersionOlder");
                            }
                            else
                            {
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        break;

                    // Update the file
                    case "File":
                        try
                        {
                            if (File.Exists(ri.code))
                            {
                                var date = File.GetLastWriteTime(ri.code);
                                // File resources compare dates with the file on disk. A year of 1,
                                // the unset DateTime, always takes the file. Here size is the
                                // file's byte length, while buf holds its compressed bytes as
                                // Base64.
                                if (ri.modifiedDate.Year == 1 || ri.modifiedDate.CompareTo(date) == -1)
                                {
                                    ri.description = Path.GetDirectoryName(ri.code);
                                    ri.modifiedDate = File.GetLastWriteTime(ri.code);
                                    var fi = new FileInfo(ri.code);
                                    ri.size = fi.Length;
                                    var buf = galrarix.Library.Zip.CompressMemory(File.ReadAllBytes(ri.code));
                                    ri.buf = Convert.ToBase64String(buf);
                                    ri.status = " " + LanguageTextGet("VersionNew");
                                }
                                else if (ri.modifiedDate.CompareTo(date) != 0)
                                    ri.status = " " + LanguageTextGet("VersionOlder");
                            }
                            else
                            {
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        catch
                        {
                            // Any error while reading the file marks the item invalid.
                            ri.status = LanguageTextGet("DataInvalid");
                        }
                        break;

                    // FileOpen records only a file's path, date and size, and its buf is cleared,
                    // so ResourceExportItem has nothing to write for it.
                    case "FileOpen":
                        try
                        {
                            if (File.Exists(ri.code))
                            {
                                var date = File.GetLastWriteTime(ri.code);
                                ri.description = Path.GetDirectoryName(ri.code);
                                ri.modifiedDate = File.GetLastWriteTime(ri.code);
                                ri.size = 0;
                                ri.buf = "";
                                ri.size = new FileInfo(ri.code).Length;
                                ri.status = "OK";
                            }
                            else
                            {
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        catch
                        {
                            ri.status = LanguageTextGet("DataInvalid");
                        }
                        break;

                    case "Folder":
                        try
                        {
                            if (galrarix.Library.Files.FolderExists(ri.code))
                            {
                                var foundDateUtc = galrarix.Library.Files.FolderLastestLastModifiedUtcFile(ri.code);
                                // A folder is captured only when its newest file, by UTC date, is
                                // later than the stored date. Its zip is stored as Base64 without
                                // further compression, with size as the Base64 length, and
                                // ResourceExportItem writes these bytes straight back as a zip.
                                if (foundDateUtc > ri.modifiedDate)
                                {
                                    ri.modifiedDate = foundDateUtc;
                                    var tempFolder = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "Foundry") + Guid.NewGuid().ToString() + ".zip";
                                    galrarix.Library.Files.FolderExists(tempFolder);
                                    galrarix.Library.Zip.CompressFolder(ri.code, tempFolder, "", "");
                                    ri.buf = Convert.ToBase64String(File.ReadAllBytes(tempFolder));
                                    ri.size = ri.buf.Length;
                                    ri.status = "OK";
                                    try { File.Delete(tempFolder); } catch { }
                                }
                            }
                            else
                            {
                                if (ri.size <= 0)
                                    ri.status = LanguageTextGet("DataInvalid");
                                else
                                    ri.status = "." + LanguageTextGet("Deploy");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors while zipping or reading the folder are reported with the
                            // Locked text and the message.
                            ri.status = LanguageTextGet("Locked") + "! " + ex.Message;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void btResouceSideRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Refresh syncs every resource against the server and the disk before the list is
                // redrawn.
                ResourceSyncAll(true);
                DisplayResourcesAll(Guid.Empty);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void btResouceSideSort_Click(object sender, EventArgs e)
        {
            try
            {
                ResourceSyncAll(true);
                // The sort runs between SortOverride(true) and SortOverride(false). The finally
                // block repeats the reset, so the override is off even when syncing or sorting
                // throws.
                _foundryItem.resources.SortOverride(true);
                _foundryItem.resources.items.Sort();
                _foundryItem.resources.SortOverride(false);
                DisplayResourcesAll(Guid.Empty);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _foundryItem.resources.SortOverride(false);
            }
        }

        void btResouceSideMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                // Moving needs a selected resource, and the list is redrawn with that resource
                // still selected through its ID.
                if (_resourceItem == null)
                    return;
                _foundryItem.resources.FieldMoveDown(_resourceItem);
                DisplayResourcesAll(_resourceItem.ID);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void btResouceSideMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (_resourceItem == null)
                    return;
                _foundryItem.resources.FieldMoveUp(_resourceItem);
                DisplayResourcesAll(_resourceItem.ID);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void btResouceSideDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // The list is created when missing. Nothing happens when there are no rows or no
                // resource is selected.
                if (_foundryItem.resources == null) _foundryItem.resources = new galrarix.Schema.Foundry.ResourceList();
                if (lvResources.Items.Count <= 0) return;
                if (_resourceItem == null) return;
                // Only a Yes answer deletes; No and Cancel keep the resource.
                if (MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", _resourceItem.code.ToString()), _resourceItem.description, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
                _foundryItem.resources.items.Remove(_resourceItem);
                DisplayResourcesAll(Guid.Empty);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void opResourceFolder_CheckedChanged(object sender, EventArgs e)
        {
            // Both type options refresh the type-dependent controls through ResourceTypeSet.
            ResourceTypeSet();
        }

        void ckResourceDataModelInclude_CheckedChanged(object sender, EventArgs e)
        {
            // Resource handlers return while the resource panel is being filled or when no
            // resource or row is selected.
            if (_displayResourceItem || _resourceViewItem == null || _resourceItem == null)
                return;
            try
            {
                _resourceItem.dataModelEmbedded = ckResourceDataModelInclude.Checked;
                // The import link shown depends on whether the data model is embedded, so it is
                // redrawn before the row.
                DisplayResourceImportLink();
                DisplayResourceItemRow(_resourceViewItem, _resourceItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void ckResourceExecute_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayResourceItem || _resourceViewItem == null || _resourceItem == null)
                return;
            try
            {
                _resourceItem.execute = ckResourceExecute.Checked;
                DisplayResourceItemRow(_resourceViewItem, _resourceItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbResourceMenu_TextChanged(object sender, EventArgs e)
        {
            if (_displayResourceItem || _resourceViewItem == null || _resourceItem == null)
                return;
            try
            {
                _resourceItem.menu = cbResourceMenu.Text.Trim();
                // Every change of the menu text syncs the selected resource again, which for
                // server items means a new lookup on the server, before the row is redrawn.
                ResourceSyncItem(_resourceItem, true);
                DisplayResourceItemRow(_resourceViewItem, _resourceItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void cbResourceMenu_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        void txResourceMenuTitle_TextChanged(object sender, EventArgs e)
        {
            if (_displayResourceItem || _resourceViewItem == null || _resourceItem == null)
                return;
            try
            {
                _resourceItem.menuTitle = txResourceMenuTitle.Text.Trim();
                ResourceSyncItem(_resourceItem, true);
                DisplayResourceItemRow(_resourceViewItem, _resourceItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void btProductCustomSQLPreprocess_Click(object sender, EventArgs e)
        {
            try
            {
                // The editor shows the stored preprocess SQL with its line breaks groomed for a
                // text box.
                var sqlCommand = galrarix.Library.Strings.GroomCrLfForTextBox(_foundryItem.customSQLBefore);
                try
                {
                    var edit = new Studio.EditSql(_localization);
                    edit._showReferenceButton = false;
                    var e2 = new galrarix.Windows.Property.Grid.TypeEditorSqlParms(sqlCommand);
                    if (edit.Display(btProductCustomSQLPreprocess.Text, galrarix.Windows.UserControls.EditSql.Category.Sql, e2))
                    {
                        // SQL that is only white space counts as none, so it is stored empty and
                        // the button turns white. Other text is stored as returned and the button
                        // turns pale green, the same colours DisplayProduct uses.
                        if (galrarix.Library.Strings.GroomWhiteSpace(e2.sqlCommand).Trim().Length == 0)
                        {
                            btProductCustomSQLPreprocess.BackColor = Color.White;
                            _foundryItem.customSQLBefore = "";
                        }
                        else
                        {
                            btProductCustomSQLPreprocess.BackColor = Color.PaleGreen;
                            _foundryItem.customSQLBefore = e2.sqlCommand;
                        }

                        // Only a confirmed edit marks the product unsaved; cancelling the editor
                        // changes nothing.
                        _saveRequired = true;
                    }

                    return;
                }
                catch (Exception ex)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void opResourceFileOpen_CheckedChanged(object sender, EventArgs e)
        {
            ResourceTypeSet();
        }

        void ckProductExcelWorkbook_CheckedChanged(object sender, EventArgs e)
        {

        }

        void btCustomThemeEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The theme editor works on a temporary publish item that carries the product's
                // custom theme. Only OK copies the edited style back into the product.
                var pubItem = new galrarix.Query.Publish.Item();
                pubItem.customHtmlTheme = _foundryItem.themeCustom;
                var holder = new galrarix.Windows.Query.QueryPublishTheme(pubItem, pubItem.customHtmlTheme, _localization);
                if (holder.ShowDialog() == DialogResult.OK)
                    _foundryItem.themeCustom = holder._style;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void opThemeDefault_CheckedChanged(object sender, EventArgs e)
        {
            // All three theme options share one rule, applied on every option change: the edit
            // button is enabled only while the custom theme is chosen.
            btCustomThemeEdit.Enabled = opThemeCustom.Checked;
        }

        void opThemeWhite_CheckedChanged(object sender, EventArgs e)
        {
            btCustomThemeEdit.Enabled = opThemeCustom.Checked;
        }

        void opThemeCustom_CheckedChanged(object sender, EventArgs e)
        {
            btCustomThemeEdit.Enabled = opThemeCustom.Checked;
        }

        private void ckFieldJoinShowInGridEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            try
            {
                _fieldItem.join.showDetailsInEdit = ckFieldJoinShowInGridEdit.Checked;
                DisplayFieldRow(_fieldViewItem, _fieldItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void ckTableWritebackOnlyVisible_CheckedChanged(object sender, EventArgs e)
        {
            // Table handlers write into _tableItem only when a table row is selected and the table
            // panel is not being filled, and then redraw that row.
            if (_displayTable || _tableViewItem == null) return;
            try
            {
                _tableItem.writebackOnly = ckTableWritebackOnlyVisible.Checked;
                DisplayTableRow(_tableViewItem, _tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckTableCreateTestData_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null)
                return;
            try
            {
                _tableItem.createTestData = ckTableCreateTestData.Checked;
                // Turning on test data also ticks the load-data box when the table does not load
                // data yet; turning it off leaves loading alone.
                if (_tableItem.createTestData && !_tableItem.loadData)
                    ckTableLoadData.Checked = true;
                DisplayTableRow(_tableViewItem, _tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void txTableCreateTestDataCount_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null)
                return;
            try
            {
                // The row count is stored through ValInt on every text change.
                _tableItem.createTestDataRows = galrarix.Library.Data.ValInt(txTableCreateTestDataCount.Text);
                DisplayTableRow(_tableViewItem, _tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void ckProductBreakOnFirstError_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void ckFieldJoinShowDescription_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            try
            {
                _fieldItem.join.showDescription = ckFieldJoinShowDescription.Checked;
                DisplayFieldRow(_fieldViewItem, _fieldItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void ckFieldFlag_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            try
            {
                // The flag and disable settings are written straight into the field and shown in
                // its list row.
                _fieldItem.isFlagged = ckFieldFlag.Checked;
                DisplayFieldRow(_fieldViewItem, _fieldItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void ckFieldDisable_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            try
            {
                _fieldItem.isDisabled = ckFieldDisable.Checked;
                DisplayFieldRow(_fieldViewItem, _fieldItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void ckTableFlag_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            try
            {
                _tableItem.isFlagged = ckTableFlag.Checked;
                DisplayTableRow(_tableViewItem, _tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        void btTableFindClear_Click(object sender, EventArgs e)
        {
            txTableFind.Text = "";
        }
    }
}
