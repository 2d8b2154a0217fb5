/*
 * Works out when a timed item may run next and buffers file-system change events. ItemTiming sets
 * nextExecuteWindow from its category, interval or daily start time and the reason for
 * rescheduling. FileSystemWatcherMain extends FileSystemWatcher with a queue of
 * FileSystemWatcherItem events. Add collapses repeat events for a path and flags locked files;
 * UnprocessItemsPresent reports whether anything is ready; UnprocessItemsListGet drains ready
 * events into one compressed Base64 value. Entries are first marked deadWood and later removed by
 * CleanUpDeadWood under a lock on the items list.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace galrarix.Server.TaskPolling
{
    public class ItemMessageQueue
    {
        public bool modeReceive = false;
        public string path = "";

        public string nameId = "";
        public string nameData = "";
        public string nameLabel = "";

        public string containsLabel = "";
        public string containsBody = "";

    }
    public class ItemTiming
    {
        /// <summary>
        /// Daily runs at startTime's clock time; Interval repeats every intervalSecond seconds.
        /// </summary>
        public enum Category { Interval, Daily }

        public Category category;
        public int intervalSecond;
        public string attributes = "";

        public bool everyday = true;

        public bool timeRangeActive = false;

        public DateTime startTime;
        public DateTime finishTime;
        
        public int delayStartUpSec=0;

        public DateTime nextExecuteWindow;
        /// <summary>
        /// Defaults to a date far in the past until a run is recorded.
        /// </summary>
        public DateTime lastExecuted = new DateTime(1901, 1, 1);

        public bool runOnceOnly = false;

        /// <summary>
        /// startUp is for the first schedule after start, wasBusySoTryAgain for a retry and
        /// wasUpdateOfExistingItem for a settings change. With none set, a daily item moves to
        /// tomorrow and an interval item to now plus intervalSecond. runOnceOnly is checked first
        /// and overrides the category.
        /// </summary>
        public void SetNextExecutWindow(bool startUp, bool wasBusySoTryAgain, bool wasUpdateOfExistingItem)
        {
           
            // Make sure just run once - even if it has been changed to a daily interval...
            if (this.runOnceOnly == true)
            {
                // Setting the window 100 months ahead keeps a run-once item from coming due again,
                // whatever its category.
                this.nextExecuteWindow = DateTime.Now.AddMonths(100);
                return;
            }


            if (this.category == Category.Daily)
            {
               
                // Computer_Daily...
                if(startUp == true)
                {
                    // On every system startup, schedule for today's start time...
                    string tmp = DateTime.Now.ToString("yyyy-MM-dd") + " " + startTime.ToString("HH:mm:ss");
                    // Joins today's date with startTime's clock part and parses it. For example,
                    // startTime 08:30 at a 10:00 startup gives today 08:30, which is not after
                    // now, so it becomes tomorrow 08:30. A time exactly equal to now also rolls
                    // over.
                    this.nextExecuteWindow = galrarix.Library.Data.ValDateTime(tmp);
                    if (this.nextExecuteWindow.CompareTo(DateTime.Now) <= 0)
                    {
                        // Its in the past, change it to TOMORROW...
                        tmp = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " " + startTime.ToString("HH:mm:ss");
                        this.nextExecuteWindow = galrarix.Library.Data.ValDateTime(tmp);
                    }

                }
                else
                {
                    if (wasBusySoTryAgain == true)
                    {
                        // A busy daily item retries after 90 seconds instead of waiting a day.
                        this.nextExecuteWindow = DateTime.Now.AddSeconds(90);
                    }
                    else
                    {
                        // Not startup, regular computer or was update of existing dv timer... set the time today and if it is in the past set it to tomorrow
                        if (wasUpdateOfExistingItem == true)
                        {
                            // After an edit, the new start time is used today if it is still
                            // ahead, otherwise tomorrow.
                            string tmp = DateTime.Now.ToString("yyyy-MM-dd") + " " + startTime.ToString("HH:mm:ss");
                            this.nextExecuteWindow = galrarix.Library.Data.ValDateTime(tmp);
                            if (this.nextExecuteWindow.CompareTo(DateTime.Now) <= 0)
                            {
                                // Its in the past, change it to TOMORROW...
                                tmp = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " " + startTime.ToString("HH:mm:ss");
                                this.nextExecuteWindow = galrarix.Library.Data.ValDateTime(tmp);
                            }
                            else
                            {
                                //  Its in the future, use the correct date...
                                this.nextExecuteWindow = galrarix.Library.Data.ValDateTime(tmp);

                            }
                        }
                        else
                        {
                            // After a normal daily run the window always moves to tomorrow at
                            // startTime, even if today's time is still ahead.
                            string tmp = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " " + startTime.ToString("HH:mm:ss");
                            this.nextExecuteWindow = galrarix.Library.Data.ValDateTime(tmp);
                        }

                      
                    }
                }
            }
            else
            {
                // Is this for interval...
                if (this.intervalSecond < 1)
                {
                    // Zero or negative intervals fall back to 60 seconds, and the field itself is
                    // changed.
                    this.intervalSecond = 60;
                }

                // ON STARTUP, and if required delay for the startup delay...
                if(startUp == true)
                {
                    if (delayStartUpSec > 0)
                    {
                        this.nextExecuteWindow = DateTime.Now.AddSeconds(delayStartUpSec); 
                    }
                    else
                    {
                        // Ten seconds back puts the window already in the past at startup.
                        this.nextExecuteWindow = DateTime.Now.AddSeconds(-10);
                    }
                }
                else
                {
                    // Not startup, regular computer or was update of existing dv timer...
                    if (wasBusySoTryAgain == true)
                    {
                        // A busy interval item retries after 10 seconds rather than a full
                        // interval.
                        this.nextExecuteWindow = DateTime.Now.AddSeconds(10);
                    }
                    else
                    {
                        this.nextExecuteWindow = DateTime.Now.AddSeconds(intervalSecond);
                    }

                }



                
            }

        }


    }
    /// <summary>
    /// Keeps each change event it receives as a FileSystemWatcherItem; the methods that change
    /// items hold lock (this.items) while doing so.
    /// </summary>
    public class FileSystemWatcherMain : FileSystemWatcher
    {
        public galrarix.Server.TaskPolling.Item parent;
        public string[] excludeList;

        public string uniqueCode="";
        public string excludeFilter="";
        public bool foldersExclude=true;

        // Required for the constructor...
        public FileSystemWatcherMain() { }
        public List<FileSystemWatcherItem> items = new List<FileSystemWatcherItem>();

        /// <summary>
        /// excludeFilter is a '|'-separated list whose entries lose every '*' and surrounding
        /// spaces; "*.tmp | ~*" becomes ".tmp" and "~". With an empty filter excludeList stays
        /// null.
        /// </summary>
        public FileSystemWatcherMain(galrarix.Server.TaskPolling.Item parent, string uniqueCode, string excludeFilter, bool foldersExclude)
        {
            this.parent = parent;
            this.uniqueCode = uniqueCode;
         
            this.foldersExclude = foldersExclude;
            this.excludeFilter = excludeFilter;
            
            if (this.excludeFilter.Length > 0)
            {
                this.excludeList = excludeFilter.Split('|');
                for (int i = 0; i < this.excludeList.Length; i++)
                {
                    this.excludeList[i] = this.excludeList[i].Replace("*", "").Trim();
                }

            }

        }

        /// <summary>
        /// True when some entry is neither deadWood nor locked. With checkForLockRelease, locked
        /// entries are rechecked first, so a file freed since Add counts as ready. An empty list or
        /// any exception gives false.
        /// </summary>
        public bool UnprocessItemsPresent(bool checkForLockRelease)
        {

            try
            {
                if (this.items.Count == 0) { return false; }


                // is our optional check for lock release...
                if (checkForLockRelease == true)
                {
                    this.CheckIfLockHasBeenReleased();
                }

                // Scan for unmarked OR non-locked items...
                for (int i = this.items.Count - 1; i >= 0; i--)
                {
                    if (this.items[i].deadWood == false)
                    {
                        if (this.items[i].isLocked == false) { return true; }
                    }
                }

            }
            catch { }

            return false;

        }

        /// <summary>
        /// Marks every ready entry deadWood and writes one tab-separated line for each: change
        /// type, UTC time with milliseconds, path, old path and folder flag. The text is UTF-8
        /// encoded, compressed, Base64-encoded, prefixed "FileWatchList=_Base64Zip:" and wrapped by
        /// QuoteProtect with a double quote. Locked entries stay queued for a later call; with
        /// nothing ready the result is empty.
        /// </summary>
        public string UnprocessItemsListGet()
        {
            string result = "";

            try
            {
                // build csv data of all unprocessed events...
                System.Text.StringBuilder sb = new System.Text.StringBuilder(4000);

                lock (this.items)
                {
                    if (this.items.Count == 0) { return ""; }

                    // scan and mark...
                    for (int i = this.items.Count - 1; i >= 0; i--)
                    {
                        if (this.items[i].deadWood == false)
                        {
                            if (this.items[i].isLocked == false)
                            {
                                this.items[i].deadWood = true;
                                // The scan runs from the end, so lines come out in reverse of list
                                // order.
                                sb.Append(this.items[i].changeType + "\t" + items[i].dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + this.items[i].path + "\t" + this.items[i].pathOld + "\t"+ this.items[i].isFolder.ToString() + "\n");
                            }
                        }

                    }

                }

                // set the result...
                if (sb.Length > 0)
                {
                    byte[] bc = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(sb.ToString()));
                    result = galrarix.Library.Data.QuoteProtect("FileWatchList=_Base64Zip:" + System.Convert.ToBase64String(bc), "\"");
                }


            }
            catch { }

            // clean up by physically removing all dead wood...
            this.CleanUpDeadWood();

            // return the result...
            return result;
        }

        /// <summary>
        /// Removes all deadWood entries, walking backwards so RemoveAt does not skip the entry
        /// after a removed one.
        /// </summary>
        public void CleanUpDeadWood()
        {
            try
            {
                lock (this.items)
                {
                    for (int i = this.items.Count - 1; i >= 0; i--)
                    {
                        if (this.items[i].deadWood == true)
                        {
                            this.items.RemoveAt(i);
                        }
                    }
                }

            }
            catch { }

        }

        /// <summary>
        /// Only entries still locked and not yet deadWood are rechecked with IsFileLocked, and each
        /// flag clears once its file is free.
        /// </summary>
        public void CheckIfLockHasBeenReleased()
        {
            // Move through looking for locked, not deadwood...

            try
            {

                lock (this.items)
                {
                    for (int i = this.items.Count - 1; i >= 0; i--)
                    {

                        if (this.items[i].isLocked == true && this.items[i].deadWood == false)
                        {
                            this.items[i].isLocked = galrarix.Library.Files.IsFileLocked(this.items[i].path);
                        }

                    }

                }

            }
            catch { }

        }
        /// <summary>
        /// Before queueing, older live entries whose path equals the new path, or equals the new
        /// pathOld after a rename, are marked deadWood, so only the newest event per file stays.
        /// For example, Changed a.txt then Renamed a.txt to b.txt leaves just the rename.
        /// removeCount also counts entries already marked, so cleanup removes those too.
        /// </summary>
        public void Add(FileSystemWatcherItem item)
        {
            try
            {

                int removeCount = 0;
                // If we are currently processing a single item, mark it as dead wood...
                try
                {
                    lock (this.items)
                    {
                        for (int i = 0; i < this.items.Count; i++)
                        {
                            if (this.items[i].deadWood == true) { removeCount = removeCount + 1; continue; }

                            // Mark a parent OldPath, or existing path for deadwood...
                            if (item.pathOld.Length > 0)
                            {
                                if (item.pathOld.Equals(this.items[i].path, StringComparison.OrdinalIgnoreCase) == true) { this.items[i].deadWood = true; removeCount = removeCount + 1; continue; }
                            }

                            if (this.items[i].path.Equals(item.path, StringComparison.OrdinalIgnoreCase) == true) { this.items[i].deadWood = true; removeCount = removeCount + 1; continue; }

                        }


                    }
                }
                catch { }

                // Check for LOCK, if locked mark it so it's not processed immediately...
                if (item.isFolder == false && item.changeType != System.IO.WatcherChangeTypes.Deleted)
                {
                    // Folders and Deleted events are never flagged locked; only other file events
                    // get the lock check.
                    if (galrarix.Library.Files.IsFileLocked(item.path) == true) { item.isLocked = true; }

                }

                // Add in a threadsafe manner...
                lock (this.items)
                {
                    this.items.Add(item);
                }

                // If we marked dead wood, physically remove the items in question...
                if (removeCount > 0)
                {
                    // Cleanup runs after the new item is added, outside the earlier lock.
                    this.CleanUpDeadWood();
                }
            }
            catch { }

        }

    }

    public class FileSystemWatcherItem
    {
        public string path;
        public string pathOld;
        /// <summary>
        /// Stored in UTC; the full constructor stamps it again on creation.
        /// </summary>
        public DateTime dateTime=DateTime.UtcNow;
        public System.IO.WatcherChangeTypes changeType;
        public bool isFolder;

        public bool deadWood = false;   // when true, the event was either processed or superseded by a newer event for the same path and is to be removed...
        /// <summary>
        /// Set when the file was locked at Add time; such entries are held back until
        /// CheckIfLockHasBeenReleased clears the flag.
        /// </summary>
        public bool isLocked = false;

        public FileSystemWatcherItem() { }
        public FileSystemWatcherItem(string path, string pathOld, System.IO.WatcherChangeTypes changeType, bool isFolder)
        {
            this.path=path;
            this.pathOld = pathOld;
            this.dateTime = DateTime.UtcNow;
            this.changeType = changeType;
            this.isFolder = isFolder;
        }




    }

}
