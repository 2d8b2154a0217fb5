/*
 * Enums for user controls: column identifiers for output and filter views, filter categories, and
 * the kind of change behind a filter update. In FilterColumn, Value1 and Value2 each have a
 * drop-down counterpart. Each enum's zero value is its first member, None or Image.
 */
using System.Drawing;
using galrarix.Query.Data;

namespace galrarix.Windows.UserControls
{
    public enum OutputColumn
    {
        Image,
        Description,
        Lookup,
        Attributes,
    }

    public enum FilterColumn
    {
        Image,
        Description,
        Lookup,
        Value1,
        ValueDropDown1,
        Value2,
        ValueDropDown2,
        ResolvedValues
    }

    public enum FilterCategory
    {
        None,
        All,
        Mode,
        Product,
        SuperField,
        Table,
        Mandatory,
        Normal,
        CustomField,
        CustomCalculation,
        Others

    }
    public enum FilterChangeMode
    {
        None,
        UserInputOnValue1,
        UserInputOnValue2,
        Refresh,
        Add,
        LookupMode
    }
}
