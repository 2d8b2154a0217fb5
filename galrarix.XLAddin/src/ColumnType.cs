namespace galrarix.XLAddin
{
    /// <summary>
    /// Where a table column's values come from: a query output (Reference) or an Excel formula
    /// filled down the column (Expression).
    /// </summary>
    internal enum ColumnType
    {
        Reference,
        Expression,
    }
}
