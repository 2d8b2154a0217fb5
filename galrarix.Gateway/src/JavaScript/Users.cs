/*
 * Exposes user checks, session creation and closing, and per-session user details to script code.
 * Every call is forwarded to the server's user component reached through the shared AppContext.
 * The lookup methods take the session id as an object and convert it with Data.ValGuid, so script
 * values that are not typed as Guid can be passed. A failed session creation is reported as
 * Guid.Empty rather than as an exception.
 */
using System;
using Newtonsoft.Json.Serialization;
using galrarix.Library;

namespace galrarix.Gateway.JavaScript
{
    public class Users
    {

        private AppContext context;

        public Users(AppContext context)
        {
            this.context = context;
        }

        public bool Validate(string userName, string password)
        {
            return context.gateway.server.user.ValidateUser(userName, password);
        }

        public Guid SessionCreate(string userName, string password)
        {
            // Forwards 0 as the expiry in minutes.
            return this.SessionCreate(userName,password,0);
        }

        /// <summary>
        /// Returns the new session id, or Guid.Empty when the server refuses, so callers must test
        /// the result against Guid.Empty.
        /// </summary>
        public Guid SessionCreate(string userName, string password, double expiresAfterMinutes)
        {

            Guid sessionId = Guid.Empty;
            if (context.gateway.server.user.SessionCreate(userName, password, expiresAfterMinutes, out sessionId))
            {
                return sessionId;
            }

            return Guid.Empty;

        }

        /// <summary>
        /// Converts a loosely typed session id with Data.ValGuid and then uses the Guid overload.
        /// </summary>
        public bool SessionClose(object userSessionId )
        {

            return this.SessionClose( Data.ValGuid(userSessionId));

        }

        public bool SessionClose(Guid userSessionId)
        {

            return context.gateway.server.user.SessionClose(userSessionId);

        }

        /// <summary>
        /// Like every lookup below, converts the object id with Data.ValGuid before asking the
        /// server about the session's user.
        /// </summary>
        public string UserCode(object userSessionId)
        {

            return context.gateway.server.user.GetCurrentUserCode(Data.ValGuid(userSessionId));

        }

        public bool UserIsAdmin(object userSessionId)
        {

            return context.gateway.server.user.GetCurrentUserIsAdmin(Data.ValGuid(userSessionId));

        }

        
        public string UserEmail(object userSessionId )
        {

            return context.gateway.server.user.GetCurrentUserEmail(Data.ValGuid(userSessionId));

        }
        

        public string UserDescription(object userSessionId )
        {

            return context.gateway.server.user.GetCurrentUserDescription( Data.ValGuid(userSessionId) );

        }

        public string UserLanguageCode(object userSessionId)
        {

            return context.gateway.server.user.GetCurrentUserLanguageCode(Data.ValGuid(userSessionId));

        }

        public Guid UserGroupId(object userSessionId)
        {

            return context.gateway.server.user.GetCurrentUserGroupID(Data.ValGuid(userSessionId));

        }

    }
}
