/*
 * Plain data types for email messages, their attachment details and a list of messages, shaped for
 * XML serialization. Item carries the header fields and body, and List wraps a generic list with
 * an indexer and add and remove helpers.
 */
using System;
using System.Collections.Generic;


namespace galrarix.Schema.Email
{
	public class ItemAttachmentItem
    {
        public string       id = "";
        public string       fileName = "";
        public string       contentType = "";
        public string       contentId = "";
        public long         size;

        public ItemAttachmentItem() { }
    }


	public class Item 
	{
		public string       ID = "";
		public string       IdReplayTo = "";
		public string       to = "";
		public string       from = "";
		public string       cc = "";
		public DateTimeOffset     date;
		public string       subject = "";
		public string       message = "";
		public string       format = "";
        public string       priority = "";
        public string       importance = "";
        /// <summary>
        /// Set apart from attachments: the constructor fills this count but leaves the attachments
        /// list empty, so the two can differ.
        /// </summary>
        public int          attachmentCount = 0;

        /// <summary>
        /// Serializes each attachment as a repeated 'attachments' element directly inside the item,
        /// with no wrapping container element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("attachments")]
        public List<ItemAttachmentItem> attachments = new List<ItemAttachmentItem>();

        public Item() { }

        public Item(string ID, 
            string IdReplayTo,    
            string to,
		    string from,          
            string cc,            
            DateTimeOffset date,            
            string subject,       
            string message,       
            string format,
            string priority,
            string importance,
            int attachmentCount    
        )
        {
            this.ID             = ID;        
            this.IdReplayTo     = IdReplayTo;
            this.to             = to;        
            this.from           = from;      
            this.cc             = cc;        
            this.date           = date;            
            this.subject        = subject;   
            this.message        = message;   
            this.format         = format;    
            this.priority       = priority;    
            this.importance     = importance;   
            this.attachmentCount= attachmentCount;
        }

    }

	/// <summary>
	/// This non-generic class named List does not hide the generic collection, so List&lt;Item&gt;
	/// below still means System.Collections.Generic.List.
	/// </summary>
	public class List 
    {
        public List<Item> items = new List<Item>();

        /// <summary>
        /// Kept out of the XML so only items is serialized; an out-of-range index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        /// <summary>
        /// Item does not override Equals, so removal matches by reference and returns false when
        /// that exact object is not in the list.
        /// </summary>
        public bool Remove(Item xitem)
        {
            return items.Remove(xitem);
        }
        public void Add(Item xitem)
        {
            items.Add(xitem);
        }

    }
}
