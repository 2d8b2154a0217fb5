/*
 * Adds a password and a user id on top of the framework connection-string builder; reading the
 * user id accepts several key spellings, while writing always uses "User ID".
 */
using System;
using System.Data.Common;


namespace galrarix.DataProvider.Core
{
	public class ConnectionStringBuilder : DbConnectionStringBuilder
	{
		public string Password
		{
			get
			{
				// A missing key yields an empty string rather than the indexer's exception.
				if(!ContainsKey("Password"))
					return String.Empty;
				return (string)this[ "Password" ];
			}
			set
			{
				this[ "Password" ] = value;			
			}
		}

		public  string userid
		{
			get
			{
				string [] items = new string[]{"User ID","UserID","userid","Userid","USERID","username"};
				// The first key found in list order wins, so "User ID" beats "username" when both
				// are present.
				foreach(string item in items)
				{
					if(ContainsKey(item))
						return (string)this[ item ];
				}
				return String.Empty;			
			}	
			set
			{
				this[ "User ID" ] = value;			
			}
		}
					
		public ConnectionStringBuilder(string connectionstring)
		{
			ConnectionString = connectionstring;
		}


		public ConnectionStringBuilder()
		{
		}

	}

}
