/*
 * Routes site-setup requests for products, product settings, licences, users, user groups, company
 * details and user sync options either to the in-process core or to a remote service proxy. Every
 * public method first calls _gateway.getTarget(serviceCode). A result of -1 is handled locally
 * against the galrarix.Core cached at construction, and -99 is refused with a failure value. Any
 * other value indexes _gateway.coreRemote.items, whose proxy gets the same request, with objects
 * turned into bytes by XmlBinaryWrite and results rebuilt by XmlBinaryRead. Failures come back as
 * false, an empty string or "00.000", usually after a ShowError entry naming the class and method.
 * Apart from the two cached references and two message strings, the class keeps no state between
 * calls.
 */
using System;
using System.Reflection;

namespace galrarix.Gateway.Server.SiteSetup
{
	/// <summary>
	/// Public methods report their outcome through a bool or string return rather than by throwing.
	/// Each wraps its work in try/catch, so exceptions from the local core or the proxy become a
	/// failure value or, in several remote branches, the value true.
	/// </summary>
	public class Main
	{
		/// <summary>
		/// Supplies the routing decision (getTarget), the remote proxy list (coreRemote.items) and
		/// the remoteIsActive flag that, with IsRemotingError, picks which prefix a logged
		/// exception gets.
		/// </summary>
		private galrarix.Gateway.Main _gateway;
		/// <summary>
		/// Read from gateway.coreLocal once, in the constructor. Every -1 branch works against this
		/// reference, so a core later assigned to the gateway is not seen here.
		/// </summary>
		private galrarix.Core _core;
		/// <summary>
		/// Prefixed to a logged exception message only when Log.IsRemotingError recognises the
		/// message and the gateway reports remoteIsActive.
		/// </summary>
		private string serviceNotRunningMes = "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n";
		/// <summary>
		/// Prefix for the other branch of most catch blocks that test IsRemotingError.
		/// ProductUserMappingListGet and ProductListGet log the bare message there instead, and
		/// methods without that test never use it.
		/// </summary>
		private string clientDatabaseDownMes = "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n";

		/// <summary>
		/// A null gateway throws here on the coreLocal read. Nothing else from the gateway is
		/// copied.
		/// </summary>
		public Main( galrarix.Gateway.Main gateway )
		{
			_gateway = gateway;
			_core = gateway.coreLocal;
		}


		#region "Product Mapping"

		public bool ProductUserMappingListGet( Guid userSessionID, string serviceCode, string productCode, out galrarix.Query.Data.Results dataResults, out string errMessage, string other )
		{
			// Both out values are assigned before the try, so early returns and the catch leave
			// defined values. A failed remote call can still leave its own text in errMessage.
			dataResults = new galrarix.Query.Data.Results();
			errMessage = "";

			try
			{
				// getTarget yields -1 for the local core, -99 for a target every method treats as
				// failure, or an index into coreRemote.items. The same three-way split is repeated
				// in every method below.
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					galrarix.Schema.Product.Item product;
					// An unknown product code returns false without logging and leaves errMessage
					// empty.
					if ( !_core.product.FindCode( productCode, out product ) ) { return false; }

					// The product item builds the mapping list from the core and session; its
					// result and error text pass straight back to the caller.
					return product.UserMappingListGet( _core, userSessionID, out dataResults, out errMessage );
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{

					byte[] results;
					if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupProductUserMappingListGet( out results, out errMessage, userSessionID, productCode, "" ) )
					{
						// Bytes are rebuilt as Results only when the proxy reports success. On a
						// false return, errMessage carries the proxy's text into the log.
						dataResults = (galrarix.Query.Data.Results)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Query.Data.Results ), true );

						return true;
					}
                    galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
					return false;
				}
			}
			catch ( Exception ex )
			{
				// Remoting-type messages get the service-not-responding prefix only while the
				// gateway says remote is active. Every other exception is logged with its bare
				// message in this method.
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				}
				return false;
			}
		}
		#endregion


		#region "Product Settings"

		public bool ProductSettingsRemove( Guid userSessionID, string serviceCode, galrarix.Server.ProductSettings.Item productSettings, string productCode, string other )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					galrarix.Schema.Product.Item product;
					// The product lookup only gates the removal; the settings object passed in is
					// what List.Remove receives, and productCode does not reach it.
					if ( !_core.product.FindCode( productCode, out product ) ) { return false; }

					// A List bound to the core is built for this single removal, and the method
					// reports true once Remove returns without throwing.
					galrarix.Server.ProductSettings.List psList = new galrarix.Server.ProductSettings.List( _core );
					psList.Remove( productSettings );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					// The settings are serialized to bytes before the call. The remote side
					// receives them together with productCode and the session.
					byte[] sendproductSettings = galrarix.Library.Serialize.XmlBinaryWrite( (object)productSettings, true );
					string errMessage = "";

					if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupProductSettingsRemove( out errMessage, userSessionID, sendproductSettings, productCode, "" ) ) { return true; }

                    galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
					return false;
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}


		
		public bool ProductSettingsGet( Guid userSessionID, string serviceCode, out galrarix.Server.ProductSettings.Item productSettings, string productCode, string mode, string other )
		{
			// Default result for every failure path and for modes that match none of the selection
			// tests below.
			productSettings = new galrarix.Server.ProductSettings.Item();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// An empty product list triggers a server Startup first, so FindCode has
					// products to search. The startup error text is discarded, and the lookup
					// alone decides success.
					if ( _core.product.items.Count == 0 )
					{
						string errmsg = "";
						_core.server.Startup( out errmsg );
					}

					galrarix.Schema.Product.Item prod;
					if ( !_core.product.FindCode( productCode, out prod ) ) { return false; }

					// Mode matching is case-insensitive substring matching. "", "Global", "none"
					// and "global-cli" all take globalRuntimeSettings, while "cli" alone keeps the
					// empty Item created above. A null mode throws at ToLower and ends in the
					// outer catch with false.
					if ( mode.ToLower().Contains( "global" ) || mode.Length == 0 || mode.ToLower().Contains( "none" ) ) { productSettings = prod.properties.globalRuntimeSettings; }

					// With "cli" anywhere in the mode, properties whose description text is null
					// or empty get text from DescriptionPropertyGridGet using the core's
					// localization. Properties that already have text keep it. Exceptions in this
					// fill are swallowed, and the method still returns true.
					if ( mode.ToLower().Contains( "cli" ) )
					{
						try
						{
							foreach ( galrarix.Schema.Property.Item pItem in productSettings.property.items )
							{
								if ( pItem.description.xntext == null || pItem.description.xntext.Length == 0 )
								{
									string translate = pItem.DescriptionPropertyGridGet( _core.localization );
									pItem.description.xntext = translate;
								}
							}
						}
						catch { }
					}


					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					byte[] results;
					string errMessage = "";

					// The remote side receives the mode unchanged and does its own selection. Its
					// bytes are rebuilt as a settings Item only on success.
					if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupProductSettingsGet( out errMessage, out results, userSessionID, productCode, mode, "" ) )
					{
						productSettings = (galrarix.Server.ProductSettings.Item)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Server.ProductSettings.Item ), true );

						return true;
					}

                    galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
					return false;
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool ProductSettingsSet( Guid userSessionID, string serviceCode, galrarix.Server.ProductSettings.Item productSettings, string productCode, string mode, string other )
		{
			try
			{
				// Runs before routing, so it applies to local, refused and remote targets alike. A
				// property's description text is blanked when it has text and a non-empty
				// dictionaryID; text with an empty dictionaryID is kept. Example: text "Port" with
				// dictionaryID Guid.Empty stays "Port". Exceptions here, such as from a null
				// property list, are ignored.
				try
				{
					foreach ( galrarix.Schema.Property.Item pItem in productSettings.property.items )
					{
						if ( pItem.description.xntext != null && pItem.description.xntext.Length > 0 && !pItem.description.dictionaryID.Equals( Guid.Empty ) )
						{
							pItem.description.xntext = "";
						}
					}
				}
				catch { }

				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					galrarix.Schema.Product.Item prod;
					if ( !_core.product.FindCode( productCode, out prod ) ) { return false; }

					galrarix.Server.ProductSettings.List psList = new galrarix.Server.ProductSettings.List( _core );
					// The build stamp is taken from the product's global runtime settings just
					// before saving, so any lastModifiedBuild the caller sent is overwritten.
					productSettings.lastModifiedBuild = prod.properties.globalRuntimeSettings.lastModifiedBuild;
					// AddOrUpdate receives the settings with true. The mode argument plays no part
					// in the local path.
					psList.AddOrUpdate( productSettings, true );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					// The settings are serialized after the description blanking above, so the
					// remote side gets them with those texts already emptied.
					byte[] sendproductSettings = galrarix.Library.Serialize.XmlBinaryWrite( (object)productSettings, true );
					string errMessage = "";

					if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupProductSettingsSet( out errMessage, userSessionID, sendproductSettings, productCode, mode, "" ) ) { return true; }

                    galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
					return false;
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}
		#endregion


		#region "License"

		public bool LicenseSet( Guid userSessionID, string serviceCode, galrarix.Types.Product.Licence licence, string other )
		{
			try
			{
				// A null licence or an empty productCode fails at once without logging. A null
				// productCode throws instead and is logged by the outer catch.
				if ( licence is null || licence.productCode.Length == 0 ) { return false; }

				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					galrarix.Schema.Product.Licence local = new galrarix.Schema.Product.Licence();
					// local is built from the incoming licence via TransferReverse and is the
					// object saved below.
					local.TransferReverse( licence );

					Guid prodId = licence.productID;
					// When productID equals the licence's site or app ID, the product lookup uses
					// its system ID instead. Example: a licence whose productID equals
					// LicAppIdGet() is attached to the product found under LicSystemIdGet().
					if ( prodId.Equals( licence.LicSiteIdGet() ) || prodId.Equals( licence.LicAppIdGet() ) ) { prodId = licence.LicSystemIdGet(); };

					galrarix.Schema.Product.Item prod;
					// If no product has that ID, an unsaved product item is made from local's code
					// and ID just to act as parent. It takes local.productID, not the redirected
					// prodId.
					if ( _core.product.FindID( prodId, out prod ) ) { local.parent = prod; }
					else
					{
						prod = new galrarix.Schema.Product.Item( local.productCode, "" );
						prod.ID = local.productID;
						local.parent = prod;
					}

					// Save's outcome is not checked; reaching this line returns true.
					local.Save( _core );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					// ProxyAliveCheck runs outside the inner try. An exception from it reaches the
					// outer catch and returns false with a log entry, whereas an exception inside
					// the inner try returns true with no log. Several methods below share this
					// layout.
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] sendlicence = galrarix.Library.Serialize.XmlBinaryWrite( licence, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupLicenseSet( out errMessage, userSessionID, sendlicence, "" ) )
						{ return true; }
                        galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}


		public bool LicenseGet( Guid userSessionID, string serviceCode, galrarix.Types.Product.Licence loadLicence, out galrarix.Types.Product.Licence licence, string other )
		{
			// Returned unchanged on every failure path and on a remote exception.
			licence = new galrarix.Types.Product.Licence();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Only productCode and productID are copied into the schema licence before
					// Load. The rest of loadLicence serves just for the site/app/system ID
					// redirect below.
					galrarix.Schema.Product.Licence local = new galrarix.Schema.Product.Licence();
					local.productCode = loadLicence.productCode;
					local.productID = loadLicence.productID;

					Guid prodId = loadLicence.productID;
					if ( prodId.Equals( loadLicence.LicSiteIdGet() ) || prodId.Equals( loadLicence.LicAppIdGet() ) ) { prodId = loadLicence.LicSystemIdGet(); };

					galrarix.Schema.Product.Item prod;
					if ( _core.product.FindID( prodId, out prod ) ) { local.parent = prod; }
					else
					{
						prod = new galrarix.Schema.Product.Item( local.productCode, "" );
						prod.ID = local.productID;
						local.parent = prod;
					}

					// Load fills local through the core, then Transfer writes it into the out
					// licence. Code and ID are assigned afterwards, so the returned values are
					// local's whatever Transfer wrote.
					local.Load( _core );
					local.Transfer( licence );
					licence.productCode = local.productCode;
					licence.productID = local.productID;

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						// The whole loadLicence is serialized for the remote side. The local path
						// uses only its code, ID and the three licence IDs.
						byte[] sendloadLicence = galrarix.Library.Serialize.XmlBinaryWrite( loadLicence, true );
						byte[] results;
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupLicenseGet( out results, out errMessage, userSessionID, sendloadLicence, "" ) )
						{
							licence = (galrarix.Types.Product.Licence)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Types.Product.Licence ), true );
							return true;
						}
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						// A remote exception returns true with licence still the empty default
						// created at the top.
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}

		public bool LicenseClear( Guid userSessionID, string serviceCode, string productCode, galrarix.Types.Product.Licence licenceType, string other )
		{
			try
			{
				// A null licence or an empty productCode fails without logging, before any
				// routing.
				if ( licenceType is null || licenceType.productCode.Length == 0 ) { return false; }

				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// For System licences, the product codes "APP" and "SITE" (exact case) are
					// replaced by "System" before lookup, while the licence type itself is matched
					// ignoring case. Example: licenceType "system" with productCode "SITE" looks
					// up "System"; productCode "site" is left unchanged.
					if ( licenceType.licenceType.Equals( "System", StringComparison.OrdinalIgnoreCase ) )
					{
						if ( productCode.Equals( "APP" ) || productCode.Equals( "SITE" ) ) { productCode = "System"; }
					}

					galrarix.Schema.Product.Item prod;
					if ( !_core.product.FindCode( productCode, out prod ) ) { return false; }

					// The licence is created against the found product, then filled from
					// licenceType.
					galrarix.Schema.Product.Licence local = new galrarix.Schema.Product.Licence( prod );
					local.TransferReverse( licenceType );

					// Both flags are read before Clear runs, so they reflect the IDs set by
					// TransferReverse rather than any state Clear leaves.
					bool isSite = local.productID.Equals( local.LicSiteIdGet() );
					bool isApp = local.productID.Equals( local.LicAppIdGet() );
					local.Clear( _core );
					// When the cleared licence's productID is the site or app ID, two further
					// licences built from prod with the flag pairs (true, false) and (false, true)
					// are cleared as well.
					if ( isSite || isApp ) { new galrarix.Schema.Product.Licence( prod, true, false ).Clear( _core ); new galrarix.Schema.Product.Licence( prod, false, true ).Clear( _core ); }

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] sendLicenceType = galrarix.Library.Serialize.XmlBinaryWrite( licenceType, true );

						// The remote call has no error text output, so a false result logs the
						// fixed text "Failed to clear". The APP/SITE mapping is not applied on
						// this path; the caller's productCode is sent.
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupLicenseClear( userSessionID, productCode, sendLicenceType, "" ) )
						{
							return true;
						}
                        galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to clear" );

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}

		public bool LicenseUsersCurrentClear( Guid userSessionID, string serviceCode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Locally this clears the user list's sign-in records and returns true unless
					// ClearSignInRecords throws.
					_core.server.user.ClearSignInRecords();

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						// A false remote result returns false without a log entry; an exception
						// returns true.
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupLicenseUsersCurrentClear( userSessionID, "" ) ) { return true; }

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}
		#endregion

		public bool SyncBasedOnProductCheck( Guid userSessionID, string serviceCode, string other, out string errorMessage )
		{
			errorMessage = "";

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// The result comes from the user list, given the session and two true flags;
					// errorMessage stays empty on this path.
					return _core.server.user.SyncBasedOnProductCheck( userSessionID, true, true );
				}
				else if ( coreItem == -99 )
				{
					// This is the only method here that puts text in its error output for the
					// refused -99 target.
					errorMessage = "Invalid Service Code";
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						return _gateway.coreRemote.items[coreItem].proxy.SiteSetupSyncBasedOnProductCheck( out errorMessage, userSessionID, "" );
					}
					catch
					{
						// Remote exceptions return false, with no log entry and no text added to
						// errorMessage.
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}


		public bool UserAccessAllow( Guid userSessionID, string serviceCode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Local access is granted without any session check.
					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						return _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserAccessCheck( userSessionID, "" );
					}
					catch
					{
						// A remote exception denies access rather than reporting true.
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}

		public bool UserAccessSettingsAllow( Guid userSessionID, string serviceCode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Mirrors UserAccessAllow but calls SiteSetupSettingsUserAccessCheck remotely.
					// The local path likewise grants access without checking.
					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						return _gateway.coreRemote.items[coreItem].proxy.SiteSetupSettingsUserAccessCheck( userSessionID, "" );
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return false;
			}
		}

		public string ProtectUserList( Guid userSessionID, string serviceCode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Only a remote target yields a list; local and refused targets return an
					// empty string.
					return "";
				}
				else if ( coreItem == -99 )
				{
					return "";
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string protectList = _gateway.coreRemote.items[coreItem].proxy.SiteSetupProtectUserList( userSessionID, "" ).Trim();
						// Strips one space on either side of each separator. Example: " a ; b; c "
						// trims to "a ; b; c", the first Replace gives "a ;b;c", and the second
						// gives "a;b;c". A double space before a semicolon leaves one space
						// behind.
						if ( protectList.Length > 0 && protectList.Contains( ";" ) ) { protectList = protectList.Replace( "; ", ";" ).Replace( " ;", ";" ).Trim(); }

						return protectList;
					}
					catch
					{
						return "";
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return "";
			}
		}


		public string VersionGet( Guid userSessionID, string serviceCode, bool siteSetupApiMode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// In site-setup API mode the local answer is the fixed string "01.000";
					// otherwise it is the client app's version via ToString.
					if ( siteSetupApiMode )
					{
						return "01.000";
					}
					else
					{
						return _core.client.app.version.ToString();
					}
				}
				else if ( coreItem == -99 )
				{
					// "00.000" is this method's value on every error path: refused target, remote
					// exception and outer exception.
					return "00.000";
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						return _gateway.coreRemote.items[coreItem].proxy.SiteSetupVersion( siteSetupApiMode, "" );
					}
					catch
					{
						return "00.000";
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				return "00.000";
			}
		}


		public string PropertyGet( Guid userSessionID, string serviceCode, string propKey, string other )
		{
			// Receives the remote call's second output, which this method does not pass back to
			// its caller.
			string other2 = "";

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					try
					{
						// Keys are compared with case-sensitive Equals in order, and the first
						// match returns. Most values pass through Strings.FormatObject, while
						// machine name, version, title, idNo, URLs and IP address come back as
						// plain strings. An unknown key, or any exception in these lookups, falls
						// through to the final empty string.
						if ( propKey.Equals( "ComputerName" ) ) { return System.Environment.MachineName; }
						if ( propKey.Equals( "Service.Started" ) ) { return galrarix.Library.Strings.FormatObject( _core.server.alreadyStarted ); }
						if ( propKey.Equals( "Service.Starting" ) ) { return galrarix.Library.Strings.FormatObject( _core.server.alreadyStarting ); }
						if ( propKey.Equals( "Service.TimeStarted" ) ) { return galrarix.Library.Strings.FormatObject( _core.server.timeStartedUTC ); }
						if ( propKey.Equals( "Service.Core.InstanceID" ) ) { return galrarix.Library.Strings.FormatObject( _core.server.instanceID ); }
						if ( propKey.Equals( "Stats.QueryTotal" ) ) { return galrarix.Library.Strings.FormatObject( _core.stats.queryTotal ); }
						if ( propKey.Equals( "Stats.QueryToday" ) ) { return galrarix.Library.Strings.FormatObject( _core.stats.queryToday ); }
						// Both counts are converted to string before FormatObject, whereas the
						// flags, start time, instance ID and query stats are passed as they are.
						if ( propKey.Equals( "Service.Session.Count" ) ) { return galrarix.Library.Strings.FormatObject( _core.server.userSession.items.Count.ToString() ); }
						if ( propKey.Equals( "Service.Product.Count" ) ) { return galrarix.Library.Strings.FormatObject( _core.product.items.Count.ToString() ); }
						if ( propKey.Equals( "Service.Version" ) ) { return _core.client.app.version.ToString(); }
						if ( propKey.Equals( "Service.Instance.Title" ) ) { return App.instance.GetTitle(); }
						if ( propKey.Equals( "Service.Instance.idNo" ) ) { return App.instance.idNo; }
						if ( propKey.Equals( "Service.API.URL" ) ) { return galrarix.Client.Settings.EnvironmentService.serviceURL; }
						if ( propKey.Equals( "Service.XBAP.URL" ) ) { return galrarix.Client.Settings.EnvironmentService.applicationServiceURL; }
						if ( propKey.Equals( "Service.Rest.URL" ) ) { return galrarix.Client.Settings.EnvironmentService.restUrl; }
						if ( propKey.Equals( "IP.Address" ) ) { return galrarix.Library.Security.ComputerIpAddressGet(); }

					}
					catch
					{
					}
				}
				else if ( coreItem == -99 )
				{
					return "";
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						// This remote lookup forwards the caller's other argument, whereas most
						// methods here send an empty string in that place.
						return _gateway.coreRemote.items[coreItem].proxy.SiteSetupPropertyGet( out other2, userSessionID, propKey, other );
					}
					catch
					{
						return "";
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
			}
			// Reached by an unmatched local key, a swallowed local exception, or an outer
			// exception after it has been logged.
			return "";
		}

		public bool SyncUserProductGet( Guid userSessionID, string serviceCode, out galrarix.Types.SiteSetup.UserSyncProductItem item )
		{
			item = new galrarix.Types.SiteSetup.UserSyncProductItem();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					try
					{
						// A failure in any of the three getters is logged with a "Sync / " prefix.
						// The method carries on with whichever fields were set before it.
						item.productCode = _core.server.user.SyncBasedOnProductGetProductCode();
						item.defaultUserCode = _core.server.user.SyncBasedOnProductGetDefaultUser();
						item.doMapping = _core.server.user.SyncBasedOnProductGetUserMapping();
					}
					catch ( Exception ex ) { galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Sync / " + ex.Message ); }

					try
					{
						// Fills a description only for a non-empty code. Example: code "ABC" with
						// no fuzzy match gives "ABC (Not Found)". A null code throws here, and the
						// exception is swallowed.
						if ( item.productCode.Length > 0 )
						{
							galrarix.Schema.Product.Item prod;
							if ( _core.product.FindCodeFuzzy( item.productCode, out prod ) ) { item.productDesc = prod.description.getText(); }
							else
							{
								item.productDesc = item.productCode + " (Not Found)";
							}
						}
					}
					catch { }

					// LDAP values are written straight into item.ldap's fields by ref. This call
					// sits outside the inner try blocks, so an exception from it goes to the outer
					// catch and the method returns false.
					_core.server.user.SyncBasedOnProductGetLDAP(ref item.ldap.host, ref item.ldap.baseSettings, ref item.ldap.fields, ref item.ldap.options, ref item.ldap.accountUser, ref item.ldap.accountPassword);

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] results;
						// A false remote result drops to the final return false without logging.
						// An exception returns true with item still the empty default.
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupSyncUserProductGet( out results, userSessionID, "" ) )
						{
							item = (galrarix.Types.SiteSetup.UserSyncProductItem)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Types.SiteSetup.UserSyncProductItem ), true ); ;

							return true;
						}
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
			}
			return false;
		}

		public bool SyncUserProductSet( Guid userSessionID, string serviceCode, galrarix.Types.SiteSetup.UserSyncProductItem item )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// A null item skips every setter yet still returns true for the local target.
					if ( item != null )
					{
						// The setters run one after another with no rollback. If a later one
						// throws, earlier values stay set and the outer catch returns false.
						_core.server.user.SyncBasedOnProductSetProductCode( item.productCode );
						_core.server.user.SyncBasedOnProductSetDefaultUser( item.defaultUserCode );
						_core.server.user.SyncBasedOnProductSetUserMapping( item.doMapping );
						_core.server.user.SyncBasedOnProductSetLDAP( item.ldap.host, item.ldap.baseSettings, item.ldap.fields, item.ldap.options, item.ldap.accountUser, item.ldap.accountPassword );
					}

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					try
					{
						// Here ProxyAliveCheck sits inside the try, so its exceptions return
						// false. A false remote result also ends in false, and errMessage is never
						// logged.
						_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
						byte[] iSend = galrarix.Library.Serialize.XmlBinaryWrite( item, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupSyncUserProductSet( out errMessage, userSessionID, iSend, "" ) ) { return true; }
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
			}
			return false;
		}

		public bool CompanyDetailsGet( Guid userSessionID, string serviceCode, out galrarix.Schema.Company.Item companyItem )
		{
			companyItem = new galrarix.Schema.Company.Item();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Load runs on every local call before the company item is handed back.
					_core.server.company.Load();
					companyItem = _core.server.company.item;

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] results;
						// A false remote result falls through to the final false without logging.
						// An exception returns true with the empty company item.
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupCompanyDetailsGet( out results, userSessionID, "" ) )
						{
							companyItem = (galrarix.Schema.Company.Item)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Schema.Company.Item ), true ); ;

							return true;
						}
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
			}
			return false;
		}

		public bool CompanyDetailsSet( Guid userSessionID, string serviceCode, galrarix.Schema.Company.Item companyItem )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// The caller's item replaces the company item before Save; Save's outcome is
					// not checked.
					_core.server.company.item = companyItem;
					_core.server.company.Save();

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					try
					{
						// ProxyAliveCheck is inside the try, so any exception, like a false remote
						// result, ends in false without logging errMessage.
						_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
						byte[] iSend = galrarix.Library.Serialize.XmlBinaryWrite( companyItem, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupCompanyDetailsSet( out errMessage, userSessionID, iSend, "" ) ) { return true; }
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
			}
			return false;
		}


		#region LicenseNamedList

		public bool LicenseNamedListSet( Guid userSessionID, string serviceCode, bool webChannel, string list )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// webChannel and the list string go straight to the user list, whose result is
					// returned.
					return _core.server.user.LicenseNamedListSet( webChannel, list );
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupLicenseNamedListSet( out errMessage, userSessionID, webChannel, list, "" ) ) { return true; }

						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
						return false;
					}
					catch
					{ return true; }
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}
		
		public string LicenseNamedListGet( Guid userSessionID, string serviceCode, bool webChannel )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					return _core.server.user.LicenseNamedListGet( webChannel );
				}
				else if ( coreItem == -99 )
				{
					return "";
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						string results = _gateway.coreRemote.items[coreItem].proxy.SiteSetupLicenseNamedListGet( out errMessage, userSessionID, webChannel, "" );

						// Remote failure is signalled by a non-empty errMessage rather than a
						// flag. In that case the returned text is discarded and an empty string
						// comes back.
						if ( errMessage.Length > 0 )
						{
							galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
							return "";
						}

						return results;
					}
					catch
					{ return ""; }
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return "";
			}
		}
		#endregion


		public bool ConfigureModeSet( Guid userSessionID, string serviceCode, bool active )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					galrarix.Server.UserSession.Item userSession;
					// Sets siteSetupMode on the caller's own session. An unknown session ID still
					// returns true with nothing changed.
					if ( _core.server.userSession.FindID( userSessionID, out userSession ) )
					{
						userSession.siteSetupMode = active;
					}
					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupConfigureModeSet( out errMessage, userSessionID, active, "" ) )
						{ return true; }
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserListGet( Guid userSessionID, string serviceCode, out galrarix.Types.User.List userList )
		{
			userList = new galrarix.Types.User.List();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Transfer(true) produces the list handed back to the caller.
					userList = _core.server.user.Transfer( true );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] results;
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserListGet( out results, out errMessage, userSessionID, "" ) )
						{
							userList = (galrarix.Types.User.List)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Types.User.List ), true );

							return true;
						}
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				// Keeps the out list non-null on this path before the error is logged.
				if ( userList is null ) { userList = new galrarix.Types.User.List(); }

				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserAlreadyExists( Guid userSessionID, string serviceCode, string userCode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Loads users when the in-memory list is empty, so the code lookup has data
					// even if nothing has loaded them yet.
					if ( _core.server.user.items.Count == 0 ) { _core.server.user.Load(); }
					galrarix.Server.User.Item serverUserItem;
					if ( _core.server.user.FindCode( userCode, out serverUserItem ) ) { return true; }

					return false;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserAlreadyExists( userSessionID, userCode, "" ) ) { return true; }

						return false;
					}
					catch
					{
						// A remote exception reports the user as existing.
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserAdd( Guid userSessionID, string serviceCode, galrarix.Types.User.Item userTypeItem )
		{
			bool alreadyExists = false;

			try
			{
				// Validation runs before routing and logs its own message. A null code throws
				// instead and is logged by the outer catch.
				if ( userTypeItem is null || userTypeItem.code.Trim().Length == 0 )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "User details not set" );
					return false;
				}

				int coreItem = _gateway.getTarget( serviceCode );
				if ( coreItem == -1 )
				{
					galrarix.Server.User.Item item = new galrarix.Server.User.Item();
					item.TransferReverse( userTypeItem );

					// A user without a group gets the group returned by GetFullDetails(true, ...),
					// both its ID and the object. If that lookup fails, the group ID stays empty.
					if ( item.groupID.Equals( Guid.Empty ) )
					{
						galrarix.Server.UserGroup.Item defaultGroup;
						if ( _core.server.userGroup.GetFullDetails( true, out defaultGroup ) )
						{
							item.groupID = defaultGroup.ID;
							item.group = defaultGroup;
						}
					}

					// Duplicates are checked by code or by ID; either match logs and returns false
					// without adding.
					if ( _core.server.user.FindCode( item.code, out galrarix.Server.User.Item serverUserItem ) || _core.server.user.FindID( item.ID, out serverUserItem ) )
					{
						alreadyExists = true;
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "User already exists " + item.code );
						return false;
					}

					// One UTC timestamp serves as both lastModified and the password's
					// lastChanged.
					item.lastModified = DateTime.UtcNow;
					item.passwordDetails.lastChanged = item.lastModified;
					_core.server.user.Add( item );

					// In the audit entry, ID holds the acting session and userID the new user. It
					// is written after Add, so an Add that throws leaves no entry.
					galrarix.Server.UserLog.Item serverLogItem = new galrarix.Server.UserLog.Item( galrarix.Server.UserLog.Item.Category.UserAdded );
					serverLogItem.appID = App.ID;
					serverLogItem.ID = userSessionID;
					serverLogItem.userID = item.ID;
					serverLogItem.WriteEntry( _core );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] sendUserTypeItem = galrarix.Library.Serialize.XmlBinaryWrite( (object)userTypeItem, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserAdd( out errMessage, out alreadyExists, userSessionID, sendUserTypeItem, "" ) )
						{ return true; }
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool ProductListGet( Guid userSessionID, string serviceCode, out galrarix.Types.Product.List productList )
		{
			productList = new galrarix.Types.Product.List();
			// Always true here; passed to TransferSiteSetup.
			bool indentify = true;

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					if ( _core.product.TransferSiteSetup( _core, userSessionID, out productList, indentify ) )
					{
						// Each local item is stamped with the requested serviceCode. Remote
						// results are returned exactly as the remote side built them.
						for ( int i = 0; i < productList.items.Count; i++ ) { productList.items[i].serviceCode = serviceCode; }

						return true;
					}

					return false;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					byte[] results = null;
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						// The remote call gets serviceCode and a literal true where the local path
						// passes indentify.
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupProductListGet( out results, out errMessage, userSessionID, serviceCode, true, "" ) )
						{
							productList = (galrarix.Types.Product.List)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Types.Product.List ), true );

							return true;
						}
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );
						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message );
				}
				return false;
			}
		}

		public bool UserOrGroupProductSettingsGet( Guid userSessionID, string serviceCode, Guid userOrGroupID, bool isUser, out galrarix.Types.UserGroup.Item userGroup, out galrarix.Server.ProductSettings.Details productSettings )
		{
			productSettings = new galrarix.Server.ProductSettings.Details();
			userGroup = new galrarix.Types.UserGroup.Item();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					if ( isUser )
					{
						// For a user, the group comes from the user's own group via Transfer and
						// the settings from the user's productSettings.
						if ( !_core.server.user.GetFullDetails( userOrGroupID, out galrarix.Server.User.Item serverUserItem ) ) { return false; }

						userGroup = serverUserItem.group.Transfer();
						productSettings = serverUserItem.productSettings;

						return true;
					}
					else
					{
						if ( !_core.server.userGroup.GetFullDetails( userOrGroupID, out galrarix.Server.UserGroup.Item serverUserGroupItem ) ) { return false; }

						userGroup = serverUserGroupItem.Transfer();
						new galrarix.Server.ProductSettings.Details();
						// For a group, only the group part of the default Details is filled; its
						// other members keep their defaults.
						productSettings.group = serverUserGroupItem.productSettings;

						return true;
					}
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] results;
						byte[] iresults;
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserOrGroupProductSettingsGet( out results, out iresults, out errMessage, userSessionID, userOrGroupID, isUser, "" ) )
						{
							// results carries the settings and iresults the group; both are
							// rebuilt only on success.
							productSettings = (galrarix.Server.ProductSettings.Details)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Server.ProductSettings.Details ), true );

							userGroup = (galrarix.Types.UserGroup.Item)galrarix.Library.Serialize.XmlBinaryRead( iresults, typeof( galrarix.Types.UserGroup.Item ), true );

							return true;
						}
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( productSettings is null ) { productSettings = new galrarix.Server.ProductSettings.Details(); }

				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}


		public bool UserGet( Guid userSessionID, string serviceCode, Guid userID, out galrarix.Types.User.Item userItem )
		{
			userItem = new galrarix.Types.User.Item();

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					if ( !_core.server.user.GetFullDetails( userID, out galrarix.Server.User.Item serverUserItem ) ) { return false; }

					// Transfer(true) produces the returned user, as in UserListGet.
					userItem = serverUserItem.Transfer( true );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] results;
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserGet( out results, out errMessage, userSessionID, userID, "" ) )
						{
							userItem = (galrarix.Types.User.Item)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Types.User.Item ), true );

							return true;
						}
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						// A remote exception here returns false, unlike UserListGet, which returns
						// true.
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( userItem is null ) { userItem = new galrarix.Types.User.Item(); }

				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserDelete( Guid userSessionID, string serviceCode, Guid userID, out bool notPossible )
		{
			notPossible = false;

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// notPossible comes from Delete and is passed back even when the method
					// returns false.
					if ( !_core.server.user.Delete( userID, out notPossible ) ) { return false; }

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserDelete( out errMessage, out notPossible, userSessionID, userID, "" ) )
						{ return true; }
						// A delete the remote side marks as not possible returns false without a
						// log entry; other failures log errMessage.
						if ( !notPossible ) { galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage ); }

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}


		public bool UserClone( Guid userSessionID, string serviceCode, Guid userID, out Guid userCloneID )
		{
			userCloneID = Guid.Empty;

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// userCloneID is set by CloneUser's out argument and handed back even when
					// CloneUser reports false.
					if ( !_core.server.user.CloneUser( userID, out userCloneID ) ) { return false; }

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserClone( out errMessage, out userCloneID, userSessionID, userID, "" ) )
						{ return true; }
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserSet( Guid userSessionID, string serviceCode, galrarix.Types.User.Item userItem, out bool alreadyExists )
		{
			alreadyExists = false;

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// A code owned by a different user ID is a clash: alreadyExists is set and
					// false returned without logging. The same ID falls through, so a user can
					// keep its own code.
					if ( _core.server.user.FindCode( userItem.code, out galrarix.Server.User.Item serverUserItem ) )
					{
						if ( userItem.ID.Equals( serverUserItem.ID ) )
						{
						}
						else
						{
							alreadyExists = true;
							return false;
						}
					}

					// The stored user must exist by ID. Renaming to an unused code passes the
					// check above and is applied below.
					if ( !_core.server.user.GetFullDetails( userItem.ID, out serverUserItem ) ) { return false; }

					#region Test for logs
					try
					{
						if ( !alreadyExists )
						{
							try
							{
								// One log item is reused: each differing attribute overwrites its
								// category and writes a separate entry, so changing disabled and
								// adminRights together writes two. The comparisons use the stored
								// values, which is why this runs before TransferReverse overwrites
								// them. Any exception in logging is swallowed.
								galrarix.Server.UserLog.Item logItem = new galrarix.Server.UserLog.Item( galrarix.Server.UserLog.Item.Category.Other );
								logItem.appID = App.ID;
								logItem.userID = userItem.ID;

								// Password complexity is compared only when both the stored and
								// incoming password details are non-null.
								if ( serverUserItem.passwordDetails != null && userItem.pwdDetails != null && serverUserItem.passwordDetails.complexity != userItem.pwdDetails.complexity )
								{
									if ( userItem.pwdDetails.complexity )
									{
										logItem.category = galrarix.Server.UserLog.Item.Category.PasswordComplexityEnabled;
									}
									else
									{
										logItem.category = galrarix.Server.UserLog.Item.Category.PasswordComplexityDisabled;
									}
									logItem.WriteEntry( _core );
								}

								if ( serverUserItem.disabled != userItem.disabled )
								{
									if ( userItem.disabled )
									{
										logItem.category = galrarix.Server.UserLog.Item.Category.UserDisabled;
									}
									else
									{
										logItem.category = galrarix.Server.UserLog.Item.Category.UserEnabled;
									}
									logItem.WriteEntry( _core );
								}

								if ( serverUserItem.adminRights != userItem.adminRights )
								{
									if ( userItem.adminRights )
									{
										logItem.category = galrarix.Server.UserLog.Item.Category.UserAdminEnabled;
									}
									else
									{
										logItem.category = galrarix.Server.UserLog.Item.Category.UserAdminDisabled;
									}
									logItem.WriteEntry( _core );
								}

								if ( serverUserItem.groupID != userItem.groupID )
								{
									logItem.category = galrarix.Server.UserLog.Item.Category.UserGroupChanged;
									logItem.WriteEntry( _core );
								}

								if ( serverUserItem.dateExpires != userItem.dateExpires )
								{
									logItem.category = galrarix.Server.UserLog.Item.Category.UserExpiresChagned;
									logItem.WriteEntry( _core );
								}
							}
							catch { }
						}
					}
					catch { }
					#endregion

					// The incoming values are merged into the stored item after logging. Update
					// receives it with true.
					serverUserItem.TransferReverse( userItem );
					_core.server.user.Update( serverUserItem, true );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] sendUserItem = galrarix.Library.Serialize.XmlBinaryWrite( userItem, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserSet( out errMessage, out alreadyExists, userSessionID, sendUserItem, "" ) )
						{ return true; }
						if ( !alreadyExists ) { galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage ); }

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}


		#region User Groups

		public bool UserGroupGet( Guid userSessionID, string serviceCode, Guid userGroupID, out galrarix.Types.UserGroup.Item userGroupItem )
		{
			userGroupItem = new galrarix.Types.UserGroup.Item();

			// An empty group ID fails before routing and without a log entry.
			if ( userGroupID.Equals( Guid.Empty ) ) { return false; }

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					if ( !_core.server.userGroup.GetFullDetails( userGroupID, out galrarix.Server.UserGroup.Item serverUserGroupItem ) ) { return false; }

					userGroupItem = serverUserGroupItem.Transfer();

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] results;
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserGroupGet( out results, out errMessage, userSessionID, userGroupID, "" ) )
						{
							userGroupItem = (galrarix.Types.UserGroup.Item)galrarix.Library.Serialize.XmlBinaryRead( results, typeof( galrarix.Types.UserGroup.Item ), true );

							return true;
						}
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage );

						return false;
					}
					catch
					{
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( userGroupItem is null ) { userGroupItem = new galrarix.Types.UserGroup.Item(); }

				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserGroupSet( Guid userSessionID, string serviceCode, galrarix.Types.UserGroup.Item userGroupItem, out bool alreadyExists )
		{
			alreadyExists = false;

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Loads groups when the in-memory list is empty, so FindCode has data.
					if ( _core.server.userGroup.items.Count == 0 ) { _core.server.userGroup.Load(); }

					// Same rule as UserSet: a code held by another group ID sets alreadyExists and
					// fails, while the same ID falls through.
					if ( _core.server.userGroup.FindCode( userGroupItem.code, out galrarix.Server.UserGroup.Item userGroup ) )
					{
						if ( userGroupItem.ID.Equals( userGroup.ID ) )
						{
						}
						else
						{
							alreadyExists = true;
							return false;
						}
					}

					// The stored group must exist by ID. It is then merged from the incoming item
					// and passed to Update with true.
					if ( !_core.server.userGroup.GetFullDetails( userGroupItem.ID, out userGroup ) ) { return false; }
					userGroup.TransferReverse( userGroupItem );
					_core.server.userGroup.Update( userGroup, true );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] sendUserGroupItem = galrarix.Library.Serialize.XmlBinaryWrite( userGroupItem, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserGroupSet( out errMessage, out alreadyExists, userSessionID, sendUserGroupItem, "" ) )
						{ return true; }
						if ( !alreadyExists ) { galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage ); }

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserGroupAdd( Guid userSessionID, string serviceCode, galrarix.Types.UserGroup.Item userGroupItem )
		{
			bool alreadyExists = false;

			try
			{
				if ( userGroupItem is null || userGroupItem.code.Trim().Length == 0 )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "User Group details not set" );
					return false;
				}

				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Duplicates are checked by code or by ID; either match logs and returns false
					// without adding.
					if ( _core.server.userGroup.FindCode( userGroupItem.code, out galrarix.Server.UserGroup.Item userGroup ) || _core.server.userGroup.FindID( userGroupItem.ID, out userGroup ) )
					{
						galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "User Group already exists " + userGroupItem.code );
						return false;
					}

					userGroup = new galrarix.Server.UserGroup.Item();
					userGroup.TransferReverse( userGroupItem );
					userGroup.lastModified = DateTime.UtcNow;
					_core.server.userGroup.Add( userGroup );

					// The entry's userID field holds the new group's ID. It is written only after
					// Add succeeds.
					galrarix.Server.UserLog.Item logItem = new galrarix.Server.UserLog.Item( galrarix.Server.UserLog.Item.Category.UserGroupAdded );
					logItem.appID = App.ID;
					logItem.userID = userGroup.ID;
					logItem.WriteEntry( _core );

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						byte[] sendUserGroupItem = galrarix.Library.Serialize.XmlBinaryWrite( (object)userGroupItem, true );
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserGroupAdd( out errMessage, out alreadyExists, userSessionID, sendUserGroupItem, "" ) )
						{ return true; }
						if ( !alreadyExists ) { galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage ); }

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserGroupAlreadyExists( Guid userSessionID, string serviceCode, string userGroupCode )
		{
			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// Loads groups when the list is empty before looking up the code.
					if ( _core.server.userGroup.items.Count == 0 ) { _core.server.userGroup.Load(); }
					if ( _core.server.userGroup.FindCode( userGroupCode, out galrarix.Server.UserGroup.Item serverUserGroupItem ) ) { return true; }

					return false;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserGroupAlreadyExists( userSessionID, userGroupCode, "" ) ) { return true; }

						return false;
					}
					catch
					{
						// A remote exception reports the group as existing.
						return true;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}

		public bool UserGroupDelete( Guid userSessionID, string serviceCode, Guid userGroupID, out bool notPossible )
		{
			notPossible = false;

			try
			{
				int coreItem = _gateway.getTarget( serviceCode );

				if ( coreItem == -1 )
				{
					// notPossible comes from Delete and is returned alongside a false result.
					if ( !_core.server.userGroup.Delete( userGroupID, out notPossible ) ) { return false; }

					return true;
				}
				else if ( coreItem == -99 )
				{
					return false;
				}
				else
				{
					_gateway.coreRemote.items[coreItem].ProxyAliveCheck();
					try
					{
						string errMessage = "";
						if ( _gateway.coreRemote.items[coreItem].proxy.SiteSetupUserGroupDelete( out errMessage, out notPossible, userSessionID, userGroupID, "" ) )
						{ return true; }
						// A delete the remote side marks as not possible returns false silently;
						// other failures log errMessage.
						if ( !notPossible ) { galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errMessage ); }

						return false;
					}
					catch
					{
						return false;
					}
				}
			}
			catch ( Exception ex )
			{
				if ( galrarix.Debug.Log.IsRemotingError( ex.Message ) && _gateway.remoteIsActive )
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serviceNotRunningMes + ex.Message );
				}
				else
				{
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, clientDatabaseDownMes + ex.Message );
				}
				return false;
			}
		}
		#endregion
	}
}
