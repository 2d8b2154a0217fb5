using System.Xml.Serialization;


namespace galrarix.Schema.Foundry
{
    /// <summary>
    /// Table categories; the numbered Other members keep their places in order.
    /// </summary>
    public enum TableCategory
    {
        None,
        Dimension,
        Fact,
        Global,
        Other,
        Other1,
        Other2,
        Other3,
        Other4,
        View,
        // The Foundry's own kinds (002 Foundry: SQL-defined tables, value lists, audit trails, the
        // permission tables, and the security order Login > Group > Person, Exception).
        TableSql,
        List,
        AuditTrail,
        Permissions,
        Exception,
        Group,
        Login,
        Person
    }
}
