/*
 * Holds per-product settings for user synchronisation: whether to map users, the product code and
 * description, a default user code, and a nested block of LDAP connection settings. Both classes
 * are XML-serializable records with empty-string defaults and no behaviour.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.SiteSetup
{
	[Serializable()]
	[XmlType(Namespace = "SiteSetup.UserSync", TypeName = "ProductItem")]
	public class UserSyncProductItem
	{
		public bool doMapping;
		public string productCode = "";
		public string productDesc = "";
		public string defaultUserCode = "";
		/// <summary>
		/// Created by the field initializer, so ldap is not null after default construction, and
		/// XmlSerializer keeps this instance when the element is absent.
		/// </summary>
		public UserSyncProductItemLdap ldap = new UserSyncProductItemLdap();

		public UserSyncProductItem()
		{
		}
	}

	[Serializable()]
	[XmlType(Namespace = "SiteSetup.UserSync", TypeName = "ProductItemLdap")]
	public class UserSyncProductItemLdap
	{
		public string host = "";
		public string baseSettings = "";
		public string fields = "";
		public string options = "";
		public string accountUser = "";
		public string accountPassword = "";

		public UserSyncProductItemLdap()
		{
		}
	}
}
