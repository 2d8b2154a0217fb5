/*
 * Plain data record pairing a code and a category with a byte buffer, a gzip flag and
 * last-modified text. Its public fields are set directly or through the constructors, which add no
 * checks.
 */
using System;
using System.Security.Cryptography;

namespace galrarix.Schema.ResouceFileCache
{
    public class Item
    {
        public bool gzip = false;
        public byte[] btyeBuffer = null;
        public String code = "";
        public String category = "";
        public String lastModifiedGMT = "";
        public Item() { }
        public Item(String code) {
            this.code = code;
        }
        public Item(String code, byte[] btyeBuffer, String category, bool gzip, string lastModifiedGMT)
        {
            this.code = code;
            this.btyeBuffer = btyeBuffer;
            this.category = category;
            this.gzip = gzip;
            this.lastModifiedGMT = lastModifiedGMT;
        }
    }
}
