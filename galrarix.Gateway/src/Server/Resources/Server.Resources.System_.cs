/*
 * Serves resource files in one of two ways. It reads from the local service resources directory
 * when the resolved path is allowed and exists. Otherwise it fetches from the remote service that
 * FindService matches to the URL. Failures come back as an Item with Error status and a message,
 * not as exceptions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Server;
using galrarix.Library;
using galrarix.Schema.Resource;

namespace galrarix.Gateway.Server.Resources
{
    public class Main
    {
        galrarix.Gateway.Main _gateway;

        public Main(Gateway.Main gateway)
        {
            _gateway = gateway;
        }
        /// <summary>
        /// Returns the index in coreRemote.items of the first service whose external URL ends the
        /// given URL; if none does, the first whose code ends it. Both tests are case-insensitive,
        /// so a URL ending in "/Sales" matches code "sales". Returns -99 when remote is inactive or
        /// nothing matches.
        /// </summary>
        public int FindService(string serviceURL)
        {
            if (_gateway.remoteIsActive == true)
            {
                for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                {
                    if (serviceURL.ToLower().EndsWith(_gateway.coreRemote.items[i].externalServiceUrl.ToLower()))
                    {
                        return i;
                    }
                }

                for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                {
                    if (serviceURL.ToLower().EndsWith(_gateway.coreRemote.items[i].code.ToLower()))
                    {
                        return i;
                    }
                }
            }

            return -99;
        }
        public galrarix.Schema.Resource.Item FileGet(string serviceURL, ResourceRequest resourceRequest)
        {
            galrarix.Schema.Resource.Item retVal = new galrarix.Schema.Resource.Item(resourceRequest);

            try
            {
                // The root gets exactly one trailing separator, so the prefix test matches paths
                // under that directory and not a sibling whose name merely begins the same way.
                string resourceRoot = Path.GetFullPath(Core.environment.directory.serviceResources).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string resourceFile = Path.GetFullPath(Core.environment.directory.serviceResources + resourceRequest.code);
                // Because GetFullPath resolves "..", a request is read from disk only when it
                // lands under the resources root or is exactly System_Image.bin in the metadata
                // image directory.
                bool insideResources = resourceFile.StartsWith(resourceRoot, StringComparison.OrdinalIgnoreCase)
                    || resourceFile.Equals(Path.GetFullPath(Core.environment.directory.metaDataBinaryImage + "System_Image.bin"), StringComparison.OrdinalIgnoreCase);

                if (insideResources == true && File.Exists(resourceFile) == true)
                {
                    retVal.result.buffer = Serialize.BinaryFileReadAsByteArray(resourceFile);
                    return retVal;
                }

                int iService = FindService(serviceURL);

                if (iService == -99)
                {
                    retVal.result.status = galrarix.Schema.Resource.Status.Error;
                    retVal.result.message = "Service not found: " + serviceURL + "\r\nThis may occur if the Service URL details were changed after the report was created";
                    return retVal;
                }
                
                _gateway.coreRemote.items[iService].ProxyAliveCheck();

                // The proxy returns a serialized Item whose status and buffer replace the locally
                // built one; compressData is passed through as the read flag.
                retVal = (galrarix.Schema.Resource.Item)galrarix.Library.Serialize.BinaryArrayRead(
                                        _gateway.coreRemote.items[iService].proxy.ResourceFileGet(resourceRequest), resourceRequest.compressData);

                return retVal;
            }
            catch (System.Exception error)
            {
                // Any exception, local or remote, is shown to the user and reported as an Error
                // item naming this type and method.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, error.Message);

                retVal.result.status = galrarix.Schema.Resource.Status.Error;
                retVal.result.message = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + error.Message;
                return retVal;
            }
        }
    }
}
