/*
 * Builds the solution hierarchy for a product, either from the local core or from a remote core
 * chosen by service and product code. Main keeps the gateway it was built with and a public
 * hostEnvironment, which GetHierarchy passes on both paths, so callers set it before calling.
 * Remote results arrive as bytes and are deserialized into a Hierarchy. Failures, including
 * exceptions, are reported as false.
 */
using galrarix.Types.Solution;
using System;

namespace galrarix.Gateway.Schema.Solution
{
    public class Sender
    {
        public object tag;
    }

    public class Response
    {
        public object tag;
    }

    public class Main
    {
        /// <summary>
        /// Assigned only in the constructor. It supplies target resolution, the local product core
        /// and the remote core list.
        /// </summary>
        private galrarix.Gateway.Main _gateway;
        public delegate bool ApplicationDelegate(Sender sender, out Response response);
        /// <summary>
        /// Public and not set by the constructor; it is handed unchanged to the local Transfer call
        /// and to the remote SolutionHierarchyGet call.
        /// </summary>
        public galrarix.Schema.Solution.HostEnvironment hostEnvironment;



        public Main(galrarix.Gateway.Main gateway)
        {
            this._gateway = gateway;
           }
              
       
        public bool GetHierarchy(
            Guid userSessionID, 
            string serviceCode, 
            string productCode, 
            string ModuleCode, 
            out Hierarchy solutionHierarchy, 
            bool showHiddenSolutions)
        {
                // Assigned before the try so the out parameter holds an empty Hierarchy rather
                // than an unassigned value when a later step returns false or throws.
                solutionHierarchy = new Hierarchy();

            try
            {
                // The result is either the TargetIsLocal marker or an index used into
                // coreRemote.items below.
                int returnTarget = _gateway.getTarget(serviceCode, productCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    if (_gateway.coreLocal.product.FindCodeUnique(productCode, out galrarix.Schema.Product.Item productItem) == false)
                    { return false; }

                    // A product with no modules is compared against a blank product-level module
                    // parented to its solution; otherwise the first module is used. ModuleCode is
                    // sent only on the remote path.
                    galrarix.Schema.Solution.Module compareModule = null;
                    if (productItem.solution.modules.Count == 0)
                    {
                        compareModule = new galrarix.Schema.Solution.Module(galrarix.Schema.Solution.Module.ModCategory.SystemReporting, "", "");
                        compareModule.parent = productItem.solution;
                    }
                    else
                    {
                        compareModule = productItem.solution.modules[0];
                    }

                    return productItem.solution.Transfer(userSessionID, compareModule, out solutionHierarchy, showHiddenSolutions, this.hostEnvironment);
                }
                else
                {
                    // Called on the same remote item before its proxy is used for the request.
                    _gateway
                        .coreRemote
                        .items[returnTarget]
                        .ProxyAliveCheck();
                    
                    bool success = _gateway
                        .coreRemote
                        .items[returnTarget]
                        .proxy
                        .SolutionHierarchyGet(
                            out byte[] inBytes,
                            userSessionID,
                            productCode,
                            ModuleCode,
                            showHiddenSolutions,
                            this.hostEnvironment
                            );
                    if (success == false)
                    { return false; }

                    // The remote call returns the hierarchy as bytes, which are read back as a
                    // Hierarchy here.
                    solutionHierarchy = (Hierarchy)galrarix.Library.Serialize.XmlBinaryRead(
                        inBytes,
                        typeof(Hierarchy), true);

                    return true;
                }
            }
            catch (Exception ex)
            {
                // The log message includes the three codes so the failed lookup can be identified;
                // the method then returns false instead of rethrowing.
                galrarix.Debug.Log.ShowError(
                    this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, 
                    ex.Message + "\r\nserviceCode:"+serviceCode+" productCode:"+productCode+" ModuleCode:"+ModuleCode );
                return false;
            }
        }
    }
}
