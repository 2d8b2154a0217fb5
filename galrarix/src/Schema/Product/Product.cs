/*
 * Defines four serializable product schema types: property lists with runtime settings,
 * descriptive details, a fixed set of process event slots, and a switchable field. Each type's
 * binary Serialize and Deserialize move the same fields in the same order through the writer and
 * reader, so both methods must change together. Properties and ProcessEvents can also save to and
 * load from XML files in a subfolder of a caller-supplied directory. Their file methods catch
 * every exception, log it through Debug.Log.ShowError with the type and method name, and do not
 * rethrow.
 */
using System;
using System.Collections.Generic;

using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Field;
using galrarix.Schema.Process;
using galrarix.Server;
using galrarix.Server.ProductSettings;


namespace galrarix.Schema.Product
{
    /**
     * id:3844
     */
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.Product", TypeName = "ProductProperties")]
    public class Properties : INxSerializable
    {
        /// <summary>
        /// Writes the four fields in a fixed order that Deserialize reads back by position, so
        /// inserting or reordering a field breaks data written earlier.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(user);
            w.WriteObject(other);
            w.WriteObject(global);
            w.WriteObject(globalRuntimeSettings);
        }
        /// <summary>
        /// Replaces each field with the next object in the stream and casts it to the field's type;
        /// a stream written in a different order fails at the cast or assigns the wrong list.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            user = (galrarix.Schema.Property.List)r.ReadObject();
            other = (galrarix.Schema.Property.List)r.ReadObject();
            global = (galrarix.Schema.Property.List)r.ReadObject();
            globalRuntimeSettings = (galrarix.Server.ProductSettings.Item)r.ReadObject();
        }

        /// <summary>
        /// Carried only by the binary serialization, because SerializeWrite and SerializeRead
        /// handle just the three property lists.
        /// </summary>
        public galrarix.Server.ProductSettings.Item globalRuntimeSettings;

        public const short fixedID = 3844;
        /// <summary>
        /// Each list starts empty, built with a null argument, so a fresh instance can be
        /// serialized before anything is loaded.
        /// </summary>
        public galrarix.Schema.Property.List user = new Property.List(null);
        public galrarix.Schema.Property.List other = new Property.List(null);
        public galrarix.Schema.Property.List global = new Property.List(null);

        public Properties() : base()
        {
        }

        // general functions ==========================================
        public string folderName(string directory)
        {
            // Grooms the directory through a by-ref call and then appends "Properties\" with a
            // hard-coded backslash, so the write and read paths agree on the same subfolder.
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return (directory + @"Properties\");
        }

        // public serialization functions ================================
        public void SerializeWrite(string directory)
        {
            // Creates the folder first and then writes one XML file per list; an exception stops
            // the remaining writes, so earlier files may already be updated.
            try
            {
                galrarix.Library.Files.FolderEnsureExists(folderName(directory), false);
                galrarix.Library.Serialize.XmlFileWrite((folderName(directory) + "_global.xml"), global);
                galrarix.Library.Serialize.XmlFileWrite((folderName(directory) + "_user.xml"), user);
                galrarix.Library.Serialize.XmlFileWrite((folderName(directory) + "_other.xml"), other);
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(typeof(Properties).FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }
        /// <summary>
        /// Rebuilds the paths from the same folderName result that SerializeWrite uses.
        /// </summary>
        public void SerializeRead(string directory)
        {
            try
            {
                // The reads run in sequence, so a failure on a later file leaves the earlier lists
                // already replaced and the rest unchanged. The current value's GetType supplies
                // the XML target type, which needs global to be non-null at this point.
                global = (galrarix.Schema.Property.List)galrarix.Library.Serialize.XmlFileRead(folderName(directory) + "_global.xml", global.GetType());
                user = (galrarix.Schema.Property.List)galrarix.Library.Serialize.XmlFileRead(folderName(directory) + "_user.xml", user.GetType());
                other = (galrarix.Schema.Property.List)galrarix.Library.Serialize.XmlFileRead(folderName(directory) + "_other.xml", other.GetType());
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(typeof(Properties).FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }
    }

    /**
    * id:3843
    */

    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.Product", TypeName = "ProductDetails")]
    public class Details : INxSerializable
    {
        /// <summary>
        /// Nine values go out in declaration order; the three reserved strings hold slots in the
        /// layout so that later fields can use them.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(comment);
            w.WriteObject(author);
            w.WriteObject(title);
            w.WriteObject(company);
            w.WriteObject(copyright);
            w.WriteObject(created);
            w.WriteObject(reserved1);
            w.WriteObject(reserved2);
            w.WriteObject(reserved3);
        }
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            comment = (string)r.ReadObject();
            author = (string)r.ReadObject();
            title = (string)r.ReadObject();
            company = (string)r.ReadObject();
            copyright = (string)r.ReadObject();
            // Unboxes the stored object; a non-DateTime value here throws an InvalidCastException.
            created = (DateTime)r.ReadObject();
            reserved1 = (string)r.ReadObject();
            reserved2 = (string)r.ReadObject();
            reserved3 = (string)r.ReadObject();
        }

        public const short fixedID = 3843;
        public string comment;
        public string author;
        public string title;
        public string company;
        public string copyright;
        public DateTime created;
        public string reserved1;
        public string reserved2;
        public string reserved3;

        /// <summary>
        /// Sets every string to empty instead of null, except author, so a fresh instance
        /// serializes without null text fields.
        /// </summary>
        public Details()
        {
            comment = "";
            // Takes the account name of the user running the process at construction time.
            author = System.Environment.UserName;
            title = "";
            company = "";
            copyright = "";
            // Local time, not UTC.
            created = System.DateTime.Now;
            reserved1 = "";
            reserved2 = "";
            reserved3 = "";
        }
    }

    /**
     * id:3842
     */
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.Product", TypeName = "ProductProcessEvents")]
    public class ProcessEvents : INxSerializable
    {
        /// <summary>
        /// Seventeen events, including four reserved slots, are written by position; Deserialize
        /// below must mirror this exact list.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(onStartUp);
            w.WriteObject(onShutdown);
            w.WriteObject(onSuperField);
            w.WriteObject(onUserLogon);
            w.WriteObject(onUserLogoff);
            w.WriteObject(onUserValidation);
            w.WriteObject(onUserList);
            w.WriteObject(onUserGroup);
            w.WriteObject(onUserSuperField);
            w.WriteObject(onSerialisation);
            w.WriteObject(onCustomInstall);
            w.WriteObject(onTestConnection);
            w.WriteObject(onRefresh);
            w.WriteObject(reserved1);
            w.WriteObject(reserved2);
            w.WriteObject(reserved3);
            w.WriteObject(reserved4);
        }
        /// <summary>
        /// Uses the same positional order as Serialize; one swapped pair silently exchanges two
        /// handlers, because every slot has the same type.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            onStartUp = (Event)r.ReadObject();
            onShutdown = (Event)r.ReadObject();
            onSuperField = (Event)r.ReadObject();
            onUserLogon = (Event)r.ReadObject();
            onUserLogoff = (Event)r.ReadObject();
            onUserValidation = (Event)r.ReadObject();
            onUserList = (Event)r.ReadObject();
            onUserGroup = (Event)r.ReadObject();
            onUserSuperField = (Event)r.ReadObject();
            onSerialisation = (Event)r.ReadObject();
            onCustomInstall = (Event)r.ReadObject();
            onTestConnection = (Event)r.ReadObject();
            onRefresh = (Event)r.ReadObject();
            reserved1 = (Event)r.ReadObject();
            reserved2 = (Event)r.ReadObject();
            reserved3 = (Event)r.ReadObject();
            reserved4 = (Event)r.ReadObject();
        }

        public const short fixedID = 3842;
        /// <summary>
        /// Every slot starts as a new Event, so callers can use any handler without checking for
        /// null.
        /// </summary>
        public Event onStartUp = new Event();
        public Event onShutdown = new Event();
        public Event onSuperField = new Event();
        public Event onUserLogon = new Event();
        public Event onUserLogoff = new Event();
        public Event onUserValidation = new Event();
        public Event onUserList = new Event();
        public Event onUserGroup = new Event();
        public Event onUserSuperField = new Event();
        public Event onSerialisation = new Event();
        public Event onCustomInstall = new Event();
        public Event onTestConnection = new Event();
        public Event onRefresh = new Event();
        public Event reserved1 = new Event();
        public Event reserved2 = new Event();
        public Event reserved3 = new Event();
        public Event reserved4 = new Event();

        public ProcessEvents() : base()
        {
        }

        // general functions ==========================================
        public string folderName(string directory)
        {
            // Same grooming as Properties.folderName, but targets the "Events\" subfolder.
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return (directory + @"Events\");
        }
        /// <summary>
        /// Builds the one file that holds the whole event set, for example groomed directory +
        /// "Events\_productEvents.xml".
        /// </summary>
        public string fileName(string directory)
        {
            return (folderName(directory) + "_productEvents.xml");
        }

        // public serialization functions ================================
        public void SerializeWrite(string directory)
        {
            // Serializes this whole object into one file, unlike Properties, which splits its data
            // across three files.
            try
            {
                galrarix.Library.Files.FolderEnsureExists(folderName(directory), false);
                galrarix.Library.Serialize.XmlFileWrite(fileName(directory), this);
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(typeof(ProcessEvents).FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }
        
        /// <param name="directoryOrFileName">Can be a directory or the filename+path</param>
        public ProcessEvents SerializeRead(string directoryOrFileName)
        {
            try
            {
                // The extension test ignores case, so "a.XML" is used as given, while "a" resolves
                // to a\Events\_productEvents.xml. This method returns a new instance and leaves
                // this one unchanged, so the caller must use the return value.
                if (directoryOrFileName.ToLower().EndsWith(".xml"))
                    return (ProcessEvents)galrarix.Library.Serialize.XmlFileRead(directoryOrFileName, typeof(ProcessEvents));
                else
                    return (ProcessEvents)galrarix.Library.Serialize.XmlFileRead(fileName(directoryOrFileName), typeof(ProcessEvents));
            }
            catch (Exception e)
            {
                Debug.Log.ShowError(typeof(ProcessEvents).FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
                // Any failure, including a null argument that throws at ToLower, yields a default
                // event set instead of null.
                return new ProcessEvents();
            }
        }
    }

    /**
     * id:3847
     */
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.Product", TypeName = "ProductSuperField")]
    public class SuperField : INxSerializable
    {
        /// <summary>
        /// Writes the flag and then the field item, in the order that Deserialize reads them.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(active);
            w.WriteObject(item);
        }
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // Unboxes to bool, so the stream must hold a boolean at this position.
            active = (bool)r.ReadObject();
            item = (galrarix.Schema.Field.Item)r.ReadObject();
        }

        /// <summary>
        /// Unlike the other types, this one has no constructor or initializers, so a new instance
        /// starts with active false and a null item.
        /// </summary>
        public bool active;
        public Field.Item item;
        public const short fixedID = 3847;
    }
}
