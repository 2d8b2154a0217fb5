/*
 * Wraps one Excel worksheet COM object and reaches all of its members through late-bound
 * reflection calls that use the add-in's Excel culture. Worksheet custom properties serve as the
 * sheet's lasting store. They hold a GUID created on first read, a ParentGUID link that forms a
 * tree of sheets within the workbook, serialized sheet actions, and a compressed copy of the
 * shared recalc cache. RootGUID and FindRoot follow the ParentGUID links to find a tree's root,
 * and only the root sheet writes its tree's recalc cache entries back to its properties. Restoring
 * reverses that path: join the stored text, decompress it, deserialize it through a type-limiting
 * binder, and refill the shared cache. Most wrappers swallow COM failures and return null, -1, 0,
 * false or an empty collection instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using galrarix.Library;
using ExcelDna.Integration;
using System.Reflection;
using galrarix.Types;
using galrarix.Engine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Holds a single worksheet COM object. Disposing releases it through Disposable.Release and
    /// sets the reference to null.
    /// </summary>
    public class Worksheet : IDisposable
    {
        /// <summary>
        /// The raw COM worksheet that every reflection call in this class targets. It is public and
        /// becomes null after disposal.
        /// </summary>
        public object _worksheet;

        /// <summary>
        /// Evaluate compares Int32 results against these codes and maps each one to the matching
        /// ExcelDna ExcelError value.
        /// </summary>
        internal const int xlCVErrNULL = -2146826288;
        internal const int xlCVErrDIV0 = -2146826281;
        internal const int xlCVErrVALUE = -2146826273;
        internal const int xlCVErrREF = -2146826265;
        internal const int xlCVErrNAME = -2146826259;
        internal const int xlCVErrNUM = -2146826252;
        internal const int xlCVErrNA = -2146826246;

        /// <summary>
        /// Shared by all wrappers. Maps a sheet GUID to the root GUID that FindRoot computed for
        /// it. RootGUID fills it on the first read and returns the cached entry on later reads
        /// without walking the tree again.
        /// </summary>
        internal static Dictionary<Guid,Guid> RootGuids = new Dictionary<Guid,Guid>();
        internal static Dictionary<int, Guid> GUIDCache = new Dictionary<int, Guid>();

        /// <summary>
        /// Cached sheet GUID. Guid.Empty means the GUID custom property has not been read or
        /// created yet.
        /// </summary>
        Guid _GUID = Guid.Empty;
        /// <summary>
        /// Per-instance lock, so Copy calls are serialized only when they go through the same
        /// wrapper object.
        /// </summary>
        public object CopyLock = new object();

        /// <summary>
        /// CreateListObject passes this value to ListObjects.Add to say the table's source is a
        /// range.
        /// </summary>
        internal enum XlListObjectSourceType
        {
            xlSrcRange = 1
        }

        /// <summary>
        /// CreateListObject passes xlYes so that the first row of the destination range becomes the
        /// table's header row.
        /// </summary>
        internal enum XlYesNoGuess
        {
            xlYes = 1,
            xlNo = 2,
            xlGuess = 0
        }

        public Worksheet(object worksheet)
        {
            if (worksheet is Worksheet)
            {
                this._worksheet = worksheet;
            }
            else
            {
                this._worksheet = worksheet;
            }
        }

        public override string ToString()
        {
            // Reads the sheet name through COM on every call. Nothing is cached, and COM errors
            // are not caught.
            return this.Name;
        }
        /// <summary>
        /// Lazily cuts str into consecutive pieces of chunkSize characters, and the last piece may
        /// be shorter. For example, 70000 characters with a size of 32767 gives pieces of 32767,
        /// 32767 and 4466. An empty string yields no pieces.
        /// </summary>
        private static IEnumerable<String> WholeChunks(String str, int chunkSize)
        {
            for (int i = 0; i < str.Length; i += chunkSize)
                yield return str.Substring(i, Math.Min(chunkSize, str.Length - i));
        }
        /// <summary>
        /// Limits which types BinaryFormatter may create while reading the recalc cache. Any type
        /// outside the allow list makes BindToType throw SerializationException, which stops
        /// deserialization.
        /// </summary>
        private sealed class RecalcCacheBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the type without throwing. An unknown type gives null and falls through
                // to the exception.
                var t = Type.GetType(typeName + ", " + assemblyName, false);
                if (t != null && IsAllowed(t)) return t;
                throw new SerializationException("Unexpected type in recalc cache: " + typeName);
            }
            private static bool IsAllowed(Type t)
            {
                while (t.IsArray) t = t.GetElementType();
                // Arrays are judged by their innermost element type, so object[] passes. The list
                // covers primitives, strings, date and time types, decimal, DBNull, ExcelError,
                // the Dictionary<string, object[]> container and its pairs, and core-library
                // string equality comparers, which a serialized Dictionary carries with it.
                return t.IsPrimitive || t == typeof(ExcelError) || t == typeof(string) || t == typeof(object)
                    || t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(DateTimeOffset) || t == typeof(decimal) || t == typeof(DBNull)
                    || t == typeof(Dictionary<string, object[]>) || t == typeof(KeyValuePair<string, object[]>)
                    || (typeof(EqualityComparer<string>).IsAssignableFrom(t) && t.Assembly == typeof(object).Assembly);
            }
        }
        /// <summary>
        /// Writes this tree's entries from Functions._RecalcCache into custom properties. It keeps
        /// only entries whose Worksheet equals RootGUID and whose usagecount is positive. Each kept
        /// entry becomes an object[] holding the worksheet GUID string, the command serialized as
        /// text, and the cached result, stored under the entry's cache key. The dictionary is
        /// binary serialized, compressed, Base64 encoded, and stored either whole or in chunks,
        /// followed by the oldest calculation time and the entry count. Any failure is ignored, and
        /// properties already written stay as they are.
        /// </summary>
        internal void RecalcCachePersist()
        {
            if (!Functions._RecalcCacheEnabled) return;

            // Child sheets return here, so each tree persists its cache only once, on the root
            // sheet. The cache entries are filtered by the root GUID.
            if (this.GUID != RootGUID) return;

            try
            {
                var val = new Dictionary<string, object[]>();
                var wksGuid = RootGUID;
                var _RecalcCacheLocal = Functions._RecalcCache.Where(o => o.Value.Worksheet == wksGuid);
                // Starts far above any real OA date, so the first kept entry replaces it. After
                // the loop it holds the earliest LastCalculated as an OA date.
                double MinDT = 999999999999999999;
                foreach (var tuples in _RecalcCacheLocal)
                {
                    if (tuples.Value.usagecount > 0)
                    {
                        var txt = tuples.Value.Command.SerializeStringWrite();
                        val.Add(tuples.Key, new object[] { tuples.Value.Worksheet.ToString(), txt, tuples.Value.Result });
                        if (tuples.Value.LastCalculated.ToOADate() < MinDT)
                            MinDT = tuples.Value.LastCalculated.ToOADate();
                    }
                    
                }
                // When no entry qualifies, the method returns without touching any existing
                // properties.
                if (val.Count == 0)
                    return;
                var formatter = new BinaryFormatter();
                var stream = new MemoryStream();
                formatter.Serialize(stream, val);
                string str = Convert.ToBase64String(Library.Zip.CompressMemory(stream.ToArray()));
                // Text shorter than 32768 characters goes into the single mdRecalcCache property.
                // Longer text is split into mdRecalcCache0, mdRecalcCache1 and so on, each at most
                // 32767 characters long.
                if (str.Length < 32768)
                {
                    SetCustomProperty("mdRecalcCache", str);
                }
                else
                {
                    // mdGetRecalcCacheFromStorage prefers the single property, so it must be
                    // removed for the reader to reach the numbered chunks.
                    DeleteCustomProperty("mdRecalcCache");
                    var chunks = WholeChunks(str, 32767).ToList();
                    for (int i = 0; i < chunks.Count; i++)
                    {
                        SetCustomProperty("mdRecalcCache" + i, chunks[i]);
                    }
                }

                // RecalcCacheRestore applies this one timestamp to every restored entry as its
                // LastCalculated.
                SetCustomProperty("mdRecalcCacheOldestCalcDT", MinDT);
                SetCustomProperty("mdRecalcCacheCount", val.Count());
            }
            catch  {}
        }

        /// <summary>
        /// Returns the stored Base64 cache text. It uses the single mdRecalcCache property when one
        /// exists. Otherwise it joins the numbered chunks in order, reading from mdRecalcCache0
        /// upward and stopping at the first missing index or after 100 chunks. It returns null when
        /// neither form exists.
        /// </summary>
        internal string mdGetRecalcCacheFromStorage()
        {
            var cp = GetCustomProperty("mdRecalcCache");
            if (cp != null)
            {
                // A property that exists but holds a non-string value gives null here, and the
                // chunks are not tried.
                return cp as string;
            }
            var chunks = new List<string>();
            for (int i = 0; i < 100; i++)
            {
                var cpc = GetCustomProperty("mdRecalcCache" + i);
                if (cpc == null)
                    break;
                chunks.Add(cpc.ToString());
            }
            if (chunks.Count > 0)
            {
                return String.Join("", chunks);
            }
            return null;

        }

        /// <summary>
        /// Refills Functions._RecalcCache from the properties stored on this sheet. It returns
        /// false when the cache is disabled, when the shared cache already has entries for this
        /// sheet's root, or on any exception. Otherwise it returns true, even when nothing was
        /// stored. Keys already in the shared cache are skipped, so a restore never overwrites a
        /// live entry.
        /// </summary>
        internal bool RecalcCacheRestore()
        {
            try
            {
                if (!Functions._RecalcCacheEnabled) return false;

                var wksGuid = RootGUID;
                // Entries already present for this root count as live, so storage is not read at
                // all.
                if(Functions._RecalcCache.Where(o => o.Value.Worksheet == wksGuid).Count() > 0)
                    return false;


                var stream = new MemoryStream();
                var cache_b64_compress = mdGetRecalcCacheFromStorage();
                object cp4 = GetCustomProperty("mdRecalcCacheOldestCalcDT");
                var oldestcalcdt = DateTime.Now;
                if (Convert.ToDouble(cp4) != 0)
                {
                    oldestcalcdt = DateTime.FromOADate(Convert.ToDouble(cp4));

                }

                if (cache_b64_compress != null)
                { 
                    var txt = Library.Zip.DecompressMemory(Convert.FromBase64String(cache_b64_compress));
                    // An empty decompressed buffer is skipped instead of being deserialized, and
                    // the method still returns true.
                    if (txt.Length != 0)
                    {
                        stream = new MemoryStream(txt);
                        // A type outside the allow list throws here, before any entry is added,
                        // and the catch makes the method return false.
                        var bf = new BinaryFormatter { Binder = new RecalcCacheBinder() };
                        var d = bf.Deserialize(stream) as Dictionary<string, object[]>;
                        foreach (var nv in d)
                        {
                            var k = nv.Key;
                            if (!Functions._RecalcCache.ContainsKey(k))
                            {
                                var v = nv.Value;

                                // Element 0 is the worksheet GUID string written by
                                // RecalcCachePersist, element 1 is the serialized command, and
                                // element 2, which may be absent, is the cached result.
                                var wksn = new Guid(v[0] as string);

                                var cmd = new Query.Command.Item();
                                cmd = cmd.SerializeStringRead(v[1] as string);

                                var value = v.Length >= 3 ? v[2] : null;
                                // LastUsed is set to now. LastCalculated gets the single oldest
                                // stored time, not the entry's own original time.
                                Functions._RecalcCache.Add(k, new Functions.RecalcCacheItem() { Command = cmd, LastCalculated = oldestcalcdt, LastUsed = DateTime.Now, Worksheet = wksn, Result = value });
                            }
                        }
                    }
                }
                return true;
            } 
            catch { }
            return false;
        }

        // Returns the Autofiltered Range on Worksheet level.
        internal Range AutoFilterRange()
        {
            object _excel;
            // When the sheet has no AutoFilter, the property returns null and the following
            // GetType call throws, so the catch returns null.
            try
            {
                _excel = this.WorksheetType().InvokeMember("AutoFilter", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                return new Range(_excel.GetType().InvokeMember("Range", BindingFlags.GetProperty, null, _excel, null, StaticCore.Excel.CultureInfo));
            }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// Returns the raw AutoFilter COM object, or null when the call fails.
        /// </summary>
        internal object AutoFilter()
        {
            try
            {
                return this.WorksheetType().InvokeMember("AutoFilter", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// Deletes the sheet while Functions.InWorksheetCopyMode is set. The finally block clears
        /// the flag even if Delete throws, and deletion errors are swallowed.
        /// </summary>
        internal void Delete()
        {
            try
            {
                Functions.InWorksheetCopyMode = true;
                this.WorksheetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, _worksheet, null, StaticCore.Excel.CultureInfo);

            }
            catch (Exception e) { }
            finally
            {
                Functions.InWorksheetCopyMode = false;
            }
        }

        /// <summary>
        /// Returns the next sheet in tab order, or null after the last sheet. COM errors are not
        /// caught here.
        /// </summary>
        internal Worksheet Next
        {
            get
            {
                var _w = this.WorksheetType().InvokeMember("Next", BindingFlags.GetProperty, null, _worksheet, null);
                if (_w == null) return null;
                return new Worksheet(_w);
            }
        }
        /// <summary>
        /// Returns the previous sheet in tab order, or null before the first sheet. Errors
        /// propagate, as they do in Next.
        /// </summary>
        internal Worksheet Previous
        {
            get
            {
                var _w = this.WorksheetType().InvokeMember("Previous", BindingFlags.GetProperty, null, _worksheet, null);
                if (_w == null) return null;
                return new Worksheet(_w);
            }
        }
        /// <summary>
        /// Returns Excel's 1-based tab position, or -1 if the call or the conversion fails.
        /// </summary>
        internal int Index
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.WorksheetType().InvokeMember("Index", BindingFlags.GetProperty, null, _worksheet, null));
                }
                catch (Exception e)
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Returns the raw Visible value cast to int, or -1 when the read or the cast fails. Failed
        /// writes are ignored.
        /// </summary>
        internal int Visible
        {
            get
            {
                try
                {
                   return(int)this.WorksheetType().InvokeMember("Visible", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                    return -1;
                }
            }
            set
            {
                try
                {
                    this.WorksheetType().InvokeMember("Visible", BindingFlags.SetProperty, null, _worksheet, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { ;}                
            }
        }
        /// <summary>
        /// Wraps the sheet's Names collection. COM errors propagate to the caller.
        /// </summary>
        internal Names Names
        {
            get
            {
                return new Names(this.WorksheetType().InvokeMember("Names", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
            }
        }
        /// <summary>
        /// Adds a shape of the given type and geometry through the sheet's Shapes collection.
        /// Returns null on any failure.
        /// </summary>
        internal Shape AddShape(Addin.ShapeType type, float Left, float Top, float Width, float Height)
        {
            try
            {
                object shapes;
                shapes = this.WorksheetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                return new Shape(shapes.GetType().InvokeMember("AddShape", BindingFlags.InvokeMethod, null, shapes, new object[] { type, Left, Top, Width, Height }, StaticCore.Excel.CultureInfo));
               
            }
            catch { return null; }


        }
        /// <summary>
        /// Wraps the Shapes collection. The catch only rethrows, so errors still reach the caller.
        /// </summary>
        internal ExcelCollection<Shape> Shapes()
        {
            try
            {
                return new ExcelCollection<Shape>(this.WorksheetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
                
            }
            catch (Exception e) { throw; }

        }
        internal void Paste()
        {
            try {
                // Both optional Paste arguments are passed as Type.Missing so Excel treats them as
                // omitted. Paste failures are ignored.
                var val = new object[] { Type.Missing, Type.Missing };
                this.WorksheetType().InvokeMember("Paste", BindingFlags.InvokeMethod, null, _worksheet, val, StaticCore.Excel.CultureInfo);

            } catch { }
        } 
        /// <summary>
        /// Opens print preview with its optional argument omitted. Errors are rethrown.
        /// </summary>
        internal void PrintPreview()
        {
            try
            {
                var val = new object[] { Type.Missing };
                this.WorksheetType().InvokeMember("PrintPreview", BindingFlags.InvokeMethod, null, _worksheet, val, StaticCore.Excel.CultureInfo);

            }
            catch (Exception e)
            {
                throw;
            }
            
        }
        /// <summary>
        /// ChartObjects is invoked as a method with its index argument omitted, which returns the
        /// whole collection. Errors propagate.
        /// </summary>
        internal ExcelCollection<Chart> ChartObjects
        {
            get
            {
                try
                {
                    var val = new object[] { Type.Missing };    
                    return new ExcelCollection<Chart>(this.WorksheetType().InvokeMember("ChartObjects", BindingFlags.InvokeMethod, null, _worksheet, val, StaticCore.Excel.CultureInfo));

                }
                catch (Exception e) { throw; }
            }

        }

        /// <summary>
        /// The getter throws on COM failure. The setter swallows errors, so an invalid or duplicate
        /// name leaves the sheet's name unchanged.
        /// </summary>
        internal string Name
        {
            get
            {
                return (string)this.WorksheetType().InvokeMember("Name", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            }
            set
            {
                try
                {
                    this.WorksheetType().InvokeMember("Name", BindingFlags.SetProperty, null, _worksheet, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e) { };
            }
        }

        /// <summary>
        /// Creates a table over destination, with its first row as headers, and names it tablename.
        /// Errors from Add or from the rename propagate to the caller. Only a null ListObjects
        /// collection returns null.
        /// </summary>
        internal ListObject CreateListObject(string tablename, Range destination)
        {
            
            var listobjects = this.WorksheetType().InvokeMember("ListObjects", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            if (listobjects == null) return null;

            // Arguments follow ListObjects.Add order: source type, source range, omitted link
            // source, and header flag.
            object[] pars = new object[] { Worksheet.XlListObjectSourceType.xlSrcRange, destination.COMObject, Missing.Value, Worksheet.XlYesNoGuess.xlYes };
            var listobject = listobjects.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, listobjects, pars, StaticCore.Excel.CultureInfo);
            pars = new object[] { tablename };
            listobject.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, listobject, pars, StaticCore.Excel.CultureInfo);
            return new ListObject(listobject);
        }

        /// <summary>
        /// Adds a form button at x and y with a fixed size of 62 by 28. Returns the raw COM button,
        /// or null on failure.
        /// </summary>
        internal object AddButton(double x, double y)
        {
            try
            {
                var buttons = this.WorksheetType().InvokeMember("Buttons", BindingFlags.GetProperty, null, this._worksheet, null, StaticCore.Excel.CultureInfo);
                return buttons.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, buttons, new object[] { x, y, 62, 28 }, StaticCore.Excel.CultureInfo);
            }
            catch { return null; }
        }

        /// <summary>
        /// Gives three views of the same ListObjects collection: raw COM here, ExcelCollection
        /// below, and the ListObjects wrapper after that. Each returns null on failure.
        /// </summary>
        internal object ListObjectsCOMCollection
        {
            get
            {
                try
                {
                    return this.WorksheetType().InvokeMember("ListObjects", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                    return null;
                }

            } 
        }
        internal ExcelCollection<ListObject> ListObjectsCollection
        {
            get
            {
                try
                {
                    return new ExcelCollection<ListObject>(this.WorksheetType().InvokeMember("ListObjects", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception e) { return null; }
                
            }
        }
        internal ListObjects ListObjects
        {
            get
            {
                
                try
                {
                    return new ListObjects(this.WorksheetType().InvokeMember("ListObjects", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception e) { return null;}
            }
        }

        /// <summary>
        /// Evaluates the string form of Expression on this sheet. A COM object result is replaced
        /// by its cell value, and a null value becomes an empty string. Excel error codes that come
        /// back as Int32 are mapped to ExcelDna ExcelError values. Any other result is returned as
        /// it is, and any exception gives an empty string.
        /// </summary>
        internal object Evaluate(object Expression)
        {
            try
            {
                var _e = new object[] {Expression.ToString()};
                var __q = this.WorksheetType().InvokeMember("Evaluate", BindingFlags.InvokeMethod, null, _worksheet, _e, StaticCore.Excel.CultureInfo);
                // COM objects reach .NET as MarshalByRefObject-derived wrappers, so range and name
                // results take this branch while plain values skip it.
                if (__q is MarshalByRefObject)
                {
                    var __r = new Range(__q);
                    object retVal;                    
                    if (__r == null)
                    {
                        var __n = new Name(__q);
                        if (__n == null)
                            retVal = "";
                        else if (__n.RefersToRange == null)
                            retVal = "";
                        else retVal = __n.RefersToRange.Value;
                    }
                    else if (__r.Value == null)
                            retVal = "";
                        else retVal = __r.Value;
                    
                    // A DateTime in year 1900 or earlier is moved one day later, and later dates
                    // stay the same. A one-dimensional object[] gets the same adjustment for each
                    // element.
                    if (retVal is DateTime)
                    {
                        var __dt = (DateTime)retVal;
                        if (__dt.Year <= 1900)
                        {
                            retVal = ((DateTime)retVal).AddDays(1);
                        }
                    }
                    else if (retVal is object[])
                    {
                        for (int k = 0; k < ((object[])retVal).Length; k++)
                        {
                            var c = ((object[])retVal)[k];
                            if (c is DateTime)
                            {
                                var __dt = (DateTime)c;
                                if (__dt.Year <= 1900)
                                {
                                    ((object[])retVal)[k] = ((DateTime)c).AddDays(1);
                                }
                            }

                        }

                        
                    }
                    return retVal;
                    
                }
                else if (__q.Equals(xlCVErrDIV0))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorDiv0;
                }
                else if (__q.Equals(xlCVErrNA))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorNA;
                }
                else if (__q.Equals(xlCVErrNAME))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorName;
                }
                else if (__q.Equals(xlCVErrNULL))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorNull;
                }
                else if (__q.Equals(xlCVErrNUM))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorNum;
                }
                else if (__q.Equals(xlCVErrREF))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorRef;
                }
                else if (__q.Equals(xlCVErrVALUE))
                {
                    return ExcelDna.Integration.ExcelError.ExcelErrorValue;
                }
                return __q;
                


            }
            catch 
            { return ""; }           
        }

        /// <summary>
        /// Wraps UsedRange. No catch, so COM errors propagate.
        /// </summary>
        internal Range UsedRange
        {
            get
            {
                return new Range(this.WorksheetType().InvokeMember("UsedRange", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
            }
        }
        /// <summary>
        /// Wraps the sheet's whole Cells range. COM errors propagate.
        /// </summary>
        internal Range Cells
        {
            get
            {
                return new Range(this.WorksheetType().InvokeMember("Cells", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
            }
        }
        /// <summary>
        /// Reports true when the property cannot be read, so an unreadable sheet looks protected to
        /// callers.
        /// </summary>
        internal bool ProtectContents
        {
            get
            {
                try
                {
                    return (bool)this.WorksheetType().InvokeMember("ProtectContents", BindingFlags.GetProperty, null, this._worksheet, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e) { return true; };
            }
        }
        /// <summary>
        /// Returns true when Excel accepts the call and false on any exception.
        /// </summary>
        internal bool Protect(string password)
        {
            try{
                this.WorksheetType().InvokeMember("Protect", BindingFlags.InvokeMethod, null, _worksheet, new object[] { password}, StaticCore.Excel.CultureInfo);
                return true;
                
            }
            catch{
                return false;
            }
        }
        /// <summary>
        /// Returns false on any exception, for example a wrong password. Otherwise it returns true.
        /// </summary>
        internal bool Unprotect(string password)
        {
            try
            {
                this.WorksheetType().InvokeMember("Unprotect", BindingFlags.InvokeMethod, null, _worksheet, new object[] { password }, StaticCore.Excel.CultureInfo);
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps the owning workbook, or returns null on failure. Decendents and FindRoot list
        /// sibling sheets through it.
        /// </summary>
        internal Workbook Parent
        {
            get
            {
                try
                {
                    return new Workbook( this.WorksheetType().InvokeMember("Parent", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception e)
                {
                    return null;

                }
            }
        }

        /// <summary>
        /// Copies the sheet before WorksheetBefore or after WorksheetAfter. Copy errors are
        /// swallowed by the catch, so the line after it always clears
        /// Functions.InWorksheetCopyMode.
        /// </summary>
        public void Copy(object WorksheetBefore, object WorksheetAfter = null)
        {
            lock (CopyLock)
            {
                try
                {
                    // A null argument becomes Type.Missing, which Excel treats as omitted. With
                    // both omitted, Excel copies the sheet into a new workbook.
                    if (WorksheetBefore == null)
                        WorksheetBefore = System.Type.Missing;
                    if (WorksheetAfter == null)
                        WorksheetAfter = System.Type.Missing;
                    object[] args = new object[] { WorksheetBefore, WorksheetAfter };
                    Functions.InWorksheetCopyMode = true;
                    this.WorksheetType().InvokeMember("Copy", BindingFlags.InvokeMethod, null, _worksheet, args, StaticCore.Excel.CultureInfo);

                }
                catch (Exception e) { }
                Functions.InWorksheetCopyMode = false;

            }
        }
        /// <summary>
        /// Reads every custom property into a name-to-value dictionary through the 1-based _Default
        /// indexer. On any error, including a duplicate name rejected by Add, it returns the
        /// entries collected so far.
        /// </summary>
        internal Dictionary<string,object> CustomProperties()    
        {
            var retval = new Dictionary<string, object>();
            try{
                var WFUNC = this.WorksheetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                int count = Convert.ToInt16(WFUNC.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, WFUNC, null, StaticCore.Excel.CultureInfo));

                for (int i = 0; i < count; i++)
                {
                    var CProp = WFUNC.GetType().InvokeMember("_Default", BindingFlags.GetProperty, null, WFUNC, new object[] {i + 1}, StaticCore.Excel.CultureInfo);
                    var name = CProp.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo).ToString();
                    var value = CProp.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo);
                    retval.Add(name, value);
                }
            }
            catch (Exception e)
            { }
            return retval;
            
        }
        /// <summary>
        /// Collects sheet actions from properties whose names start with mdSheetAction, parsing
        /// each value's XML into a SheetSplit. A failed parse stops the scan and keeps the actions
        /// read before it. A result of the wrong type is added as null.
        /// </summary>
        internal List<Types.SheetSplit> SheetActions()
        {
            var retval = new List<Types.SheetSplit>();
            try
            {
                var WFUNC = this.WorksheetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                int count = Convert.ToInt16(WFUNC.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, WFUNC, null, StaticCore.Excel.CultureInfo));

                for (int i = 0; i < count; i++)
                {
                    var CProp = WFUNC.GetType().InvokeMember("_Default", BindingFlags.GetProperty, null, WFUNC, new object[] { i + 1 }, StaticCore.Excel.CultureInfo);
                    var name = CProp.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo).ToString();
                    var value = CProp.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo);
                    if (name.StartsWith("mdSheetAction"))
                    {
                        var action = Serialize.XmlStringRead(value.ToString(), typeof(Types.SheetSplit)) as Types.SheetSplit;
                        retval.Add(action);
                    }
                }

            }
            catch (Exception e)
            { }
            return retval;

        }

        /// <summary>
        /// Stores the action's XML under its UniqueKey. SetCustomProperty replaces any existing
        /// property with that name. Errors are ignored.
        /// </summary>
        internal void SetSheetAction(Types.SheetSplit sheetaction)
        {
            try
            {
                string value = Serialize.XmlStringWrite(sheetaction);
                this.SetCustomProperty(sheetaction.UniqueKey, value);

            }
            catch (Exception e) { }
        }
        /// <summary>
        /// Deletes the property named by the action's UniqueKey, if one exists. Errors are ignored.
        /// </summary>
        internal void DeleteSheetAction(Types.SheetSplit sheetaction)
        {
            try
            {
                var valueprop = this._getCustomPropertyByName(sheetaction.UniqueKey);
                if(valueprop!= null)
                    valueprop.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, valueprop, null, StaticCore.Excel.CultureInfo);
                

            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Deletes the first property with exactly this name. It does nothing when the name is
        /// absent and ignores errors.
        /// </summary>
        internal void DeleteCustomProperty(string name)
        {
            try
            {
                var valueprop = this._getCustomPropertyByName(name);
                if (valueprop != null)
                    valueprop.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, valueprop, null, StaticCore.Excel.CultureInfo);


            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Updates or adds a property: an existing one with this name gets its Value replaced, and
        /// otherwise a new one is added. Errors are swallowed, so callers cannot tell when a write
        /// failed.
        /// </summary>
        internal void SetCustomProperty(string name, object value)
        {
            try
            {
                var valueprop = this._getCustomPropertyByName(name);

                if (valueprop == null)
                {
                    var _CustProps = this.WorksheetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);

                    _CustProps.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, _CustProps, new object[] { name, value }, StaticCore.Excel.CultureInfo);
                }
                else
                {
                    valueprop.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, valueprop, new object[] {value}, StaticCore.Excel.CultureInfo);

                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Scans the collection linearly through the 1-based _Default indexer and returns the first
        /// property whose name matches exactly, using a case-sensitive ordinal comparison. Returns
        /// null when none matches. COM errors propagate to callers, most of which catch them.
        /// </summary>
        private object _getCustomPropertyByName(string Name)
        {
            var props = this.WorksheetType().InvokeMember("CustomProperties",  BindingFlags.GetProperty, null, this._worksheet, null, StaticCore.Excel.CultureInfo);
            int count = Convert.ToInt16(props.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, props, null, StaticCore.Excel.CultureInfo));
            for (int i = 0; i < count; i++)
            {
                var  _Def = props.GetType().InvokeMember("_Default", BindingFlags.GetProperty, null, props, new object[] { i + 1 }, StaticCore.Excel.CultureInfo);
                if(_Def.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, _Def, null, StaticCore.Excel.CultureInfo).ToString() == Name)
                    return _Def;
            }
            return null;
        }
        /// <summary>
        /// Returns name and value pairs as strings in collection order. A null value throws on
        /// ToString, and the list collected up to that point is returned.
        /// </summary>
        internal List<KeyValuePair<string,string>> GetCustomProperties()
        {
            var val = new List<KeyValuePair<string, string>>();
            try
            {
                var WFUNC = this.WorksheetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                int count = Convert.ToInt16(WFUNC.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, WFUNC, null, StaticCore.Excel.CultureInfo));

                for (int i = 0; i < count; i++)
                {
                    var CProp = WFUNC.GetType().InvokeMember("_Default", BindingFlags.GetProperty, null, WFUNC, new object[] { i + 1 }, StaticCore.Excel.CultureInfo);
                    var name = CProp.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo).ToString();
                    var value = CProp.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo).ToString();
                    val.Add(new KeyValuePair<string,string>(name,value));
                }
            }
            catch{ }
            return val;

        }

        /// <summary>
        /// Lists property names in collection order. No catch, so COM errors reach the caller.
        /// </summary>
        internal  List<string> getCustomPropertyByNames()
        {
            var WFUNC = this.WorksheetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            int count = Convert.ToInt16(WFUNC.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, WFUNC, null, StaticCore.Excel.CultureInfo));
            var val = new List<string>();
            for (int i = 0; i < count; i++)
            {
                var CProp = WFUNC.GetType().InvokeMember("_Default", BindingFlags.GetProperty, null, WFUNC, new object[] { i + 1 }, StaticCore.Excel.CultureInfo);
                var name = CProp.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, CProp, null, StaticCore.Excel.CultureInfo).ToString();
                val.Add(name);
            }
            return val;
            
        }
        /// <summary>
        /// Takes a 0-based index and converts it to the collection's 1-based indexer.
        /// </summary>
        private object _getCustomPropertyByIndex(int index)
        {
            var WFUNC = this.WorksheetType().InvokeMember("CustomProperties", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            return WFUNC.GetType().InvokeMember("_Default", BindingFlags.GetProperty, null, WFUNC, new object[] { index + 1 }, StaticCore.Excel.CultureInfo);
        }

        /// <summary>
        /// Returns the sheet's depth in the ParentGUID tree, recomputed by FindRoot on each read: 0
        /// for a root and 1 for its direct children.
        /// </summary>
        internal int HierarchyTreeLevel
        {
            get{
                int retval;
                var root = FindRoot(out retval);
                return retval;    
            }
        }

        /// <summary>
        /// A missing property reads as Guid.Empty, which FindRoot treats as a root. A stored value
        /// that is not a GUID throws FormatException.
        /// </summary>
        internal Guid ParentGUID
        {
            get
            { 
                var cp = GetCustomProperty("ParentGUID");
                if (cp == null)
                {
                    var guidparent = Guid.Empty;
                    cp = guidparent.ToString();
                }
                return new Guid(cp.ToString());
            }
            set
            {
                SetCustomProperty("ParentGUID", value.ToString());
            }
        }

        /// <summary>
        /// Returns the cached root from RootGuids when one exists for this GUID. Otherwise it runs
        /// FindRoot once and caches the result.
        /// </summary>
        internal Guid RootGUID
        {
            get
            {
                int retval;
                Guid testvalue;
                if (RootGuids.TryGetValue(GUID, out testvalue))
                {
                    return testvalue;
                }

                var testval = FindRoot(out retval);
                RootGuids.Add(GUID, testval);
                return testval; 

            }
        }

        /// <summary>
        /// Depth-first pre-order: each child is followed by all of its own descendants. For
        /// example, if A has children B and C and B has child D, the result is B, D, C, given that
        /// B precedes C in the workbook. Every call reads custom properties on all sheets at every
        /// level.
        /// </summary>
        internal List<Worksheet> Decendents
        {
            get
            {
                var retval = new List<Worksheet>();
                foreach (var child in Parent.Worksheets.Where(o => o.ParentGUID == this.GUID).ToList())
                {
                    retval.Add(child);
                    retval.AddRange(child.Decendents);
                }
                return retval;
            }
        }
        /// <summary>
        /// Follows ParentGUID links up to the top ancestor and counts the hops in level. For
        /// example, if C's parent is B and B's parent is A, which has no parent, then from C the
        /// walk reaches B at level 1 and A at level 2. A's empty parent ends the loop, so it
        /// returns A with level 2.
        /// </summary>
        internal Guid FindRoot(out int level)
        {
            var wb = this.Parent;
            level = 0;

            // Takes a single snapshot of every sheet's name and GUIDs. Reading each GUID may
            // create and store one on any sheet that lacks it.
            var wbpairs = wb.Worksheets.Select(o => new { o.Name, o.GUID, o.ParentGUID }).ToList();
            // A sheet without a parent is its own root, at level 0.
            if (ParentGUID == Guid.Empty)
                return GUID;

            var RootGuid = this.GUID;

            Guid SearchNode = this.GUID;
            while (SearchNode != Guid.Empty)
            {
                // A parent GUID that matches no sheet gives Guid.Empty from FirstOrDefault, which
                // ends the walk with the last ancestor found as the root.
                SearchNode = wbpairs.Where(o => o.GUID == SearchNode).Select(o => o.ParentGUID).FirstOrDefault() ;

                if (SearchNode == Guid.Empty)
                {
                    break;
                }
                else
                {
                    RootGuid = SearchNode;
                    level++;
                }
                    
                
            }
            return RootGuid;
        }

        /// <summary>
        /// Reads the GUID from the custom property once and caches it in _GUID.
        /// </summary>
        internal Guid GUID
        {
            get
            {
                if (_GUID != Guid.Empty)
                    return _GUID;

                var cp = GetCustomProperty("GUID");
                if (cp == null)
                {
                    // When the sheet has no GUID property, the first read creates a new GUID and
                    // stores it, so reading this property can write to the sheet.
                    _GUID = Guid.NewGuid();
                    SetCustomProperty("GUID", _GUID.ToString());

                }
                else
                {
                    _GUID = new Guid(cp.ToString());
                }

                return _GUID;

            }
        }

        internal double GetSheetRecalcTimeSec()
        {
            var value = GetCustomProperty("mdSheetRecalcTimeSec");
            if (value == null)
                return 0;
            return Convert.ToDouble(value);
        }
        /// <summary>
        /// Returns the value of the first property with this name, or null when it is absent or any
        /// error occurs. Callers cannot tell a failed read from a missing property.
        /// </summary>
        internal object GetCustomProperty(string name)
        {
            try
            {

                var _name = this._getCustomPropertyByName(name);
                if (_name != null)
                    return (_name.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, _name, null, StaticCore.Excel.CultureInfo));

                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Shows the given number of outline row levels and leaves column levels omitted. Errors
        /// are ignored.
        /// </summary>
        internal void OutlineShowRowLevels(int rowlevels)
        {
            try
            {

                var outline = this.WorksheetType().InvokeMember("OutLine", BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);
                outline.GetType().InvokeMember("ShowLevels", System.Reflection.BindingFlags.InvokeMethod, null, outline, new object[] { rowlevels, Type.Missing }, StaticCore.Excel.CultureInfo);
            }
            catch{}
        }

        /// <summary>
        /// Static, so the type read from the first wrapper that asks is reused by every instance,
        /// which saves a GetType call per member access.
        /// </summary>
        static Type _worksheetType = null;
        private Type WorksheetType()
        {

            if (_worksheetType == null)
            {
                _worksheetType = this._worksheet.GetType();
            }
            return _worksheetType;
        }

        /// <summary>
        /// Reads the tab color as an Int32 and returns 0 on failure. Failed writes are ignored.
        /// </summary>
        internal Int32 TabColor
        {
            get 
            {
                try
                {
                    var tab = this.WorksheetType().InvokeMember("Tab", System.Reflection.BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);


                    return Convert.ToInt32(tab.GetType().InvokeMember("Color", System.Reflection.BindingFlags.GetProperty, null, tab, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception e)
                {
                    return 0;
                }
                
            }
            set
            {
                try
                {
                    var tab = WorksheetType().InvokeMember("Tab", System.Reflection.BindingFlags.GetProperty, null, _worksheet, null, StaticCore.Excel.CultureInfo);


                    tab.GetType().InvokeMember("Color", System.Reflection.BindingFlags.SetProperty, null, tab, new object[] {value }, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                { }                
 
            }
        }

        /// <summary>
        /// Resolves a reference string through the sheet's Range property. When that fails and the
        /// Excel version is 11, it tries a table-and-column lookup instead. Any other failure
        /// returns null.
        /// </summary>
        internal Range Range(string CellRef)
        {
            try
            {
                var args = new object[] { CellRef };
                return new Range(WorksheetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, _worksheet, args, StaticCore.Excel.CultureInfo));
            }
            catch (Exception e)
            {
                if (StaticCore.Excel.Version == 11)
                {
                    try
                    {
                        //[md_controls2][ms_DataID]

                        var dd = CellRef.Split((new char[] { '[', ']' }));
                        // For example, "Sales[Qty]" splits into "Sales", "Qty" and an empty
                        // trailing piece, and the first two become the table and column names.
                        var listname = dd[0];
                        var column = dd[1];
                        var lo = this.ListObjects.Item(listname);
                        foreach (var item in lo.ListColumnCollection)
                        {
                            if (item.Name == column)
                            {
                                // Narrows the data body to its first column, then shifts it right
                                // by index - 1. For a column with index 3, that is a shift of 2,
                                // which lands on that column's data cells.
                                return lo.DataBodyRange.Resize(null,1).Offset(null,item.index - 1);
                            }
                        }
                    }
                    catch { }
                }
                return null;
            }
        }

        /// <summary>
        /// Takes 1-based row and column numbers as Cells expects them, and returns null on failure.
        /// </summary>
        internal Range NewRange(int row, int col)
        {
            try
            {
                var args = new object[] { row, col };
                return new Range(WorksheetType().InvokeMember("Cells", System.Reflection.BindingFlags.GetProperty, null, _worksheet, args, StaticCore.Excel.CultureInfo));


            }
            catch (Exception e)
            { return null; }
        }
        /// <summary>
        /// Takes 0-based row and column numbers and adds 1 to each, so Range(0, 0) is the same cell
        /// as NewRange(1, 1).
        /// </summary>
        internal Range Range(int row, int col)
        {
            try
            {
                var args = new object[] { row + 1, col + 1 };
                return new Range(WorksheetType().InvokeMember("Cells", System.Reflection.BindingFlags.GetProperty, null, _worksheet, args, StaticCore.Excel.CultureInfo));

           
            }catch(Exception e)
            { return null; }
        }

        /// <summary>
        /// Makes this the active sheet. Failures are ignored.
        /// </summary>
        internal void Activate()
        {
            try
            {
                 WorksheetType().InvokeMember("Activate", System.Reflection.BindingFlags.InvokeMethod, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            }
            catch(Exception e)
            {
            }
        }
        /// <summary>
        /// Removes tracer arrows from the sheet. Failures are ignored.
        /// </summary>
        internal void ClearArrows()
        {
            try
            {
                WorksheetType().InvokeMember("ClearArrows", System.Reflection.BindingFlags.InvokeMethod, null, _worksheet, null, StaticCore.Excel.CultureInfo);
            }
            catch { ;}
        }
        /// <summary>
        /// Becomes true after the first Dispose, so the release runs only once.
        /// </summary>
        private bool disposed = false;

        public void Dispose()
        {
            this.Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the COM object through Disposable.Release and sets the reference to null on the
        /// first call only. Later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                if (_worksheet != null)
                {
                    Disposable.Release(_worksheet);
                    

                }

                // Note disposing has been done.
                _worksheet = null;
                this.disposed = true;

            }
        }

    }
}
