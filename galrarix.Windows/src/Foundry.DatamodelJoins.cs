using System;
using System.Windows.Forms;
using galrarix.Schema;
using galrarix.Debug;
using System.Collections.Generic;
using galrarix.Library;
using System.Management;
using Microsoft.VisualBasic;
using System.Drawing.Printing;
using System.Reflection;
using galrarix.Engine;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Data.SqlClient;
using System.ServiceProcess;
using System.Linq;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Renci.SshNet;
using System.Security.Policy;
using Microsoft.Identity.Client;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.InteropServices.ComTypes;

namespace galrarix.Windows
{
    public partial class Foundry : Form
    {


        /// <summary>
        /// create the join entries if a phantom lookupJoin used to be in the datamodel
        /// </summary>
        public bool ProductCreateDatamodelJoins(galrarix.Schema.Product.Item pi, galrarix.Schema.Foundry.Table fdti, galrarix.Schema.Table.Item ti, galrarix.Schema.Foundry.Field fdfi, galrarix.Schema.Field.Item fi)
        {
            try
            {
                
                //stop now if nothing to join to
                if (fdfi.join.TableID.Equals( Guid.Empty )) { fdfi.join.runtime = null; return true;  };
                // With no target field, only a field already flagged as a SQL join can continue,
                // because the other path needs a key field to match on.
                if (fdfi.join.FieldID.Equals(Guid.Empty) && !fdfi.sql.isJoin ) { fdfi.join.runtime = null; return true; };

                galrarix.Schema.Foundry.FieldJoin fdji = fdfi.join;
                galrarix.Schema.Field.Item fi_join = null;
                // A fresh runtime is built on every call, so earlier matching lists are discarded
                // and a second run does not add duplicate join pairs.
                fdji.runtime= new galrarix.Schema.Foundry.FieldJoinListRuntime();

                //get the table within the datamodel to pickup from
                galrarix.Schema.Table.Item productTableItem = null;
                foreach (galrarix.Schema.Table.Item ti2 in pi.table.items)
                {
                    if (ti2.ID.Equals(fdji.TableID)) { productTableItem = ti2; break; };

                }
                // Tables are processed in dependency order, so the lookup table must already be in
                // the product datamodel; a false return here means the caller ordered the tables
                // wrongly, not that the join is invalid.
                if (productTableItem == null ) { DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "Dependency order issue as Table not present at this point", "Error", fdfi); return false; };

                //get the actual foundry source table
                galrarix.Schema.Foundry.Table fdti2 = null;
                // The lookup table is found a second time among the foundry tables because its
                // category drives the misc-join decision below; a datamodel table with no foundry
                // counterpart stops the join rather than guessing a category.
                fdti2 = _foundryItem.TableFindId(productTableItem.ID);
                if (fdti2 == null) { DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "Dependency order issue as Table not present at this point", "Error", fdfi); return false; };

                // get the field and ID and work out if we have to use code
                galrarix.Schema.Field.Item productFieldItem = null;
                if (!fdji.FieldID.Equals (Guid.Empty))
                {
                    foreach (galrarix.Schema.Field.Item fdji2 in productTableItem.field.items)
                    {
                        if (fdji2.ID.Equals(fdji.FieldID)) { productFieldItem = fdji2; break; };

                    }
                    // A field ID that is set but no longer present in the lookup table is an
                    // error; an empty field ID is allowed and leaves productFieldItem null.
                    if (productFieldItem == null) { DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "Field not found!!", "Error", fdfi); return false; };
                }


                // decide if its a simple join on ID or a more complex thing.   If its a misc type of field we need to look at the code
                if (fdfi.sql.isJoin)
                {
                    // A field flagged as a SQL join always takes the misc path, and
                    // detectedMiscLogicOnMainField later drops the writeback ID field.
                    fdji.runtime.isMiscJoin = true;
                    fdji.runtime.detectedMiscLogicOnMainField = true;
                }
                else
                {
                    // Virtual source tables mark the join as misc but not as main-field logic, so
                    // the writeback ID field can still be built for them.
                    if (fdti.category == galrarix.Schema.Foundry.TableCategory.TableSql) { fdji.runtime.isMiscJoin = true; };
                    if (fdti.category == galrarix.Schema.Foundry.TableCategory.List)
                    {
                        if (fdti2.category == galrarix.Schema.Foundry.TableCategory.AuditTrail || fdti2.category == galrarix.Schema.Foundry.TableCategory.TableSql)
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        };
                    }
                    if (fdti.category == galrarix.Schema.Foundry.TableCategory.AuditTrail && fdti2.category == galrarix.Schema.Foundry.TableCategory.TableSql)
                    {
                        fdji.runtime.isMiscJoin = true;
                        fdji.runtime.detectedMiscLogicOnMainField = true;
                    }
                    // Any comparison other than equality cannot be expressed as a plain ID match,
                    // so the join falls back to matching on the real column names.
                    if (fdfi.join.compareOp != galrarix.Query.Command.FilterOperator.Equal)
                    {
                        fdji.runtime.isMiscJoin = true;
                        fdji.runtime.detectedMiscLogicOnMainField = true;
                    }
                    else
                    {
                        // When this field also appears as a later key (2 to 7) in its own join,
                        // the link is composite and cannot be reduced to a single _ID column.
                        if (fdfi.join.FromFieldID2.Equals(fdfi.ID))
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if (fdfi.join.FromFieldID3.Equals(fdfi.ID))
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if (fdfi.join.FromFieldID4.Equals(fdfi.ID))
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if (fdfi.join.FromFieldID5.Equals(fdfi.ID))
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if (fdfi.join.FromFieldID6.Equals(fdfi.ID))
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if (fdfi.join.FromFieldID7.Equals(fdfi.ID))
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if ( fdfi.join.TableID.Equals( fdti.ID)  && !fdfi.join.sqlConstraints )
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        }
                        else if ( fdti.IsVirtualTable() )
                        {
                            fdji.runtime.isMiscJoin = true;
                        }
                    };

                    // Misc joins match the real columns with the chosen operator; simple joins
                    // match this field's _ID column to the lookup's Row_ID with "=". For a field
                    // with SQL name Client, the simple pair is Client_ID = Row_ID.
                    fdji.runtime.targetTable = productTableItem;

                    // fields that will be join source and target to populate what needs to be defined in model
                    if (fdji.runtime.isMiscJoin) { fdji.runtime.fieldIds.Add(new galrarix.Schema.Foundry.FieldJoinMatching(fi, fi.sql.name, productFieldItem, productFieldItem.sql.name, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp))); }
                    else { fdji.runtime.fieldIds.Add(new galrarix.Schema.Foundry.FieldJoinMatching(fi, fi.sql.name + "_ID", productFieldItem, "Row_ID", "=")); }
                    // fieldCds always holds the code-column pair, whichever kind of join it is;
                    // the SQL join text built further down reads from this list.
                    fdji.runtime.fieldCds.Add(new galrarix.Schema.Foundry.FieldJoinMatching(fi, fi.sql.name, productFieldItem, productFieldItem.sql.name, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp)));

                    // This repeats the List-table check made earlier, using the same lookup table;
                    // its flags only add to what was already set.
                    galrarix.Schema.Foundry.Table fdjt = _foundryItem.TableFindId(productTableItem.ID);
                    if (fdjt != null && fdti.category == galrarix.Schema.Foundry.TableCategory.List)
                    {
                        if (fdjt.category == galrarix.Schema.Foundry.TableCategory.AuditTrail || fdjt.category == galrarix.Schema.Foundry.TableCategory.TableSql)
                        {
                            fdji.runtime.isMiscJoin = true;
                            fdji.runtime.detectedMiscLogicOnMainField = true;
                        };
                    }
                }

                // load the multiple fields
                ProductCreateDatamodelJoinFields(pi, 2, fdti, ti, productTableItem, fdfi, fdji, fdji.FromFieldID2, fdji.FieldID2, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp2));
                // Keys 2 to 7 are added in a fixed order so the joined ON clause keeps the same
                // order as the key slots.
                ProductCreateDatamodelJoinFields(pi, 3, fdti, ti, productTableItem, fdfi, fdji, fdji.FromFieldID3, fdji.FieldID3, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp3));
                ProductCreateDatamodelJoinFields(pi, 4, fdti, ti, productTableItem, fdfi, fdji, fdji.FromFieldID4, fdji.FieldID4, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp4));
                ProductCreateDatamodelJoinFields(pi, 5, fdti, ti, productTableItem, fdfi, fdji, fdji.FromFieldID5, fdji.FieldID5, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp5));
                ProductCreateDatamodelJoinFields(pi, 6, fdti, ti, productTableItem, fdfi, fdji, fdji.FromFieldID6, fdji.FieldID6, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp6));
                ProductCreateDatamodelJoinFields(pi, 7, fdti, ti, productTableItem, fdfi, fdji, fdji.FromFieldID7, fdji.FieldID7, fdfi.join.OperaterSymbolGet(fdfi.join.compareOp7));

                //sql groom all the names ready for sql
                foreach(galrarix.Schema.Foundry.FieldJoinMatching fdjm in fdji.runtime.fieldIds) {
                    fdjm.fromColumn = ProductCreateSQLGroom(fdjm.fromColumn);
                    fdjm.toColumn = ProductCreateSQLGroom(fdjm.toColumn);
                }
                foreach (galrarix.Schema.Foundry.FieldJoinMatching fdjm in fdji.runtime.fieldCds)
                {
                    fdjm.fromColumn = ProductCreateSQLGroom(fdjm.fromColumn);
                    fdjm.toColumn = ProductCreateSQLGroom(fdjm.toColumn);
                }

                // HURDLE 1
                // THe lookup ID field that is used as driver on screens to join between win10 and listed field and the buddy to share in the datamodel.
                galrarix.Schema.Field.Item fi_joinBuddy = new galrarix.Schema.Field.Item();
                // The buddy ID is derived from the driver field's ID, so rebuilding the same model
                // gives the same buddy.
                fi_joinBuddy.ID = ProductFieldIdBuddyJoin(fi.ID);
                fi_joinBuddy.category = galrarix.Schema.Field.Category.Field;
                fi_joinBuddy.description.xntext = "{_Join.Table.Description}";
                fi_joinBuddy.linkID = productTableItem.ID;
                fi_joinBuddy.sql.join = "";
                fi_joinBuddy.comment = "<[DriverField:" + fi.code + "]>";

                // HURDLE 2
                // lookup ID for modern tables / hurdle with buddy system is create the real physical ID field for writeback.
                if (_foundryItem.identityModel)
                {
                    fi_join = new galrarix.Schema.Field.Item();
                    fi_join.ID = ProductFieldIdBuddyId(fi.ID);
                    fi_join.code = fi.code + "_ID";
                    fi_join.description.xntext = fi.description.xntext + "##IF( {?Filter.Mode}<>\"Writeback\" ) ID##ENDIF";
                    fi_join.category = galrarix.Schema.Field.Category.Field;
                    fi_join.dataType = galrarix.Schema.Field.CalDataType.String;
                    fi_join.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                    fi_join.sql.orginal.dataType = "int";
                    fi_join.sql.orginal.ordinal = fi.sql.orginal.ordinal;
                    // The SQL name is groomed, then the original name has brackets and quotes
                    // stripped, so the original name holds the bare column name. For example,
                    // "[Client_ID]" becomes Client_ID.
                    fi_join.sql.name = ProductCreateSQLGroom(fi.sql.name + "_ID");
                    fi_join.sql.orginal.name = fi_join.sql.name.Replace("[", "").Replace("]", "").Replace("\"","");
                    fi_join.attributes.isUnique = fi.attributes.isUnique;
                    fi_join.visible = fi.visible;
                    fi_join.sql.isUnique = fi.sql.isUnique;
                    fi_join.sql.isNullable = fi.sql.isNullable;
                    // v8.3.35 this is a filter source and programmer modified in foundry.
                    fi_join.behaviour.filter.defaultValue1 = fi.behaviour.filter.defaultValue1;
                    fi_join.behaviour.filter.defaultValue2 = fi.behaviour.filter.defaultValue2;

                    // v8.3.30 simple default value support for $LookupVal replaced here
                    if ( fdfi.writeback.defaultValue.Trim().Length > 0)
                    {
                        if ( fdfi.writeback.defaultValue.Trim().Equals("!") ) {
                            if (!fi_join.behaviour.filter.defaultValue1.Contains("\"Writeback\"")) { fi_join.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}<>\"Writeback\")" + fi_join.behaviour.filter.defaultValue1 + "##ENDIF"; };
                        } else
                        {
                            // Any other default is used in Writeback mode and the old default is
                            // kept in the ELSE branch. An old value that is already exactly this
                            // wrapper is left as it is, so repeated builds do not nest it.
                            string nwdf = "##IF({?Filter.Mode}=\"Writeback\")" + fdfi.writeback.defaultValue;
                            string oldws = fi_join.behaviour.filter.defaultValue1;
                            if (oldws.Length > 0)
                            {
                                if (!oldws.Equals(nwdf + "##ENDIF"))
                                {
                                    fi_join.behaviour.filter.defaultValue1 = nwdf + "##ELSE" + oldws + "##ENDIF";
                                };
                            } else
                            {
                                fi_join.behaviour.filter.defaultValue1 = nwdf + "##ENDIF";
                            }
                        }
                    }


                    // v7.7.0 these proper pass fields through to the internal validations
                    fi_join.sql.isNullable = fi.sql.isNullable;
                    // The ID field is hidden outside writeback by default. The driver field's own
                    // condition is kept unless it is the mirror condition, which would hide the ID
                    // field in writeback as well.
                    fi_join.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
                    if ( fi.behaviour.suppressCondition.Length > 0 && !fi.behaviour.suppressCondition.Equals( "{?Filter.Mode}=\"Writeback\"" ))
                    {
                        fi_join.behaviour.suppressCondition = fi.behaviour.suppressCondition;
                    }

                    // The marker is removed before it is appended so that repeated builds leave
                    // only one copy.
                    if (fdfi.filter.isCascading) { fi_join.comment = fi_join.comment.Replace("<WritebackFilterDriver>", "")+"<WritebackFilterDriver>"; }
                    if (fdfi.filter.lookupCascadeSuppress) { fi_join.comment = fi_join.comment.Replace("<WritebackFilterDriver>", "") + "<FilterCascadeSuppress>"; fi.comment = fi.comment.Replace("<WritebackFilterDriver>", "") + "<FilterCascadeSuppress>"; }
                    fi_join.comment = fi_join.comment + "<[DriverField:" + fi.code + "]><WritebackUseThisDescription>";
                    // Markers are added before the driver's comment is appended, and the Contains
                    // checks after it stop duplicate markers coming from the driver's comment.
                    fi_join.comment += fi.comment;
                    if ( fdfi.filter.lookupWildCardSearch ) {
                        if ( !fi_join.comment.Contains("<LookupWildCard>") ) { fi_join.comment += "<LookupWildCard>"; }
                    } else { 
                        if ( productFieldItem != null ) {
                            if (productFieldItem.comment.Contains("<LookupWildCard>"))
                            {
                                if (!fi_join.comment.Contains("<LookupWildCard>")) { fi_join.comment += "<LookupWildCard>"; }
                            };
                        };
                    };

                    if ( fdfi.writeback.suppressTabFocus )
                    {
                        if ( !fi_join.comment.Contains("<WritebackTabIndex:-1/>") ) { fi_join.comment += "<WritebackTabIndex:-1/>"; }
                    } else { if ( fdfi.writeback.suppressTabFocusCondition.Trim().Length > 0 && !fi_join.comment.Contains("<WritebackTabIndex:-1/>") ) { fi_join.comment = fi_join.comment + "<WritebackTabIndex:" + fdfi.writeback.suppressTabFocusCondition.Trim()+"/>"; } };

                    fi_join.behaviour.allowWriteBack = true;
                    if (fi.behaviour.filter.validationMethod != galrarix.Schema.Field.FilterValidationMethod.Auto && fi.behaviour.filter.validationBuffer.Length > 0)
                    {
                        fi_join.behaviour.filter.validationMethod = fi.behaviour.filter.validationMethod;
                        fi_join.behaviour.filter.validationBuffer = fi.behaviour.filter.validationBuffer;
                    }
                    // A mandatory driver becomes mandatory in writeback only on the ID field, so
                    // report filters are not forced.
                    if (fi.behaviour.filter.mandatory == galrarix.Schema.Field.FilterMandatory.Always) { fi_join.behaviour.filter.mandatory = galrarix.Schema.Field.FilterMandatory.Writeback; };

                    // The lookup is copied before its category is changed so the driver field's
                    // lookup is left as it was.
                    fi_join.lookup = new galrarix.Schema.Field.ItemLookup(fi.lookup);
                    fi_join.lookup.category = galrarix.Schema.Field.ItemLookupCategory.Lookup;

                    fi_join.lookup.linkID = productTableItem.ID;
                    if (productFieldItem!= null ) { fi_join.lookup.link2ID = productFieldItem.ID; }


                    // handle a misc as only the _Join. This code is writeback - and YES... goes against the theory of only use your own alias.
                    if ( fdji.runtime.detectedMiscLogicOnMainField )
                    {
                        fi_join = null;
                        fi_joinBuddy.behaviour.allowWriteBack = false;
                    }
                    else
                    {
                        // if its a combo box ONLY use the copied field; and leave the underlying controller alone
                        // fields without a SQL connection hang the join off the buddy; so we CANT touch the main source unless its the phantom main one flagged earlier.
                        if (!fdfi.join.sqlConstraints && (fdfi.writeback.multiCheckbox || fdfi.writeback.multiCheckboxCode || fdfi.writeback.multiSelect))
                        {
                            fi_join = null;
                            fi_joinBuddy.behaviour.allowWriteBack = false;
                            // Setting isMiscJoin here, after the branch decision, changes how the
                            // datamodel update treats this field later on.
                            fdfi.join.runtime.isMiscJoin = true;           // needed for datamodel update - trips the code block that handles misc field updates above.
                            
                            // and doing this basically moves the join expression down to the key field into the static driver that simulates the SQL join.
                            fi.lookup = new galrarix.Schema.Field.ItemLookup(fi.lookup);
                            fi.lookup.category = galrarix.Schema.Field.ItemLookupCategory.Lookup;
                            fi.lookup.linkID = productTableItem.ID;
                            // productFieldItem is needed on these paths; a join that reached them
                            // without a field ID would fail here and be logged by the catch below.
                            fi.lookup.link2ID = productFieldItem.ID;
                        }
                        // field buddies for any kind of virtual tables should NOT be added and only join fields points to the main list.
                        else if (ti.IsVirtualTable())
                        {
                            fi_join = null;
                        } else
                        { 
                            // do the field inserts in the product datamodel tables Driver is the hidden @_ID field
                            ti.@field.Insert(fi.ID, fi_join, true);

                            // Primary from join is added to the main field driver which contains table buddy system
                            fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
                            fi.linkID = fi_joinBuddy.ID;
                            fi.behaviour.allowWriteBack = false;

                            fi.lookup = new galrarix.Schema.Field.ItemLookup(fi.lookup);
                            fi.lookup.category = galrarix.Schema.Field.ItemLookupCategory.Lookup;

                            fi.lookup.linkID = productTableItem.ID;
                            fi.lookup.link2ID = productFieldItem.ID;
                            // v7.7.0 Join can now transfer the look source row to the driver
                            if (fdfi.filter.lookupWildCardSearch)
                            {
                                if (!fi.comment.Contains("<LookupWildCard>")) { fi.comment += "<LookupWildCard>"; }
                            }
                            else
                            {
                                if (productFieldItem != null)
                                {
                                    if (productFieldItem.comment.Contains("<LookupWildCard>"))
                                    {
                                        if (!fi.comment.Contains("<LookupWildCard>")) { fi.comment += "<LookupWildCard>"; }
                                    };
                                };
                            };

                            if (fdfi.writeback.suppressTabFocus)
                            {
                                if (!fi.comment.Contains("<WritebackTabIndex:-1/>")) { fi.comment += "<WritebackTabIndex:-1/>"; }
                            } else { if (fdfi.writeback.suppressTabFocusCondition.Length > 0 && !fi.comment.Contains("<WritebackTabIndex:-1/>")) { fi.comment = fi.comment + "<WritebackTabIndex:" + fdfi.writeback.suppressTabFocusCondition + "/>"; }; };

                            // v8.0.0 support for MX4568 long-field added here.  * means its calculation
                            if (productFieldItem.sql.name.Contains(".Alias}") || productFieldItem.sql.name.Contains("(") || productFieldItem.sql.name.Contains("+") || productFieldItem.sql.name.Contains("*") ) {
                                if ( !productFieldItem.sql.name.Contains("{_Join")) {
                                    fi.sql.name = productFieldItem.sql.name.Replace("{_Table.Alias}","{_Join.Alias}");
                                } else
                                {
                                    fi.sql.name = productFieldItem.sql.name;
                                }
                            }
                            else 
                            {
                                fi.sql.name = "{_Join.Alias}." + productFieldItem.sql.name;
                            }


                            // This code will add in the first available display field in the origin table to give a true join and allow
                            // the native ONLY to work.
                            if ( fdfi.join.showDescription )
                            {
                                galrarix.Schema.Field.Item displayField = null;
                                bool DispStart = false;

                                // look for a display field after the current key - same as native
                                foreach (galrarix.Schema.Field.Item fi2 in productTableItem.field.items)
                                {

                                    if (fi2.ID == productFieldItem.ID)  { DispStart = true;  }
                                    else { 
                                        if (DispStart && fi2.category != galrarix.Schema.Field.Category.Field && fi2.visible && !fi2.sql.isIdentity && !fi2.sql.isUnique && fi2.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String && !fi2.sql.name.Contains("{_Join.Alias}") && fi2.sql.join.Trim().Length <= 0 ) { displayField = fi2; break;};    // dynamically created fields without sql information
                                    }
                                };

                                //  look for the best from top of the table from the alphabet
                                if ( displayField == null)
                                {
                                    foreach (galrarix.Schema.Field.Item fi2 in productTableItem.field.items)
                                    {
                                        if (fi2.category != galrarix.Schema.Field.Category.Field && fi2.visible && !fi2.sql.isIdentity && fi2.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String && !fi2.sql.name.Contains("{_Join.Alias}") && fi2.sql.join.Trim().Length <= 0 && fi2.ID != productFieldItem.ID) { displayField = fi2; break; };    // dynamically created fields without sql information
                                    }
                                }

                                if ( displayField != null)
                                {
                                    galrarix.Schema.Field.Item displayFieldItem = fi.Clone(false);
                                    // The ID is the driver ID with its first eight characters
                                    // replaced by a fixed prefix, so it stays stable for each
                                    // driver field across builds.
                                    displayFieldItem.ID = global::galrarix.Library.Data.ValGuid("ffeeffee" + global::galrarix.Library.Strings.MidZ(fi.ID.ToString(), 8, 100));
                                    displayFieldItem.code = fi.code +"_"+ displayField.code;
                                    displayFieldItem.behaviour.suppressCondition = "";
                                    displayFieldItem.lookup.link2ID = displayField.ID;                                      // improved on the native which was backwards
                                    displayFieldItem.comment = "<WritebackCalc><WritebackCalcColor:lightyellow/><FilterAllowBlank><WritebackReadOnly>";               // not strictly accurate but plugs in the blank field

                                    // just copy the bits that are display
                                    displayFieldItem.description = displayField.description;
                                    displayFieldItem.descriptionExt = displayField.descriptionExt;
                                    displayFieldItem.sql.length = displayField.sql.length;
                                    displayFieldItem.sql.dataType = displayField.sql.dataType;
                                    // The original SQL details object is shared with the source
                                    // field; the three assignments after it write back the same
                                    // values and so have no effect.
                                    displayFieldItem.sql.orginal = displayField.sql.orginal;
                                    // move the original Datatype so we don't have to recalculate; ready for sql check viewer
                                    displayFieldItem.sql.orginal.name = displayField.sql.orginal.name;
                                    displayFieldItem.sql.orginal.ordinal = displayField.sql.orginal.ordinal;
                                    displayFieldItem.sql.orginal.dataType = displayField.sql.orginal.dataType;
                                    // hand back the sort of hard-coded table reference to rewrite later
                                    displayFieldItem.sql.name = displayField.sql.name;

                                    // Names that already carry an alias are left alone; the table
                                    // alias is then swapped for the join alias so the column
                                    // resolves against the joined table.
                                    if (!displayFieldItem.sql.name.Contains(".Alias}")) displayFieldItem.sql.name = "{_Join.Alias}." + displayFieldItem.sql.name.Trim(); 

                                    displayFieldItem.sql.name = displayFieldItem.sql.name.Replace("{_Table.Alias}", "{_Join.Alias}");

                                    ti.@field.Insert(fi.ID, displayFieldItem, true);
                                }

                            }
                        }
                    }
                }
                else
                {
                    fi.lookup = new galrarix.Schema.Field.ItemLookup(fi.lookup);
                    fi.lookup.category = galrarix.Schema.Field.ItemLookupCategory.Lookup;

                    fi.lookup.linkID = productTableItem.ID;
                    if (productFieldItem == null)
                    {
                        if (fdji.runtime.isMiscJoin)
                        {
                            // A misc join without a main field falls back to key slot 2 as the
                            // lookup target; if that slot is empty, link2ID is left unchanged.
                            if (!fdji.FieldID2.Equals(Guid.Empty)) { fi.lookup.link2ID = fdji.FieldID2; };
                        } else
                        { 
                            DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "Field not found!!", "Error", fdfi); 
                            return false;
                        }
                    }
                    else
                    {
                        fi.lookup.link2ID = productFieldItem.ID;
                    }


                    // perform the join as usual for non-guid varchar links and complicated logics.
                    // long-field joining in the join table.
                    foreach (galrarix.Schema.Foundry.FieldJoinMatching fdjm in fdji.runtime.fieldCds)
                    {
                        // The key pairs are joined with AND in the order of fieldCds, then wrapped
                        // in a LEFT OUTER JOIN, so rows without a match are still kept.
                        if (fi_joinBuddy.sql.join.Length > 0) { fi_joinBuddy.sql.join += "AND "; };
                        fi_joinBuddy.sql.join += "{_Join.Alias}." + fdjm.toColumn + " " + fdjm.compOperator + " {_Table.Alias}." + fdjm.fromColumn + " ";
                    }
                    fi_joinBuddy.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON " + fi_joinBuddy.sql.join;


                    // if any misc join just suppress writeback as cannot cater for this 
                    if ( fdji.runtime.isMiscJoin ) { fi_joinBuddy.behaviour.allowWriteBack = false; };
                }


               
                // v7.9.0 new CODE fields (for multichecks) need to be populated to be slightly different from the mobile join
                int codeNo = 0;
                // fieldNo counts the stored foundry fields that join to the same table; codeNo
                // counts the system buddies already in the datamodel that point to it.
                int fieldNo = 0;
                string alreadyInPlay = "";
                foreach ( galrarix.Schema.Foundry.Field fdfi2 in fdti.fields)
                {
                    if (!fdfi2.isCalculated && fdfi2.join.TableID.Equals(fi_joinBuddy.linkID)) { fieldNo++; };
                }
                foreach (galrarix.Schema.Field.Item fi2 in ti.@field.items)
                {
                    if (fi2.category == galrarix.Schema.Field.Category.Field && fi2.linkID.Equals(fi_joinBuddy.linkID)) { alreadyInPlay += "[" + fi2.code + "]";  codeNo++; };
                }
                // A second buddy to the same table is named by its count, so two joins to one
                // table do not share a code.
                if (codeNo > 0) { fi_joinBuddy.code = codeNo.ToString(); };

                // when there is a code field, if we have multiple fields differentiate the buddy
                // and this is the new requirement to show multiple fields in join.
                if ( fieldNo > 1 && !alreadyInPlay.Contains("["+fi.code+"]"))
                {
                    fi_joinBuddy.code = fi.code;
                }

                // v8.9.6 support for join used to drive a {_Join.Table} for advanced links and unique sql conditions
                if (fdfi.sql.joinCustomSql.Trim().Length > 0 && fi_joinBuddy != null )
                {
                    fi_joinBuddy.sql.join = fdfi.sql.joinCustomSql;
                }

                // fix the error on building [{_Join.Alias}.FieldName] that builds when adding _ids in driver fields.
                if (fi_joinBuddy.sql.join.Contains("{_Join.Alias}.[{_Join.Alias}.")) fi_joinBuddy.sql.join = fi_joinBuddy.sql.join.Replace("{_Join.Alias}.[", "");
                if (fi_joinBuddy.sql.join.Contains("{_Table.Alias}.[{_Table.Alias}.")) fi_joinBuddy.sql.join = fi_joinBuddy.sql.join.Replace("{_Table.Alias}.[", "");

                // IMPORTANT - inbuilt data types do not get added in product as they are hard-coded.
                // v8.0.0 make sure outcome of simple join and complex join is known
                if (fdfi.sql.isJoin || ti.category == galrarix.Schema.Table.Category.View )
                {
                    fdfi.join.runtime = fdji.runtime;
                    fdfi.join.runtime.targetTable = productTableItem;
                    // Without the identity model, a placeholder "ON 1=1" join on the driver is
                    // replaced by the built join.
                    if ( !_foundryItem.identityModel && fi.sql.join.Contains("ON 1=1") && fi_joinBuddy.sql.join.Length > 0)
                    {
                        fi.sql.join = fi_joinBuddy.sql.join;
                    }
                    // v7.8.0 do not add any new field ids for the {_Join} logic as this runs off the normal hard-coded fields.
                } else { 
                    // The buddy goes after the ID field when there is one, otherwise after the
                    // driver field.
                    if ( fi_join != null) { ti.@field.Insert(fi_join.ID, fi_joinBuddy, true); } else { ti.@field.Insert(fi.ID, fi_joinBuddy,true); };
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is reported in both logs and returns false, but changes already made
                // to fi and ti are not undone.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                DisplayLogAdd("Join", fdti.code + "." + fdfi.code, "Runtime error" + ex.Message, "Error", fdfi);
                return false;
            }

        }

        /// <summary>
        /// be careful we use this for Perm_ table to get rid of the actual tables as we have no product primary key now -  721c
        /// its safeguarded with DO NOT use on application permissions and userdetails tables
        /// </summary>
        public void FoundryPermissionsTablesRemove()
        {
            // remove our table definitions where Perm_ and Permissions
            // v6.4.0 userdetails included in deletion
            for ( int r = _foundryItem.tables.Count-1;r >= 0; r--)
            {
                if ( _foundryItem.tables[r].code.StartsWith("Perm_"))
                {
                    // Only Perm_ tables that are permission, site setup, application or user
                    // detail tables are removed; other Perm_ tables stay.
                    if ( _foundryItem.tables[r].sqlTableName.EndsWith("_Permissions") || _foundryItem.tables[r].code.Equals("Perm_UserSiteSetup") || _foundryItem.tables[r].code.Equals("Perm_Application") || _foundryItem.tables[r].code.Equals("Perm_UserDetails") )
                    {
                        _foundryItem.tables.RemoveAt(r);
                    }
                }
            }
            // remove the actual valuelists as keeping them causes too many problems eg the tables are Guids of the source valuelist wont mathc the
            // combo was refactored.
            for(int v = _foundryItem.valueLists.items.Count - 1; v >= 0; v--)
            {
                // Every vlPermissions_ list is removed so it is rebuilt with new IDs, matching the
                // tables that were rebuilt.
                if ( _foundryItem.valueLists.items[v].code.StartsWith("vlPermissions_"))
                {
                    _foundryItem.valueLists.items.RemoveAt(v);
                }
            }
        }

        /// <summary>
        /// v6.4.0 Permission table with the pseudo-primary key Perm_Username and indexed
        /// this is used for application access only and not item based which is customized!!
        /// </summary>
        /// <returns></returns>
        public galrarix.Schema.Foundry.Table FoundryPermissionsTablesApplicationLevelAdd()
        {
            // make sure the table never exists before
            for (int t = _foundryItem.tables.Count - 1; t >= 0; t--)
            {
                // The call is idempotent: an existing table is returned unchanged and is not
                // refreshed.
                if (_foundryItem.tables[t].code.Equals("Perm_Application")) return _foundryItem.tables[t];
            }



            // defines the table fiels and any hardcoded dataITems
            galrarix.Schema.Foundry.Table fdti = new galrarix.Schema.Foundry.Table();
            fdti.code = "Perm_Application";
            fdti.category = galrarix.Schema.Foundry.TableCategory.Permissions;
            fdti.description = LanguageTextGet("SecurityPermissions") + " - " + LanguageTextGet("Application");
            fdti.queryItem = null;
            fdti.loadData = false;
            fdti.folderName = LanguageTextGet("SecurityPermissions");
            fdti.sqlTableName = "Permissions_Application";
            fdti.writeback = true;
            fdti.order = "011";

            // the UserName is built in the permission editor
            galrarix.Schema.Foundry.Field fdfi = new galrarix.Schema.Foundry.Field("Perm_UserName", "", LanguageTextGet("UserName"), galrarix.Schema.Field.CalDataType.String, 101, true, false);
            fdfi.sql.isNullable = false;
            fdfi.sql.isUnique = true;
            fdfi.filter.defaultValue1 = "<ALL>";
            fdfi.filter.isReportFilter = true;
            fdti.fields.Add(fdfi);
            // normally in an SQL Permissions_UserSiteSetup table
            galrarix.Schema.Foundry.Table fdtiUserSiteSetup = FoundryPermissionsTablesUserSiteSetupAdd();

            // - improved this table for the checklist
            // v6.4.0 username is the primary key and we will join to the permissions_UserDetails table
            // v7.7.2 Note: foundry cannot have equal char in sql join because we split the job up.
            galrarix.Schema.Foundry.Field fdfi_join = new galrarix.Schema.Foundry.Field("", "", "{_Join.Table.Description}", galrarix.Schema.Field.CalDataType.None, 0);
            fdfi_join.category = galrarix.Schema.Field.Category.Field.ToString();
            fdfi_join.sql.isJoin = true;
            fdfi_join.join.TableID = fdtiUserSiteSetup.ID;
            // The user name match ignores case and uses the database collation, so a collation
            // difference between tables does not break the join.
            fdfi_join.sql.joinCustomSql = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON upper( {_Join.Alias}.[UserName] ) COLLATE DATABASE_DEFAULT = upper( {_Table.Alias}.[Perm_UserName] ) COLLATE DATABASE_DEFAULT ";
            fdti.fields.Add(fdfi_join);



            // each of the fields that is needed beyond the product defaults eg size and islevelled etc
            galrarix.Schema.Foundry.Field adminRightsField = new galrarix.Schema.Foundry.Field("Perm_AdminRights", "", LanguageTextGet("AdminRights"), galrarix.Schema.Field.CalDataType.String, 1);
            adminRightsField.sql.isNullable = false;
            adminRightsField.sql.dataIsYesNo = true;
            adminRightsField.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )N##ELSE<ALL>##ENDIF";
            fdti.fields.Add(adminRightsField);

            // this is a 3 part list which is maintained in here to make sure it is shared
            Guid plid = FoundryPermissionsValueListAddGet();

            // example of writeback
            galrarix.Schema.Foundry.Field accessReadField = new galrarix.Schema.Foundry.Field("Perm_AccessRead", "", LanguageTextGet("ItemRead"), galrarix.Schema.Field.CalDataType.String, 1);
            accessReadField.comments = "<WritebackRadioList>";
            accessReadField.sql.isNullable = false;
            accessReadField.sql.sqlDataType = galrarix.Schema.Field.SqlDataType.Integer;
            accessReadField.filter.isDropdown = true;
            accessReadField.filter.isReportFilter = true;
            accessReadField.filter.isSingleValuesOnly = true;
            // New rows default to read Y; create, update and delete default to D.
            accessReadField.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )Y##ELSE<ALL>##ENDIF";
            accessReadField.filter.valueListID = plid;
            fdti.fields.Add(accessReadField);

            galrarix.Schema.Foundry.Field accessCreateField = new galrarix.Schema.Foundry.Field("Perm_AccessCreate", "", LanguageTextGet("ItemCreate"), galrarix.Schema.Field.CalDataType.String, 1);
            accessCreateField.comments = "<WritebackRadioList>";
            accessCreateField.sql.isNullable = false;
            accessCreateField.sql.sqlDataType = galrarix.Schema.Field.SqlDataType.Integer;
            accessCreateField.filter.isDropdown = true;
            accessCreateField.filter.isReportFilter = true;
            accessCreateField.filter.isSingleValuesOnly = true;
            accessCreateField.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )D##ELSE<ALL>##ENDIF";
            accessCreateField.filter.valueListID = plid;
            fdti.fields.Add(accessCreateField);

            galrarix.Schema.Foundry.Field accessUpdateField = new galrarix.Schema.Foundry.Field("Perm_AccessUpdate", "", LanguageTextGet("DataUpdate"), galrarix.Schema.Field.CalDataType.String, 1);
            accessUpdateField.comments = "<WritebackRadioList>";
            accessUpdateField.sql.isNullable = false;
            accessUpdateField.sql.sqlDataType = galrarix.Schema.Field.SqlDataType.Integer;
            accessUpdateField.filter.isDropdown = true;
            accessUpdateField.filter.isReportFilter = true;
            accessUpdateField.filter.isSingleValuesOnly = true;
            accessUpdateField.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )D##ELSE<ALL>##ENDIF";
            accessUpdateField.filter.valueListID = plid;
            fdti.fields.Add(accessUpdateField);

            galrarix.Schema.Foundry.Field accessDeleteField = new galrarix.Schema.Foundry.Field("Perm_AccessDelete", "", LanguageTextGet("Delete"), galrarix.Schema.Field.CalDataType.String, 1);
            accessDeleteField.comments = "<WritebackRadioList>";
            accessDeleteField.sql.isNullable = false;
            accessDeleteField.sql.sqlDataType = galrarix.Schema.Field.SqlDataType.Integer;
            accessDeleteField.filter.isDropdown = true;
            accessDeleteField.filter.isReportFilter = true;
            accessDeleteField.filter.isSingleValuesOnly = true;
            accessDeleteField.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )D##ELSE<ALL>##ENDIF";
            accessDeleteField.filter.valueListID = plid;
            fdti.fields.Add(accessDeleteField);

            galrarix.Schema.Foundry.Field activeField = new galrarix.Schema.Foundry.Field("Perm_Active", "", LanguageTextGet("Active"), galrarix.Schema.Field.CalDataType.String, 1);
            activeField.sql.isNullable = false;
            activeField.sql.dataIsYesNo = true; 
            activeField.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )Y##ELSE<ALL>##ENDIF";
            activeField.filter.isDropdown = true;
            activeField.filter.isReportFilter = true;
            activeField.filter.isSingleValuesOnly = true;
            fdti.fields.Add(activeField);
            
            _foundryItem.tables.Add(fdti);
            return fdti;
        }

        /// <summary>
        /// VERY IMPORTANT -ValueLists do not exist as sub-tables in the datamodel.  Therefore they are manually coded in and we just add neccesary hooks.
        /// this is a close approximation of the native permission setup.
        /// The value list defines the valuelists used and this same order needs to be respected in the domain tables too!!
        ///    20173 N/A/Y/I/V
        ///    Admin Rights/Read/Create/Update/Delete/Active
        /// numbering does NOT need to tie up to the actual rows !!, just the loop or the memory of them when used.
        /// </summary>
        /// <returns></returns>
        public Guid FoundryPermissionsValueListAddGet()
        {
            // check that its not ALREADY there and return
            foreach (galrarix.Schema.Foundry.ValueListItem fdvli in _foundryItem.valueLists.items)
            {
                // Lookup is by code, so repeated calls return the same ID and add no second list.
                if (fdvli.code.Equals("vlPermissions_Access")) return fdvli.ID;
            }

            // now add it
            galrarix.Schema.Foundry.ValueListItem valueListItem = new galrarix.Schema.Foundry.ValueListItem();
            valueListItem.code = "vlPermissions_Access";
            // The third value of each row is its numeric form (0, 1, 2), stored in the Int access
            // columns.
            valueListItem.items.Add(new galrarix.Schema.Foundry.ValueListRowItem("D", LanguageTextGet("Default"), "0"));
            valueListItem.items.Add(new galrarix.Schema.Foundry.ValueListRowItem("Y", LanguageTextGet("ConfirmYes"), "1"));
            valueListItem.items.Add(new galrarix.Schema.Foundry.ValueListRowItem("N", LanguageTextGet("ConfirmNO"), "2"));
            _foundryItem.valueLists.items.Add(valueListItem);
            return valueListItem.ID;
        }
    }
}
