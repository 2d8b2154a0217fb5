/*
 * Reads and writes the size, italic, underline, bold and colour of one Excel font COM object by
 * name through reflection, passing Excel's culture to each call. Getters convert the boxed result:
 * double for size, bool for italic and bold, an integer style code for underline, and an OLE
 * integer for colour. Setters send the value in a one-element argument array. Dispose releases the
 * font once through Disposable.Release.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using galrarix;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Late-bound font wrapper. Every getter returns a default (0, false, Black) on failure and
    /// every setter ignores failures, so a default value may mean the call failed.
    /// </summary>
    internal class RangeFont : IDisposable
    {
        /// <summary>
        /// The font COM reference this wrapper owns; Dispose releases it and sets it to null.
        /// </summary>
        private object _font = null;
        private Type _fontType;
        private bool disposed = false;

        /// <summary>
        /// The font must not be null, because its type is read at once; a null argument throws
        /// NullReferenceException here.
        /// </summary>
        internal RangeFont(object font)
        {
            _font = font;
            // The runtime type is captured once and reused by every property to invoke Excel
            // members by name.
            _fontType = _font.GetType();
        }

        internal double Size
        {
            get
            {
                try
                {
                    return Convert.ToDouble(_fontType.InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, null, _font, null, StaticCore.Excel.CultureInfo));
                }
                catch (Exception)
                {
                    return 0D;
                }
            }

            set
            {
                try
                {
                    _fontType.InvokeMember("Size", System.Reflection.BindingFlags.SetProperty, null, _font, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { }
            }
        }

        public bool Italic
        {
            get
            {
                try
                {
                    // This is an unboxing cast, so any result that is not a boxed bool throws
                    // InvalidCastException and the getter returns false.
                    return (bool)_fontType.InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, null, _font, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    _fontType.InvokeMember("Italic", System.Reflection.BindingFlags.SetProperty, null, _font, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { }
            }
        }

        public bool Underline
        {
            get
            {
                try
                {
                    // Excel returns an underline style code, xlUnderlineStyleNone (-4142) for no
                    // underline.
                    return Convert.ToInt32(_fontType.InvokeMember("Underline", System.Reflection.BindingFlags.GetProperty, null, _font, null, StaticCore.Excel.CultureInfo)) != -4142;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    // The bool is sent unchanged, while the getter reads an integer style code, so
                    // the value set and the value read use different representations.
                    _fontType.InvokeMember("Underline", System.Reflection.BindingFlags.SetProperty, null, _font, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { }
            }
        }

        internal bool Bold
        {
            get
            {
                try
                {
                    // Same unboxing rule as Italic: a non-bool result becomes false.
                    return (bool)_fontType.InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, null, _font, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    _fontType.InvokeMember("Bold", System.Reflection.BindingFlags.SetProperty, null, _font, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { }
            }
        }

        /// <summary>
        /// The OLE colour integer is laid out 0x00BBGGRR: Color.Red becomes 255, and 255 reads back
        /// with R=255, G=0, B=0.
        /// </summary>
        internal Color Color
        {
            get
            {
                try
                {
                    return ColorTranslator.FromOle(Convert.ToInt32(_fontType.InvokeMember("Color", System.Reflection.BindingFlags.GetProperty, null, _font, null, StaticCore.Excel.CultureInfo)));
                }
                catch (Exception)
                {
                    return Color.Black;
                }
            }

            set
            {
                try
                {
                    // ToOle keeps only red, green and blue, so alpha is dropped; for example,
                    // Color.FromArgb(128, 0x12, 0x34, 0x56) becomes 0x563412.
                    int c = ColorTranslator.ToOle(value);
                    _fontType.InvokeMember("Color", System.Reflection.BindingFlags.SetProperty, null, _font, new object[] { c }, StaticCore.Excel.CultureInfo);
                }
                catch { }

            }


        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; clearing _font makes later property calls fail, which the members turn into
        /// defaults or ignore.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (_font != null)
                    Disposable.Release(_font);

                // Nulling the field after release keeps a repeated release from reaching the same
                // COM reference.
                _font = null;

                disposed = true;
            }
        }


    }
}
