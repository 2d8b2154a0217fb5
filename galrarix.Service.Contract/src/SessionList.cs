using System;
using System.Collections.Generic;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The REST channel's sign-ins: one item per browser session (usid), holding the user it signed in as and the
	/// publisher security roles resolved for it.
	/// </summary>
	public class SessionItem
	{
		public string id = Guid.NewGuid().ToString();
		public galrarix.Types.User.Details userDetails;
		public string userCode = "", userPassword = "", languageCode = "";
		public Guid userID, userGroupID;
		public bool isAdmin, isPublic, isShortLived, isSyncUser, deadWood;
		public string userDescription = "", userAuthenHeader = "", headerAuthorization = "", addressIP = "", userClientHash = "";
		public DateTime lastAccess = DateTime.Now;
		public string securityRolesUniqueList = "", securityRolesCodeList = "", securityRolesGroupList = "";
		public string securityRolesUniqueListX = "", securityRolesCodeListX = "", securityRolesGroupListX = "";
		public bool securityRolesPublisherActive, securityRolesPublisherActiveX, securityRolesPublisherSetupDone;

		public SessionItem(galrarix.Types.User.Details userDetails, string headerAuthorization, string addressIP, string userClientHash)
			: this(headerAuthorization, addressIP, userClientHash)
		{
			if (userDetails != null && userDetails.userSessionID != Guid.Empty) id = userDetails.userSessionID.ToString();
			Transfer(userDetails);
		}

		/// <summary>Takes the user of an engine session that was signed in for this item.</summary>
		public void Transfer(galrarix.Types.User.Details userDetails)
		{
			this.userDetails = userDetails;
			if (userDetails == null) return;
			userCode = userDetails.userCode; userPassword = userDetails.password; languageCode = userDetails.languageCode;
			userDescription = userDetails.description;
			userID = userDetails.userID; userGroupID = userDetails.groupID; isAdmin = userDetails.isAdmin;
		}

		public SessionItem(galrarix.Server.User.Item user, string headerAuthorization, string addressIP, string userClientHash)
			: this(headerAuthorization, addressIP, userClientHash)
		{
			userCode = user.code; userPassword = user.password; languageCode = user.languageCode;
			userDescription = user.description ?? "";
			userID = user.ID; userGroupID = user.groupID; isAdmin = user.adminRights;
		}

		/// <summary>A sign-in by user code (or authorization header) whose engine session is made later.</summary>
		public SessionItem(string userCode, string headerAuthorization, string addressIP, string userClientHash)
			: this(headerAuthorization, addressIP, userClientHash)
		{
			this.userCode = userCode ?? "";
		}

		private SessionItem(string headerAuthorization, string addressIP, string userClientHash)
		{
			this.headerAuthorization = this.userAuthenHeader = headerAuthorization ?? "";
			this.addressIP = addressIP ?? "";
			this.userClientHash = userClientHash ?? "";
		}

		/// <summary>True when the comma list (",a,b,") holds the value.</summary>
		public bool SecurityRolesAllow(string list, string value)
		{
			return list.Contains("," + (value ?? "").Replace(" ", "").ToLower() + ",");
		}
	}

	public class SessionList
	{
		/// <summary>Short-lived (single request) sessions are dropped after this many minutes, the others after the secure timeout.</summary>
		private const int _shortLivedMinutes = 2;
		private readonly List<SessionItem> _items = new List<SessionItem>();

		public void Add(SessionItem item)
		{
			lock (_items)
			{
				_items.RemoveAll(i => i.id == item.id);
				_items.Add(item);
			}
		}

		public void Remove(SessionItem item)
		{
			lock (_items) _items.Remove(item);
		}

		public bool FindId(string id, out SessionItem item)
		{
			lock (_items)
				item = _items.Find(i => i.id.Equals(id, StringComparison.OrdinalIgnoreCase));
			if (item != null) item.lastAccess = DateTime.Now;
			return item != null;
		}

		public bool Find(string userSessionId, string headerAuthorization, string userCode, RestSecurityDetails security, string languageCode)
		{
			string addressIP, clientHash;
			return Find(userSessionId, headerAuthorization, userCode, security, languageCode, out addressIP, out clientHash);
		}

		/// <summary>
		/// Finds the session by its id, else (no id) by the authorization header or user code it signed in with, and
		/// hands it to the request's security details.
		/// </summary>
		public bool Find(string userSessionId, string headerAuthorization, string userCode, RestSecurityDetails security, string languageCode, out string addressIP, out string clientHash)
		{
			SessionItem item = null;
			addressIP = ""; clientHash = "";
			CleanUp(null);
			if (!string.IsNullOrEmpty(userSessionId)) FindId(userSessionId, out item);
			else if (!string.IsNullOrEmpty(headerAuthorization) || !string.IsNullOrEmpty(userCode))
				lock (_items)
					item = _items.Find(i => (headerAuthorization.Length > 0 && i.headerAuthorization == headerAuthorization) || (userCode.Length > 0 && i.userCode.Equals(userCode, StringComparison.OrdinalIgnoreCase)));
			if (item == null) return false;
			item.lastAccess = DateTime.Now;
			if (languageCode.Length > 0) item.languageCode = languageCode;
			addressIP = item.addressIP; clientHash = item.userClientHash;
			security.sessionItem = item;
			security.userSessionId = item.id;
			if (item.userDetails != null) security.userDetails = item.userDetails;
			return true;
		}

		/// <summary>Removes the sessions marked dead and those that have timed out, except the one given (in use now).</summary>
		public void CleanUp(string keepUserSessionId)
		{
			DateTime now = DateTime.Now;
			lock (_items)
				_items.RemoveAll(i => i.id != keepUserSessionId && (i.deadWood
					|| now - i.lastAccess > TimeSpan.FromMinutes(i.isShortLived ? _shortLivedMinutes : Math.Max(1, Library._sessionTimeOutMinutes.secureAccess))));
		}
	}

	/// <summary>How long the REST channel's engine sessions live, by how they were signed in (minutes).</summary>
	public class SessionTimeOutMinutes
	{
		public int secureAccess = 20;
		public int publicAccess = 5;
		public int writebackMode = 20;
		public int extendSession = 60;
	}
}
