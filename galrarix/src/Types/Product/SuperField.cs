/*
 * Pairs an active flag with a field item; field stays null until something assigns it.
 */
using System;
using System.Xml.Serialization;
using galrarix.Types.Field;

namespace galrarix.Types.Product
{
    [XmlType(Namespace = "Types.Product", TypeName = "ProductItemSuperField")]
    [Serializable()]
    public class SuperField
    {
        public bool active;
        public galrarix.Types.Field.Item field;
    }
}
