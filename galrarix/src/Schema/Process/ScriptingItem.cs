/*
 * Holds a process's scripting setup: a present flag and the import lines placed ahead of the
 * script code. It also keeps runtime-only references to a loaded assembly object and its temporary
 * and master file paths. The language constructor seeds imports for Visual Basic or C#. Both XML
 * and fast binary serialization carry the flag and imports but skip the runtime fields, so a
 * loaded item starts with dllObject null and empty paths.
 */
using System;
using Microsoft.VisualBasic;
using System.Xml;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Product;
using galrarix.Types.Scripting;

namespace galrarix.Schema.Process
{
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Schema.Process", TypeName = "ProcessScriptingItem")]
    public partial class ScriptingItem : INxSerializable
    {
        //Optional
        public bool present = false; //used inside of scripting object

        //fixed
        public const short fixedID = 3170;

        /// <summary>
        /// Import or using lines placed before the script code when it is compiled.
        /// </summary>
        public string includeLibrary = "";
        /// <summary>
        /// It has both NonSerialized and XmlIgnore, so neither binary nor XML serialization carries
        /// the loaded object.
        /// </summary>
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public object dllObject = null;
        /// <summary>
        /// The four paths come in plain and Debug pairs and, like dllObject, stay out of every
        /// serialized form.
        /// </summary>
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllTempFileName = "";
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllTempFileNameDebug = "";
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllMasterFileName = "";
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllMasterFileNameDebug = "";


        /// <summary>
        /// XML serialization needs this parameterless form; it leaves includeLibrary empty.
        /// </summary>
        public ScriptingItem(){}
        /// <summary>
        /// Fills the default imports for the language; other languages get an empty prefix.
        /// </summary>
        public ScriptingItem(galrarix.Types.Scripting.Language language)
        {
            
            switch (language)
            {
                case galrarix.Types.Scripting.Language.VBasic:
                    // Every import ends in CRLF, the last one too, so appended script code starts
                    // on its own line; VB is an alias for Microsoft.VisualBasic.
                    this.includeLibrary = "Imports System\r\nImports System.Collections.Generic\r\nImports System.Text\r\nImports System.Data\r\nImports System.Linq\r\nImports System.Xml\r\nImports VB = Microsoft.VisualBasic\r\nImports System.Windows.Forms\r\n";
                    break;
                case galrarix.Types.Scripting.Language.CSharp:
                    // Same namespaces as the VB list, without the VisualBasic alias.
                    this.includeLibrary = "using System;\r\nusing System.Collections.Generic;\r\nusing System.Text;\r\nusing System.Data;\r\nusing System.Linq;\r\nusing System.Xml;\r\nusing System.Windows.Forms;\r\n";
                    break;
                default: break;
            }
        }

        //SERIALISATION
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // Only present and includeLibrary are stored; the dll fields are rebuilt each session.
            w.WriteObject(this.present);
            w.WriteObject(this.includeLibrary);
        }
        /// <summary>
        /// Reads a bool then a string, the order Serialize writes; a stream holding other types
        /// makes the casts throw.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.present = (bool)r.ReadObject();
            this.includeLibrary = (string)r.ReadObject();

        }
    }    
}
