/*
 * Gives scripts Windows domain account checks and listings from the static Security class,
 * returning the lists as string arrays.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using galrarix.Library.JintExtend;

namespace galrarix.Library.JintExtend 
{
    public class Net_Domain
    {
        private Sys_Context context;

        public Net_Domain(Sys_Context context)
        {
            this.context = context;
        }

        //domain users
        public bool WindowsUserValid(String domainUserName, String password)
        {
            return Security.WindowsUserValid(domainUserName, password);
        }

        public bool WindowsUserValid(String userName, String domain, String password)
        {
            return Security.WindowsUserValid(userName, domain, password);
        }

        public string[] WindowsUserGroupsGet(String userName, String domain, String password)
        {
            // The group list is converted with its own ToArray.
            return Security.WindowsUserGroupsGet(userName, domain, password).ToArray();
        }

        public string[] WindowsDomainListGet()
        {
            // Copying into an ArrayList and calling ToArray with typeof(String) yields a string[].
            // An element that is not a string makes ToArray throw InvalidCastException. The user
            // and group lists below use the same conversion.
            return (string[])(new ArrayList(Security.WindowsDomainListGet())).ToArray(typeof(String));
        }

        public string[] WindowsUserListGet(String domain)
        {
            return (string[])(new ArrayList(Security.WindowsUserListGet(domain))).ToArray(typeof(String));
        }
        public string[] WindowsGroupListGet(String domain)
        {
            return (string[])(new ArrayList(Security.WindowsGroupListGet(domain))).ToArray(typeof(String));
        }
    }
}
