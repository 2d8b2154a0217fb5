/*
 * Defines two XML-serializable containers for a command exchange with a backend. Item carries a
 * request code, a count, a parameter string and a raw byte payload. Response carries the same
 * count, parameter string and payload, plus a success flag and an error message. Both types map
 * into the "Schema.CommandPacket" XML namespace under distinct type names.
 */
using System;

namespace galrarix.Schema.CommandPacket
{
    /// <summary>
    /// Input Container
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.CommandPacket", TypeName = "CommandPacketItem")]
    public class Item
    {
        #region fields

        public string code;
        public int count;
        public byte[] data;
        /// <summary>
        /// Defaults to empty, so an Item made with the parameterless constructor has a non-null
        /// parameter string, while the other fields stay null or zero until set.
        /// </summary>
        public string paramData = "";

        #endregion

        #region constructors

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it fills
        /// in the public fields.
        /// </summary>
        public Item() { }

        public Item(string code, int count, string paramData, byte[] data)
        {
            this.code = code;
            this.count = count;
            this.paramData = paramData;
            this.data = data;
        }
        #endregion
    }

    #region packet response container

    /// <summary>
    /// Output container from backed (Op serving the request).
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.CommandPacket", TypeName = "CommandPacketResponse")]
    public class Response
    {
        #region fields
        public bool successful;
        public string errorMessage;
        public int count;
        public byte[] data;
        /// <summary>
        /// Like Item, defaults to empty so the parameter string is never null unless a caller
        /// passes null to the full constructor.
        /// </summary>
        public string paramData = "";
        #endregion

        public Response() { }

        public Response(bool successful, string errorMessage, int count, string paramData, byte[] data)
        {
            this.successful = successful;
            this.errorMessage = errorMessage;
            this.count = count;
            this.paramData = paramData;
            this.data = data;
        }
    }
    #endregion
}
