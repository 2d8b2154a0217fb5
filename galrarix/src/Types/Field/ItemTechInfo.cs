/*
 * Plain XML-serializable record that ties a product, a table and a field together by ID, code,
 * description and SQL name, with lookup, join and security-role text; it has no behaviour.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Types.Field;


[XmlType(Namespace = "Types.Field", TypeName = "FieldItemTechInfo")]
[Serializable()]
public class ItemTechInfo
{
    public string productCode = "";
    public Guid tableID;
    public string tableCode = "";
    public string tableSqlName = "";
    public string tableDesc = "";
    public Guid fieldID;
    public string fieldCode = "";
    public string fieldDesc = "";
    public string fieldSqlName = "";
    public string fieldLookupParams = "";
    public Guid joinTableID;
    public string joinTableCode = "";
    public string joinSql = "";
    public string securityRolesCodePaths = "";
}
