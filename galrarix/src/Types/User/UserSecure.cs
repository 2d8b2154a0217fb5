/*
 * Defines the packets that carry a login or password request. SecurePacket holds the user code,
 * passwords, session and expiry settings, language and culture, and free fields. It also has a
 * client block naming the app, machine and account, and an optional Windows identity block. The
 * constructors differ in which of these they fill, and seedID gets a fresh GUID for every new
 * packet.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.User;

[XmlType(Namespace = "Types.User", TypeName = "UserPacketWindows")]
[Serializable()]
public class SecurePacketWindows
{
    public string userName = "";

    public string domain = "";

    public string userSID = "";

    /// <summary>
    /// Has no initializer, so userGroups is null unless a Windows constructor or a caller assigns
    /// it.
    /// </summary>
    public List<string> userGroups;
}

[XmlType(Namespace = "Types.User", TypeName = "UserPacketClient")]
[Serializable()]
public class SecurePacketClient
{
    public string userAccount = "";
    public string machineName = "";
    public App.AppID appID;
}

[XmlType(Namespace = "Types.User", TypeName = "UserPacket")]
[Serializable()]
public class SecurePacket
{
    /// <summary>
    /// Access code of the OAuth user-sync dialog: the gateway sends it as code and the service
    /// host checks packet.code against the same text.
    /// </summary>
    public const string jalranexSyncAppCode = "OAUTH_SYNC_ACCESS_CODE_PLACEHOLDER";

    /// <summary>
    /// Only the two constructors that take Windows identity details create this block; the other
    /// constructors leave it null.
    /// </summary>
    public SecurePacketWindows windows;

    public SecurePacketClient client = new();

    public Guid ID;
    public Guid seedID = Guid.NewGuid();
    public bool adminRightsOnly;
    public double expiresAfterMinutes;
    public Guid userSessionID;
    public string code = "";
    public string password = "";
    public string newPassword = "";
    public string languageCode = "";
    public string cultureCode = "";
    public string other1 = "";
    public string other2 = "";
    public string other3 = "";

    public SecurePacket()
    {
    }

    public SecurePacket(App.AppID appID, string machineName, string windowsUserName, string windowsDomain,
        string windowsUserSID, List<string> windowsUserGroups)
    {
        windows = new SecurePacketWindows();
        windows.userName = windowsUserName;
        windows.domain = windowsDomain;
        windows.userSID = windowsUserSID;
        windows.userGroups = windowsUserGroups;
        password = null;
        client.appID = appID;
        client.machineName = machineName;
        client.userAccount = windowsDomain + "\\" + windowsUserName;
    }

    /// <summary>
    /// Same as the previous constructor, and also carries the session ID and the expiry in minutes.
    /// </summary>
    public SecurePacket(App.AppID appID, string machineName, string windowsUserName, string windowsDomain,
        string windowsUserSID, List<string> windowsUserGroups, double expiresAfterMinutes, Guid userSessionID)
    {
        windows = new SecurePacketWindows();
        windows.userName = windowsUserName;
        windows.domain = windowsDomain;
        windows.userSID = windowsUserSID;
        windows.userGroups = windowsUserGroups;
        password = null;
        this.expiresAfterMinutes = expiresAfterMinutes;
        this.userSessionID = userSessionID;
        client.appID = appID;
        client.machineName = machineName;
        client.userAccount = windowsDomain + "\\" + windowsUserName;
    }

    /// <summary>
    /// Sets only code and password; client keeps its defaults, with a default appID and empty
    /// machine and account strings.
    /// </summary>
    public SecurePacket(string code, string password)
    {
        this.code = code;
        this.password = password;
    }

    /// <summary>
    /// Credential packet for the running process: the client details come from App.ID and the
    /// environment's machine, domain and user names.
    /// </summary>
    public SecurePacket(string code, string password, string newPassword)
    {
        this.code = code;
        this.password = password;
        this.newPassword = newPassword;
        client.appID = App.ID;
        client.machineName = Environment.MachineName;
        client.userAccount = Environment.UserDomainName + @"\" + Environment.UserName;
    }

    /// <summary>
    /// As above, adding the session ID and expiry.
    /// </summary>
    public SecurePacket(string code, string password, string newPassword, double expiresAfterMinutes, Guid userSessionID)
    {
        this.code = code;
        this.password = password;
        this.newPassword = newPassword;
        this.expiresAfterMinutes = expiresAfterMinutes;
        this.userSessionID = userSessionID;
        client.appID = App.ID;
        client.machineName = Environment.MachineName;
        client.userAccount = Environment.UserDomainName + @"\" + Environment.UserName;
    }

    /// <summary>
    /// Adds language and culture codes to the credential, session and expiry fields.
    /// </summary>
    public SecurePacket(string code, string password, string newPassword,
        string languageCode, string cultureCode, double expiresAfterMinutes, Guid userSessionID,
        App.AppID appID, string machineName, string winUserName, string winDomain)
    {
        this.code = code;
        this.password = password;
        this.newPassword = newPassword;
        this.languageCode = languageCode;
        this.cultureCode = cultureCode;
        this.expiresAfterMinutes = expiresAfterMinutes;
        this.userSessionID = userSessionID;
        client.appID = App.ID;
        client.machineName = Environment.MachineName;
        client.userAccount = Environment.UserDomainName + @"\" + Environment.UserName;
    }
}
