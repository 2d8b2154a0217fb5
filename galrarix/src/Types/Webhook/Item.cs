/*
 * Models one outbound webhook call as a record that can be serialized to XML: creation time, id,
 * category, target URL, header text and a POST body kept as base64 text so that binary content
 * fits in a string field. The full constructor encodes the body bytes on the way in. The serialize
 * helpers turn the whole record into XML text and back through the library's Serialize class.
 * Reading returns a new instance and leaves the current one as it was, so callers must use the
 * returned object.
 */
using galrarix.Library;
using System;

namespace galrarix.Types.Webhook
{
    /// <summary>
    /// Represents a webhook item used to notify external systems of events within the platform, this can be used to convey events to a third party system
    /// or central dispatch for tracking solution level health and errors. Applies at the microkernel level, but it is rarely used and even then only in
    /// exceptional circumstances.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// indicates the date and time the item was created, in UTC format.
        /// </summary>
        public DateTime createdUtc=DateTime.MinValue;
        /// <summary>
        /// unique identifier string for the item
        /// </summary>
        public string id ="";
        /// <summary>
        /// URL of the webhook
        /// </summary>
        public string url ="";
        /// <summary>
        /// HTTP headers to be sent with the webhook request
        /// </summary>
        public string header ="";
        /// <summary>
        /// POST data to be sent with the webhook request, this is a base64 encoded string
        /// </summary>
        public string postData ="";
        /// <summary>
        /// category of the webhook item, this is used to distinguish between different types of webhook items other than the id
        /// </summary>
        public string category ="";

        /// <summary>
        /// Default constructor for the Item class.
        /// </summary>
        public Item() { }

        /// <summary>
        /// Constructor for the webhook item including the id, category, url, header and post data
        /// </summary>
        public Item(string id, string category, string url,string header,byte [] postData,DateTime createdUtc)
        {
            this.id = id;
            this.url = url;
            this.header = header;
            this.category = category;
            // A null byte array leaves postData at "", which looks the same as an empty body,
            // since an empty array also encodes to "". Every 3 input bytes become 4 base64
            // characters, and a 4-byte body becomes 8 characters ending in "==" padding.
            if (postData!=null)
                this.postData = Convert.ToBase64String(postData);
            this.createdUtc = createdUtc;
        }

        /// <summary>
        /// Serializer automation for deserializing a webhook Item object from an XML string, returning an empty Item object if the buffer is empty.
        /// </summary>
        /// <param name="buffer"></param>
        public Item SerializeStringRead(string buffer)
        {
            // An empty string gives a fresh default Item with createdUtc at DateTime.MinValue
            // instead of a deserialization error. A null buffer throws a NullReferenceException on
            // the Length check before the serializer is reached.
            if (buffer.Length == 0)
                return new Item();
            // GetType() supplies the target type, so calling this on an instance of a derived
            // class reads the XML as that derived type, and the cast back to Item still succeeds.
            return (Item)Serialize.XmlStringRead(buffer, GetType());
        }

        /// <summary>
        /// Serializer automation for serializing the current webhook Item object into an XML string representation.
        /// </summary>
        public string SerializeStringWrite()
        {
            // Writes the current instance, base64 body included, without changing it.
            return Serialize.XmlStringWrite(this);
        }
    }
}
