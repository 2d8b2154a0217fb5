/*
 * Provides static helpers for Windows-style paths: deciding whether a path may be accessed,
 * building per-instance temp folders and file names, probing folder permissions and file locks,
 * removing invalid characters, and listing, copying, sizing, timestamping, creating and deleting
 * folders. Access checks are layered: FolderAccessAllowedCoreCheck applies fixed system-folder
 * rules, FolderAccessAllowed adds the restriction list, the instance temp folder and fixed path
 * fragments, and the raising and service overloads wrap that. The folder from TempFolderGet is
 * itself one of the allowed locations, so both sides must agree on its shape. Many helpers catch
 * exceptions and return false, null or a partial list instead of throwing, and folder deletion
 * goes through FolderIsSafe.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace galrarix.Library
{
    public static class Files
    {
        public static bool FolderAccessAllowedCoreCheck(string path)
        {
            // Lower-casing and turning forward slashes into backslashes lets the literal checks
            // below match any casing or separator style.
            path = path.ToLower().Replace('/', '\\');

            // A backslash is appended only for this test, so "c:\windows" itself matches. Anything
            // under a Windows folder is allowed only inside an \sl_temp\ segment, which is where
            // TempFolderGet puts its folders when the system temp path lies under Windows (e.g.
            // "c:\windows\temp\sl_temp\x" passes).
            if ((path + @"\").Contains(@":\windows\"))
            {
                if (path.Contains(@"\sl_temp\"))
                    return true;
                else
                    return false;
            }
            else if (path.Equals(@"c:") || path.Equals(@"c:\") || path.Equals(@"d:") || path.Equals(@"d:\") || path.Equals(@"e:") || path.Equals(@"e:\"))
                return false;

            // Any path that is not under a Windows folder and is not a bare C:, D: or E: root
            // passes this core check.
            return true;
        }


        public static bool FolderAccessAllowed(string instanceIdNo, string path, string restrictAccessToFolder)
        {
            // Defaults to strict mode, so with no restriction list only the C: root is refused
            // beyond the core check.
            return FolderAccessAllowed(instanceIdNo, path, restrictAccessToFolder, true);
        }



        public static bool FolderAccessAllowed(string instanceIdNo, string path, string restrictAccessToFolder, bool strictMode)
        {
            // Null or whitespace-only paths are refused before any string work, which keeps the
            // calls below free of null input.
            if (path == null || path.Trim().Length == 0)
                return false;

            // Resolves ".." segments before the core check so that something like
            // "c:\data\..\windows" is judged as "c:\windows". A failure here is ignored and the
            // raw path is checked, but the later resolution treats a failure as a denial.
            if (path.Contains(".."))
            {
                try
                {
                    path = Path.GetFullPath(path);
                }
                catch
                {
                }
            }


            if (!FolderAccessAllowedCoreCheck(path))
                return false;

            // An empty restriction list means no folder limit, so the result depends only on
            // strict mode. Note that the service check instead refuses an empty list.
            if (restrictAccessToFolder == null || restrictAccessToFolder.Length == 0)
                return strictMode ? FolderAccessAllowedStrict(path) : true;


            path = path.Trim();

            // A trailing backslash lets a path equal to a restricted folder match by prefix, and
            // it also satisfies the boundary test in PathStartsWithFolder.
            if (!path.EndsWith(@"\"))
                path = path + @"\";

            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                if (Strings.MidZ(path, "file://c:".Length - 1, 1).Equals(":"))
                    path = Strings.MidZ(path, "file://".Length, path.Length).Trim();
                else
                    path = Strings.MidZ(path, "file:".Length, path.Length).Trim();
            }

            if (path.Contains(".."))
            {
                try
                {
                    path = Path.GetFullPath(path);
                }
                catch
                {
                    return false;
                }

                if (!FolderAccessAllowedCoreCheck(path))
                    return false;
            }


            // The restriction is either one folder or a pipe-separated list. Each folder is tried
            // three ways: as given, with doubled backslashes collapsed in the path, and with them
            // collapsed in both strings.
            if (!restrictAccessToFolder.Contains("|"))
            {
                if (PathStartsWithFolder(path, restrictAccessToFolder))
                    return true;

                if (path.Contains(@"\\") && PathStartsWithFolder(path.Replace(@"\\", @"\"), restrictAccessToFolder))
                    return true;

                if (PathStartsWithFolder(path.Replace(@"\\", @"\"), restrictAccessToFolder.Replace(@"\\", @"\")))
                    return true;
            }
            else
            {
                foreach (string item in restrictAccessToFolder.Split('|'))
                {
                    string folder = item.Trim();

                    // Empty entries, e.g. from "C:\a||D:\b" or a trailing pipe, are skipped so
                    // they cannot match every path.
                    if (folder.Length == 0) continue;

                    if (PathStartsWithFolder(path, folder))
                        return true;

                    if (path.Contains(@"\\") && PathStartsWithFolder(path.Replace(@"\\", @"\"), folder))
                        return true;

                    if (PathStartsWithFolder(path.Replace(@"\\", @"\"), folder.Replace(@"\\", @"\")))
                        return true;
                }
            }


            // The instance temp folder is always allowed. It is fetched with ensureExists false,
            // so an access check never creates folders.
            string TempFolder = TempFolderGet(instanceIdNo, false, "");

            if (PathStartsWithFolder(path, TempFolder))
                return true;

            if (path.Contains(@"\\") && PathStartsWithFolder(path.Replace(@"\\", @"\"), TempFolder))
                return true;

            if (PathStartsWithFolder(path.Replace(@"\\", @"\"), TempFolder.Replace(@"\\", @"\")))
                return true;



            // From here on, matching is by case-insensitive substring anywhere in the path, so
            // these fixed fragments are allowed on any drive and at any depth.
            path = path.Replace(@"\\", @"\").ToLower();


            if (path.Contains(@"\Jalranex\bin\Resources\".ToLower()))
                return true;


            if (path.Contains(@"\Resources\Templates\".ToLower()))
                return true;


            if (path.Contains(@"\nodejs\node_modules\".ToLower()))
                return true;

            if (path.Contains(@"\Metadata\Temp\".ToLower()))
                return true;


            if (path.Contains(@"\Metadata\Custom\".ToLower()))
                return true;


            if (path.Contains(@"\ServiceResources\Images\".ToLower()))
                return true;


            if (path.Contains(@"\ServiceResources\MQTT\".ToLower()))
                return true;



            // A user temp folder is allowed only when the current Windows account's short name
            // appears as a whole path segment. The account name is cut to the text after its first
            // backslash, or after "@" when there is none, before matching.
            if (path.Contains(@"\AppData\Local\Temp\".ToLower()))
            {
                string windowsUserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                if (windowsUserName.Contains(@"\"))
                    windowsUserName = Strings.MidZ(windowsUserName, windowsUserName.IndexOf(@"\") + 1, 1000);
                else if (windowsUserName.Contains("@"))
                    windowsUserName = Strings.MidZ(windowsUserName, windowsUserName.IndexOf("@") + 1, 1000);

                if (path.Contains(@"\" + windowsUserName.ToLower() + @"\"))
                    return true;
            }



            // Reached when no restriction folder, temp folder or fixed fragment matched.
            return false;
        }



        /// <summary>
        /// Case-insensitive prefix test that also requires a separator boundary. For example, path
        /// "C:\data2\x\" with folder "C:\data" passes StartsWith, but path[7] is '2', so the result
        /// is false, while "C:\data\x\" gives '\\' and true.
        /// </summary>
        private static bool PathStartsWithFolder(string path, string folder)
        {
            if (!path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                return false;

            // When the folder already ends with a separator or the lengths are equal, there is no
            // character past the prefix to check. This also keeps the indexing below in range.
            if (folder.EndsWith(@"\") || folder.EndsWith("/") || path.Length == folder.Length)
                return true;

            return path[folder.Length] == '\\' || path[folder.Length] == '/';
        }



        /// <summary>
        /// Refuses only the C: root, with or without its backslash, ignoring case. Every other path
        /// is accepted.
        /// </summary>
        public static bool FolderAccessAllowedStrict(string path)
        {
            if (path.Equals(@"C:\", StringComparison.OrdinalIgnoreCase) || path.Equals(@"C:", StringComparison.OrdinalIgnoreCase))
                return false;

            return true;
        }



        public static bool FolderAccessAllowed(string instanceIdNo, string path, string restrictAccessToFolder, bool strictMode, bool raiseError)
        {
            // Wraps the four-argument check. With raiseError, a denial becomes an exception whose
            // message names the path and is prefixed with the instance number when one is given;
            // otherwise it returns false.
            if (!FolderAccessAllowed(instanceIdNo, path, restrictAccessToFolder, strictMode))
            {
                if (raiseError)
                {
                    string serr = "Access denied to path " + path + "\r\nThese permissions are set in Site Setup / Product Settings / System / (Secured Folder and Scheduler Files in Folder)";
                    if (instanceIdNo.Length > 0)
                        throw new Exception("Instance: " + instanceIdNo + " - " + serr);
                    else
                        throw new Exception(serr);
                }
                else
                    return false;
            }
            else
                return true;
        }


        /// <summary>
        /// Resolves a service-supplied path against the restriction list and, on success, writes
        /// the resolved form back through the ref parameter. An empty or blank list refuses
        /// everything here.
        /// </summary>
        public static bool FolderAccessAllowedServiceCheck(string instanceIdNo, ref string path, string restrictAccessToFolder)
        {
            if (restrictAccessToFolder.Trim().Length == 0)
                return false;





            if (path.Contains(@"/"))
                path = path.Replace(@"/", @"\");




            bool ok;

            // Each "..\" is replaced by "\" and the first listed folder is prepended. For example,
            // list "D:\data|E:\x" with "..\in\a.txt" gives "D:\data\in\a.txt", and doubled
            // backslashes are then collapsed.
            if (path.StartsWith(@"..\"))
            {
                string[] fldrs = restrictAccessToFolder.Split('|');
                path = fldrs[0] + path.Replace(@"..\", @"\");
                path = path.Replace(@"\\", @"\");
            }
            else if (!path.Contains(":") && !path.StartsWith(@"\"))
            {
                // A relative path with no drive and no leading backslash is placed under the first
                // listed folder, but only when that folder's target directory already exists.
                // Otherwise it is left unchanged for the drive-letter attempts below.
                string p2 = restrictAccessToFolder.Split('|')[0] + @"\" + path;
                if (FolderExists(Path.GetDirectoryName(p2)))
                    path = p2;
            }


            // Uses strict mode and no raising, so a denial comes back as false and the fallbacks
            // can run.
            ok = FolderAccessAllowed(instanceIdNo, path, restrictAccessToFolder, true, false);

            // A path still lacking a drive is tried under C:, D:, E: and F:, in that order. The
            // first accepted drive fixes the returned path with doubled backslashes collapsed; if
            // none is accepted, path stays unchanged.
            if (!ok && !path.Contains(":"))
            {
                ok = FolderAccessAllowed(instanceIdNo, @"C:\" + path, restrictAccessToFolder, true, false);

                if (ok)
                    path = (@"C:\" + path).Replace(@"\\", @"\");
                else
                {
                    ok = FolderAccessAllowed(instanceIdNo, @"D:\" + path, restrictAccessToFolder, true, false);

                    if (ok)
                        path = (@"D:\" + path).Replace(@"\\", @"\");
                    else
                    {
                        ok = FolderAccessAllowed(instanceIdNo, @"E:\" + path, restrictAccessToFolder, true, false);

                        if (ok)
                            path = (@"E:\" + path).Replace(@"\\", @"\");
                        else
                        {
                            ok = FolderAccessAllowed(instanceIdNo, @"F:\" + path, restrictAccessToFolder, true, false);

                            if (ok)
                                path = (@"F:\" + path).Replace(@"\\", @"\");
                        }
                    }
                }
            }

            return ok;
        }



        public static string TempFileNameGet()
        {
            return TempFileNameGet("");
        }


        public static string TempFileNameGet(string ext)
        {
            if (ext.Length == 0)
                ext = ".dat";

            // Builds a name from "_", the local time as 14 digits, "_", the first six characters
            // of a new GUID and the extension (".dat" by default). Invalid file-name characters
            // and spaces are then removed.
            return GroomInvalidFileNameChars("_" + string.Format("{0:yyyyMMddHHmmss}", DateTime.Now) + "_" + Guid.NewGuid().ToString().Substring(0, 6) + ext).Replace(" ", "");
        }


        public static string TempPathGet(string instanceIdNo, bool ensureExists, string appendFolder, string ext)
        {
            // TempFolderGet always returns a path ending in a backslash, so the file name can be
            // appended directly.
            return TempFolderGet(instanceIdNo, ensureExists, appendFolder) + TempFileNameGet(ext);
        }



        /// <summary>
        /// The layout is &lt;system temp&gt;SL_Temp\SL_Inst_&lt;id&gt;\, or SL_Inst_MAIN\ with no
        /// id, plus an optional subfolder. For example, id "7" with appendFolder "logs" gives
        /// "&lt;temp&gt;SL_Temp\SL_Inst_7\logs\". The result always ends in a backslash.
        /// </summary>
        public static string TempFolderGet(string instanceIdNo, bool ensureExists = true, string appendFolder = "")
        {
            // The "SL_Temp" segment is what FolderAccessAllowedCoreCheck looks for, as
            // "\sl_temp\", to let temp folders under a Windows directory through.
            string TempFolder = Path.GetTempPath() + @"SL_Temp\";

            if (instanceIdNo != null && instanceIdNo.Length > 0)
                TempFolder = TempFolder + @"SL_Inst_" + instanceIdNo + @"\";
            else
                TempFolder = TempFolder + @"SL_Inst_MAIN\";

            if (appendFolder != null && appendFolder.Length > 0)
            {
                // Doubled backslashes in the subfolder are collapsed, and a trailing backslash is
                // added only when missing, so the appended part never leaves a double separator at
                // the end.
                appendFolder = appendFolder.Replace(@"\\", @"\");
                if (appendFolder.EndsWith(@"\"))
                    TempFolder += appendFolder;
                else
                    TempFolder = TempFolder + appendFolder + @"\";
            }


            if (ensureExists)
                FolderEnsureExists(TempFolder);

            return TempFolder;
        }






        /// <summary>
        /// Selects which probes FolderPermissionCheck runs: Read only reads creation times, while
        /// the other three members also run the write probes.
        /// </summary>
        public enum PermissionsCheckMode
        {
            All,
            Read,
            Write,
            ReadWrite
        }


        /// <summary>
        /// Result of FolderPermissionCheck. Every exception is mapped to one of the non-OK members.
        /// </summary>
        public enum PermissionsCheckStatus
        {
            OK,
            Locked,
            InsufficientPermissions,
            FolderDoesNotExist
        }



        public static PermissionsCheckStatus FolderPermissionCheck(string folder, string testFileName, PermissionsCheckMode mode)
        {
            // Defaults to also probing write access on the folder itself.
            return FolderPermissionCheck(folder, testFileName, mode, true);
        }


        /// <summary>
        /// Checks access by doing real operations and mapping any exception to a status. Reads of
        /// creation times test read access; writing a creation time back unchanged and creating a
        /// temporary sibling file test write access.
        /// </summary>
        public static PermissionsCheckStatus FolderPermissionCheck(string folder, string testFileName, PermissionsCheckMode mode, bool checkFolderTo)
        {
            TextWriter fs = null;
            string FileToDelete = "";
            bool FileCreated = false;
            DateTime dt;

            try
            {
                // Only the file-name part of testFileName is used, so the probe file always sits
                // directly inside folder.
                if (testFileName.Length > 0)
                    FileToDelete = folder + @"\" + Path.GetFileName(testFileName);



                if (folder.Length == 0) return PermissionsCheckStatus.FolderDoesNotExist;

                if (!Directory.Exists(folder))
                    return PermissionsCheckStatus.FolderDoesNotExist;





                switch (mode)
                {
                    case PermissionsCheckMode.Read:
                        // Reading creation times makes an access failure surface as an exception,
                        // which the catch below turns into a status. The values themselves are
                        // discarded.
                        dt = Directory.GetCreationTime(folder);
                        if (FileToDelete.Length > 0)
                            dt = File.GetCreationTime(FileToDelete);
                        break;


                    case PermissionsCheckMode.All:
                    case PermissionsCheckMode.Write:
                    case PermissionsCheckMode.ReadWrite:
                        dt = Directory.GetCreationTime(folder);

                        // Writes the folder's creation time back to its own value, which tests
                        // write access to the folder without changing it.
                        if (checkFolderTo)
                            Directory.SetCreationTime(folder, dt);


                        if (FileToDelete.Length > 0)
                        {
                            dt = File.GetCreationTime(FileToDelete);
                            // An existing test file gets the same unchanged creation-time write. A
                            // missing one is never created under its own name: a "$"-suffixed
                            // sibling is written instead and removed in the finally block.
                            if (File.Exists(FileToDelete))
                                File.SetCreationTime(FileToDelete, dt);


                            if (!File.Exists(FileToDelete))
                            {
                                // The flag is set before the writer opens, so the finally block
                                // also tries to delete a partly created probe file.
                                FileCreated = true;
                                fs = new StreamWriter(FileToDelete + "$");
                                fs.WriteLine(DateTime.Now);
                                fs.Close();
                            }
                        }
                        break;
                }

                return PermissionsCheckStatus.OK;

            }
            catch (Exception exx)
            {
                // The status is chosen by matching exception message text, so it depends on
                // English system messages. Any unmatched failure is reported as
                // InsufficientPermissions.
                if (exx.Message.ToLower().Contains("used by another process"))
                    return PermissionsCheckStatus.Locked;


                if (exx.Message.ToLower().Contains("is denied"))
                    return PermissionsCheckStatus.InsufficientPermissions;


                if (exx.Message.ToLower().Contains("could not find a part of the path"))
                    return PermissionsCheckStatus.FolderDoesNotExist;


                return PermissionsCheckStatus.InsufficientPermissions;
            }
            finally
            {
                if (fs != null)
                    try { fs.Close(); }
                    catch { }

                // Only a probe file this call created is deleted. Delete failures are ignored so
                // that the status already chosen is returned.
                if(FileCreated)
                    try
                    {
                        if (File.Exists(FileToDelete + "$"))
                            File.Delete(FileToDelete + "$");
                    }
                    catch { }
            }
        }




        /// <summary>
        /// Returns false for empty, missing or inaccessible paths, because any exception from the
        /// FileInfo overload is caught here.
        /// </summary>
        public static bool IsFileLocked(string path)
        {
            if (path == null || path.Length == 0)
                return false;

            try
            {
                if (!File.Exists(path))
                    return false;

                return IsFileLocked(new FileInfo(path));
            }
            catch
            {
                return false;
            }
        }


        public static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // Opening for read/write with no sharing fails with an IOException when another
                // handle holds the file, which is what counts as locked. Other exceptions, such as
                // access denial, propagate from this overload.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                // The stream is closed whether or not the open succeeded, so a successful probe
                // does not itself leave the file locked.
                if (stream != null)
                    stream.Close();
            }

            return false;
        }







        /// <summary>
        /// Removes every character listed by Path.GetInvalidFileNameChars, whose set depends on the
        /// platform. Empty input returns an empty string.
        /// </summary>
        public static string GroomInvalidFileNameChars(string filename)
        {
            if (filename.Length == 0) return "";

            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                string ch1 = Convert.ToString(ch);

                if (filename.Contains(ch1))
                    filename = filename.Replace(ch1, string.Empty);
            }


            return filename;
        }




        /// <summary>
        /// Same removal using Path.GetInvalidPathChars. That set does not contain separators or
        /// ":", so directory structure survives.
        /// </summary>
        public static string GroomInvalidPathChars(string filename)
        {
            if (filename.Length == 0) return "";

            foreach (char ch in Path.GetInvalidPathChars())
            {
                string ch1 = Convert.ToString(ch);

                if (filename.Contains(ch1))
                    filename = filename.Replace(ch1, string.Empty);
            }


            return filename;
        }




        public static string FilenameChangeExtension(string fileName, string changeExtention, string toExtention)
        {
            // Finds the last case-insensitive occurrence of the old extension. For example,
            // "Report.TXT" with ".txt" and ".csv" finds position 6 and gives "Report.csv".
            int extensionPos = fileName.ToLower().LastIndexOf(changeExtention.ToLower());


            // When the old extension is not found, or only at position 0, the last
            // changeExtention.Length characters are dropped whatever they are, and the new
            // extension is appended.
            if (extensionPos > 0)
                return Strings.MidZ(fileName, 0, extensionPos) + toExtention;
            else
                return Strings.MidZ(fileName, 0, fileName.Length - changeExtention.Length) + toExtention;
        }


        public static string FolderGroomWithSlash(string folderPath)
        {
            // Adds a backslash only when missing, so calling this repeatedly never doubles it.
            if (!folderPath.EndsWith(@"\"))
                folderPath = folderPath + @"\";

            return folderPath;
        }


        /// <summary>
        /// Double slashes in paths will be replaced by single slashes, but not in UNC paths (would remove ability to have a computer name in path).
        /// </summary>
        public static string FilePathGroomDoubleSlash(string path)
        {
            if (path == null || path.Length == 0)
                return "";

            // Only paths with a doubled backslash are changed. Collapsing twice handles runs of
            // three or four backslashes, e.g. four become two after the first Replace and one
            // after the second.
            if (path.Contains(@"\\"))
            {
                if (path.StartsWith(@"\\"))
                {
                    // The leading UNC pair is parked as two tab characters while the rest is
                    // collapsed, then restored. For example, "\\srv\\share" becomes "\\srv\share".
                    path = Strings.ReplaceFirst(path, @"\\", "\t\t");
                    path = path.Replace(@"\\", @"\").Replace(@"\\", @"\").Replace("\t\t", @"\\");
                }
                else
                    path = path.Replace(@"\\", @"\").Replace(@"\\", @"\");
            }

            return path;
        }


        /// <summary>
        /// Same rule as the returning overload, but it updates the caller's variable in place.
        /// </summary>
        public static void FolderGroomWithSlash(ref string folderPath)
        {
            if (!folderPath.EndsWith(@"\"))
                folderPath = folderPath + @"\";
        }


        /// <summary>
        /// Searches in folder for files matching the search pattern
        /// </summary>
        /// <param name="folderPath">Folder to search</param>
        /// <param name="searchPattern">"*.dll" etc.</param>
        /// <returns>Collection of File Paths</returns>
        public static ArrayList FolderGetFiles(string folderPath, string searchPattern)
        {
            return FolderGetFiles(folderPath, searchPattern, "", false);
        }



        public static ArrayList FolderGetFiles(string folderPath, bool searchSubFolders)
        {
            // An empty search pattern makes the core overload list every file.
            return FolderGetFiles(folderPath, "", "", searchSubFolders);
        }



        public static ArrayList FolderGetFiles(string folderPath, string searchPattern, string excludeRegexPattern)
        {
            return FolderGetFiles(folderPath, searchPattern, excludeRegexPattern, false);
        }


        /// <summary>
        /// Returns full paths of matching files, or null when the folder is missing or setup fails.
        /// With searchSubFolders, a folder with no matching files contributes its own path with a
        /// trailing backslash instead, so callers can get folder entries mixed with file entries.
        /// </summary>
        public static ArrayList FolderGetFiles(string folderPath, string searchPattern, string excludeRegexPattern, bool searchSubFolders)
        {
            try
            {
                string folderPath2 = folderPath;

                // The trailing backslash is removed so that entries built below for empty folders
                // end in exactly one backslash.
                if (folderPath2.EndsWith(@"\"))
                    folderPath2 = Strings.MidZ(folderPath2, 0, folderPath2.Length - 1);


                if (!Directory.Exists(folderPath2))
                    return null;




                ArrayList alFiles = new ArrayList();
                ArrayList alFolders;
                Regex regEx = null;
                string ExlcudePipeDelimited = "";


                // An exclusion containing a tab is treated as a tab-delimited list of exact file
                // names; otherwise it is a case-insensitive regex tested against the file name
                // only. The regex is built once and reused for every file.
                if (excludeRegexPattern.Length > 0)
                {
                    // Wrapping the list in tabs lets every name, including the first and last, be
                    // matched as "\tname\t".
                    if (excludeRegexPattern.Contains("\t"))
                        ExlcudePipeDelimited = "\t" + excludeRegexPattern + "\t";
                    else
                        regEx = new Regex(excludeRegexPattern, RegexOptions.IgnoreCase);
                }




                if (searchSubFolders)
                {
                    // Subfolders come from the recursive FolderGetSubFolders. A null result is
                    // treated as having no subfolders.
                    alFolders = FolderGetSubFolders(folderPath, searchSubFolders);
                    if (alFolders == null)
                        alFolders = new ArrayList();
                }
                else
                    alFolders = new ArrayList();


                // The root is added last, and the loop runs backwards, so the root's files come
                // first, followed by the subfolders in reverse of their listed order.
                alFolders.Add(folderPath2);


                for (int k = alFolders.Count - 1; k >= 0; k--)
                {
                    // A failure in one folder, such as denied access, skips only that folder's
                    // files and keeps the rest of the results.
                    try
                    {
                        string[] files;

                        if (searchPattern.Length == 0)
                            files = Directory.GetFiles(alFolders[k].ToString());
                        else
                            files = Directory.GetFiles(alFolders[k].ToString(), searchPattern);

                        if (files.Length == 0 & searchSubFolders)
                            alFiles.Add(alFolders[k]?.ToString() + @"\");
                        else
                        {
                            for (int i = 0; i < files.Length; i++)
                            {
                                if (excludeRegexPattern.Length > 0)
                                {
                                    if (ExlcudePipeDelimited.Length > 0)
                                    {
                                        if (!ExlcudePipeDelimited.ToLower().Contains("\t" + Path.GetFileName(files[i]).ToLower() + "\t"))
                                            alFiles.Add(files[i]);
                                    }
                                    else if (!regEx.IsMatch(Path.GetFileName(files[i])))
                                        alFiles.Add(files[i]);
                                }
                                else
                                    alFiles.Add(files[i]);
                            }
                        }
                    }
                    catch { }
                }


                return alFiles;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Collects full paths of files whose names contain the search text, ignoring case. It
        /// looks in mainFolder and in each direct subfolder itself, then recurses into the
        /// subfolders' own subfolders, so the whole tree is covered.
        /// </summary>
        public static ArrayList FileDirectorySearch(string mainFolder, string searchForFileName)
        {
            ArrayList RetVal = new ArrayList();

            try
            {
                // The trailing backslash is needed because subfolder paths below are built by
                // appending the bare subfolder name.
                FolderGroomWithSlash(ref mainFolder);
                DirectoryInfo DInfo = new DirectoryInfo(mainFolder);
                FileInfo[] Files = DInfo.GetFiles("*.*");
                foreach (FileInfo File in Files)
                {
                    if (File.Name.ToLower().Contains(searchForFileName.ToLower()))
                        RetVal.Add(File.FullName);
                }

                DirectoryInfo[] SubDInfo = DInfo.GetDirectories();
                foreach (DirectoryInfo subDir in SubDInfo)
                {
                    string[] SubFiles = Directory.GetFiles(mainFolder + subDir.Name);
                    foreach (string File in SubFiles)
                    {
                        if (Path.GetFileName(File).ToLower().Contains(searchForFileName.ToLower()))
                            RetVal.Add(File);
                    }

                    DirectoryInfo[] SubDInfo2 = subDir.GetDirectories();
                    foreach (DirectoryInfo subDir2 in SubDInfo2)
                    {
                        ArrayList RetVal2 = FileDirectorySearch(subDir2.FullName, searchForFileName);

                        if (RetVal2 != null && RetVal2.Count > 0)
                        {
                            for (int i = 0; i < RetVal2.Count; i++)
                                RetVal.Add(RetVal2[i]);
                        }
                    }
                }

                return RetVal;
            }
            catch
            {
                // On an error, whatever was found before the failure is returned, not an empty
                // list or null.
                return RetVal;
            }
        }



        public static ArrayList FolderGetSubFolders(string mainFolder)
        {
            return FolderGetSubFolders(mainFolder, false, "");
        }



        public static ArrayList FolderGetSubFolders(string mainFolder, bool searchSubFolders)
        {
            return FolderGetSubFolders(mainFolder, searchSubFolders, "");
        }


        /// <summary>
        /// Returns subfolders
        /// </summary>
        public static ArrayList FolderGetSubFolders(string mainFolder, bool searchSubFolders, string mustContainFile)
        {
            // Returns full paths of subfolders, each parent followed by its descendants when
            // searchSubFolders is set. Errors stop the walk and return what was collected so far.
            ArrayList RetVal = new ArrayList();

            try
            {
                FolderGroomWithSlash(ref mainFolder);
                DirectoryInfo DInfo = new DirectoryInfo(mainFolder);


                DirectoryInfo[] SubDInfo = DInfo.GetDirectories();
                foreach (DirectoryInfo subDir in SubDInfo)
                {
                    // With a required file name, a subfolder is kept only when its whole subtree
                    // has exactly one name match; zero or several exclude it. An excluded
                    // subfolder is also not searched deeper.
                    if (mustContainFile.Length <= 0 || FileDirectorySearch(subDir.FullName, mustContainFile).Count == 1)
                    {
                        RetVal.Add(subDir.FullName);

                        if (searchSubFolders)
                        {
                            ArrayList RetVal2 = FolderGetSubFolders(subDir.FullName, searchSubFolders, mustContainFile);

                            for (int i = 0; i < RetVal2.Count; i++)
                                RetVal.Add(RetVal2[i]);
                        }
                    }
                }

                return RetVal;
            }
            catch
            {
                return RetVal;
            }
        }


        /// <summary>
        /// Recursively copies files and subfolders into destDirectory, creating folders as needed
        /// and overwriting existing files. Exceptions propagate to the caller.
        /// </summary>
        public static void FolderCopy(string sourceDirectory, string destDirectory)
        {
            // A trailing separator is added so destination paths can be built by appending entry
            // names.
            if (destDirectory[destDirectory.Length - 1] != Path.DirectorySeparatorChar)
                destDirectory += Path.DirectorySeparatorChar.ToString();

            if (!Directory.Exists(destDirectory))
                Directory.CreateDirectory(destDirectory);


            string[] fileSystemEntries = Directory.GetFileSystemEntries(sourceDirectory);
            foreach (string entry in fileSystemEntries)
            {
                if (Directory.Exists(entry))
                    FolderCopy(entry, destDirectory + Path.GetFileName(entry));
                else
                    File.Copy(entry, destDirectory + Path.GetFileName(entry), true);
            }
        }



        /// <summary>
        /// Decides whether a folder may be deleted or cleaned. It refuses null, blank, bare
        /// separators, drive roots such as "D:\", paths shorter than 5 characters, C:\Windows
        /// outside its temp folder, and anything starting with C:\Program Files, which also covers
        /// "C:\Program Files (x86)".
        /// </summary>
        public static bool FolderIsSafe(string folderPath)
        {
            if (folderPath == null)
                return false;

            string fp = folderPath.Trim();

            if (fp.Length == 0 || fp.Equals(@"\") || fp.Equals(@"\\") || (fp.Length == 3 && fp.EndsWith(@":\")))
                return false;

            // A temp folder on drives C to F is accepted before the length and system-folder rules
            // are applied.
            if (folderPath.StartsWith(@"C:\temp\", StringComparison.OrdinalIgnoreCase))
                return true;

            if (folderPath.StartsWith(@"D:\temp\", StringComparison.OrdinalIgnoreCase))
                return true;

            if (folderPath.StartsWith(@"E:\temp\", StringComparison.OrdinalIgnoreCase))
                return true;

            if (folderPath.StartsWith(@"F:\temp\", StringComparison.OrdinalIgnoreCase))
                return true;

            if (folderPath.Trim().Length < 5)
                return false;



            if (folderPath.ToLower().StartsWith("c:\\windows"))
            {
                if (folderPath.ToLower().StartsWith("c:\\windows\\temp"))
                    return true;
                else
                    return false;
            }



            if (folderPath.ToLower().StartsWith("c:\\program files"))
                return false;



            return true;
        }


        /// <summary>
        /// The safety check is outside the try block, so an unsafe path throws, while a missing
        /// folder or a failed delete returns false.
        /// </summary>
        public static bool FolderDelete(string folderPath, bool recursive = true)
        {
            if (!Files.FolderIsSafe(folderPath))
                throw new Exception(@"Folder access is denied to " + folderPath + ", so can not delete");

            try
            {
                if (!Directory.Exists(folderPath))
                    return false;

                Directory.Delete(folderPath, recursive);
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Total size in bytes of all files in the folder and every subfolder. Exceptions, such as
        /// for a missing folder, reach the caller.
        /// </summary>
        public static long FolderSize(string folderPath)
        {
            return _FolderSize(folderPath);
        }


        private static long _FolderSize(string folderPath)
        {
            string[] files = Directory.GetFiles(folderPath, "*.*");
            long size = 0;

            foreach (string name in files)
            {
                FileInfo info = new FileInfo(name);
                size += info.Length;
            }

            string[] dirs = Directory.GetDirectories(folderPath, "*.*");
            foreach (string dir in dirs)
                size += _FolderSize(dir);

            return size;
        }



        /// <summary>
        /// Sets the UTC last-write time on every file and subfolder in the tree, though not on
        /// folderPath itself. Errors are not caught.
        /// </summary>
        public static void FolderLastestLastModifiedUtcFileSet(string folderPath, DateTime dtUtc)
        {
            _FolderLastestLastModifiedUtcFileSet(folderPath, dtUtc);
        }


        private static void _FolderLastestLastModifiedUtcFileSet(string folderPath, DateTime dtUtc)
        {
            string[] files = Directory.GetFiles(folderPath, "*.*");

            foreach (string name in files)
                File.SetLastWriteTimeUtc(name, dtUtc);


            string[] dirs = Directory.GetDirectories(folderPath, "*.*");

            foreach (string dir in dirs)
            {
                Directory.SetLastWriteTimeUtc(dir, dtUtc);
                // Each subfolder's own time is set before its contents are recursed into.
                _FolderLastestLastModifiedUtcFileSet(dir, dtUtc);
            }
        }




        /// <summary>
        /// Returns the newest UTC last-write time found among all files and subfolders in the tree.
        /// The fixed early starting value is returned unchanged when nothing newer is found, for
        /// example for an empty folder.
        /// </summary>
        public static DateTime FolderLastestLastModifiedUtcFile(string folderPath)
        {
            DateTime dt = new DateTime(1901, 1, 1);

            _FolderLastestLastModifiedUtcFile(folderPath, ref dt);

            return dt;
        }


        private static void _FolderLastestLastModifiedUtcFile(string folderPath, ref DateTime latest)
        {
            string[] files = Directory.GetFiles(folderPath, "*.*");

            foreach (string name in files)
            {
                FileInfo info = new FileInfo(name);

                if (latest.CompareTo(info.LastWriteTimeUtc) < 0)
                    latest = info.LastWriteTimeUtc;
            }


            string[] dirs = Directory.GetDirectories(folderPath, "*.*");

            foreach (string dir in dirs)
            {
                // Subfolder times are read through FileInfo and compared the same way as file
                // times, before recursing into them.
                FileInfo info = new FileInfo(dir);

                if (latest.CompareTo(info.LastWriteTimeUtc) < 0)
                    latest = info.LastWriteTimeUtc;

                _FolderLastestLastModifiedUtcFile(dir, ref latest);
            }
        }





        /// <summary>
        /// Any exception from the existence test, e.g. from an invalid path, is reported as the
        /// folder not existing.
        /// </summary>
        public static bool FolderExists(string folderPath)
        {
            bool retVal;

            try
            {
                if (Directory.Exists(folderPath))
                    retVal = true;
                else
                    retVal = false;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        public static bool FolderEnsureExists(string folderPath)
        {
            return FolderEnsureExists(folderPath, false);
        }




        /// <summary>
        /// Creates the folder and any missing parents, and returns true on success. With
        /// CleanContents, the folder is deleted and recreated empty; that delete goes through
        /// FolderDelete's safety check.
        /// </summary>
        public static bool FolderEnsureExists(string folderPath, bool CleanContents)
        {
            try
            {
                if (FolderExists(folderPath))
                {
                    if (CleanContents)
                    {
                        FolderDelete(folderPath, true);
                        Directory.CreateDirectory(folderPath);
                    }

                    return true;
                }


                string folder = "";
                string folders = folderPath;
                int ix = -1;
                // The root prefix ends at whichever comes first, the first colon or the first
                // doubled backslash. The rest of the path is then created one backslash-separated
                // segment at a time.
                int mainColonPos = folderPath.IndexOf(":");
                int uncDoubleSlash = folderPath.IndexOf(@"\\");


                if (mainColonPos >= 0)
                    ix = mainColonPos;

                if (uncDoubleSlash >= 0 && mainColonPos < 0)
                    ix = uncDoubleSlash;

                if (mainColonPos >= 0 && uncDoubleSlash >= 0 && mainColonPos < uncDoubleSlash)
                    ix = mainColonPos;

                if (mainColonPos >= 0 && uncDoubleSlash >= 0 && uncDoubleSlash < mainColonPos)
                    ix = uncDoubleSlash;


                if (ix >= 0)
                {
                    folder = Strings.MidZ(folderPath, 0, ix + 1);
                    folders = Strings.MidZ(folderPath, ix + 1, 1000);
                }


                foreach (string fn in folders.Split('\\'))
                {
                    // Empty segments from doubled or trailing backslashes are skipped, so they do
                    // not add extra separators.
                    if (fn.Length > 0)
                    {
                        // A rooted Unix path (Mono) starts with its own "/" and takes no leading separator.
                        folder = (folder.Length == 0 && fn.StartsWith("/")) ? fn : folder + @"\" + fn;

                        if (!FolderExists(folder))
                            Directory.CreateDirectory(folder);
                    }
                }


                if (CleanContents)
                {
                    FolderDelete(folder, true);
                    Directory.CreateDirectory(folder);
                }


                return true;

            }
            catch
            {
                // A failure on an unsafe path is raised as an access-denied exception, while other
                // failures just return false.
                if (!FolderIsSafe(folderPath))
                    throw new Exception(@"Folder access is denied " + folderPath);

                return false;
            }
        }






        /// <summary>
        /// Every member has an explicit numeric value, so reordering the members does not change
        /// any number.
        /// </summary>
        public enum FileDetailInfo
        {
            Name = 0,
            Year = 15,
            Size = 1,
            Track_Number = 19,
            Type = 2,
            Genre = 20,
            Date_Modified = 3,
            Duration = 27,
            Date_Created = 4,
            Bit_Rate = 28,
            Date_Accessed = 5,
            Protected = 23,
            Attributes = 6,
            Camera_Model = 24,
            Status = 7,
            Date_Picture_Taken = 25,
            Owner = 8,
            Dimensions = 26,
            Author = 9,
            Not_used = 27,
            Title = 10,
            Not_used_file = 28,
            Subject = 11,
            Category = 12,
            Company = 30,
            Pages = 13,
            Description = 31,
            Comments = 14,
            File_Version = 32,
            Copyright = 15,
            Product_Name_Chapter = 33,
            Artist = 16,
            Product_Version = 34,
            Album_Title = 17,
            Retrieves_the_info_tip_inf = -1,
        }



        /// <summary>
        /// Goes from the system folder to its parent by cutting at the last backslash, then appends
        /// the GAC_MSIL path. For example, "c:\windows\system32" gives
        /// "c:\windows\assembly\GAC_MSIL\", with only the system-folder part lower-cased. Returns
        /// an empty string when the system path has no backslash.
        /// </summary>
        public static string GetWindowsGacFolder()
        {
            string DllFoldr = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System).ToLower();

            for (int i = DllFoldr.Length - 1; i >= 0; i--)
            {
                if (DllFoldr.Substring(i, 1).Equals(@"\"))
                    return DllFoldr.Substring(0, i) + @"\assembly\GAC_MSIL\";
            }

            return "";
        }


    }



}
