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
        View
    }
}
