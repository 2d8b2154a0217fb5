/*
 * Reports product flags, single products and product lists, each resolved locally from coreLocal
 * or through a remote service proxy. getTarget gives -1 for a local product, -99 is answered with
 * false, and any other value indexes coreRemote.items, whose proxy is checked alive before each
 * call. The service-level GetList builds one entry for the local service and one per remote
 * service. It polls each remote for its products and marks a failing remote as offline rather than
 * failing the whole list. Remote replies arrive as bytes that are deserialized, and serviceCode is
 * written onto each returned product.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Threading;
using System.Timers;

namespace galrarix.Gateway.Schema.Product
{
    public class Main
    {
        private galrarix.Gateway.Main _gateway;

        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }

		/// <summary>
		/// Local products answer from the "[WritebackUpdateDefault]" tag in attribute3, remote ones
		/// through ProductWritebackDefaultIsUpdate. A missing product, a -99 target or any
		/// exception yields false, so a false return does not distinguish failure from a real
		/// false.
		/// </summary>
		public bool WritebackDefaultIsUpdate(Guid userSessionID, string serviceCode, string productCode) 
		{
			try
            {
                int thisTarget = _gateway.getTarget(serviceCode, productCode);
                if(thisTarget == -1)
                {
                    galrarix.Schema.Product.Item elem;
                    if (!_gateway.coreLocal.product.FindCodeUnique(productCode, out elem))
                        return false;
                    return elem.attribute3.Contains("[WritebackUpdateDefault]");
                }
                else if ((thisTarget == -99))
                    return false;
                _gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
                return _gateway.coreRemote.items[thisTarget].proxy.ProductWritebackDefaultIsUpdate(userSessionID, productCode);
            }
            catch
            {
                return false;
            };
		}


		
		//------------------------
		public bool IsTableCodeHidden(Guid userSessionID, string serviceCode, string productCode) 
		{
			// Same lookup as WritebackDefaultIsUpdate, using the "[TableCodeHide]" tag and
			// ProductTableCodesAreHidden.
			try
            {
                int thisTarget = _gateway.getTarget(serviceCode, productCode);
                if(thisTarget == -1)
                {
                    galrarix.Schema.Product.Item elem;
                    if (!_gateway.coreLocal.product.FindCodeUnique(productCode, out elem))
                        return false;
                    return elem.attribute3.Contains("[TableCodeHide]");
                }
                else if ((thisTarget == -99))
                    return false;
                _gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
                return _gateway.coreRemote.items[thisTarget].proxy.ProductTableCodesAreHidden(userSessionID, productCode);
            }
            catch
            {
                return false;
            };
		}
		
		
		//------------------------
		public bool GetItem(Guid userSessionID, string serviceCode, string productCode, out galrarix.Types.Product.Item productTypeItem)
		{
			// productTypeItem stays null on each false return made before the remote reply is
			// read.
			productTypeItem = null;
            try
    		{
				int thisTarget = _gateway.getTarget(serviceCode, productCode);
				if ((thisTarget == -1)) 
				{
					galrarix.Schema.Product.Item elem;
					if (!_gateway.coreLocal.product.FindCodeUnique(productCode, out elem))
						return false;
					return elem.Transfer(userSessionID, null, true, out productTypeItem);
				}
				else if ((thisTarget == -99))
					return false;
                _gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
                byte[] binTypeObject;
                if (!_gateway.coreRemote.items[thisTarget].proxy.ProductItemGet(out binTypeObject, userSessionID, productCode))
                    return false;
				productTypeItem = (galrarix.Types.Product.Item)galrarix.Library.Serialize.XmlBinaryRead(binTypeObject, typeof(galrarix.Types.Product.Item), true);
                // The caller's serviceCode is written onto the deserialized item.
                productTypeItem.serviceCode = serviceCode;
			}
			catch (System.Exception ex)
			{
				// The message shown depends on whether the exception text is a remoting error
				// while remote services are active; both cases return false.
				if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou will have to restart the Application\r\n\r\n" + ex.Message);
                }                    
				else
				{
					galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + ex.Message);
				}                    
				return false;
			}
			return true;
		}



		//------------------------
		public bool GetList(Guid userSessionID, out galrarix.Types.Service.List serviceList)
		{
			// connectedOnly defaults to true.
			return GetList(userSessionID, out serviceList, true);
		}


		//------------------------
		public bool GetList(Guid userSessionID, out galrarix.Types.Service.List serviceList, bool connectedOnly)
		{
			// Returns true once every service has been added; false only when an exception escapes
			// the per-remote handling.
			serviceList = new galrarix.Types.Service.List();
			try
			{
				bool aliveScan = true;
				galrarix.Types.Service.Item elem;

				if (_gateway.localIsActive)
				{
					// The local service uses code "" and description "Local", and its products get
					// that empty code as their serviceCode.
					elem = new galrarix.Types.Service.Item(galrarix.Types.Service.Category.Local, "", "Local");
					aliveScan = _gateway.coreLocal.product.Transfer(userSessionID, out elem.product, connectedOnly);

					for (int x = 0; x < elem.product.items.Count; x++)
					{
						elem.product.items[x].serviceCode = elem.code;
					}

					serviceList.Add(elem);
				}

				if (_gateway.remoteIsActive)
				{
					for (int x = 0; x < _gateway.coreRemote.items.Count; x++)
					{
						CoreItemRemote remote = _gateway.coreRemote.items[x];
						elem = new galrarix.Types.Service.Item(galrarix.Types.Service.Category.Remote, remote.code, remote.description);
						// For example, description "Main" with code "S1" gives descriptionUnique
						// "Main(S1)".
						elem.descriptionUnique = remote.description + "(" + elem.code + ")";

						byte[] productBin = null;
						bool errorYN = false;
						string errorMessage = "";

						Guid tid = Guid.Empty;
						try
						{
							_gateway.coreRemote.items[x].ProxyAliveCheck();
							// The list is requested asynchronously, and the returned id tid is
							// then polled through ResponsePole.
							tid = _gateway.coreRemote.items[x].proxy.ProductListGetAsync(userSessionID, connectedOnly);
							// At most App.threadPoolWaitMaxShortSeconds - 1 polls. The wait after
							// a poll is 500 ms for polls 1–5, 1 s for 6–10, 2 s for 11–30, 3 s for
							// 31–60, 10 s for 61–300, 5 s for 301–500 and 20 s above 500. For
							// example, the first 30 polls wait 5×0.5 + 5×1 + 20×2 = 47.5 s in
							// total.
							for (int count = 1; count < App.threadPoolWaitMaxShortSeconds; count++)
							{
								_gateway.coreRemote.items[x].ProxyAliveCheck();
								bool gotResponse = _gateway.coreRemote.items[x].proxy.ResponsePole(out aliveScan, out productBin, tid);
								// Non-null bytes end polling; a false gotResponse with no bytes is
								// recorded as an error.
								if (productBin != null)
								{
									break;
								}
								if (!gotResponse)
								{
									errorMessage = "State failed, expired thread response";
									errorYN = true;
									break;
								}
								if (count <= 5)
								{
									Thread.Sleep(500);
								}
								else if (count <= 10)
								{
									Thread.Sleep(1000);
								}
								else if (count <= 30)
								{
									Thread.Sleep(2000);
								}
								else if (count <= 60)
								{
									Thread.Sleep(3000);
								}
								else if (count <= 300)
								{
									Thread.Sleep(10000);
								}
								else if (count > 500)
								{
									Thread.Sleep(20000);
								}
								else
								{
									Thread.Sleep(5000);
								}
							}
							// The loop ran out with neither bytes nor an error.
							if ((productBin == null) && (errorMessage.Length == 0))
							{
								errorMessage = "pole timeout";
								errorYN = true;
							}
						}
						catch
						{
							// Any exception on the asynchronous path falls back to one synchronous
							// ProductListGet; an exception there records its message.
							try
							{
								_gateway.coreRemote.items[x].ProxyAliveCheck();
								if (!_gateway.coreRemote.items[x].proxy.ProductListGet(out productBin, userSessionID, connectedOnly))
								{
									errorMessage = "Remote connection failed: internal error";
									errorYN = true;
								}
							}
							catch(System.Exception outerEx)
							{
								errorMessage = outerEx.Message;
								errorYN = true;
							}
                        };

						// A failing remote is still added, with an empty product list and a
						// description such as "OFFLINE (S1) Main / pole timeout".
						if (errorYN)
						{
							//^ Error
							elem.product = new galrarix.Types.Product.List();
							elem.description = "OFFLINE (" + elem.code + ") " + elem.description + " / " + errorMessage;
							serviceList.Add(elem);
						}
						else
						{
							//^ Okie
							elem.product = (galrarix.Types.Product.List)galrarix.Library.Serialize.XmlBinaryRead(productBin, typeof(galrarix.Types.Product.List), true);
							for (int i = 0; i < elem.product.items.Count; i++)
							{
								elem.product.items[i].serviceCode = elem.code;
							}
							serviceList.Add(elem);
						}
					}

				}
				return true;
			}
			catch (System.Exception ex)
			{
				if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
					galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message);
				else
					galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			};
			// Reached only after a caught exception.
			return false;
		}


		//------------------------
		public bool GetList(Guid userSessionID, string serviceCode, out galrarix.Types.Product.List productList, bool connectedOnly)
		{
			productList = new galrarix.Types.Product.List();
			try
			{
				// This overload looks up the target by service code alone.
				int thisTarget = _gateway.getTarget(serviceCode);
				if ((thisTarget == -1)) 
				{
					return _gateway.coreLocal.product.Transfer(userSessionID, out productList, connectedOnly);
				}
				else if ((thisTarget == -99))
					return false;

                _gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
                byte[] productListBin;
                if (!_gateway.coreRemote.items[thisTarget].proxy.ProductListGet(out productListBin, userSessionID, connectedOnly))
                    return false;
				productList = (galrarix.Types.Product.List)galrarix.Library.Serialize.XmlBinaryRead(productListBin, typeof(galrarix.Types.Product.List), true);
				// Each deserialized product gets the caller's serviceCode.
				foreach(galrarix.Types.Product.Item elem in productList.items)
				{
					elem.serviceCode = serviceCode;
				}
			}
			catch (System.Exception ex)
			{
				if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
					galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message);
				else
					galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
			return true;
		}
    }//class
}//namespace
