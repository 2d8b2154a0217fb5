/*
 * Holds one cell's position, as a reference to its row and a column index, which defaults to -1.
 */
namespace galrarix.WritebackGridSilverLight
{
  public class QueryDataValueItem
  {
    public QueryDataRowItem row;
    public int colIndex = -1;

    public QueryDataValueItem()
    {
    }

    public QueryDataValueItem( QueryDataRowItem row, int colIndex )
    {
      this.row = row;
      this.colIndex = colIndex;
    }
  }
}
