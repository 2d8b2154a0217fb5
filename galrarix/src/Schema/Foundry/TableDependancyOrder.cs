/*
 * Wraps an ordered list of foundry tables, serialized as repeated "tables" elements, for the
 * project's dependancyOrder member.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace galrarix.Schema.Foundry {
    public class TableDependancyOrder
    {
        // registry items
        [XmlElement("tables")]
        public List<Table> tables = new List<Table>();
   
        // constructors
        public TableDependancyOrder()
        {
        }   
    }
}
