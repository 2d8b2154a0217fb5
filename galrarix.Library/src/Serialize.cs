/*
 * Converts objects to and from files, byte arrays and strings in three formats: BinaryFormatter or
 * the NxBinaryFormatter "fast" formatter, XmlSerializer XML, and DataContractJsonSerializer JSON.
 * The file methods retry on failure. They close the stream, log through galrarix.Debug.Log, sleep
 * and try again up to ten times before throwing an exception whose message joins the first error's
 * messages with the method name, type and file name. The array and XML-binary variants can pass
 * their output through Zip.CompressMemory, either always or only above a byte threshold, and the
 * caller must hand the matching flag back to the read method. XML strings are written without
 * namespace declarations and turned into UTF-16 bytes. The XML-to-JSON helpers build JSON either
 * with Json.NET or with a recursive converter that groups repeated child names into arrays.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections;
using System.Xml.Linq;
using galrarix.Library.SerializeFast.Native.Formatters;
using galrarix.Library.SerializeFast.Native;

namespace galrarix.Library
{
    /// <summary>
    /// Serialization methods; including methods for handling byte arrays, binary files and xml files
    /// </summary>
    public class Serialize
    {
        #region XML or Json

        /// <summary>
        /// converts the buffer to bytes; XML uses the encoding named in its declaration (null if none), JSON uses UTF-8
        /// </summary>
        public static byte[] XmlOrJsonConvertToByte(string jsonOrXml)
        {
            // Stays null for empty input and for an XML header with no encoding attribute, so
            // callers must be ready for a null array rather than an empty one.
            byte[] returnValue = null;

            // Both null and "" return null, never a zero-length array.
            if (jsonOrXml == null || jsonOrXml.Length == 0)
            {
                return returnValue;
            }

            // Only the text Strings.MidZ returns for offset 0 and length 100 is tested, and it
            // must begin exactly with the XML declaration.
            if (Strings.MidZ(jsonOrXml, 0, 100).StartsWith("<?xml"))
            {
                string encoding;
                // FindBlock looks for the text between encoding=" and the next quote. For a
                // declaration naming utf-16, "utf-16" goes to Strings.EncodingGet, and the whole
                // string, declaration included, is encoded with the encoding it returns.
                if (Strings.FindBlock("encoding=\"", "\"", ref jsonOrXml, out _, out encoding))
                {
                    returnValue = Strings.EncodingGet(encoding).GetBytes(jsonOrXml);
                }
                // XML whose declaration has no encoding attribute returns null here instead of
                // falling back to UTF-8.
                return returnValue;
            }
            // Anything that does not start with the XML declaration, JSON or not, is encoded as
            // UTF-8. For example "{}" gives the two bytes 0x7B 0x7D.
            returnValue = System.Text.Encoding.UTF8.GetBytes(jsonOrXml);
            return returnValue;
        }

        /// <summary>
        /// returns the true if starts with <?xml
        /// </summary>
        public static bool IsXml(string jsonOrXml)
        {
            // Null and empty strings are reported as not XML, so XmlOrJsonStringRead sends them to
            // the JSON reader.
            if (jsonOrXml == null || jsonOrXml.Length == 0)
            {
                return false;
            }
            // Only a string whose very first characters are "<?xml" counts. Leading whitespace, a
            // byte-order-mark character or an XML document without a declaration are all classed
            // as not XML.
            if (jsonOrXml.StartsWith("<?xml"))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Serializer Cache

        /// <summary>
        /// Cached XmlSerializer instances to improve performance.
        /// The key is a combination of Type and code as strings
        /// and the value is the instance of the serializer
        /// </summary>
        public static Hashtable _serializerCache = new Hashtable();

        #endregion


        #region Serialize (SERIALIZE FAST)

        /// <summary>
        /// Passes the type and its fixed id straight to the default NxFormatterServices instance.
        /// The id is a short, so it must lie in -32768..32767, and this method adds no duplicate
        /// check of its own.
        /// </summary>
        public static void Register(Type type, short fixedID)
        {
            galrarix.Library.SerializeFast.Native.NxFormatterServices.Default.RegisterKnownType(type, fixedID);
        }

        #endregion

        #region Binary Array
        /// <summary>
        /// Writes objToBinary to filename with BinaryFormatter. The first attempt runs in the try
        /// block, and any failure leads to up to ten further attempts in the catch block.
        /// </summary>
        public static void BinaryFileWrite(string filename, object objToBinary)
        {
            FileStream filestream = null;
            try
            {
                // FileMode.Create truncates an existing file, and FileShare.None keeps every other
                // handle out until this stream closes. If another process has the file open, this
                // line throws and control moves to the retry loop.
                filestream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                BinaryFormatter binaryformatter = new BinaryFormatter();
                // The Simple assembly style records only the assembly's simple name in the stream,
                // so the file can still be read after the writing assembly's version changes.
                binaryformatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                binaryformatter.Serialize(filestream, objToBinary);
                // Returning runs the finally block, which closes the stream and so writes any
                // buffered bytes to the file.
                return;
            }
            catch (System.Exception error)
            {
                // Ten retries, i = 0..9, each waiting before it tries: 1 s for i < 3 and 3 s
                // afterwards. A file that stays locked costs 3×1 + 7×3 = 24 s of sleeping before
                // the exception is thrown.
                for (var i = 0; i <= 9; i++)
                {
                    try
                    {
                        // Closes the previous stream, including one opened by a failed retry.
                        // Without this, the next FileShare.None open would fail against this
                        // method's own handle.
                        if (filestream != null) { filestream.Close(); }
                        // Retries 0..6 are logged as information and 7..9 as warnings. Every entry
                        // carries the first error's message, not the latest one.
                        if (i < 7)
                        {
                            galrarix.Debug.Log.Information("BinaryFileWrite Retry:" + i.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        else
                        {
                            galrarix.Debug.Log.Warning("BinaryFileWrite Retry:" + i.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        if (i < 3)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(3000);
                        }
                        // Reopening with FileMode.Create discards whatever a failed attempt wrote,
                        // so half-written data never survives a successful retry.
                        filestream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                        BinaryFormatter textformatter = new BinaryFormatter();
                        textformatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                        textformatter.Serialize(filestream, objToBinary);
                        return;
                    }
                    catch
                    { }
                }
                // Reached only after all ten retries fail. The first failure's message, and its
                // inner exception's message one level deep, are copied into the new exception's
                // text together with the runtime type and the file name.
                if (error.InnerException == null)
                {
                    throw new System.Exception(error.Message + "\r\n\r\nFailed in BinaryFileWrite" + "\r\nType=" + objToBinary.GetType().FullName + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(error.Message + "\r\n" + error.InnerException.Message + "\r\nFailed in BinaryFileWrite" + "\r\nType=" + objToBinary.GetType().FullName + "\r\nFilename=" + filename);
                }
            }
            finally
            {
                // Runs on every exit, including the returns inside the try block and the retry
                // loop, so the last stream opened is always closed.
                if (filestream != null) { filestream.Close(); }
            }
        }


        /// <summary>
        /// Uses the same retry scheme as the two-argument overload. The fast flag selects
        /// NxBinaryFormatter instead of BinaryFormatter, for the first attempt and for every retry.
        /// </summary>
        public static void BinaryFileWrite(string filename, object objToBinary, bool fast)
        {
            FileStream filestream = null;
            try
            {
                filestream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                if (fast)
                {
                    // The assembly-format setting applies only to the BinaryFormatter branch;
                    // NxBinaryFormatter is used with its defaults.
                    NxBinaryFormatter fastbinaryformatter = new NxBinaryFormatter();
                    fastbinaryformatter.Serialize(filestream, objToBinary);
                }
                else
                {
                    BinaryFormatter binaryformatter = new BinaryFormatter();
                    binaryformatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    binaryformatter.Serialize(filestream, objToBinary);
                }
                return;
            }
            catch (System.Exception error)
            {
                // Each retry repeats the formatter choice made by the caller. Timing and log
                // levels are the same as in the two-argument overload: 1 s then 3 s waits, and
                // warnings from retry 7 on.
                for (var i = 0; i <= 9; i++)
                {
                    try
                    {
                        if (filestream != null) { filestream.Close(); }
                        if (i < 7)
                        {
                            // The log title includes the fast flag, so an entry shows which
                            // formatter was in use when the write failed.
                            galrarix.Debug.Log.Information("BinaryFileWrite Retry:" + i.ToString() + " Fast:" + fast.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        else
                        {
                            galrarix.Debug.Log.Warning("BinaryFileWrite Retry:" + i.ToString() + " Fast:" + fast.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        if (i < 3)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(3000);
                        }
                        filestream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                        if (fast)
                        {
                            NxBinaryFormatter fastbinaryformatter = new NxBinaryFormatter();
                            fastbinaryformatter.Serialize(filestream, objToBinary); 
                        }
                        else
                        {
                            BinaryFormatter binaryformatter = new BinaryFormatter();
                            binaryformatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                            binaryformatter.Serialize(filestream, objToBinary);
                        }
                        return;
                    }
                    catch
                    { }
                }
                if (error.InnerException == null)
                {
                    throw new System.Exception(error.Message + "\r\n\r\nFailed in BinaryFileWrite" + "\r\nType=" + objToBinary.GetType().FullName + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(error.Message + "\r\n" + error.InnerException.Message + "\r\nFailed in BinaryFileWrite" + "\r\nType=" + objToBinary.GetType().FullName + "\r\nFilename=" + filename);
                }
            }
            finally
            {
                if (filestream != null) { filestream.Close(); }
            }
        }


        /// <summary>
        /// Reads back a file written with BinaryFormatter. The result has whatever runtime type the
        /// stream records, and the caller must cast it.
        /// </summary>
        public static object BinaryFileRead(string filename)
        {
            FileStream filestream = null;
            try
            {
                BinaryFormatter objBinaryFormatter = new BinaryFormatter();
                // FileShare.Read lets other readers open the file at the same time. Opening fails
                // while a writer holds it with FileShare.None, and that failure is what the retry
                // loop waits out.
                filestream = new FileStream(filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                Object objObjToBinary = objBinaryFormatter.Deserialize(filestream);
                return objObjToBinary;
            }
            catch (System.Exception error)
            {
                for (var i = 0; i <= 9; i++)
                {
                    try
                    {
                        if (filestream != null) { filestream.Close(); }
                        // Unlike the write methods, retries 0..7 are logged as information and
                        // only retries 8 and 9 as warnings.
                        if (i <= 7)
                        {
                            galrarix.Debug.Log.Information("BinaryFileRead Retry:" + i.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        else
                        {
                            galrarix.Debug.Log.Warning("BinaryFileRead Retry:" + i.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        if (i < 3)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(3000);
                        }
                        // Each retry creates a new formatter and a new stream positioned at the
                        // start of the file, so nothing read by the failed attempt carries over.
                        BinaryFormatter objBinaryFormatter = new BinaryFormatter();
                        filestream = new FileStream(filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                        Object objObjToBinary = objBinaryFormatter.Deserialize(filestream);
                        return objObjToBinary;
                    }
                    catch
                    { }
                }
                // The thrown message names the file but not a type, because the type is not known
                // until deserialization succeeds.
                if (error.InnerException == null)
                {
                    throw new System.Exception(error.Message + "\r\n\r\nFailed in BinaryFileRead" + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(error.Message + "\r\n" + error.InnerException.Message + "\r\nFailed in BinaryFileRead" + "\r\nFilename=" + filename);
                }
            }
            finally
            {
                if (filestream != null) { filestream.Close(); }
            }
        }

        /// <summary>
        /// The fast flag picks the reader: NxBinaryFormatter when true, BinaryFormatter otherwise.
        /// Any failing read goes through the same ten timed retries before throwing.
        /// </summary>
        public static object BinaryFileRead(string filename, bool fast)
        {
            FileStream filestream = null;
            try
            {
                // The file is opened before the formatter is chosen, so a locked or missing file
                // fails here for either formatter.
                filestream = new FileStream(filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                if (fast)
                {
                    NxBinaryFormatter fastbinaryformatter = new NxBinaryFormatter();
                    object returnValue = fastbinaryformatter.Deserialize(filestream);
                    return returnValue;
                }
                else
                {
                    BinaryFormatter binaryformatter = new BinaryFormatter();
                    var returnValue = binaryformatter.Deserialize(filestream);
                    return returnValue;
                }
            }
            catch (System.Exception error)
            {
                for (var i = 0; i <= 9; i++)
                {
                    try
                    {
                        if (filestream != null) { filestream.Close(); }
                        // Log levels follow the other read method: information up to retry 7, then
                        // warnings.
                        if (i <= 7)
                        {
                            galrarix.Debug.Log.Information("BinaryFileRead Retry:" + i.ToString() + " Fast:" + fast.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        else
                        {
                            galrarix.Debug.Log.Warning("BinaryFileRead Retry:" + i.ToString() + " Fast:" + fast.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        if (i < 3)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(3000);
                        }
                        // A BinaryFormatter is created on every retry but is used only when fast
                        // is false; the fast branch returns before reaching it.
                        BinaryFormatter objBinaryFormatter = new BinaryFormatter();
                        filestream = new FileStream(filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                        if (fast)
                        {
                            NxBinaryFormatter fastbinaryformatter = new NxBinaryFormatter();
                            return fastbinaryformatter.Deserialize(filestream);
                        }
                        var returnValue = objBinaryFormatter.Deserialize(filestream);
                        return returnValue;
                    }
                    catch
                    { }
                }
                if (error.InnerException == null)
                {
                    throw new System.Exception(error.Message + "\r\n\r\nFailed in BinaryFileRead" + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(error.Message + "\r\n" + error.InnerException.Message + "\r\nFailed in BinaryFileRead" + "\r\nFilename=" + filename);
                }
            }
            finally
            {
                if (filestream != null) { filestream.Close(); }
            }
        }

        #endregion

        #region Filestream-Array
        /// <summary>
        /// File.WriteAllBytes creates or overwrites the file with exactly the bytes of fileBuffer.
        /// Unlike BinaryFileWrite there is no retry, and a single failure is rethrown at once.
        /// </summary>
        public static void BinaryFileWriteAsByteArray(string filename, byte[] fileBuffer)
        {
            try
            {
                System.IO.File.WriteAllBytes(filename, fileBuffer);
            }
            catch (Exception e)
            {
                // Wraps the message text the same way as the other methods. Only the exception's
                // message and its first inner message are kept.
                if (e.InnerException == null)
                {
                    throw new System.Exception(e.Message + "\r\n\r\nFailed in BinaryFileWriteAsByteArray" + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in BinaryFileWrite" + "\r\nFilename=" + filename);
                }
            }
        }


        /// <summary>
        /// Reads the whole file into memory in one call, with no retry and no sharing options of
        /// its own.
        /// </summary>
        public static byte[] BinaryFileReadAsByteArray(string filename)
        {
            try
            {
                return System.IO.File.ReadAllBytes(filename);
            }
            catch (Exception e)
            {
                if (e.InnerException == null)
                {
                    throw new System.Exception(e.Message + "\r\n\r\nFailed in BinaryFileReadAsByteArray" + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in BinaryFileReadAsByteArray" + "\r\nFilename=" + filename);
                }
            }
        }
        #endregion

        #region Binary Array
        /// <summary>
        /// Serializes into a MemoryStream. Unlike BinaryFileWrite, the BinaryFormatter here keeps
        /// its default (full) assembly format, so the bytes record the full assembly name.
        /// </summary>
        public static byte[] BinaryArrayWrite(object objToBinary, bool fast)
        {
            MemoryStream memory = null;
            try
            {
                memory = new MemoryStream();
                if (fast)
                {
                    NxBinaryFormatter fastbinaryformatter = new NxBinaryFormatter();
                    fastbinaryformatter.Serialize(memory, objToBinary); 
                }
                else
                {
                    BinaryFormatter binaryformatter = new BinaryFormatter();
                    binaryformatter.Serialize(memory, objToBinary);
                }
                memory.Seek(0, System.IO.SeekOrigin.Begin);
                memory.Position = 0;
                // ToArray copies the stream's whole contents into a new array, so the result stays
                // valid after the finally block closes the stream.
                return memory.ToArray();
            }
            catch (Exception e)
            {
                if (e.InnerException == null)
                {
                    // The message names the runtime type of the object whose serialization failed.
                    throw new System.Exception(e.Message + "\r\n\r\nFailed in BinaryArrayWrite" + "\r\nType=" + objToBinary.GetType().FullName);
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in BinaryArrayWrite" + "\r\nType=" + objToBinary.GetType().FullName);
                }
            }
            finally
            {
                // Runs on success and failure alike. The returned array has already been copied
                // out, so closing the stream does not affect it.
                if (memory != null)
                {
                    memory.Flush();
                    memory.Close();
                }
            }
        }


        /// <summary>
        /// The compressed flag is set only when the uncompressed length is strictly greater than
        /// compressWhenExceeds. With a threshold of 1024, a 1500-byte result is compressed and
        /// flagged, while a 1024-byte result is returned as is. A negative threshold compresses
        /// everything. Pass the flag to BinaryArrayRead(byte[], bool, bool).
        /// </summary>
        public static byte[] BinaryArrayWrite(object objToBinary, int compressWhenExceeds, bool fast, out bool compressed)
        {
            compressed = false;
            var byteArray = BinaryArrayWrite(objToBinary, fast);
            if (byteArray.Length > compressWhenExceeds)
            {
                compressed = true;
                return Zip.CompressMemory(byteArray);
            }
            else
            {
                return byteArray;
            }
        }

        /// <summary>
        /// Compresses or not as the caller says. The returned array carries no flag from this
        /// method, so the caller must remember compressData and pass it as compressed when reading.
        /// </summary>
        public static byte[] BinaryArrayWrite(object objToBinary, bool compressData, bool fast)
        {
            if (compressData)
            {
                return Zip.CompressMemory(BinaryArrayWrite(objToBinary, fast));
            }
            else
            {
                return BinaryArrayWrite(objToBinary, fast);
            }
        }


        /// <summary>
        /// The MemoryStream wraps byteStream rather than a copy, so the caller's array is read in
        /// place. A null array makes the constructor throw ArgumentNullException, which is caught
        /// and rethrown wrapped.
        /// </summary>
        public static object BinaryArrayRead(byte[] byteStream, bool fast)
        {
            MemoryStream memory = null;
            try
            {
                memory = new MemoryStream(byteStream);
                if (fast)
                {
                    // The fast flag must select the same formatter family that BinaryArrayWrite
                    // used for these bytes.
                    NxBinaryFormatter fastbinaryformatter = new NxBinaryFormatter();
                    memory.Seek(0, System.IO.SeekOrigin.Begin);
                    memory.Position = 0;
                    return fastbinaryformatter.Deserialize(memory);
                }
                else
                {
                    BinaryFormatter binaryformatter = new BinaryFormatter();
                    memory.Seek(0, System.IO.SeekOrigin.Begin);
                    memory.Position = 0;
                    return binaryformatter.Deserialize(memory);
                }
            }
            catch (Exception e)
            {
                if (e.InnerException == null)
                {
                    // No type is named because deserialization did not complete. Only the messages
                    // survive, not the original exception object.
                    throw new System.Exception(e.Message + "\r\n\r\nFailed in BinaryArrayRead" + "\r\n");
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in BinaryArrayRead" + "\r\n");
                }
            }
            finally
            {
                if (memory != null)
                {
                    memory.Flush();
                    memory.Close();
                }
            }
        }

        /// <summary>
        /// compressed must be the flag produced by the writing overload. When it is true,
        /// Zip.DecompressMemory runs first and its output is deserialized with the formatter chosen
        /// by fast.
        /// </summary>
        public static object BinaryArrayRead(byte[] byteStream, bool compressed, bool fast)
        {
            if (compressed)
            {
                return BinaryArrayRead(Zip.DecompressMemory(byteStream), fast);
            }
            else
            {
                return BinaryArrayRead(byteStream, fast);
            }
        }

        #endregion

        #region Xml
        /// <summary>
        /// Serializes with an XmlSerializer built for the object's runtime type. It writes through
        /// a StreamWriter that creates or overwrites the file as UTF-8 text.
        /// </summary>
        public static void XmlFileWrite(string filename, object objToXml)
        {
            bool doEmptyNamespace = false;
            StreamWriter streamwriter = null;
            XmlSerializer xmlserializer = null;
            try
            {
                // The serializer is built once, before the first attempt, and every retry reuses
                // it.
                xmlserializer = new XmlSerializer(objToXml.GetType());
                streamwriter = new StreamWriter(filename);

                if (!doEmptyNamespace)
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                    // adding its xmlns:xsi and xmlns:xsd declarations to the root element.
                    ns.Add("", "");
                    xmlserializer.Serialize(streamwriter, objToXml, ns);
                }
                else
                {
                    xmlserializer.Serialize(streamwriter, objToXml);
                }
                // Returning runs the finally block, which closes the writer and flushes the
                // buffered text to the file.
                return;
            }
            catch (Exception error)
            {
                // Ten retries with the same timing and log levels as BinaryFileWrite: 1 s for the
                // first three, then 3 s, and warnings from retry 7 on.
                for (var i = 0; i <= 9; i++)
                {
                    try
                    {
                        // Releases the handle left by the previous attempt before the file is
                        // opened again.
                        if (streamwriter != null) { streamwriter.Close(); }
                        if (i < 7)
                        {
                            galrarix.Debug.Log.Information("XmlFileWrite Retry:" + i.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        else
                        {
                            galrarix.Debug.Log.Warning("XmlFileWrite Retry:" + i.ToString(), filename + "\r\n" + error.Message, 333);
                        }
                        if (i < 3)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(3000);
                        }
                        // The new StreamWriter overwrites whatever a failed attempt left in the
                        // file.
                        streamwriter = new StreamWriter(filename);
                        if (!doEmptyNamespace)
                        {
                            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                            ns.Add("", "");
                            xmlserializer.Serialize(streamwriter, objToXml, ns);
                        }
                        else
                        {
                            xmlserializer.Serialize(streamwriter, objToXml);
                        }
                        // Closing inside the try block means a failure while flushing the last
                        // bytes counts as a failed attempt and moves to the next retry. Closing
                        // again in finally has no further effect.
                        if (streamwriter != null) { streamwriter.Close(); }
                        return;
                    }
                    catch
                    { }
                }
                // After the tenth failure, the first error's message is thrown together with the
                // type and file name.
                if (error.InnerException == null)
                {
                    throw new System.Exception(error.Message + "\r\n\r\nFailed in XmlFileWrite" + "\r\nType=" + objToXml.GetType().FullName + "\r\nFilename=" + filename);
                }
                else
                {
                    throw new System.Exception(error.Message + "\r\n" + error.InnerException.Message + "\r\nFailed in XmlFileWrite" + "\r\nType=" + objToXml.GetType().FullName + "\r\nFilename=" + filename);
                }
            }
            finally
            {
                if (streamwriter != null) { streamwriter.Close(); }
            }
        }


        /// <summary>
        /// Tries progressively looser reads: a direct stream parse, then the whole file as text
        /// through XmlStringRead, then the text with &amp;#x1; references replaced by spaces, then
        /// ten timed re-reads. Only the first error's message ends up in the final exception.
        /// </summary>
        public static object XmlFileRead(string filename, Type isType)
        {
            FileStream filestream = null;
            try
            {
                // The stream parse lets the XML reader choose the encoding from the byte-order
                // mark or the declaration.
                XmlSerializer xmlserializer = new XmlSerializer(isType);
                filestream = new FileStream(filename, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                object returnValue = xmlserializer.Deserialize(filestream);
                return returnValue;
            }
            catch (Exception e)
            {
                // Starts empty so that, if reading the file fails below, the replacement step has
                // nothing to change and passes "" on.
                string buffer = "";
                try
                {
                    if (filestream != null) { filestream.Close(); }
                    // Reading the file as text sends it through XmlStringRead, which has its own
                    // &#x1; fallback. StreamReader uses UTF-8 unless a byte-order mark says
                    // otherwise.
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        buffer = sr.ReadToEnd();
                        return XmlStringRead(buffer, isType);
                    }
                }
                catch
                {
                    try
                    {
                        // Each "&#x1;" character reference becomes a space. An empty buffer skips
                        // this step, and the call below then fails at once, leading into the
                        // retries.
                        if (buffer != null && buffer.Length > 0)
                        {
                            buffer = buffer.Replace("&#x1;", " ");
                        }
                        return XmlStringRead(buffer, isType);
                    }
                    catch
                    {
                        // Each of the ten retries logs the first error, waits (1 s for i < 3, 3 s
                        // after), then re-reads the whole file and parses it. This covers a file
                        // that was locked or still being written during the earlier tries.
                        for (var i = 0; i <= 9; i++)
                        {
                            try
                            {
                                if (i < 7)
                                {
                                    galrarix.Debug.Log.Information("XmlFileRead Retry:" + i.ToString(), filename + "\r\n" + e.Message, 333);
                                }
                                else
                                {
                                    galrarix.Debug.Log.Warning("XmlFileRead Retry:" + i.ToString(), filename + "\r\n" + e.Message, 333);
                                }
                                if (i < 3)
                                {
                                    System.Threading.Thread.Sleep(1000);
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(3000);
                                }
                                if (filestream != null) { filestream.Close(); }
                                using (StreamReader sr = new StreamReader(filename))
                                {
                                    buffer = sr.ReadToEnd();
                                    return XmlStringRead(buffer, isType);
                                }
                            }
                            catch
                            { }
                        }
                        // The message uses e, the failure of the first stream parse, not any of
                        // the later text-based attempts.
                        if (e.InnerException == null)
                        {
                            throw new System.Exception(e.Message + "\r\nFailed in XmlFileRead" + "\r\nType=" + isType.FullName + "\r\nFilename=" + filename);
                        }
                        else
                        {
                            throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in XmlFileRead" + "\r\nType=" + isType.FullName + "\r\nFilename=" + filename);
                        }
                    }
                }
            }
            finally
            {
                // Closes the stream on every path. Closing a stream that was already closed in the
                // catch block has no further effect.
                if (filestream != null) { filestream.Close(); }
            }
        }

        /// <summary>
        /// Parses XML from a byte array. The reader takes the encoding from a byte-order mark or
        /// the declaration. There are no retries and no &amp;#x1; fallback here.
        /// </summary>
        public static object XmlFileRead(byte[] fileBuffer, Type isType)
        {
            try
            {
                // A null fileBuffer throws ArgumentNullException here, which is caught and
                // rethrown with the type name in the message.
                MemoryStream memoryStream = new MemoryStream(fileBuffer);
                XmlSerializer xmlserializer = new XmlSerializer(isType);
                var returnValue = xmlserializer.Deserialize(memoryStream);
                return returnValue;
            }
            catch (Exception e)
            {
                if (e.InnerException == null)
                {
                    throw new System.Exception(e.Message + "\r\nFailed in XmlFileRead from byte array" + "\r\nType=" + isType.FullName);
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in XmlFileRead" + "\r\nType=" + isType.FullName);
                }
            }
        }

        #endregion


        #region Xml String and Binary
        /// <summary>
        /// Reuses an XmlSerializer from _serializerCache keyed by the pair (runtime type,
        /// cacheKeyCode). A null or empty code falls back to the type's name, so callers that pass
        /// no code share one serializer per type.
        /// </summary>
        public static string XmlStringWriteCached(object objToXml, string cacheKeyCode)
        {
            if (cacheKeyCode == null || cacheKeyCode.Length == 0)
            {
                cacheKeyCode = objToXml.GetType().ToString();
            }
            // Tuple<Type, string> compares by value, so a new tuple with the same type and code
            // finds the earlier entry. The same type with two different codes gets two separate
            // serializers.
            var cacheKey = new Tuple<Type, string>(objToXml.GetType(), cacheKeyCode);

            // The first lookup runs without the lock, because Hashtable allows many readers
            // alongside a single writer. The lock below makes writers take turns.
            var serializer = _serializerCache[cacheKey] as XmlSerializer;

            if (serializer == null)
            {
                lock (_serializerCache)
                {
                    // Checked again inside the lock because another thread may have added the
                    // entry between the unlocked read and taking the lock. Without this check, Add
                    // would throw on the duplicate key.
                    serializer = (XmlSerializer)_serializerCache[cacheKey];
                    if (serializer == null)
                    {
                        serializer = new XmlSerializer(objToXml.GetType());
                        _serializerCache.Add(cacheKey, serializer);
                    }
                }
            }
            try
            {
                var stringWriter = new StringWriter();
                // An XmlWriter over a StringWriter takes the writer's UTF-16 encoding, so the kept
                // declaration names utf-16, matching the UnicodeEncoding in XmlBinaryWriteCached.
                // Indent = false keeps the output on one line.
                using (var writer = XmlWriter.Create(stringWriter, new XmlWriterSettings { OmitXmlDeclaration = false, Indent = false }))
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                    ns.Add("", "");   //This is the removal of namespaces

                    serializer.Serialize(writer, objToXml, ns);
                }
                // Disposing the XmlWriter at the end of the using block flushes it into
                // stringWriter, so ToString sees the complete document only after that point.
                return stringWriter.ToString();
            }
            catch (Exception e)
            {
                if (e.InnerException == null)
                {
                    throw new System.Exception(e.Message + "\r\n\r\nFailed in XmlStringWrite" + "\r\nType=" + objToXml.GetType().FullName);
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in XmlStringWrite" + "\r\nType=" + objToXml.GetType().FullName);
                }
            }
        }

        /// <summary>
        /// Serializes with DataContractJsonSerializer for the runtime type into memory as UTF-8,
        /// then decodes the bytes back into a string.
        /// </summary>
        public static string JsonStringWrite(object objToJson)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
                // Replaces the serializer's default "\/Date(...)\/" form with text of year, month
                // and day, a literal T, hours, minutes and seconds with milliseconds, and a
                // literal Z.
                settings.DateTimeFormat = new System.Runtime.Serialization.DateTimeFormat("yyyy-MM-ddTHH:mm:ss.fffZ");
                DataContractJsonSerializer js = new DataContractJsonSerializer(objToJson.GetType(), settings);
                js.WriteObject(stream, objToJson);
                // ToArray copies the written bytes out before the stream is closed and disposed.
                byte[] jsonBytes = stream.ToArray();
                stream.Close();

                return Encoding.UTF8.GetString(jsonBytes, 0, jsonBytes.Length);
            }
        }

        /// <summary>
        /// Builds a new XmlSerializer on every call, unlike XmlStringWriteCached. Output goes to a
        /// StringWriter, so the declaration names utf-16.
        /// </summary>
        public static string XmlStringWrite(object objToXml)
        {
            bool doEmptyNamespace = false;
            StringWriter stringwriter = null;
            try
            {
                XmlSerializer xmlserializer = new XmlSerializer(objToXml.GetType());
                stringwriter = new StringWriter();
                if (!doEmptyNamespace)
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add("", "");   //This is the removal of namespaces
                    xmlserializer.Serialize(stringwriter, objToXml, ns);
                }
                else
                {
                    xmlserializer.Serialize(stringwriter, objToXml);
                }
                string buffer = stringwriter.ToString();
                return buffer;
            }
            catch (Exception e)
            {
                // If the inner exception's message mentions System.OutOfMemoryException, a full
                // garbage collection is forced before the wrapped exception is thrown. Both sides
                // are lowercased, so the letter case of the message doesn't matter.
                if ((e.InnerException != null && e.InnerException.Message.ToLower().Contains("System.OutOfMemoryException".ToLower())))
                {
                    System.GC.Collect();
                }
                if (e.InnerException == null)
                {
                    throw new System.Exception(e.Message + "\r\n\r\nFailed in XmlStringWrite" + "\r\nType=" + objToXml.GetType().FullName);
                }
                else
                {
                    throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in XmlStringWrite" + "\r\nType=" + objToXml.GetType().FullName);
                }
            }
            finally
            {
                // Closes the StringWriter on every path. Its text has already been copied out on
                // success.
                if (stringwriter != null) { stringwriter.Close(); }
            }
        }



        /// <summary>
        /// The XML text becomes UTF-16 little-endian bytes without a byte-order mark, two bytes per
        /// char, so 500 characters give 1000 bytes before compression. compressData defaults to
        /// true, so callers that omit it must read with compressed = true.
        /// </summary>
        public static byte[] XmlBinaryWriteCached(object objToXml, bool compressData = true, string cacheKeyCode = "")
        {
            System.Text.UnicodeEncoding unicode = new UnicodeEncoding();
            byte[] byteStream = unicode.GetBytes(XmlStringWriteCached(objToXml, cacheKeyCode));
            if (compressData)
            {
                return Zip.CompressMemory(byteStream);
            }
            else
            {
                return byteStream;
            }
        }

        /// <summary>
        /// Uncached counterpart of XmlBinaryWriteCached, with the same UTF-16 encoding and optional
        /// compression. Read the result with XmlBinaryRead.
        /// </summary>
        public static byte[] XmlBinaryWrite(object objToXml, bool compressData)
        {
            System.Text.UnicodeEncoding unicode = new UnicodeEncoding();
            byte[] byteStream = unicode.GetBytes(XmlStringWrite(objToXml));
            if (compressData)
            {
                return Zip.CompressMemory(byteStream);
            }
            else
            {
                return byteStream;
            }
        }

        /// <summary>
        /// The threshold applies to the UTF-16 byte count. A 600-character document gives 1200
        /// bytes, which with compressWhenExceeds = 1000 is compressed and flagged, while 400
        /// characters give 800 bytes, returned as is.
        /// </summary>
        public static byte[] XmlBinaryWrite(object objToXml, int compressWhenExceeds, out bool compressed)
        {
            compressed = false;
            System.Text.UnicodeEncoding unicode = new UnicodeEncoding();
            byte[] byteStream = unicode.GetBytes(XmlStringWrite(objToXml));
            if (byteStream.Length > compressWhenExceeds)
            {
                compressed = true;
                return Zip.CompressMemory(byteStream);
            }
            else
            {
                return byteStream;
            }
        }


        /// <summary>
        /// Expects UTF-16 little-endian bytes as produced by the XmlBinaryWrite methods. compressed
        /// must equal the flag from the writer, and true decompresses before decoding.
        /// </summary>
        public static object XmlBinaryRead(byte[] byteStream, Type isType, bool compressed)
        {
            if (compressed)
            {
                return XmlStringRead(System.Text.Encoding.Unicode.GetString(Zip.DecompressMemory(byteStream)), isType);
            }
            else
            {
                return XmlStringRead(System.Text.Encoding.Unicode.GetString(byteStream), isType);
            }
        }
        #endregion

        /// <summary>
        /// Dispatches on IsXml. Anything it rejects, including null, "" and XML without a leading
        /// declaration, goes to JsonStringRead.
        /// </summary>
        public static object XmlOrJsonStringRead(string buffer, Type isType)
        {
            if (IsXml(buffer))
            {
                return XmlStringRead(buffer, isType);
            }
            else
            {
                return JsonStringRead(buffer, isType);
            }
        }

        public static object JsonStringRead(string buffer, Type isType)
        {
            // JSON text becomes UTF-8 bytes. A null or empty buffer makes XmlOrJsonConvertToByte
            // return null, and the MemoryStream constructor then throws ArgumentNullException,
            // which is not wrapped here.
            using (MemoryStream stream = new MemoryStream(Serialize.XmlOrJsonConvertToByte(buffer)))
            {
                // Reads with a serializer built for isType without extra settings. The result has
                // that type but is returned as object.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(isType);
                object returnValue = ser.ReadObject(stream);
                stream.Close();
                return returnValue;
            }
        }

        /// <summary>
        /// Builds a new XmlSerializer each call. On any failure it retries once with every
        /// "&amp;#x1;" character reference replaced by a space, and throws with the first error if
        /// that also fails.
        /// </summary>
        public static object XmlStringRead(string buffer, Type isType)
        {
            StringReader stringreader = null;
            try
            {
                XmlSerializer xmlserializer = new XmlSerializer(isType);
                stringreader = new StringReader(buffer);
                object returnValue = xmlserializer.Deserialize(stringreader);
                return returnValue;
            }
            catch (Exception e)
            {
                try
                {
                    if (stringreader != null) { stringreader.Close(); }
                    XmlSerializer xmlserializer = new XmlSerializer(isType);
                    // The replacement is plain text substitution over the whole string, so it also
                    // changes occurrences inside comments or CDATA. A null buffer fails both here
                    // and in the first attempt.
                    stringreader = new StringReader(buffer.Replace("&#x1;", " "));
                    object returnValue = xmlserializer.Deserialize(stringreader);
                    return returnValue;
                }
                catch
                {
                    // Reports e, the first failure. The exception from the second attempt is
                    // discarded.
                    if (e.InnerException == null)
                    {
                        throw new System.Exception(e.Message + "\r\n\r\nFailed in XmlStringRead" + "\r\nType=" + isType.FullName);
                    }
                    else
                    {
                        throw new System.Exception(e.Message + "\r\n" + e.InnerException.Message + "\r\nFailed in XmlStringRead" + "\r\nType=" + isType.FullName);
                    }
                }
            }
            finally
            {
                if (stringreader != null) { stringreader.Close(); }
            }
        }

        /// <summary>
        /// Converts any Xml doc to a JSON string and removes the xml declaration block from the result.
        /// </summary>
        /// <param name="xmlDoc">The XML Doc to convert.</param>
        public static string ConvertXmlToJSON(XmlDocument xmlDoc)
        {
            // Json.NET writes the XML declaration as a "?xml" property holding the version and
            // encoding attributes. The steps below try to cut that property out of the result.
            string returnValue = Newtonsoft.Json.JsonConvert.SerializeXmlNode(xmlDoc, Newtonsoft.Json.Formatting.None);
            if (returnValue.Contains("?xml"))
            {
                if (returnValue.Contains("/*")) //do only sparingly because error may delete start of valid JSON data {1} *without* corresponding start {2}
                {
                    if (returnValue.Contains("}/*") || returnValue.Contains("} /*"))
                    {
                        returnValue = Strings.RemoveComments(returnValue);
                    }
                }
                // FindBlock looks for the text between "\"?xml\":{" and the next "},". Whatever it
                // returns as textBetween is removed with Replace, which deletes every occurrence
                // of it, not only the first. The else branch handles "} ," with a space before the
                // comma.
                if (Strings.FindBlock("\"?xml\":{", "},", ref returnValue, out string textBetween, out _))
                {
                    returnValue = returnValue.Replace(textBetween, "");
                }
                else if (Strings.FindBlock("\"?xml\":{", "} ,", ref returnValue, out textBetween, out _))
                {
                    returnValue = returnValue.Replace(textBetween, "");
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Converts any Xml doc to a JSON string; if the own conversion fails, Json.NET is used instead.
        /// </summary>
        /// <param name="xmlDoc">The XML Doc to convert.</param>
        /// <param name="indent">True for indented format when Json.NET is used.</param>
        public static string ConvertXmlToJSON(XmlDocument xmlDoc, bool indent)
        {
            // The custom converter runs first. indent matters only when it throws and Json.NET
            // takes over.
            try
            {
                StringBuilder sbJSON = new StringBuilder();
                sbJSON.Append("{ ");
                // For <a x="1"><b>t</b><b>u</b></a> this produces { "a": { "b": [ "t", "u" ], "x":
                // "1" }}. A document with no root element throws on node.Name and falls back to
                // Json.NET.
                ConvertXmlToJSONnode(sbJSON, xmlDoc.DocumentElement, true);
                sbJSON.Append("}");
                return sbJSON.ToString();
            }
            catch
            {
                if (indent) { return Newtonsoft.Json.JsonConvert.SerializeXmlNode(xmlDoc, Newtonsoft.Json.Formatting.Indented); }

                return Newtonsoft.Json.JsonConvert.SerializeXmlNode(xmlDoc, Newtonsoft.Json.Formatting.None);
            }
        }

        /// <summary>
        /// Output an Xml Node and all its child nodes in JSON format.
        /// </summary>
        /// <param name="sbJSON">The StringBuilder to which to append the outputted JSON.</param>
        /// <param name="node">The Xml Node that you want outputted in JSON.</param>
        /// <param name="showNodeName">True to show node name, false to hide it.</param>
        public static void ConvertXmlToJSONnode(StringBuilder sbJSON, XmlElement node, bool showNodeName)
        {
            // The root call and object-valued children print their name. Array items pass false
            // and print only their value.
            if (showNodeName)
            {
                sbJSON.Append("\"" + ConvertSafeJSON(node.Name) + "\": ");
            }
            sbJSON.Append("{");

            // Build a sorted list of key-value pairs
            //  where   key is case-sensitive nodeName
            //  and     value is an ArrayList of string or XmlElement
            //  so that we know whether the nodeName is an array or not.
            SortedList childNodeNames = new SortedList();

            //  Add in all node attributes
            if (node.Attributes != null)
                foreach (XmlAttribute attr in node.Attributes)
                    ConvertStoreChildNode(childNodeNames, attr.Name, attr.InnerText);

            //  Add in all nodes
            foreach (XmlNode cnode in node.ChildNodes)
            {
                // Text children are stored under the key "value" and elements under their own
                // names. Comments, CDATA sections, whitespace and processing instructions at this
                // level are not stored. An attribute and an element with the same name merge into
                // one array.
                if (cnode is XmlText)
                    ConvertStoreChildNode(childNodeNames, "value", cnode.InnerText);
                else if (cnode is XmlElement)
                    ConvertStoreChildNode(childNodeNames, cnode.Name, cnode);
            }

            // Now output all stored info
            foreach (string childname in childNodeNames.Keys)
            {
                // SortedList orders keys with its default comparer, so output follows name order,
                // not document order, and attributes and elements interleave.
                System.Collections.ArrayList alChild = (System.Collections.ArrayList)childNodeNames[childname];

                // One entry is written as name: value, and two or more become a JSON array. One
                // <b>t</b> gives "b": "t", while two give "b": [ "t", "u" ].
                if (alChild.Count == 1)
                    ConvertOutputNode(childname, alChild[0], sbJSON, true);
                else
                {
                    sbJSON.Append(" \"" + ConvertSafeJSON(childname) + "\": [ ");

                    foreach (object Child in alChild)
                        ConvertOutputNode(childname, Child, sbJSON, false);

                    // Each ConvertOutputNode call ends with ", ". Dropping the last two characters
                    // removes the separator after the final item before the array is closed.
                    sbJSON.Remove(sbJSON.Length - 2, 2);
                    sbJSON.Append(" ], ");
                }
            }
            // Drops the trailing ", " of the last member when anything was stored. An element with
            // nothing stored comes out as "{ }".
            if (childNodeNames.Count > 0)
                sbJSON.Remove(sbJSON.Length - 2, 2);
            sbJSON.Append(" }");
        }

        /// <summary>
        /// Store a child node into the SortedList dictionary for later output.
        /// If value is an XmlElement, see if it can be simplified.
        /// If childNodeNames[nodeName] key does not exist, add it with value as an ArrayList.
        /// Add value to ArrayList childNodeNames[nodeName]... so we'll know whether it is an array or not.
        /// </summary>
        private static void ConvertStoreChildNode(SortedList childNodeNames, string nodeName, object nodeValue)
        {
            // Special Case: Convert XmlElements with no attributes and a single XmlText node just to string
            if (nodeValue is XmlElement)
            {
                // Only elements reach this cast; attribute and text values arrive as strings.
                XmlNode cNode = (XmlNode)nodeValue;
                // Only elements without attributes are simplified. One with attributes stays an
                // element and later becomes a nested object.
                if (cNode.Attributes.Count == 0)
                {
                    XmlNodeList nl = cNode.ChildNodes;

                    // No children gives null, and a single text, CDATA or whitespace child gives
                    // its text. So <c/> becomes "c": null and <c>hi</c> becomes "c": "hi", while
                    // anything else stays an element.
                    if (nl.Count == 0)
                        nodeValue = null;
                    else if (nl.Count == 1 && (nl[0] is XmlText || nl[0] is XmlCDataSection || nl[0] is XmlWhitespace || nl[0] is XmlSignificantWhitespace))
                        nodeValue = nl[0].InnerText;
                }
            }

            // The SortedList indexer returns null for a missing key, which marks the first
            // occurrence of a name. Stored values here are always ArrayLists, never null.
            object alChildO = childNodeNames[nodeName]; //  note ArrayList implements IList as an array

            if (alChildO == null)   //  if null then key doesn't exist, so add it
                alChildO = childNodeNames[nodeName] = new System.Collections.ArrayList(); // use ArrayList for IList functionality

            // Add the value to the ArrayList
            ((System.Collections.ArrayList)alChildO).Add(nodeValue);
        }

        /// <summary>
        /// Convert an Xml Node into JSON -- used when node is being printed by name + value
        /// </summary>
        /// <param name="childname">The node name that the alChild Child structure refers to.</param>
        /// <param name="alChild">Either null, string, or an Xml Node.</param>
        /// <param name="sbJSON">The StringBuilder on which to append the output.</param>
        private static void ConvertOutputNode(string childname, object alChild, StringBuilder sbJSON, bool showNodeName)
        {
            // Empty elements simplified to null are written as the JSON literal null.
            if (alChild == null)
            {
                if (showNodeName)
                    sbJSON.Append("\"" + ConvertSafeJSON(childname) + "\": ");

                sbJSON.Append("null");
            }
            else if (alChild is string)
            {
                if (showNodeName)
                    sbJSON.Append("\"" + ConvertSafeJSON(childname) + "\": ");

                // strip away leading and trailing space
                var sChild = ((string)alChild);
                // Trimming turns " t " into "t" and a whitespace-only value into "".
                sChild = sChild.Trim();

                sbJSON.Append("\"" + ConvertSafeJSON(sChild) + "\"");
            }
            else
                ConvertXmlToJSONnode(sbJSON, (XmlElement)alChild, showNodeName);

            // Every output ends with ", ", which ConvertXmlToJSONnode removes after the last entry
            // of an array or object.
            sbJSON.Append(", ");
        }

        /// <summary>
        /// Make a string safe for JSON
        /// </summary>
        private static string ConvertSafeJSON(string sIn)
        {
            // The starting capacity is the input length, because escapes only ever lengthen the
            // result.
            StringBuilder sbOut = new StringBuilder(sIn.Length);

            foreach (char ch in sIn)
            {
                if (Char.IsControl(ch) || ch == '\'')
                {
                    int ich = (int)ch;
                    sbOut.Append(@"\u" + ich.ToString("x4"));
                    continue;
                }
                else if (ch == '\"' || ch == '\\' || ch == '/')
                {
                    // Quote, backslash and slash get a backslash in front, and the next line
                    // appends the character itself, so " becomes \" and / becomes \/.
                    sbOut.Append('\\');
                }
                sbOut.Append(ch);
            }

            // Returns the escaped text without surrounding quotes; callers add those.
            return sbOut.ToString();
        }
    }
}
