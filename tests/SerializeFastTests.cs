/*
 * Round-trips objects through the Serialize binary array API. Node registers under a fixed id and
 * writes its fields, then a child count, then each child as a nested object, then a trailing raw
 * string, and its reader takes them back in the same order. One test copies a two-level graph, and
 * one sends a single-row query packet through its registered wrapper. A third checks that cut-off
 * data raises an exception.
 */
using System;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using Xunit;

namespace galrarix.Tests
{
    public class SerializeFastTests
    {
        public enum Kind { None, Table, Field }

        // Registered by a fixed id, as the product's packets are; its children are written as nested objects.
        public class Node : INxSerializable
        {
            public Guid ID;
            public string code;
            public Kind kind;
            public DateTime lastModified;
            public decimal top;
            public object value;
            public int[] limits;
            public List<Node> children = new List<Node>();

            void INxSerializable.Serialize(INxBinaryWriter w)
            {
                w.WriteObject(ID);
                w.WriteObject(code);
                w.WriteObject(kind);
                w.WriteObject(lastModified);
                w.WriteObject(top);
                w.WriteObject(value);
                w.WriteObject(limits);
                // The count goes first so Deserialize knows how many nested objects to read;
                // writing each child as an object relies on Node being registered.
                w.WriteObject(children.Count);
                for (int i = 0; i < children.Count; i++)
                {
                    w.WriteObject(children[i]);
                }
                // A raw string after the object stream, with null code written as "". Deserialize
                // asserts it reads the same text, which fails if any earlier read consumed the
                // wrong number of bytes.
                w.Write(code ?? "");
            }

            void INxSerializable.Deserialize(INxBinaryReader r)
            {
                ID = (Guid)r.ReadObject();
                code = (string)r.ReadObject();
                kind = (Kind)r.ReadObject();
                lastModified = (DateTime)r.ReadObject();
                top = (decimal)r.ReadObject();
                value = r.ReadObject();
                limits = (int[])r.ReadObject();
                int count = (int)r.ReadObject();
                for (int i = 0; i < count; i++)
                {
                    // Children are appended to the list the field initializer made, so Deserialize
                    // expects a freshly constructed Node.
                    children.Add((Node)r.ReadObject());
                }
                Assert.Equal(code ?? "", r.ReadString());
            }
        }

        [Fact]
        public void FastBinaryArrayRoundTripsAnObjectGraph()
        {
            Serialize.Register(typeof(Node), 7001);
            // Registering the same type under the same id again must be accepted without throwing,
            // or the test fails here.
            Serialize.Register(typeof(Node), 7001);
            var root = new Node { ID = Guid.NewGuid(), code = "root", kind = Kind.Table, lastModified = new DateTime(2024, 2, 29, 13, 5, 7, DateTimeKind.Utc), top = 12.5m, value = 3.25, limits = new[] { 1, -2, 3 } };
            root.children.Add(new Node { ID = Guid.NewGuid(), code = null, kind = Kind.Field, value = DBNull.Value });

            // Writes root to a byte array and reads it back, with the same flag on both sides,
            // giving a separate Node graph.
            var copy = (Node)Serialize.BinaryArrayRead(Serialize.BinaryArrayWrite(root, true), true);

            Assert.Equal(root.ID, copy.ID);
            Assert.Equal("root", copy.code);
            Assert.Equal(Kind.Table, copy.kind);
            Assert.Equal(root.lastModified, copy.lastModified);
            // DateTime equality compares ticks only, so the Kind is checked on its own.
            Assert.Equal(DateTimeKind.Utc, copy.lastModified.Kind);
            Assert.Equal(12.5m, copy.top);
            Assert.Equal(3.25, copy.value);
            Assert.Equal(new[] { 1, -2, 3 }, copy.limits);
            var child = Assert.Single(copy.children);
            Assert.Equal(root.children[0].ID, child.ID);
            Assert.Null(child.code);
            Assert.Equal(Kind.Field, child.kind);
            // DBNull must come back as the DBNull.Value singleton itself.
            Assert.Same(DBNull.Value, child.value);
            // The child's limits was never set, so a null array must read back as null.
            Assert.Null(child.limits);
        }

        [Fact]
        public void SingleRowPacketRoundTripsAsTheServerWritesAndTheGatewayReadsIt()
        {
            galrarix.Query.Library.SerializeFastDataPacketSingleRow.SerializeFastRegister();
            var row = new galrarix.Query.Data.RowItem { cat = "D" };
            row.Add("North"); row.Add(42); row.Add(DBNull.Value);
            var packet = new galrarix.Query.Data.PacketSingleRow { rowResults = row, queryStatus = new galrarix.Query.Status.Item { code = "OK", message = "1 row", details = "" } };

            byte[] bytes = Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataPacketSingleRow(packet), true);
            var copy = ((galrarix.Query.Library.SerializeFastDataPacketSingleRow)Serialize.BinaryArrayRead(bytes, true)).packet;

            Assert.Equal("D", copy.rowResults.cat);
            // Each cell keeps its type, so 42 stays an int and DBNull stays DBNull.
            Assert.Equal(new object[] { "North", 42, DBNull.Value }, copy.rowResults.cell.ConvertAll(c => c.value));
            Assert.Equal("1 row", copy.queryStatus.message);
        }

        [Fact]
        public void FastBinaryArrayReadOfTruncatedDataFails()
        {
            var node = new Node { ID = Guid.NewGuid(), code = "cut", value = "some text" };
            byte[] bytes = Serialize.BinaryArrayWrite(node, true);
            // Dropping the last four bytes cuts off the end of the stream, so the final reads run
            // short.
            Array.Resize(ref bytes, bytes.Length - 4);

            // Assert.Throws wants exactly Exception, so BinaryArrayRead must surface the failure
            // as a plain Exception whose message names it.
            var error = Assert.Throws<Exception>(() => Serialize.BinaryArrayRead(bytes, true));
            Assert.Contains("Failed in BinaryArrayRead", error.Message);
        }
    }
}
