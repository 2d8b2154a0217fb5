/*
 * Carries out form-designer operations (list, find, commit, conditional data delete, delete)
 * either locally or on a remote server, chosen per call by the target index that the gateway
 * resolves from the service code. A target of -1 sends the call to galrarix.FormDesigner.Library
 * with the gateway's local core. Any other value indexes a remote core item. Its proxy is
 * alive-checked first, and objects cross the wire as XML binary buffers, deserialized or
 * serialized through galrarix.Library.Serialize. Every method returns success as a bool and turns
 * exceptions into false. Most report failure text through an out message, while Find writes it to
 * the debug log.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using galrarix.Library;
using System.ServiceModel;
using System.Reflection;

namespace galrarix.Gateway.FormDesigner
{
    public class Main
    {
        /// <summary>
        /// Owning gateway. It supplies getTarget, the local core and the remote core items used by
        /// every method here.
        /// </summary>
        private galrarix.Gateway.Main _gateway;

        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }


        /// <summary>
        /// Fills list from the local library or the remote proxy. Returns false with errorMessage
        /// set when either side fails or an exception is thrown.
        /// </summary>
        public bool ListGet(Guid userSessionID, string serviceCode, bool getFieldArrays, bool getStats, bool getData, out galrarix.FormDesigner.List list, out string errorMessage)
        {

            errorMessage = "";
            list = new galrarix.FormDesigner.List();
            // Set once the remote branch is entered, so the catch block knows to append the server
            // and network hint to the exception text.
            bool isRemote = false;

            try
            {

                int target = _gateway.getTarget(serviceCode);

                if (target == -1)
                {

                    //local call only
                    if (!galrarix.FormDesigner.Library.ListGet(_gateway.coreLocal, "", getFieldArrays, getStats, getData, out list, out errorMessage))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {

                    isRemote = true;

                    // Runs before every proxy call in this class, so the proxy is checked right
                    // before it is used.
                    _gateway.coreRemote.items[target].ProxyAliveCheck();

                    byte[] buffer;
                    if (_gateway.coreRemote.items[target].proxy.FormDesignerListGet(out buffer, out errorMessage, userSessionID, getFieldArrays, getStats, getData, ""))
                    {
                        // The remote side returns the list as an XML binary buffer, which is read
                        // back into a galrarix.FormDesigner.List here.
                        list = (galrarix.FormDesigner.List)galrarix.Library.Serialize.XmlBinaryRead(buffer, typeof(galrarix.FormDesigner.List), true);

                        return true;
                    }
                }

            }
            catch (Exception ex)
            {

                // Produces text such as "galrarix.Gateway.FormDesigner.Main.ListGet", a CRLF, then
                // the exception message.
                errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;

                if (isRemote)
                {

                    errorMessage = ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);

                }


                return false;
            }


            // Reached when the remote proxy returns false. errorMessage then holds whatever the
            // proxy wrote to its out parameter.
            return false;
        }


        /// <summary>
        /// Returns the given text followed by a CRLF and fixed advice about server version and
        /// network filtering. The input string itself is not changed.
        /// </summary>
        public string ErrorMessageOlderVersionOrWhiteListingReqired(string errorMessage)
        {

            errorMessage = errorMessage + "\r\nYou may have to update the Server if it's running an much older version.\r\nThis may be caused by the hosting network security configuration or monitoring software terminating the connection.\r\nCheck if it's possible to configure this domain as an exception or whitelist the IP address to avoid any interference.";


            return errorMessage;
        }


        /// <summary>
        /// Looks up one form item by id. Unlike the other methods it has no error out parameter: an
        /// exception is written to the debug log, and other failures show only as a false result.
        /// </summary>
        public Boolean Find(Guid userSessionID, string serviceCode, String id, bool getFieldArrays, bool getStats, bool getData, out galrarix.FormDesigner.FormItem formItem)
        {
            // Starts as a new empty FormItem. A successful local or remote call replaces it.
            formItem = new galrarix.FormDesigner.FormItem();
            string errorMessage = "";

            try
            {

                int target = _gateway.getTarget(serviceCode);

                if (target == -1)
                {

                    //local call only
                    if (!galrarix.FormDesigner.Library.Find(_gateway.coreLocal, id, getFieldArrays, getStats, getData, out formItem, out errorMessage))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {

                    _gateway.coreRemote.items[target].ProxyAliveCheck();

                    byte[] buffer;
                    if (_gateway.coreRemote.items[target].proxy.FormDesignerFind(out buffer, out errorMessage, userSessionID, id, getFieldArrays, getStats, getData, ""))
                    {
                        formItem = (galrarix.FormDesigner.FormItem)galrarix.Library.Serialize.XmlBinaryRead(buffer, typeof(galrarix.FormDesigner.FormItem), true);

                        return true;
                    }
                }


            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }


            return false;
        }


        /// <summary>
        /// Saves formItem with the given options, locally or through the proxy. Returns false with
        /// errorMessage set on failure.
        /// </summary>
        public bool  Commit(Guid userSessionID, string serviceCode, galrarix.FormDesigner.FormItem formItem, string options, out string errorMessage)
        {

            errorMessage = "";

            try
            {

                int target = _gateway.getTarget(serviceCode);

                if (target == -1)
                {

                    //local call only
                    if (!galrarix.FormDesigner.Library.Commit(_gateway.coreLocal, formItem,  options, out errorMessage))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {

                    _gateway.coreRemote.items[target].ProxyAliveCheck();
              
                    // Serialization happens inside the try block, so a serialization exception
                    // becomes a false result with a message rather than escaping.
                    byte[] bufferFormItem = galrarix.Library.Serialize.XmlBinaryWrite(formItem, true);
                    if (_gateway.coreRemote.items[target].proxy.FormDesignerCommit(out errorMessage, userSessionID, bufferFormItem, options))
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {

                errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }


            return false;
        }


        /// <summary>
        /// Passes the id and the date, creator, submission and other filters unchanged to the local
        /// library or the remote proxy.
        /// </summary>
        public bool DeleteDataConditional(Guid userSessionID, string serviceCode, String id, DateTime dateStart, DateTime dateEnd, String createdBy, String submissionCode, String other, out string errorMessage)
        {

            errorMessage = "";

            try
            {

                int target = _gateway.getTarget(serviceCode);

                if (target == -1)
                {

                    //local call only
                    if (!galrarix.FormDesigner.Library.DeleteDataConditional(_gateway.coreLocal, id, dateStart, dateEnd, createdBy, submissionCode, other, out errorMessage))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {

                    _gateway.coreRemote.items[target].ProxyAliveCheck();


                    if (_gateway.coreRemote.items[target].proxy.FormDesignerDeleteDataConditional(out errorMessage, userSessionID, id, dateStart, dateEnd, createdBy, submissionCode, other, ""))
                    {
                        return true;
                    }

                }


            }
            catch (Exception ex)
            {

                errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }


            return false;
        }




        /// <summary>
        /// Same local or remote routing as the other methods, carrying only the id.
        /// </summary>
        public bool Delete(Guid userSessionID, string serviceCode, String id, out string errorMessage)
        {

            errorMessage = "";

            try
            {

                int target = _gateway.getTarget(serviceCode);

                if (target == -1)
                {

                    //local call only
                    if (!galrarix.FormDesigner.Library.Delete(_gateway.coreLocal, id, out errorMessage))
                    {
                        return false;
                    }

                    return true;
                }
                else
                {

                    _gateway.coreRemote.items[target].ProxyAliveCheck();


                    if (_gateway.coreRemote.items[target].proxy.FormDesignerDelete(out errorMessage, userSessionID, id, ""))
                    {
                        return true;
                    }

                }


            }
            catch (Exception ex)
            {

                errorMessage = this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }


            return false;
        }

        

    }
}
