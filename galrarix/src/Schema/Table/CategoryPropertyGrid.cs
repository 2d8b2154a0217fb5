/*
 * Table, View and Task at the same values as in Schema.Table.Category; zero has no name here.
 */
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Schema.Table
{
  public enum CategoryPropertyGrid
  {
    Table = 1,
    View = 2,
		Task = 3
  }
}
