/*
 * Represents one entry of the expiring cache held by List: a code or Guid key, up to three text
 * buffers or an arbitrary tag object, and an expiry time computed from a lifetime in seconds.
 * KeepAlive pushes that expiry forward by the same lifetime and clears deadWood, the flag List's
 * cleanup uses to mark entries for removal.
 */
namespace galrarix.Schema.Cache
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public class Item
    {
        public object tag;
        public double expiresSeconds;
        public bool deadWood;
        public Guid ID = Guid.NewGuid();
        public string code = "";
        /// <summary>
        /// The parameterless constructor leaves expiresAt at the creation time and expiresSeconds
        /// at 0. Such an item counts as expired at the next cleanup unless these fields are set,
        /// and KeepAlive would not extend it.
        /// </summary>
        public DateTime expiresAt = System.DateTime.Now;
        public DateTime created = DateTime.Now;
        public string buffer = "";
        public string buffer2 = "";
        public string buffer3 = "";

        public Item()
        {
        }

        public Item(string code, string buffer, string buffer2, string buffer3, double expiresSeconds)
        {
            this.code = code;
            this.buffer = buffer;
            this.buffer2 = buffer2;
            this.buffer3 = buffer3;
            this.expiresSeconds = expiresSeconds;
            this.expiresAt = System.DateTime.Now.AddSeconds(expiresSeconds);
        }

        public Item(Guid ID, object tag, double expiresSeconds)
        {
            this.ID = ID;
            this.tag = tag;
            this.expiresSeconds = expiresSeconds;
            this.expiresAt = System.DateTime.Now.AddSeconds(expiresSeconds);
        }

        public Item(string code, object tag, double expiresSeconds)
        {
            this.code = code;
            this.tag = tag;
            this.expiresSeconds = expiresSeconds;
            this.expiresAt = System.DateTime.Now.AddSeconds(expiresSeconds);
        }

        public void KeepAlive()
        {
            this.deadWood = false;
            this.expiresAt = System.DateTime.Now.AddSeconds(this.expiresSeconds);
        }
    }
}
