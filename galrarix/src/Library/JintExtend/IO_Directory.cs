/*
 * Exposes System.IO.Directory to scripts through instance methods that run the given path through
 * AccessCheck and then pass the same arguments to the matching static Directory call, returning
 * its result unchanged. The only state is the Sys_Context given to the constructor, and every
 * check goes through its PathAccessCheck with both flags set to true. Because the check comes
 * first, a refused path throws before any folder is read or changed. GetCurrentDirectory and
 * GetLogicalDrives take no path and skip the check, while GetParent and Move check a second path
 * as well.
 */
using galrarix.Library;
using System;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Script-facing wrapper over System.IO.Directory; every path argument is checked against the
    /// caller's access rights first.
    /// </summary>
    public class IO_Directory
    {
        /// <summary>
        /// Set once in the constructor and read by every AccessCheck call; with a null context each
        /// checked method throws a NullReferenceException before the file system is touched.
        /// </summary>
        Sys_Context context;

        public IO_Directory(Sys_Context context)
        {
            this.context = context;
        }

        // access to folder
        public void AccessCheck(string path)
        {
            // This method returns nothing and callers go straight on to the Directory call, so a
            // refusal must surface as an exception from PathAccessCheck.
            context.PathAccessCheck(path, true, true);
        }

        public System.IO.DirectoryInfo CreateDirectory(string path)
        {
            // CreateDirectory also creates every missing parent folder along the path, but only
            // the full path given here is checked, not each parent it creates; an existing folder
            // is simply returned.
            AccessCheck(path);
            return System.IO.Directory.CreateDirectory(path);
        }

        public System.IO.DirectoryInfo CreateDirectory(string path, System.Security.AccessControl.DirectorySecurity directorySecurity)
        {
            // Only the path is checked; the DirectorySecurity object goes to the library exactly
            // as the script supplied it.
            AccessCheck(path);
            return System.IO.Directory.CreateDirectory(path, directorySecurity);
        }

        public void Delete(string path)
        {
            // A null or empty path returns quietly instead of throwing, unlike the recursive
            // overload below.
            if (path == null || path.Length == 0)
            {
                return;
            }
            // Only a non-empty path reaches this point, so this overload never passes an empty
            // string to PathAccessCheck.
            AccessCheck(path);
            // Without the recursive flag this throws if the folder still holds files or
            // subfolders.
            System.IO.Directory.Delete(path);
        }

        public void Delete(string path, bool recursive)
        {
            // Unlike the one-argument overload, a null or empty path goes straight to AccessCheck
            // and then Directory.Delete, so it fails in one of them instead of returning quietly;
            // with recursive true the folder and everything beneath it are removed after only the
            // top path is checked.
            AccessCheck(path);
            System.IO.Directory.Delete(path, recursive);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateDirectories(string path)
        {
            // Only the start folder is checked; with SearchOption.AllDirectories the results
            // include every subfolder below it.
            AccessCheck(path);
            // The returned sequence is lazy, so the folder is read only when the script iterates
            // it, after the check has already passed; folders created between the two moments are
            // still listed.
            return System.IO.Directory.EnumerateDirectories(path);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateDirectories(string path, string searchPattern)
        {
            // Only path is checked; searchPattern goes to the library untouched and filters names
            // inside the checked folder.
            AccessCheck(path);
            return System.IO.Directory.EnumerateDirectories(path, searchPattern);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateDirectories(string path, string searchPattern, System.IO.SearchOption searchOption)
        {
            AccessCheck(path);
            // SearchOption.TopDirectoryOnly limits the results to folders directly inside path,
            // while AllDirectories adds every nested level.
            return System.IO.Directory.EnumerateDirectories(path, searchPattern, searchOption);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateFiles(string path)
        {
            AccessCheck(path);
            // Each result is path joined with a file name, so a relative path yields relative
            // results.
            return System.IO.Directory.EnumerateFiles(path);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateFiles(string path, string searchPattern)
        {
            AccessCheck(path);
            return System.IO.Directory.EnumerateFiles(path, searchPattern);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateFiles(string path, string searchPattern, System.IO.SearchOption searchOption)
        {
            AccessCheck(path);
            return System.IO.Directory.EnumerateFiles(path, searchPattern, searchOption);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateFileSystemEntries(string path)
        {
            AccessCheck(path);
            // Files and folders come back mixed in a single sequence, with no marker telling which
            // is which.
            return System.IO.Directory.EnumerateFileSystemEntries(path);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern)
        {
            AccessCheck(path);
            return System.IO.Directory.EnumerateFileSystemEntries(path, searchPattern);
        }

        public System.Collections.Generic.IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, System.IO.SearchOption searchOption)
        {
            AccessCheck(path);
            // The check happens once, when this method is called, not while the script walks the
            // sequence.
            return System.IO.Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);
        }

        public bool Exists(string path)
        {
            // The check runs even for this read-only query, so a refused path throws instead of
            // returning false.
            AccessCheck(path);
            return System.IO.Directory.Exists(path);
        }

        public System.Security.AccessControl.DirectorySecurity GetAccessControl(string path)
        {
            AccessCheck(path);
            // Reading a folder's security descriptor goes through the same check as changing it
            // with SetAccessControl.
            return System.IO.Directory.GetAccessControl(path);
        }

        public System.Security.AccessControl.DirectorySecurity GetAccessControl(string path, System.Security.AccessControl.AccessControlSections includeSections)
        {
            AccessCheck(path);
            return System.IO.Directory.GetAccessControl(path, includeSections);
        }

        public DateTime GetCreationTime(string path)
        {
            AccessCheck(path);
            // Returns local time; the Utc overload returns the same instant in UTC.
            return System.IO.Directory.GetCreationTime(path);
        }

        public DateTime GetCreationTimeUtc(string path)
        {
            AccessCheck(path);
            return System.IO.Directory.GetCreationTimeUtc(path);
        }

        /// <summary>
        /// Takes no path, so no access check runs; the result is the process-wide current
        /// directory.
        /// </summary>
        public string GetCurrentDirectory()
        {
            return System.IO.Directory.GetCurrentDirectory();
        }

        public string[] GetDirectories(string path)
        {
            AccessCheck(path);
            // Unlike EnumerateDirectories, the whole listing is read into an array before it
            // returns.
            return System.IO.Directory.GetDirectories(path);
        }

        public string[] GetDirectories(string path, string searchPattern)
        {
            AccessCheck(path);
            return System.IO.Directory.GetDirectories(path, searchPattern);
        }

        public string[] GetDirectories(string path, string searchPattern, System.IO.SearchOption searchOption)
        {
            AccessCheck(path);
            // With AllDirectories the full tree under path is built in memory at once, which can
            // be large for deep folders.
            return System.IO.Directory.GetDirectories(path, searchPattern, searchOption);
        }

        public string GetDirectoryRoot(string path)
        {
            AccessCheck(path);
            // For a path such as C:\data\logs the result is C:\, which lies outside the checked
            // path and is returned as text without its own check, unlike GetParent.
            return System.IO.Directory.GetDirectoryRoot(path);
        }

        public string[] GetFiles(string path)
        {
            AccessCheck(path);
            // Same listing as EnumerateFiles with no pattern, but fully materialized as an array.
            return System.IO.Directory.GetFiles(path);
        }

        public string[] GetFiles(string path, string searchPattern)
        {
            AccessCheck(path);
            return System.IO.Directory.GetFiles(path, searchPattern);
        }

        public string[] GetFiles(string path, string searchPattern, System.IO.SearchOption searchOption)
        {
            AccessCheck(path);
            return System.IO.Directory.GetFiles(path, searchPattern, searchOption);
        }

        public string[] GetFileSystemEntries(string path)
        {
            AccessCheck(path);
            return System.IO.Directory.GetFileSystemEntries(path);
        }

        public string[] GetFileSystemEntries(string path, string searchPattern)
        {
            AccessCheck(path);
            return System.IO.Directory.GetFileSystemEntries(path, searchPattern);
        }

        public string[] GetFileSystemEntries(string path, string searchPattern, System.IO.SearchOption searchOption)
        {
            AccessCheck(path);
            return System.IO.Directory.GetFileSystemEntries(path, searchPattern, searchOption);
        }

        public DateTime GetLastAccessTime(string path)
        {
            AccessCheck(path);
            // The value depends on the file system keeping access times; the wrapper adds nothing
            // to it.
            return System.IO.Directory.GetLastAccessTime(path);
        }

        public DateTime GetLastAccessTimeUtc(string path)
        {
            AccessCheck(path);
            return System.IO.Directory.GetLastAccessTimeUtc(path);
        }

        public DateTime GetLastWriteTime(string path)
        {
            AccessCheck(path);
            return System.IO.Directory.GetLastWriteTime(path);
        }

        public DateTime GetLastWriteTimeUtc(string path)
        {
            AccessCheck(path);
            return System.IO.Directory.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// No access check runs here, and the drive list is returned for the whole machine.
        /// </summary>
        public string[] GetLogicalDrives()
        {
            return System.IO.Directory.GetLogicalDrives();
        }

        /// <summary>
        /// The parent returned can lie outside the checked path, so it is checked as well.
        /// </summary>
        public System.IO.DirectoryInfo GetParent(string path)
        {
            AccessCheck(path);
            System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(path);
            // A root path such as C:\ has no parent, so null comes back without a second check and
            // the script must allow for it.
            if (parent != null)
            {
                // FullName is absolute, so a relative input like "logs" has its parent checked in
                // resolved form under the current directory.
                AccessCheck(parent.FullName);
            }
            return parent;
        }

        public void Move(string sourceDirName, string destDirName)
        {
            AccessCheck(sourceDirName);
            // Both the old and new location are checked before the folder moves.
            AccessCheck(destDirName);
            // Both checks must pass before anything moves, so a refused destination leaves the
            // source in place; Directory.Move itself throws if destDirName already exists.
            System.IO.Directory.Move(sourceDirName, destDirName);
        }

        public void SetAccessControl(string path, System.Security.AccessControl.DirectorySecurity directorySecurity)
        {
            AccessCheck(path);
            // The new rules come straight from the script and are applied to the folder after only
            // the path check.
            System.IO.Directory.SetAccessControl(path, directorySecurity);
        }

        public void SetCreationTime(string path, System.DateTime creationTime)
        {
            AccessCheck(path);
            // The DateTime is passed on as is; unlike the file wrapper, no script value is
            // converted here.
            System.IO.Directory.SetCreationTime(path, creationTime);
        }

        public void SetCreationTimeUtc(string path, System.DateTime creationTimeUtc)
        {
            AccessCheck(path);
            System.IO.Directory.SetCreationTimeUtc(path, creationTimeUtc);
        }

        /// <summary>
        /// Changes the current directory for the whole process, so relative paths used by every
        /// other script or thread resolve against it afterwards.
        /// </summary>
        public void SetCurrentDirectory(string path)
        {
            AccessCheck(path);
            // The folder must exist, or the library throws after the check has already passed.
            System.IO.Directory.SetCurrentDirectory(path);
        }

        public void SetLastAccessTime(string path, System.DateTime lastAccessTime)
        {
            AccessCheck(path);
            // Access, write and creation setters all follow the same check-then-set order with no
            // extra handling.
            System.IO.Directory.SetLastAccessTime(path, lastAccessTime);
        }

        public void SetLastAccessTimeUtc(string path, System.DateTime lastAccessTimeUtc)
        {
            AccessCheck(path);
            System.IO.Directory.SetLastAccessTimeUtc(path, lastAccessTimeUtc);
        }

        public void SetLastWriteTime(string path, System.DateTime lastWriteTime)
        {
            AccessCheck(path);
            System.IO.Directory.SetLastWriteTime(path, lastWriteTime);
        }

        public void SetLastWriteTimeUtc(string path, System.DateTime lastWriteTimeUtc)
        {
            AccessCheck(path);
            System.IO.Directory.SetLastWriteTimeUtc(path, lastWriteTimeUtc);
        }
    }
}
