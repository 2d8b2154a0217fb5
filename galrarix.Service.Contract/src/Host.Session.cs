/*
 * Checks a user session before host operations run. Site setup accepts only a found session whose
 * user has admin rights, and reports the reason when it refuses. Server settings accept any
 * session the session store finds.
 */
using System;

namespace galrarix.Service.Contract
{
	public partial class Host : IDisposable
	{
		/// <summary>Site setup needs a live session of an administrator.</summary>
		private bool _SiteSetupUserSessionIsBad(Guid userSessionID)
		{
			string errorMessage;
			return _SiteSetupUserSessionIsBad(userSessionID, out errorMessage);
		}

		private bool _SiteSetupUserSessionIsBad(Guid userSessionID, out string errorMessage)
		{
			galrarix.Server.UserSession.Item session;
			if (!this._core.server.userSession.FindID(userSessionID, out session))
			{
				errorMessage = "Invalid user session";
				return true;
			}
			if (session.user == null || !session.user.adminRights)
			{
				errorMessage = "Site setup needs an administrator";
				return true;
			}
			errorMessage = "";
			return false;
		}

		/// <summary>Server settings need a live session.</summary>
		private bool ServerSettingsCheckUserSessionId(Guid userSessionID)
		{
			// The user's rights are not looked at here; finding the session is enough.
			return this._core.server.userSession.FindID(userSessionID);
		}
	}
}
