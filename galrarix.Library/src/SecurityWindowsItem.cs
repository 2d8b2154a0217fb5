/*
 * Data holder for one account, group or similar entry, with named fields and thirty spare string
 * slots.
 */
namespace galrarix.Library
{
    public class SecurityWindowsItem
    {
        public SecurityWindowsItem()
        { 
        }
        /// <summary>
        /// The parameters start with category, unlike the field order, so positional callers must
        /// follow this list. The constructor does not set phone, memberOf or other1 to other30,
        /// which stay "".
        /// </summary>
        public SecurityWindowsItem(string category, string account, string domain, string name, string description, string fullName, string email)
        {
            this.category = category;
            this.account = account;
            this.domain = domain;
            this.name = name;
            this.description = description;
            this.fullName = fullName;
            this.email = email;
        }
        /// <summary>
        /// All string fields start as "" rather than null.
        /// </summary>
        public string account = "";
        public string domain = "";
        public string name = "";
        public string category = "";
        public string description = "";
        public string fullName = "";
        public string email = "";
        public string phone = "";
        /// <summary>
        /// A single string; nothing here defines how several memberships would be joined.
        /// </summary>
        public string memberOf = "";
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
        public string other21 = "";
        public string other22 = "";
        public string other23 = "";
        public string other24 = "";
        public string other25 = "";
        public string other26 = "";
        public string other27 = "";
        public string other28 = "";
        public string other29 = "";
        public string other30 = "";
    }
}
