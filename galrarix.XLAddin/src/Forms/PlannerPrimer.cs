/*
 * Keeps planner templates as XML strings in the active workbook's storage and lists them in a
 * tree. On load, and after each new template, the tree is rebuilt from storage, with each node's
 * Tag holding a Planner read back from its XML. Selecting a node puts that Planner in the property
 * grid. The create button builds a default Planner under an unused name, shows it, writes its XML
 * to storage, then rebuilds the tree.
 */
using galrarix.Library;
using galrarix.XLAddin.Types;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Lists the planner templates stored in the active workbook and shows the selected one in the
    /// property grid.
    /// </summary>
    public class PlannerPrimer : Form
    {
        private IContainer components;

        private System.Windows.Forms.Button btnCreateTemplate;

        private PropertyGrid pgPlanner;

        private TreeView tvTemplates;

        /// <summary>
        /// InitializeComponent creates the controls and wires the handlers, so it must run before
        /// any of them fire.
        /// </summary>
        public PlannerPrimer() => InitializeComponent();

        private void btnCreateTemplate_Click(object sender, EventArgs e)
        {
            var range = new galrarix.XLAddin.Range(StaticCore.Excel.Selection);

            Planner planner = new Planner();
            // A fresh name keeps the new template from taking the storage key of an existing one.
            planner.Name = getNewName("Planner");

            pgPlanner.SelectedObject = planner;

            // The XML is taken now, so grid edits made later change only this object and are not
            // written back to storage by this form.
            string xmlString = Serialize.XmlStringWrite(planner);

            StaticCore.Excel.ActiveWorkbook.Storage.SetValue(planner.Name, xmlString, false, StorageType.Planner);
            // After the rebuild, the tree holds a freshly read copy of this template, not the
            // object shown in the grid.
            RefreshTemplates();
        }

        private string getNewName(string basename)
        {
            var existingnames = StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(StorageType.Planner);

            // Tries "Planner 0" to "Planner 999" and takes the first name not already stored.
            for (int i = 0; i < 1000; i++)
            {
                // With basename "Planner" and "Planner 0" and "Planner 1" stored, i reaches 2 and
                // "Planner 2" is returned.
                string newname = String.Format("{0} {1}", basename, i);
                if (existingnames.Contains(newname) == false) return newname;
            }

            // Once all thousand names are taken, this same fixed name comes back every time.
            return "arg";
        }

        private void PlannerPrimer_Load(object sender, EventArgs e)
        {
            RefreshTemplates();
        }

        private void RefreshTemplates()
        { 
            // The tree is rebuilt from storage, so every node holds a newly read Planner. A name
            // whose value cannot be read keeps a null Tag.
            tvTemplates.Nodes.Clear();

            var pTemplateNames = StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(StorageType.Planner);

            foreach(String pTemplateName in pTemplateNames)
            {
                TreeNode node = new TreeNode(pTemplateName);
                
                string value;

                if(StaticCore.Excel.ActiveWorkbook.Storage.TryGetValue(pTemplateName,StorageType.Planner,out value))
                {
                    // The result is typed as object, so AfterSelect checks that it is a Planner
                    // before showing it.
                    var planner = Serialize.XmlStringRead(value,typeof(Planner));
                    node.Tag = planner;

                }

                tvTemplates.Nodes.Add(node);
            }
        }

        private void tvTemplates_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        private void tvTemplates_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes without a Planner tag leave the grid showing its previous object.
            if(e.Node.Tag is Planner)
            {
                Planner planner = e.Node.Tag as Planner;
                pgPlanner.SelectedObject = planner;
            }
        }

        /// <summary>
        /// InitializeComponent never assigns components, so the null check keeps this step from
        /// running.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCreateTemplate = new System.Windows.Forms.Button();
            this.pgPlanner = new System.Windows.Forms.PropertyGrid();
            this.tvTemplates = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // btnCreateTemplate
            // 
            this.btnCreateTemplate.Location = new System.Drawing.Point(12, 12);
            this.btnCreateTemplate.Name = "btnCreateTemplate";
            this.btnCreateTemplate.Size = new System.Drawing.Size(193, 35);
            this.btnCreateTemplate.TabIndex = 0;
            this.btnCreateTemplate.Text = "Create Template from Selection";
            this.btnCreateTemplate.UseVisualStyleBackColor = true;
            this.btnCreateTemplate.Click += new System.EventHandler(this.btnCreateTemplate_Click);
            // 
            // pgPlanner
            // 
            this.pgPlanner.Location = new System.Drawing.Point(376, 53);
            this.pgPlanner.Name = "pgPlanner";
            this.pgPlanner.Size = new System.Drawing.Size(255, 194);
            this.pgPlanner.TabIndex = 3;
            // 
            // tvTemplates
            // 
            this.tvTemplates.Location = new System.Drawing.Point(12, 53);
            this.tvTemplates.Name = "tvTemplates";
            this.tvTemplates.Size = new System.Drawing.Size(358, 194);
            this.tvTemplates.TabIndex = 4;
            this.tvTemplates.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTemplates_AfterSelect);
            this.tvTemplates.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvTemplates_NodeMouseClick);
            // 
            // PlannerPrimer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(643, 301);
            this.Controls.Add(this.tvTemplates);
            this.Controls.Add(this.pgPlanner);
            this.Controls.Add(this.btnCreateTemplate);
            this.Name = "PlannerPrimer";
            this.Text = "Planner";
            this.Load += new System.EventHandler(this.PlannerPrimer_Load);
            this.ResumeLayout(false);
        }
    }
}
