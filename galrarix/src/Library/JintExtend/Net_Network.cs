/*
 * Forwards ResolveDsnToIp and ComputerIpAddressGet to the static Security class and reads the
 * machine name from Environment, the same value Interop.MachineName returns.
 */
using System;
using System.Windows.Forms;
using galrarix.Library.JintExtend;

namespace galrarix.Library.JintExtend 
{
    public class Net_Network
    {
        private Sys_Context context;

        public Net_Network(Sys_Context context)
        {
            this.context = context;
        }


        public string ResolveDsnToIp(String address)
        {
            return Security.ResolveDsnToIp(address);
        }

        public string ComputerAddressIp()
        {
            return Security.ComputerIpAddressGet();
        }

        public String ComputerName()
        {
            return System.Environment.MachineName;
        }
    }
}
