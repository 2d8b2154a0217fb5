/*
 * Defines the XML-serializable data for a lookup definition: general settings with an SQL
 * statement and a row list, pre- and post-process events, display columns and parameter codes.
 * Each type declares an XmlType in the Schema.Lookup namespace. Each list type maps its items to
 * repeated named elements, so the items sit directly under the list element with no extra wrapper.
 * The row, column and general types can fill a WinForms TreeNode and put themselves in its Tag, so
 * a tree view can hand the selected object back to the code that edits it.
 */
using galrarix.Debug;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace galrarix.Schema.Lookup
{
    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupRowItem")]
    public class RowItem
    {
        [XmlAttribute]
        public string code = "";

        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        public Description description = new Description();

        public string whereClause = "";

        public string condition = "";

        /// <summary>
        /// The default is a one-element array holding an empty string, not an empty array.
        /// </summary>
        public string[] rawValues = new string[] { "" };

        public RowItem() { }
        /// <summary>
        /// The description text goes into description.xntext, and the rawValues array reference is
        /// stored as given.
        /// </summary>
        public RowItem(string code, string description, string whereClause, string[] rawValues)
        {
            this.code = code;
            this.description.xntext = description;
            this.whereClause = whereClause;
            this.rawValues = rawValues;
        }

        public void TreeNodeSet(TreeNode node)
        {
            try
            {
                // A null node is ignored without logging.
                if (node == null) { return; }

                // For example, a code of "R1" whose description text is "Open" shows as "R1 /
                // Open".
                node.Text = this.code + " / " + this.description.getText();
                node.ImageKey = "Row";
                node.SelectedImageKey = "Row";
                node.StateImageKey = "Row";
                // The Tag points back to this row, so code handling a selected node can recover
                // the row object.
                node.Tag = this;
            }
            catch (Exception ex)
            {
                // Any exception is logged with the full type and method name and then swallowed,
                // so the caller never sees a failure.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupRowList")]
    public class RowList
    {
        [XmlElement("LookupRowItem")]
        public List<RowItem> items = new List<RowItem>();

        public RowList() { }

        public void Add(RowItem xitem)
        {
            this.items.Add(xitem);
        }

        public bool Remove(RowItem xitem)
        {
            // Returns false when the item is not in the list, and removes only the first match.
            return this.items.Remove(xitem);
        }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupTypeGeneral")]
    public class TypeGeneral
    {
        public void TreeNodeSet(TreeNode node)
        {
            try
            {
                if (node == null) { return; }

                // The label is fixed and does not reflect the SQL statement or the rows.
                node.Text = "Attributes";
                node.ImageKey = "Attribute";
                node.SelectedImageKey = "Attribute";
                node.StateImageKey = "Attribute";
                node.Tag = this;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        public string sqlStatement = "";

        public RowList rows = new RowList();

        public TypeGeneral() { }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupProcessEvents")]
    public class ProcessEvents
    {
        public Schema.Process.Event preProcess = new Schema.Process.Event();
        public Schema.Process.Event postProcess = new Schema.Process.Event();

        public ProcessEvents() { }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupColumnItem")]
    public class ColumnItem
    {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        public Description description = new Description();

        /// <summary>
        /// Stays Guid.Empty until assigned, because neither constructor sets it; sortOrder likewise
        /// keeps its enum default.
        /// </summary>
        public Guid fieldID;

        public ColumnSort sortOrder;

        public int width;

        public ColumnItem() { }
        public ColumnItem(string description, int width)
        {
            this.description.xntext = description;
            this.width = width;
        }

        public void TreeNodeSet(TreeNode node)
        {
            try
            {
                if (node == null) { return; }

                // Only the description text is shown, with no code prefix as rows have.
                node.Text = this.description.getText();
                node.ImageKey = "Column";
                node.SelectedImageKey = "Column";
                node.StateImageKey = "Column";
                node.Tag = this;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupColumnList")]
    public class ColumnList
    {
        /// <summary>
        /// Defaults to Guid.Empty until assigned.
        /// </summary>
        public Guid tableID;

        [XmlElement("LookupColumnItem")]
        public List<ColumnItem> items = new List<ColumnItem>();

        public ColumnList() { }

        public void Add(ColumnItem xitem)
        {
            this.items.Add(xitem);
        }

        public bool Remove(ColumnItem xitem)
        {
            return this.items.Remove(xitem);
        }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupParmItem")]
    public class ParmItem
    {
        public string code = "";
        public ParmItem() { }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupParmList")]
    public class ParmList
    {
        [XmlElement("LookupParmItem")]
        public List<ParmItem> items = new List<ParmItem>();

        public ParmList() { }

        public void Add(ParmItem xitem)
        {
            this.items.Add(xitem);
        }

        public bool Remove(ParmItem xitem)
        {
            return this.items.Remove(xitem);
        }
    }
}
