/*
 * Models process definitions as a three-level tree that serializes to XML: a List of Modules, each
 * holding Items. Members map to XML attributes, and the lists map to repeated ProcessModule and
 * ProcessItem elements. An Item turns its data into code identifiers. The class name joins the
 * module code, an underscore and the item code, then passes the result through
 * Strings.CodeGroomForInvalidChars. The method name is built from the item's Guid alone. List and
 * Module look up entries by exact code, scanning in order and returning the first match.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using galrarix.Library;

namespace galrarix.Types.Process
{
    /// <summary>   _(Types.Process|ProcessItem)   
    /// Processing Item.   
    /// </summary>
    [Serializable]    
    [XmlType(Namespace = "Types.Process", TypeName = "ProcessItem")]

    #region Item
    public class Item
    {       
        // -------------------------
        //  ENUM
        // -------------------------
        public enum Category : short
        {
            /// <summary>
            /// None is the zero value, so an Item whose category is never set reports None, and
            /// neither constructor sets it.
            /// </summary>
            None,
            VBasic,
            CSharp           
        }
        
        // -------------------------
        //  FIELDS
        // -------------------------
        [XmlAttribute]
        public Guid ID;
        /// <summary>
        /// XmlSerializer writes the enum member name into the category attribute, such as CSharp.
        /// </summary>
        [XmlAttribute("category")]
        public Category category;
        /// <summary>
        /// getClassName trims this code and joins it to the module code, and Module.FindCode
        /// matches it exactly.
        /// </summary>
        [XmlAttribute("code")]
        public string code = "";
        [XmlAttribute]
        public string description = "";

        // -------------------------------------
        // constructor methods   
        // -------------------------------------            
        public Item() 
        {
        }
        /// <summary>
        /// Leaves category at None; only ID, code and description come from the arguments.
        /// </summary>
        public Item(Guid ID, string code, string description)
        {
            this.ID = ID;
            this.code = code;
            this.description = description;           
        }


        // -------------------------------------
        // Get Class name    
        //
        // Use with CSharp  
        // -------------------------------------
        public string getClassName(string moduleItemCode)
        {
            // Format
            return Strings.CodeGroomForInvalidChars(moduleItemCode.Trim() + "_" + this.code.Trim());            
        }

   
        // -------------------------------------
        // Get Method name    
        //
        // Use with CSharp  
        // -------------------------------------
        public string getMethodName()
        {                        
            // Guid.ToString() gives 32 lowercase hex digits in hyphenated groups. Dropping the
            // hyphens leaves a valid identifier that depends only on ID, so
            // 0f8fad5b-d9cb-469f-a165-70867728950e becomes M_0f8fad5bd9cb469fa16570867728950e.
            return "M_" + this.ID.ToString().Replace("-", "");
        }
    }
    #endregion

    #region Module
    /// <summary>   _(Types.Process|ProcessModule)   
    /// Processing Module.  
    /// </summary>
    [Serializable]    
    [XmlType(Namespace = "Types.Process", TypeName = "ProcessModule")]
    public class Module 
    {       
        // -------------------------
        //  FIELDS
        // -------------------------
        [XmlAttribute]
        public Guid ID;
        [XmlAttribute("code")]
        public string code = "";
        [XmlAttribute]
        public string description = "";
        /// <summary>
        /// There is no wrapper element, so each item is written as its own ProcessItem element
        /// directly inside the module.
        /// </summary>
        [XmlElement("ProcessItem")]
        public List<Item> items = new List<Item>();

        // -------------------------------------
        // constructor methods   
        // -------------------------------------    
        public Module()
        {
        }
        public Module(Guid ID, string code, string description)
        {
            this.ID = ID;
            this.code = code;
            this.description = description;           
        }

        // -------------------------------------
        // List Methods
        // -------------------------------------
        public void Add(Item xitem)
        {
            items.Add(xitem);    
        }
        public void Remove(Item xitem)
        {
            // Item does not override Equals, so this removes the first entry that is the same
            // instance and does nothing if that instance is absent.
            items.Remove(xitem);    
        }
        /// <summary>
        /// Matching uses string.Equals, which is ordinal and case-sensitive, so "calc" does not
        /// find "Calc". On a miss xitem is set to null and false is returned.
        /// </summary>
        public bool FindCode(string processCode, out Item xitem)
        {
            foreach (Item item in items)
            {
                if (item.code.Equals(processCode))
                {
                    xitem = item;
                    return true;
                }
            }    
            xitem = null;
            return false;
        }
    }
    #endregion

    #region List   
    /// <summary>   _(Types.Process|ProcessList)   
    /// Processing List.   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Process", TypeName = "ProcessList")]
    public class List 
    {       
        // -------------------------
        //  FIELDS
        // -------------------------
        [XmlElement("ProcessModule")]
        public List<Module> items = new List<Module>();

        // -------------------------------------
        // constructor methods   
        // -------------------------------------            
        public List()
        {
        }
   
        // -------------------------
        //  Property INDEX
        // -------------------------
        [XmlIgnore]
        public Module this[int index]
        {
            // The indexer is left out of the XML and forwards to the list, so an index outside 0
            // to Count - 1 throws ArgumentOutOfRangeException.
            get { return items[index]; }
            set { items[index] = value; }
        }

        // -------------------------------------
        // List Method - Add 
        // -------------------------------------
        public void Add(Module xitem)
        {
            items.Add(xitem);    
        }

        // -------------------------------------
        // List Method - Remove 
        // -------------------------------------
        public void Remove(Module xitem)
        {
            items.Remove(xitem);    
        }

        // -------------------------------------
        // List Method - Find 
        // -------------------------------------      
        public bool FindCode(string moduleCode, out Module xitem)
        {
            // Uses the same first-match, case-sensitive scan as Module.FindCode, applied to module
            // codes.
            foreach (Module item in items)
            {
                if (item.code.Equals(moduleCode))
                {
                    xitem = item;
                    return true;
                }
            }    
            xitem = null;
            return false;
        }        
    
    }
    #endregion
}
