/*
 * Lets the user pick a Windows account or group from a domain or the local machine, and exposes
 * the choice in domain\name form through the public _user field after an OK result. The Shown
 * handler loads the icons and fills the domain combo, adding the machine name if it is absent. If
 * a domain prefixes the current user, it selects that domain, which runs Display through
 * SelectedIndexChanged; otherwise it calls Display directly. Display rebuilds the tree for the
 * chosen mode from the combo text and selects the node matching the current domain and user. OK
 * and double-click both read the selected node's Tag.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    public partial class UserWindows : System.Windows.Forms.Form
    {
        /// <summary>
        /// Users and Groups give a flat list. UsersAndGroups nests both kinds under two localized
        /// header nodes.
        /// </summary>
        public enum Mode {Users , Groups , UsersAndGroups}

        /// <summary>
        /// The domain actually listed by the last Display call. It falls back to the machine name
        /// when the combo text is blank.
        /// </summary>
        public System.String _domain = "";
        /// <summary>
        /// Receives the confirmed node's Tag in domain\name form; it stays empty unless OK
        /// succeeds.
        /// </summary>
        public System.String _user = "";
        /// <summary>
        /// Together with _currentUser this names the node to preselect. _currentUser may be a bare
        /// name or already domain-qualified, and Display tests both forms.
        /// </summary>
        public System.String _currentDomain = "";
        public System.String _currentUser = "";
        public Mode _mode = Mode.UsersAndGroups;
        private Localization _localization;

        public UserWindows(Mode mode , System.String currentDomain, System.String currentUser , Localization localization)
        {
            InitializeComponent();
            _currentDomain = currentDomain;
            _currentUser = currentUser;
            _mode = mode;
            _localization = localization;

            try
            {
                // An icon failure is ignored and the form keeps its default icon.
                Icon = galrarix.Library.Icons.GetIcon("UserWindows");
            }
            catch { }

        }

        private System.String LanguageTextGet(System.String text)
        {
            // Without a Localization the key itself is shown, so the header reads "Users".
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        public void Display()
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                
                tvDetails.Nodes.Clear();

                tvDetails.ImageList = this.imageListMain;
                tvDetails.CheckBoxes = false;
                // Paired with EndUpdate in the finally block, so the tree is redrawn once even if
                // a list call throws.
                tvDetails.BeginUpdate();
                tvDetails.HideSelection = false;

                System.Windows.Forms.TreeNode  pNodeCurrent = null;

                // A blank combo on a machine named WS01 lists accounts for "WS01".
                _domain = cbDomains.Text.Trim();
                if (_domain.Length == 0) _domain = System.Environment.MachineName;
               
                System.Collections.ArrayList pList = null;
                System.Windows.Forms.TreeNode pNodeList;

                switch(_mode)
                {
                    case Mode.Users:
                        pList = galrarix.Library.Security.WindowsUserListGet(_domain);
                        for (int i=0; i< pList.Count; i++)
                        {
                            System.String pUserName = pList[i].ToString();
                            System.Windows.Forms.TreeNode pNode = tvDetails.Nodes.Add(_domain + "\\" + pUserName);

                             galrarix.Windows.Library.TreeView.NodeIconSet(pNode, "UserWindows");
                             pNode.Tag = _domain + "\\" + pUserName;
                            // Both tests ignore case. The first joins the current domain and user,
                            // so "CORP" and "ann" match "CORP\ann". The second accepts a current
                            // user that already contains the domain. The last matching node wins.
                            if ((_currentDomain + "\\" + _currentUser).ToLower().Equals(pNode.Tag.ToString().ToLower()))
                                pNodeCurrent = pNode;

                            if (_currentUser.ToLower().Equals(pNode.Tag.ToString().ToLower()))
                                pNodeCurrent = pNode;
                        }
                        break;

                    case Mode.Groups:
                        pList = galrarix.Library.Security.WindowsGroupListGet(_domain);
                        for (int i=0; i< pList.Count; i++)
                        {
                            System.String pUserName = pList[i].ToString();
                            System.Windows.Forms.TreeNode pNode = tvDetails.Nodes.Add(_domain + "\\" + pUserName);

                            galrarix.Windows.Library.TreeView.NodeIconSet(pNode, "UserGroup");
                            pNode.Tag = _domain + "\\" + pUserName;
                            if ((_currentDomain + "\\" + _currentUser).ToLower().Equals(pNode.Tag.ToString().ToLower()))
                            {
                                // ExpandAll has no effect in this flat list; EnsureVisible scrolls
                                // the match into view.
                                pNodeCurrent = pNode;
                                tvDetails.ExpandAll();
                                pNodeCurrent.EnsureVisible();
                            }

                            if (_currentUser.ToLower().Equals(pNode.Tag.ToString().ToLower()))
                            {
                                pNodeCurrent = pNode;
                                tvDetails.ExpandAll();
                                pNodeCurrent.EnsureVisible();
                            }

                        }
                        break;

                    // Users go under one header node and groups under a second one. Header nodes
                    // get no Tag, so they cannot be confirmed.
                    case Mode.UsersAndGroups:
                        pList = galrarix.Library.Security.WindowsUserListGet(_domain);
                        pNodeList = tvDetails.Nodes.Add(LanguageTextGet("Users"));
                        for (int i=0; i< pList.Count; i++)
                        {
                            System.String pUserName = pList[i].ToString();
                            System.Windows.Forms.TreeNode pNode = pNodeList.Nodes.Add(_domain + "\\" + pUserName);

                            galrarix.Windows.Library.TreeView.NodeIconSet(pNode, "UserWindows");
                             pNode.Tag = _domain + "\\" + pUserName;
                            // A match on domain plus user sets the node without expanding here.
                            // The selection at the end still brings the node into view, because
                            // EnsureVisible expands its parent.
                            if ((_currentDomain + "\\" + _currentUser).ToLower().Equals(pNode.Tag.ToString().ToLower()))
                                pNodeCurrent = pNode;

                            if (_currentUser.ToLower().Equals(pNode.Tag.ToString().ToLower()))
                            {
                                pNodeCurrent = pNode;
                                tvDetails.ExpandAll();
                                pNodeCurrent.EnsureVisible();
                            }
                        }

                        pList = galrarix.Library.Security.WindowsGroupListGet(_domain);
                        pNodeList = tvDetails.Nodes.Add(LanguageTextGet("UserGroups"));
                        for (int i=0; i< pList.Count; i++)
                        {
                            System.String pUserName = pList[i].ToString();
                            System.Windows.Forms.TreeNode pNode = pNodeList.Nodes.Add(_domain + "\\" + pUserName);
                            galrarix.Windows.Library.TreeView.NodeIconSet(pNode, "UserGroup");
                             pNode.Tag = _domain + "\\" + pUserName;
                            if ((_currentDomain + "\\" + _currentUser).ToLower().Equals(pNode.Tag.ToString().ToLower()))
                            {
                                pNodeCurrent = pNode;
                                tvDetails.ExpandAll();
                                pNodeCurrent.EnsureVisible();
                            }

                            if (_currentUser.ToLower().Equals(pNode.Tag.ToString().ToLower()))
                            {
                                pNodeCurrent = pNode;
                                tvDetails.ExpandAll();
                                pNodeCurrent.EnsureVisible();
                            }
                        }
                        break;

                }

                // Applied only after every node exists. If nothing matched, no node is selected,
                // and OK does nothing until the user picks one.
                if (pNodeCurrent != null)
                {
                    tvDetails.SelectedNode = pNodeCurrent;
                    pNodeCurrent.EnsureVisible();
                }

                

            }
            catch (Exception err)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
            finally
            {
                tvDetails.EndUpdate();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        private void cbDomains_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A blank combo is ignored. DoEvents processes pending window messages before the
                // tree is rebuilt.
                if (cbDomains.Text.Trim().Length == 0)
                    return;

                System.Windows.Forms.Application.DoEvents();
                    
                Display();
                           
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Unlike Display, a blank combo does nothing here instead of falling back to the
                // machine name.
                if (cbDomains.Text.Trim().Length == 0)
                    return;
                Display();
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void tvDetails_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // Selecting the clicked node first makes OK act on it. Double-clicking a header
                // node leaves the dialog open, because headers carry no Tag.
                tvDetails.SelectedNode = e.Node;    
                    
                System.Windows.Forms.Application.DoEvents();    
                
                btOK_Click(sender,e);
                    
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection, or with a Tag-less header node selected, the dialog stays
                // open.
                if (tvDetails.SelectedNode == null) return;
                if (tvDetails.SelectedNode.Tag == null) return;

                _user = tvDetails.SelectedNode.Tag.ToString();

                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();

            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void UserWindows_Shown(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                System.Windows.Forms.Application.DoEvents();

                galrarix.Library.DpiScaling.WindowsDPIScaleFix(this , btOK, tvDetails);

                // The image list is filled before any tree is built.
                galrarix.Windows.Library.ImageList.Load(this.imageListMain);

                // Names are compared ignoring case. The machine name is appended in upper case
                // only when no entry equals it.
                System.Collections.ArrayList pDomains = galrarix.Library.Security.WindowsDomainListGet();

                bool pHasMachineName = false;
                for(int i=0; i < pDomains.Count ; i++)
                {
                    if (pDomains[i].ToString().ToLower().Equals(System.Environment.MachineName.ToLower()))
                    {
                        pHasMachineName = true;
                    }
                }
                if (!pHasMachineName)
                {
                    pDomains.Add(System.Environment.MachineName.ToUpper()); 
                }
                
                // The last domain whose name plus a backslash starts the current user wins, so
                // "corp\ann" picks CORP.
                int pIndex = -1;

                for(int i=0; i < pDomains.Count ; i++)
                {
                    cbDomains.Items.Add(pDomains[i].ToString());
                    if (_currentUser.ToLower().StartsWith(pDomains[i].ToString().ToLower() + "\\"))
                        pIndex = i;
                }

                // Setting SelectedIndex fires cbDomains_SelectedIndexChanged, which calls Display.
                // Otherwise Display runs with blank combo text and lists the local machine, as it
                // does for a bare user such as "ann".
                if (pIndex != -1)
                {
                    cbDomains.SelectedIndex = pIndex;
                }
                else
                {
                    Display();
                }

            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void UserWindows_Load(object sender, EventArgs e)
        {
            try
            {
                // Translation runs in Load, before the form is shown. It is skipped when no
                // Localization was given, and any error is swallowed.
                if (_localization != null)
                    _localization.TranslateWinForm(this , null);
            }
            catch { }

        }



    }
}
