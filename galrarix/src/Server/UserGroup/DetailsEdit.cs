/*
 * Wraps one user group so it can be shown and edited in a list, in one of two modes. The gateway
 * constructor keeps an API object, session ID, service code and a gateway-side group item. The
 * core constructor keeps the Core and a server-side Item. ToString picks which item to format by
 * whether gatewayObj is set.
 */
using

galrarix.Library;
using System;


namespace galrarix.Server.UserGroup
{
    /// <summary>Details for editing user group</summary>
    public class DetailsEdit
    {
        /// <summary>access to core for database</summary>
        public Core core;
        /// <summary>user group item being edited in core</summary>
        public Item item;

        /// <summary>access to gateway objects for database access via api</summary>
        public galrarix.Types.UserGroup.Item itemGateway;

        /// <summary>access to gateway objects for database access via api</summary>
        public object gatewayObj;

        /// <summary>session for gateway</summary>
        public System.Guid userSessionID;

        /// <summary>customized language used by user</summary>
        public Localization localization;

        /// <summary>
        /// Set only by the gateway constructor; it stays empty for instances built from a Core.
        /// </summary>
        public string serviceCode = "";

        /// <summary>
        /// Gateway mode: core and item stay null, so formatting relies on itemGateway.
        /// </summary>
        public DetailsEdit(object gatewayObj, System.Guid userSessionID, string serviceCode, galrarix.Types.UserGroup.Item userGroupItem, Localization localization)
        {
            this.gatewayObj = gatewayObj;
            this.itemGateway = userGroupItem;
            this.userSessionID = userSessionID;
            this.serviceCode = serviceCode;
            this.localization = localization;
        }

        /// <summary>
        /// Core mode: gatewayObj stays null, which routes ToString to item.
        /// </summary>
        public DetailsEdit(Core core, Item userGroupItem, Localization localization)
        {
            this.core = core;
            this.item = userGroupItem;
            this.localization = localization;
        }


        /// <summary>format for outputting list entry as text</summary>
        public override string ToString()
        {
            // The mode is decided by gatewayObj, not by which item field is filled.
            if (gatewayObj != null)
            {
                if (this.itemGateway == null)
                {
                    return "<Default>";
                }

                string outText = itemGateway.code;

                // The gateway item holds its category as text, so it is compared
                // case-insensitively with the enum name; the core branch compares the enum
                // directly.
                if (itemGateway.category.Equals(Category.Default.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    outText = "<" + itemGateway.code + ">";
                }

                // Example: code "Admins" in the Default category with description "Full access"
                // gives "<Admins> / Full access"; with an empty description it gives "<Admins>".
                if (itemGateway.description.Length > 0)
                {
                    return (outText + " / " + itemGateway.description);
                }
                else
                {
                    return outText;
                }
            }
            else {

                if (item == null)
                {
                    return "<Default>";
                }

                string outText =  item.code;

                if (item.category == Category.Default)
                {
                    outText = "<" + item.code + ">";
                }

                if (item.description.Length > 0)
                {
                    return (outText + " / " + item.description);
                }
                else
                {
                    return outText;
                }
            }
        }


    }
}
