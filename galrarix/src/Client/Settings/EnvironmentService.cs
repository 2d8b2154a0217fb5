/*
 * Process-wide static settings shared by service code; Environment.LoadSettings overwrites
 * packetMatrixSize from the registry, and the other fields start blank or null until set.
 */
using galrarix.Debug;
using galrarix.Library;
using galrarix.Types;

namespace galrarix.Client.Settings
{
public static class EnvironmentService
    {
    public static bool active = false;
    public static int packetMatrixSize = 3000;
    public static string applicationServiceURL = ""; // external URL allows internal/external comparison
    public static string serviceURL = "";
    public static string restUrl = "";
    public static string serviceURLpasswordHash = "";
    public static Client.Settings.Service.Item serviceItem;
    public static object wpfWindowsDrill = null;
    
    public static string overrideConnections = "";
    }
}
