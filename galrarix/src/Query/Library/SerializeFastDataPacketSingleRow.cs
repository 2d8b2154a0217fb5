/*
 * Converts query packets, batch lists, results and row lists to and from a stream of tagged
 * objects. Each class wraps one data object and writes its fields one by one through WriteObject;
 * nested parts are written as their own wrapper objects. The packet and batch wrappers have static
 * register methods that pair their ids with their types, along with the nested wrappers they use,
 * and these must run before any packet is written or read. Optional parts are written as a bool
 * flag followed by their fields. Every Deserialize reads values back in exactly the order its
 * Serialize wrote them and casts most of them to the expected type.
 */
using System;
using System.Linq;
using galrarix.Library;
using galrarix.Library.SerializeFast.IO;
using galrarix.Library.SerializeFast;


namespace galrarix.Query.Library
{
    /// <summary>
    /// Wire wrapper for a single-row packet: a row item, then a status flag followed by four status
    /// fields. The read order must match the write order exactly.
    /// </summary>
    public class SerializeFastDataPacketSingleRow : INxSerializable
    {
        /// <summary>
        /// Id paired with this type in SerializeFastRegister; each wrapper in this file uses its
        /// own id: 1024, 1025, 1026, 1027, 1059, 1060 and 1177.
        /// </summary>
        public const short fixedID = 1059;

        /// <summary>
        /// Packet being written, or the new packet built by Deserialize, which replaces any earlier
        /// value.
        /// </summary>
        public galrarix.Query.Data.PacketSingleRow packet;

        /// <summary>
        /// Leaves packet null; Deserialize assigns it, while Serialize needs it set first because
        /// it reads packet fields directly.
        /// </summary>
        public SerializeFastDataPacketSingleRow()
        {
        }

        /// <summary>
        /// Wraps an existing packet so that Serialize can write it.
        /// </summary>
        public SerializeFastDataPacketSingleRow(galrarix.Query.Data.PacketSingleRow packet)
        {
            this.packet = packet;
        }

        /// <summary>
        /// Registers this wrapper and the row item wrapper that Serialize nests inside it.
        /// </summary>
        public static void SerializeFastRegister()
        {
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataPacketSingleRow), fixedID);
            // 1027 is the row item id that is also registered by the other packet wrappers; every
            // registration must use the same id.
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowItem), 1027);
        }

        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The row item goes first as a nested object, and Deserialize casts the first object
            // it reads back to that same wrapper.
            w.WriteObject(new SerializeFastDataRowItem(this.packet.rowResults));
            // A null status writes only false; otherwise true is followed by category, code,
            // message and details, which the reader takes in the same order.
            if (this.packet.queryStatus == null)
            {
                w.WriteObject(false);
            }
            else
            {
                w.WriteObject(true);
                w.WriteObject(this.packet.queryStatus.category);
                w.WriteObject(this.packet.queryStatus.code);
                w.WriteObject(this.packet.queryStatus.message);
                w.WriteObject(this.packet.queryStatus.details);
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // A fresh packet replaces whatever this wrapper held, so nothing from an earlier read
            // carries over.
            this.packet = new galrarix.Query.Data.PacketSingleRow();
            // The cast throws if the first object in the stream is not a row item wrapper.
            SerializeFastDataRowItem ww = (SerializeFastDataRowItem)r.ReadObject();
            this.packet.rowResults = ww.rowItem;
            // The flag is read as object rather than cast to bool so the check below can catch a
            // wrong type.
            object check = r.ReadObject();
            // A non-bool where the status flag should be means the stream is misaligned. An error
            // status is recorded instead of throwing.
            if (check is bool)
            {
                // False means no status was written, so queryStatus stays as the new packet set
                // it.
                if ((bool)check)
                {
                    // Has status message
                    if (this.packet.queryStatus == null)
                        this.packet.queryStatus = new galrarix.Query.Status.Item();
                    // Casts follow the write order: category first, then three strings.
                    this.packet.queryStatus.category = (galrarix.Query.Status.Category)r.ReadObject();
                    this.packet.queryStatus.code = (string)r.ReadObject();
                    this.packet.queryStatus.message = (string)r.ReadObject();
                    this.packet.queryStatus.details = (string)r.ReadObject();
                }
            }
            else
            {
                if (this.packet.queryStatus == null)
                    this.packet.queryStatus = new galrarix.Query.Status.Item();
                // No further values are read in this branch, and the caller gets a Category.Error
                // status in place of an exception.
                this.packet.queryStatus.category = galrarix.Query.Status.Category.Error;
                this.packet.queryStatus.code = "BinaryRead";
                this.packet.queryStatus.message = "Binary Read is out of sync - check unions and sub-total logic";
                this.packet.queryStatus.details = "";
                // out of sync on socket
            }
        }
    }

    /// <summary>
    /// Lookup packet layout: the query as a string, the results, then the status block.
    /// </summary>
    public class SerializeFastDataPacketLookup : INxSerializable
    {
        /// <summary>
        /// Id paired with this wrapper in its register method.
        /// </summary>
        public const short fixedID = 1060;

        /// <summary>
        /// Packet being written, or the new packet built by Deserialize.
        /// </summary>
        public galrarix.Query.Data.PacketLookup packet;

        public SerializeFastDataPacketLookup()
        {
        }

        public SerializeFastDataPacketLookup(galrarix.Query.Data.PacketLookup packet)
        {
            this.packet = packet;
        }

        /// <summary>
        /// Registers the lookup wrapper together with the result, row list and row item wrappers,
        /// the row item under the same 1027 id used by every register method in this file.
        /// </summary>
        public static void SerializeFastRegister()
        {
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataPacketLookup), fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataResult), SerializeFastDataResult.fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowList), SerializeFastDataRowList.fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowItem), 1027);
        }


        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The query item travels as the string that SerializeStringWrite returns, and
            // Deserialize rebuilds it with SerializeStringRead.
            w.WriteObject(this.packet.lookupQueryItem.SerializeStringWrite());
            // Results are nested as a result wrapper, which writes its own columns, debug data and
            // rows.
            w.WriteObject(new SerializeFastDataResult(this.packet.dataResults));
            if (this.packet.queryStatus == null)
            {
                w.WriteObject(false);
            }
            else
            {
                w.WriteObject(true);
                w.WriteObject(this.packet.queryStatus.category);
                w.WriteObject(this.packet.queryStatus.code);
                w.WriteObject(this.packet.queryStatus.message);
                w.WriteObject(this.packet.queryStatus.details);
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.packet = new galrarix.Query.Data.PacketLookup();
            // A null string maps to a null query item, and no parse is attempted.
            string queryItemStr = (string)r.ReadObject();
            if (queryItemStr == null)
            {
                this.packet.lookupQueryItem = null;
            }
            else
            {
                // A query string that cannot be parsed leaves lookupQueryItem null and reading
                // continues, so the stream stays aligned.
                try
                {
                    // Parsing runs on a new command item, and the value it returns becomes the
                    // lookup query item.
                    this.packet.lookupQueryItem = new galrarix.Query.Command.Item().SerializeStringRead(queryItemStr);
                }
                catch { }
            }
            // The cast throws if the next object is not a result wrapper.
            SerializeFastDataResult ww = (SerializeFastDataResult)r.ReadObject();
            this.packet.dataResults = ww.results;
            object check = r.ReadObject();
            // False means no status was written; a non-bool goes to the out-of-sync branch below.
            if (check is bool)
            {
                // Unlike the single-row reader, this one writes into queryStatus without creating
                // it first.
                if ((bool)check)
                {
                    // Has status message
                    this.packet.queryStatus.category = (galrarix.Query.Status.Category)r.ReadObject();
                    this.packet.queryStatus.code = (string)r.ReadObject();
                    this.packet.queryStatus.message = (string)r.ReadObject();
                    this.packet.queryStatus.details = (string)r.ReadObject();

                }
            }
            else
            {
                this.packet.queryStatus.category = galrarix.Query.Status.Category.Error;
                this.packet.queryStatus.code = "BinaryRead";
                this.packet.queryStatus.message = "Binary Read is out of sync - check unions and sub-total logic";
                this.packet.queryStatus.details = "";
                // out of sync on socket
            }
        }
    }

    /// <summary>
    /// Packet layout: the compressed flag, the encrypted flag, the results, then the status. The
    /// reader casts the first two fields to bool.
    /// </summary>
    public class SerializeFastDataPacket : INxSerializable
    {
        /// <summary>
        /// Id paired with this wrapper in its register method.
        /// </summary>
        public const short fixedID = 1024;

        public galrarix.Query.Data.Packet packet;

        public SerializeFastDataPacket()
        {
        }

        public SerializeFastDataPacket(galrarix.Query.Data.Packet packet)
        {
            this.packet = packet;
        }

        /// <summary>
        /// Registers the packet wrapper with the result, row list and row item wrappers, the row
        /// item under the shared 1027 id.
        /// </summary>
        public static void SerializeFastRegister()
        {
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataPacket), fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataResult), SerializeFastDataResult.fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowList), SerializeFastDataRowList.fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowItem), 1027);
        }

        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // Both flags are written as plain values ahead of the results; a non-bool in either
            // place makes the reader's cast throw.
            w.WriteObject(this.packet.compressedData);
            w.WriteObject(this.packet.encryptedData);
            w.WriteObject(new SerializeFastDataResult(this.packet.dataResults));
            if (this.packet.queryStatus == null)
            {
                w.WriteObject(false);
            }
            else
            {
                w.WriteObject(true);
                w.WriteObject(this.packet.queryStatus.category);
                w.WriteObject(this.packet.queryStatus.code);
                w.WriteObject(this.packet.queryStatus.message);
                w.WriteObject(this.packet.queryStatus.details);
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // A fresh packet replaces any earlier one before the fields are filled.
            this.packet = new galrarix.Query.Data.Packet();
            this.packet.compressedData = (bool)r.ReadObject();
            this.packet.encryptedData = (bool)r.ReadObject();
            SerializeFastDataResult ww = (SerializeFastDataResult)r.ReadObject();
            this.packet.dataResults = ww.results;
            // The two flags above are cast directly, but the status flag is tested with is, so a
            // non-bool here records the out-of-sync error instead of throwing.
            object check = r.ReadObject();
            if (check is bool)
            {
                if ((bool)check)
                {
                    // Has status message
                    this.packet.queryStatus.category = (galrarix.Query.Status.Category)r.ReadObject();
                    this.packet.queryStatus.code = (string)r.ReadObject();
                    this.packet.queryStatus.message = (string)r.ReadObject();
                    this.packet.queryStatus.details = (string)r.ReadObject();

                }
            }
            else
            {
                this.packet.queryStatus.category = galrarix.Query.Status.Category.Error;
                this.packet.queryStatus.code = "BinaryRead";
                this.packet.queryStatus.message = "Binary Read is out of sync - check unions and sub-total logic";
                this.packet.queryStatus.details = "";
                // out of sync on socket
            }
        }
    }

    /// <summary>
    /// Wraps a batch list so that each batch item's status and results travel together in one
    /// object.
    /// </summary>
    public class SerializeFastDataBatchList : INxSerializable
    {
        /// <summary>
        /// Batch list being written, or the new one built by Deserialize.
        /// </summary>
        public galrarix.Query.Data.BatchList batchList;
        /// <summary>
        /// Id paired with this wrapper in SerializeFastRegister.
        /// </summary>
        public const short fixedID = 1177;

        /// <summary>
        /// Registers the batch wrapper with the result, row list and row item wrappers it may meet,
        /// the row item under the shared 1027 id.
        /// </summary>
        public static void SerializeFastRegister()
        {
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataBatchList), fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataResult), SerializeFastDataResult.fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowList), SerializeFastDataRowList.fixedID);
            galrarix.Library.Serialize.Register(typeof(SerializeFastDataRowItem), 1027);
        }

        public SerializeFastDataBatchList()
        {
        }

        /// <summary>
        /// Wraps an existing batch list so that Serialize can write it.
        /// </summary>
        public SerializeFastDataBatchList(galrarix.Query.Data.BatchList batchList)
        {
            this.batchList = batchList;
        }

        /// <summary>
        /// Batch layout: a presence flag, a count, then for each item an optional status block
        /// followed by its results.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // A null items list writes only false; the reader then leaves the items of the new
            // batch list as its constructor made them.
            if (this.batchList.items == null)
            {
                w.WriteObject(false);
            }
            else
            {
                w.WriteObject(true);
                // The count fixes how many items the reader loops over; for 3 items it reads a
                // flag, an optional status and a result three times.
                w.WriteObject(this.batchList.items.Count);
                foreach (galrarix.Query.Data.BatchItem bi in this.batchList.items)
                {
                    // Each item's status uses the same flag-then-four-values block as the packet
                    // wrappers.
                    if (bi.status == null)
                    {
                        w.WriteObject(false);
                    }
                    else
                    {
                        w.WriteObject(true);
                        w.WriteObject(bi.status.category);
                        w.WriteObject(bi.status.code);
                        w.WriteObject(bi.status.message);
                        w.WriteObject(bi.status.details);
                    }
                    // Results follow the status on every item, whether or not a status was
                    // written.
                    w.WriteObject(new SerializeFastDataResult(bi.results));
                }
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.batchList = new galrarix.Query.Data.BatchList();
            // This flag is cast straight to bool, so a misaligned stream throws here instead of
            // being recorded as an error status.
            if ((bool)r.ReadObject())
            {
                // The count is cast to int, matching the Count value that Serialize wrote.
                int itemsCnt = (int)r.ReadObject();
                for (int i = 0; i < itemsCnt; i++)
                {
                    galrarix.Query.Data.BatchItem item = new galrarix.Query.Data.BatchItem();
                    if ((bool)r.ReadObject())
                    {
                        item.status.category = (galrarix.Query.Status.Category)r.ReadObject();
                        item.status.code = (string)r.ReadObject();
                        item.status.message = (string)r.ReadObject();
                        item.status.details = (string)r.ReadObject();
                    }
                    // Each item's results are unwrapped from their result wrapper before the item
                    // is added.
                    SerializeFastDataResult ww = (SerializeFastDataResult)r.ReadObject();
                    item.results = ww.results;
                    // Items are appended in stream order, so the rebuilt list keeps the written
                    // order.
                    this.batchList.items.Add(item);
                }
            }

        }


    }

    /// <summary>
    /// Wraps a results object made of columns, optional debug timings and rows, with each row's
    /// cells written by position against the column list.
    /// </summary>
    public class SerializeFastDataResult : INxSerializable
    {
        /// <summary>
        /// Results being written, or the new object built by Deserialize.
        /// </summary>
        public galrarix.Query.Data.Results results;
        /// <summary>
        /// Id that the packet and batch register methods pair with this wrapper.
        /// </summary>
        public const short fixedID = 1025;

        public SerializeFastDataResult()
        {
        }

        public SerializeFastDataResult(galrarix.Query.Data.Results results)
        {
            this.results = results;
        }

        /// <summary>
        /// Results layout: optional columns (count plus eight fields each, and a flagged format),
        /// optional debug, then optional rows. Each row carries its cat and exactly columnCount
        /// cells.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // Stays 0 unless columns exist; the same value is written again before the rows so the
            // reader knows how many cells each row holds.
            int columnCount = 0;
            // When column is null, columnCount stays 0 and every row is written with no cells.
            if (this.results.column == null)
            {
                w.WriteObject(false);
            }
            else
            {
                w.WriteObject(true);
                // The count comes from column.items, which needs to be non-null whenever column
                // is.
                columnCount = this.results.column.items.Count;
                w.WriteObject(columnCount);
                foreach (var ci in this.results.column.items)
                {
                    // Eight fields per column in a fixed order; the reader casts them to
                    // CalDataType, CalDataTypeBase, three strings, OutputShowTotal, bool and
                    // string.
                    w.WriteObject(ci.dataType);
                    w.WriteObject(ci.dataTypeBase);
                    w.WriteObject(ci.caption);
                    w.WriteObject(ci.header);
                    w.WriteObject(ci.uniqueCode);
                    w.WriteObject(ci.showTotal);
                    w.WriteObject(ci.hidden);
                    w.WriteObject(ci.attr);
                    // Format is optional, so it gets its own flag; when it is absent the reader
                    // does not set ci.format.
                    if (ci.format == null)
                    {
                        w.WriteObject(false);
                    }
                    else
                    {
                        w.WriteObject(true);
                        w.WriteObject(ci.format);
                    }
                }
            }


            // Debug block: two strings, then three timing values that the reader casts to double.
            if (this.results.debug == null)
            {
                w.WriteObject(false);
            }
            else
            {
                w.WriteObject(true);
                w.WriteObject(this.results.debug.sqlCommand);
                w.WriteObject(this.results.debug.sqlUnresolved);
                w.WriteObject(this.results.debug.milliSecSqlExecution);
                w.WriteObject(this.results.debug.milliSecSqlGetData);
                w.WriteObject(this.results.debug.milliSecSqlProcess);
            }

            // With no rows, only false is written and the method returns, so the reader reads
            // nothing more for this result.
            if (this.results.row == null)
            {
                w.WriteObject(false);
                return;
            }
            else
            {
                w.WriteObject(true);

                // The paging block is written only when BlockingIsActive returns true: ID, page
                // number and eof, read back as Guid, int and bool.
                if (this.results.row.BlockingIsActive())
                {
                    w.WriteObject(true);
                    w.WriteObject(this.results.row.block.ID);
                    w.WriteObject(this.results.row.block.pageNo);
                    w.WriteObject(this.results.row.block.eof);
                }
                else
                {
                    w.WriteObject(false);
                }

                // Row count, then column count; the column count here is the value derived from
                // the columns above and not from any row.
                w.WriteObject(this.results.row.items.Count);
                w.WriteObject(columnCount);

                foreach (var ro in this.results.row.items)
                {
                    // Each row starts with its cat value, before its cells.
                    w.WriteObject(ro.cat);

                    // Rows are trimmed or padded with nulls to columnCount, so the reader can take
                    // a fixed number of cells per row.
                    if (columnCount != ro.cell.Count)
                    {
                        // With columnCount 3, a row of 5 cells writes cells 0 to 2 and drops the
                        // rest, and a row of 2 cells writes cells 0 and 1 followed by one null.
                        if (columnCount < ro.cell.Count)
                        {
                            for (int c = 0; c < columnCount; c++)
                            {
                                w.WriteObject(ro.cell[c].value);
                            }
                        }
                        else
                        {
                            for (int c = 0; c < columnCount; c++)
                            {
                                if (c < ro.cell.Count)
                                {
                                    w.WriteObject(ro.cell[c].value);
                                }
                                else
                                {
                                    w.WriteObject(null);
                                }
                            }

                        }
                    }
                    else
                    {
                        // Counts match, so every cell is written in order.
                        for (int c = 0; c < ro.cell.Count; c++)
                        {
                            w.WriteObject(ro.cell[c].value);
                        }
                    }
                }

            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // A fresh results object; the branches below fill only the parts whose flag is true.
            this.results = new galrarix.Query.Data.Results();

            if ((bool)r.ReadObject())
            {
                // One ColumnItem is built per counted column, with its eight fields and optional
                // format read in the written order.
                int columnCount = (int)r.ReadObject();
                for (int c = 0; c < columnCount; c++)
                {
                    galrarix.Query.Data.ColumnItem ci = new galrarix.Query.Data.ColumnItem();
                    ci.dataType = (galrarix.Schema.Field.CalDataType)r.ReadObject();
                    ci.dataTypeBase = (galrarix.Schema.Field.CalDataTypeBase)r.ReadObject();
                    ci.caption = (string)r.ReadObject();
                    ci.header = (string)r.ReadObject();
                    ci.uniqueCode = (string)r.ReadObject();
                    ci.showTotal = (galrarix.Schema.Field.OutputShowTotal)r.ReadObject();
                    ci.hidden = (bool)r.ReadObject();
                    ci.attr = (string)r.ReadObject();
                    if ((bool)r.ReadObject())
                    {
                        // The as operator gives null instead of throwing when the object is not an
                        // OutputFormat.
                        ci.format = r.ReadObject() as galrarix.Query.Command.OutputFormat;
                    }
                    // Columns are added through column.Add on the new results object.
                    this.results.column.Add(ci);
                }
            }

            if ((bool)r.ReadObject())
            {
                this.results.debug = new galrarix.Query.Data.Debug();
                this.results.debug.sqlCommand = (string)r.ReadObject();
                this.results.debug.sqlUnresolved = (string)r.ReadObject();
                this.results.debug.milliSecSqlExecution = (double)r.ReadObject();
                this.results.debug.milliSecSqlGetData = (double)r.ReadObject();
                this.results.debug.milliSecSqlProcess = (double)r.ReadObject();
            }


            // The rows flag decides whether a RowList is created at all; when it is false, row is
            // left as the new results object set it.
            if ((bool)r.ReadObject())
            {
                this.results.row = new galrarix.Query.Data.RowList();
                if ((bool)r.ReadObject())
                {
                    this.results.row.block = new galrarix.Query.Data.Block();
                    this.results.row.block.ID = (Guid)r.ReadObject();
                    this.results.row.block.pageNo = (int)r.ReadObject();
                    this.results.row.block.eof = (bool)r.ReadObject();
                }

                // Both counts come straight from the stream, so each row reads exactly columnCount
                // cell values, matching the trimming and padding on the write side.
                int itemsCount = (int)r.ReadObject();
                int columnCount = (int)r.ReadObject();
                                
                // A failure partway through leaves the rows read so far, and the rest of the
                // stream unread.
                try
                {
                    for (int i = 0; i < itemsCount; i++)
                    {
                        galrarix.Query.Data.RowItem ri = new galrarix.Query.Data.RowItem();
                        object o = r.ReadObject();
                        // A non-string cat, such as a null, leaves ri.cat unset.
                        if (o is string)
                            ri.cat = (string)o;
                        for (int c = 0; c < columnCount; c++)
                        {
                            // Each cell value is wrapped in a new CellItem without a cast, so any
                            // stored type passes through.
                            ri.cell.Add(new galrarix.Query.Data.CellItem(r.ReadObject()));
                        }
                        // Rows are added one by one, so rows read before a failure stay in the
                        // list.
                        this.results.row.Add(ri);
                    }
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Row list layout: optional block, then rows. The column count is taken from the first row,
    /// and every other row is trimmed or null-padded to that width.
    /// </summary>
    public class SerializeFastDataRowList : INxSerializable
    {
        /// <summary>
        /// Row list being written, or the new one built by Deserialize.
        /// </summary>
        public galrarix.Query.Data.RowList rowList;
        /// <summary>
        /// Row list wrapper id; the register methods above pass it to Register.
        /// </summary>
        public const short fixedID = 1026;

        public SerializeFastDataRowList()
        {
        }

        public SerializeFastDataRowList(galrarix.Query.Data.RowList rowList)
        {
            this.rowList = rowList;
        }

        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The block part is written even when items is null, so the reader always reads this
            // flag first.
            if (this.rowList.BlockingIsActive())
            {
                w.WriteObject(true);
                w.WriteObject(this.rowList.block.ID);
                w.WriteObject(this.rowList.block.pageNo);
                w.WriteObject(this.rowList.block.eof);
            }
            else
            {
                w.WriteObject(false);
            }

            // Null items write false and stop; the reader then keeps only the block, if any, on a
            // new list.
            if (this.rowList.items == null)
            {
                w.WriteObject(false);
                return;
            }
            else
            {
                w.WriteObject(true);

                w.WriteObject(this.rowList.items.Count);

                // Rows with 4, 2 and 6 cells give columnCount 4: the second row writes 2 values
                // and 2 nulls, and the third writes only its first 4.
                int columnCount = 0;
                // An empty list writes a column count of 0.
                if (this.rowList.items.Count > 0)
                    columnCount = this.rowList.items[0].cell.Count;

                // The width is written once so that the reader can take the same number of cells
                // from every row.
                w.WriteObject(columnCount);

                foreach (var ro in this.rowList.items)
                {
                    w.WriteObject(ro.cat);

                    // Rows of the first row's width are written whole; others go through the trim
                    // or pad branches.
                    if (ro.cell.Count != columnCount)
                    {
                        if (ro.cell.Count < columnCount)
                        {
                            for (int c = 0; c < ro.cell.Count; c++)
                            {
                                w.WriteObject(ro.cell[c].value);
                            }
                            for (int c = ro.cell.Count; c < columnCount; c++)
                            {
                                w.WriteObject(null);
                            }
                        }
                        else
                        {
                            for (int c = 0; c < columnCount; c++)
                            {
                                w.WriteObject(ro.cell[c].value);
                            }

                        }
                    }
                    else
                    {
                        for (int c = 0; c < ro.cell.Count; c++)
                        {
                            w.WriteObject(ro.cell[c].value);
                        }
                    }
                }
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.rowList = new galrarix.Query.Data.RowList();
            // Block fields are read back in the order ID, page number, eof, each with a direct
            // cast.
            if ((bool)r.ReadObject())
            {
                this.rowList.block = new galrarix.Query.Data.Block();
                this.rowList.block.ID = (Guid)r.ReadObject();
                this.rowList.block.pageNo = (int)r.ReadObject();
                this.rowList.block.eof = (bool)r.ReadObject();
            }

            if ((bool)r.ReadObject())
            {
                // The counts are read in the same order they were written: rows first, then width.
                int itemsCnt = (int)r.ReadObject();
                int columnCount = (int)r.ReadObject();

                for (int i = 0; i < itemsCnt; i++)
                {
                    galrarix.Query.Data.RowItem item = new galrarix.Query.Data.RowItem();
                    // Here cat is cast straight to string: a null cat stays null and any other
                    // type throws, while the result reader skips a non-string cat.
                    item.cat = (string)r.ReadObject();
                    for (int c = 0; c < columnCount; c++)
                    {
                        item.cell.Add(new galrarix.Query.Data.CellItem(r.ReadObject()));
                    }
                    // Rows are appended in stream order, each holding exactly columnCount cells.
                    this.rowList.Add(item);
                }
            }

        }
    }
}
