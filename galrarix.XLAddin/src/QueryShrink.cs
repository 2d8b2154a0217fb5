using System;
using System.Linq;
using System.Text;
using galrarix.Library;
using ICSharpCode.SharpZipLib;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace galrarix.XLAddin
{
    class QueryShrink
    {
        /// <summary>
        /// Compresses the UTF-8 bytes of the text with a zlib-style deflate stream; any failure
        /// returns null instead of throwing.
        /// </summary>
        public static Byte[] CompressToByte(string strInput, int iCompLevel)
        {
            try
            {
                //First we convert the string to an array of bytes.
                //UTF8 is used, as a plain char to byte conversion
                //in .NET is lossy for strings with chars > 255.

                byte[] Byte_Input = System.Text.Encoding.UTF8.GetBytes(strInput);

                MemoryStream ms_Output = new MemoryStream();
                Deflater df_Compress = new Deflater(iCompLevel);
                DeflaterOutputStream s_Compress = new DeflaterOutputStream(ms_Output, df_Compress);

                //Write the bytes to the compression stream, thus compressing the contained data...
                s_Compress.Write(Byte_Input, 0, Byte_Input.Length);
                // Close is needed to finish the deflate stream, since Flush alone may leave the
                // final block unwritten; ToArray still works on the closed MemoryStream.
                s_Compress.Flush();
                s_Compress.Close();

                return ms_Output.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }
        public static string DeCompressFromByte(Byte[] bytInput)
        {
            string str = "";
            int intReadBytes = 0;
            Byte[] byt_DeCompressResult = new byte[1024];
            // One Decoder is reused across reads so a multi-byte UTF-8 character split between two
            // 1024-byte chunks is kept and joined on the next read.
            System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();

            // A corrupt or non-deflate input makes Read throw, which the catch turns into null;
            // the stream is created outside the try, so a null input throws to the caller.
            InflaterInputStream iis_DeCompressInput = new InflaterInputStream(new MemoryStream(bytInput));

            try
            {
                while (true)
                {
                    //the last parameter just defines the maximum number of bytes we
                    //retrieve from the extraction method.
                    int counter = iis_DeCompressInput.Read(byt_DeCompressResult, 0, byt_DeCompressResult.Length);
                    if (counter <= 0) break; //if this is atrue, the session came to an end

                    intReadBytes += counter;

                    char[] chars = new char[decoder.GetCharCount(byt_DeCompressResult, 0, counter)];
                    decoder.GetChars(byt_DeCompressResult, 0, counter, chars, 0);
                    str += new string(chars);
                }

                iis_DeCompressInput.Flush();
                iis_DeCompressInput.Close();

                return str;
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
