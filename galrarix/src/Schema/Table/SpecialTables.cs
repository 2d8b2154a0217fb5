/*
 * Defines the two built-in schema tables for users and user groups, serializes them, and builds
 * their default columns when they are missing. Serialize and Deserialize write and read the users
 * table first and the groups table second, so both must keep that order. CreateDefaultsIfRequired
 * handles each table on its own. A null or field-less table is rebuilt with its SQL name, a hidden
 * flag, its columns, one hierarchy node per column and a lookup on the first column. A table that
 * already has fields is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using System.Reflection;

using galrarix.Schema.Field;
using galrarix.Schema.Hierarchy;
using galrarix.Library;
using galrarix.Types;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;


namespace galrarix.Schema.Table
{
    [Serializable]
    [XmlType(Namespace = "Schema.Table", TypeName = "TableSpecial")]
    public class SpecialTables : INxSerializable
    {
        /// <summary>
        /// XML serialization skips this field and Serialize does not write it, so it is null after
        /// deserialization until it is set again. It is passed as the parent of newly built tables.
        /// </summary>
        [XmlIgnore]
        public List parent;
        public const short fixedID = 2579;
        public Item users = new Item();
        public Item userGroups = new Item();


        public SpecialTables() { }
        public SpecialTables(List parent) { this.parent = parent; }


        /// <summary>
        /// The write order here must match Deserialize: users first, then user groups.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(users);
            w.WriteObject(userGroups);
        }
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // The casts assume the stream holds two Item objects in the order Serialize wrote
            // them. Anything else throws, and this method does not catch it.
            users = (Item)r.ReadObject();
            userGroups = (Item)r.ReadObject();
        }


        /// <summary>
        /// Calling this again once defaults exist changes nothing, because both tables then have
        /// fields.
        /// </summary>
        public void CreateDefaultsIfRequired()
        {
            // Any exception is caught and logged with this class and method name, so the caller
            // never sees it and later steps in the method do not run.
            try
            {

                /*-------------------------------------------------------------*/
                // Users
                /*-------------------------------------------------------------*/
                if (users == null) { users = new Item("_users", "Users", (Category)101, parent); }
                // A table with no fields is replaced by a new object rather than filled in place,
                // so other settings on the old object are dropped.
                if (users.field.items.Count == 0)
                {
                    users = new Item("_users", "Users", (Category)101, parent);
                    users.sql.name = "[UserTable]";
                    users.visible = false;

                    // The code column is marked unique. The variable code is then reused for each
                    // later column that needs extra flags before it is added.
                    Field.Item code = new Field.Item(Field.Category.Field, "code", "User", "[UserCode]", Field.CalDataType.String, Field.SqlDataType.VarChar, 1, FilterRestrictions.None);
                    code.isUnique = true;
                    users.field.Add(code);
                    users.field.Add(new Field.Item(Field.Category.Field, "desc", "Description", "[UserDesc]", Field.CalDataType.String, Field.SqlDataType.VarChar, 2));
                    // The group column is nullable, so a user can be stored with no group.
                    code = new Field.Item(Field.Category.Field, "group", "Group", "[UserGroup]", Field.CalDataType.String, Field.SqlDataType.VarChar, 3);
                    code.sql.isNullable = true;
                    users.field.Add(code);
                    users.field.Add(new Field.Item(Field.Category.Field, "email", "email", "[UserEmail]", Field.CalDataType.String, Field.SqlDataType.VarChar, 4));
                    users.field.Add(new Field.Item(Field.Category.Field, "pwd", "Password", "[UserPass]", Field.CalDataType.String, Field.SqlDataType.VarChar, 5));
                    // Attributes and the two-factor key are both nullable and hidden.
                    code = new Field.Item(Field.Category.Field, "attr", "Attributes", "[UserAttr]", Field.CalDataType.String, Field.SqlDataType.VarChar, 6);
                    code.sql.isNullable = true;
                    code.visible = false;
                    users.field.Add(code);
                    code = new Field.Item(Field.Category.Field, "twoFactorAuthSecretKey", "2FA Secret Key", "[twoFactorAuthSecretKey]", Field.CalDataType.String, Field.SqlDataType.VarChar, 7);
                    code.sql.isNullable = true;
                    code.visible = false;
                    users.field.Add(code);

                    // Adds one hierarchy node per column, in the order the columns were added, so
                    // the hierarchy mirrors the seven fields.
                    for (int f = 0; f < users.field.items.Count; f++) {
                        users.field.hierarchy.Add(new Node(users.field.items[f], users.field.items[f].parent));
                    }

                    // Makes the first column a lookup whose link list holds the IDs of the code,
                    // description and group columns, in that order.
                    ItemLookup pLookup = users.field.items[0].lookup;
                    pLookup.category = ItemLookupCategory.Lookup;
                    pLookup.linkList = new ItemLookupLinkList();
                    pLookup.linkList.Add(new ItemLookupLinkItem(users.field.items[0].ID));
                    pLookup.linkList.Add(new ItemLookupLinkItem(users.field.items[1].ID));
                    pLookup.linkList.Add(new ItemLookupLinkItem(users.field.items[2].ID));
                }

                /*-------------------------------------------------------------*/
                // User Groups
                /*-------------------------------------------------------------*/
                if (userGroups == null) { userGroups = new Item("_userGroups", "User Groups", (Category)102, null); }
                // Uses the same rebuild rule as users: only a table with no fields is replaced.
                if (userGroups.field.items.Count == 0)
                {
                    userGroups = new Item("_userGroups", "User Groups", (Category)102, parent);
                    userGroups.sql.name = "[UserGroupsTable]";
                    userGroups.visible = false;

                    // Adds four columns with numbers 1 to 4. None of them is made unique, nullable
                    // or hidden here.
                    userGroups.field.Add(new Field.Item(Field.Category.Field, "code", "Group", "[GroupCode]", Field.CalDataType.String, Field.SqlDataType.VarChar, 1, FilterRestrictions.None));
                    userGroups.field.Add(new Field.Item(Field.Category.Field, "desc", "Description", "[GroupDesc]", Field.CalDataType.String, Field.SqlDataType.VarChar, 2));
                    userGroups.field.Add(new Field.Item(Field.Category.Field, "email", "email", "[GroupEmail]", Field.CalDataType.String, Field.SqlDataType.VarChar, 3));
                    userGroups.field.Add(new Field.Item(Field.Category.Field, "attr", "Attributes", "[GroupAttr]", Field.CalDataType.String, Field.SqlDataType.VarChar, 4));

                    for (int f = 0; f < userGroups.field.items.Count; f++) {
                        userGroups.field.hierarchy.Add(new Node(userGroups.field.items[f], userGroups.field.items[f].parent));
                    }

                    // The group code lookup links only the code and description columns.
                    ItemLookup pLookup = userGroups.field.items[0].lookup;
                    pLookup.category = ItemLookupCategory.Lookup;
                    pLookup.linkList = new ItemLookupLinkList();
                    pLookup.linkList.Add(new ItemLookupLinkItem(userGroups.field.items[0].ID));
                    pLookup.linkList.Add(new ItemLookupLinkItem(userGroups.field.items[1].ID));
                }
            }
            catch (Exception e) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message); }
        }

    }
}
