/*
 * Holds one gateway and one user session for the whole process in static fields. Initialise starts
 * the gateway on first use unless an external gateway was handed in; with an external gateway,
 * both startup and logon are skipped. CreateUserSessionID logs on either by Windows identity or by
 * user name and password. It reuses the current session while the identity or credentials are
 * unchanged, and otherwise closes that session before creating a new one. Every connection and
 * thread in the process shares and overwrites this state.
 */
using System;
using System.Security.Principal;
using System.Web;

namespace galrarix.DataProvider
{
    public class StaticCore
    {
        /// <summary>
        /// Gateway shared by every connection. It is null until Initialise succeeds or a gateway is
        /// handed in.
        /// </summary>
        private static galrarix.Gateway.Main _instance = null;

        public static galrarix.Gateway.Main ExternalGatewayInstance
        {
            set
            {
                _instance = value;
                // The flag is set here and nowhere cleared, so once a gateway is handed in,
                // Initialise starts nothing and CreateUserSessionID returns true at once.
                ExternalGatewayPassedIn = true;
            }
        }

        private static bool ExternalGatewayPassedIn = false;

        /// <summary>
        /// Guid.Empty means there is no session. Both logon paths check it before closing an old
        /// session.
        /// </summary>
        private static Guid _userSessionID = Guid.Empty;

        static public Guid UserSessionID
        {
            get
            {
                return _userSessionID;
            }
            set
            {
                _userSessionID = value;
            }
        }

        /// <summary>
        /// Returns the web request's user as a WindowsIdentity. Outside a request, or if the cast
        /// or any access throws, it returns null, and the caller falls back to the process
        /// identity.
        /// </summary>
        static WindowsIdentity getWebIdentity()
        {
            try
            {
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.User.Identity != null)
                {
                    return (WindowsIdentity)System.Web.HttpContext.Current.User.Identity;
                }
            }
            catch { ; }
            return null;
        }

        /// <summary>
        /// _userid and _password hold the credentials of the current named session. _MyIdentity
        /// holds the identity of the current integrated session. Each kind of logon clears the
        /// other kind's values.
        /// </summary>
        static String _userid = "";
        static String _password = "";
        static WindowsIdentity _MyIdentity = null;
        static public bool CreateUserSessionID(string username, string password, bool IntegratedSecurity)
        {
            Initialise();
            if (ExternalGatewayPassedIn)
            {
                return true;
            }
            if (IntegratedSecurity)
            {
                WindowsIdentity AuthOCIdentity = getWebIdentity();
                if (AuthOCIdentity == null)
                    AuthOCIdentity = WindowsIdentity.GetCurrent();

                if (AuthOCIdentity == null)
                {
                    _MyIdentity = null;
                    throw new UnauthorizedAccessException("Unable to determine the Windows Authentication Identity ");
                }
                try
                {
                    // Compares security identifiers. When nothing is cached, _MyIdentity is null,
                    // so the access throws and the catch clears it. A first user and a changed
                    // user therefore both lead to a new sign-on.
                    if (AuthOCIdentity.User.Value.Equals(_MyIdentity.User.Value) == false) _MyIdentity = null;
                }
                catch
                {
                    _MyIdentity = null;
                }
                if (_MyIdentity == null)
                {
                    if (_userSessionID.Equals(Guid.Empty) == false)
                    {
                        _instance.server.user.SessionClose(_userSessionID);
                    }

                    // _userSessionID is an out argument, so the call assigns it even when logon
                    // fails.
                    if (_instance.server.user.SingleSignOn(false, out _userSessionID, AuthOCIdentity) == false)
                    {
                        throw new UnauthorizedAccessException("Windows authentication logon failed : " + AuthOCIdentity.Name);
                    }
                    _MyIdentity = AuthOCIdentity;
                    _userid = null;
                    _password = null;
                }
            }
            else
            // Check here to see if the user is a new user and therefore requires a new user session.
            if (username != _userid || password != _password || _userSessionID.Equals(Guid.Empty))
            {
                if (_userSessionID.Equals(Guid.Empty) == false)
                {
                    _instance.server.user.SessionClose(_userSessionID);
                }
                // The number argument is passed as given, and _userSessionID is assigned by the
                // call as an out argument.
                if (_instance.server.user.SessionCreate(username, password, 0d, out _userSessionID) == false)
                {
                    throw new UnauthorizedAccessException("Named user logon failed");
                }
                _userid = username;
                _password = password;
                _MyIdentity = null;

            }
            return true;
        }

        /// <summary>
        /// Constructing an instance only runs the shared initialisation. Instances hold no state of
        /// their own.
        /// </summary>
        public StaticCore()
        {
            Initialise();
        }

        /// <summary>
        /// Creates and starts the gateway once. On failure, _instance returns to null and the
        /// exception is passed on, so the next call tries again. App.ID is set to the provider's ID
        /// here, and Command execution checks that ID before writing its log entry.
        /// </summary>
        static public void Initialise()
        {
            String str = "";
            if (_instance == null && !ExternalGatewayPassedIn)
            {

                try
                {
                    _instance = new galrarix.Gateway.Main();
                    _instance.silentRunning = true;
                    _instance.server.runAsService = true;
                    App.ID = App.AppID.DataProvider;
                    if (_instance.server.Startup(out str) == false)
                    { throw new Exception(str); }

                }
                catch (Exception x)
                {
                    _instance = null;
                    throw x;
                }
            }
        }

        /// <summary>
        /// Every access runs Initialise, so the first use of the gateway is what starts it.
        /// </summary>
        static public galrarix.Gateway.Main Gateway
        {
            get
            {
                Initialise();
                return _instance;
            }
        }
    }
}
