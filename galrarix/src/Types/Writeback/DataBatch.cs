/*
 * Defines a batch of DataList entries that can be serialized to XML, plus the options that tell
 * the writeback processor how to treat them. DataBatchOptions holds a transaction flag, false by
 * default, and optional transaction ID text. DataBatch owns the items list, one options instance
 * created with it, and an in-memory tag that XmlIgnore keeps out of the XML. The indexer and the
 * Get, Set, Add, Remove, Insert and Clear members all pass straight through to the items list, so
 * list order is the exact order of those calls, and no member checks for duplicates or nulls.
 * Because items is marked XmlElement, each DataList is written as a repeated "items" element
 * directly under the batch, with no wrapping list element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Types.Writeback
{
    // Represents options that govern the behavior of a data batch.  This object is a child of the DataBatch object,
    // which is a collection of DataList objects. The options are passed to the writeback API, which uses them to
    // determine how to process the data batch.
    //
    // The data items in the batch must be inserted into the writeback table working in a batch.  This allows for
    // transactional processing, which means that the batch can be committed or rolled back as a single unit.  If an
    // unexpected error occurs during the writeback process, the entire batch can be rolled back to ensure that no
    // partial updates are committed to the database.
    //
    // This is lower level functionality, if you want to use writeback without a lot of complex code, use the "writeback form"
    // you can also use the scheduler which is a higher level API that can be used to schedule writeback tasks that are
    // repeated mutiple times, or reused as they contain all the information typically needed to send writeback data to renlalin.

    // The TransactionActive property is a boolean that indicates whether the batch is part of a transaction.  If set to True,
    // the batch is part of a transaction and the batch will be committed or rolled back as a single unit.  If set to False,
    // the batch is not part of a transaction and the batch will be committed immediately after the last item is added to the
    // batch.
    // The TransactionCustomID property is a string that can be used to uniquely identify a transaction.  This property is
    // optional, and may be used by the system processing writeback batches to record or indicate which items share the same
    // transaction.  This can be useful in situations where the system processing writeback batches needs to know which items
    // are part of the same transaction.  For example, if the system processing writeback batches needs to know which items
    // should be committed or rolled back together, it can use the TransactionCustomID to identify the items that share the
    // same transaction.
    [Serializable, XmlType("WritebackDataBatchOptions", Namespace = "Types.WriteBack")]
    public class DataBatchOptions
    {
        // Indicates whether the batch is part of a transaction.  If set to True, the batch is part of a transaction and the batch
        // will be committed or rolled back as a single unit.  If set to False, the batch is not part of a transaction and the batch
        // will be committed immediately after the last item is added to the batch.
        public bool transactionActive = false;

        // A string that can be used to uniquely identify a transaction.  This property is optional, and may be used by the system
        // processing writeback batches to record or indicate which items share the same transaction.  This can be useful in situations
        // where the system processing writeback batches needs to know which items are part of the same transaction.  For example, if
        // the system processing writeback batches needs to know which items should be committed or rolled back together, it can use the
        // TransactionCustomID to identify the items that share the same transaction.
        public string transactionCustomID = "";

        // Initializes a new instance of the DataBatchOptions class
        public DataBatchOptions() { }
    }

    // Represents a collection of DataList objects that are processed together as a batch.  The DataBatch object is a container for
    // multiple DataList objects, and it includes options for how the batch should be processed.
    //
    // The data items in the batch must be inserted into the writeback table working in a batch.  This allows for transactional
    // processing, which means that the batch can be committed or rolled back as a single unit.  If an unexpected error occurs
    // during the writeback process, the entire batch can be rolled back to ensure that no partial updates are committed to the
    // database.
    //
    // The DataBatch object is typically used to group related DataList objects together, such as all the DataList objects for a
    // single transaction or related set of changes.  The options property of the DataBatch object allows for different batch
    // processing behaviors, such as whether the batch is part of a transaction and whether the transaction should be committed or
    // rolled back based on the results of processing the batch.
    [Serializable, XmlType("WritebackDataBatch", Namespace = "Types.WriteBack")]
    public class DataBatch
    {
        // this runtime property is a tag that can be used to store any custom data associated with the DataBatch object.
        // This tag is not serialized, and is only available in memory for the lifetime of the DataBatch object.  The tag can be
        // used to store any arbitrary data that the consumer of the DataBatch object needs to associate with the batch, such as a reference to
        // the original data source or other metadata.  The tag can be retrieved and set as needed during the processing of the batch.
        [XmlIgnore]
        public object tag = null;

        // Represents the collection of DataList objects that are processed as part of this data batch.  The items property is a
        // collection of DataList objects, each of which represents a single row or record of data to be processed as part of the batch.
        // The DataList objects in the collection may belong to the same transaction and/or share the same transaction custom ID, as defined by
        // the options property of the DataBatch object.
        [XmlElement("items")]
        public List<DataList> items = new List<DataList>();

        // Represents options that govern the behavior of the data batch.  The options property is an instance of the DataBatchOptions class,
        // which defines how the batch should be processed, such as whether the batch is part of a transaction and whether
        // the transaction should be committed or rolled back based on the results of processing the batch.  The options
        // property allows you to customize the behavior of the data batch to suit your specific needs.
        public DataBatchOptions options = new DataBatchOptions();

        // Initializes a new instance of the DataBatch class
        public DataBatch() { }

        /// <summary>
        /// Gets or sets the DataList object at the specified index in the items collection. This indexer allows for convenient access
        /// to the DataList objects in the batch using array-like syntax. For example, you can retrieve a DataList object at a specific
        /// index using batch\[index\], or set a DataList object at a specific index using batch\[index\] = dataList.
        /// </summary>
        /// <param name="index"></param>
        [XmlIgnore]
        public DataList this[int index]
        {
            // The getter and Get follow List<T> rules: an index below 0, or at or past
            // items.Count, throws ArgumentOutOfRangeException, so loops should be bounded by
            // items.Count.
            get
            {
                // Returns the stored reference, not a copy, so changes made to the returned
                // DataList change the batch's entry.
                return items[index];
            }
            // The setter only replaces an existing slot and cannot grow the list. Writing to index
            // items.Count throws, so Add or Insert must be used to append.
            set
            {
                // A null value is accepted and stored, leaving a null entry for any later code
                // that walks the items.
                items[index] = value;
            }
        }

        /// <summary>
        /// Gets the DataList object at the specified index in the items collection. This method allows for convenient access to the
        /// DataList objects in the batch without using the indexer syntax. For example, you can retrieve a DataList object at a
        /// specific index using batch.Get(index).
        /// </summary>
        /// <param name="index"></param>
        public DataList Get(int index) { return items[index]; }
        
        /// <summary>
        /// Sets the DataList object at the specified index in the items collection. This method allows for convenient setting of the
        /// DataList objects in the batch without using the indexer syntax. For example, you can set a DataList object at a specific
        /// index using batch.Set(index, dataList).
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Set(int index, DataList item) { items[index] = item; }

        /// <summary>
        /// Adds a DataList object to the items collection of the DataBatch. This method allows for convenient addition of DataList
        /// objects to the batch. For example, you can add a DataList object to the batch using batch.Add(dataItem).
        /// </summary>
        /// <param name="dataItem"></param>
        public void Add(DataList dataItem) { items.Add(dataItem); }
        
        /// <summary>
        /// Removes a DataList object from the items collection of the DataBatch. This method allows for convenient removal
        /// of DataList objects from the batch. For example, you can remove a DataList object from the batch using batch.Remove(dataItem).
        /// </summary>
        /// <param name="dataItem"></param>
        public void Remove(DataList dataItem) { items.Remove(dataItem); }
        
        /// <summary>
        /// Inserts a DataList object at a specific index in the items collection of the DataBatch. This method allows for
        /// convenient insertion of DataList objects at a specific position in the batch. For example, you can insert a DataList
        /// object at a specific index using batch.Insert(index, dataItem).
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, DataList item) { items.Insert(index, item); }
        
        /// <summary>
        /// Clears all DataList objects from the items collection of the DataBatch. This method allows for convenient removal
        /// of all DataList objects from the batch at once. For example, you can clear all DataList objects from the batch
        /// using batch.Clear().
        /// </summary>
        public void Clear() { items.Clear(); }
    }
}
