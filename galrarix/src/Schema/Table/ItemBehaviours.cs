/*
 * Defines small settings objects for a table: its process event hooks, suppression and write-back
 * flags, the SQL names and clauses it uses, and the write-back mode with its SQL and events. Each
 * class can be stored as XML through its attributes and in the binary form through
 * INxSerializable, identified by its fixedID constant. In every class Deserialize reads fields in
 * exactly the order Serialize writes them. That order is not always the declaration order, so a
 * field that is added or moved must change both methods together.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;

namespace galrarix.Schema.Table
{
    [Serializable]
    [System.Xml.Serialization.XmlType("TableProcessEvents", Namespace = "Schema.Table")]
    public class ProcessEvents
        : INxSerializable
    {
        /// <summary>
        /// Type ID for the binary form; each class here has its own value.
        /// </summary>
        public const short fixedID = 2583;

        public ProcessEvents() { }

        public Process.Event onTablePreProcess = new Process.Event(); //Before process runs for table
        public Process.Event onTablePostProcess = new Process.Event(); //After process runs for table
        public Process.Event onInitialiseGlobal = new Process.Event();
        public Process.Event onInitialiseUser = new Process.Event();
        public Process.Event reserved1 = new Process.Event();
        public Process.Event reserved2 = new Process.Event();

        /// <summary>
        /// All six events are written, including the two reserved ones, so the binary layout stays
        /// fixed whether or not they are used.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(onTablePreProcess);
            w.WriteObject(onTablePostProcess);
            w.WriteObject(onInitialiseGlobal);
            w.WriteObject(onInitialiseUser);
            w.WriteObject(reserved1);
            w.WriteObject(reserved2);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            onTablePreProcess = (Process.Event)r.ReadObject();
            onTablePostProcess = (Process.Event)r.ReadObject();
            onInitialiseGlobal = (Process.Event)r.ReadObject();
            onInitialiseUser = (Process.Event)r.ReadObject();
            reserved1 = (Process.Event)r.ReadObject();
            reserved2 = (Process.Event)r.ReadObject();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlType("TableItemBehaviour", Namespace = "Schema.Table")]
    public class ItemBehaviour
        : INxSerializable
    {
        public const short fixedID = 2582;

        [XmlAttribute("supRoot")]
        public bool suppressAtRootLevel = false;
        [XmlAttribute("writeBack")]
        public bool allowWriteBack = false;
        [XmlAttribute("supCond")]
        public string suppressCondition = "";
        [XmlAttribute("Other")]
        public string other = "";

        public ItemBehaviour() { }

        /// <summary>
        /// The condition is written before allowWriteBack, unlike the declaration order;
        /// Deserialize follows the written order.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(suppressAtRootLevel);
            w.WriteObject(suppressCondition);
            w.WriteObject(allowWriteBack);
            w.WriteObject(other);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            suppressAtRootLevel = (bool)r.ReadObject();
            suppressCondition = (string)r.ReadObject();
            allowWriteBack = (bool)r.ReadObject();
            other = (string)r.ReadObject();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlType("TableItemSqlOrginal", Namespace = "Schema.Table")]
    public class ItemSqlOrginal
        : INxSerializable
    {
        public const short fixedID = 2581;

        [XmlAttribute]
        public string schema = "";
        [XmlAttribute]
        public string name = "";

        public ItemSqlOrginal() { }

        /// <summary>
        /// Writes schema and then name, the order Deserialize reads them back.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(schema);
            w.WriteObject(name);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            schema = (string)r.ReadObject();
            name = (string)r.ReadObject();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlType("TableItemSql", Namespace = "Schema.Table")]
    public class ItemSql
        : INxSerializable
    {
        public const short fixedID = 2580;

        public ItemSqlOrginal orginal = new ItemSqlOrginal();
        public string name = "";
        public string where = "";
        public string whereGlobal = "";
        public string join = "";

        public ItemSql() { }

        /// <summary>
        /// The nested original-name object is written last although it is declared first;
        /// Deserialize reads it last to match.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(name);
            w.WriteObject(where);
            w.WriteObject(whereGlobal);
            w.WriteObject(join);
            w.WriteObject(orginal);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            name = (string)r.ReadObject();
            where = (string)r.ReadObject();
            whereGlobal = (string)r.ReadObject();
            join = (string)r.ReadObject();
            orginal = (ItemSqlOrginal)r.ReadObject();
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlType("TableItemWriteback", Namespace = "Schema.Table")]
    public class ItemWriteback
        : INxSerializable
    {
        public const short fixedID = 2578;

        /// <summary>
        /// Write-back style; Auto is the default for new instances.
        /// </summary>
        public enum Mode { Auto, Manual, ManualWithValidation }

        public Mode mode = Mode.Auto;
        public string sqlRecord = "";
        public string sqlDelete = "";
        public Process.Event onPreProcess = new Process.Event();
        public Process.Event onPostProcess = new Process.Event();

        public ItemWriteback() { }

        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The enum goes through WriteObject, and Deserialize casts the stored object back to
            // Mode.
            w.WriteObject(mode);
            w.WriteObject(sqlRecord);
            w.WriteObject(sqlDelete);
            w.WriteObject(onPreProcess);
            w.WriteObject(onPostProcess);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            mode = (Mode)r.ReadObject();
            sqlRecord = (string)r.ReadObject();
            sqlDelete = (string)r.ReadObject();
            onPreProcess = (Process.Event)r.ReadObject();
            onPostProcess = (Process.Event)r.ReadObject();
        }
    } 
}
