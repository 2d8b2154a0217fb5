/*
 * Defines one process step held inside a process module: its ID, code, category, enabled flag,
 * description, comment and script body. The short Category enum covers only SQL, state-value, VB
 * and C# steps, so JavaScript, PowerShell and process-list steps are stored as Category.None plus
 * a marker tag in the comment text. CategoryExtGet and CategoryExtSet translate between that
 * stored form and ProcessCategoryExt, and the icon, tree-node and display-name code all go through
 * CategoryExtGet. The item is persisted both as XML and through the INxSerializable binary writer,
 * whose field order must match on both sides. The parent module link is never persisted, and tier
 * reads through it.
 */
using System;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Product;

namespace galrarix.Schema.Process
{
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Schema.Process", TypeName = "ProcessItem")]
    public partial class Item : INxSerializable
    {
        /// <summary>
        /// Only None and the five language kinds have their own value here; the other extended
        /// kinds exist only as a None value plus a marker in comment.
        /// </summary>
        public enum Category : short
        {
            None = 0,
            SqlCommand = 1,
            SqlStateValues = 2,
            StateValue = 3,
            VBasic = 4,
            CSharp = 5
        }

        //Parents Don't serialise
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public galrarix.Schema.Process.Module parent;

        //Fixed SerializeFast
        public const short fixedID = 3185;
        /// <summary>
        /// Every new instance gets a fresh Guid, which Deserialize and XML loading overwrite;
        /// getMethodName builds the compiled method name from it, so it must stay stable once
        /// saved.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid ID = Guid.NewGuid();
        //Optional XML Attributes
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code = "";
        [System.Xml.Serialization.XmlAttributeAttribute("cat")]
        public Category category = Category.None;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabled = true;
        //XML Elements
        public string description = "";
        public string comment = "";
        public string script = "";
        
        //Constructors
        public Item() { }
        /// <summary>
        /// Leaves description and script empty and gives the item a new ID; the parent passed here
        /// is what tier later walks through.
        /// </summary>
        public Item(Category category, string code, string comments, galrarix.Schema.Process.Module parent)
        {   
            this.category = category;
            this.code = code;
            this.comment = comments;
            this.parent = parent;
        }
        //Extended Cats

        public ProcessCategoryExt CategoryExtGet()
        {

            // Marker tags are only consulted when category is None, so an item stored as CSharp
            // keeps reporting CSharp even if its comment happens to contain a marker.
            if (this.category == Category.None)
            {
                // A null comment, for example from a serialized null, is replaced on the item
                // itself so the Contains calls below cannot throw.
                if (this.comment == null)
                    this.comment = "";

                // Order decides the result when several markers are present: JavaScript beats
                // ProcessList, which beats PowerShell, so "x<PowerShell/><JavaScript/>" reads as
                // JavaScript.
                if (this.comment.Contains("<JavaScript/>"))
                    return ProcessCategoryExt.JavaScript;
                if (this.comment.Contains("<ProcessList/>"))
                    return ProcessCategoryExt.ProcessList;
                if (this.comment.Contains("<PowerShell/>"))
                    return ProcessCategoryExt.PowerShell;
            }   

            // The indented ifs below are sequential checks, not nested ones; a category value
            // outside the enum falls through all of them to the final None.
            if (this.category == Category.None)
                return ProcessCategoryExt.None;
            else
            {
                if (this.category == Category.CSharp)
                    return ProcessCategoryExt.CSharp;
                    if (this.category == Category.VBasic)
                        return ProcessCategoryExt.VBasic;
                        if (this.category == Category.SqlCommand)
                            return ProcessCategoryExt.SqlCommand;
                            if (this.category == Category.SqlStateValues)
                                return ProcessCategoryExt.SqlStateValues;
                                if (this.category == Category.StateValue)
                                    return ProcessCategoryExt.StateValue;
            }
            return ProcessCategoryExt.None;

        }

        /// <summary>
        /// Strips every marker before adding the new one, so the comment never ends up with two.
        /// Example: comment "note &lt;PowerShell/&gt;" set to JavaScript becomes "note" after
        /// stripping and trimming, then "note&lt;JavaScript/&gt;".
        /// </summary>
        public void CategoryExtSet(ProcessCategoryExt catExt)
        {
            if (this.comment == null)
                this.comment = "";

            //First remove any existing cats from comments
            if (this.comment.Contains("<"))
            {
                this.comment = this.comment.Replace("<JavaScript/>", "").Replace("<PowerShell/>", "").Replace("<ProcessList/>", "").Trim();
            }

            // Marker kinds force category to None, because CategoryExtGet only reads markers when
            // category is None.
            if (catExt == ProcessCategoryExt.JavaScript)
            {
                this.category = Category.None;
                this.comment += "<JavaScript/>";
                return;
            }
            else
                if (catExt == ProcessCategoryExt.PowerShell)
                {
                    this.category = Category.None;
                    this.comment += "<PowerShell/>";
                    return;
                }
                else
                    if (catExt == ProcessCategoryExt.ProcessList)
                    {
                        this.category = Category.None;
                        this.comment += "<ProcessList/>";
                        return;
                    }
                    else
                        if (catExt == ProcessCategoryExt.None)
                        {
                            // Choosing None or a language kind appends no marker, so switching an
                            // item from JavaScript to CSharp also drops its old tag.
                            this.category = Category.None;
                            return;
                        }
                        else
                          if (catExt == ProcessCategoryExt.CSharp)
                          {
                              this.category = Category.CSharp;
                              return;
                          }
                          else
                              if  (catExt == ProcessCategoryExt.VBasic)
                              {
                                  this.category = Category.VBasic;
                                  return;
                              }
                              else
                                  if  (catExt == ProcessCategoryExt.SqlCommand)
                                  {
                                      this.category = Category.SqlCommand;
                                      return;
                                  }
                                  else
                                      if  (catExt == ProcessCategoryExt.SqlStateValues)
                                      {
                                          this.category = Category.SqlStateValues;
                                          return;
                                      }
                                      else
                                          if  (catExt == ProcessCategoryExt.StateValue)
                                          {
                                              this.category = Category.StateValue;
                                              return;
                                          }
            // Any extension value not matched above leaves the item as None with all markers
            // already removed.
            this.category = Category.None;

        }
        //Properties
        [System.Xml.Serialization.XmlIgnore]
        public Tier tier
        {
            // Reads the tier of the module's parent list directly; this throws while the item has
            // no parent module, or while that module has no parent, for example straight after
            // deserialization and before Module.Sync runs.
            get { return parent.parent.tier; }
        }
        
        //SERIALISATION
        void INxSerializable.Serialize(INxBinaryWriter w)
        {   
            // The parent is not written, and Deserialize reads these seven values back by
            // position, so adding or reordering a field here needs the same change there.
            w.WriteObject(ID);
            w.WriteObject(category);
            w.WriteObject(code);
            w.WriteObject(description);
            w.WriteObject(comment);
            w.WriteObject(script);
            w.WriteObject(enabled);
        }
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // Each cast assumes the reader returns the same runtime type that Serialize wrote at
            // that position.
            ID = (Guid)r.ReadObject();
            category = (Category)r.ReadObject();
            code = (string)r.ReadObject();
            description = (string)r.ReadObject();
            comment = (string)r.ReadObject();
            script = (string)r.ReadObject();
            enabled = (bool)r.ReadObject();
        }
        //FUNCTIONS
        //Get the ClassName for this method when it is instanced dynamically
        public string getClassName(string  moduleItemCode)
        {
            // Example: module code "Mod1" and item code " P0001 " give "Mod1_P0001" before
            // CodeGroomForInvalidChars runs; a null moduleItemCode throws.
            return galrarix.Library.Strings.CodeGroomForInvalidChars(moduleItemCode.Trim() + "_" + code.Trim());
        }
        public string getMethodName()
        {
            // Guid.ToString() gives the hyphenated 36-character form, so removing hyphens leaves
            // 32 hex digits and a name such as "M_" followed by them.
            return "M_" + ID.ToString().Replace("-","");
        }

        public string GetIconKey()
        {
            // Goes through CategoryExtGet so marker-based steps get their own icons; every key
            // returned below must exist in the tree view's image list.
            ProcessCategoryExt catExt = this.CategoryExtGet();


            if (catExt == ProcessCategoryExt.SqlCommand)
            {
                return "SQL";
            }
            else
            {
                if (catExt == ProcessCategoryExt.SqlStateValues)
                {
                    return "StateValueSQL";
                }
                else
                {
                    if (catExt == ProcessCategoryExt.StateValue)
                    {
                        return "StateValueBuffer";

                    }
                    else
                    {
                        if (catExt == ProcessCategoryExt.VBasic)
                        {
                            return "ScriptVBasic";

                        }
                        else
                        {
                            if (catExt == ProcessCategoryExt.CSharp)
                            {
                                return "ScriptCSharp";

                            }
                            else
                            {
                                if (catExt == ProcessCategoryExt.JavaScript)
                                {
                                    return "Script";

                                }
                                else
                                {
                                    if (catExt == ProcessCategoryExt.PowerShell)
                                    {
                                        return "VisualStudio";

                                    }
                                    else
                                    {
                                        
                                        if (catExt == ProcessCategoryExt.ProcessList)
                                        {
                                           return "Preferences";
                                        }
                                        else
                                        {
                                            
                                            if (catExt == ProcessCategoryExt.None)
                                            {
                                                return "Processes";
                                            }
                                            else
                                            {
                                                // Any ProcessCategoryExt value not handled above
                                                // shares the None icon.
                                                return "Processes";
                                            }

                                        }

                                    }

                                }

                            }
                        }
                    }
                }
            }
            
        }


        public void TreeNodeSet(TreeNode node)
        {
            try
            {   //Optimized the images to avoid look ups on == name.  Incase new cats are added
                // A null description or code throws here and is reported by the catch below,
                // leaving the node partly updated.
                if (this.description.Length == 0)
                    node.Text = this.code;
                else
                    node.Text = this.code + " / " + this.description;

                node.ImageKey = GetIconKey();

                // Later checks override earlier colours, so a blank code shows red even when the
                // item is disabled.
                if (this.enabled == true)
                    node.ForeColor = Color.Black;
                else
                    node.ForeColor = Color.Gray;

                // Code is required; the node shows red with a warning suffix instead of the caller
                // rejecting the item.
                if (this.code.Trim().Length == 0)
                {
                    node.ForeColor = Color.Red;
                    node.Text += " (The code can not be left blank)";
                }
                // The selected image matches the normal one so the icon does not change on
                // selection, and Tag lets tree handlers get back to this item.
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = "";
                node.Tag = this;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError((typeof(Item).FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name), e.Message);
            }
        }

        public string ToStringXML()
        {
            try
            {
                // On failure the exception message is returned in place of XML, so callers get a
                // string either way.
                return galrarix.Library.Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public override string ToString()
        {
            try
            {
                // Uses the extended category so marker-based steps get their own display names.
                ProcessCategoryExt catExt = this.CategoryExtGet();
                if (catExt == ProcessCategoryExt.SqlCommand)
                    return "SQL Command";
                if (catExt == ProcessCategoryExt.SqlStateValues)
                    return "State Value SQL Statement";
                if (catExt == ProcessCategoryExt.StateValue)
                    return "State Value";
                if (catExt == ProcessCategoryExt.VBasic)
                    return "VB.NET Script";
                if (catExt == ProcessCategoryExt.CSharp)
                    return "C# Script";
                if (catExt == ProcessCategoryExt.JavaScript)
                    return "JavaScript";
                if (catExt == ProcessCategoryExt.PowerShell)
                    return "PowerShell";
                if (catExt == ProcessCategoryExt.ProcessList)
                    return "Process List";
                
                // Reached for None and for any unhandled value, giving the enum member's name, for
                // example "None".
                return catExt.ToString();

            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        
    }

}
