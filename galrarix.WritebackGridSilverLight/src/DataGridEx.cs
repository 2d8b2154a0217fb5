/*
 * A DataGrid subclass that stores the grid it is given and makes the protected GetTemplateChild
 * lookup callable from outside.
 */
using System.Windows.Controls;

namespace galrarix.WritebackGridSilverLight
{
    public class DataGridEx : DataGrid
    {
        DataGrid dg;

        public DataGridEx(DataGrid dg)
        {
            this.dg = dg;
        }
#pragma warning disable 1591
        public object GetTemplateObject(string name)
        {
            return base.GetTemplateChild(name);
        }
    }
#pragma warning restore 1591
}
