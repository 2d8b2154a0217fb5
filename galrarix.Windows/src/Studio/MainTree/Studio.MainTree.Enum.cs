/*
 * Categories of main tree nodes, with None as the default zero value.
 */
namespace galrarix.Windows.Studio.MainTree
{
    public enum Category
    {
        None,
        Product,
        Table,
        Lookup,
        Process,

        IncludeFiles,
        Solution,

        RestAPI,
    }
}
