/*
 * A WinForms user control that shows a solution module's hierarchy as a tree and lets the user
 * reorganise and edit it. DisplayStart rebuilds the whole tree from _solutionModule.hierarchy
 * under one root node named "_display". DisplayNodes and DisplaySubNodes then walk the hierarchy
 * recursively, adding a tree node for each non-broken Folder or Solution entry and naming it with
 * the entry's ID. Right-click menus and drag and drop change the module or its hierarchy, then
 * call DisplayStart with an ID so that the affected entry is shown and selected again. Handler
 * exceptions are caught and reported through Log.ShowError, tagged with the type and method name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using galrarix.Debug;
using galrarix.Library;
using galrarix.Windows.Studio;
using galrarix.Connection;
using galrarix.Schema.Hierarchy;

using Menu = galrarix.Windows.Library.Menu;
using TreeView = System.Windows.Forms.TreeView;

namespace galrarix.Windows.UserControls
{
	public class EditSolutionModule : UserControl
	{
		/// <summary>
		/// Taken from the main window when the control is built; used for extension checks and for
		/// the unique code passed when a solution item is tested.
		/// </summary>
		private Schema.Product.Item _productItem;
		private  ItemDetails _connDetails;
		private Schema.Solution.Module _solutionModule;
		private StudioMain _mainWin;
		private System.ComponentModel.IContainer components;
		private SplitContainer splitContainer1;
		public TreeView tvDesignTree;
		/// <summary>
		/// The node picked up in tvDesignTree_ItemDrag; tvDesignTree_DragDrop reads the drag source
		/// from here rather than from the drag data.
		/// </summary>
		private TreeNode _dropNode;

		/// <summary>
		/// InitializeComponent must run first so that tvDesignTree exists; the main-window fields
		/// are plain reference assignments, so reassigning them on the main window later is not
		/// seen here.
		/// </summary>
		public EditSolutionModule(StudioMain mainWin, Schema.Solution.Module solutionModule)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_mainWin = mainWin;
			_productItem = _mainWin._productItem;
			_connDetails = _mainWin._connDetails;
			_solutionModule = solutionModule;
		}

		/// <summary>
		/// Expand and collapse bookkeeping is delegated to the shared tree helper; any failure is
		/// only reported, so the UI event never throws.
		/// </summary>
		private void tvDesignTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			try
			{
				Windows.Library.TreeView._AfterExpand(sender, e);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void tvDesignTree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			try
			{
				Windows.Library.TreeView._AfterCollapse(sender, e);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// An empty ID matches no entry, because DisplayNodes requires hID.Length &gt; 0, so the
		/// root-selection fallback in DisplayStart applies.
		/// </summary>
		public void DisplayStart()
		{
			DisplayStart("");
		}

		/// <summary>
		/// The Guid is converted with ToString() so it compares against node names, which are also
		/// built from ID.ToString().
		/// </summary>
		public void DisplayStart(Guid hID)
		{
			DisplayStart(hID.ToString());
		}

		public void DisplayStart(string hID)
		{
			try
			{
				// The expand state is captured before Clear discards every node, and restored only
				// after the tree has been rebuilt.
				string expandState = Windows.Library.TreeView.ExpandStateGet(tvDesignTree);

				tvDesignTree.Nodes.Clear();

				// The image list and drop permission are set on every rebuild, so they are in
				// place before the first display.
				tvDesignTree.ImageList = _mainWin.imageListMain;
				tvDesignTree.AllowDrop = true;

				// The root is keyed "_display"; the context menu and drag-and-drop handlers test
				// for this name to treat the root specially.
				TreeNode treeNode = tvDesignTree.Nodes.Add("");
				treeNode.Name = "_display";
				_solutionModule.TreeNodeSet(treeNode);

				DisplayNodes(hID, treeNode);

				treeNode.Expand();

				// Runs only when no node matched hID during the rebuild, so a requested entry
				// keeps its selection and the root is the fallback.
				if (tvDesignTree.SelectedNode == null)
				{
					tvDesignTree.SelectedNode = treeNode;
					treeNode.EnsureVisible();
				}

				Windows.Library.TreeView.ExpandStateRestore(tvDesignTree, expandState);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Clears the root's children and adds one node per top-level entry, recursing into entries
		/// that have children. Example: top-level entries [Folder A with 2 children, broken B,
		/// Solution C] give the root the children A (with its two sub-nodes) and C. B and all of
		/// its descendants are left out.
		/// </summary>
		public void DisplayNodes(string hID, TreeNode mainTableNode)
		{
			try
			{
				TreeNode node;
				Node hNode;

				mainTableNode.Nodes.Clear();

				node = null;

				for (int i = 0; i < _solutionModule.hierarchy.nodes.Count; i++)
				{
					hNode = _solutionModule.hierarchy.nodes[i];

					// Broken entries are skipped, and so is their whole subtree, because the
					// recursion below is never reached for them.
					if (hNode.isBroken == true)
					{
					}
					else
					{
						// Reset for each entry so that a category other than Folder or Solution
						// adds nothing and does not reuse the previous entry's node.
						node = null;
						switch (hNode.category)
						{
							case Category.Folder:
								{
									node = mainTableNode.Nodes.Add("");
									hNode.folder.TreeNodeSet(node);

									if (hNode.isExtension == true)
									{
										galrarix.Library.Misc.ExtensionNodeSet(node);
									}

									break;
								}
							case Category.Solution:
								{
									node = mainTableNode.Nodes.Add("");
									hNode.solution.item.TreeNodeSet(node);

									if (hNode.isExtension == true)
									{
										galrarix.Library.Misc.ExtensionNodeSet(node);
									}
									break;
								}
						}

						if (node != null)
						{
							// The ID string stored in Name is what FindID, MoveUp, MoveDown and
							// ObjectAdd later receive to find the entry again.
							node.Name = hNode.ID.ToString();

							if (hNode.nodes.Count > 0)
							{
								DisplaySubNodes(hID, node, hNode);
							}

							// If several entries matched, the last one visited would stay
							// selected, since each match overwrites SelectedNode.
							if (hNode.ID.ToString().Equals(hID) && hID.Length > 0)
							{
								node.EnsureVisible();
								tvDesignTree.SelectedNode = node;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Same per-entry rules as DisplayNodes, applied to one parent's children; recursion depth
		/// follows the hierarchy depth. The parent tree node is newly created, so unlike
		/// DisplayNodes there is nothing to clear first.
		/// </summary>
		public void DisplaySubNodes(string hID, TreeNode treeParentNode, Node parentNode)
		{
			try
			{
				TreeNode node;
				Node hNode;

				node = null;

				for (int i = 0; i < parentNode.nodes.Count; i++)
				{
					hNode = parentNode.nodes[i];

					if (hNode.isBroken == true)
					{
					}
					else
					{
						node = null;

						switch (hNode.category)
						{
							case Category.Folder:
								{
									node = treeParentNode.Nodes.Add("");
									hNode.folder.TreeNodeSet(node);

									if (hNode.isExtension == true)
									{
										galrarix.Library.Misc.ExtensionNodeSet(node);
									}

									break;
								}
							case Category.Solution:
								{
									node = treeParentNode.Nodes.Add("");
									hNode.solution.item.TreeNodeSet(node);

									if (hNode.isExtension == true)
									{
										galrarix.Library.Misc.ExtensionNodeSet(node);
									}
									break;
								}
						}

						if (node != null)
						{
							node.Name = hNode.ID.ToString();

							if (hNode.nodes.Count > 0)
							{
								DisplaySubNodes(hID, node, hNode);
							}

							if (hNode.ID.ToString().Equals(hID) && hID.Length > 0)
							{
								node.EnsureVisible();
								tvDesignTree.SelectedNode = node;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void tvDesignTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
		}

		/// <summary>
		/// A right click first makes the clicked node the selection, because the menu handlers read
		/// their target from tvDesignTree.SelectedNode; DoEvents lets that selection take effect
		/// before the menu opens.
		/// </summary>
		private void tvDesignTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			try
			{
				TreeNode node;

				if (e.Button == MouseButtons.Right)
				{
					node = e.Node;
					tvDesignTree.SelectedNode = node;

					Application.DoEvents();

					ContextMenuTreeNodeOpen(tvDesignTree, node);
				}
				else
				{
					((TreeView)sender).SelectedNode = e.Node;

					Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Moving the selection to the node under the cursor is what supplies the drop target,
		/// because tvDesignTree_DragDrop uses SelectedNode. Over empty space the last hovered node
		/// stays selected.
		/// </summary>
		private void tvDesignTree_DragOver(object sender, DragEventArgs e)
		{
			try
			{
				// Retrieve the client coordinates of the drop location.
				TreeView treeViewDri = (TreeView)sender;
				// The drag event reports screen coordinates, so they are converted to tree-client
				// coordinates before hit-testing.
				Point targetPoint = treeViewDri.PointToClient(new Point(e.X, e.Y));

				// Select the node at the mouse position.
				TreeNode targetNode = treeViewDri.GetNodeAt(targetPoint);
				TreeNode sourceNode = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
				if (targetNode != null)
				{
					treeViewDri.SelectedNode = targetNode;
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Resolves the dragged node and the target node to hierarchy entries, either from a Node
		/// tag or by looking up the node name with FindID, then moves the source under the target
		/// and redisplays it with the moved entry selected.
		/// </summary>
		private void tvDesignTree_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// Check that there is a TreeNode being dragged
				if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true) == false)
				{
					return;
				}

				// The target node should be selected from the DragOver event.
				TreeView treeViewDri = (TreeView)sender;
				TreeNode targetNode = treeViewDri.SelectedNode;
				Node hNodeSource = null;
				Node hNodeSourceParent = null;
				Node hNodeTarget = null;
				Node hNodeTargetParent = null;

				// populate source
				if (_dropNode.Tag is Schema.Solution.Item)
				{
					Schema.Solution.Item solutionItemSource = (Schema.Solution.Item)_dropNode.Tag;
					_solutionModule.hierarchy.FindID(_dropNode.Name, out hNodeSource, out hNodeSourceParent);
				}
				else if (_dropNode.Tag is Node)
				{
					hNodeSource = (Node)_dropNode.Tag;

					if (hNodeSource.category == Category.Solution)
					{
						Schema.Solution.Item solutionItemSource = hNodeSource.solution.item;
					}
				}
				else if (_dropNode.Name.Length > 0)
				{
					if (_solutionModule.hierarchy.FindID(_dropNode.Name, out hNodeSource, out hNodeSourceParent))
					{
						if (hNodeSource.category == Category.Solution)
						{
							Schema.Solution.Item solutionItemSource = hNodeSource.solution.item;
						}
					}
				}

				// populate target
				if (targetNode.Tag is Schema.Solution.Item)
				{
					Schema.Solution.Item solutionItemTarget = (Schema.Solution.Item)targetNode.Tag;
					_solutionModule.hierarchy.FindID(targetNode.Name, out hNodeTarget, out hNodeTargetParent);
				}
				else if (targetNode.Tag is Schema.Folder.Item)
				{
					_solutionModule.hierarchy.FindID(targetNode.Name, out hNodeTarget, out hNodeTargetParent);
				}
				else if (targetNode.Tag is Node)
				{
					hNodeTarget = (Node)targetNode.Tag;

					if (hNodeTarget.category == Category.Solution)
					{
						Schema.Solution.Item solutionItemTarget = hNodeTarget.solution.item;
					}
				}
				else if (targetNode.Name.Length > 0)
				{
					if (_solutionModule.hierarchy.FindID(targetNode.Name, out hNodeTarget, out hNodeTargetParent))
					{
						if (hNodeTarget.category == Category.Solution)
						{
							Schema.Solution.Item solutionItemTarget = hNodeTarget.solution.item;
						}
					}
				}

				// A source that cannot be resolved to a hierarchy entry ends the drop with no
				// change.
				if (hNodeSource == null)
				{
					return;
				}

				// The root "_display" is not a hierarchy entry and cannot be moved.
				if (_dropNode.Name.Equals("_display"))
				{
					return;
				}
				else
				{
					if (hNodeTarget == null)
					{
						// With no resolvable target, the source is moved under the first top-level
						// entry, using different flags from a normal drop.
						_solutionModule.hierarchy.Move(hNodeSource.ID, _solutionModule.hierarchy.nodes[0].ID, false, false);
						DisplayStart(hNodeSource.ID);
					}
					else
					{
						// Dropping a node onto itself does nothing.
						if (_dropNode.Name.Equals(hNodeTarget.ID.ToString()))
						{
							return;
						}
						else
						{
							_solutionModule.hierarchy.Move(hNodeSource.ID, hNodeTarget.ID, false, true);
							DisplayStart(hNodeSource.ID);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Only TreeNode payloads are accepted, with the Move effect that tvDesignTree_ItemDrag
		/// requests; anything else shows the no-drop cursor.
		/// </summary>
		private void tvDesignTree_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true) == true)
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// _dropNode is set before DoDragDrop because that call blocks until the drop ends, and
		/// tvDesignTree_DragDrop runs while it is still in progress.
		/// </summary>
		private void tvDesignTree_ItemDrag(object sender, ItemDragEventArgs e)
		{
			try
			{
				_dropNode = (TreeNode)e.Item;
				DoDragDrop(e.Item, DragDropEffects.Move);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// The root gets no move entries, since it has no position inside the hierarchy.
		/// </summary>
		private void ContextMenuTreeAddMoveUpDown(ref ContextMenuStrip mn, TreeNode currentNode)
		{
			if (currentNode.Name.Equals("_display"))
			{
				return;
			}
			else
			{
				Menu.ItemAdd(mn, "", "--");
				Menu.ItemAdd(mn, "NodeMoveUp", "Move &up");
				Menu.ItemAdd(mn, "NodeMoveDown", "Move &down");
			}
		}

		/// <summary>
		/// The menu strip is created and its click handler attached only once, on first use; after
		/// that its items are cleared and rebuilt on every open to suit the clicked node. It
		/// returns false for a null node, before any items are added. A Refresh item closes every
		/// menu that is built.
		/// </summary>
		public bool ContextMenuTreeNodeOpen(TreeView treeView, TreeNode currentNode)
		{
			try
			{
				ContextMenuStrip mn = treeView.ContextMenuStrip;

				if (mn == null)
				{
					mn = new ContextMenuStrip();
					mn.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuMainTree_ItemClicked);
					treeView.ContextMenuStrip = mn;
					mn.ImageList = _mainWin.imageListMain;
				}

				mn.Items.Clear();

				galrarix.Library.DpiScaling.ResizeMenu((Control)this, mn);

				if (currentNode == null)
				{
					return false;
				}
				else if (currentNode.Name.Equals("_display"))
				{
					Menu.ItemAdd(mn, "SolutionAdd", "&New Solution Item");
					Menu.ItemAdd(mn, "", "--");
					Menu.ItemAdd(mn, "FolderAdd", "New &Folder", "FolderClosed");
				}

				if (currentNode.Tag is Schema.Solution.Item)
				{
					Schema.Solution.Item solutionItem = (Schema.Solution.Item)currentNode.Tag;

					Menu.ItemAdd(mn, "SolutionAdd", "&New Solution Item");

					// Test is offered only when the item's execute event is active, because
					// testing launches that item.
					if (solutionItem.processEvents.onExecute.Active())
					{
						Menu.ItemAdd(mn, "SolutionItemTest", "&Test", "Debug");
					}

					Menu.ItemAdd(mn, "", "--");

					Menu.ItemAdd(mn, "SolutionDelete", "&Delete Solution Item", "Delete");

					Menu.ItemAdd(mn, "", "--");
					Menu.ItemAdd(mn, "FolderAdd", "New &Folder", "FolderClosed");

					ContextMenuTreeAddMoveUpDown(ref mn, currentNode);
				}

				if (currentNode.Tag is Schema.Folder.Item)
				{
					Menu.ItemAdd(mn, "SolutionAdd", "&New Solution Item");

					Menu.ItemAdd(mn, "", "--");

					Menu.ItemAdd(mn, "SolutionDelete", "&Delete Solution Item", "Delete");

					Menu.ItemAdd(mn, "", "--");
					Menu.ItemAdd(mn, "FolderAdd", "New &Folder", "FolderClosed");
					Menu.ItemAdd(mn, "FolderDelete", "Dele&te Folder", "Delete");

					ContextMenuTreeAddMoveUpDown(ref mn, currentNode);
				}

				Menu.ItemAdd(mn, "", "--");

				Menu.ItemAdd(mn, "Refresh", "Refresh", "Refresh");

				mn.Show();

				return true;
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// The selected node is the one that was right-clicked, so its Name becomes the hierarchy
		/// ID and its Tag picks which delete or test action applies; menu items are matched by the
		/// Name given in Menu.ItemAdd.
		/// </summary>
		private void ContextMenuMainTree_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				string menuItem = e.ClickedItem.Name;

				string hID = "";
				object currentTag = null;

				if (tvDesignTree.SelectedNode != null)
				{
					hID = tvDesignTree.SelectedNode.Name;

					if (currentTag == null)
					{
						currentTag = tvDesignTree.SelectedNode.Tag;
					}
				}

				switch (menuItem)
				{
					case "SolutionAdd":
						{
							SolutionItemAdd(hID);
							break;
						}

					case "SolutionDelete":
						{
							if (currentTag == null)
							{
								break;
							}
							else if (currentTag is Schema.Solution.Item)
							{
								SolutionItemDelete((Schema.Solution.Item)currentTag, hID);
							}           
						    break;
						}

					case "FolderAdd":
						{
							FolderAdd(hID);
							break;
						}

					case "FolderDelete":
						{
							if (currentTag == null)
							{
								break;
							}
							else if (currentTag is Schema.Folder.Item)
							{
								FolderDelete(hID);
							}
						}
						break;

					case "NodeMoveUp":
						{
							// Redisplaying with the same ID keeps the moved entry selected and
							// visible.
							_solutionModule.hierarchy.MoveUp(hID);
							DisplayStart(hID);
							break;
						}

					case "NodeMoveDown":
						{
							_solutionModule.hierarchy.MoveDown(hID);
							DisplayStart(hID);
							break;
						}

					case "SolutionItemTest":
						{
							if (currentTag == null)
							{
								break;
							}
							else if (currentTag is Schema.Solution.Item)
							{
								SolutionLaunchProcess((Schema.Solution.Item)currentTag);
							}
						}
						break;

					// Rebuilds from the hierarchy while keeping the current selection.
					case "Refresh":
						{
							DisplayStart(hID);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Adds a blank solution item under the selected entry (hID is empty when nothing is
		/// selected). A null result from ObjectAdd means nothing was added, so the tree is left as
		/// it is.
		/// </summary>
		private void SolutionItemAdd(string hID)
		{
			try
			{
			    Schema.Solution.Item solutionItem = _solutionModule.CreateBlankTemplate();

				Node hNode = _solutionModule.hierarchy.ObjectAdd(hID, Category.Solution, solutionItem);
				if (hNode == null)
				{
					return;
				}
				// The new entry is flagged as an extension whenever the product is an extension,
				// which later decides whether it may be deleted.
				hNode.isExtension = _productItem.IsExtension(); 

				DisplayStart(hNode.ID);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void SolutionItemDelete(Schema.Solution.Item solutionItem, string hID)
		{
			try
			{
				// Only Yes deletes; No and Cancel both leave the item in place.
				if ((MessageBox.Show("Delete Solution Item?", solutionItem.code, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) == System.Windows.Forms.DialogResult.Yes)
				{
					// get the hierarchy node
					Node node;
					Node parentNode;
					_solutionModule.hierarchy.FindID(hID, out node, out parentNode);

					// In an extension product, only entries flagged as extensions may be deleted.
					// If the ID is not found, this check is skipped and the removal still runs.
					if (node != null && _productItem.IsExtension() == true && node.isExtension == false)
					{
						MessageBox.Show("You can only delete Extensions", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}

					_solutionModule.Remove(solutionItem);

					// After removal the parent is reselected, or the root when the item was
					// top-level or not found.
					if (parentNode == null)
					{
						DisplayStart();
					}
					else
					{
						DisplayStart(parentNode.ID);
					}
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Confirms that the item still exists in the product's solution collection before
		/// launching, and reports the ID if it does not.
		/// </summary>
		public void SolutionLaunchProcess(Schema.Solution.Item solutionItem)
		{
			try
			{
                Schema.Solution.Item dTest;

				if (_productItem.solution.FindID(solutionItem.ID, out dTest) == false)
				{
					Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Can not find solution id " + solutionItem.ID.ToString());
					return;
				}

				// Example arguments: product code "P1" and item ID g produce "/Solution localhost
				// P1 g".
				galrarix.Library.Misc.ApplicationsLaunchWithArgs("/Solution localhost" + " " + _productItem.codeUnique + " " + solutionItem.ID.ToString(), false);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Works like SolutionItemAdd, but adds a folder titled "New Folder" under the selected
		/// entry.
		/// </summary>
		private void FolderAdd(string hID)
		{
			try
			{
				Schema.Folder.Item tableItem = new galrarix.Schema.Folder.Item(_productItem, "", "New Folder");

				Node hNode = _solutionModule.hierarchy.ObjectAdd(hID, Category.Folder, tableItem);
				if (hNode == null)
				{
					return;
				}
				hNode.isExtension = _productItem.IsExtension(); 

				DisplayStart(hNode.ID);
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void FolderDelete(string hID)
		{
			try
			{
				Node node;
				Node parentNode;
				// An ID that is not in the hierarchy ends the call quietly, so the root or a stale
				// node deletes nothing.
				if (_solutionModule.hierarchy.FindID(hID, out node, out parentNode) == false)
				{
					return;
				}

				// Same extension-only rule as SolutionItemDelete, checked here before any prompt.
				if (_productItem.IsExtension() == true && node.isExtension == false)
				{
					MessageBox.Show("You can only delete Extensions", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				// if folder has children - ask user what to do
				if (node.nodes.Count >= 1)
				{
					if ((MessageBox.Show("Delete Folder and all it's children?", "Delete Folder", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != System.Windows.Forms.DialogResult.Yes)
					{
						return;
					}
				}

				// Everything under the folder is removed together with the folder itself.
				_solutionModule.hierarchy.RemoveAllObjectsWith(node.ID);

				if (parentNode == null)
				{
					DisplayStart();
				}
				else
				{
					DisplayStart(parentNode.ID);
				}
			}
			catch (Exception ex)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Disposes the designer's components container, if one was created, before the base
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the second panel is collapsed so the tree fills the control, and every
		/// tree event handler above is attached here, so none of them run without this call.
		/// </summary>
		private void InitializeComponent()
		{
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tvDesignTree = new System.Windows.Forms.TreeView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tvDesignTree);
            // 
            // splitContainer1.Panel2Collapsed
            // 
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(540, 415);
            this.splitContainer1.SplitterDistance = 180;
            this.splitContainer1.TabIndex = 3;
            // 
            // tvDesignTree
            // 
            this.tvDesignTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvDesignTree.FullRowSelect = true;
            this.tvDesignTree.HideSelection = false;
            this.tvDesignTree.Location = new System.Drawing.Point(0, 0);
            this.tvDesignTree.Name = "tvDesignTree";
            this.tvDesignTree.Size = new System.Drawing.Size(538, 413);
            this.tvDesignTree.TabIndex = 3;
            this.tvDesignTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvDesignTree_AfterCollapse);
            this.tvDesignTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvDesignTree_AfterExpand);
            this.tvDesignTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvDesignTree_ItemDrag);
            this.tvDesignTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvDesignTree_AfterSelect);
            this.tvDesignTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvDesignTree_NodeMouseClick);
            this.tvDesignTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvDesignTree_DragDrop);
            this.tvDesignTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvDesignTree_DragEnter);
            this.tvDesignTree.DragOver += new System.Windows.Forms.DragEventHandler(this.tvDesignTree_DragOver);
            // 
            // EditSolutionModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Name = "EditSolutionModule";
            this.Size = new System.Drawing.Size(540, 415);
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

	}
}
