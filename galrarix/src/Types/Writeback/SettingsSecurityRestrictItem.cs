/*
 * Describes the rights one user group has on a writeback table: update, insert and delete
 * switches, all true by default, plus a scheduler code list and mode text. The parameterless
 * constructor leaves ID as Guid.Empty, so an item created that way names no group until ID is
 * assigned.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    // Represents a security restriction rule that can be applied to users or user groups for specific tables in the write-back table , allowing insert and/or update via forms on
    // a per control basis, allowing administrator to restrict access down to a certain layer where for example writebacks can still be carried out via the scheduler.
    // This allows for more fine-grained control over user actions, enabling administrators to specify exactly what users are allowed to do with the data in the table based on their user group and potentially which scheduler they can run - this is the best representation of the scheduler being driven by
    // the groups on the right - its possible to have a tree of scheduler already driven by user but at this point we need to account for grouping
    [Serializable, XmlType("WritebackSettingsSecurityRestrictItem", Namespace = "Types.WriteBack")]
    public class SettingsSecurityRestrictItem
    {
        // User identity GUID,the unique identifier for the "user" or "user group" being configured
        public Guid ID;

        // indicates whether this item is a user group configuration
        [Serializable, XmlType("WritebackSettingsSecurityRestrictItemCategory", Namespace = "Types.WriteBack")]
        public enum Category { UserGroup }
        /// <summary>
        /// UserGroup is the only member, so every item carries it whichever constructor is used.
        /// </summary>
        public Category category = Category.UserGroup;

        // If true allows users in this group to update data in the table, if false no updates are allowed
        public bool allowUpdate = true;

        // Same concept as update but for insert - must be false or true.
        public bool allowInsert = true;

        // Same concept as update but for deletions - must be false or true.
        public bool allowDelete = true;
        
        // list of schedulers that the user is able to run in comma delimited format
        public string schedulerCodeList = "";

        // mode used for scheduler tasks for users (populated from the setting data model in the user group configuration)
        public string schedulerMode = "";

        // Default constructor for serialization purposes, required by the XML serializer.  The serializer automation needs a default constructor to instantiate the object when deserializing.
        public SettingsSecurityRestrictItem() { }

        /// <summary>
        /// Convenience constructor to create a new SettingsSecurityRestrictItem with a specified category and GUID. This allows for easier setup of restrict items when configuring writeback settings,
        /// allowing you to specify whether the restrict item is for a user group and provide the corresponding GUID for that group, in a single line of code.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="ID"></param>
        public SettingsSecurityRestrictItem(Category category,Guid ID)
        {
            // Only category and ID are set. The three permission flags stay true, so a new
            // restriction starts as full access and has to be narrowed afterwards by setting flags
            // to false.
            this.category = category;
            this.ID = ID;
        }
    }
}
