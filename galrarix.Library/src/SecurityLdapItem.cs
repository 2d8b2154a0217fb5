/*
 * Data holder for one directory entry with named fields and twenty spare string slots.
 */
namespace galrarix.Library
{
    public class SecurityLdapItem
    {
        public SecurityLdapItem()
        { 
        }
        /// <summary>
        /// Sets only six fields; phone, title, description and other1 to other20 keep their initial
        /// "", and the other fields keep their defaults.
        /// </summary>
        public SecurityLdapItem(string uid, int uidNumber, string cn, string sn, string mail, string adspath)
        {
            this.uid = uid;
            this.uidNumber = uidNumber;
            this.cn = cn;
            this.sn = sn;
            this.mail = mail;
            this.adspath = adspath;
        }
        /// <summary>
        /// Defaults to 0 when an instance is built with the parameterless constructor.
        /// </summary>
        public int uidNumber = 0;
        public string uid = "";
        public string cn = "";
        public string sn = "";
        public string mail = "";
        public string adspath = "";
        /// <summary>
        /// All string fields start as "" rather than null.
        /// </summary>
        public string phone = "";
        public string title = "";
        public string description = "";
        /// <summary>
        /// Generic slots with no meaning fixed here.
        /// </summary>
        public string other1 = "";
        public string other2 = "";
        public string other3 = "";
        public string other4 = "";
        public string other5 = "";
        public string other6 = "";
        public string other7 = "";
        public string other8 = "";
        public string other9 = "";
        public string other10 = "";
        public string other11 = "";
        public string other12 = "";
        public string other13 = "";
        public string other14 = "";
        public string other15 = "";
        public string other16 = "";
        public string other17 = "";
        public string other18 = "";
        public string other19 = "";
        public string other20 = "";


    }
}
