/*
 * Wraps one late-bound Excel border object and reads or writes its line style, color index and
 * weight by reflection on the object's runtime type. The two enums carry the numeric codes those
 * properties use, and values go through as their underlying ints. Dispose releases the wrapped COM
 * reference once and then drops it.
 */
using System;
using System.Runtime.InteropServices;
using galrarix;

namespace galrarix.XLAddin
{
    internal class Border : IDisposable
    {
        private object _border = null;
        /// <summary>
        /// Cached once in the constructor so each property call reuses it; a null border argument
        /// makes the constructor throw at GetType.
        /// </summary>
        private Type _borderType;
        private bool disposed = false;

        internal Border(object border)
        {
            _border = border;
            _borderType = _border.GetType();
        }

        internal xlLineStyle LineStyle
        {
            get
            {
                return (xlLineStyle)_borderType.InvokeMember("LineStyle", System.Reflection.BindingFlags.GetProperty, null, _border, null);
            }

            set
            {
                _borderType.InvokeMember("LineStyle", System.Reflection.BindingFlags.SetProperty, null, _border, new object[] { value });
            }
        }

        internal int ColorIndex
        {
            get
            {
                return (int)_borderType.InvokeMember("ColorIndex", System.Reflection.BindingFlags.GetProperty, null, _border, null);
            }

            set
            {
                _borderType.InvokeMember("ColorIndex", System.Reflection.BindingFlags.SetProperty, null, _border, new object[] { value });
            }
        }

        internal xlBorderWeight Weight
        {
            get
            {
                return (xlBorderWeight)_borderType.InvokeMember("Weight", System.Reflection.BindingFlags.GetProperty, null, _border, null);
            }

            set
            {
                _borderType.InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, _border, new object[] { value });
            }
        }

        /// <summary>
        /// Members are sent and read back as their raw numbers, so each must equal the code the
        /// host's property uses; a code read back that is not listed still casts, but matches no
        /// named member.
        /// </summary>
        internal enum xlLineStyle
        {
            xlContinuous = 1,
            xlDash = -4115,
            xlDashDot = 4,
            xlDashDotDot = 5,
            xlDot = -4118,
            xlDouble = -4119,
            xlLineStyleNone = -4142,
            xlSlantDashDot = 13
        }

        internal enum xlBorderWeight
        {
            xlHairline = 1,
            xlMedium = -4138,
            xlThick = 4,
            xlThin = 2
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeat calls into no-ops, and nulling the field makes later property
            // calls fail instead of reaching a released object.
            if (!this.disposed)
            {
                if (_border != null)
                    Disposable.Release(_border);

                _border = null;

                disposed = true;
            }
        }
    }
}
