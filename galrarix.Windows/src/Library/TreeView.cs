/*
 * Static helpers for WinForms TreeView controls: they swap folder icons on expand and collapse,
 * list matching nodes in a separate find tree, and save and restore which nodes are expanded. The
 * find and expand-state helpers identify nodes by TreeNode.FullPath, so node text and the tree's
 * path separator decide what matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Library {
  /// <summary>
  /// Tree helpers shared by the windows: node icons, open/closed folders, find, and keeping the expanded nodes.
  /// </summary>
  public static class TreeView {
#region public rutines
    public static void NodeIconSet(TreeNode node, string iconKey) {
      // Both keys are set, so the icon does not change when the node is selected.
      node.ImageKey = iconKey;
      node.SelectedImageKey = iconKey;
    }

    public static void _AfterExpand(object sender, TreeViewEventArgs e) {
      // Only nodes showing FolderClosed are swapped; other icons are left alone.
      if (e.Node != null && e.Node.ImageKey == "FolderClosed") {
        NodeIconSet(e.Node, "FolderOpen");
      }
    }

    public static void _AfterCollapse(object sender, TreeViewEventArgs e) {
      if (e.Node != null && e.Node.ImageKey == "FolderOpen") {
        NodeIconSet(e.Node, "FolderClosed");
      }
    }

    /// <summary>
    /// Lists in findTree every node of tree whose text holds text; each found node keeps the source node as its Tag.
    /// </summary>
    public static void FindExecute(System.Windows.Forms.TreeView tree, System.Windows.Forms.TreeView findTree, string text, bool ignoreCase) {
      findTree.BeginUpdate();
      findTree.Nodes.Clear();
      // The find tree shares the source ImageList, so the copied image keys resolve.
      findTree.ImageList = tree.ImageList;
      StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
      _FindNodes(tree.Nodes, findTree, text, comparison);
      findTree.EndUpdate();
      // The find tree is shown above the source tree; hiding it is left to the caller.
      findTree.Visible = true;
      findTree.BringToFront();
    }

    /// <summary>
    /// The full paths of the expanded nodes, one a line.
    /// </summary>
    public static string ExpandStateGet(System.Windows.Forms.TreeView tree) {
      List<string> paths = new List<string>();
      _ExpandedPaths(tree.Nodes, paths);
      // Returns an empty string when no node is expanded.
      return string.Join("\n", paths);
    }

    public static void ExpandStateRestore(System.Windows.Forms.TreeView tree, string expandState) {
      if (string.IsNullOrEmpty(expandState)) return;
      // Paths that no longer exist in the tree match no node and are ignored.
      HashSet<string> paths = new HashSet<string>(expandState.Split('\n'));
      _ExpandPaths(tree.Nodes, paths);
    }
#endregion public rutines

#region private rutines
    static void _FindNodes(TreeNodeCollection nodes, System.Windows.Forms.TreeView findTree, string text, StringComparison comparison) {
      foreach (TreeNode node in nodes) {
        if (node.Text.IndexOf(text, comparison) >= 0) {
          // The found node is labelled with its full path, so nodes with the same text in
          // different branches stay distinct; the results form a flat list.
          TreeNode found = findTree.Nodes.Add(node.FullPath);
          found.ImageKey = node.ImageKey;
          found.SelectedImageKey = node.SelectedImageKey;
          found.Tag = node;
        }
        // Children are searched whether or not their parent matched, so the whole tree is covered.
        _FindNodes(node.Nodes, findTree, text, comparison);
      }
    }

    static void _ExpandedPaths(TreeNodeCollection nodes, List<string> paths) {
      foreach (TreeNode node in nodes) {
        // Only expanded nodes are descended into, so an expanded node under a collapsed parent is
        // not recorded.
        if (node.IsExpanded) {
          paths.Add(node.FullPath);
          _ExpandedPaths(node.Nodes, paths);
        }
      }
    }

    static void _ExpandPaths(TreeNodeCollection nodes, HashSet<string> paths) {
      foreach (TreeNode node in nodes) {
        // Parents are expanded before their children, and a renamed node no longer matches its
        // saved path.
        if (paths.Contains(node.FullPath)) {
          node.Expand();
          _ExpandPaths(node.Nodes, paths);
        }
      }
    }
#endregion private rutines
  }
}
