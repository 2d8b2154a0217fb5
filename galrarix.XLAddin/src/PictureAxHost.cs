using System;
using System.Windows.Forms;
using galrarix.Debug;
using System.Security.Cryptography;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Used only to reach the protected static conversion helpers of AxHost; it is never hosted as
    /// a control.
    /// </summary>
    class PictureAxHost: AxHost
    {
        public PictureAxHost() :
            base(string.Empty) //dummy OLE-CLSID
        {
        }

        /// <summary>Null where the runtime has no OLE picture conversion (Mono), so the control is left without a picture.</summary>
        public static stdole.IPictureDisp GettIPictureDispFromPicture(System.Drawing.Image image)
        {
            try
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }

        /// <summary>
        /// erstellt aus einem Bild (muss grün-weiß sein) ein IPictureDisp-Objekt, welches sich als Button-Image Eigenschaft verwenden lässt
        /// 
        /// Da die Größe des Bilds stark ausschlaggebend für die Ladezeit beim Excel-Start ist,
        /// muss immer darauf geachtet werden mit möglichst wenig Bits (3Bit forImanges) Informationen darzustellen. Daher
        /// wird das Bild in ein graues Bild umgewandelt, welches dann wiederrum mit einer Graustufenmaske eingefärbt werden kann.
        /// Dies erfolgt aber zur Excelsheet-Designzeit, also über die Ribbon-Callbacks.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static stdole.IPictureDisp GettIPictureDispFromPictureMask(System.Drawing.Image image)
        {
            //Konvertiert Sie in eine Graustufenmaske, invertiert sie, da die Mask-Color weiß sein muss
            //Das "schwarze" Bild wird an den Callbacks für die Ribbons dynamisch gefärbt
            System.Drawing.Bitmap Bmp = (System.Drawing.Bitmap)image.Clone();

            try
            {
                for (int iWidth = 0; iWidth < Bmp.Width; iWidth++)
                {
                    for (int iHeight = 0; iHeight < Bmp.Height; iHeight++)
                    {
                        // Only the alpha channel is used: opaque pixels become black, transparent
                        // pixels become white, and every output pixel is opaque.
                        int grayscale = Bmp.GetPixel(iWidth, iHeight).A;
                        int inverted = (255 - grayscale);
                        Bmp.SetPixel(iWidth, iHeight, System.Drawing.Color.FromArgb(255, inverted, inverted, inverted));
                    }
                }
                // The clone is disposed in finally right after the conversion, so the result must
                // not depend on the bitmap still being alive.
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(Bmp);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (Bmp != null)
                {
                    Bmp.Dispose();
                    Bmp = null;
                }
            }
        }
    }
}
