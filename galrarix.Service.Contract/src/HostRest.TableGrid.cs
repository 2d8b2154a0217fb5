/*
 * Adds two parameterless grid endpoints to the partial HostRest class, and both pass an empty
 * string and null to TableGridLogic and return its stream.
 */
using System;
using System.IO;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.Web;
using System.Web.Caching;
using System.Security.Cryptography.X509Certificates;
using System.IdentityModel.Selectors;
using System.IdentityModel.Policy;
using System.Web.UI.WebControls;

using galrarix.Engine;
using galrarix.Types;
using galrarix.Library;
using galrarix.Eval;
using galrarix.Cube;
using galrarix.AR.Library;
using Newtonsoft.Json;

namespace galrarix.Service.Contract {
    public partial class HostRest : IDisposable {
        public Stream TableGrid2() {
            string Errors;
            // Whatever TableGridLogic writes to Errors is thrown away, so callers only get the
            // returned stream.
            return TableGridLogic("", null, out Errors);

        }
        /// <summary>
        /// Makes the same call as TableGrid2, so both endpoints give the same result.
        /// </summary>
        public Stream TableGrid() {
            string Errors;
            return TableGridLogic("", null, out Errors);
        }
    }
}
