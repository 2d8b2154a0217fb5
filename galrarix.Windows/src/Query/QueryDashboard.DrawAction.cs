/*
 * Declares, inside the QueryDashboard form, a private enumeration of actions for moving or
 * resizing.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection.Emit;
using System.Windows.Forms;

using galrarix.DataProvider;
using galrarix.Engine;
using galrarix.Types;
using galrarix.Windows;

namespace galrarix.Windows.Query
{
    public partial class QueryDashboard : Form
    {
        /// <summary>
        /// None is zero and so the default; only two corners have combined resize values,
        /// right-bottom and left-top.
        /// </summary>
        private enum DrawAction { None, Move, ResizeTop, ResizeBottom, ResizeLeft, ResizeRight, ResizeRightBottom, ResizeLeftTop }
    }
}
