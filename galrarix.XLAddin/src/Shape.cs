/*
 * Wraps an Excel shape COM object and reaches each of its members late-bound through reflection
 * InvokeMember, and most calls pass StaticCore.Excel.CultureInfo. Getters swallow any failure and
 * return a default: 0, an empty string, or null for OnAction. Setters, Copy, Cut and select ignore
 * failures silently, so a caller cannot tell a failed write from one that worked. Duplicate has no
 * try, so its failures reach the caller. Dispose releases the wrapped object through
 * Disposable.Release and sets it to null, after which every guarded member falls back to its
 * default.
 */
using System;
using System.Reflection;
#pragma warning disable 1591
namespace galrarix.XLAddin
{
    internal class Shape : IDisposable
    {
        /// <summary>
        /// Guards Dispose so that a second call does not release the COM object again.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Holds the late-bound shape. COMObject can replace it, and Dispose sets it to null.
        /// </summary>
        private object _shape;
        public Shape(object Shape)
        {
            _shape = Shape;
        }

        /// <summary>
        /// The getter's unboxing cast succeeds only if the call returns a boxed float; a value of
        /// any other type, like a failed call, yields 0. These four setters, unlike most members,
        /// pass no culture to InvokeMember.
        /// </summary>
        public float Top { get { try { return (float)_shape.GetType().InvokeMember("Top", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } set { try { _shape.GetType().InvokeMember("Top", BindingFlags.SetProperty, null, _shape, new object[] { value }); } catch { } } }
        public float Left { get { try { return (float)_shape.GetType().InvokeMember("Left", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } set { try { _shape.GetType().InvokeMember("Left", BindingFlags.SetProperty, null, _shape, new object[] { value }); } catch { } } }
        public float Width { get { try { return (float)_shape.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } set { try { _shape.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, _shape, new object[] { value }); } catch { } } }
        public float Height { get { try { return (float)_shape.GetType().InvokeMember("Height", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } set { try { _shape.GetType().InvokeMember("Height", BindingFlags.SetProperty, null, _shape, new object[] { value }); } catch { } } }
        public string AlternativeText { get { try { return (string)_shape.GetType().InvokeMember("AlternativeText", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return ""; } } set { try { _shape.GetType().InvokeMember("AlternativeText", BindingFlags.SetProperty, null, _shape, new object[] { value }); } catch { } } }
        /// <summary>
        /// Tries TextFrame first and falls back to TextFrame2 only when TextFrame throws, then
        /// calls Characters with no arguments and reads or writes Text on the result.
        /// </summary>
        public string Text
        {
            get
            {
                try
                {
                    object tf = null;
                    try
                    {
                        tf = _shape.GetType().InvokeMember("TextFrame", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo);
                    }
                    catch
                    {
                        // If TextFrame2 also throws, the outer catch turns the failure into an
                        // empty string.
                        tf = _shape.GetType().InvokeMember("TextFrame2", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo);
                    }
                    object c = tf.GetType().InvokeMember("Characters", BindingFlags.InvokeMethod, null, tf, null, StaticCore.Excel.CultureInfo);
                    return (string)c.GetType().InvokeMember("Text", BindingFlags.GetProperty, null, c, null, StaticCore.Excel.CultureInfo);
                }
                catch
                {
                    return "";
                }
            }
            // Uses the same TextFrame then TextFrame2 lookup as the getter, and drops any failure
            // without a trace.
            set
            {
                try
                {
                    object tf = null;
                    try
                    {
                        tf = _shape.GetType().InvokeMember("TextFrame", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo);
                    }
                    catch
                    {
                        tf = _shape.GetType().InvokeMember("TextFrame2", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo);
                    }
                    object c = tf.GetType().InvokeMember("Characters", BindingFlags.InvokeMethod, null, tf, null, StaticCore.Excel.CultureInfo);
                    c.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, c, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { }
            }
        }
        /// <summary>
        /// The setter truncates to 32 characters, so a 40-character value keeps its first 32. A
        /// null value throws on Length inside the try, so nothing is written.
        /// </summary>
        public string Name { get { try { return (string)_shape.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return ""; } } set { try { string n = value; if (n.Length > 32) n = n.Substring(0, 32); _shape.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, _shape, new object[] { n }, StaticCore.Excel.CultureInfo); } catch { } } }
        public int Type { get { try { return (int)_shape.GetType().InvokeMember("Type", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } }
        public int AutoShapeType { get { try { return (int)_shape.GetType().InvokeMember("AutoShapeType", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } set { try { _shape.GetType().InvokeMember("AutoShapeType", BindingFlags.SetProperty, null, _shape, new object[] { value }, StaticCore.Excel.CultureInfo); } catch { } } }
        public int Placement { get { try { return (int)_shape.GetType().InvokeMember("Placement", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo); } catch { return 0; } } set { try { _shape.GetType().InvokeMember("Placement", BindingFlags.SetProperty, null, _shape, new object[] { value }, StaticCore.Excel.CultureInfo); } catch { } } }

        /// <summary>
        /// Setting this replaces the wrapped object without releasing the old one and without
        /// resetting the disposed flag.
        /// </summary>
        internal object COMObject
        {
            get
            {
                return _shape;
            }
            set
            {
                _shape = value;
            }
        }

        /// <summary>
        /// Unlike the other string getters, a failed read returns null here rather than an empty
        /// string.
        /// </summary>
        internal string OnAction
        {
            get
            {
                try
                {
                    return (string)_shape.GetType().InvokeMember("OnAction", BindingFlags.GetProperty, null, _shape, null, StaticCore.Excel.CultureInfo);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    _shape.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, _shape, new object[] { value }, StaticCore.Excel.CultureInfo);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns an empty string when Name cannot be read.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is never read, so the COM object is released on both dispose paths.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this._shape != null) Disposable.Release(this._shape);
                _shape = null;
                this.disposed = true;
            }
        }

        /// <summary>
        /// Has no try, so a failed call, or a call after disposal when _shape is null, throws to
        /// the caller. The returned Shape owns the new COM object and needs its own Dispose.
        /// </summary>
        internal Shape Duplicate()
        {
            return new Shape(_shape.GetType().InvokeMember("Duplicate", BindingFlags.InvokeMethod, null, _shape, null, StaticCore.Excel.CultureInfo));
        }

        /// <summary>
        /// Copy and Cut swallow every failure, so the caller cannot tell whether the clipboard was
        /// filled.
        /// </summary>
        internal void Copy()
        {
            try
            {
                _shape.GetType().InvokeMember("Copy", BindingFlags.InvokeMethod, null, _shape, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }
        internal void Cut()
        {
            try
            {
                _shape.GetType().InvokeMember("Cut", BindingFlags.InvokeMethod, null, _shape, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }
        /// <summary>
        /// Calls the COM Select method and ignores any failure.
        /// </summary>
        internal void select()
        {
            try
            {
                _shape.GetType().InvokeMember("Select", BindingFlags.InvokeMethod, null, _shape, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

    }
}
