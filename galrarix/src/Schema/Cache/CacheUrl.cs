/*
 * Keeps an in-memory register of text or binary payloads keyed by short string ids, with lookup by
 * id, content, header or category and time-based eviction. UrlRegisterList appends items, looks
 * them up, and calls CleanUp from Add(item) and from any lookup made once the list passes 300
 * entries. Eviction is two-phase: items are flagged deadWood, then flagged items are removed under
 * lockThis. Lookups scan without the lock and repeat the scan inside it only if the first pass
 * throws. A hit refreshes lastAccessed and sets deadWood to useOnlyOnce, so a single-use item is
 * flagged on its first read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using galrarix.Debug;
using galrarix.Library;



namespace galrarix.Schema.Cache
{
    /// <summary>
    /// The payload fields and all timing and flag fields are XmlIgnore, which leaves id, header and
    /// category as the plain serialized fields.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Types.Cache", TypeName = "UrlRegisterItem")]
    public class UrlRegisterItem
    {
        /// <summary>
        /// Starts with an empty buffer, null bufBinary and size 0. The list's string Add fills
        /// buffer afterwards and then calls SetSize.
        /// </summary>
        public UrlRegisterItem(string id, bool deadWood, bool bufferIsUrl)
        {
            this.id = id;
            lastAccessed = DateTime.Now; 
            createdUtc = DateTime.UtcNow;
            this.deadWood = deadWood;
            this.bufferIsUrl = bufferIsUrl; 
        }
        public UrlRegisterItem(string id, string buffer, byte[] bufBinary, bool deadWood, bool bufferIsUrl)
        {
            this.id = id;
            this.buffer = buffer;
            this.bufBinary = bufBinary;
            lastAccessed = DateTime.Now;
            createdUtc = DateTime.UtcNow;
            this.deadWood = deadWood;
            this.bufferIsUrl = bufferIsUrl; 
            // size becomes the larger of the text length and the byte count. A 10-character buffer
            // with 25 bytes gives 25, and with 4 bytes it stays 10. An empty buffer with null
            // bytes leaves size at 0.
            if (buffer != null && buffer.Length > 0) size = buffer.Length;
            if (bufBinary != null && size < bufBinary.Length) size = bufBinary.Length; 
        }

        /// <summary>
        /// Recomputes size as the five-argument constructor does and also resets createdUtc to now.
        /// If buffer is empty and bufBinary is null, the previous size is kept rather than set to
        /// 0.
        /// </summary>
        public void SetSize()
        {
            createdUtc = DateTime.UtcNow;
            if (buffer != null && buffer.Length > 0) size = buffer.Length;
            if (bufBinary != null && size < bufBinary.Length) size = bufBinary.Length; 
        }

        [XmlIgnore()]
        public bool bufferIsUrl; 
        /// <summary>
        /// For binary items, returns the bytes as standard Base64, or an empty string when there
        /// are none. When bufferIsUrl is set, it instead returns the text buffer passed through
        /// Library.Data.EncryptBase64.
        /// </summary>
        public string dataAsBase64
        {
            get
            {
                if (!bufferIsUrl)
                {
                    if (bufBinary == null) return "";
                    return Convert.ToBase64String(bufBinary);
                }

                return galrarix.Library.Data.EncryptBase64(buffer);
            }
        }

        /// <summary>
        /// For binary items, decodes bufBinary as UTF-8 and falls back to ASCII if that decoding
        /// throws. When bufferIsUrl is set, it returns the text buffer unchanged.
        /// </summary>
        public string dataAsText
        {
            get
            {
                if (!bufferIsUrl)
                {
                    if (bufBinary == null) return "";
                    string str;
                    try
                    {
                        str = System.Text.Encoding.UTF8.GetString(bufBinary);
                    }
                    catch
                    {
                        str = System.Text.Encoding.ASCII.GetString(bufBinary);
                    }
                    return str; 
                }

                return buffer; 


            }
        }

        /// <summary>
        /// Add(item) and Find's first scan compare ids case-insensitively; Find's retry under the
        /// lock compares them exactly.
        /// </summary>
        public string id = ""; 
        public string header = "";
        public string category = "";
        [XmlIgnore()]
        public string buffer = "";
        [XmlIgnore()]
        public byte[] bufBinary;
        [XmlIgnore()]
        public int size;
        /// <summary>
        /// Both constructors set this explicitly. FindBuffer, FindBufferPartMatch and FindHeader
        /// skip flagged items, while Find by id returns an item whatever this flag says.
        /// </summary>
        [XmlIgnore()]
        public bool deadWood = true; 
        [XmlIgnore()]
        public DateTime lastAccessed;
        [XmlIgnore()]
        public DateTime createdUtc;
        /// <summary>
        /// A found item takes this value as its deadWood flag, so a single-use item waits only for
        /// the next CleanUp removal pass after its first lookup. The content-match path of Add
        /// clears it when it reuses an entry.
        /// </summary>
        [XmlIgnore()]
        public bool useOnlyOnce; 

    }

    public class UrlRegisterList
    {
        /// <summary>
        /// Guards appends and removals. Most scans run without it and fall back to a locked rescan
        /// if the list changes under them and throws.
        /// </summary>
        private object lockThis = new object();
        public System.DateTime startTime = System.DateTime.Now;
        public System.Collections.Generic.List<UrlRegisterItem> items = new System.Collections.Generic.List<UrlRegisterItem>();
        public UrlRegisterList()
        { 
        }

        /// <summary>
        /// Returns the id under which buffer is stored. When searchForExistingContentMatch is set
        /// and no id is given, it first scans the newest 500 entries for an identical non-empty
        /// buffer. On a match it revives that entry (not deadWood, not single-use, fresh
        /// lastAccessed) and returns its id instead of adding a second copy. An exception during
        /// the scan falls through to adding a new entry.
        /// </summary>
        public string Add(string id, bool useOnlyOnce, bool searchForExistingContentMatch, string buffer)
        {

            UrlRegisterItem xitem = null; 
            if (searchForExistingContentMatch)
            {
                if (id == null || id.Length == 0)
                {
                    try
                    {
                        // With 1200 items the scan covers indices 1199 down to 700; with 80 items
                        // it covers all of them.
                        int start = (items.Count - 500); 
                        if (start < 0) start = 0; 
                        for (int i = items.Count - 1; i >= start; i--)
                        {
                            if (items[i].buffer.Length > 0 && items[i].buffer.Equals(buffer))
                            {
                                lock (items[i])
                                {
                                    items[i].deadWood = false;
                                    items[i].useOnlyOnce = false;
                                    items[i].lastAccessed = System.DateTime.Now;
                                    return items[i].id;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }


            if (id == null || id.Length == 0)
            {
                // A new id is the first 14 hex characters of a fresh GUID with its dashes removed.
                // A caller-supplied id is used as given, and existing entries are not checked for
                // it.
                id = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 14);
            }
            xitem = new UrlRegisterItem(id, false, false);
            xitem.buffer = buffer;
            xitem.useOnlyOnce = useOnlyOnce;
            // Records the buffer length in size, which CleanUp compares against its large-entry
            // threshold.
            xitem.SetSize(); 
            lock (lockThis)
            {
                items.Add(xitem); 
            }
            return id;
        }

        /// <summary>
        /// Replaces an entry whose id matches case-insensitively among the newest 50 items, and
        /// otherwise appends. CleanUp runs first, so flagged items may already be gone before the
        /// search. An empty id or an empty list skips both steps and appends directly. A same-id
        /// item older than the 50-item window stays, and the new item is appended beside it.
        /// </summary>
        public void Add(UrlRegisterItem xitem)
        {
            if (items.Count > 0 && !string.IsNullOrEmpty(xitem.id))
            {
                CleanUp();
                try
                {
                    int start = (items.Count - 50);
                    if (start < 0) start = 0; 
                    for (int i = items.Count - 1; i >= start; i--)
                    {
                        if (items[i].id.Equals(xitem.id, StringComparison.OrdinalIgnoreCase))
                        {
                            items[i] = xitem;
                            return;
                        }
                    }
                }
                catch { }
            }
            
            lock (lockThis)
            {
                items.Add(xitem);
            }        
        }

        /// <summary>
        /// Starts at construction time, so no pass runs in a list's first three minutes, and
        /// afterwards at most one pass runs per three minutes.
        /// </summary>
        System.DateTime _lastCleanUpDateTime = DateTime.Now; 

        /// <summary>
        /// Runs two loops. The first flags items, and the second removes flagged items under
        /// lockThis, walking from the end so that RemoveAt never shifts an index still to be
        /// visited. The removal loop runs only when the first loop found something to drop. When it
        /// does run, it removes every item flagged deadWood, including items flagged earlier by
        /// lookups. All exceptions are swallowed, so a failing pass removes nothing further and
        /// reports nothing.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (items.Count == 0) return;

                if (_lastCleanUpDateTime > DateTime.Now.AddMinutes(-3)) return; 

                _lastCleanUpDateTime = DateTime.Now; 

                // Up to 1000 entries the idle limit is 150 minutes. Above 1000 it is 1 hour, above
                // 5000 it is 30 minutes, and above 10000 it is 10 minutes.
                System.DateTime alarmExpires = DateTime.Now.AddMinutes(-150); 
                // This shorter idle limit applies only to entries over the size threshold of
                // 100000. It is 15 minutes by default, 10 above 500 items, 5 above 5000 and 3
                // above 10000. With 6000 items, an entry of 200000 characters last read 7 minutes
                // ago is flagged, while a small entry is kept until 30 minutes idle.
                System.DateTime checkForNonUrlExpiry = DateTime.Now.AddMinutes( -15); 
                if (items.Count > 500)
                {
                    checkForNonUrlExpiry = DateTime.Now.AddMinutes(-10); 
                }
                if (items.Count > 1000)
                {
                    alarmExpires = DateTime.Now.AddHours(-1);
                    checkForNonUrlExpiry = DateTime.Now.AddMinutes(-10); 
                }
                if (items.Count > 5000)
                {
                    alarmExpires = DateTime.Now.AddMinutes(-30);
                    checkForNonUrlExpiry = DateTime.Now.AddMinutes(-5); 
                }
                if (items.Count > 10000)
                {
                    alarmExpires = DateTime.Now.AddMinutes(-10);
                    checkForNonUrlExpiry = DateTime.Now.AddMinutes(-3); 
                }

                bool cleared = false;
                int fatBarstardSize = 100000; 
                try
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        // An entry idle past the limit is marked deadWood, so the second pass
                        // removes it.
                        if (items[i].deadWood && items[i].useOnlyOnce)
                        {
                            // A single-use item already read once; counting it makes the removal
                            // pass run.
                            cleared = true; 
                        }
                        else if (items[i].lastAccessed < alarmExpires)
                        {
                            items[i].deadWood = true;
                            cleared = true;
                        }
                        else if (items[i].buffer.Length > fatBarstardSize || items[i].size > fatBarstardSize)
                        {
                            if (items[i].lastAccessed < checkForNonUrlExpiry)
                            {
                                items[i].deadWood = true;
                                cleared = true; 
                            }
                        }
                    }
                }
                catch { }

                if (cleared)
                {
                    lock (lockThis)
                    {
                        for (int i = items.Count - 1; i >= 0; i--)
                        {
                            if (items[i].deadWood)
                            {
                                try
                                {
                                    items.RemoveAt(i); 
                                }
                                catch { } 
                            }
                        }
                    }
                }



            }
            catch { }
        }

        /// <summary>
        /// Removes this exact instance under the lock. Any exception is swallowed, and the caller
        /// gets no sign of whether the item was present.
        /// </summary>
        public void Remove(UrlRegisterItem xitem)
        {
            try
            {
                lock (lockThis)
                {
                    items.Remove(xitem);
                }
            }
            catch { } 
        }

        /// <summary>
        /// Returns the first item, scanning from the start, whose id matches case-insensitively,
        /// regardless of its deadWood flag. A hit sets deadWood to useOnlyOnce and lastAccessed to
        /// now. Above 300 entries, each call, hit or miss, also gives CleanUp a chance to run. If
        /// the lock-free scan throws, the scan is repeated under lockThis with a case-sensitive id
        /// comparison and no CleanUp. An exception there returns false.
        /// </summary>
        public bool Find(string id, out UrlRegisterItem xitem)
        {
            xitem = null;
            if (string.IsNullOrEmpty(id)) return false;
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].id.Equals(id, StringComparison.OrdinalIgnoreCase))
                    {
                        xitem = items[i];
                        xitem.deadWood = xitem.useOnlyOnce; 
                        xitem.lastAccessed = System.DateTime.Now; 
                        if (items.Count > 300) CleanUp(); 
                        return true;
                    }
                }
                if (items.Count > 300) CleanUp();
                return false; 
            }
            catch
            {
                try
                {
                    lock (lockThis)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (items[i].id.Equals(id))
                            {
                                xitem = items[i];
                                xitem.deadWood = xitem.useOnlyOnce;
                                xitem.lastAccessed = System.DateTime.Now;
                                return true;
                            }
                        }
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Matches the whole buffer case-insensitively and returns only items not flagged deadWood,
        /// so a single-use entry already read is skipped even before CleanUp removes it. Null or
        /// empty text returns false at once. Otherwise it follows Find: refresh on a hit, CleanUp
        /// above 300 entries, and a locked retry if the scan throws.
        /// </summary>
        public bool FindBuffer(string buf, out UrlRegisterItem xitem)
        {
            xitem = null;
            if (string.IsNullOrEmpty(buf)) return false;
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].buffer.Equals(buf, StringComparison.OrdinalIgnoreCase))
                    {

                        if (!items[i].deadWood)
                        {
                            xitem = items[i];
                            xitem.deadWood = xitem.useOnlyOnce; 
                            xitem.lastAccessed = System.DateTime.Now;
                            if (items.Count > 300) CleanUp(); 
                            return true;
                        }
                    }
                }
                if (items.Count > 300) CleanUp();
                return false;
            }
            catch
            {
                try
                {
                    lock (lockThis)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (items[i].buffer.Equals(buf, StringComparison.OrdinalIgnoreCase))
                            {
                                if (!items[i].deadWood)
                                {
                                    xitem = items[i];
                                    xitem.deadWood = xitem.useOnlyOnce;
                                    xitem.lastAccessed = System.DateTime.Now;
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Works like FindBuffer, but a hit is any unflagged item whose buffer contains buf as an
        /// ordinal, case-sensitive substring. The earliest such item wins, so searching "ab"
        /// returns an earlier buffer "xaby" ahead of a later buffer that is exactly "ab".
        /// </summary>
        public bool FindBufferPartMatch(string buf, out UrlRegisterItem xitem)
        {
            xitem = null;
            if (string.IsNullOrEmpty(buf)) return false;
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].buffer.Contains(buf))
                    {

                        if (!items[i].deadWood)
                        {
                            xitem = items[i];
                            xitem.deadWood = xitem.useOnlyOnce; 
                            xitem.lastAccessed = System.DateTime.Now;
                            if (items.Count > 300) CleanUp(); 
                            return true;
                        }
                    }
                }
                if (items.Count > 300) CleanUp();
                return false;
            }
            catch
            {
                try
                {
                    lock (lockThis)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (items[i].buffer.Contains(buf))
                            {
                                if (!items[i].deadWood)
                                {
                                    xitem = items[i];
                                    xitem.deadWood = xitem.useOnlyOnce;
                                    xitem.lastAccessed = System.DateTime.Now;
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the first unflagged item whose header contains the text as a case-sensitive
        /// substring, and otherwise behaves like FindBuffer.
        /// </summary>
        public bool FindHeader(string header, out UrlRegisterItem xitem)
        {
            xitem = null;
            if (string.IsNullOrEmpty(header)) return false;
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].header.Contains(header))
                    {
                        if (!items[i].deadWood)
                        {
                            xitem = items[i];
                            xitem.deadWood = xitem.useOnlyOnce;
                            xitem.lastAccessed = System.DateTime.Now;
                            if (items.Count > 300) CleanUp(); 
                            return true;
                        }
                    }
                }
                if (items.Count > 300) CleanUp();
                return false;
            }
            catch
            {
                try
                {
                    lock (lockThis)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (items[i].header.Contains(header))
                            {
                                if (!items[i].deadWood)
                                {
                                    xitem = items[i];
                                    xitem.deadWood = xitem.useOnlyOnce;
                                    xitem.lastAccessed = System.DateTime.Now;
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }        

        /// <summary>
        /// Matches category exactly, ignoring case, and the first unflagged item wins. The locked
        /// retry uses a wider test: a flagged item is also accepted there, as long as it is not
        /// single-use.
        /// </summary>
        public bool FindCategory(string category, out UrlRegisterItem xitem)
        {
            xitem = null;
            if (string.IsNullOrEmpty(category)) return false;
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].category.Equals(category, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!items[i].deadWood)
                        {
                            xitem = items[i];
                            xitem.deadWood = xitem.useOnlyOnce;
                            xitem.lastAccessed = System.DateTime.Now;
                            if (items.Count > 300) CleanUp(); 
                            return true;
                        }
                    }
                }
                if (items.Count > 300) CleanUp();
                return false;
            }
            catch
            {
                try
                {
                    lock (lockThis)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (items[i].category.Equals(category, StringComparison.OrdinalIgnoreCase))
                            {
                                if (!items[i].deadWood || !items[i].useOnlyOnce)
                                {
                                    xitem = items[i];
                                    xitem.deadWood = xitem.useOnlyOnce;
                                    xitem.lastAccessed = System.DateTime.Now;
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
