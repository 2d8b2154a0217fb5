/*
 * Carries one writeback DataList across a process boundary. It keeps the display list, options and
 * records (by reference, not copied), and GetDataList rebuilds a DataList from them. A custom
 * binary format is registered under a fixed type ID. Serialize writes, in order: the display list,
 * the options, the record count, then for each record its field count followed by each field's
 * value. Deserialize must read in exactly that order. Only the field values survive a round trip,
 * and null records or null fields come back as empty lists.
 */
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Library;
using galrarix.Types.Writeback;
using galrarix.Types.Scheduler;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;


namespace galrarix.WriteBack
{
    [XmlInclude(typeof(TaskWritebackMapItem))]
    [SoapInclude(typeof(TaskWritebackMapItem))]
    [Serializable]
    [XmlType(TypeName = "WritebackDataListRemoting", Namespace = "galrarix.WriteBack")]
    public class DataListRemoting : galrarix.Library.SerializeFast.INxSerializable
    {
        public DataList dataList = new DataList();
        public List<DataRecordItem> records = null;
        public string version = "";

        public DataListRemoting()
        {
        }
        /// <summary>
        /// Shares the caller's objects; later changes to the source list are visible through this
        /// carrier.
        /// </summary>
        public DataListRemoting(DataList dataList)
        {
            this.dataList.displayList = dataList.displayList;
            this.dataList.options = dataList.options;
            this.records = dataList.records;
        }

        public DataList GetDataList()
        {
            return new DataList
            {
                displayList = this.dataList.displayList,
                options = this.dataList.options,
                records = this.records
            };
        }


        #region SerializeFast

        /// <summary>
        /// Must stay unique among registered types and stay the same between the writing side and
        /// the reading side.
        /// </summary>
        public const short fixedID = 1282;
        public static void SerializeFastRegister() { Serialize.Register(typeof(DataListRemoting), fixedID); }
        void INxSerializable.Serialize(INxBinaryWriter w)
        {

            w.WriteObject(dataList.displayList);
            w.WriteObject(dataList.options);

            // Null is written as a count of 0. For example, 2 records with 3 and 0 fields are
            // written as 2, 3, v, v, v, 0.
            if (this.records == null)
                w.WriteObject(0);
            else
            {
                w.WriteObject(this.records.Count);

                foreach (DataRecordItem record in this.records)
                {
                    if (record.fields == null)
                        w.WriteObject(0);
                    else
                    {
                        w.WriteObject(record.fields.Count);
                        foreach (DataFieldItem fieldItem in record.fields)
                            w.WriteObject(fieldItem.value);
                    }
                }
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            dataList = new DataList();
            dataList.displayList = (DisplayList)r.ReadObject();
            dataList.options = (Options)r.ReadObject();

            records = new List<DataRecordItem>();
            // Counts come back as boxed objects and are unboxed as int, matching the int counts
            // written by Serialize.
            int countRecords = (int)r.ReadObject();
            for (int i = 0; i < countRecords; i++)
            {
                DataRecordItem record = new DataRecordItem();

                int count = (int)r.ReadObject();
                for (int z = 0; z < count; z++)
                    record.fields.Add(new DataFieldItem(r.ReadObject()));
                records.Add(record);
            }
        }


        #endregion

    }
}
