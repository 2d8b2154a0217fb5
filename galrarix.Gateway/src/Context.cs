/*
 * Carries the data one gateway call works with: a product item, a scripting packet, and the
 * session and application objects taken from that packet. The packet constructor copies
 * userSessionID, applicationObject and applicationParentWin out of the packet, so it needs a
 * non-null packet. The two string constructors build a product item described as "Testing " plus
 * the product code, with a new empty packet.
 */
using System;

namespace galrarix.Gateway
{
    public class Context
    {
        public Guid userSessionID;
        public galrarix.Types.Product.Item productItem;
        public galrarix.Types.Scripting.Packet.Main packet;

        public object applicationObject;
        public object applicationParentWin;

        /// <summary>
        /// Leaves packet null, userSessionID at Guid.Empty and both application objects null; only
        /// productItem is set.
        /// </summary>
        public Context(galrarix.Types.Product.Item productItem)
        {
            this.productItem = productItem;
        }
        public Context(
                galrarix.Types.Product.Item productItem
            ,   galrarix.Types.Scripting.Packet.Main packet)
        {
            this.userSessionID = packet.userSessionID;
            this.productItem = productItem;
            this.packet = packet;
            this.applicationObject = packet.applicationObject;
            this.applicationParentWin = packet.applicationParentWin;
        }

        public Context(
            string  serviceCode 
        ,   string  productCode)
        {
            this.productItem = new galrarix.Types.Product.Item(serviceCode, productCode, "", "Testing " + productCode);
            this.packet = new galrarix.Types.Scripting.Packet.Main();
        }
        public Context(
            string serviceCode
        , string productCode
        , string productSubCode)
        {
            this.productItem = new galrarix.Types.Product.Item(serviceCode, productCode, productSubCode, "Testing " + productCode);
            this.packet = new galrarix.Types.Scripting.Packet.Main();
        }
    }
}
