namespace galrarix.Service.Contract
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Data.SqlClient;
	using System.Linq;
	using System.Reflection;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using types = galrarix.Types;
	using schema = galrarix.Schema;

	/// <summary>
	/// Site Setup service functions
	/// </summary>
	public partial class Host : IDisposable
	{

		#region SiteSetupLicenseClear

		/// <summary>
		/// Clear a product licence
		/// </summary>
		[OperationContract(Name = "SiteSetupLicenseClear")]
		public Boolean SiteSetupLicenseClear(Guid userSessionID, string productCode, byte[] dataStream, string other)
		{

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID))
				{

					// User session was bad
					return false;

				}

				// Get the licence
				types.Product.Licence reqItem = (types.Product.Licence)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.Product.Licence), true);

				// If a 'system' licence type
				if (reqItem.licenceType.Equals("System", StringComparison.OrdinalIgnoreCase))
				{

					// Check for specific
					if (productCode.Equals("APP") || productCode.Equals("SITE"))
					{

						// Points to the same root, so leave it
						productCode = "System";

					}

				}

				// Find the specified product
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCode(productCode, out productItem))
				{

					// Could not find the product code
					return false;

				}

				// Create the licence, based upon the product item
				schema.Product.Licence licItem = new schema.Product.Licence(productItem);

				// Transfer from the XML back to the db
				licItem.TransferReverse(reqItem);

				// Get the licence items to clear based upon the product id
				// Need to do this, because when the licence is cleared
				// the DB id changes to the site / app id... it's stick!
				bool clearSite = licItem.productID.Equals(licItem.LicSiteIdGet());
				bool clearApp = licItem.productID.Equals(licItem.LicAppIdGet());

				// Clear it
				licItem.Clear(this._core);

				// Site or app licence
				if (clearSite || clearApp)
				{

					// And the license for the app and system holder
					new galrarix.Schema.Product.Licence(productItem, true, false).Clear(this._core);
					new galrarix.Schema.Product.Licence(productItem, false, true).Clear(this._core);

				}

				// All went well
				return true;

			}
			catch (Exception exi)
			{

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupCompanyDetailsGet

		/// <summary>
		/// Get the company details from the server
		/// </summary>
		/// <param name="userSessionID">User session guid</param>
		[OperationContract(Name = "SiteSetupCompanyDetailsGet")]
		public Boolean SiteSetupCompanyDetailsGet(out byte[] dataStream, Guid userSessionID, string other)
		{

			// Default
			dataStream = null;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID))
				{

					// User session was bad
					return false;

				}

				// Load the server settings
				this._core.server.company.Load();

				// Transfer the value to a type
				schema.Company.Item responseItem = this._core.server.company.item;

				// Serialize
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(responseItem, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupCompanyDetailsSet

		/// <summary>
		/// Set the company details from the server
		/// </summary>
		[OperationContract(Name = "SiteSetupCompanyDetailsSet")]
		public Boolean SiteSetupCompanyDetailSet(out String errorMessage, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the company details to save
				schema.Company.Item reqItem = (schema.Company.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(schema.Company.Item), true);

				// Check item
				if (reqItem != null)
				{

					// Copy to the settings
					this._core.server.company.item = reqItem;

					// Save
					this._core.server.company.Save();

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupSyncUserProductGet

		/// <summary>
		/// Get the product sync details
		/// </summary>
		[OperationContract(Name = "SiteSetupSyncUserProductGet")]
		public Boolean SiteSetupSyncUserProductGet(out byte[] dataStream, Guid userSessionID, string other)
		{

			// Default
			dataStream = null;

			try
			{

				// Checking the user session is good
				if (!this.ServerSettingsCheckUserSessionId(userSessionID))
				{

					// User session was bad
					return false;

				}

				// Create the response item
				types.SiteSetup.UserSyncProductItem reqResponse = new types.SiteSetup.UserSyncProductItem();

				// Get the items;
				try
				{
					reqResponse.productCode = this._core.server.user.SyncBasedOnProductGetProductCode();
					reqResponse.defaultUserCode = this._core.server.user.SyncBasedOnProductGetDefaultUser();
					reqResponse.doMapping = this._core.server.user.SyncBasedOnProductGetUserMapping();
				}
				catch { }

				// Get the product
				try
				{

					// Check
					if (reqResponse.productCode.Length > 0)
					{

						// Get the product
						galrarix.Schema.Product.Item productItem;
						if (this._core.product.FindCodeFuzzy(reqResponse.productCode, out productItem))
						{

							// Return the name
							reqResponse.productDesc = productItem.description.getText();

						}
						else
						{

							// It was not found
							reqResponse.productDesc = reqResponse.productCode + " (Not Found)";

						}

					}

				}
				catch { }

				// Get the sync ldap
				this._core.server.user.SyncBasedOnProductGetLDAP(ref reqResponse.ldap.host, ref reqResponse.ldap.baseSettings, ref reqResponse.ldap.fields, ref reqResponse.ldap.options, ref reqResponse.ldap.accountUser, ref reqResponse.ldap.accountPassword);

				// Serialize
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(reqResponse, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupSyncUserProductSet

		/// <summary>
		/// Set the product sync details
		/// </summary>
		[OperationContract(Name = "SiteSetupSyncUserProductSet")]
		public Boolean SiteSetupSyncUserProductSet(out String errorMessage, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the type
				types.SiteSetup.UserSyncProductItem reqItem = (types.SiteSetup.UserSyncProductItem)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.SiteSetup.UserSyncProductItem), true);

				// Check
				if (reqItem != null)
				{

					// Set the items;
					this._core.server.user.SyncBasedOnProductSetProductCode(reqItem.productCode);
					this._core.server.user.SyncBasedOnProductSetDefaultUser(reqItem.defaultUserCode);
					this._core.server.user.SyncBasedOnProductSetUserMapping(reqItem.doMapping);

					// Set the ldap
					this._core.server.user.SyncBasedOnProductSetLDAP(reqItem.ldap.host, reqItem.ldap.baseSettings, reqItem.ldap.fields, reqItem.ldap.options, reqItem.ldap.accountUser, reqItem.ldap.accountPassword);

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserGroupGet

		/// <summary>
		/// Get an existing UserGroup by identifier
		/// </summary>
		[OperationContract(Name = "SiteSetupUserGroupGet")]
		public Boolean SiteSetupUserGroupGet(out byte[] dataStream, out string errorMessage, Guid userSessionID, Guid userGroupID, string other)
		{

			// Default
			errorMessage = "";
			dataStream = null;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Find the required user group
				galrarix.Server.UserGroup.Item reqUserGroup;
				if (!this._core.server.userGroup.GetFullDetails(userGroupID, out reqUserGroup))
				{

					// Not exists
					errorMessage = "User Group not found";

					// User group was not found
					return false;

				}

				// Create the response item
				types.UserGroup.Item reqResponse = reqUserGroup.Transfer();

				// Serialize
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(reqResponse, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserGroupSet

		/// <summary>
		/// Set an existing UserGroup by identifier
		/// </summary>
		[OperationContract(Name = "SiteSetupUserGroupSet")]
		public Boolean SiteSetupUserGroupSet(out String errorMessage, out Boolean alreadyExists, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";
			alreadyExists = false;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the user group to save
				types.UserGroup.Item reqItem = (types.UserGroup.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.UserGroup.Item), true);

				// Load items
				if (this._core.server.userGroup.items.Count == 0)
				{

					// Load
					this._core.server.userGroup.Load();

				}

				// Find the required user group
				galrarix.Server.UserGroup.Item fndItem;
				if (this._core.server.userGroup.FindCode(reqItem.code, out fndItem) && !reqItem.ID.Equals(fndItem.ID))
				{

					// Code used by another group
					errorMessage = "User group code already exists";
					alreadyExists = true;

					// Duplicate code
					return false;

				}

				// Find the required user group
				if (!this._core.server.userGroup.GetFullDetails(reqItem.ID, out fndItem))
				{

					// User group was not found
					return false;

				}

				// Transfer the value from the xml
				fndItem.TransferReverse(reqItem);

				// Update
				this._core.server.userGroup.Update(fndItem, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserGroupAdd

		/// <summary>
		/// Add a UserGroup.
		/// </summary>
		[OperationContract(Name = "SiteSetupUserGroupAdd")]
		public Boolean SiteSetupUserGroupAdd(out String errorMessage, out Boolean alreadyExists, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";
			alreadyExists = false;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the user group to save
				types.UserGroup.Item reqItem = (types.UserGroup.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.UserGroup.Item), true);

				// Find the required user group
				galrarix.Server.UserGroup.Item fndItem;
				if (this._core.server.userGroup.FindCode(reqItem.code, out fndItem) || this._core.server.userGroup.FindID(reqItem.ID, out fndItem))
				{

					// Exists
					alreadyExists = true;
					errorMessage = "User Group already exists " + reqItem.code;

					return false;

				}

				// Create the user group
				fndItem = new galrarix.Server.UserGroup.Item();

				// Set the details
				fndItem.TransferReverse(reqItem);

				// Set the date
				fndItem.lastModified = DateTime.UtcNow;

				// Add
				this._core.server.userGroup.Add(fndItem);

				// Create a log entry
				galrarix.Server.UserLog.Item logItem = new galrarix.Server.UserLog.Item(galrarix.Server.UserLog.Item.Category.UserGroupAdded);
				logItem.appID = App.ID;
				logItem.ID = userSessionID;
				logItem.userID = fndItem.ID;
				logItem.WriteEntry(this._core);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserGroupDelete

		/// <summary>
		/// Delete an existing UserGroup by identifier
		/// </summary>
		[OperationContract(Name = "SiteSetupUserGroupDelete")]
		public Boolean SiteSetupUserGroupDelete(out String errorMessage, out Boolean notPossible, Guid userSessionID, Guid userGroupID, string other)
		{

			// Default
			errorMessage = "";
			notPossible = false;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Delete the user group
				if (!this._core.server.userGroup.Delete(userGroupID, out notPossible))
				{

					// Delete failed
					return false;

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserGroupAlreadyExists

		/// <summary>
		/// Check whether a user group code already exists
		/// </summary>
		[OperationContract(Name = "SiteSetupUserGroupAlreadyExists")]
		public Boolean SiteSetupUserGroupAlreadyExists(Guid userSessionID, string userGroupCode, string other)
		{

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID))
				{

					// User session was bad
					return false;

				}

				// Load the user groups
				if (this._core.server.userGroup.items.Count == 0)
				{

					// Load the user groups
					this._core.server.userGroup.Load();

				}

				// Find the user group by code
				galrarix.Server.UserGroup.Item foundItem;
				if (this._core.server.userGroup.FindCode(userGroupCode, out foundItem))
				{

					// Return here, its a match
					return true;

				}

				// No matches found
				return false;

			}
			catch (Exception exi)
			{

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserListGet

		/// <summary>
		/// Get the user list
		/// </summary>
		[OperationContract(Name = "SiteSetupUserListGet")]
		public Boolean SiteSetupUserListGet(out byte[] dataStream, out String errorMessage, Guid userSessionID, string other)
		{

			// Default
			errorMessage = "";
			dataStream = null;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Create the response item
				types.User.List responseItem = this._core.server.user.Transfer(true);

				// Serialize
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(responseItem, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserGet

		/// <summary>
		/// Get an existing User by identifier
		/// </summary>
		[OperationContract(Name = "SiteSetupUserGet")]
		public Boolean SiteSetupUserGet(out byte[] dataStream, out string errorMessage, Guid userSessionID, Guid userID, string other)
		{

			// Default
			errorMessage = "";
			dataStream = null;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Find the required user
				galrarix.Server.User.Item reqUser;
				if (!this._core.server.user.GetFullDetails(userID, true, out reqUser))
				{

					// Not exists
					errorMessage = "User not found";

					// User was not found
					return false;

				}

				// Create the response item
				types.User.Item reqResponse = reqUser.Transfer(true);

				// Serialize
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(reqResponse, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserAlreadyExists

		/// <summary>
		/// Check whether a user code already exists
		/// </summary>
		[OperationContract(Name = "SiteSetupUserAlreadyExists")]
		public Boolean SiteSetupUserAlreadyExists(Guid userSessionID, string userCode, string other)
		{

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID))
				{

					// User session was bad
					return false;

				}

				// Load the users
				if (this._core.server.user.items.Count == 0)
				{

					// Load the user
					this._core.server.user.Load();

				}

				// Find the user by code
				galrarix.Server.User.Item foundItem;
				if (this._core.server.user.FindCode(userCode, out foundItem))
				{

					// Return here, its a match
					return true;

				}

				// No matches found
				return false;

			}
			catch (Exception exi)
			{

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserAdd

		/// <summary>
		/// Add a User.
		/// </summary>
		[OperationContract(Name = "SiteSetupUserAdd")]
		public Boolean SiteSetupUserAdd(out String errorMessage, out Boolean alreadyExists, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";
			alreadyExists = false;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the user data
				types.User.Item reqItem = (types.User.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.User.Item), true);

				// Create the user item
				galrarix.Server.User.Item fndItem = new galrarix.Server.User.Item();

				// Set the details
				fndItem.TransferReverse(reqItem);

				// Check for the default group id
				if (fndItem.groupID.Equals(Guid.Empty))
				{

					// Get the default group
					Server.UserGroup.Item defaultUserGroup;
					if (this._core.server.userGroup.GetFullDetails(true, out defaultUserGroup))
					{

						// Set defaults
						fndItem.groupID = defaultUserGroup.ID;
						fndItem.group = defaultUserGroup;

					}

				}

				// Find the required user
				if (this._core.server.user.FindCode(fndItem.code, out galrarix.Server.User.Item searchItem) || this._core.server.user.FindID(fndItem.ID, out searchItem))
				{

					// Exists
					alreadyExists = true;
					errorMessage = "User already exists " + fndItem.code;

					return false;

				}

				// Set the date
				fndItem.lastModified = DateTime.UtcNow;

				// Set the password modified time
				fndItem.passwordDetails.lastChanged = fndItem.lastModified;

				// Add
				this._core.server.user.Add(fndItem);

				// Create a log entry
				galrarix.Server.UserLog.Item logItem = new galrarix.Server.UserLog.Item(galrarix.Server.UserLog.Item.Category.UserAdded);
				logItem.appID = App.ID;
				logItem.ID = userSessionID;
				logItem.userID = fndItem.ID;
				logItem.WriteEntry(this._core);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserDelete

		/// <summary>
		/// Delete an existing User by identifier
		/// </summary>
		[OperationContract(Name = "SiteSetupUserDelete")]
		public Boolean SiteSetupUserDelete(out String errorMessage, out Boolean notPossible, Guid userSessionID, Guid userID, string other)
		{

			// Default
			errorMessage = "";
			notPossible = false;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Delete the user
				if (!this._core.server.user.Delete(userID, out notPossible))
				{

					// Delete failed
					return false;

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserClone

		/// <summary>
		/// Clone an existing User by identifier (called from Site setup only)
		/// </summary>
		[OperationContract(Name = "SiteSetupUserClone")]
		public Boolean SiteSetupUserClone(out String errorMessage, out Guid userCloneID, Guid userSessionID, Guid userID, string other)
		{

			// Default
			errorMessage = "";
			userCloneID = Guid.Empty;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Clone the user
				if (!this._core.server.user.CloneUser(userID, out userCloneID))
				{

					// Clone failed
					return false;

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserSet

		/// <summary>
		/// Set an existing User by identifier
		/// </summary>
		[OperationContract(Name = "SiteSetupUserSet")]
		public Boolean SiteSetupUserSet(out String errorMessage, out Boolean alreadyExists, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";
			alreadyExists = false;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the user to save
				types.User.Item reqItem = (types.User.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.User.Item), true);

				// Find the required user
				galrarix.Server.User.Item fndItem;
				if (this._core.server.user.FindCode(reqItem.code, out fndItem) && !reqItem.ID.Equals(fndItem.ID))
				{

					// Code used by another user
					errorMessage = "User already exists with these details";

					// Duplicate code
					return false;

				}

				// Find the required user
				if (!this._core.server.user.GetFullDetails(reqItem.ID, out fndItem))
				{

					// User was not found
					return false;

				}

				// Find if this is a new or existing
				alreadyExists = true;

				// Do the log entries for the item
				try
				{

					// Check of is existing
					if (alreadyExists)
					{

						// Check from previous
						try
						{

							// Create a log entry
							galrarix.Server.UserLog.Item logItem = new galrarix.Server.UserLog.Item(galrarix.Server.UserLog.Item.Category.Other);
							logItem.appID = App.ID;
							logItem.userID = reqItem.ID;

							// Check for password complexity
							if ((fndItem.passwordDetails != null) && (reqItem.pwdDetails != null))
							{

								// Check state
								if (fndItem.passwordDetails.complexity != reqItem.pwdDetails.complexity)
								{

									// Set category
									if (reqItem.pwdDetails.complexity)
									{

										logItem.category = galrarix.Server.UserLog.Item.Category.PasswordComplexityEnabled;

									}
									else
									{

										logItem.category = galrarix.Server.UserLog.Item.Category.PasswordComplexityDisabled;

									}

									// Write
									logItem.WriteEntry(this._core);

								}

							}

							// Check for disabled
							if (fndItem.disabled != reqItem.disabled)
							{

								// Set category
								if (reqItem.disabled)
								{

									logItem.category = galrarix.Server.UserLog.Item.Category.UserDisabled;

								}
								else
								{

									logItem.category = galrarix.Server.UserLog.Item.Category.UserEnabled;

								}

								// Write
								logItem.WriteEntry(this._core);

							}

							// Check for administrator
							if (fndItem.adminRights != reqItem.adminRights)
							{

								// Set category
								if (reqItem.adminRights)
								{

									logItem.category = galrarix.Server.UserLog.Item.Category.UserAdminEnabled;

								}
								else
								{

									logItem.category = galrarix.Server.UserLog.Item.Category.UserAdminDisabled;

								}

								// Write
								logItem.WriteEntry(this._core);

							}

							// Check group has been changed
							if (fndItem.groupID != reqItem.groupID)
							{

								// Set category
								logItem.category = galrarix.Server.UserLog.Item.Category.UserGroupChanged;

								// Write
								logItem.WriteEntry(this._core);

							}

							// Check warn of expired date
							if (fndItem.dateExpires != reqItem.dateExpires)
							{

								// Set category
								logItem.category = galrarix.Server.UserLog.Item.Category.UserExpiresChagned;

								// Write
								logItem.WriteEntry(this._core);

							}

						}
						catch { }

					}

				}
				catch { }

				// Transfer the value from the xml
				fndItem.TransferReverse(reqItem);

				// Update
				this._core.server.user.Update(fndItem, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupUserOrGroupProductSettingsGet

		/// <summary>
		/// Get an existing administration preference (UserOrGroup or User)
		/// </summary>
		[OperationContract(Name = "SiteSetupUserOrGroupProductSettingsGet")]
		public Boolean SiteSetupUserOrGroupProductSettingsGet(out byte[] dataStreamProductSettings, out byte[] dataStreamUserGroup, out string errorMessage, Guid userSessionID, Guid userOrGroupID, Boolean isUser, string other)
		{

			// Default
			errorMessage = "";
			dataStreamProductSettings = null;
			dataStreamUserGroup = null;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Create the defaults
				types.UserGroup.Item reqUserGroup = new types.UserGroup.Item();
				Server.ProductSettings.Details reqProductSettings = new Server.ProductSettings.Details();

				// Check for user
				if (isUser)
				{

					// Find the required user
					galrarix.Server.User.Item reqUser;
					if (!this._core.server.user.GetFullDetails(userOrGroupID, true, out reqUser))
					{

						// Not exists
						errorMessage = "User not found";

						// User was not found
						return false;

					}

					// Set the group
					reqUserGroup = reqUser.group.Transfer();

					// And the user settings
					reqProductSettings = reqUser.productSettings;

				}
				else
				{

					// Find the required user group
					galrarix.Server.UserGroup.Item reqGroup;
					if (!this._core.server.userGroup.GetFullDetails(userOrGroupID, out reqGroup))
					{

						// Not exists
						errorMessage = "User group not found";

						// User group was not found
						return false;

					}

					// Set the group
					reqUserGroup = reqGroup.Transfer();

					// And the user settings
					reqProductSettings = new Server.ProductSettings.Details();
					reqProductSettings.group = reqGroup.productSettings;

				}

				// Check items
				if (reqProductSettings != null)
				{

					// Serialize
					dataStreamProductSettings = galrarix.Library.Serialize.XmlBinaryWrite(reqProductSettings, true);

				}

				// And user group
				if (reqUserGroup != null)
				{

					// Serialize
					dataStreamUserGroup = galrarix.Library.Serialize.XmlBinaryWrite(reqUserGroup, true);

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupConfigureModeSet

		/// <summary>
		/// Set the user session site setup mode
		/// </summary>
		[OperationContract(Name = "SiteSetupConfigureModeSet")]
		public Boolean SiteSetupConfigureModeSet(out String errorMessage, Guid userSessionID, Boolean active, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the user session
				galrarix.Server.UserSession.Item fndUserSession;
				if (this._core.server.userSession.FindID(userSessionID, out fndUserSession))
				{

					// Set the site setup mode
					fndUserSession.siteSetupMode = active;

				}

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupLicenseNamedListGet

		/// <summary>
		/// Site setup get the named user licence settings
		/// </summary>
		[OperationContract(Name = "SiteSetupLicenseNamedListGet")]
		public string SiteSetupLicenseNamedListGet(out String errorMessage, Guid userSessionID, Boolean webChannel, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return "";

				}

				// Call function
				return this._core.server.user.LicenseNamedListGet(webChannel);

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return "";

			}

		}

		#endregion

		#region SiteSetupLicenseNamedListSet

		/// <summary>
		/// Site Setup set the named user licence settings
		/// </summary>
		[OperationContract(Name = "SiteSetupLicenseNamedListSet")]
		public Boolean SiteSetupLicenseNamedListSet(out String errorMessage, Guid userSessionID, Boolean webChannel, string list, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Call function
				return this._core.server.user.LicenseNamedListSet(webChannel, list);

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupLicenseGet

		/// <summary>
		/// Get the details of a licence
		/// </summary>
		[OperationContract(Name = "SiteSetupLicenseGet")]
		public Boolean SiteSetupLicenseGet(out byte[] dataStream, out String errorMessage, Guid userSessionID, byte[] dataStreamLic, string other)
		{

			// Default
			errorMessage = "";
			dataStream = null;

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the licence
				types.Product.Licence reqLic = (types.Product.Licence)galrarix.Library.Serialize.XmlBinaryRead(dataStreamLic, typeof(types.Product.Licence), true);

				// Create the response (node)
				galrarix.Schema.Product.Licence responseNodeLic = new galrarix.Schema.Product.Licence();
				responseNodeLic.productCode = reqLic.productCode;
				responseNodeLic.productID = reqLic.productID;

				// Get the product
				Schema.Product.Item fndProduct;
				Guid productID = reqLic.productID;

				// Check for app / site
				if (productID.Equals(reqLic.LicSiteIdGet()) || productID.Equals(reqLic.LicAppIdGet()))
				{

					// Switch to system
					productID = reqLic.LicSystemIdGet();

				}

				// Set the parent
				if (!this._core.product.FindID(productID, out fndProduct))
				{

					// Not found
					fndProduct = new galrarix.Schema.Product.Item(responseNodeLic.productCode, "");
					fndProduct.ID = responseNodeLic.productID;
					responseNodeLic.parent = fndProduct;

				}
				else
				{

					// Set the item
					responseNodeLic.parent = fndProduct;

				}

				// Create the response type
				types.Product.Licence responseTypeLic = new types.Product.Licence();

				// Load
				responseNodeLic.Load(this._core);

				// Transfer to xml
				responseNodeLic.Transfer(responseTypeLic);

				// Set the type details
				responseTypeLic.productCode = responseNodeLic.productCode;
				responseTypeLic.productID = responseNodeLic.productID;

				// Serialize
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(responseTypeLic, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupLicenseSet

		/// <summary>
		/// Set the details of a licence
		/// </summary>
		[OperationContract(Name = "SiteSetupLicenseSet")]
		public Boolean SiteSetupLicenseSet(out String errorMessage, Guid userSessionID, byte[] dataStream, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the licence
				types.Product.Licence reqLic = (types.Product.Licence)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(types.Product.Licence), true);

				// Create the licence (node)
				galrarix.Schema.Product.Licence licNode = new galrarix.Schema.Product.Licence();

				// Transfer from XML
				licNode.TransferReverse(reqLic);

				// Get the product
				schema.Product.Item productParent;
				Guid productID = reqLic.productID;

				// Check for app / site
				if (productID.Equals(reqLic.LicSiteIdGet()) || productID.Equals(reqLic.LicAppIdGet()))
				{

					// Switch to system
					productID = reqLic.LicSystemIdGet();

				}

				// Set the parent
				if (!this._core.product.FindID(productID, out productParent))
				{

					// Not found
					productParent = new galrarix.Schema.Product.Item(licNode.productCode, "");
					productParent.ID = licNode.productID;
					licNode.parent = productParent;

				}
				else
				{

					// Set the item
					licNode.parent = productParent;

				}

				// Save
				licNode.Save(this._core);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupProductSettingsSet

		/// <summary>
		/// Add or update a product setting
		/// </summary>
		[OperationContract(Name = "SiteSetupProductSettingsSet")]
		public Boolean SiteSetupProductSettingsSet(out String errorMessage, Guid userSessionID, byte[] dataStream, string productCode, string mode, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the product settings to save
				Server.ProductSettings.Item reqItem = (Server.ProductSettings.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(Server.ProductSettings.Item), true);

				// Find the product
				galrarix.Schema.Product.Item fndProduct;
				if (!this._core.product.FindCode(productCode, out fndProduct))
				{

					// Not found
					return false;

				}

				// Create the product settings
				Server.ProductSettings.List productSettings = new Server.ProductSettings.List(this._core);

				// Check for global or named
				if ((mode.Equals("global", StringComparison.OrdinalIgnoreCase)) || (mode.Length == 0) || (mode.Equals("none", StringComparison.OrdinalIgnoreCase)))
				{

					// Sync the properties
					reqItem.property.Sync(fndProduct);

					// Set the last modified
					reqItem.lastModifiedBuild = fndProduct.properties.globalRuntimeSettings.lastModifiedBuild;

					// Update global
					fndProduct.properties.globalRuntimeSettings = reqItem;

				}

				// Update total global and named 
				productSettings.AddOrUpdate(reqItem, true);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

		#region SiteSetupProductSettingsRemove

		/// <summary>
		/// Remove a product setting (not global)
		/// </summary>
		[OperationContract(Name = "SiteSetupProductSettingsRemove")]
		public Boolean SiteSetupProductSettingsRemove(out String errorMessage, Guid userSessionID, byte[] dataStream, string productCode, string other)
		{

			// Default
			errorMessage = "";

			try
			{

				// Checking the user session is good
				if (this._SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{

					// User session was bad
					return false;

				}

				// Get the product settings to remove
				Server.ProductSettings.Item reqItem = (Server.ProductSettings.Item)galrarix.Library.Serialize.XmlBinaryRead(dataStream, typeof(Server.ProductSettings.Item), true);

				// Find the product
				galrarix.Schema.Product.Item fndProduct;
				if (!this._core.product.FindCode(productCode, out fndProduct))
				{

					// Not found
					return false;

				}

				// Create and remove
				new Server.ProductSettings.List(this._core).Remove(reqItem);

				// If we get this far, all good
				return true;

			}
			catch (Exception exi)
			{

				// Remeber why it went wrong
				errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exi.Message;

				// Show an error
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exi.Message);

				// All done
				return false;

			}

		}

		#endregion

	}

}
