/*
 * Subclasses DataGrid to make its protected template-part lookup callable by name from outside,
 * and keeps a reference to another grid.
 */
using System.Windows.Controls;

namespace galrarix.TableSilverLight
{
	public class DataGridEx : DataGrid
	{
		private DataGrid dg;

		public DataGridEx(DataGrid dg)
			: base()
		{
			this.dg = dg;
		}

		public object GetTemplateObject(string name)
		{
			return this.GetTemplateChild(name);
		}
	}
}
