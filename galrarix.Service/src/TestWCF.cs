/*
 * A WCF service whose two operations return text built from their input; it holds no fields, so
 * the parallel calls that ConcurrencyMode.Multiple permits share no state.
 */
using System.ServiceProcess;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Web;


namespace galrarix.Service
{
    [ServiceContract]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TestWCF
    {
        [OperationContract]
        private string HelloWorld(string name)
        {
            return string.Format("Hello {0}", name);
        }

        [OperationContract]
        public string Ping(string buffer)
        {
            // Echoes the input unchanged, including null.
            return buffer;
        }
    }
}
