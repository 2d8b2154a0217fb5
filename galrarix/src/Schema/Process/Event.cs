/*
 * Links a process to a Module by taking the module's ID. Only that ID is stored by the fast binary
 * serializer, and every other field is marked XmlIgnore, so module, processItem and the rest must
 * be attached again after loading. Active and ToString both depend on those attachments.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Process
{
    [Serializable]
    [XmlType(Namespace = "Schema.Process", TypeName = "ProcessEvent")]
    public class Event : Library.SerializeFast.INxSerializable
    {
        /// <summary>
        /// Fixed numeric ID declared for this type.
        /// </summary>
        public const short fixedID = 3186;

        [XmlIgnore]
        public String values = "";

        [XmlAttribute]
        public Guid ID;

        [XmlIgnore]
        public Module module;

        [XmlIgnore]
        public Item processItem;

        [XmlIgnore]
        public bool initializeDone; 

        [XmlIgnore]
        public galrarix.Schema.IncludeFile.Item includeItem;

        public Event()
        {

        }

        // Constructor using Process Parent ItemModule Item

        public Event(Module module)
        {
            // The event takes its ID from the module.
            this.ID = module.ID;
            this.module = module;
        }

        /// <summary>
        /// Only the ID is written, so module, processItem, values and includeItem are not restored
        /// by Deserialize.
        /// </summary>
        void Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(ID);
        }

        void Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();
        }


        /// <summary>
        /// False for an empty ID, a disabled module, a module with no hierarchy nodes, or a
        /// disabled process item. Missing module or processItem references are not counted against
        /// the event.
        /// </summary>
        public Boolean Active()
        {
            if (ID.Equals(Guid.Empty))
                return false;

            // Check for Parent Node

            if (module != null)
            {
                if (module.enabled == false)
                    return false;

                if (module.hierarchy.nodes.Count == 0)
                    return false;
            }

            // Check for Child Item

            if (processItem != null)
            {
                if (processItem.enabled == false)
                    return false;
            }

            return true;
        }

        public override String ToString()
        {
            // An empty ID or no process item both show "(Not Set!)". Otherwise it shows
            // "module/item", or just the item code when there is no module.
            if (ID.Equals(Guid.Empty))
                return "(Not Set!)";
            else if (processItem == null)
                return "(Not Set!)";

            if (module != null)
                return module.code + "/" + processItem.code;
            else
                return processItem.code;
        }
    }
}
