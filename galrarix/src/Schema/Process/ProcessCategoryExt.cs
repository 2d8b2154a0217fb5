/*
 * Short-backed process kinds, None 0 then SqlCommand 1 through ProcessList 8, without XML
 * attributes.
 */
namespace galrarix.Schema.Process
{
    public enum ProcessCategoryExt : short
    {
        None = 0,
        SqlCommand,
        SqlStateValues,
        StateValue,
        VBasic,
        CSharp,
        JavaScript,
        PowerShell,
        ProcessList
    }
}
