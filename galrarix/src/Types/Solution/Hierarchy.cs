/*
 * Describes a navigation tree over solution processes in a form that can be serialized to XML. A
 * Hierarchy holds the top-level HierarchyNode list. Each node carries its category, an ID, a short
 * code, presentation hints and a Process naming the service, product, module and process codes,
 * and it nests further nodes through its own nodes list. Add and Remove on both types touch only
 * the immediate list: they search no deeper level, do not reject duplicates and do not stop a node
 * from being placed beneath itself. In XML, category (under the name "cat"), ID and code are
 * written as attributes of each node, and the other members become child elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Solution
{
    // provides a process hierarchy for navigating a configured solution.
    // The solution hierarchy is used to define the navigation structure of a solution, it can be used by partners or clients to navigate down to
    // tunnel into the "soul" of the solution processing backbone - used for Fluent, Archibus and PowerBI, forms access, diagnostics, testing.
    [Serializable, XmlType("SolutionProcess", Namespace = "Types.Solution")]
    public class Process
    {
        // The service code for the hierarchy entry
        public string serviceCode = "";
        // the data service contract (division) this data model was defined within.
        public string productCode = "";
        // the module code, this is really the class you are visiting
        public string moduleCode = "";
        // the process you want to do
        public string processCode = "";

        // Serializer automation requires an instance of the class to be created, so a default constructor is provided
        // for serialization purposes. This constructor does not perform any initialization because the serializer automation
        // handles the process of creating an instance of the class and populating its properties from the serialized data.
        public Process() { }
    }

    // node in the process hierarchy for navigating a configured solution, it can represent a category of processes (e.g., a group of related processes) or an individual process that can be executed
    //
    // The hierarchy is defined in a hierarchy.json file that resides with the client or partner, it is faster to read this in a single lump and neatly convert it
    // to an object that can be used for navigation, rather than reading each node in the hierarchy individually.  The hierarchy can be partial (incomplete) or
    // overlapping, which allows clients to create custom hierarchies for specific use cases, but since it doesn't change often, it is more efficient to read it
    // all at once and had it's own dedicated read mechanism.

    [Serializable, XmlType("SolutionHierarchyNode", Namespace = "Types.Solution")]
    public class HierarchyNode
    {
        // the type of node this represents, categories are for grouping processes together, processes are for executing specific tasks, and roots are the starting points for navigation
        [XmlAttribute("cat")]
        public HierarchyCategory category;

        // GUID for identification purposes
        [XmlAttribute]
        public Guid ID;

        // short code to represent the node
        [XmlAttribute]
        public string code = "";

        // used for presentation purposes in navigation
        public string description;

        // refers to whether this node should be visible in the navigation, this can be used to orchestrate highlighting certain
        // parts of the hierarchy
        public bool visible = true;

        // refers to the icon used in navigation to provide a visual cue for the node
        public string iconKey = "";

        // process definition for navigation of processes, which can be used to navigate to the "soul" of the solution processing
        // backbone. This provides direct access to our core code in insurance terms this is comparable with the policyprocessing code 
        public Process process = new Process();

        // a hierarchy of subnodes within this node
        public List<HierarchyNode> nodes = new List<HierarchyNode>();

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.  This constructor is required for the
        // class ot be used with reflection-based serialization and deserialization processes, such as XML serialization or JSON deserialization.  The serializer 
        // knows to present the type as defined with the namespace and type name specified in the XmlType attribute.
        public HierarchyNode() { }

        // This is the main active constructor that allows for the creation of a HierarchyNode object with all relevant properties initialized to the provided values.
        // This can be useful for creating nodes with specific information, such as a category node with a specific GUID and description, or a process node with specific process details.
        public HierarchyNode(HierarchyCategory category, Guid ID, string code, string description)
        {
            // Only the four identifying members are set here. visible stays true, iconKey stays
            // "", process is a fresh empty Process and nodes is an empty list, so children must be
            // attached afterwards with Add. The parameterless constructor leaves ID as Guid.Empty
            // and category at the enum's default, and deserialization replaces these when the XML
            // supplies them.
            this.category = category;
            this.ID = ID;
            this.code = code;
            this.description = description;
        }

        /// <summary>
        /// Adds a new subnode to the current node's nodes collection.  This allows for building a hierarchical structure of nodes, where each node can contain its own subnodes, by calling this method with an existing HierarchyNode instance as an argument.
        /// </summary>
        /// <param name="xNode"></param>
        public void Add(HierarchyNode xNode) { nodes.Add(xNode); }
        /// <summary>
        /// Removes a subnode from the current node's nodes collection.  This allows for dynamically modifying the hierarchical structure of nodes by removing specific subnodes by calling this method with an existing HierarchyNode instance as an argument.
        /// </summary>
        /// <param name="xNode"></param>
        public void Remove(HierarchyNode xNode) { nodes.Remove(xNode); }
    }

    // Represents the process hierarchy for navigating a configured solution, it can represent a hierarchy of processes (e.g., a group of related
    // processes) or an individual process that can be executed.  The hierarchy is defined in a hierarchy.json file that resides with the client,
    // it is faster to read this in a single lump and neatly convert it to an object that can be used for navigation,
    // rather than reading each node in the hierarchy individually.  The hierarchy can be partial (incomplete) or overlapping,
    // which allows clients to create custom hierarchies for specific use cases, but since it doesn't change often,
    // it is more efficient to read it all at once and had it's own dedicated read mechanism.
    [Serializable, XmlType("SolutionHierarchy", Namespace = "Types.Solution")]
    public class Hierarchy
    {
        /// <summary>
        /// Convenience method to add a new node to the hierarchy's nodes collection, this is the root level of the hierarchy, and it can contain subnodes than can be represented by the HierarchyNode type, which allows for building a hierarchical structure of nodes.
        /// </summary>
        /// <param name="xNode"></param>
        public void Add(HierarchyNode xNode) { nodes.Add(xNode); }
        /// <summary>
        /// Convenience method to remove a node instance from the hierarchy's nodes collection, this is the root level of the hierarchy, and it can contain subnodes than can be represented by the HierarchyNode type, which allows for building a hierarchical structure of nodes.
        /// </summary>
        /// <param name="xNode"></param>
        public void Remove(HierarchyNode xNode) { nodes.Remove(xNode); }

        /// <summary>
        /// Represents the hierarchies nodes collection, which is the root level of the hierarchy, and it can contain subnodes than can be represented by the HierarchyNode type, which allows for building
        /// a hierarchical structure of nodes.
        /// </summary>
        public List<HierarchyNode> nodes = new List<HierarchyNode>();

        /// <summary>
        /// Serializer automation requires a default constructor, so an empty constructor is provided for this purpose. This constructor is required for the class to be used
        /// with reflection-based serialization and deserialization processes, such as XML serialization or JSON deserialization.
        /// </summary>
        public Hierarchy() { }
    }
}
