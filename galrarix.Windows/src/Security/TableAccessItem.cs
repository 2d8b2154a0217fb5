/*
 * Holds a product's access record and turns it into a protected text form and back. Each write
 * serializes the public fields to XML with XmlSerializer, compresses the XML text to Base64 with
 * Zip.NetZipToBase64, then passes it through Data.EncryptPrivate. Each read undoes these steps in
 * reverse order. The file methods pass through a temporary .tmp file, while the string methods
 * stay in memory using UTF-16. Failures are reported through Log.ShowError instead of being
 * thrown.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using galrarix.Debug;
using galrarix.Library;
using System.Resources;
using System.Windows.Forms;

namespace galrarix.Windows.Security
{
    public class TableAccessItem
    {        

        /// <summary>
        /// Set from the application version (App.version) on construction. A deserialized item takes the stored value
        /// instead when the XML has one.
        /// </summary>
        public string version = galrarix.App.version;
        /// <summary>
        /// Together with version, these public fields are what XmlSerializer writes and reads; a
        /// field left null is left out of the XML and stays null after reading.
        /// </summary>
        public string productCode = null;
        public string productDescription = null;
        public string superFieldValue = null;
        public string tableList = null;
        
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build instances while
        /// deserializing; the read methods also use it for the empty item they return on failure.
        /// </summary>
        public TableAccessItem()
        {

        }

        /// <summary>
        /// superFieldValue and tableList stay null here; version still comes from its initializer.
        /// </summary>
        public TableAccessItem(string productCode, string productDescription)
        {
            this.productCode = productCode;
            this.productDescription = productDescription;
        }
        
        public  void SerializeFileWrite(string filePath)
        {
            XmlSerializer xsSubmit = null;
            StreamWriter sw = null;

            try
            {
                // XML
                xsSubmit = new XmlSerializer(typeof(TableAccessItem));
                // The XML goes to filePath plus .tmp first because the zip step takes its input as
                // text read back from disk; that file is deleted before the encrypted result is
                // written to filePath itself.
                sw = new StreamWriter(filePath + ".tmp");
                xsSubmit.Serialize(sw, this);
                sw.Close();

                // ZIP
                string zipped = Zip.NetZipToBase64(File.ReadAllText(filePath + ".tmp"));
                File.Delete(filePath + ".tmp");

                // Encrypt
                File.WriteAllText(filePath, Data.EncryptPrivate(zipped));
            }
            catch (Exception error)
            {
                // Any failure is logged with the class and method name, and the method then
                // returns normally, so the caller has no result that shows whether the file was
                // written.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
                return;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Runs the steps of SerializeFileWrite in reverse: decrypt, decompress, deserialize. It returns a new item rather than filling this one. On
        /// failure it returns the unfilled item, with null productCode, and never null.
        /// </summary>
        public TableAccessItem SerializeFileRead(string filePath)
        {
            TableAccessItem item = new TableAccessItem();

            try
            {
                // Decrypt
                string zipped = Data.DecryptPrivate(File.ReadAllText(filePath));

                // XML
                XmlSerializer serializer = new XmlSerializer(item.GetType());

                //UnZip
                StringReader sr = new StringReader(Zip.NetUnZipFromBase64(zipped));
                // Deserialize replaces the placeholder item; if any earlier step throws, the catch
                // returns the placeholder.
                item = (TableAccessItem)serializer.Deserialize(sr);
                sr.Close();

                return item;
            }
            catch (Exception error)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
                return item;
            }
            finally
            {
            }
        }

        public string SerializeStringWrite()
        {
            XmlSerializer xsSubmit = null;
            StreamWriter sw = null;
            MemoryStream ms = null;
            string xml, xmlResult;

            try
            {
                // XML
                xsSubmit = new XmlSerializer(typeof(TableAccessItem));
                ms = new MemoryStream();
                // Encoding.Unicode is UTF-16, and the same encoding turns the buffered bytes back
                // into text, so the decoding matches the writing.
                sw = new StreamWriter(ms, System.Text.Encoding.Unicode);
                xsSubmit.Serialize(sw, this);
                // Closing the writer flushes its buffer into ms before ToArray reads it; ToArray
                // still works on a closed MemoryStream.
                sw.Close();

                // ZIP
                xml =  Encoding.Unicode.GetString(ms.ToArray());
                xmlResult = Zip.NetZipToBase64(xml);

                // Encrypt
                xmlResult = Data.EncryptPrivate(xmlResult);
                 
                // return
                return xmlResult;
            }
            catch (Exception error)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
            finally
            {
                if( ms != null )
                    ms.Dispose();
                if (sw != null)
                    sw.Dispose();
            }

            // This is reached only after a logged failure, so an empty string means the item was
            // not serialized.
            return "";
        }

        public TableAccessItem SerializeStringRead(string stringEncoded)
        {
            TableAccessItem item = new TableAccessItem();
            MemoryStream ms = null;
            XmlSerializer serializer = null;
            string xml = "";

            try
            {
                // Decrypt
                xml = Data.DecryptPrivate(stringEncoded);
                
                // UnZip
                xml = Zip.NetUnZipFromBase64(xml);

                // XML
                ms = new MemoryStream(Encoding.Unicode.GetBytes(xml));
                // The decompressed text is turned back into UTF-16 bytes, matching
                // SerializeStringWrite, before XmlSerializer reads it.
                serializer = new XmlSerializer(item.GetType());
                item = (TableAccessItem)serializer.Deserialize(ms);

                // Return
                return item;
            }
            catch (Exception error)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
            finally
            {
            }

            // This is reached only after a logged failure; as in SerializeFileRead, the empty item
            // is returned rather than null.
            return item;
        }

    }
}
