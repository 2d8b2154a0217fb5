/*
 * Two product-settings enums: Category, whose Other is 9 rather than the next value 4, and
 * CategoryPropertyGrid, numbered from 1.
 */
using System;
using System.Xml.Serialization;


namespace galrarix.Server.ProductSettings
{
    [Serializable]
    [XmlType(Namespace = "Server.ProductSettings", TypeName = "ProductSettingsCat")]
    public enum Category
    {
        None = 0,
        User = 1,
        Group = 2,
        Global = 3,
        Other = 9
    }

    /// <summary>
    /// No member is 0, so a default-initialized value matches none of them.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Server.ProductSettings", TypeName = "ProductSettingsCatPropertyGrid")]
    public enum CategoryPropertyGrid
    {
        User = 1,
        Group = 2,
        GroupWithUserMapping = 3
    }
}
