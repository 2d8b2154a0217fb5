/*
 * Keeps an ordered tree of Node objects (folders, tables, fields, processes, include files and
 * solutions), with the top level in nodes and each node holding its own children, and offers
 * adding, removing, moving, searching, flattening and resyncing over that tree. Most public
 * methods take lockThis, and because C# lock is reentrant, methods such as Move, MoveUp and
 * ObjectAdd can call FindID, Insert, Add and Remove while already holding it. Position-changing
 * operations first call FindID to learn a node's parent, which is null for top-level nodes, and
 * then act either on this list or on that parent's children. Each recursive walk shares a depth
 * counter by ref, raising it on entry and restoring it in finally, and gives up past depth 50 with
 * a logged error. The instance can be written in the fast binary format through INxSerializable
 * and deep-copied through an XML round trip.
 */
#region using directives

using galrarix.Debug;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Folder;
using galrarix.Schema.IncludeFile;
using galrarix.Schema.Process;
using galrarix.Schema.Product;
using galrarix.Schema.Solution;
using galrarix.Schema.Table;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

#endregion

namespace galrarix.Schema.Hierarchy {
  /// <summary>
  /// XML serialization names the type HierarchyList in the Schema.Hierarchy namespace rather than
  /// using the class name List.
  /// </summary>
  [Serializable()]
  [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyList")]
  public class List : INxSerializable {
    /// <summary>
    /// Type ID under which SerializeFastRegister records List in the fast serializer; Node is
    /// registered with the literal that follows it.
    /// </summary>
    public const short fixedID = 3136;

    #region variables

    /// <summary>
    /// Monitor object behind every lock in this class; it guards the top-level nodes list and the
    /// child-list changes made through these methods. Deserialize replaces it so that an instance
    /// it reads always has its own lock object.
    /// </summary>
    private object lockThis = new object();

    /// <summary>
    /// A common name attribute.
    /// </summary>
    [XmlAttribute()]
    public string code = "";

    /// <summary>
    /// The unique ID of this hierarchy.
    /// </summary>
    [XmlAttribute()]
    public Guid ID = Guid.NewGuid();

    /// <summary>
    /// A list of objects in the hierarchy.
    /// </summary>
    public List<Node> nodes = new List<Node>();

    #endregion variables

    #region indexer

    /// <summary>
    /// An index into the hierarchy nodes.
    /// </summary>
    [XmlIgnore()]
    public Node this[int index] {
      // Indexes only the top-level list and takes no lock; an index outside 0..nodes.Count-1
      // throws ArgumentOutOfRangeException from List<T>.
      get => nodes[index];
      // Replaces the top-level entry in place, which detaches the old node and its subtree from
      // this hierarchy.
      set => nodes[index] = value;
    }
    #endregion indexer
    #region constructor
    /// <summary>
    /// The constructor.
    /// </summary>
    public List() {
    }

    /// <summary>
    /// The constructor.
    /// </summary>
    public List(string code) {
      // Only sets the label; ID still gets a fresh Guid and nodes an empty list from their field
      // initializers, which run before this body.
      this.code = code;
    }
    #endregion constructor
    #region SerializeFastRegister()
    /// <summary>
    /// Ties List to fixedID and Node to the number after it in the fast serializer's type registry,
    /// which Serialize and Deserialize below depend on when nodes are written and read as objects.
    /// </summary>
    public static void SerializeFastRegister() {
      Serialize.Register(typeof(List), fixedID);
      Serialize.Register(typeof(Node), (short)3137);
    }

    #endregion SerializeFastRegister()

    #region INxSerializable Members

    /// <summary>
    /// Writes the fields in a fixed order: ID, code, the node count, and then each top-level node
    /// as an object. Deserialize reads them back in that same order, so the two must change
    /// together. Children are not walked here; each Node goes through whatever serialization is
    /// registered for it.
    /// </summary>
    void INxSerializable.Serialize(INxBinaryWriter w) {
      w.WriteObject(ID);
      w.WriteObject(code);
      // The count comes before the nodes so the reader knows how many objects follow; it is
      // written as a boxed int, which matches the (int) cast on read.
      w.WriteObject(nodes.Count);
      for (int i = 0; i < nodes.Count; i++) {
        w.WriteObject(nodes[i]);
      }
    }

    /// <summary>
    /// Rebuilds the instance from the fields Serialize wrote, in the same order; each explicit cast
    /// throws InvalidCastException if the stream holds a different type at that position.
    /// </summary>
    void INxSerializable.Deserialize(INxBinaryReader r) {
      ID = (Guid)r.ReadObject();
      code = (string)r.ReadObject();
      int count = (int)r.ReadObject();
      // A fresh list replaces whatever nodes held, so reading into a used instance does not append
      // to the old nodes.
      nodes = new List<Node>();
      for (int i = 0; i < count; i++) {
        nodes.Add((Node)r.ReadObject());
      }
      // Recreated so that a read instance has its own lock object even if the reader built it
      // without running field initializers.
      lockThis = new object();
    }

    #endregion INxSerializable Members

    #region Add()
    /// <summary>
    /// Add a node to the hierarchy.
    /// </summary>
    /// <param name="xnode"></param>
    public void Add(Node xnode) {
      // Appends at the end of the top level only; nested placement goes through Insert, Move or
      // ObjectAdd. Nothing checks for duplicates, so the same node can be added twice.
      lock (lockThis) {
        nodes.Add(xnode);
      }
    }

    /// <summary>
    /// Add a table to the hierarchy.
    /// </summary>
    /// <param name="tableItem"></param>
    /// <returns></returns>
    public Node Add(galrarix.Schema.Table.Item tableItem) {
      // The node is built before the lock is taken, and it is returned so the caller can keep
      // working with it; the other Add overloads return nothing.
      Node result = new Node(tableItem);
      lock (lockThis) {
        nodes.Add(result);
      }
      return result;
    }

    /// <summary>
    /// Add a field to the hierarchy.
    /// </summary>
    /// <param name="fieldItem"></param>
    public void Add(galrarix.Schema.Field.Item fieldItem, galrarix.Schema.Table.Item tableItem) {
      lock (lockThis) {
        // Pairs the field with its owning table in one node. The sync methods later depend on this
        // pairing when they resolve field.item through table.item.
        galrarix.Schema.Hierarchy.Node fieldNode = new galrarix.Schema.Hierarchy.Node(fieldItem, tableItem);
        nodes.Add(fieldNode);
      }
    }

    /// <summary>
    /// Add a field to the hierarchy.
    /// </summary>
    /// <param name="fieldItem"></param>
    public void Add(galrarix.Schema.Field.Item fieldItem, galrarix.Schema.Table.Item tableItem, Guid AfterNodeID) {
      // Tries to place the new field node directly after the node with AfterNodeID, at whatever
      // depth that node sits. Insert returns false when the ID is not found, and the node is then
      // appended to the top level instead. Example: with top level [A, B] and AfterNodeID = A the
      // result is [A, X, B]; with an unknown ID it is [A, B, X].
      lock (lockThis) {
        galrarix.Schema.Hierarchy.Node fieldNode = new galrarix.Schema.Hierarchy.Node(fieldItem, tableItem);
        if (!Insert(AfterNodeID, fieldNode, true)) {
          nodes.Add(fieldNode);
        }
      }
    }

    /// <summary>
    /// Add a process to the hierarchy.
    /// </summary>
    /// <param name="processItem"></param>
    public void Add(galrarix.Schema.Process.Item processItem) {
      lock (lockThis) {
        galrarix.Schema.Hierarchy.Node processNode = new galrarix.Schema.Hierarchy.Node(processItem);
        nodes.Add(processNode);
      }
    }

    /// <summary>
    /// Add a folder to the hierarchy.
    /// </summary>
    /// <param name="folderItem"></param>
    public void Add(galrarix.Schema.Folder.Item folderItem) {
      lock (lockThis) {
        galrarix.Schema.Hierarchy.Node folderNode = new galrarix.Schema.Hierarchy.Node(folderItem);
        nodes.Add(folderNode);
      }
    }

    /// <summary>
    /// Add a process to the hierarchy.
    /// </summary>
    /// <param name="processItem"></param>
    public void Add(galrarix.Schema.Process.Item processItem, Guid AfterNodeID) {
      // Uses the same fallback as the field overload: the node goes after the anchor when it is
      // found, and otherwise to the end of the top level.
      lock (lockThis) {
        galrarix.Schema.Hierarchy.Node processNode = new galrarix.Schema.Hierarchy.Node(processItem);
        if (!Insert(AfterNodeID, processNode, true)) {
          nodes.Add(processNode);
        }
      }
    }

    /// <summary>
    /// Add a solution to the hierarchy.
    /// </summary>
    /// <param name="solutionItem"></param>
    public void Add(galrarix.Schema.Solution.Item solutionItem) {
      // Appends a node built from the solution item at the end of the top level.
      lock (lockThis) {
        galrarix.Schema.Hierarchy.Node processNode = new galrarix.Schema.Hierarchy.Node(solutionItem);
        nodes.Add(processNode);
      }
    }

    /// <summary>
    /// Add a solution to the hierarchy.
    /// </summary>
    /// <param name="solutionItem"></param>
    public void Add(galrarix.Schema.Solution.Item solutionItem, Guid AfterNodeID) {
      // Places the node after AfterNodeID when that ID is found, and otherwise at the end of the
      // top level.
      lock (lockThis) {
        galrarix.Schema.Hierarchy.Node processNode = new galrarix.Schema.Hierarchy.Node(solutionItem);
        if (!Insert(AfterNodeID, processNode, true)) {
          nodes.Add(processNode);
        }
      }
    }
    #endregion Add()

    #region Delete()

    /// <summary>
    /// Delete a node from the hierarchy.
    /// </summary>
    /// <param name="xnode"></param>
    /// <returns></returns>
    public bool Remove(Node xnode) {
      // Removes only from the top level through List<T>.Remove, which drops the first matching
      // entry and returns false when there is none. Nested nodes are not reached here;
      // RemoveAllObjectsWith reaches them.
      lock (lockThis) {
        return nodes.Remove(xnode);
      }
    }

    /// <summary>
    /// Remove all the objects with the specified ID.
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public bool RemoveAllObjectsWith(Guid ID) {
      // Removes every node at any depth whose own ID or GetObjectID value equals ID, together with
      // that node's subtree. It returns false as soon as a nested walk fails (depth limit or
      // exception), keeping any removals already made, and true otherwise.
      lock (lockThis) {
        bool needRestart = false;
        // The depth counter starts at 0 here rather than 1 as in the find methods, so top-level
        // children are handled at depth 1 and one more nesting level fits under the limit of 50.
        int recursiveLevel = 0;
        do {
          needRestart = false;
          // Walks the top-level nodes from the last index down. Once a match is removed the loop
          // breaks and the do-while restarts the scan from the new end. Example: in [A*, B, C*],
          // where * marks a match, C is removed and the scan restarts; B and its subtree are
          // checked, A is removed and the scan restarts; B is checked again, leaving [B].
          for (int i = nodes.Count - 1; (i >= 0) | needRestart; i--) {
            Node node = nodes[i];
            if (node.GetObjectID().Equals(ID) || node.ID.Equals(ID)) {
              // Calls this class's Remove, which re-enters the lock this thread already holds.
              Remove(node);
              needRestart = true;
              break;
            }
            // Descent happens only for nodes that did not match, since a matched node is dropped
            // along with its whole subtree.
            if (node.nodes.Count > 0 && !_RemoveAllObjectsWithRecursive(ID, ref node, ref recursiveLevel)) {
              return false;
            }
          }
        }
        while (needRestart);
        return true;
      }
    }

    /// <summary>
    /// Private recusion method.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="parentNode"></param>
    /// <returns></returns>
    private bool _RemoveAllObjectsWithRecursive(Guid ID, ref Node parentNode, ref int level) {
      // Runs the same restart scan over parentNode's children, removing matches through the parent
      // node's own Remove. The shared level is raised on entry and lowered in finally, so it
      // measures the current depth rather than the number of nodes visited. Past depth 50, or on
      // any exception, the method logs and returns false, which makes every caller up to
      // RemoveAllObjectsWith return false.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          return false;
        }
        bool needRestart = false;
        do {
          needRestart = false;
          for (int i = parentNode.nodes.Count - 1; (i >= 0) | needRestart; i--) {
            Node node = parentNode.nodes[i];
            if (node.GetObjectID().Equals(ID) || node.ID.Equals(ID)) {
              // Removal goes through the parent node's Remove, so the change is made in
              // parentNode's child list, not in the top level.
              parentNode.Remove(node);
              needRestart = true;
              break;
            }
            if (node.nodes.Count > 0 && !_RemoveAllObjectsWithRecursive(ID, ref node, ref level)) {
              return false;
            }
          }
        }
        while (needRestart);
        return true;
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
        return false;
      }
      finally {
        // Runs on every exit path, including the depth-limit return and the catch, so the counter
        // goes back to the caller's depth.
        level--;
      }
    }
    #endregion Delete()

    #region Insert()
    /// <summary>
    /// Insert a node into the hierarchy.
    /// </summary>
    /// <param name="atNodeID"></param>
    /// <param name="insertNode"></param>
    /// <param name="afterNode"></param>
    /// <returns></returns>
    public bool Insert(Guid atNodeID, Node insertNode, bool afterNode) {
      // Places insertNode beside the node whose ID is atNodeID, at that node's own depth: before
      // it when afterNode is false and after it when true. FindID supplies the parent, and the
      // anchor's index is then found by scanning that sibling list. Returns false and leaves the
      // tree unchanged when the ID is not found. Example: with siblings [A, B, C], inserting after
      // B gives [A, B, X, C], after C gives [A, B, C, X], and before A gives [X, A, B, C].
      lock (lockThis) {
        Node node = null;
        Node parentNode = null;
        if (!FindID(atNodeID, out node, out parentNode)) {
          return false;
        }
        // A null parent means the anchor is top-level. FindID also reports success with a null
        // parent when its nested walk hits the depth limit or throws; in that case the scan below
        // finds nothing and false is returned.
        if (parentNode == null) {
          for (int i = 0; i < nodes.Count; i++) {
            if (nodes[i].ID.Equals(atNodeID)) {
              if (!afterNode) {
                nodes.Insert(i, insertNode);
              }
              else if (i == nodes.Count - 1) {
                // Appending after the last top-level node goes through Add, which takes the same
                // reentrant lock.
                Add(insertNode);
              }
              else {
                nodes.Insert(i + 1, insertNode);
              }
              return true;
            }
          }
        }
        else {
          for (int i = 0; i < parentNode.nodes.Count; i++) {
            if (parentNode.nodes[i].ID.Equals(atNodeID)) {
              if (!afterNode) {
                parentNode.nodes.Insert(i, insertNode);
              }
              else if (i == parentNode.nodes.Count - 1) {
                // The after-last case inside a parent goes through the parent node's own Add.
                parentNode.Add(insertNode);
              }
              else {
                parentNode.nodes.Insert(i + 1, insertNode);
              }
              return true;
            }
          }
        }
        // Reached only when the anchor is not in the sibling list that was scanned.
        return false;
      }
    }
    #endregion Insert()

    #region Clone()
    /// <summary>
    /// Return a hierarchy of nodes.
    /// </summary>
    /// <returns></returns>
    public List Clone() {
      // Makes a deep copy by writing the hierarchy to an XML string and reading it back as a new
      // List. This runs without taking the lock.
      string xml = Serialize.XmlStringWrite(this);
      if (xml.Length == 0) {
        // The fallback gets a new ID and an empty code, so it does not carry over this instance's
        // identity.
        return new List();
      }
      return (List)Serialize.XmlStringRead(xml, typeof(List));
    }
    #endregion Clone()

    #region Move

    /// <summary>
    /// Move the ID to the top of the list.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveTop(string moveID) {
      // Returns false without searching when Data.IsGuid rejects the text.
      if (!Data.IsGuid(moveID)) {
        return false;
      }
      return MoveTop(new Guid(moveID));
    }

    /// <summary>
    /// Move the ID to the top of the list.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveTop(Guid moveID) {
      // Repeats MoveUp until it fails, at most 10001 times, so the node ends up first among its
      // own siblings without leaving its parent. Always returns true, including when the ID is
      // unknown or the node is already first. Each step runs FindID over the whole tree again, so
      // moving the n-th sibling to the top costs about n full searches.
      lock (lockThis) {
        for (int i = 0; i <= 10000; i++) {
          if (!MoveUp(moveID)) {
            break;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Move the ID to the bottom of the list.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveBottom(string moveID) {
      // Uses the same GUID check as the string overload of MoveTop.
      if (!Data.IsGuid(moveID)) {
        return false;
      }
      return MoveBottom(new Guid(moveID));
    }

    /// <summary>
    /// Move the ID to the bottom of the list.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveBottom(Guid moveID) {
      // Works the other way round from MoveTop: it repeats MoveDown until it fails, at most 10001
      // times, so the node ends up last among its siblings, and it always returns true.
      lock (lockThis) {
        for (int i = 0; i <= 10000; i++) {
          if (!MoveDown(moveID)) {
            break;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Move the ID up one space.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveUp(string moveID) {
      // Text that is not a GUID returns false before any search.
      if (!Data.IsGuid(moveID)) {
        return false;
      }
      return MoveUp(new Guid(moveID));
    }

    /// <summary>
    /// Move the ID up one space.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveUp(Guid moveID) {
      // Swaps the node with its previous sibling by moving it in front of that sibling, within the
      // same parent. Returns false when the ID is unknown or the node is already first. Example:
      // in [A, B, C], C's previous sibling is B; Move removes C to give [A, B] and then inserts it
      // before B for [A, C, B].
      lock (lockThis) {
        Node node = null, parentNode = null, prevNode = null;
        if (!FindID(moveID, out node, out parentNode)) {
          return false;
        }
        if (parentNode == null) {
          // Guards the first position, which also keeps i - 1 below from ever being -1.
          if (nodes[0].ID.Equals(moveID)) {
            return false;
          }
          for (int i = 0; i < nodes.Count; i++) {
            if (nodes[i].ID.Equals(moveID)) {
              prevNode = nodes[i - 1];
              break;
            }
          }
          if (prevNode == null) {
            return false;
          }
          // afterNode false puts the moved node in front of the previous sibling, and
          // moveIntoFolder false keeps it from dropping into that sibling when it is a folder.
          return Move(moveID, prevNode.ID, false, false);
        }
        else {
          // Takes the same steps within the parent's child list.
          if (parentNode.nodes[0].ID.Equals(moveID)) {
            return false;
          }
          for (int i = 0; i < parentNode.nodes.Count; i++) {
            if (parentNode.nodes[i].ID.Equals(moveID)) {
              prevNode = parentNode.nodes[i - 1];
              break;
            }
          }
          if (prevNode == null) {
            return false;
          }
          return Move(moveID, prevNode.ID, false, false);
        }
      }
    }

    /// <summary>
    /// Move the ID down one space.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveDown(string moveID) {
      if (!Data.IsGuid(moveID)) {
        return false;
      }
      return MoveDown(new Guid(moveID));
    }

    /// <summary>
    /// Move the ID down one space.
    /// </summary>
    /// <param name="moveID"></param>
    /// <returns></returns>
    public bool MoveDown(Guid moveID) {
      // Moves the node to just after its next sibling within the same parent. Returns false when
      // the ID is unknown or the node is already last. Example: in [A, B, C], A's next sibling is
      // B; Move removes A to give [B, C] and then inserts it after B for [B, A, C].
      lock (lockThis) {
        Node node = null, parentNode = null, nextNode = null;
        if (!FindID(moveID, out node, out parentNode)) {
          return false;
        }
        if (parentNode == null) {
          if (nodes[nodes.Count - 1].ID.Equals(moveID)) { //don't move if it's the last node
            return false;
          }
          // The bound of Count - 1 keeps i + 1 inside the list; the last index was already
          // excluded above.
          for (int i = 0; i < nodes.Count - 1; i++) {
            if (nodes[i].ID.Equals(moveID)) {
              nextNode = nodes[i + 1];
              break;
            }
          }
          if (nextNode == null) {
            return false;
          }
          // afterNode true, so the node lands just behind its former next sibling.
          return Move(moveID, nextNode.ID, true, false);
        }
        else {
          if (parentNode.nodes[parentNode.nodes.Count - 1].ID.Equals(moveID)) {
            return false;
          }
          for (int i = 0; i < parentNode.nodes.Count - 1; i++) {
            if (parentNode.nodes[i].ID.Equals(moveID)) {
              nextNode = parentNode.nodes[i + 1];
              break;
            }
          }
          if (nextNode == null) {
            return false;
          }
          return Move(moveID, nextNode.ID, true, false);
        }
      }
    }

    /// <summary>
    /// Move the object before or after the toID, or into it if it is a folder.
    /// </summary>
    /// <param name="moveID"></param>
    /// <param name="toID"></param>
    /// <param name="afterNode"></param>
    /// <param name="moveIntoFolder"></param>
    /// <returns></returns>
    public bool Move(Guid moveID, Guid toID, bool afterNode, bool moveIntoFolder) {
      // Detaches the node moveID and places it again relative to toID. It goes inside toID when
      // that node is a folder and moveIntoFolder is set, and otherwise before or after toID among
      // toID's siblings. Returns false when either ID is empty, the two are equal, either is not
      // found, or toID lies inside the subtree being moved; otherwise returns true.
      lock (lockThis) {
        if (moveID.Equals(Guid.Empty) || toID.Equals(Guid.Empty)) {
          return false;
        }
        if (moveID.Equals(toID)) {
          return false;
        }
        Node moveNode = null, moveParentNode = null;
        Node toNode = null, toParentNode = null;
        if (!FindID(moveID, out moveNode, out moveParentNode)) {
          return false;
        }
        if (!FindID(toID, out toNode, out toParentNode)) {
          return false;
        }
        // A node cannot be placed onto or beside one of its own descendants.
        if (moveNode != null && _ContainsID(moveNode, toID, 1)) {
          return false;
        }
        // The node is detached before the target is used, so it never appears twice and the
        // sibling indices Insert computes already reflect its removal. Example: moving A after C
        // in [A, B, C] removes A to give [B, C], and Insert then appends it for [B, C, A].
        if (moveParentNode == null) {
          Remove(moveNode);
        }
        else {
          moveParentNode.Remove(moveNode);
        }
        if (toParentNode == null) {
          // A folder target with moveIntoFolder set takes the node through the folder node's own
          // Add; any other target places the node beside it.
          if (toNode.category == Category.Folder && moveIntoFolder) {
            toNode.Add(moveNode);
          }
          else {
            // Targets inside the subtree being moved were ruled out above, so toID is still found
            // here.
            Insert(toID, moveNode, afterNode);
          }
        }
        else {
          // Makes the same choice for a target that has a parent; in the beside case the parent
          // node's Insert is used.
          if (toNode.category == Category.Folder && moveIntoFolder) {
            toNode.Add(moveNode);
          }
          else {
            toParentNode.Insert(toID, moveNode, afterNode);
          }
        }
        return true;
      }
    }
    #endregion Move

    /// <summary>
    /// Returns true when a node with the ID lies anywhere below parent.
    /// </summary>
    private static bool _ContainsID(Node parent, Guid id, int level) {
      // Searches depth-first below parent, stopping at depth 50 and treating that as not found; a
      // null child list also counts as not found. Move starts it at level 1 with the moving node,
      // so a true result means toID is a descendant of the node being moved.
      if (level > 50 || parent.nodes == null) {
        return false;
      }
      foreach (Node child in parent.nodes) {
        if (child.ID.Equals(id) || _ContainsID(child, id, level + 1)) {
          return true;
        }
      }
      return false;
    }

    #region Find...
    /// <summary>
    /// Find a node in this hierarchy.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    public bool FindID(string ID, out Node xnode, out Node xparentNode) {
      // Both outputs are set to null before the false return, because every path must assign out
      // parameters.
      if (!Data.IsGuid(ID)) {
        xnode = null;
        xparentNode = null;
        return false;
      }
      return FindID(new Guid(ID), out xnode, out xparentNode);
    }

    /// <summary>
    /// Find a node in this hierarchy.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    public bool FindID(Guid ID, out Node xnode, out Node xparentNode) {
      // Searches depth-first, in pre-order, for a node whose own ID matches, starting with the top
      // level. A top-level match returns with xparentNode null, and a nested match returns with
      // xparentNode set to its direct parent. The first match in that order wins, so duplicate IDs
      // resolve to the earliest one. If the nested walk hits the depth limit or throws, true comes
      // back with both outputs null, and callers such as ObjectAdd check for that.
      lock (lockThis) {
        // The top level is depth 1; the helper raises the counter to 2 for the children of
        // top-level nodes.
        int level = 1;
        xnode = null;
        xparentNode = null;
        for (int i = 0; i < nodes.Count; i++) {
          if (nodes[i].ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          // The helper assigns its outputs even when it finds nothing, so a failed branch leaves
          // both null before the next top-level node is tried.
          if (nodes[i].nodes.Count > 0 && _FindIdRecursive(ID, nodes[i], ref level, out xnode, out xparentNode)) {
            return true;
          }
        }
        xnode = null;
        return false;
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="parentNode"></param>
    /// <param name="level"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    private bool _FindIdRecursive(Guid ID, Node parentNode, ref int level, out Node xnode, out Node xparentNode) {
      // Searches parentNode's children, and each child's subtree, in order. Returning true with
      // null outputs at the depth limit or on an exception stops every enclosing search at once
      // instead of trying further siblings.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          xnode = null;
          xparentNode = null;
          return true;
        }
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          if (parentNode.nodes[i].ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          if (parentNode.nodes[i].nodes.Count > 0 && _FindIdRecursive(ID, parentNode.nodes[i], ref level, out xnode, out xparentNode)) {
            return true;
          }
        }
        xnode = null;
        xparentNode = null;
        return false;
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
        xnode = null;
        xparentNode = null;
        return true;
      }
      finally {
        level--;
      }
    }

    /// <summary>
    /// Find any object with the requested ID.
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public bool FindAnyObjectID(Guid ID) {
      // Reports only whether a match exists; the located node and parent are discarded.
      Node node, parentNode;
      return FindAnyObjectID(ID, out node, out parentNode);
    }

    /// <summary>
    /// Find a node in this hierarchy.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    public bool FindAnyObjectID(Guid ID, out Node xnode, out Node xparentNode) {
      // Works like FindID, but a node also matches when the ID belongs to the folder, table,
      // field, process, include-file or solution object it refers to; the node's own ID is tested
      // first. The node holding the match is returned, so callers get a Node even when the ID was
      // an item's. A nested walk that fails gives the same true result with null outputs.
      lock (lockThis) {
        int level = 1;
        xnode = null;
        xparentNode = null;
        for (int i = 0; i < nodes.Count; i++) {
          if (nodes[i].ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].folder != null && nodes[i].folder.ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].table != null && nodes[i].table.ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].field != null && nodes[i].field.ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].process != null && nodes[i].process.ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].includeFile != null && nodes[i].includeFile.ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].solution != null && nodes[i].solution.ID.Equals(ID)) {
            xnode = nodes[i];
            return true;
          }
          else if (nodes[i].nodes != null && nodes[i].nodes.Count > 0 && _FindAnyObjectIdRecursive(ID, nodes[i], ref level, out xnode, out xparentNode)) {
            return true;
          }
        }
        xnode = null;
        return false;
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="parentNode"></param>
    /// <param name="level"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    private bool _FindAnyObjectIdRecursive(Guid ID, Node parentNode, ref int level, out Node xnode, out Node xparentNode) {
      // Applies the same checks to each child of parentNode and sets xparentNode to parentNode on
      // a match. As in _FindIdRecursive, the depth limit and exceptions end the whole search with
      // true and null outputs.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          xnode = null;
          xparentNode = null;
          return true;
        }
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          if (parentNode.nodes[i].ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].folder != null && parentNode.nodes[i].folder.ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].table != null && parentNode.nodes[i].table.ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].field != null && parentNode.nodes[i].field.ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].process != null && parentNode.nodes[i].process.ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].includeFile != null && parentNode.nodes[i].includeFile.ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].solution != null && parentNode.nodes[i].solution.ID.Equals(ID)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          else if (parentNode.nodes[i].nodes != null && parentNode.nodes[i].nodes.Count > 0 && _FindAnyObjectIdRecursive(ID, parentNode.nodes[i], ref level, out xnode, out xparentNode)) {
            return true;
          }
        }
        xnode = null;
        xparentNode = null;
        return false;
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
        xnode = null;
        xparentNode = null;
        return true;
      }
      finally {
        level--;
      }
    }
    #endregion Find...
    #region GetFlatList()
    /// <summary>
    /// List this hierarchy in a flat list.
    /// </summary>
    /// <returns></returns>
    public List<Node> GetFlatList() {
      // Category.None works as no filter, so every node at every depth is returned.
      return GetFlatList(Category.None);
    }

    /// <summary>
    /// List this hierarchy in a flat list.
    /// </summary>
    /// <returns></returns>
    public List<Node> GetFlatList(Category category) {
      // Flattens the whole tree in pre-order into a new list, keeping nodes whose category
      // matches, or all nodes when the category is None. As a side effect, each visited node's
      // level is overwritten with its depth, starting at 1 for the top level. Example: A with
      // child B with child C gives [A, B, C] with levels 1, 2 and 3; filtering on B's category
      // alone gives [B], but all three levels are still set.
      List<Node> list = new List<Node>();
      lock (lockThis) {
        int level = 1;
        for (int i = 0; i < nodes.Count; i++) {
          nodes[i].level = level;
          if (category == Category.None || category == nodes[i].category) {
            list.Add(nodes[i]);
          }
          // The filter does not prune, so the children of a skipped node are still visited and can
          // be returned.
          if (nodes[i].nodes.Count > 0) {
            _GetFlatListRecursive(category, nodes[i], ref list, ref level);
          }
        }
        return list;
      }
    }

    /// <summary>
    /// List the parentNode & hierarchy in a flat list.
    /// </summary>
    /// <returns></returns>
    public List<Node> GetFlatList(Category category, Node parentNode) {
      // Flattens in the same way but starts from parentNode's children, so parentNode itself is
      // not included and its children get level 1. Only this instance's lock is taken, whichever
      // hierarchy parentNode belongs to.
      List<Node> list = new List<Node>();
      lock (lockThis) {
        int level = 1;
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          parentNode.nodes[i].level = level;
          if (category == Category.None || category == parentNode.nodes[i].category) {
            list.Add(parentNode.nodes[i]);
          }
          if (parentNode.nodes[i].nodes.Count > 0) {
            _GetFlatListRecursive(category, parentNode.nodes[i], ref list, ref level);
          }
        }
        return list;
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="list"></param>
    /// <param name="parentNode"></param>
    public bool _GetFlatListRecursive(Category category, Node parentNode, ref List<Node> list, ref int level) {
      // Assigns level to each child, adds the matches and recurses, sharing the depth counter with
      // its caller. At the depth limit it logs and returns true, so deeper nodes are left out
      // while their siblings are still visited. An exception returns false, which stops the
      // remaining siblings in each enclosing recursive call.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          return true;
        }
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          // Children take the counter value just raised on entry, which is one more than their
          // parent's.
          parentNode.nodes[i].level = level;
          if (category == Category.None || category == parentNode.nodes[i].category) {
            list.Add(parentNode.nodes[i]);
          }
          if (parentNode.nodes[i].nodes.Count > 0) {
            if (!_GetFlatListRecursive(category, parentNode.nodes[i], ref list, ref level)) {
              return false;
            }
          }
        }
        return true;
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
        return false;
      }
      finally {
        level--;
      }
    }
    #endregion GetFlatList()
    #region FindFirstNodeIDWith()

    /// <summary>
    /// Looks only at top-level nodes, not their children, and returns the ID of the first one whose
    /// field object has FieldID. A result of default(Guid), which is Guid.Empty, means nothing
    /// matched.
    /// </summary>
    public Guid FindFirstNodeIDWith(Guid FieldID) {
      lock (lockThis) {
        foreach (galrarix.Schema.Hierarchy.Node node in nodes) {
          if (node.field != null) {
            if (node.field.ID.Equals(FieldID)) {
              return node.ID;
            }
          }
        }
        return default(Guid);
      }
    }

    /// <summary>
    /// Applies the same top-level-only test as FindFirstNodeIDWith but answers with a bool.
    /// </summary>
    public bool FindFirstNodeIDWithExists(Guid FieldID) {
      lock (lockThis) {
        foreach (galrarix.Schema.Hierarchy.Node node in nodes) {
          if (node.field != null) {
            if (node.field.ID.Equals(FieldID)) {
              return true;
            }
          }
        }
        return false;
      }
    }

    #endregion FindFirstNodeIDWith()

    #region Find code
    /// <summary>
    /// Find a node with the code.
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public bool FindCode(string code) {
      // Reports only whether any node matches; the located node and parent are discarded.
      Node xnode, xparentNode;
      return FindCode(code, out xnode, out xparentNode);
    }

    /// <summary>
    /// Find a node with the code.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    public bool FindCode(string code, out Node xnode, out Node xparentNode) {
      // Searches in pre-order. A node matches when its own code equals the text or, depending on
      // its category, when the code of its folder, or of the table, field, process, include-file
      // or solution item it refers to, does. string.Equals is ordinal and case-sensitive, so
      // "Orders" does not match "orders". Top-level matches come back with xparentNode null and
      // nested ones with their parent; the depth limit and exceptions give true with null outputs.
      lock (lockThis) {
        int level = 1;
        xnode = null;
        xparentNode = null;
        for (int i = 0; i < nodes.Count; i++) {
          if (nodes[i].code.Equals(code)) {
            xnode = nodes[i];
            return true;
          }
          // Only the object belonging to the node's category is checked; categories not listed,
          // such as None, rely on the node's own code alone.
          switch (nodes[i].category) {
            case Category.Folder:
              // A folder's code is read directly from the folder object, while the other kinds
              // read it from their item, so a null item simply does not match.
              if (nodes[i].folder != null && nodes[i].folder.code.Equals(code)) {
                xnode = nodes[i];
                return true;
              }
              break;
            case Category.Table:
              if (nodes[i].table != null && nodes[i].table.item != null && nodes[i].table.item.code.Equals(code)) {
                xnode = nodes[i];
                return true;
              }
              break;
            case Category.Field:
              if (nodes[i].field != null && nodes[i].field.item != null && nodes[i].field.item.code.Equals(code)) {
                xnode = nodes[i];
                return true;
              }
              break;
            case Category.Process:
              if (nodes[i].process != null && nodes[i].process.item != null && nodes[i].process.item.code.Equals(code)) {
                xnode = nodes[i];
                return true;
              }
              break;
            case Category.IncludeFile:
              if (nodes[i].includeFile != null && nodes[i].includeFile.item != null && nodes[i].includeFile.item.code.Equals(code)) {
                xnode = nodes[i];
                return true;
              }
              break;
            case Category.Solution:
              if (nodes[i].solution != null && nodes[i].solution.item != null && nodes[i].solution.item.code.Equals(code)) {
                xnode = nodes[i];
                return true;
              }
              break;
          }
          // Descent happens only after the node's own checks fail, which keeps the search in
          // pre-order.
          if (nodes[i].nodes.Count > 0 && _FindCodeRecursive(code, nodes[i], ref level, out xnode, out xparentNode)) {
            return true;
          }
        }
        xnode = null;
        return false;
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="parentNode"></param>
    /// <param name="xnode"></param>
    /// <param name="xparentNode"></param>
    /// <returns></returns>
    private bool _FindCodeRecursive(string code, Node parentNode, ref int level, out Node xnode, out Node xparentNode) {
      // Applies the same code tests to each child of parentNode and searches each child's subtree
      // before moving on to the next sibling. The depth limit and exceptions end the whole search
      // with true and null outputs.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          xnode = null;
          xparentNode = null;
          return true;
        }
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          if (parentNode.nodes[i].code.Equals(code)) {
            xnode = parentNode.nodes[i];
            xparentNode = parentNode;
            return true;
          }
          switch (parentNode.nodes[i].category) {
            case Category.Folder:
              if (parentNode.nodes[i].folder != null && parentNode.nodes[i].folder.code.Equals(code)) {
                xnode = parentNode.nodes[i];
                xparentNode = parentNode;
                return true;
              }
              break;
            case Category.Table:
              if (parentNode.nodes[i].table != null && parentNode.nodes[i].table.item != null && parentNode.nodes[i].table.item.code.Equals(code)) {
                xnode = parentNode.nodes[i];
                xparentNode = parentNode;
                return true;
              }
              break;
            case Category.Field:
              if (parentNode.nodes[i].field != null && parentNode.nodes[i].field.item != null && parentNode.nodes[i].field.item.code.Equals(code)) {
                xnode = parentNode.nodes[i];
                xparentNode = parentNode;
                return true;
              }
              break;
            case Category.Process:
              if (parentNode.nodes[i].process != null && parentNode.nodes[i].process.item != null && parentNode.nodes[i].process.item.code.Equals(code)) {
                xnode = parentNode.nodes[i];
                xparentNode = parentNode;
                return true;
              }
              break;
            case Category.IncludeFile:
              if (parentNode.nodes[i].includeFile != null && parentNode.nodes[i].includeFile.item != null && parentNode.nodes[i].includeFile.item.code.Equals(code)) {
                xnode = parentNode.nodes[i];
                xparentNode = parentNode;
                return true;
              }
              break;
            case Category.Solution:
              if (parentNode.nodes[i].solution != null && parentNode.nodes[i].solution.item != null && parentNode.nodes[i].solution.item.code.Equals(code)) {
                xnode = parentNode.nodes[i];
                xparentNode = parentNode;
                return true;
              }
              break;
          }
          if (parentNode.nodes[i].nodes.Count > 0 && _FindCodeRecursive(code, parentNode.nodes[i], ref level, out xnode, out xparentNode)) {
            return true;
          }
        }
        xnode = null;
        xparentNode = null;
        return false;
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
        xnode = null;
        xparentNode = null;
        return true;
      }
      finally {
        level--;
      }
    }
    #endregion Find code
    #region Find description

    /// <summary>
    /// Find a node with the description.
    /// </summary>
    /// <param name="description"></param>
    /// <param name="xnode"></param>
    /// <returns></returns>
    public bool FindDescription(string description, out Node xnode) {
      // Searches only the top-level nodes, and only folder, table and field nodes among them,
      // comparing description.xntext exactly; nodes of any other category are skipped. For those
      // three categories the folder, or the table or field item, and its description are read
      // without null checks, so they must be present. xparentNode is not offered because every
      // match is top-level.
      lock (lockThis) {
        foreach (Node node in nodes) {
          switch (node.category) {
            case Category.Folder:
              if (node.folder.description.xntext.Equals(description)) {
                xnode = node;
                return true;
              }
              break;
            case Category.Table:
              if (node.table.item.description.xntext.Equals(description)) {
                xnode = node;
                return true;
              }
              break;
            case Category.Field:
              if (node.field.item.description.xntext.Equals(description)) {
                xnode = node;
                return true;
              }
              break;
            case Category.None:
              break;
          }
        }
        xnode = null;
        return false;
      }
    }
    #endregion Find description
    #region Sync()
    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="productItem"></param>
    /// <param name="level"></param>
    /// <param name="parentNode"></param>
    private void _SyncExtensionStudioMode(Product.Item productItem, ref int level, Node parentNode) {
      // For each child, clears isBroken, resolves a table reference through
      // productItem.table.FindID and a field reference through its table's item, and marks the
      // node broken when a lookup fails. Because of the else-if chain, children are visited only
      // when neither lookup failed, so nodes under a broken one keep their old isBroken value.
      // Each FindID writes the found item straight into table.item or field.item through its out
      // parameter.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in field hierarchy");
          return;
        }
        Node tempNode;
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          tempNode = parentNode.nodes[i];
          tempNode.isBroken = false;
          if (tempNode.table != null && !productItem.table.FindID(tempNode.table.ID, out tempNode.table.item)) {
            tempNode.isBroken = true;
          }
          else if (tempNode.field != null && !tempNode.table.item.field.FindID(tempNode.field.ID, out tempNode.field.item)) {
            tempNode.isBroken = true;
          }
          else if (!tempNode.isBroken && tempNode.nodes != null && tempNode.nodes.Count > 0) {
            _SyncExtensionStudioMode(productItem, ref level, tempNode);
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
      finally {
        level--;
      }
    }

    /// <summary>
    /// Synchronize the hierarchy.
    /// </summary>
    /// <param name="productItem"></param>
    public void SyncExtensionStudioMode(Product.Item productItem) {
      // Works on the hierarchy stored in productItem.table, not on this instance's nodes, and
      // takes no lock. Top-level nodes get the same clear-then-resolve steps as in the recursive
      // form. An exception is logged and ends the pass, leaving later nodes unresolved.
      try {
        Node tempNode;
        int level = 1;
        for (int i = 0; i < productItem.table.hierarchy.nodes.Count; i++) {
          tempNode = productItem.table.hierarchy.nodes[i];
          tempNode.isBroken = false;
          if (tempNode.table != null && !productItem.table.FindID(tempNode.table.ID, out tempNode.table.item)) {
            tempNode.isBroken = true;
          }
          else if (tempNode.field != null && !tempNode.table.item.field.FindID(tempNode.field.ID, out tempNode.field.item)) {
            tempNode.isBroken = true;
          }
          else if (!tempNode.isBroken && tempNode.nodes != null && tempNode.nodes.Count > 0) {
            _SyncExtensionStudioMode(productItem, ref level, tempNode);
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="tableItem"></param>
    /// <param name="level"></param>
    /// <param name="parentNode"></param>
    private void _SyncTableFields(Schema.Table.Item tableItem, ref int level, Node parentNode) {
      // Points each table reference at tableItem, resolves field references among that table's
      // fields, and gives folders tableItem.parent.parent as their parent before syncing their
      // description to it. isBroken is only set here, never cleared, so children are skipped under
      // any node already flagged, including nodes flagged by an earlier run.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in field hierarchy");
          return;
        }
        Node tempNode;
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          tempNode = parentNode.nodes[i];
          // Overwriting table.item with tableItem makes the field lookup on the next line search
          // tableItem's fields.
          if (tempNode.table != null) {
            tempNode.table.item = tableItem;
          }
          if (tempNode.field != null && !tempNode.table.item.field.FindID(tempNode.field.ID, out tempNode.field.item)) {
            tempNode.isBroken = true;
          }
          if (tempNode.folder != null) {
            // Folder nodes need tableItem.parent and its own parent to be set.
            tempNode.folder.parent = tableItem.parent.parent;
            tempNode.folder.description.Sync(tempNode.folder.parent);
          }
          if (!tempNode.isBroken && tempNode.nodes != null && tempNode.nodes.Count > 0) {
            _SyncTableFields(tableItem, ref level, tempNode);
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
      finally {
        level--;
      }
    }

    /// <summary>
    /// Synchronize the hierarchy.
    /// </summary>
    /// <param name="tableItem"></param>
    public void SyncTableFields(Schema.Table.Item tableItem) {
      // Walks the field hierarchy held by tableItem.field, not this instance's nodes, takes no
      // lock, and applies the recursive form's steps to the top level. Any exception is logged and
      // stops the pass.
      try {
        Node tempNode;
        int level = 1;
        for (int i = 0; i < tableItem.field.hierarchy.nodes.Count; i++) {
          tempNode = tableItem.field.hierarchy.nodes[i];
          if (tempNode.table != null) {
            tempNode.table.item = tableItem;
          }
          if (tempNode.field != null && !tempNode.table.item.field.FindID(tempNode.field.ID, out tempNode.field.item)) {
            tempNode.isBroken = true;
          }
          if (tempNode.folder != null) {
            tempNode.folder.parent = tableItem.parent.parent;
            tempNode.folder.description.Sync(tempNode.folder.parent);
          }
          if (!tempNode.isBroken && tempNode.nodes != null && tempNode.nodes.Count > 0) {
            _SyncTableFields(tableItem, ref level, tempNode);
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
    }

    /// <summary>
    /// Synchronize the hierarchy.
    /// </summary>
    /// <param name="productItem"></param>
    public void Sync(Product.Item productItem) {
      // Across the whole tree, makes productItem the parent of folders and include-file items, and
      // syncs the descriptions of folders, include-file items and solution items with it. Nothing
      // is marked broken here, and every node's children are visited. An exception is logged and
      // ends the pass for all remaining nodes, because the catch sits outside the loop.
      try {
        lock (lockThis) {
          Node node;
          int level = 1;
          for (int i = 0; i < nodes.Count; i++) {
            node = nodes[i];
            if (node.folder != null) {
              node.folder.parent = productItem;
              node.folder.description.Sync(productItem);
            }
            if (node.includeFile != null && node.includeFile.item != null) {
              node.includeFile.item.parent = productItem;
              node.includeFile.item.description.Sync(productItem);
            }
            if (node.solution != null && node.solution.item != null) {
              // Solution items only get their description synced; their parent is left unchanged.
              node.solution.item.description.Sync(productItem);
            }
            if (node.nodes != null && node.nodes.Count > 0) {
              _SyncRecursive(productItem, ref level, node);
            }
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="productItem"></param>
    /// <param name="level"></param>
    /// <param name="parentNode"></param>
    private void _SyncRecursive(Product.Item productItem, ref int level, Node parentNode) {
      // Applies the same parent and description updates to each child of parentNode. An exception
      // skips the remaining siblings at this level and logs the parent's category with the
      // message; the caller then carries on with its own next node.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          return;
        }
        Node temp;
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          temp = parentNode.nodes[i];
          if (temp.folder != null) {
            temp.folder.parent = productItem;
            temp.folder.description.Sync(productItem);
          }
          if (temp.includeFile != null && temp.includeFile.item != null) {
            temp.includeFile.item.parent = productItem;
            temp.includeFile.item.description.Sync(productItem);
          }
          if (temp.solution != null && temp.solution.item != null) {
            temp.solution.item.description.Sync(productItem);
          }
          if (temp.nodes != null && temp.nodes.Count > 0) {
            _SyncRecursive(productItem, ref level, temp);
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message + "\r\n" + parentNode.category);
      }
      finally {
        level--;
      }
    }

    /// <summary>
    /// Synchronize the hierarchy.
    /// </summary>
    /// <param name="tableList"></param>
    public void Sync(Schema.Table.List tableList) {
      // Resolves table and field references across the whole tree against tableList. Each node's
      // isBroken is cleared, its table item is looked up in tableList, and its field item is
      // looked up in that table's fields. Folders get tableList.parent as their parent. Children
      // of a broken node are not visited, so their flags keep earlier values.
      try {
        lock (lockThis) {
          Node node;
          int level = 1;
          for (int i = 0; i < nodes.Count; i++) {
            node = nodes[i];
            node.isBroken = false;
            if (node.table != null && !tableList.FindID(node.table.ID, out node.table.item)) {
              node.isBroken = true;
            }
            // Testing isBroken first skips the field lookup when the table lookup just failed.
            if (node.field != null && !node.isBroken && !node.table.item.field.FindID(node.field.ID, out node.field.item)) {
              node.isBroken = true;
            }
            if (node.folder != null) {
              node.folder.parent = tableList.parent;
              node.folder.description.Sync(tableList.parent);
            }
            if (!node.isBroken && node.nodes != null && node.nodes.Count > 0) {
              _SyncRecursive(tableList, ref level, node);
            }
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
    }

    /// <summary>
    /// Private recursive method.
    /// </summary>
    /// <param name="tableList"></param>
    /// <param name="level"></param>
    /// <param name="parentNode"></param>
    private void _SyncRecursive(Schema.Table.List tableList, ref int level, Node parentNode) {
      // Applies the same steps to each child of parentNode, sharing the depth counter. This
      // overload differs from the product walk only by its parameter type.
      try {
        level++;
        if (level > 50) {
          Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name,
                        "Recursive loop found in hierarchy");
          return;
        }
        Node temp;
        for (int i = 0; i < parentNode.nodes.Count; i++) {
          temp = parentNode.nodes[i];
          temp.isBroken = false;
          if (temp.table != null && !tableList.FindID(temp.table.ID, out temp.table.item)) {
            temp.isBroken = true;
          }
          if (temp.field != null && !temp.isBroken && !temp.table.item.field.FindID(temp.field.ID, out temp.field.item)) {
            temp.isBroken = true;
          }
          if (temp.folder != null) {
            temp.folder.parent = tableList.parent;
            temp.folder.description.Sync(tableList.parent);
          }
          if (!temp.isBroken && temp.nodes != null && temp.nodes.Count > 0) {
            _SyncRecursive(tableList, ref level, temp);
          }
        }
      }
      catch (Exception error) {
        Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
      }
      finally {
        level--;
      }
    }
    #endregion Sync()

    #region ObjectAdd()
    /// <summary>
    /// Add an object to a Hierarchy based the object type given.
    /// </summary>
    /// <param name="xID"></param>
    /// <param name="category"></param>
    /// <param name="addItem"></param>
    /// <returns>The added Node</returns>
    public Node ObjectAdd(string xID, Category category, object addItem) {
      // Turns the text anchor into a Guid. Empty text, or text starting with an underscore,
      // becomes Guid.Empty, which appends at the top level; any other text that is not a GUID
      // returns null without adding anything. Example: "_new" appends, while "abc" returns null.
      lock (lockThis) {
        if (xID.Length == 0) {
          return ObjectAdd(Guid.Empty, category, addItem);
        }
        // Substring(0, 1) needs at least one character, which the empty check above guarantees.
        if (xID.Substring(0, 1).Equals("_")) {
          return ObjectAdd(Guid.Empty, category, addItem);
        }
        if (!Data.IsGuid(xID)) {
          return null;
        }
        return ObjectAdd(new Guid(xID), category, addItem);
      }
    }

    /// <summary>
    /// Add an object to a Hierarchy based the object type given.
    /// </summary>
    /// <param name="xID"></param>
    /// <param name="category"></param>
    /// <param name="addItem"></param>
    /// <returns>The added Node</returns>
    public Node ObjectAdd(Guid xID, Category category, object addItem) {
      // Builds a node for addItem according to category and then places it: at the end of the top
      // level for Guid.Empty, as a child when the anchor xID is a folder, and right after the
      // anchor among its siblings for the other categories. Returns the new node, or null for an
      // unsupported category or an anchor of an unlisted category. addItem is cast to the
      // category's item type, so an object of the wrong type throws InvalidCastException.
      lock (lockThis) {
        Node result = null, xnode, xparentNode;
        switch (category) {
          case Category.Folder: {
            // Only folders get a default item when addItem is null: a new folder item built from a
            // null product, an empty string and the text New Folder.
            if (addItem == null) {
              addItem = new galrarix.Schema.Folder.Item((Product.Item)null, "", "New Folder");
            }
            galrarix.Schema.Folder.Item folderItem = (galrarix.Schema.Folder.Item)addItem;
            result = new Node(folderItem);
            result.folder = folderItem;
          }
          break;
          case Category.Table:
            result = new Node((galrarix.Schema.Table.Item)addItem);
            break;
          case Category.Field:
            galrarix.Schema.Field.Item fieldItem = (galrarix.Schema.Field.Item)addItem;
            // A field node takes its table from the field item's parent, so fieldItem.parent has
            // to be set.
            result = new Node(fieldItem, fieldItem.parent);
            break;
          case Category.Process:
            result = new Node((galrarix.Schema.Process.Item)addItem);
            break;
          case Category.Solution:
            result = new Node((galrarix.Schema.Solution.Item)addItem);
            break;
          case Category.IncludeFile:
            result = new Node((galrarix.Schema.IncludeFile.Item)addItem);
            break;
          default:
            return null;
        }
        // Guid.Empty means there is no anchor, and Add puts the node at the end of the top level.
        if (xID.Equals(Guid.Empty)) {
          Add(result);
          return result;
        }
        // If the anchor is not found, nothing is added and null is returned.
        if (FindID(xID, out xnode, out xparentNode)) {
          // FindID can report success with a null node when its nested walk hit the depth limit or
          // threw; null is returned in that case and nothing is added.
          if (xnode == null) {
            return null;
          }
          switch (xnode.category) {
            case galrarix.Schema.Hierarchy.Category.Folder:
              // A folder anchor receives the new node as a child through the folder node's Add,
              // instead of as a sibling.
              xnode.Add(result);
              break;
            case Category.Table:
              // Other anchors get the node right after them, through this list's Insert for a
              // top-level anchor and through the parent node's Insert for a nested one. Example:
              // with top level [A, B] and table A as the anchor, the result is [A, X, B].
              if (xparentNode == null) {
                Insert(xnode.ID, result, true);
              }
              else {
                xparentNode.Insert(xnode.ID, result, true);
              }
              break;
            case Category.Field:
              if (xparentNode == null) {
                Insert(xnode.ID, result, true);
              }
              else {
                xparentNode.Insert(xnode.ID, result, true);
              }
              break;
            case Category.Process:
              if (xparentNode == null) {
                Insert(xnode.ID, result, true);
              }
              else {
                xparentNode.Insert(xnode.ID, result, true);
              }
              break;
            case Category.Solution:
              if (xparentNode == null) {
                Insert(xnode.ID, result, true);
              }
              else {
                xparentNode.Insert(xnode.ID, result, true);
              }
              break;
            case Category.IncludeFile:
              if (xparentNode == null) {
                Insert(xnode.ID, result, true);
              }
              else {
                xparentNode.Insert(xnode.ID, result, true);
              }
              break;
            default:
              // For an anchor of an unlisted category such as None, the node that was built is
              // never added and null is returned.
              return null;
          }
        }
        else {
          return null;
        }
        return result;
      }
    }
    #endregion ObjectAdd
  }
}
