/*
 * Streams query results to disk one page at a time and keeps a reusable pool of page buffers. List
 * holds Items under a lock, and Create either recycles a closed Item (reset ID, page number and
 * flags) or adds a new one with its own GUID-named folder under the working directory.
 * Transfer.Execute pulls rows from a query process in blocks of rowSize and writes each block as a
 * numbered .dat file in the item's folder. It then advances pageNo under a lock on the item, so a
 * reader polling pageNo and eof sees each page only after its file exists. Cleanup runs on the
 * first Add and again whenever the hourly check time has passed, dropping stale handles and
 * deleting old folders no listed item owns.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace galrarix.Query.Block
{
    /// <summary>
    /// pageNo is the last page written: it starts at 1 and Transfer writes page pageNo+1 before
    /// incrementing, so after construction the first block goes to "2.dat" and pageNo becomes 2.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Schema.Query", TypeName = "BlockItem")]
    public class Item
    {
        public List parent;
        public Guid ID;
        public int pageNo;
        public int rowSize;
        public bool eof, abort, closed;
        public Guid closedID;
        public int closedPageNo;

        /// <summary>
        /// CleanUpDeadHandles removes an unclosed item once lastAccessed is more than two hours
        /// old; Create resets both times when it recycles an item.
        /// </summary>
        public DateTime created = DateTime.Now;
        public DateTime lastAccessed = DateTime.Now;
        public string directory = "";
        /// <summary>
        /// Unlike ID, directoryID is never replaced on recycling, so a recycled item keeps its
        /// folder, and CleanUp matches folder names against this value to decide which folders are
        /// still owned.
        /// </summary>
        public Guid directoryID = Guid.NewGuid();
        public string errMessage = "";

        public Item()
        {
        }

        /// <summary>
        /// parent must be non-null because the folder path comes from its WorkingDirectory; the
        /// folder itself is not created here, since Transfer.Execute creates it when touching it
        /// fails.
        /// </summary>
        public Item(List parent, Guid ID, int rowSize)
        {
            this.ID = ID;
            this.rowSize = rowSize;
            this.pageNo = 1;
            this.parent = parent;
            this.directory = this.parent.WorkingDirectory() + directoryID.ToString() + "\\";
        }

        /// <summary>
        /// The file name is the page number, e.g. page 3 goes to directory + "3.dat", overwriting
        /// any earlier file of that number.
        /// </summary>
        public void SerializeWrite(galrarix.Query.Data.RowList rowList, int pageNo)
        {
            galrarix.Library.Serialize.BinaryFileWrite(this.directory + pageNo.ToString() + ".dat", new Query.Library.SerializeFastDataRowList(rowList), true);
        }

        /// <summary>
        /// Reverses SerializeWrite by casting the read object back to the wrapper and returning its
        /// row list.
        /// </summary>
        public galrarix.Query.Data.RowList SerializeRead(int pageNo)
        {
            Library.SerializeFastDataRowList fastDataRow;
            fastDataRow = (galrarix.Query.Library.SerializeFastDataRowList)galrarix.Library.Serialize.BinaryFileRead(this.directory + pageNo.ToString() + ".dat", true);
            return fastDataRow.rowList;
        }

        /// <summary>
        /// Returns the stored file bytes without deserializing them, compressed only when asked.
        /// </summary>
        public byte[] SerializeReadAsByteArray(int pageNo, bool compress)
        {
            byte[] xb;
            xb = galrarix.Library.Serialize.BinaryFileReadAsByteArray(this.directory + pageNo.ToString() + ".dat");
            if (compress)
            {
                return galrarix.Library.Zip.CompressMemory(xb);
            }
            else
            {
                return xb;
            }
        }

        /// <summary>
        /// Only flags the item for reuse by Create; the folder and its page files stay on disk.
        /// </summary>
        public void Close()
        {
            this.closed = true;
        }

        /// <summary>
        /// Any exception from the recursive delete is swallowed, so a missing or locked folder is
        /// ignored.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                galrarix.Library.Files.FolderDelete(this.directory, true);
            }
            catch
            {
            }
        }

    }

    [Serializable]
    [XmlType(Namespace = "Schema.Query", TypeName = "BlockList")]
    public class List
    {
        internal galrarix.Core _core;

        [XmlIgnore()]
        public Item this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlElement("BlockItem")]
        public List<Item> items = new List<Item>();

        /// <summary>
        /// Guards items in Create, Add, Remove, FindID and FindDirectoryID.
        /// </summary>
        private object lockThis = new object();
        /// <summary>
        /// The first Add runs a cleanup at once; after that _cleanUpNextCheck limits cleanups to
        /// one per hour.
        /// </summary>
        private bool firstCleanupCheck = true;
        private DateTime _cleanUpNextCheck = DateTime.Now.AddHours(1);

        /// <summary>
        /// Cache for WorkingDirectory; empty means not resolved yet.
        /// </summary>
        public string _workingDir = "";

        public List(galrarix.Core core)
        {
            _core = core;
        }

        /// <summary>
        /// Takes the first closed item in list order, so earlier items are reused before later
        /// ones; a new item is built only when none is closed.
        /// </summary>
        public Item Create(int rowSize)
        {
            Item nItem;
            lock (lockThis)
            {
                // Re-Cycle closed blocks
                foreach (Item bi in this.items)
                {
                    if (bi.closed)
                    {
                        nItem = bi;

                        bool lockTaken = false;

                        try
                        {
                            // Locks the item itself, the same object Transfer.Execute locks while
                            // updating eof and pageNo, so the reset does not interleave with a
                            // page update.
                            Monitor.Enter(nItem, ref lockTaken);
                            bi.closed = false;
                            bi.ID = Guid.NewGuid();
                            bi.created = DateTime.Now;
                            bi.lastAccessed = bi.created;
                            bi.pageNo = 1;
                            bi.rowSize = rowSize;
                            bi.abort = false;
                            bi.eof = false;
                        }
                        finally
                        {
                            if (lockTaken)
                            {
                                Monitor.Exit(nItem);
                            }
                        }

                        // Big I/O... Clean up check every hour...
                        if (this._cleanUpNextCheck < DateTime.Now)
                        {
                            this._cleanUpNextCheck = DateTime.Now.AddHours(1);
                            CleanUp(1);
                        }

                        // Get the directory ready for it's ownwer thread
                        nItem = bi;

                        return nItem;
                    }
                }

                // Need a new block
                nItem = new Item(this, Guid.NewGuid(), rowSize);
                // Add takes lockThis again while this method already holds it, which is allowed
                // because the lock is reentrant.
                this.Add(nItem);

                return nItem;
            }
        }

        /// <summary>
        /// Also makes this list the item's parent, so items built elsewhere resolve their folder
        /// against this list.
        /// </summary>
        public void Add(Item xitem)
        {
            if (firstCleanupCheck == true)
            {
                firstCleanupCheck = false;
                this.CleanUp(1);
            }
            else
            {
                if (this._cleanUpNextCheck < DateTime.Now) // its quite intensive as it does an open, on the working file to check if its free to delete
                {
                    this._cleanUpNextCheck = DateTime.Now.AddHours(1);
                    this.CleanUp(1);
                }
            }

            lock (lockThis)
            {
                xitem.parent = this;
                this.items.Add(xitem);
            }

            // Typically a job will find a block is closed at the head of the list.
            // closed blocks are re-used. To avoid iterating retired closed blocks.
            // Lets cleanup closed blocks at the head of the list.
            if (this.items.Count > 20)
            {
                // Beyond 20 items, stale unclosed handles are purged on every Add.
                CleanUpDeadHandles();
            }
        }

        /// <summary>
        /// Deletes subfolders of the working directory older than the cutoff, plus stale handles.
        /// Example: with deadWoodHours 1, a GUID-named folder last written 90 minutes ago that
        /// matches no item's directoryID is deleted, and so is any non-GUID folder that old. A
        /// deadWoodHours of 0 becomes 2, and negatives are taken as their absolute value.
        /// </summary>
        public void CleanUp(int deadWoodHours)
        {
            // Remove lost and dead blocks
            CleanUpDeadHandles();

            // Clean up old files
            try
            {
                System.Collections.ArrayList dir = new ArrayList();
                dir = galrarix.Library.Files.FolderGetSubFolders(this.WorkingDirectory(), false);

                if (deadWoodHours == 0)
                {
                    deadWoodHours = 2;
                }
                DateTime date = DateTime.Now.AddHours(-Math.Abs(deadWoodHours));
                for (int i = 0; i <= dir.Count - 1; i++)
                {
                    // Transfer refreshes the folder's write time every five minutes while filling
                    // it, which keeps active folders newer than the cutoff.
                    if (Directory.GetLastWriteTime(dir[i].ToString()) < date)
                    {
                        string directoryName = Path.GetFileName(dir[i].ToString());
                        if (galrarix.Library.Data.IsGuid(directoryName))
                        {
                            Guid directoryGuid = galrarix.Library.Data.ValGuid(directoryName);
                            if (FindDirectoryID(directoryGuid) == false)
                            {
                                // Its a Dead Directory previously forgotten about - So yank it
                                try
                                {
                                    Directory.Delete(dir[i].ToString(), true);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else
                        {
                            // Its a Dead Directory container basically clean it up
                            try
                            {
                                Directory.Delete(dir[i].ToString(), true);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removing an item while enumerating would invalidate the foreach, so each removal breaks
        /// out and the scan restarts until a full pass removes nothing. Closed items are left in
        /// place for reuse.
        /// </summary>
        public void CleanUpDeadHandles()
        {
            try
            {
                // Clean up dead work items no one is working on anymore
                bool loop;
                DateTime date = DateTime.Now.AddHours(-2);
                do
                {
                    loop = false;
                    foreach (Item xitem in this.items)
                    {
                        if (xitem.lastAccessed < date)
                        {
                            if (xitem.closed == false)
                            {
                                // Get Rid of working folder
                                xitem.CleanUp();
                                // Remove from the list
                                this.Remove(xitem);
                                loop = true;
                                break;
                            }
                        }
                    }
                }
                while (loop == true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false when the item is not in the list or the removal throws; the exception is
        /// logged.
        /// </summary>
        public bool Remove(Item xitem)
        {
            try
            {
                lock (lockThis)
                {
                    return this.items.Remove(xitem);
                }
            }
            catch (System.Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Linear search under the lock; returns false with a null out value when no ID matches.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {
            lock (lockThis)
            {
                foreach (Item xItem in this.items)
                {
                    if (xItem.ID.Equals(ID))
                    {
                        xitem = xItem;
                        return true;
                    }
                }
            }

            xitem = null;
            return false;
        }

        public bool FindDirectoryID(Guid ID)
        {
            lock (lockThis)
            {
                foreach (Item xItem in this.items)
                {
                    if (xItem.directoryID.Equals(ID))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The first call reads the streaming directory from the environment, ensures it exists and
        /// caches it; later calls return the cache.
        /// </summary>
        public String WorkingDirectory()
        {
            if (this._workingDir.Length > 0)
            {
                return _workingDir;
            }

            string tempDir = galrarix.Core.environment.directory.queryStreaming;

            galrarix.Core.environment.EnsureExists(tempDir);

            this._workingDir = tempDir;

            return tempDir;
        }
    }

    /// <summary>
    /// Producer that fills one item's folder with pages from a running query.
    /// </summary>
    public class Transfer
    {
        private galrarix.Core _core;
        private Item _blockItem;
        private Process _queryProcess;
        private galrarix.Query.Command.Item _queryItem;

        public Transfer(galrarix.Core core, Item blockItem, galrarix.Query.Command.Item queryItem, Process queryProcess)
        {
            this._core = core;
            this._blockItem = blockItem;
            this._queryProcess = queryProcess;
            this._queryItem = queryItem;
        }

        public void Execute()
        {
            try
            {
                Guid bid = this._blockItem.ID;

                galrarix.Query.Data.RowList rowList = null;

                bool eof = false;
                // Touching the folder doubles as an existence check: on failure it is created and
                // touched again, and a second failure falls to the outer catch.
                try
                {
                    System.IO.Directory.SetLastWriteTime(this._blockItem.directory, DateTime.Now);
                }
                catch
                {
                    galrarix.Library.Files.FolderEnsureExists(this._blockItem.directory, true);
                    System.IO.Directory.SetLastWriteTime(this._blockItem.directory, DateTime.Now);
                }

                // J60 Janky Updates the timestamps if the page to big to fetch in under 10 mins.
                DateTime _updatetime = DateTime.Now.AddMinutes(5);

                while (!eof)
                {
                    // Clearing abort and setting closed leaves the item ready for Create to
                    // recycle.
                    if (this._blockItem.abort)
                    {
                        this._queryProcess.Close(this._queryItem);
                        this._blockItem.abort = false;
                        this._blockItem.eof = true;
                        this._blockItem.closed = true;
                        break;
                    }
                    // On failure the status message is recorded and the loop re-tests eof from the
                    // call's out argument, so it ends only if the call reported end of data.
                    if (this._queryProcess.ReadRowsBlockGet(this._queryItem, this._blockItem.rowSize, false, out eof, ref rowList) == false)
                    {
                        this._blockItem.eof = true;

                        if (_queryItem.status != null)
                            this._blockItem.errMessage = this._queryItem.status.message;

                        continue;
                    }

                    rowList.block = new Data.Block();
                    rowList.block.ID = this._blockItem.ID;
                    rowList.block.eof = eof;
                    // pageNo + 1 matches the file name this block is written to below.
                    rowList.block.pageNo = this._blockItem.pageNo + 1;

                    if (_updatetime < DateTime.Now)
                    {
                        _updatetime = DateTime.Now.AddMinutes(5);
                        Directory.SetLastWriteTime(this._blockItem.directory, DateTime.Now);
                    }
                    // J60 Janky Updates the timestamps if the page to big to fetch in under 10 mins. ^^^^^

                    this._blockItem.SerializeWrite(rowList, this._blockItem.pageNo + 1);

                    // pageNo is incremented only after the file is written, so a reader that sees
                    // pageNo n can read "n.dat".
                    lock (this._blockItem)
                    {
                        this._blockItem.eof = eof; // So the thread running this puppy knows we're eof (too)
                        this._blockItem.pageNo++;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure logs the error, closes the query and marks the item closed with the
                // message, making it available for recycling.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                this._queryProcess.Close(this._queryItem);
                this._blockItem.closed = true;
                this._blockItem.errMessage = e.Message;
                return;
            }
        }
    }
}
