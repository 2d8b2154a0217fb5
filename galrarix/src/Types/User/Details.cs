/*
 * Serializable user record holding a success flag, session, group and user IDs, an admin flag,
 * code, password, email, description, language and Windows user name; it has no behaviour.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.User;

[Serializable()]
[XmlType(Namespace = "Types.User", TypeName = "Details")]
public class Details
{
    public bool successful;
    public Guid userSessionID;
    public bool isAdmin;
    public Guid groupID;
    public Guid userID;
    public string userCode = "";
    public string password = "";
    public string email = "";
    public string description = "";
    public string languageCode = "";
    public string windowsUser = "";
}
