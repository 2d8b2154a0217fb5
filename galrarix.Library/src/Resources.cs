/*
 * Loads files embedded in the executing assembly as manifest resources and returns them as text,
 * icons, images, PNG or GIF bytes, or streams. Each loader builds the resource name from the
 * assembly's simple name plus ".Templates." for text or ".Resources." for images, and adds a
 * default extension when the name lacks one. Any failure is rethrown as a plain Exception whose
 * message has the resource name appended. GetIconAsBtyeArray keeps its last four results in static
 * fields as a small round-robin cache. GetIconAsStream re-encodes an icon as GIF and passes it to
 * MakeTransparent, which gives the black palette entry zero alpha.
 */
using System;

using System.Reflection;
using System.IO;

namespace galrarix.Library
{
    public static class Resources
    {
        /// <summary>
        /// Reads the whole resource "&lt;assembly name&gt;.Templates.&lt;filename&gt;" as a string.
        /// No extension is added, so filename must be the full name; for an assembly named Lib,
        /// "mail.html" resolves to "Lib.Templates.mail.html".
        /// </summary>
        public static string GetText(string filename)
        {
            Stream manifestResourceStream = null;
            StreamReader reader = null;
            // Declared outside the try so the catch can put the assembly name in its message; if
            // GetName itself fails, str is still the initial value.
            string str = "";
            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                str = executingAssembly.GetName().Name;
                string str2 = str + ".Templates." + filename;
                // GetManifestResourceStream returns null when no resource has this name; the
                // StreamReader constructor then throws ArgumentNullException, which the catch
                // turns into the named-resource message.
                manifestResourceStream = executingAssembly.GetManifestResourceStream(str2);
                reader = new StreamReader(manifestResourceStream);
                return reader.ReadToEnd();
            }
            catch (Exception exception)
            {
                // The new exception carries the original message and the full resource name but no
                // inner exception, so callers can only catch System.Exception and do not get the
                // original type or stack trace.
                throw new Exception(exception.Message + "\r\n" + str + ".Templates." + filename);
            }
            finally
            {
                // The reader is closed before the stream; closing the reader also closes the
                // stream under it, and closing a stream a second time has no further effect.
                if (reader != null)
                {
                    reader.Close();
                }
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
            }
        }

        /// <summary>
        /// Uses a requested size of 32 by 32 pixels.
        /// </summary>
        public static System.Drawing.Icon GetIcon(string filename)
        {
            return GetIcon(filename, 32);
        }
        /// <summary>
        /// Appends ".ico" unless the name already ends with it, compared case-insensitively, so
        /// "App.ICO" is left as it is. The Icon constructor is given a square Size of iconSize, and
        /// the resource stream is closed in the finally block whether or not loading succeeds.
        /// </summary>
        public static System.Drawing.Icon GetIcon(string filename, int iconSize)
        {
            Stream manifestResourceStream = null;
            try
            {
                if (!filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".ico";
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                // Image resources are looked up under ".Resources.", not the ".Templates." prefix
                // that GetText uses.
                manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename);
                return new System.Drawing.Icon(manifestResourceStream, new System.Drawing.Size(iconSize, iconSize));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message + "\r\n" + filename);
            }
            finally
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
            }
        }
        /// <summary>
        /// Unlike GetIcon, there is no finally block. GDI+ needs the source stream to stay open for
        /// the lifetime of an Image created by Image.FromStream, so the stream is closed here only
        /// when loading fails.
        /// </summary>
        public static System.Drawing.Image GetIconAsImage(string filename)
        {
            Stream manifestResourceStream = null;
            try
            {
                if (!filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".ico";
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename);
                return System.Drawing.Image.FromStream(manifestResourceStream);
            }
            catch (Exception exception)
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
                throw new Exception(exception.Message + "\r\n" + filename);
            }
        }

        /// <summary>
        /// Four cache slots, each pairing a resource file name with the PNG bytes built for it; a
        /// lookup compares the name against all four slots.
        /// </summary>
        static byte[] _iconAsBtyeArray1 = null;
        static string _iconAsBtyeArray1FileName = "";
        static byte[] _iconAsBtyeArray2 = null;
        static string _iconAsBtyeArray2FileName = "";
        static byte[] _iconAsBtyeArray3 = null;
        static string _iconAsBtyeArray3FileName = "";
        static byte[] _iconAsBtyeArray4 = null;
        static string _iconAsBtyeArray4FileName = "";
        /// <summary>
        /// Number of the slot filled most recently: 0 before the first fill, then 1, 2, 3, 4, 1 and
        /// so on.
        /// </summary>
        static int _iconAsBtyeArrayIndex = 0;

        /// <summary>
        /// Returns the icon re-encoded as PNG bytes. The cache check runs after ".ico" is appended
        /// and uses exact, case-sensitive Equals, so "App" and "App.ico" hit the same slot but
        /// "app.ico" does not.
        /// </summary>
        public static byte[] GetIconAsBtyeArray(string filename)
        {
            Stream manifestResourceStream = null;
            try
            {
                if (!filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".ico";
                }

                // A hit returns the cached array itself, so a caller that changes its bytes
                // changes what later calls for the same name receive.
                if (_iconAsBtyeArray1FileName.Equals(filename)) return _iconAsBtyeArray1;
                if (_iconAsBtyeArray2FileName.Equals(filename)) return _iconAsBtyeArray2;
                if (_iconAsBtyeArray3FileName.Equals(filename)) return _iconAsBtyeArray3;
                if (_iconAsBtyeArray4FileName.Equals(filename)) return _iconAsBtyeArray4;

                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename);
                System.Drawing.Image icon = System.Drawing.Image.FromStream(manifestResourceStream);
                MemoryStream ms = new MemoryStream();
                // The icon is saved as PNG, so the cached and returned bytes are PNG data, not the
                // original .ico file.
                icon.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                // The slot counter advances and wraps after 4; a fifth distinct icon moves the
                // counter from 4 to 5 and then to 1, overwriting slot 1, which holds the oldest
                // entry.
                _iconAsBtyeArrayIndex++;
                if (_iconAsBtyeArrayIndex > 4) _iconAsBtyeArrayIndex = 1;

                // The slot's array and its file name are set together inside the lock and the new
                // array is returned.
                if (_iconAsBtyeArrayIndex == 1)
                    lock (_iconAsBtyeArray1FileName)
                    {
                        _iconAsBtyeArray1 = ms.ToArray();
                        _iconAsBtyeArray1FileName = filename;
                        return _iconAsBtyeArray1;
                    }
                if (_iconAsBtyeArrayIndex == 2)
                    lock (_iconAsBtyeArray2FileName)
                    {
                        _iconAsBtyeArray2 = ms.ToArray();
                        _iconAsBtyeArray2FileName = filename;
                        return _iconAsBtyeArray2;
                    }
                if (_iconAsBtyeArrayIndex == 3)
                    lock (_iconAsBtyeArray3FileName)
                    {
                        _iconAsBtyeArray3 = ms.ToArray();
                        _iconAsBtyeArray3FileName = filename;
                        return _iconAsBtyeArray3;
                    }
                if (_iconAsBtyeArrayIndex == 4)
                    lock (_iconAsBtyeArray4FileName)
                    {
                        _iconAsBtyeArray4 = ms.ToArray();
                        _iconAsBtyeArray4FileName = filename;
                        return _iconAsBtyeArray4;
                    }

                return ms.ToArray();
            }
            catch (Exception exception)
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
                throw new Exception(exception.Message + "\r\n" + filename);
            }
        }

        /// <summary>
        /// Appends ".jpg" unless the name already ends with ".jpg" or ".ico". Any other extension
        /// is kept and ".jpg" is still added, so "logo.png" is looked up as "logo.png.jpg".
        /// </summary>
        public static System.Drawing.Image GetImage(string filename)
        {
            Stream manifestResourceStream = null;
            try
            {
                if (!filename.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) && !filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".jpg";
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                System.Drawing.Image image = null;
                using (manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename))
                {
                    // Copying into a new Bitmap gives an image that no longer needs the resource
                    // stream, which is why the stream can be closed straight away here, unlike in
                    // GetIconAsImage.
                    image = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(manifestResourceStream));
                    if (manifestResourceStream != null)
                    {
                        manifestResourceStream.Close();
                        // Setting the variable to null keeps the finally block from closing the
                        // stream again after this explicit Close.
                        manifestResourceStream = null;
                    }
                }
                return image;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message + "\r\n" + filename);
            }
            finally
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
            }
        }
        /// <summary>
        /// Re-encodes the image resource as GIF into a new MemoryStream. After Save, the stream's
        /// Position is at its end and is not reset here, so a caller must set Position to 0 before
        /// reading.
        /// </summary>
        public static Stream GetImageAsStream(string filename)
        {
            Stream manifestResourceStream = null;
            try
            {
                // JPEG image files are not "transparent", therefore, lets convert them to GIF in "RAM"
                if (!filename.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) && !filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".jpg";
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename);
                System.Drawing.Image origJpegImage = System.Drawing.Image.FromStream(manifestResourceStream);
                MemoryStream ms = new MemoryStream();
                origJpegImage.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);

                return ms;
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message + "\r\n" + filename);
            }
            finally
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
            }
        }
        /// <summary>
        /// Works like GetImageAsStream but returns the GIF bytes; MemoryStream.ToArray copies the
        /// whole buffer whatever the Position is, so no rewind is needed.
        /// </summary>
        public static byte[] GetImageAsBtyeArray(string filename)
        {
            Stream manifestResourceStream = null;
            try
            {
                // JPEG image files are not "transparent", therefore, lets convert them to GIF in "RAM"
                if (!filename.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) && !filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".jpg";
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename);
                System.Drawing.Image origJpegImage = System.Drawing.Image.FromStream(manifestResourceStream);
                MemoryStream ms = new MemoryStream();
                origJpegImage.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);

                return ms.ToArray();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message + "\r\n" + filename);
            }
            finally
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
            }
        }
        /// <summary>
        /// Decodes a palette-based bitmap from the stream, which must be positioned at the start of
        /// the image. It builds a copy of the same size and pixel format in which every palette
        /// entry is opaque except black, which gets alpha 0, and returns the copy encoded as a
        /// rewound GIF in a new stream. The pixel copy reads one byte per pixel, so it relies on an
        /// 8-bit indexed layout.
        /// </summary>
        public static MemoryStream MakeTransparent(MemoryStream origBitmapMemoryStream)
        {
            System.Drawing.Color c = System.Drawing.Color.Black;
            int argb = c.ToArgb();


            using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(origBitmapMemoryStream))
            {

                using (System.Drawing.Bitmap trans = new System.Drawing.Bitmap(b.Width, b.Height, b.PixelFormat))
                {
                    System.Drawing.Imaging.ColorPalette origPal = b.Palette;
                    System.Drawing.Imaging.ColorPalette transPal = trans.Palette;
                    int i = 0;
                    int positiontofixtransparency = -1;
                    foreach (System.Drawing.Color col in origPal.Entries)
                    {
                        // Every entry is forced to alpha 255, so only the entry chosen below ends
                        // up transparent.
                        transPal.Entries[i] = System.Drawing.Color.FromArgb(255, col);
                        if (col.ToArgb() == argb)
                        {
                            // No break, so the last black entry wins; with black at indexes 0 and
                            // 7, index 7 becomes the transparent one.
                            positiontofixtransparency = i;
                        }
                        i += 1;
                    }
                    // geen kleur die transparant moet worden gemaakt!
                    if (-1 == positiontofixtransparency) return origBitmapMemoryStream;
                    // yes of course, this is the one!
                    transPal.Entries[positiontofixtransparency] = System.Drawing.Color.FromArgb(0, c);

                    // Image.Palette returns a copy, so the edited palette takes effect only when
                    // it is assigned back.
                    trans.Palette = transPal;

                    System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, b.Width, b.Height);
                    System.Drawing.Imaging.BitmapData bmpDataOrig = b.LockBits(r, System.Drawing.Imaging.ImageLockMode.ReadOnly, b.PixelFormat);
                    System.Drawing.Imaging.BitmapData bmpDataTrans = trans.LockBits(r, System.Drawing.Imaging.ImageLockMode.WriteOnly, trans.PixelFormat);

                    for (var y = 0; y < b.Height; y++)
                    {
                        for (var x = 0; x < b.Width; x++)
                        {
                            // Rows can be padded, so each row starts at Stride times y rather than
                            // Width times y; with width 30 and stride 32, pixel (5, 2) is at byte
                            // 69.
                            byte pixel = System.Runtime.InteropServices.Marshal.ReadByte(bmpDataOrig.Scan0, bmpDataOrig.Stride * y + x);
                            System.Runtime.InteropServices.Marshal.WriteByte(bmpDataTrans.Scan0, bmpDataTrans.Stride * y + x, pixel);
                        }
                    }

                    // Both bitmaps are unlocked before Save, which needs the pixel data released.
                    trans.UnlockBits(bmpDataTrans);
                    b.UnlockBits(bmpDataOrig);

                    MemoryStream ms = new MemoryStream();

                    trans.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);

                    // The result is rewound so the caller can read it straight away. When no black
                    // entry is found, the input stream is returned as given instead.
                    ms.Position = 0;
                    return ms;

                }
            }

        }
        /// <summary>
        /// Loads the .ico resource, encodes it as GIF in memory, rewinds it and returns
        /// MakeTransparent's result. That result is either a new transparent GIF stream or, when
        /// the palette has no black entry, this same rewound GIF stream.
        /// </summary>
        public static Stream GetIconAsStream(string filename)
        {
            Stream manifestResourceStream = null;
            try
            {
                if (!filename.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    filename = filename + ".ico";
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + ".Resources." + filename);
                System.Drawing.Image i = System.Drawing.Image.FromStream(manifestResourceStream);

                System.Drawing.Imaging.ColorPalette cp = i.Palette;

                MemoryStream ms = new MemoryStream();
                i.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                ms.Position = 0;
                return MakeTransparent(ms);
            }
            catch (Exception exception)
            {
                if (manifestResourceStream != null)
                {
                    manifestResourceStream.Close();
                }
                throw new Exception(exception.Message + "\r\n" + filename);
            }
        }

    }
}
