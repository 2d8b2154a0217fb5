/*
 * Holds one tier's process modules for a product and runs them. Modules are created as standard
 * defaults or blank templates, looked up by code, Guid or category, written to and read from a
 * per-tier folder of XML files, and serialised in binary through INxSerializable. Sync binds the
 * list and the product's event references to their modules. Compile wraps enabled C# or VB script
 * items into one generated DLL. Execute walks an event's process items, running SQL, state-value,
 * JavaScript, PowerShell or compiled script steps, and sends ampersand command rows from
 * state-value queries to SpecialCommands, which edits the product's tables, folders and fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Security.Cryptography;
using galrarix.Types.Scripting;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Schema.Hierarchy;
using galrarix.Schema.Product;
using galrarix.Connection;
using galrarix.Schema.GeneralList;
using galrarix.Server.User;
using Jint;
using galrarix.Eval;
using galrarix.Library.Scripting;
using galrarix.Library;
using galrarix.WriteBack;
using galrarix.Schema.State;
using galrarix.Schema.Folder;
using galrarix.Schema.Table;
using galrarix.Schema.Field;
using galrarix.Debug;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using galrarix.Client.Dlls;
using System.Data;
using galrarix.Library.SerializeFast.IO;
using galrarix.Library.SerializeFast;

namespace galrarix.Schema.Process
{

	/// <summary>
	/// Binary serialisation writes only ID, tier, modules and scripting. Parent, the lock and the
	/// per-run code caches are set again by Sync and Deserialize.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = "Schema.Process", TypeName = "ProcessList")]
	public class List : INxSerializable
  {
    /// <summary>
    /// Numeric id under which SerializeFastRegister registers this type. The related process types
    /// get their own ids there.
    /// </summary>
    public const short fixedID = 3168;

		/// <summary>
		/// Identity written first by Serialize. A new instance gets a fresh random Guid, which
		/// Deserialize overwrites.
		/// </summary>
		[XmlAttribute()]
		public Guid            ID        = Guid.NewGuid();
		/// <summary>
		/// Every module of this tier, in insertion order. Lookups scan it linearly and the indexer
		/// reads it by position.
		/// </summary>
		[XmlElement("ProcessModule")]
		public List<Module>    modules   = new List<Module>();
    /// <summary>
    /// Script language settings and compiled DLL state. SerializeWrite recomputes its present flags
    /// and stores it as _scripting.xml next to the module files.
    /// </summary>
    public Scripting       scripting = new Scripting();

    /// <summary>
    /// Chooses server-side or client-side behaviour: which defaults are created, the code prefix
    /// for new modules, the file folder, the shape of the generated script wrappers and whether
    /// Sync touches product and table events.
    /// </summary>
    public   Tier           tier;
    /// <summary>
    /// Monitor taken by Sync so two syncs of the same list do not interleave. Deserialize creates a
    /// new one because it is not part of the binary stream.
    /// </summary>
    private  object 				lockThis = new object();
    /// <summary>
    /// Owning product, set by Sync and copied by SerializeRead. CreateBlankTemplate reads
    /// IsExtension from it on the client tier, so it must be set before that call.
    /// </summary>
    [XmlIgnore()]
    public   Product.Item   parent;
  
    /// <summary>
    /// Reserved table codes, reloaded from the product on each &amp;TableAdd or &amp;TableUpdate
    /// row. SpecialCommandResolveTableCode checks '@' codes against it to keep them unique.
    /// </summary>
    public string _tableReserveCodeLast = "";
    /// <summary>
    /// Code of the last table named by &amp;TableAdd or &amp;FieldAdd. Later &amp;FieldAdd and
    /// &amp;FieldFolderAdd rows with a blank table code fall back to it, so row order in the query
    /// matters.
    /// </summary>
    public string _tableCodeLast        = "";
    public string _fieldReserveCodeLast = "";
    /// <summary>
    /// Grows by '[code]' for each folder code generated from a description, so several folders
    /// created from one query get distinct codes. Only Deserialize clears it.
    /// </summary>
    public string _folderReserveCodeLast = "";

    /// <summary>
    /// Cache of the last 'after' node found by &amp;FieldAdd. It is reused while
    /// _fieldAddNodeLastHash matches, which avoids a hierarchy search per row when many fields are
    /// placed after the same code.
    /// </summary>
    public  Hierarchy.Node  _fieldAddNodeLast = null;
    public  Hierarchy.Node  _fieldAddNodeParentLast = null;
    /// <summary>
    /// Cache key in the form productCode/tableCode/afterFieldCode. It is only consulted when the
    /// after code is non-empty.
    /// </summary>
    public  string          _fieldAddNodeLastHash = "";

    /// <summary>
    /// Created on first use by the &amp;TableAdd and &amp;FieldAdd ID hashing and kept for later
    /// rows. Every serialiser skips it, so each loaded list builds its own.
    /// </summary>
    [NonSerialized]
    [XmlIgnore()]
    [System.Runtime.Serialization.IgnoreDataMember]
    protected MD5CryptoServiceProvider _md5Provider;
    


    /// <summary>
    /// Parameterless constructor used by XML and binary deserialisation. The tier keeps its default
    /// value until it is set.
    /// </summary>
    public List()
    {}

    /// <summary>
    /// SerializeRead builds lists this way, so the tier is known before any module is added.
    /// </summary>
    public List(Tier tier)
    {
      this.tier = tier;
    }


    /// <summary>
    /// Positional access to modules. An out-of-range index throws from the underlying List.
    /// </summary>
    [XmlIgnore()]
    public Module this[int index]
    {
      get { return this.modules[index]; }
      set { this.modules[index] = value; }
    }
    

    /// <summary>
    /// Registers List and the five related process types with the fast serialiser, each under its
    /// own numeric id. List uses fixedID.
    /// </summary>
    public static void SerializeFastRegister()
    {
      Serialize.Register(typeof(galrarix.Schema.Process.List), fixedID);
      Serialize.Register(typeof(galrarix.Schema.Process.Module), 3184);
      Serialize.Register(typeof(galrarix.Schema.Process.Item), 3185);
      Serialize.Register(typeof(galrarix.Schema.Process.Event), 3186);
      Serialize.Register(typeof(galrarix.Schema.Process.Scripting), 3169);
      Serialize.Register(typeof(galrarix.Schema.Process.ScriptingItem), 3170);
    }
    /// <summary>
    /// Writes in a fixed order: ID, tier, module count, each module, scripting. Deserialize reads
    /// them back in the same order, so changing one side without the other breaks the stream.
    /// </summary>
    void INxSerializable.Serialize(INxBinaryWriter w)
    {
      w.WriteObject(ID);
      w.WriteObject(tier);
      // The count comes before the modules so the reader knows how many objects follow.
      w.WriteObject(modules.Count);
      for (int x = 0; x < modules.Count; x++)
        w.WriteObject(modules[x]);
      w.WriteObject(scripting);
    }
    /// <summary>
    /// Mirror of Serialize. Modules are rebuilt into a fresh list, and the fields that Serialize
    /// does not write are reset here instead of keeping their constructor values.
    /// </summary>
    void INxSerializable.Deserialize(INxBinaryReader r)
    {
      ID = (Guid)r.ReadObject();
      tier = (galrarix.Schema.Process.Tier)r.ReadObject();
      int cnt = (int)r.ReadObject();
      modules = new List<Module>();
      for (int x = 0; x < cnt; x++)
        modules.Add((Module)r.ReadObject());
      scripting = (Scripting)r.ReadObject();
      // The lock object is not in the stream, so a new one is made for Sync.
      lockThis = new object();
      // Clearing these caches means '@' code generation and the blank-table fallback start empty
      // after a load.
      _tableReserveCodeLast = "";
      _tableCodeLast        = "";
      _fieldReserveCodeLast = "";
      _folderReserveCodeLast = "";
    }



    /// <summary>
    /// On the server tier, adds fourteen system event modules, each with its category, code and
    /// help text. On the client tier it adds nothing. Every module goes through Add so it is synced
    /// to this list. Add does not check for an existing category or code, so a second call adds a
    /// second set.
    /// </summary>
    public void CreateStandardDefaults()
    {
       if (tier == Tier.ServerSide)
       {

         // Each default pairs a system category with a code. FindEventCategory matches on the
         // category.
         Module module = new Module(
           Module.ModCategory.SystemOnLoad,
           "OnLoad",
           "Executed on loading of Product into memory. Normaly OnStartup is used but unlike OnStartup this event is always fired");
         Add(module);
         
         module = new Module(
           Module.ModCategory.SystemOnStartup,
           "OnStartup",
           "Executed when the Product is first touched, used to initialise objects");
         Add(module);

         module = new Module(
           Module.ModCategory.SystemOnShutdown,
           "OnShutdown",
           "Executed on application exit, used to clean up objects");
         Add(module);

         // The OnRefresh help text describes the &RefreshInterval and &RefreshNow state values
         // that SpecialCommands handles.
         module = new Module(
           Module.ModCategory.SystemOnRefresh,
           "OnRefresh",
           "Executed when a after a specific interval. Create a State Value of name '&RefreshInterval' with a value in seconds or &RefreshNow. This is then checked on every query to see if the Refresh events should be executed where you can refresh system state information that may have gone stale.  Update existing State Values by placing a '!' on the front of the codes");
         Add(module);

         module = new Module(
           Module.ModCategory.SystemOnSuperField,
           "OnSuperField",
           "Executed when a new super field filter value is detected");
         Add(module);

         module = new Module(
           Module.ModCategory.SystemOnUserValidation,
           "OnUserValidation",
           "Executed when a user details need to be validated");
         Add(module);

         module = new Module(
           Module.ModCategory.SystemOnUserLogon,
           "OnUserLogon",
           "Executed when a user first logs on, used to initialise security details");
         Add(module);


         module = new Module(
           Module.ModCategory.SystemOnUserLogoff,
           "OnUserLogoff",
           "Executed when a user logs off, used to release user specific resources");
         Add(module);

         module = new Module(
           Module.ModCategory.SystemOnUserSuperField,
           "OnUserSuperField",
           "Executed when a new super field filter value is detected for the user session");
         Add(module);
        

         module = new Module(
           Module.ModCategory.SystemOnUserList,
           "OnUserList",
           "Executed when a complete list of valid product users is required");
         Add(module);

        
         module = new Module(
           Module.ModCategory.SystemOnUserGroup,
           "OnUserGroup",
           "Executed when a complete list of valid product user groups is required");
         Add(module);

       
         module = new Module(
           Module.ModCategory.SystemOnSerialisation,
           "OnSerialisation",
           "Executed whenever the product is serialised, to validate details");
         Add(module);

         module = new Module(
           Module.ModCategory.SystemOnCustomSetup,
           "OnCustomSetup",
           "Executed when the product requires a custom install to run");
         Add(module);

         module = new Module(
          Module.ModCategory.SystemOnTestConnection,
          "OnTestConnection",
          "Executed when the product connection is tested in Client Setup");
         Add(module);
       }
    }//end method


    /// <summary>
    /// Builds a new Custom module with the first free code. The code is a prefix (P, CP for client,
    /// SP for server) plus a four-digit number tried from 0001 upward. For example, on the server
    /// with SP0001 and SP0002 taken, the result is SP0003. On the client tier one blank script item
    /// in the default language is added. Any exception is logged and null is returned, so callers
    /// must check for null.
    /// </summary>
    public Process.Module CreateBlankTemplate()
    {
      try
      {

        Process.Module    processModule = new Process.Module();
        string            prefix        = "P";
        if (tier == Tier.ClientSide)      prefix = "CP";
        if (tier == Tier.ServerSide)      prefix = "SP";
        string            newCode       = "";
                           
        // Stops at the first candidate that FindCode does not find. Numbers 1 to 2999 are tried.
        for (int ix=1; ix<3000; ix++)
        { 
          // The {0:0000} format zero-pads, so ix 7 gives SP0007 on the server tier.
          newCode = prefix + string.Format("{0:0000}", ix);
          if (!FindCode(newCode))            break;
        }

        // Custom is also the category that Execute allows, with OnUserLogon, to write @ session
        // state values.
        processModule.category = Process.Module.ModCategory.Custom;
        processModule.code = newCode;
        // Synced before the item is added so the module knows its list, then synced again at the
        // end once its hierarchy holds the item.
        processModule.Sync(this);

        // Server-side modules get no item here. The C# default only matters for the client branch
        // below.
        ProcessCategoryExt categoryExt = ProcessCategoryExt.CSharp;

        if (tier == Tier.ClientSide)
        {
          // Only VBasic switches to Visual Basic. Any other default language gives C#.
          if (this.scripting.defaultLanguage == galrarix.Types.Scripting.Language.VBasic)
          {
            categoryExt = ProcessCategoryExt.VBasic;
          }
          else
          {
            categoryExt = ProcessCategoryExt.CSharp;
          }

          // The module builds an item template for the chosen language, which is added to its
          // hierarchy.
          Process.Item processItem  = processModule.CreateBlankTemplate(categoryExt);
          processModule.hierarchy.Add(processItem);
          // The first node is the item just added. Its extension flag copies the owning product's,
          // so parent must not be null here.
          processModule.hierarchy.nodes[0].isExtension = this.parent.IsExtension();
        }


         processModule.Sync(this);
        return processModule;
      }
      catch (Exception e)
      {
        // Errors are reported through the log with the class and method name as the source.
        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
        return null;
      }
    }//end method



    /// <summary>
    /// Sync runs before appending, so the module is bound to this list before any lookup can see
    /// it.
    /// </summary>
    public void Add(Module xModule)
    {
      xModule.Sync(this);
      modules.Add(xModule);
    } //end method
   
    
    /// <summary>
    /// Linear search by module ID. Returns the first match, or false with xModule set to null.
    /// </summary>
    public bool FindID(Guid ID, out Module xModule)
    {
      foreach (Module x in modules)
        if (x.ID.Equals(ID))
        {
          xModule = x;
          return true;
        }
      xModule = null;
      return false;
    }



    /// <summary>
    /// Searches every module's hierarchy for a process item with this ID. Top-level nodes are
    /// checked directly, then each node with children is searched by _FindIDRecursive, which shares
    /// one depth counter. The first match wins. Exceptions are logged and reported as not found.
    /// </summary>
    public bool FindID(Guid ID, out Process.Item xItem)
    {
      xItem = null;
      try {
        // Passed by reference so the recursive search can count nesting across calls.
        int depth = 0;


        foreach (Module x in modules)
        {
          foreach (Node node in x.hierarchy.nodes)
          {
            if (node.category == Hierarchy.Category.Process)
            {
              // A process node without a process object is skipped here instead of throwing.
              if (node.process != null && node.process.item.ID.Equals(ID))
              {
                xItem = node.process.item;
                return true;
              }
            }

            // Only nodes that have children are searched deeper.
            if (node.nodes != null && node.nodes.Count > 0)
              if (_FindIDRecursive(ID, node, ref depth, ref xItem))
                return true;

          }
        }


        return false;
      }
      catch (System.Exception ex)
      {
        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    } //end method

    /// <summary>
    /// Depth-first search below one node. depth rises on entry and falls in finally, so each branch
    /// sees its own nesting level. Past 30 levels the search logs an error and gives up on that
    /// branch, which stops a hierarchy that loops back on itself. For example, the first call from
    /// FindID runs at depth 1, so a match 30 levels down is still found, but a 31st level is
    /// rejected.
    /// </summary>
    public bool _FindIDRecursive(Guid ID, Node hierarchyParentNode, ref int depth, ref galrarix.Schema.Process.Item xItem)
    {
      try {

        depth = depth + 1;
        if (depth > 30)
        {
          Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "hierarchy is corrupt as we have a recursive loop deaper than 30 levels");
          return false;
        }
        

        // Same check as FindID: a process match first, then recursion into any children.
        foreach (Node node in hierarchyParentNode.nodes)
        {
          if (node.category == Hierarchy.Category.Process)
          {
            if (node.process.item.ID.Equals(ID))
            {
              xItem = node.process.item;
              return true;
            }
          }

          if (node.nodes != null && node.nodes.Count > 0)
              if (_FindIDRecursive(ID, node, ref depth, ref xItem))
                return true;

        }


        return false;
      }
      catch (System.Exception ex)
      {
        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
        return false;
      }
      finally {
        // Runs on every exit, including the depth-limit return and exceptions, so the caller's
        // counter is restored.
        depth = depth - 1;
      }
    } //end method


    /// <summary>
    /// Maps a module ID to its code for display. Unknown IDs give the placeholder ??.
    /// </summary>
    public string FindDescription(Guid ID)
    {
      foreach (Module x in modules)
        if (x.ID.Equals(ID))
          return x.code;
      return "??";
    }


    /// <summary>
    /// Existence check that discards the module. CreateBlankTemplate uses it to find a free code.
    /// </summary>
    public bool FindCode(string code)
    {
      Module module;
      return FindCode(code, out module);
    }

    /// <summary>
    /// Looks up by exact, case-sensitive code first. If nothing matches and the text parses as a
    /// Guid, it tries module IDs, so a reference stored as a Guid string still resolves. For
    /// example, 'OnLoad' matches by code, while a Guid string matches the module with that ID even
    /// though no module has it as its code.
    /// </summary>
    public bool FindCode(string code, out Module xModule)
    {
      //normal lookup - 99% of cases
      foreach (Module x in modules)
        if (x.code.Equals(code))
        {
          xModule = x;
          return true;
        }


      // The Guid fallback runs only after every code failed to match.
      if (Data.IsGuid(code))//see if the code is a GUID
        {
           Guid ID = Data.ValGuid(code);

            foreach (Module x in modules)
                if (x.ID.Equals(ID))
                {
                  xModule = x;
                  return true;
                }
        }
      

      xModule = null;
      return false;
    }



    /// <summary>
    /// Returns an Event for the first module with this category, or null. Each call builds a new
    /// Event that carries the module's ID and a reference to the module.
    /// </summary>
    public Event FindEventCategory(galrarix.Schema.Process.Module.ModCategory category)
    {
      foreach (Module x in modules)
        if (x.category == category)
          return new Event() { ID = x.ID, module = x };

      return null;
    }




    /// <summary>
    /// Returns the per-tier subfolder under directory, after FolderGroomWithSlash has adjusted
    /// directory by reference. ServerSide picks ProcessesServerSide\\ and every other tier picks
    /// ProcessesClientSide\\.
    /// </summary>
    public string folderName(Tier tier, string directory)
    {
      Files.FolderGroomWithSlash(ref directory);

      if (tier == Tier.ServerSide)
        return directory + "ProcessesServerSide\\";
      else
        return directory + "ProcessesClientSide\\";
    }

    /// <summary>
    /// The file name is the groomed module code, an underscore, the module Guid and .xml, for
    /// example OnLoad_&lt;guid&gt;.xml. The Guid keeps two modules apart even when their codes
    /// groom to the same text.
    /// </summary>
    public string fileName(galrarix.Schema.Process.Tier tier, string directory, galrarix.Schema.Process.Module moduleItem)
    {

      return folderName(tier,directory) + Files.GroomInvalidFileNameChars(moduleItem.code) + "_" + moduleItem.ID.ToString() + ".xml";
      
    }

    /// <summary>
    /// Writes each module to its own XML file, then the scripting settings to _scripting.xml in the
    /// tier folder. Before saving, it recomputes the scripting present flags: a language counts as
    /// present when an enabled module holds an enabled item of that language with a non-blank
    /// script. Exceptions are logged with the tier name and stop the remaining writes.
    /// </summary>
    public void SerializeWrite(Tier tier, string directory)
    {
      try
      {
        // The tier folder is ensured before any file is written.
        Files.FolderEnsureExists(folderName(tier, directory), true);

        //work out if scripting languages are present
        this.scripting.present = false;
        // The flags are cleared first, so a language whose scripts were all removed or disabled is
        // no longer reported present.
        this.scripting.vBasic.present = false;
        this.scripting.cSharp.present = false;
        foreach (galrarix.Schema.Process.Module module in this.modules)
        {
          // Only enabled modules count towards script presence. Every module is written.
          if (module.enabled)
          {
            //look for scripting items
            List<Item> items = new List<Item>();
            // Flattens the module hierarchy into its process items so their language and script
            // text can be checked.
            module.GetProcessEventsRecursive(ref module.hierarchy.nodes, ref items, true);
            foreach (galrarix.Schema.Process.Item item in items)
            {
              // Disabled items do not count towards presence.
              if (item.enabled)
              {
                // A whitespace-only script does not count. Compile skips such items too.
                if ((item.category == galrarix.Schema.Process.Item.Category.VBasic) && (item.script.Trim().Length > 0))
                  this.scripting.vBasic.present = true;

                if ((item.category == galrarix.Schema.Process.Item.Category.CSharp) && (item.script.Trim().Length > 0))
                  this.scripting.cSharp.present = true;
              }
            }
          }

          //save as file
          Serialize.XmlFileWrite(this.fileName(tier, directory, module), module);
        }
        // The overall flag is set only after all modules are scanned.
        this.scripting.present = this.scripting.vBasic.present || this.scripting.cSharp.present;

        //save scripting settings
        Serialize.XmlFileWrite(this.folderName(tier, directory) + "_scripting.xml", this.scripting);
      }
      catch (System.Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message + "\r\n" + tier.ToString());
      }
    }//end method


    /// <summary>
    /// Builds and returns a new list for the given tier from the module files in the tier folder.
    /// This instance is not changed. A missing listing gives defaults on the server tier only. A
    /// server list without an OnLoad module gets one added. Errors are logged and null is returned.
    /// </summary>
    public List SerializeRead(Tier tier, string directory)
    {
      try
      {
        List tmpProcessList = new List(tier);
        // The product reference is copied so the modules added below join a list that already
        // knows its product.
        tmpProcessList.parent = parent;
        // Lists the tier folder's .xml files. The regex passed third matches names that start with
        // an underscore, the form _scripting.xml has.
        System.Collections.ArrayList fileList = Files.FolderGetFiles(folderName(tier, directory), "*.xml", "(^(_))(.*)(\\.xml)");

        // A null listing returns a fresh list straight away: standard defaults on the server tier,
        // empty on the client tier, and no scripting file read.
        if (fileList == null)
        {
          if (tier == Tier.ServerSide)
            tmpProcessList.CreateStandardDefaults();
          return tmpProcessList;
        }


        Module module = null;
        // One reader Module is reused for every file. Each SerializeRead call returns a separate
        // module, and null results are skipped.
        Module moduleSer = new Module();
        moduleSer.parent = this;

        bool onLoadFlag = false;

        // Files are added in the order the listing returns them, and that becomes the module
        // order.
        foreach (string strFile in fileList)
        {
          module = moduleSer.SerializeRead( strFile );
          if (module != null)
          {
            tmpProcessList.Add( module );
            // Records whether any loaded module is a SystemOnLoad module.
            if (module.category == Module.ModCategory.SystemOnLoad)
              onLoadFlag = true;
          }
        }

        
        //create default onLoad event if it's mussing
        if ((onLoadFlag == false) && (tier == Tier.ServerSide))
        {
          // Ensures that FindEventCategory finds a SystemOnLoad module in every server list read
          // from files.
          module = new Module(
          Module.ModCategory.SystemOnLoad,
          "OnLoad",
          "Executes when the product loads into memory" );
          tmpProcessList.Add(module);
        }


        // The settings from _scripting.xml replace the default scripting created with the new
        // list. The type to read comes from this instance's scripting object.
        tmpProcessList.scripting = (Scripting)Serialize.XmlFileRead(folderName(tier, directory) + "_scripting.xml", scripting.GetType());


        return tmpProcessList;
      }
      catch (System.Exception ex)
      {
        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message + "\r\n" + tier.ToString());
        return null;
      }
    }//method




    /// <summary>
    /// Refreshes one event reference. It clears the initialised flag and values, then, if the event
    /// names a module ID, resolves that ID against the product's server-side list. An ID with no
    /// module is cleared to Guid.Empty, so the event no longer points at a removed module. A null
    /// event is ignored.
    /// </summary>
    private void _SyncEvent(Schema.Product.Item product, Event processEvent)
    {
        if (processEvent == null)
          return;

      processEvent.initializeDone = false;
      processEvent.values = "";
      if (processEvent.ID.Equals(Guid.Empty) == false)
      {
        
        // Resolution always uses the product's server-side list, whatever this list's tier is. The
        // module found is stored straight into the event's module field.
        if (product.processServerSide.FindID(processEvent.ID, out processEvent.module) == false)
        {
          processEvent.ID = Guid.Empty;
        }//end if
      }//f

    }//end method


    /// <summary>
    /// Syncs a table's pre- and post-process, global and user initialise, and writeback pre- and
    /// post-process events. A null table is ignored.
    /// </summary>
    public void SyncTable(Schema.Product.Item product, galrarix.Schema.Table.Item tableItem)
    {
      if (tableItem == null)
        return;

      _SyncEvent(product, tableItem.processEvents.onTablePreProcess);
      _SyncEvent(product, tableItem.processEvents.onTablePostProcess);

      _SyncEvent(product, tableItem.processEvents.onInitialiseGlobal);
      _SyncEvent(product, tableItem.processEvents.onInitialiseUser);

      _SyncEvent(product, tableItem.writeback.onPreProcess);
      _SyncEvent(product, tableItem.writeback.onPostProcess);
    }


    /// <summary>
    /// Binds this list to the product under lockThis. On the server tier it first resyncs every
    /// product-level event, the global and shared tables, each ordinary table, and the users and
    /// user-groups special tables. Then, on either tier, it syncs each module and points scripting
    /// back at this list. Any exception is logged and skips the remaining steps.
    /// </summary>
    public void Sync(Product.Item productItem)
    {
      try
      {
        lock (this.lockThis) {

        // Set before the event and module syncs so they run against the current product.
        this.parent = productItem;

        // Product-level and table events are handled only on the server tier. A client list syncs
        // just its modules.
        if (tier == Tier.ServerSide)
        {
          _SyncEvent(productItem, productItem.processEvents.reserved1);
          _SyncEvent(productItem, productItem.processEvents.onStartUp);
          _SyncEvent(productItem, productItem.processEvents.onShutdown);
          _SyncEvent(productItem, productItem.processEvents.onSuperField);
          _SyncEvent(productItem, productItem.processEvents.onUserLogon);
          _SyncEvent(productItem, productItem.processEvents.onUserLogoff);
          _SyncEvent(productItem, productItem.processEvents.onUserValidation);
          _SyncEvent(productItem, productItem.processEvents.onUserList);
          _SyncEvent(productItem, productItem.processEvents.onUserGroup);
          _SyncEvent(productItem, productItem.processEvents.onUserSuperField);
          _SyncEvent(productItem, productItem.processEvents.onSerialisation);
          _SyncEvent(productItem, productItem.processEvents.onCustomInstall);
          _SyncEvent(productItem, productItem.processEvents.onTestConnection);

          _SyncEvent(productItem, productItem.processEvents.onRefresh);

          
          
          //check the system tables have valid process codes
          SyncTable(productItem, productItem.table.globalTable);
          SyncTable(productItem, productItem.table.sharedTable);
        
          //check the table processes
          foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items)
          {
            // Each ordinary table in the product has its events resolved the same way.
            SyncTable(productItem, tableItem);
          }

          //check user & groups (so we do it now in client setup rather than middle of a query)
          try
          {
              // Any exception from the users and user-groups tables is swallowed, so module
              // syncing below still runs.
              SyncTable(productItem, productItem.table.specialTables.users);
              SyncTable(productItem, productItem.table.specialTables.userGroups);
          }
          catch { }




        }
        
        // Each module is synced against this list on both tiers.
        for (int ix = 0; ix < modules.Count; ix++)
          modules[ix].Sync(this);

        this.scripting.parent = this;
        }

      }
      catch (System.Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message );
      }

    }//end method




    /// <summary>
    /// Generates and compiles one DLL for the given language. Each enabled, non-blank script item
    /// of an enabled module becomes a class C_&lt;className&gt; that holds the script, plus a
    /// wrapper method named after the item. The wrapper creates that class, sets its context and
    /// calls Main. The blocks are spliced into a tier-specific resource template and compiled to
    /// the language's master DLL file. Items of the other language are skipped. Returns false on
    /// any exception and true otherwise, including when there was nothing to compile.
    /// </summary>
    public bool Compile(Product.Item productItem, galrarix.Types.Scripting.Language scriptLanguage)
    {
        // Class definitions and wrapper methods are gathered per language. Each block gets a
        // leading line break on first use.
        string vBasicClassBlock          = "";
        string vBasicExecuteBlock        = "";


        string cSharpClassBlock = "";
        string cSharpExecuteBlock = "";

        string cSharpClass         = "";
        string cSharpWrapper       = "";

        string vBasicClass = "";
        string vBasicWrapper = "";
        try {
        scripting.SetDllMasterFileNames();  //this is done so we dont need to sync our product yet just to compile scripts


        // Modules are visited in list order, so the generated classes and wrappers follow that
        // order.
        for (int ix = 0; ix < modules.Count; ix++)
        {
          Module module = modules[ix];

          // A module that is disabled or has an empty hierarchy is skipped whole.
          if ((module.hierarchy.nodes.Count != 0) && (module.enabled))
          { 
            List<Item> subProcesses = new List<galrarix.Schema.Process.Item>();
            // Flattens the module hierarchy into a list of process items.
            module.GetProcessEventsRecursive(ref module.hierarchy.nodes, ref subProcesses, true);
            
            foreach (Item processItem in subProcesses)
            {
              // Disabled items and whitespace-only scripts get no class or wrapper.
              if (processItem.enabled == false)
                continue;

              if (processItem.script.Trim().Length == 0)
                continue;

              // The method name is also what Execute looks up by reflection, so both sides call
              // the same getMethodName.
              string moduleClass = processItem.getClassName(module.code);
              string methodName  = processItem.getMethodName();

              switch(processItem.category)
              {
                case Item.Category.VBasic:
                      // This continue leaves the switch and moves on to the next item.
                      if (scriptLanguage != Types.Scripting.Language.VBasic)
                          continue;

                        // Client-side classes carry gateway, context and packet fields, and their
                        // wrapper takes a packet and builds a Gateway.Context from it. Server-side
                        // classes carry only a Process.Context, which the wrapper passes straight
                        // through.
                        if (this.tier == Tier.ClientSide)
                        {
                          vBasicClass =
                            "Public Class C_" + moduleClass + "\r\n" +
                            "    Public gateway As md.Gateway.Main = Nothing\r\n" +
                            "    Public context As md.Gateway.Context = Nothing\r\n" +
                            "    Public packet  As md.Types.Scripting.Packet.Main = Nothing\r\n" +
                            processItem.script +
                                          "\r\n" +
                                          "End Class\r\n";

                          // The wrapper rethrows any script exception with the class name in
                          // front, so the log names the failing item.
                          vBasicWrapper =
                             "Public Sub " + methodName + "(ByVal packet As md.Types.Scripting.Packet.Main )\r\n" +
                             "  Try\r\n" +
                             "     Dim x As New C_" + moduleClass + "()\r\n" +
                             "     x.gateway = Me.gateway\r\n" +
                             "     x.context = New md.Gateway.Context(Me.context.productItem, packet)\r\n" +
                             "     x.Main()\r\n" +
                             "  Catch ex As Exception\r\n" +
                             "      Throw New  Exception(\"" + moduleClass + " error: \" + ex.Message )\r\n" +
                             "  End Try\r\n" +
                             "End Sub\r\n";
                        }
                        else
                        {
                          vBasicClass =
                            "Public Class C_" + moduleClass + "\r\n" +
                            "    Public context As md.Schema.Process.Context = Nothing\r\n" +
                            processItem.script +
                                          "\r\n" +
                                          "End Class\r\n";

                          vBasicWrapper =
                             "Public Sub " + methodName + "(ByVal context As md.Schema.Process.Context)\r\n" +
                             "  Try\r\n" +
                             "     Dim x As New C_" + moduleClass + "()\r\n" +
                             "     x.context = context\r\n" +
                             "     x.Main()\r\n" +
                             "  Catch ex As Exception\r\n" +
                             "      Throw New  Exception(\"" + moduleClass + " error: \" + ex.Message )\r\n" +
                             "  End Try\r\n" +
                             "End Sub\r\n";





                        }
                        // The line break is added once, so the spliced block starts on its own
                        // line in the template.
                        if (vBasicClassBlock.Length == 0)
                          vBasicClassBlock = "\r\n";
                        vBasicClassBlock += vBasicClass;


                        if (vBasicExecuteBlock.Length == 0)
                        {
                          vBasicExecuteBlock = "\r\n";
                        }
                        vBasicExecuteBlock += vBasicWrapper;
                        break;

                case Item.Category.CSharp:

                       if (scriptLanguage != Types.Scripting.Language.CSharp)
                          continue;

                       // The same two shapes as the VB branch, written in C# syntax.
                       if (this.tier == Tier.ClientSide)
                       {
                         cSharpClass =
                           "public class C_" + moduleClass + "\r\n" +
                           "{\r\n" +
                           "    public md.Gateway.Main gateway = null;\r\n" +
                           "    public md.Gateway.Context context = null;\r\n" +
                           "    public md.Types.Scripting.Packet.Main packet = null;\r\n" +
                           processItem.script +
                                         "\r\n" +
                                         "}\r\n";

                         cSharpWrapper =
                            "public void " + methodName + "( md.Types.Scripting.Packet.Main packet )\r\n" +
                            "{\r\n" +
                            "  try {\r\n" +
                            "    C_" + moduleClass + " x = new C_" + moduleClass + "();\r\n" +
                            "    x.gateway = this.gateway;\r\n" +
                            "    x.context = new md.Gateway.Context(this.context.productItem,packet);\r\n" +
                            "    x.Main();\r\n" +
                            "  }\r\n" +
                            "  catch (Exception ex) { throw new Exception(\"" + moduleClass + " error: \" + ex.Message ); }\r\n" +
                            "}\r\n";
                       }
                       else
                       {
                           cSharpClass =
                             "public class C_" + moduleClass + "\r\n" +
                             "{\r\n" +
                             "    public md.Schema.Process.Context context = null;\r\n" +
                             processItem.script +
                                           "\r\n" +
                                           "}\r\n";

                           cSharpWrapper =
                              "public void " + methodName + "( md.Schema.Process.Context context )\r\n" +
                              "{\r\n" +
                              "  try {\r\n" +
                              "    C_" + moduleClass + " x = new C_" + moduleClass + "();\r\n" +
                              "    x.context = context;\r\n" +
                              "    x.Main();\r\n" +
                              "  }\r\n" +
                              "  catch (Exception ex) { throw new Exception(\"" + moduleClass + " error: \" + ex.Message ); }\r\n" +
                              "}\r\n";
                       }
                        if (cSharpClassBlock.Length == 0)
                          cSharpClassBlock = "\r\n";
                        cSharpClassBlock += cSharpClass;


                        if (cSharpExecuteBlock.Length == 0)
                        {
                          cSharpExecuteBlock = "\r\n";
                        }
                        cSharpExecuteBlock += cSharpWrapper;
                        break;
              }//end of case

            }//processItem
          } //enablec
        }//end of module list


        // When no C# item qualified, no compile runs and no DLL is written.
        if (cSharpClassBlock.Length > 0)
        {
          if (scriptLanguage != Types.Scripting.Language.CSharp)
          { // Do Nothing...
          }
          else { 

          // A new scripting helper is made for each compile, and the binary image folder is
          // ensured before compiling.
          galrarix.Library.Scripting.Main cScripting     = new galrarix.Library.Scripting.Main();
          Files.FolderEnsureExists(Core.environment.directory.metaDataBinaryImage);
                    string dllMasterFilename = scripting.cSharp.dllMasterFileName;


          // The template is chosen by tier. It holds three marker comments that receive the
          // execute block, the class block and the include library text.
          string cSharpWrapperTemplate = "";
          if (this.tier == Tier.ClientSide)
                cSharpWrapperTemplate = galrarix.Library.Resources.GetText("ScriptingClientSide.cs");
          else
                cSharpWrapperTemplate = galrarix.Library.Resources.GetText("ScriptingServerSide.cs");


          // String.Replace swaps every occurrence of each marker.
          cSharpWrapperTemplate = cSharpWrapperTemplate.Replace("/*processExecuteSection*/", cSharpExecuteBlock);
          cSharpWrapperTemplate = cSharpWrapperTemplate.Replace("/*processClassSection*/", cSharpClassBlock);
                    // The language's include library text from the scripting settings replaces the
                    // include marker.
                    cSharpWrapperTemplate = cSharpWrapperTemplate.Replace("/*processIncludeSection*/", scripting.cSharp.includeLibrary);
                    try
                    {
                        // Compiles the filled template to dllMasterFilename with the debug flag,
                        // the server list and the product's last-modified stamp. The results are
                        // not inspected, so only a thrown exception counts as failure.
                        CompilerResults cScriptingResult = (CompilerResults)cScripting.CompileCSharp(cSharpWrapperTemplate, dllMasterFilename, this.scripting.compileDebugMode, galrarix.Client.Dlls.Main.serverList, productItem.version.lastModified );


                    }
                    catch (Exception e)
                    {
                        Log.ShowError("CSharp compile error found in product '" + productItem.codeUnique + "' (" + tier.ToString() + ")\r\nPlease correct the errors in Studio\r\nAlso check that all Applications related to this product must be shutdown and closed otherwise the old dlls will be locked", e.Message);
              // A C# failure returns before the VB block is considered.
              return false;
          }
          }
        }//end if




        // The VB path mirrors the C# path, using VB templates and double-apostrophe markers.
        if (vBasicClassBlock.Length > 0)
        {
          if (scriptLanguage != Types.Scripting.Language.VBasic)
          { // Do Nothing...
          }
          else { 

          galrarix.Library.Scripting.Main  vBasicScripting = new galrarix.Library.Scripting.Main();
          Files.FolderEnsureExists(Core.environment.directory.metaDataBinaryImage);
                    string dllMasterFilename = scripting.vBasic.dllMasterFileName;



          string vBasicWrapperTemplate = "";

          if (this.tier == Tier.ClientSide)
                vBasicWrapperTemplate = galrarix.Library.Resources.GetText("ScriptingClientSide.vb");
          else
                vBasicWrapperTemplate = galrarix.Library.Resources.GetText("ScriptingServerSide.vb");


          vBasicWrapperTemplate = vBasicWrapperTemplate.Replace("''processExecuteSection", vBasicExecuteBlock);

          vBasicWrapperTemplate = vBasicWrapperTemplate.Replace("''processClassSection", vBasicClassBlock);
                    vBasicWrapperTemplate = vBasicWrapperTemplate.Replace("''processIncludeSection", scripting.vBasic.includeLibrary);
                    try
                    {
                        // As with C#, the compile result is discarded and only an exception fails
                        // the compile.
                        CompilerResults vBasicScriptingResult = (CompilerResults)vBasicScripting.CompileVBasic(vBasicWrapperTemplate, dllMasterFilename, this.scripting.compileDebugMode, galrarix.Client.Dlls.Main.serverList, productItem.version.lastModified);

                    }
                    catch (Exception e)
                    {
                        Log.ShowError("Visual Basic compile error found in product '" + productItem.codeUnique + "' (" + tier.ToString() + ")\r\nPlease correct the errors in Studio\r\nAlso check that all Applications related to this product must be shutdown and closed otherwise the old dlls will be locked", e.Message);
                        return false;
                    }
          }//end if
        }


        // Reached when compilation succeeded or nothing needed compiling.
        return true;
        }
      catch (Exception ex)
      {
        Log.ShowError("Scripting error found product '" + productItem.codeUnique + "'", ex.Message);
        return false;
      }

    }






    /// <summary>
    /// Runs one event. Returns true with no work when the event is inactive or its module is
    /// disabled or has no nodes. Otherwise it collects the process items (the whole module, or the
    /// single item the event names), opens the product's primary connection unless that single item
    /// is a client-side script, and runs each enabled item by category, in order. Script failures
    /// and custom SQL errors return false at once. Most other item failures are logged and the next
    /// item still runs. The finally block closes the reader and the instance.
    /// </summary>
    public bool Execute(Event processEvent, Product.Item productItem, State.List stateValuesList, Context context)
    {
      IDataReader     dr = null;
      ItemInstance    instance = null;
      ItemDetails     details = null;
      galrarix.Schema.State.Item stateItem;
      string          sql = "";
      string          timingLog = ".";
      // Cleared only for a single client-side C# or VB item, which opens no database connection.
      bool            connectionFlag = true;

        // Created on demand by the first JavaScript item and reused by later JavaScript items in
        // the same call.
        Jint.Engine     jsEngine = null;
        galrarix.Eval.Library powerShellEval = null;

      try
      {
        if (processEvent.Active() == false)
          return true;


        timingLog += ".";


        if( processEvent.module.enabled == false )
          return true;

        if( processEvent.module.hierarchy.nodes.Count == 0)
          return true;

        // Fills in missing product references on the context and its resolver. A null context
        // passes these checks.
        if ((context != null) && (context.productItem == null))
          context.productItem = productItem;

        if ((context != null) && (context.resolver != null) && (context.resolver._productItem == null))
          context.resolver._productItem = productItem;
        
        
        timingLog += ".";
        

        List<Item>  subProcesses = new List<Item>();
        // With no single item named, the module's whole hierarchy is flattened into items and run
        // in the returned order.
        if (processEvent.processItem == null)
        {
            processEvent.module.GetProcessEventsRecursive(ref processEvent.module.hierarchy.nodes, ref subProcesses, false);
        }
        else
        {
          // A named single item runs alone, wherever it sits in the module.
          subProcesses.Add(processEvent.processItem);
          if ((processEvent.processItem.category == galrarix.Schema.Process.Item.Category.CSharp) || (processEvent.processItem.category == galrarix.Schema.Process.Item.Category.VBasic))
            if (this.tier == Tier.ClientSide) //scripting processes are not created for client side processes to open the database
              connectionFlag = false;
        }//end if




        // The primary connection is opened once per call and shared by every item. SQL steps may
        // replace it when they switch to another product.
        if (connectionFlag)
        {
          details = productItem.connection.GetPrimaryConnection( productItem.connectionTemplate );
          instance = details.CreateInstance();
        }


        // timingLog records the module and each item reached, so the final error log shows how far
        // execution got.
        timingLog = timingLog + "\r\n" + processEvent.module.code;

        // Items run in list order. A failing SQL or state step normally does not stop the items
        // after it.
        foreach (Item processItem in subProcesses)
        {
          if (processItem.enabled == false)
            continue;

          timingLog = timingLog + "\r\n" + processItem.code + " " + processItem.CategoryExtGet().ToString();

          switch(processItem.category)
          {
            case galrarix.Schema.Process.Item.Category.None:           
                   // Category None covers three extended kinds: process list, JavaScript and
                   // PowerShell. Any other extended kind does nothing.
                   if (processItem.CategoryExtGet() == ProcessCategoryExt.ProcessList)
                   {
                     // A process list is a script that names other processes, for example
                     // <ProcessList><Item>Load.Step1</Item><Item>Step2</Item></ProcessList>.
                     sql = processItem.script;
                     // Resource imports are expanded first, and the context's resolver is created
                     // on demand.
                     if (sql.Contains("/*Sharper"))
                     {
                       if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                       sql = context.resolver.ResourceImport(context, sql);
                     }

                     // The resolver replaces template tags in the list text before the tags are
                     // checked.
                     if (context.resolver != null)
                      context.resolver.Parse(ref sql);

                     if (sql.Trim().Length > 0)
                     {
                       // All four tags must appear, or the whole list is rejected with a logged
                       // error.
                       if (sql.Contains("<ProcessList>") == false || sql.Contains("</ProcessList>") == false || sql.Contains("<Item>") == false || sql.Contains("</Item>") == false)
                       {
                         Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Process List", "Invalid format required <ProcessList><Item>Module.Process</Item></ProcessList>\r\n" + sql);
                       }
                     else 
                       {
                       galrarix.Schema.GeneralList.List cList = new galrarix.Schema.GeneralList.List();
                       string block;
                       string itemTag;
                       // Takes at most 999 items. Each found tag is removed from sql, so the next
                       // FindBlock returns the following one.
                       for (int ix = 1; ix < 1000; ix++)
                       {
                         // FindBlock gives back the full tag text and its inner text. The loop
                         // ends when no Item tag remains.
                         if (Strings.FindBlock("<Item>", "</Item>", ref sql, out itemTag, out block) ==false)
                           break;

                         sql = sql.Replace(itemTag, "");

                       // Each item text is trimmed and kept in order.
                       cList.Add(new Schema.GeneralList.Item(block.Trim()));
                       }

                       // Builds a throwaway event whose module has the running module's category
                       // and code and holds one node per listed process.
                       galrarix.Schema.Process.Event tempProcessEvent = new Event();
                       // The temporary module is enabled explicitly, so the recursive Execute does
                       // not skip it.
                       tempProcessEvent.module = new Module(processEvent.module.category, processEvent.module.code, "Process List");
                       tempProcessEvent.module.enabled = true;



                       for (int ix = 0; ix < cList.items.Count; ix++)
                       {
                         // An entry with a dot reads as Module.Process. Without a dot, it names a
                         // process in the current item's module. Example: inside module Main,
                         // 'Load.Step1' gives module Load and process Step1, and 'Step2' gives
                         // Main and Step2.
                         string modCode  = processItem.parent.code;
                         string procCode = cList.items[ix].code;
                         if (procCode.Length != 0)
                         {
                           if (procCode.Contains(".") == true)
                           {
                             modCode  = Strings.MidZ(procCode, 0, procCode.IndexOf(".")).Trim();
                             procCode = Strings.MidZ(procCode, procCode.IndexOf(".") + 1, 1000).Trim();
                           }


                           // An entry naming this process list itself would recurse without end,
                           // so the case-insensitive match stops reading entries. Entries already
                           // added still run.
                           if (modCode.Equals(processItem.parent.code,StringComparison.OrdinalIgnoreCase) && procCode.Equals(processItem.code,StringComparison.OrdinalIgnoreCase) )
                           {
                             Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Process List is recursive", sql);
                             break;
                           }



                           Module tmpParentModule = null;
                           // Modules are always looked up in the product's server-side list. An
                           // unknown module or process also stops reading further entries.
                           if (productItem.processServerSide.FindCode(modCode, out tmpParentModule) == false)
                           {
                             Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Process List invalid Process Module Code: " + modCode, sql);
                             break;
                           }

                           Item tmpProcess = null;
                           if (tmpParentModule.FindCode(procCode, out tmpProcess) == false)
                           {
                             Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Process List invalid Process Code: " + procCode + " for module " + modCode, sql);
                             break;
                           }

                          
                           // The node wraps the existing process item, so the listed items run
                           // unchanged.
                           tempProcessEvent.module.hierarchy.nodes.Add(new Node(tmpProcess));

                         }
                       }



                       // An empty list runs nothing. Otherwise the temporary event is executed
                       // recursively with the same state list and context, and its return value is
                       // ignored.
                       if (tempProcessEvent.module.hierarchy.nodes.Count > 0)
                       {
                         // A fresh ID is assigned before the temporary module is synced with the
                         // product's server-side list.
                         tempProcessEvent.ID = Guid.NewGuid();
                         tempProcessEvent.module.Sync(productItem.processServerSide);
                         Execute(tempProcessEvent, productItem, stateValuesList, context);
                       }
                       }


                     } //end check allblank
                   }//end process list
                   else if ((processItem.CategoryExtGet() == ProcessCategoryExt.JavaScript) || (processItem.CategoryExtGet() == ProcessCategoryExt.PowerShell))
                   { 

                     // JavaScript and PowerShell share the same resolution steps before their
                     // engines differ. An empty script ends the item.
                     sql = processItem.script;
                     if (sql.Length == 0)
                       break;

                     if (sql.Contains("/*Sharper"))
                     {
                       if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                       sql = context.resolver.ResourceImport(context, sql);
                     }



                     // Without a resolver, the script runs exactly as written apart from resource
                     // imports.
                     if (context.resolver != null) {

                         //2.7.9565.8 add special system values
                         if (sql.Contains("{_"))
                         {
                             // System values in {_...} form are resolved first, and any resource
                             // import they produce is expanded before the general Parse.
                             context.resolver.ParseSystemValuesBlock(ref sql, false);

                             if (sql.Contains("/*Sharper"))
                             {
                                 sql = context.resolver.ResourceImport( context, sql );
                             }
                         }

                       context.resolver.Parse(ref sql);


                       try
                       {
                         // Writeback placeholders are resolved only when the context carries a
                         // writeback list with display items. Any failure here is swallowed, and
                         // the script runs with whatever was substituted.
                         if ((context.writebackDataList != null) && (context.writebackDataList.displayList != null) && (context.writebackDataList.displayList.items.Count > 0))
                         {
                           if (sql.Contains("{/") || sql.Contains("{_"))
                           {

                             // Row placeholders assume a single row: {_RowNumber} is always 1 and
                             // {_RowCount} is the record count. Example: 12 writeback records give
                             // {_RowCount} = 12.
                             sql = sql.Replace("{_RowNumber}", "1");
                             sql = sql.Replace("{_RowCount}", context.writebackDataList.records.Count.ToString());


                             // The record and delete placeholders both take the display list's row
                             // commit SQL.
                             if (sql.Contains("{_Table.Writeback.SQL.Record}"))
                             {
                               sql = sql.Replace("{_Table.Writeback.SQL.Record}", context.writebackDataList.displayList.sqlRowCommit); //used to save the resolved sql to the log
                             }

                             if (sql.Contains("{_Table.Writeback.SQL.Delete}"))
                             {
                               sql = sql.Replace("{_Table.Writeback.SQL.Delete}", context.writebackDataList.displayList.sqlRowCommit); //used to save the resolved sql to the log
                             }

                             Generic writebackGeneric       = new WriteBack.Generic(productItem.core);


                             if (sql.Contains("{_Writeback."))
                              writebackGeneric.WritebackOptionsResolve(context.writebackDataList, context.writebackDataList.displayList, ref sql);


                             galrarix.Types.Writeback.StatusList writebackStatus = new galrarix.Types.Writeback.StatusList();
                             // Resolves the remaining template tags for row 1 of the writeback
                             // list. The status list collects messages but is not read afterwards.
                             writebackGeneric._ResolveTemplateBuffer(ref sql, context.resolver, context.userSession, context.writebackDataList.displayList, context.writebackDataList, 1, writebackStatus);
                           }
                         } 
                       }
                       catch { }
                       
                     }//end resolve

                       

                      // A script that resolves to whitespace only is skipped.
                      if (sql.TrimEnd().Length > 0)
                      {

                          if (processItem.CategoryExtGet() == ProcessCategoryExt.JavaScript)
                          {
                              if (jsEngine == null)
                              {
                                  // AllowClr lets scripts reach .NET types only in these three
                                  // listed assemblies.
                                  List<Assembly> assemblies = new List<Assembly>();
                                  assemblies.Add(typeof(galrarix.Library.JintExtend.XMLHttpRequest).Assembly);
                                  assemblies.Add(typeof(galrarix.Library.Data).Assembly);
                                  assemblies.Add(typeof(galrarix.Library.Strings).Assembly);

                                  jsEngine = new Jint.Engine(cfg => cfg.AllowClr(assemblies.ToArray()));

                                  bool   saveRemoteFlag = true;
                                  bool   setupFlag = false;
                                  // Test-connection and custom-setup modules run with setupFlag on
                                  // and saveRemoteFlag off. All other modules run the other way
                                  // round.
                                  if ((processItem.parent.category == galrarix.Schema.Process.Module.ModCategory.SystemOnTestConnection) || (processItem.parent.category == galrarix.Schema.Process.Module.ModCategory.SystemOnCustomSetup))
                                  {
                                    saveRemoteFlag = false;
                                    setupFlag = true;
                                  }
                                  // Include files come from the IncludeFiles subfolder of the
                                  // product's temp metadata folder, and the same path is stored on
                                  // the context.
                                  galrarix.Library.JintExtend.Setup jsExtend = new galrarix.Library.JintExtend.Setup(jsEngine, context.productItem.folderMetaDataTemp + "IncludeFiles\\", "", true,  false, setupFlag, saveRemoteFlag,null, null, null);

                                  // Opens the primary connection if none is open yet, so the
                                  // context's QueryData has a connection to use.
                                  if (details == null)
                                  {
                                      details = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
                                      instance = details.CreateInstance();
                                  }

                                  context.includeFolder = context.productItem.folderMetaDataTemp + "IncludeFiles\\";

                                  // The context gets the connection and a QueryData built on it
                                  // before the first script runs. Later scripts reuse them.
                                  context.connectionDetails = details;
                                  context.connectionInstance = instance;
                                  context.queryData = new QueryData( context );
                              }



                              // context is bound again on each run, so the script sees the current
                              // context object.
                              jsEngine.SetValue("context", context);
                              // Execution is serialised on the engine instance.
                              lock (jsEngine)
                              {
                                  jsEngine.Execute(sql); //https://github.com/sebastienros/jint
                              }
                          }
                          else
                          {
                              //else PowerShell

                              if (powerShellEval == null)
                                  powerShellEval = new galrarix.Eval.Library();

                              // A non-empty returned string is treated as the error text and
                              // logged with the script. Execution continues with the next item.
                              string err = powerShellEval.PowerShellExecute(sql);

                              if ((err != null) && (err.Length > 0))
                              {
                                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " PowerShell", err + "\r\n" + sql);
                              }
                          }
                      }//end if

                   }
                   break;


            // A SQL command step resolves the script in several passes, may wrap it for a
            // pass-through platform, and may switch to another product's connection. It then runs
            // in one of three modes chosen by marker comments: saved query results transferred
            // into a SQL template, a script split on GO, or a single plain command.
            case galrarix.Schema.Process.Item.Category.SqlCommand:
                   sql = processItem.script;
                   if (sql.Length == 0)
                     break;

                   if (sql.Contains("/*Sharper"))
                   {
                     if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                     sql = context.resolver.ResourceImport(context, sql);
                   }

                   if (context.resolver != null) {

                     // Writeback options are substituted only when the context carries a writeback
                     // list with options and the SQL mentions {_Writeback.. Failures are
                     // swallowed.
                     if ((context.writebackDataList != null) && (context.writebackDataList.displayList != null) && (context.writebackDataList.displayList.options != null) && sql.Contains("{_Writeback."))
                      try { 
                     
                      //2.6.9564.13 fix options rather that new generic function for now - see how it goes and then try merge it
                          if (sql.Contains("{_Writeback.Option"))
                          {
                            foreach (galrarix.Types.Writeback.DisplayItem optionItem in context.writebackDataList.displayList.options)
                            {
                              // A /Mode option with no SQL value becomes the literal 1. Every
                              // other option is quoted by QuoteProtect. Example: an option with
                              // code path /Region and value North replaces
                              // {_Writeback.Option./Region}.
                              if (optionItem.codePath.Equals("/Mode") && string.IsNullOrEmpty(optionItem.sqlValue))
                              {
                                sql = sql.Replace("{_Writeback.Option." + optionItem.codePath + "}", "1");
                              }
                              else
                              {
                                sql = sql.Replace("{_Writeback.Option." + optionItem.codePath + "}", Data.QuoteProtect(optionItem.sqlValue, "'", false));
                              }
                            }
                          }

                          // WritebackOptionsResolve then handles any {_Writeback. tags the option
                          // loop left.
                          if (sql.Contains("{_Writeback.") && (context.productItem != null) && (context.writebackDataList != null))
                          {
                              galrarix.WriteBack.Generic writebackGeneric  = new WriteBack.Generic(context.productItem.core);
                              writebackGeneric.WritebackOptionsResolve(context.writebackDataList, context.writebackDataList.displayList, ref sql);
                          }
                   
                       }
                       catch { }

                     // General template parsing runs after the option substitution, so option
                     // values are already in place.
                     context.resolver.Parse(ref sql);

                     // A second resource import expands any markers that parsing produced.
                     if (sql.Contains("/*Sharper"))
                     {
                       sql = context.resolver.ResourceImport( context, sql );
                     }

                       // The same single-row writeback resolution as in the script branch.
                       try
                       {
                           if ((context.writebackDataList != null) && (context.writebackDataList.displayList != null) && (context.writebackDataList.displayList.items.Count > 0))
                           {
                               if (sql.Contains("{/") || sql.Contains("{_"))
                               {

                                   sql = sql.Replace("{_RowNumber}", "1");
                                   sql = sql.Replace("{_RowCount}", context.writebackDataList.records.Count.ToString());


                                   if (sql.Contains("{_Table.Writeback.SQL.Record}"))
                                   {
                                       sql = sql.Replace("{_Table.Writeback.SQL.Record}", context.writebackDataList.displayList.sqlRowCommit); //used to save the resolved sql to the log
                                   }

                                   if (sql.Contains("{_Table.Writeback.SQL.Delete}"))
                                   {
                                       sql = sql.Replace("{_Table.Writeback.SQL.Delete}", context.writebackDataList.displayList.sqlRowCommit); //used to save the resolved sql to the log
                                   }

                                   Generic writebackGeneric = new WriteBack.Generic(productItem.core);

                                   if (sql.Contains("{_Writeback."))
                                       writebackGeneric.WritebackOptionsResolve(context.writebackDataList, context.writebackDataList.displayList, ref sql);

                                   galrarix.Types.Writeback.StatusList writebackStatus = new galrarix.Types.Writeback.StatusList();
                                   writebackGeneric._ResolveTemplateBuffer(ref sql, context.resolver, context.userSession, context.writebackDataList.displayList, context.writebackDataList, 1, writebackStatus);

                               }
                           }

                       }
                       catch { }

                     }//end resolver


                      // Whitespace-only SQL is skipped without error.
                      if (sql.TrimEnd().Length > 0)
                      {
                        //put sql inside passthrough processor wrapper
                        if (details != null && instance.platform == Platform.QueryPassThrough)
                        {
                            // On a pass-through platform, the SQL is wrapped in a serialised
                            // PassThrough command. It carries the session ID and, when a session
                            // exists, a token from UserTokenCreate; otherwise the token is empty.
                            string token = "";
                            if( context.userSession!=null )
                            { 
                                token = galrarix.Server.User.List.UserTokenCreate(context.userSession, 3);
                            }

                            sql = galrarix.Library.Serialize.XmlStringWrite(new galrarix.Query.PassThrough(context.userSessionID, token, galrarix.Query.Category.Command, sql));
                        }



                        try {

                            
                            //look ahead for a 'use' or 'connect' statement to see if it's specifiying a different connection string to make the switch
                            if (galrarix.Query.Library.Product.ConnectionSwitch(productItem.core, ref sql, out string otherProductCode))
                            {
                                // When the SQL names another product, the current reader is closed
                                // and a new instance is opened on that product's primary
                                // connection. An unknown product is logged, and the SQL still runs
                                // on the current connection.
                                if (productItem.core.product.FindCodeFuzzy(otherProductCode, out galrarix.Schema.Product.Item otherProduct))
                                {//we have found a new connection string therefore reset the instance
                                    galrarix.Access.DataReaderClose(instance, dr);
                                    details = otherProduct.connection.GetPrimaryConnection(otherProduct.connectionTemplate);
                                    instance = details.CreateInstance();
                                }
                                else
                                {
                                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, "Invalid Product Switch\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                                    galrarix.Access.DataReaderClose(instance, dr);
                                }
                            }



                            //check for special process blocks /*JalraNex:CommandBlock*/ - we need this special procesing block because if we have {} template tags with blank we
                            //cannot expect the template resolver to resolve as
                            if (sql.Contains("/*JalraNex:CommandBlock"))
                            {
                                // Command blocks are expanded in place before a mode is chosen.
                                galrarix.Library.Misc.CommandBlock(ref sql);
                            }




                            //JalraNex:ExecuteQueryXMLTransferIntoSQLTemplate
                            if (sql.Contains("/*JalraNex:ExecuteQueryXMLTransferIntoSQLTemplate*/")) //saved xml query
                            {
                                string blockTag;
                                string block;
                                // The transfer mode expects a saved query XML block. Without one,
                                // the item is abandoned with a logged error.
                                if (galrarix.Library.Strings.FindBlock("<QueryCommandItem", "</QueryCommandItem>", ref sql, out blockTag, out block) == false)
                                {
                                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, "Expecting Query XML - save a Query to xml and place it under the comment\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                                    break;
                                }
                                // What remains after removing the query block, the marker and a
                                // UTF-16 XML declaration is the SQL template applied to each
                                // result row.
                                string templateSql = sql.Replace(blockTag, "").Replace("/*JalraNex:ExecuteQueryXMLTransferIntoSQLTemplate*/", "").Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "").Trim();

                                // The template is rejected only when it contains neither {/f nor a
                                // closing brace.
                                if (templateSql.Contains("{/f") == false && templateSql.Contains("}") == false)
                                {
                                    string template = "Missing {/f#} tags where the values get transfered into e.g\r\n" +
                                    "insert into [dbo].[$ReportHoldingTable]\r\n" +
                                    " ( [Code],[Description],[Amount],[ModifiedDate] ) \r\n" +
                                    " values ( {/f1},{/f2},{/f3},TO_DATE({/f4}) )\r\n\r\n";

                                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, template + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                                    break;
                                }

                                galrarix.Query.Process QueryProcessItem = new galrarix.Query.Process(productItem.core);

                                //deserialze xml to query
                                galrarix.Query.Command.Item QueryItem = new galrarix.Query.Command.Item();
                                // The query block is given a UTF-8 XML declaration and
                                // deserialised into a query command item.
                                QueryItem = QueryItem.SerializeStringRead("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + blockTag);

                                //if we dont have a valid user session then create the admin one
                                if (context.userSessionID.Equals(Guid.Empty))
                                {
                                    // Without a session, one is created for the first enabled user
                                    // with admin rights. If no such user exists, the code Admin
                                    // with an empty password is used. A code containing a
                                    // backslash passes a null password.
                                    string    adminUserCode = "Admin";
                                    string    adminPwd      = "";
                                    // The server user list is loaded first so admin users can be
                                    // found without a session.
                                    productItem.core.server.user.Load(); //since we dont have a session therefore we could be in the file loader
                                    foreach (galrarix.Server.User.Item userItem in productItem.core.server.user.items)
                                    {
                                        if (userItem.adminRights && (userItem.disabled == false))
                                        {
                                            adminUserCode = userItem.code;
                                            adminPwd      = userItem.password;
                                            if (adminUserCode.Contains(@"\"))
                                            {
                                                adminPwd = null;
                                            }
                                            break;
                                        }
                                    }

                                    galrarix.Types.User.Details tmpUserDetails;
                                    // If session creation fails, userSessionID stays empty and the
                                    // query runs with it.
                                    if (productItem.core.server.user.SessionCreate(adminUserCode, adminPwd, 1.0, galrarix.App.AppID.QueryBuilder, "", "", "", out tmpUserDetails))
                                        context.userSessionID = tmpUserDetails.userSessionID;
                                }


                                // Runs the saved query. A failure logs the query status message
                                // and abandons the item.
                                if( QueryProcessItem.Execute(context.userSessionID, QueryItem, true, out galrarix.Query.Data.Results results) == false )
                                {
                                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, "Query Error: " + QueryItem.status.message + "\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                                    break;
                                }


                                string  tempFieldSql = "";
                                string  strSql       = "";
                                string  finalSql     = "";
                                int     groupCount   = 0;
                                // The AllowSQLTemplateBlocks marker switches from one command per
                                // row to batched commands. The marker itself is removed from the
                                // template.
                                bool    groupBlockMode  = templateSql.Contains("/*JalraNex:AllowSQLTemplateBlocks*/");
                                templateSql = templateSql.Replace("/*JalraNex:AllowSQLTemplateBlocks*/", "").Trim();
                                string  blockSeparator = "";

                                //3.8.9698.0
                                if (templateSql.Contains("/*JalraNex:AllowSQLTemplateBlockSep=") && galrarix.Library.Strings.FindBlock("/*JalraNex:AllowSQLTemplateBlockSep=", "*/", ref templateSql, out blockTag, out block))
                                {
                                    // The separator marker is removed from the template and its
                                    // inner text is kept.
                                    templateSql = templateSql.Replace(blockTag, "").Trim();
                                    blockSeparator = block;
                                }


                                // One statement is built per result row, each time starting from
                                // the clean template.
                                foreach (galrarix.Query.Data.RowItem rowItem in results.row.items)
                                {

                                    //start of sql statement
                                    tempFieldSql = templateSql;
                                    // columnNumber indexes every cell, hidden or not.
                                    // columnShownCount numbers the visible columns from 1 for the
                                    // {/fN} placeholders. Example: with column A hidden and B, C
                                    // visible, cell B fills {/f1} and cell C fills {/f2}.
                                    int columnNumber = -1;
                                    int columnShownCount = 0;

                                    foreach (galrarix.Query.Data.ColumnItem columnItem in results.column.items)
                                    {
                                        columnNumber++;

                                        if (columnItem.hidden == true)
                                            continue;

                                        columnShownCount++;

                                        // Null and DBNull cells become the SQL literal null.
                                        // Numbers go through SqlNumberGroom unquoted. Dates and
                                        // everything else are quoted by QuoteProtect. Every {/fN}
                                        // occurrence is replaced, so a placeholder may appear more
                                        // than once.
                                        if (rowItem.cell[columnNumber].value == null || rowItem.cell[columnNumber].value == DBNull.Value)
                                        {
                                            strSql = "null";
                                        }
                                        else
                                        {
                                            switch (columnItem.dataTypeBase)
                                            {
                                                case Schema.Field.CalDataTypeBase.Number:
                                                    strSql = Strings.SqlNumberGroom(Strings.FormatObject(rowItem.cell[columnNumber].value));
                                                    break;


                                                case Schema.Field.CalDataTypeBase.Date:
                                                    strSql = Data.QuoteProtect(Strings.FormatObject(rowItem.cell[columnNumber].value), "'", true);
                                                    break;

                                                default:
                                                    strSql = Data.QuoteProtect(Strings.FormatObject(rowItem.cell[columnNumber].value), "'", true);
                                                    break;
                                            }
                                        }

                                        //add the field into the template using the format of { / f 1 } etc, apart from using fields it allows us to replicate the same field in the template
                                        tempFieldSql = tempFieldSql.Replace("{/f" + columnShownCount.ToString() + "}", strSql);
                                    }


                                    //block execution logic we do blocks so clickhouse etc can handle large transfer trasactions
                                    if (groupBlockMode)
                                    {
                                        // In batch mode, each row's statement, separator and line
                                        // break are appended to finalSql.
                                        finalSql = finalSql + tempFieldSql + blockSeparator + "\r\n";
                                        groupCount = groupCount + 1;

                                        // The conversion runs on the whole buffer after each row,
                                        // not just on the new statement.
                                        if (details.IsFabricWarehouse)
                                            details.FabricWarehouseSqlConvert(ref finalSql);

                                        // A batch is sent once it holds more than 100 statements
                                        // or exceeds 32000 characters. Example: 250 short rows run
                                        // as batches of 101 and 101, and the last 48 are sent by
                                        // the flush after the loop.
                                        if ((groupCount > 100) || (finalSql.Length > 32000)) //don't go over maximum commit size of 64k
                                        {
                                            galrarix.Access.ExecuteCommand(instance, finalSql);
                                            finalSql   = "";
                                            groupCount = 0;
                                        }
                                    }
                                    else
                                    { //standard execution of block inc column warehouse conversion
                                        // Without batch mode, each row runs as its own command.
                                        if (details.IsFabricWarehouse)
                                            details.FabricWarehouseSqlConvert(ref tempFieldSql);

                                        galrarix.Access.ExecuteCommand(instance, tempFieldSql);
                                    }
                                }

                                //flush the memory raw sql execution needed for clickhouse
                                if (finalSql.Length > 0)
                                {
                                    // Sends whatever batch remains. finalSql is empty when batch
                                    // mode is off.
                                    if (details.IsFabricWarehouse)
                                        details.FabricWarehouseSqlConvert(ref finalSql);

                                    galrarix.Access.ExecuteCommand(instance, finalSql);
                                }
                                //end of sql statamant
                            
                            }
                            else if (sql.Contains("/*JalraNex:UseGO*/"))
                            {
                                // UseGO splits the script into commands on GO. With
                                // IgnoreDropErrors set, drop statements run with their errors
                                // swallowed.
                                bool ignoreDropErrors = sql.Contains("/*JalraNex:IgnoreDropErrors*/");

                                // The conversion happens once, on the whole script, before
                                // splitting.
                                if (details.IsFabricWarehouse)
                                    details.FabricWarehouseSqlConvert(ref sql);


                                //break it down by GO

                                string[] arrayOfCommands = galrarix.Library.Data.SqlSplit( sql, "GO");
                             
                                foreach (string command in arrayOfCommands)
                                {
                                    sql = command;

                                    //do not want blank statements
                                    string testSql = galrarix.Library.Strings.GroomWhiteSpace(sql).ToLower();
                                    // testSql is the command with whitespace groomed and in lower
                                    // case. Empty commands are skipped.
                                    if (testSql.Length == 0)
                                        continue;

                                    //possible fix if table does not exist when running dropView, dropTable,dropFunction,dropProcedure 
                                    if (ignoreDropErrors)
                                    {
                                       // Drop detection looks for dropview, droptable,
                                       // dropprocedure or dropfunction in the groomed text. Other
                                       // commands still throw into the outer handler.
                                       if (testSql.Contains("dropview") || testSql.Contains("droptable") || testSql.Contains("dropprocedure") || testSql.Contains("dropfunction"))
                                       { try { galrarix.Access.ExecuteCommand(instance, sql); } catch{}
                                            continue; }
                                    }

                                    // Each non-blank command runs separately. One failure skips
                                    // the remaining commands through the outer catch.
                                    galrarix.Access.ExecuteCommand(instance, sql);
                                } 
                                //end of GO split
                            }
                            else
                            { //no special Jalranex process command tags

                                // Plain mode runs the whole script as one command.
                                if (details.IsFabricWarehouse)
                                    details.FabricWarehouseSqlConvert(ref sql);


                                //asynch alternative
                                if (processItem.code.EndsWith("_Async", StringComparison.OrdinalIgnoreCase))
                                {
                                    // A process code ending in _Async, in any case, starts the
                                    // command through AccessAsync and does not await it. Other
                                    // codes run synchronously.
                                    galrarix.AccessAsync asyncAccess = new AccessAsync();
                                    asyncAccess.ExecuteCommandAsync(instance, sql, -1);
                                }
                                else
                                {
                                    galrarix.Access.ExecuteCommand(instance, sql);
                                }

                             
                            }//end of special tag check
                       
                        }
                        catch (Exception ex) {

                            // SQL that contains RAISERROR( or HINT_CUSTOMERROR turns the exception
                            // into the packet's error message and ends the whole event with false.
                            // context.packet must exist for this.
                            if ((sql.ToUpper().Contains("RAISERROR(")) || (sql.ToUpper().Contains("HINT_CUSTOMERROR"))         )
                            {
                              context.packet.status.errorMessage = ex.Message;
                              galrarix.Access.DataReaderClose(instance, dr);
                              return false;
                            }

                            // Other errors are logged unless the SQL carries the SuppressErrors
                            // marker, and the next item runs.
                            if (sql.Contains("/*JalraNex:SuppressErrors*/") == false)
                                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, ex.Message + "\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script); 

                        } //end of execution
                      }//end if
                   
                   break;
  
            // A state-value query returns one state value per row: column 0 is the code and the
            // other columns are its named values. Codes or values starting with & are commands for
            // SpecialCommands. Codes starting with @ go to the user's session state. A leading !
            // updates an existing value instead of adding a duplicate.
            case galrarix.Schema.Process.Item.Category.SqlStateValues:

                 sql = processItem.script;
                 // Unlike SQL commands, the resolver parses here before the pass-through wrapping
                 // and the resource import.
                 if (context.resolver != null) context.resolver.Parse(ref sql);
                   try
                   {
                     // Whitespace-only SQL leaves the case before any reader is opened.
                     if (sql.TrimEnd().Length == 0)
                       break;

                       //put sql inside passthrough processor wrapper
                       if (instance.platform == Platform.QueryPassThrough)
                       {
                           string token = "";
                           if (context.userSession != null)
                           {
                               token = galrarix.Server.User.List.UserTokenCreate(context.userSession, 3);
                           }

                           // Wrapped with the Query category, unlike the Command category used for
                           // SQL commands.
                           sql = galrarix.Library.Serialize.XmlStringWrite(new galrarix.Query.PassThrough(context.userSessionID, token, galrarix.Query.Category.Query, sql));
                       }


                       //check for special process blocks /*JalraNex.Resource*/
                       if (sql.Contains("/*Sharper"))
                     {
                       // In this branch, command blocks are expanded only when a resource import
                       // marker was also present.
                       if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                       sql = context.resolver.ResourceImport(context, sql);
                   

                       //check for special process blocks /*JalraNex:CommandBlock*/
                       if (sql.Contains("/*JalraNex:CommandBlock"))
                       {
                         galrarix.Library.Misc.CommandBlock(ref sql);
                       }


                     }




                        //look ahead for a 'use' or 'connect' statement to see if it's specifiying a different connection string to make the switch
                        if (galrarix.Query.Library.Product.ConnectionSwitch(productItem.core, ref sql, out string otherProductCode))
                        {
                            if (productItem.core.product.FindCodeFuzzy(otherProductCode, out galrarix.Schema.Product.Item otherProduct))
                            {//we have found a new connection string therefore reset the instance
                                galrarix.Access.DataReaderClose(instance, dr);
                                details = otherProduct.connection.GetPrimaryConnection(otherProduct.connectionTemplate);
                                instance = details.CreateInstance();
                            }
                            else
                            {
                                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, "Invalid Product Switch\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                                galrarix.Access.DataReaderClose(instance, dr);
                            }
                        }

                        // The reader is kept in dr, so the finally block of Execute can close it
                        // if a row throws.
                        dr = galrarix.Access.DataReaderOpen( instance, sql );

                     while( dr.Read() )
                     {
                       // A row with fewer than two columns is logged, the reader is closed and
                       // reading stops.
                       if (dr.FieldCount < 2) 
                       {
                         Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, "State Values must have 2 or more columns\r\n\r\n" + sql );
                         galrarix.Access.DataReaderClose( instance, dr );
                         break;
                       }

                       // The code is column 0 as trimmed text.
                       stateItem = new galrarix.Schema.State.Item(dr.GetValue(0).ToString().Trim() );

                       // Rows with a blank code are logged and skipped.
                       if (stateItem.code.Length == 0)
                       {
                         Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, "State Value Code can not be blank\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                         continue;
                       }

                       //check for special commands
                       if (stateItem.code.StartsWith("&"))
                       {
                        //moved for 2.1.9585.5 - rethink as jint ger client side is alredy goign to get via other function so this speeds up server side just blocking processing to speed up
                        if (stateItem.code.StartsWith("&connectProp_"))
                        {
                            // A &connectProp_ code becomes @&connectProp_..., so it is stored
                            // below as a session value instead of being treated as a command.
                            stateItem.code = "@" + stateItem.code; 
                        }
                        else
                        { 
                        // Other & codes are commands held in column 0 (offset 0), and a handled
                        // row is not stored. An unhandled command code falls through and is stored
                        // like any other value.
                        if (this.SpecialCommands(productItem, processItem, context.resolver, dr, 0, stateValuesList ,stateItem.code) == true)
                           continue;
                        }
                       }
                       else
                       { //check the value as well as special columns can be in any possition

                         // For ordinary codes, a value in column 1 that starts with & is a command
                         // whose arguments begin one column later (offset 1). Example: row (10,
                         // '&TableAdd', 'AfterCode', ...) passes offset 1, so the after code is
                         // read from column 2.
                         object val = dr.GetValue(1);

                         if ((val != null) && (val != DBNull.Value) )
                         {
                           if (val.ToString().StartsWith("&"))
                           {//we got a special command
                            //moved for 2.1.9585.5 - rethink as jint ger client side is alredy goign to get via other function so this speeds up server side just blocking processing to speed up
                            if (stateItem.code.StartsWith("&connectProp_"))
                            {
                             stateItem.code = "@" + stateItem.code;
                            }
                            else
                            { 

                            if (this.SpecialCommands(productItem, processItem, context.resolver, dr, 1, stateValuesList, val.ToString()) == true)
                                continue;
                             
                            }//end if
                           }
                         }//end if

                       }


                       // @ codes are session values. They are honoured only for Custom and
                       // OnUserLogon modules that have a context and user session. Otherwise they
                       // fall through and are stored in the product state list with the @ kept.
                       if (stateItem.code.StartsWith("@")) //session state variable
                       {
                        if ((processEvent.module.category == Module.ModCategory.Custom) || (processEvent.module.category == Module.ModCategory.SystemOnUserLogon))
                        {
                            if (context != null)
                            {
                                if (context.userSession != null)
                                {

                                // Drops the leading @.
                                stateItem.code = Strings.MidZ(stateItem.code, 1, stateItem.code.Length);

                                galrarix.Server.UserSession.ProductItem productSessionItem;

                                // The session's entry for this product is found by mount ID. If
                                // there is none, the row is skipped.
                                if (context.userSession.product.FindMountID(productItem.mountID, out productSessionItem) == false)
                                    continue;

                                // Session values go to the per-product session state list, not to
                                // stateValuesList.
                                galrarix.Schema.State.List sessionStateValues = productSessionItem.stateValues;

                                //key
                                if (stateItem.code.StartsWith("!"))
                                {
                                  // A ! key updates the session value with the same code in place,
                                  // column by column, and appends new named columns when the row
                                  // has more values than the item. A new item is added only when
                                  // no code matches.
                                  bool          match = false;
                                  stateItem.code = stateItem.code.Replace("!", "");

                                  //overrride product connection string cache if required
                                  //moved for 2.1.9585.5 - rethink as jint ger client side is alredy goign to get via other function so this speeds up server side just blocking processing to speed up
                                  if (stateItem.code.StartsWith("&connectProp_"))
                                  {
                                    // A &connectProp_ code marks the session state list as
                                    // carrying a connection override.
                                    sessionStateValues.connectionOverridePresent = true;
                                  }
                                  foreach (galrarix.Schema.State.Item sessionItem in sessionStateValues.items)
                                  {
                                    if (sessionItem.code.Equals(stateItem.code) == true)
                                    { 
                                      match = true;
                                      for (int col = 1; col < dr.FieldCount; col++)
                                      {  
                                        // col starts at 1, so reader column col maps to
                                        // itemColumn[col-1]. Example: an existing item with one
                                        // value and a row of three columns (code plus two values)
                                        // overwrites that value and adds one new named column.
                                        if (col <= sessionItem.itemColumn.Count)
                                            {
                                                sessionItem.itemColumn[col-1].value = dr.GetValue(col);
                                            }
                                            else {
                                                sessionItem.Add(dr.GetName(col).Trim(), dr.GetValue(col));
                                            }
                                        }
                                      break;
                                    }
                                  }

                                  // A matched key is updated in place and not added again.
                                  if (match)
                                    continue;

                                  // Reader column names, trimmed, become the value names.
                                  for (int col = 1; col < dr.FieldCount; col++)
                                  {
                                        stateItem.Add(dr.GetName(col).Trim(), dr.GetValue(col));
                                    }

                                    sessionStateValues.Add(stateItem );
                                  continue;
                                }


                                //moved for 2.1.9585.5 - rethink as jint ger client side is alredy goign to get via other function so this speeds up server side just blocking processing to speed up
                                if (stateItem.code.StartsWith("&connectProp_"))
                                {
                                  // Without !, each row adds a new session value, even when the
                                  // code already exists.
                                  sessionStateValues.connectionOverridePresent = true;
                                }

                                for (int col = 1; col < dr.FieldCount; col++)
                                {
                                    stateItem.Add(dr.GetName(col).Trim(), dr.GetValue(col));
                                }


                                sessionStateValues.Add(stateItem );
                                continue;
                                }
                              }
                            }
                        }//end if


                         // In the product state list, ! updates an existing item found by code,
                         // otherwise the row is added as a new item.
                         if (stateItem.code.StartsWith("!")) //key
                         {
                            stateItem.code  = stateItem.code.Replace("!", "");

                            stateValuesList.SortIfRequired(500);
                    
                            // FindExistingGet locates the existing item by code once
                            // SortIfRequired has prepared the list.
                            if (stateValuesList.FindExistingGet(stateItem.code, out galrarix.Schema.State.Item foundStateItem))
                            {
                              for (int col = 1; col < dr.FieldCount; col++)
                              {
                                    if (col <= foundStateItem.itemColumn.Count)
                                    {
                                        foundStateItem.itemColumn[col - 1].value = dr.GetValue(col);
                                    }
                                    else {
                                        foundStateItem.Add(dr.GetName(col).Trim(), dr.GetValue(col));
                                    }
                                }
                    
                            }
                            else
                            {

                              for (int col = 1; col < dr.FieldCount; col++)
                              {
                                    stateItem.Add(dr.GetName(col).Trim(), dr.GetValue(col));
                              }

                                stateValuesList.Add(stateItem);  
                            }
                         }
                         else
                         {  

                            // Without !, duplicates are allowed: each row adds another item, even
                            // with the same code.
                            for (int col = 1; col < dr.FieldCount; col++)
                            { 

                                stateItem.Add(dr.GetName(col).Trim(), dr.GetValue(col));
                            }//end for

                            stateValuesList.Add(  stateItem );
                         }

 
                     } //end of while
                     // Closes the reader after a normal read. On an exception, the catch closes it
                     // instead.
                     dr.Close();
                   }
                   catch( Exception ex )
                   {
                     // Errors are logged unless the product is in local cache mode or the SQL
                     // carries SuppressErrors. A hint about MDF-file connections is added when the
                     // message mentions the system's MDF file.
                     if ((productItem.core.localCacheMode == false) && sql.Contains("/*JalraNex:SuppressErrors*/") == false)
                     {
                       string errMsg = "";
                       if (ex.Message.ToUpper().Contains("\\JALRANEX.MDF")) {
                         errMsg = "Looks like this Datamodel may not support MDF type connections for the Jalranex System.\r\n" +
                           "Please try changing the System Connection in Client Setup to use a real database instead of a MDF file\r\n" +
                           "or if the Datamodel " + productItem.codeUnique + " has options in Client Setup to specify a Database for creating objects then use that to avoid the MDF file.\r\n\r\n";

                       }
                       Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code, errMsg + ex.Message + "\r\n" + sql + "\r\n\r\n*********************************************************\r\n" + processItem.script);
                     }

                     galrarix.Access.DataReaderClose( instance, dr );
                   }                  
                   break;


            // A fixed state value: the item's code is the state code and its script text is the
            // single value.
            case galrarix.Schema.Process.Item.Category.StateValue:
                   // A blank code, after trimming, is logged and nothing is stored.
                   stateItem = new galrarix.Schema.State.Item( processItem.code.Trim() );

                   if (stateItem.code.Length == 0)
                   {
                     Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "State Value code can not be blank!");
                   }
                   else if (stateItem.code.StartsWith("!")) //key
                     {
                        // With !, only the first value column of an existing item is replaced. A
                        // new item gets a single value.
                        stateItem.code  = stateItem.code.Replace("!", "");

                        stateValuesList.SortIfRequired(500);
                    
                        if (stateValuesList.FindExistingGet(stateItem.code, out galrarix.Schema.State.Item foundStateItem))
                        {
                            // A resource import is applied only when the script carries the
                            // Resource marker. Otherwise the script text is stored as it is.
                            if (processItem.script.Contains("/*JalraNex:Resource"))
                            {
                                if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                                foundStateItem.itemColumn[0].value = context.resolver.ResourceImport(context, processItem.script);
                            }
                            else
                            {
                                foundStateItem.itemColumn[0].value = processItem.script;
                            }
                        }
                        else
                        {
                            if (processItem.script.Contains("/*JalraNex:Resource"))
                            {
                                if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                                stateItem.Add(context.resolver.ResourceImport(context, processItem.script));
                            }
                            else
                            {
                                stateItem.Add(processItem.script);
                            }
                    
                            stateValuesList.Add(stateItem);  
                        }
                     }
                     else
                     {  
                        if (processItem.script.Contains("/*JalraNex:Resource"))
                        {
                            if (context.resolver == null) context.resolver = new galrarix.Library.Resolver(context.userSessionID, context.productItem);
                            stateItem.Add(context.resolver.ResourceImport(context, processItem.script));
                        }
                        else
                        {
                            stateItem.Add(processItem.script);
                        }

                        stateValuesList.Add(  stateItem );
                     }

                   break;

            // Runs a compiled C# wrapper by reflection, using the method name Compile generated. A
            // missing DLL object or any invocation error returns false for the whole event.
            case galrarix.Schema.Process.Item.Category.CSharp:
                   try
                   {
                     if (scripting.cSharp.dllObject == null)
                     {
                       Log.ShowError("The CSharp Runtime DLL for Product '" + productItem.codeUnique + "' could not be intiaised\r\nso process " + processItem.code + " can not be executed", "Please check that the product was installed correctly and that all application process were closed at the time."); 
                       return false;
                   }

                   // When the DLL has no method of this name, GetMethod returns null, the Invoke
                   // call throws and the catch logs it.
                   MethodInfo theMethod = scripting.cSharp.dllObject.GetType().GetMethod( processItem.getMethodName() );
                   if (tier == Tier.ClientSide)
                   {
                        // A client-side script gets a new packet built from the session, the
                        // current packet data and the application objects. context.packet is then
                        // set to that packet object, so changes the script makes to it are kept.
                        object[] runParameters = new object[1] { new galrarix.Types.Scripting.Packet.Main(context.userSessionID,context.packet.data,context.applicationObject, context.applicationParentWin ) };
                        theMethod.Invoke(scripting.cSharp.dllObject, runParameters);
                        context.packet = (galrarix.Types.Scripting.Packet.Main)runParameters[0];
                   }
                   else
                   {
                        // A server-side script receives the context itself, after the connection
                        // and a fresh QueryData are attached.
                        context.connectionDetails = details;
                        context.connectionInstance = instance;
                        context.queryData = new QueryData( context );
                        object[] runParameters = new object[1] { context };
                        theMethod.Invoke(scripting.cSharp.dllObject, runParameters);
                   }

                   }
                   catch( Exception ex )
                   {
                    string errMsg = "";
                    // Invoke wraps script exceptions, so the inner exception's message and stack
                    // trace are added to the log.
                    if (ex.InnerException != null)
                    {
                        errMsg = ex.InnerException.Message + "\r\n\r\n" + ex.InnerException.StackTrace;
                    }
                    Log.ShowError("C Sharp Runtime error in Product:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process: " + processItem.code, ex.Message + "\r\n" + errMsg + "\r\n\r\n" + processItem.script + "\r\n\r\n");
                     return false;
                   }

                   
                  break;

            // Visual Basic items follow the same steps against the VB DLL object.
            case galrarix.Schema.Process.Item.Category.VBasic:
                   try
                   {
                     if (scripting.vBasic.dllObject == null)
                     {
                       Log.ShowError("The Visual Basic Runtime DLL for Product '" + productItem.codeUnique + "' could not be intiaised\r\nso process " + processItem.code + " can not be executed", "Please check that the product was installed correctly and that all application process were closed at the time."); 
                       return false;
                   }

                   MethodInfo theMethod = scripting.vBasic.dllObject.GetType().GetMethod( processItem.getMethodName() );
                   if (tier == Tier.ClientSide)
                   {
                        object[] runParameters = new object[1] { new galrarix.Types.Scripting.Packet.Main( context.userSessionID,context.packet.data,context.applicationObject, context.applicationParentWin) };
                        theMethod.Invoke(scripting.vBasic.dllObject, runParameters);
                        context.packet = (galrarix.Types.Scripting.Packet.Main)runParameters[0];
                   }
                   else
                   {
                        context.connectionDetails = details;
                        context.connectionInstance = instance;
                        context.queryData = new QueryData( context );
                        object[] runParameters = new object[1] { context };
                        theMethod.Invoke(scripting.vBasic.dllObject, runParameters);
                   }

                   }
                   catch( Exception ex )
                   {
                    string errMsg = "";
                    if (ex.InnerException != null)
                    {
                        errMsg = ex.InnerException.Message + "\r\n\r\n" + ex.InnerException.StackTrace;
                    }

                    Log.ShowError("Visual Basic Runtime error in Product:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process: " + processItem.code, ex.Message + "\r\n" + errMsg + "\r\n\r\n" + processItem.script + "\r\n\r\n");
                     return false;
                   }

                   
                  break;
            }//case
              
          }//end for


        return true;
      }
      catch( Exception ex )
      {
        // The timing trail in the log shows the module and the last item reached before an
        // unhandled failure.
        Log.ShowError( this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message + "\r\n" + tier.ToString() + "\r\n" + timingLog );
        return false;
      }
      finally {
        // Cleanup runs on every exit, including the early returns. Close failures are swallowed.
        try
        {
          // Closing is tried when either the instance or the reader exists. Both are null when no
          // connection was opened.
          if ((instance != null) || (dr != null))
            galrarix.Access.DataReaderClose( instance, dr );
        }
        catch { }
      }
      }//end method 






    /// <summary>
    /// Handles one &amp; command row from a state-value query. The command is matched
    /// case-insensitively. Its arguments are read from the columns after it, shifted by offset: 0
    /// when the command is in column 0, 1 when it is in column 1. Returns true when the row was
    /// taken as a command, so the caller does not store it; unknown commands return false.
    /// Exceptions are logged and the flag reached so far is returned.
    /// </summary>
    public bool SpecialCommands(Product.Item productItem, Item processItem, galrarix.Library.Resolver resolver, IDataReader dr, int offset, galrarix.Schema.State.List stateValuesList, string commandCode)
    {
       // Most cases set the flag before validating columns, so a malformed row is still consumed.
       // &TableVisible and &TableReset set it only on success.
       bool     returnFlag = false;

      try 
      {
        string    tableCode        = "";
        string    tableDescription = "";
        string    fieldParentCode  = "";
        string    tableSqlName     = "";
        string    fieldSqlName     = "";
        string    fieldExtended    = "";
        string    fieldAfterCode   = "";
        string    fieldDesc        = "";
        string    folderAfterCode  = "";
        galrarix.Schema.Table.Item   tableItem;
        galrarix.Schema.Hierarchy.Node     parentHierarchyNode;
        galrarix.Schema.Hierarchy.Node     afterHierarchyNode;
        

        // ToLower makes matching case-insensitive, so &TableAdd and &tableadd are the same
        // command.
        switch (commandCode.ToLower())
        { 

          // &CommandLine runs a program. Column offset+1 is the program, followed by optional
          // directory, arguments, wait flag, timeout seconds and visibility. Example:
          // '&CommandLine','tool.exe' alone waits for exit, with timeout 0 and a hidden window.
          case "&commandline":
              returnFlag = true;

              if (dr.FieldCount < 1 + offset)
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect '&CommandLine','myprocess.exe' as Program,'C:\\Temp\\' As AppDirectory, 'AAA' as Arguments, 'Yes' as WaitforExit, 60 as TimeOutSec, 'No' as Visible");
                break;
              }


              string appDirectory = "";
              string arguments = "";
              bool waitForExit = true;
              int  timeOutSec = 0;
              bool visible = false;

              // The program column is required. The other values are read in order after it.
              string program = dr.GetValue(1 + offset).ToString().Trim();
              // Each optional column is read only when the row is wide enough. Missing columns
              // keep the defaults above.
              if (dr.FieldCount >= 3 + offset) appDirectory = dr.GetValue(2 + offset).ToString().Trim();
              if (dr.FieldCount >= 4 + offset) arguments = dr.GetValue(3 + offset).ToString().Trim();
              if (dr.FieldCount >= 5 + offset) waitForExit = Data.IsYes(dr.GetValue(4 + offset));
              if (dr.FieldCount >= 6 + offset) timeOutSec = Data.ValInt(dr.GetValue(5 + offset));
              if (dr.FieldCount >= 7 + offset) visible = Data.IsYes(dr.GetValue(6 + offset));


              // The program is run through Misc.Shell with the parsed settings. Its outcome is not
              // checked.
              galrarix.Library.Misc.Shell(program, appDirectory, arguments, waitForExit, timeOutSec, false, visible);


            break;


          // &ProductHide adds a trailing ** to another product's description, once. In extension
          // image mode the row is consumed without any change.
          case "&producthide":
              returnFlag = true;

              if (galrarix.App.extensionImageMode)
                break;


              if (dr.FieldCount < 1 + offset)
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect '&ProductHide','DatamodelProductCode'");
                break;
              }


              string code = "";
              code = dr.GetValue(1 + offset).ToString().Trim();

              if (productItem.core.product.FindCode(code, out galrarix.Schema.Product.Item otherProduct))
              {
                // The EndsWith check stops repeated runs from appending ** again.
                if (otherProduct.description.xntext.EndsWith("**") == false) otherProduct.description.xntext += " **";
              }
            break;






          // &TableFolderAdd adds a folder to the product's table hierarchy. Its arguments are
          // after code, folder code, description and an optional hide condition.
          case "&tablefolderadd":
              returnFlag = true;
              if (dr.FieldCount < 4 + offset)
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect SortOrder,'&TableFolderAdd','AfterTableOrFolderCode','FolderCode','FolderDescription','FolderHideCondition' ");
                break;
              }


              // The folder starts with a blank code and description, which the row then fills.
              Folder.Item folderItem = new Folder.Item(productItem,"","");

              folderAfterCode = dr.GetValue(1 + offset).ToString().Trim();
              folderItem.code = dr.GetValue(2 + offset).ToString().Trim();
              folderItem.description.xntext = dr.GetValue(3 + offset).ToString().Trim();
              if (dr.FieldCount >= 5 + offset) folderItem.suppressCondition = dr.GetValue(4 + offset).ToString().Trim();

              // A blank folder code is generated from the description with a 15-character limit.
              // It is checked against the codes generated earlier in this list's lifetime.
              if (folderItem.code.Length == 0)
              {
                  folderItem.code = Strings.CodeCreateUnique(_folderReserveCodeLast, Strings.MidZ(folderItem.description.xntext, 1, folderItem.description.xntext.Length - 1), 15);
                  // Appending [code] reserves the generated code for later folder rows.
                  _folderReserveCodeLast += "[" + folderItem.code + "]";
              }//end if

              //find where we are to insert it



              if (folderAfterCode.Length > 0)
              {
                // Placement rules: with no after code, the folder is appended at the root. An
                // unknown after code logs an error and appends at the root. An after code naming a
                // folder puts the new folder inside it. Otherwise the folder is inserted next to
                // the named node, under that node's parent, or under the root when the node is
                // top-level.
                if (productItem.table.hierarchy.FindCode(folderAfterCode, out afterHierarchyNode, out parentHierarchyNode) == false)
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "After Table or Folder Code not found " + folderAfterCode + "\r\n" + processItem.script);
                  productItem.table.hierarchy.Add(new Hierarchy.Node(folderItem));
                  break;
                }

                if (afterHierarchyNode.category == galrarix.Schema.Hierarchy.Category.Folder) 
                {
                  afterHierarchyNode.Add(new Hierarchy.Node(folderItem));
                  break;
                }

                if (parentHierarchyNode == null) 
                 productItem.table.hierarchy.Insert(afterHierarchyNode.ID, new Hierarchy.Node(folderItem),true);
                else
                 parentHierarchyNode.Insert(afterHierarchyNode.ID, new Hierarchy.Node(folderItem),true);
                

                break;

              }//end if

              productItem.table.hierarchy.Add(new Hierarchy.Node(folderItem));





            break;



          // &TableAdd creates a table. &TableUpdate first tries to change an existing table and
          // falls through to adding when none is found. Arguments are after code, table code,
          // description, SQL name and optional extended attributes.
          case "&tableadd":
          case "&tableupdate":
            returnFlag = true;
              // The row must reach the SQL name column. The extended attributes are optional.
              if (dr.FieldCount < 5 + offset)
              {
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect SortOrder,'&TableAdd','AfterTableOrFolderCode','TableCode','TableDescription','TableSqlName','XML Table Attributes' ");
                break;
              }

              folderAfterCode  = dr.GetValue(1 + offset).ToString().Trim();
              tableCode        = dr.GetValue(2 + offset).ToString().Trim();
              tableDescription = dr.GetValue(3 + offset).ToString().Trim();
              tableSqlName     = dr.GetValue(4 + offset).ToString().Trim();
              if (dr.FieldCount >= 6 + offset) fieldExtended    = dr.GetValue(5 + offset).ToString().Trim();


              // The reserved-code list is reloaded from the product for each row before '@' codes
              // are generated.
              _tableReserveCodeLast = productItem.table.CodesGetReservedList();
              // Remembers the raw table code for later &FieldAdd rows that have a blank table
              // code.
              _tableCodeLast        = tableCode;


               // Codes starting with @ become unique generated codes, and other codes have invalid
               // characters groomed out. A blank table code is generated from the description.
               folderAfterCode      = SpecialCommandResolveTableCode(productItem, folderAfterCode);
               tableCode        = SpecialCommandResolveTableCode(productItem, tableCode);
              if (tableCode.Length == 0)
              {
                tableCode        = SpecialCommandResolveTableCode(productItem, "@" + tableDescription);
              }

              if (commandCode.ToLower().Equals("&tableupdate")) {

                  // Update looks up by code, then by SQL table name. Only non-empty arguments
                  // overwrite the existing table.
                  if (productItem.table.FindCode(tableCode, out tableItem) == false)
                      productItem.table.FindSqlTableName("", tableCode, out tableItem);

                  // A table found for update is changed and the row ends. If none is found, the
                  // row falls through to the add path with the same values.
                  if (tableItem != null)
                  {
                      if (tableDescription.Length > 0)
                          tableItem.description.xntext = tableDescription;

                      if (tableSqlName.Length > 0)
                          tableItem.sql.name = tableSqlName;

                      if (fieldExtended != null && fieldExtended.Length > 0)
                      {

                          // The resolver is pointed at the table, so DynamicSet resolves against
                          // it.
                          resolver._tableItem = tableItem;
                          tableItem.comment = ""; //ptentiall these elements coudl come alread on table so always need to start with blank slate otherwise element gets doubled up
                          tableItem.DynamicSet( resolver,fieldExtended);
                      }
                      break;
                  }

            
              }

              // The new table is built and its extended attributes applied before the
              // duplicate-code check, so a duplicate is dropped after that work.
              tableItem = new galrarix.Schema.Table.Item(tableCode, tableDescription, galrarix.Schema.Table.Category.Table, productItem.table);
              tableItem.sql.name = tableSqlName;
              resolver._tableItem = tableItem;
              if (fieldExtended != null && fieldExtended.Length > 0)
              {
                  tableItem.DynamicSet(resolver, fieldExtended);
              }

              // An existing code stops the add with a logged error.
              if (productItem.table.FindCode(tableItem.code))
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Can not add Table Code as it already exists" + folderAfterCode + "\r\n" + processItem.script);
                  break;
              }


              
              //2.8.9686.0 make sure ID's are unique so if a table exists with same code under same product we have different guis
              try
              { 
                  // The table ID is the MD5 hash of productCode_tableCode turned into a Guid; MD5
                  // gives the 16 bytes a Guid needs. The same table definition therefore gets the
                  // same ID on every run. Example: product SALES and table ORD hash the text
                  // SALES_ORD.
                  string uniqueHash = productItem.code + "_" + tableItem.code;

                  if (this._md5Provider == null)
                  {
                      this._md5Provider = new MD5CryptoServiceProvider();
                  }
                  // Encoding.Default makes the bytes, and so the ID, depend on the platform's
                  // default encoding when codes hold non-ASCII characters.
                  byte[] inputByte = Encoding.Default.GetBytes(uniqueHash);
                  byte[] hashByte = this._md5Provider.ComputeHash(inputByte);


                  tableItem.ID = new Guid(hashByte);

                  bool matchFound = false;
                  foreach (galrarix.Schema.Table.Item checkTableItem in productItem.table.items)
                  {
                      if (checkTableItem.ID.Equals(tableItem.ID))
                      {
                          matchFound = true;
                          break;
                      }
                  }


                  // On a clash with an existing table ID, the SQL name, the suppress condition and
                  // the where clauses are added to the hash input. A second clash falls back to a
                  // random Guid. Any hashing error is swallowed and the constructor's ID is kept.
                  if (matchFound)
                  {
                      uniqueHash = uniqueHash + "_" + tableItem.sql.name;
                      if (tableItem.behaviour.suppressCondition.Length > 0)
                          uniqueHash = uniqueHash + "_" + tableItem.behaviour.suppressCondition;

                      if (tableItem.sql.where.Length > 0 || tableItem.sql.whereGlobal.Length > 0)
                          uniqueHash = uniqueHash + "_" + tableItem.sql.where + "_" + tableItem.sql.whereGlobal;


                      inputByte = Encoding.Default.GetBytes(uniqueHash);
                      hashByte = this._md5Provider.ComputeHash(inputByte);
                      tableItem.ID = new Guid(hashByte);

                      matchFound = false;
                      foreach (galrarix.Schema.Table.Item checkTableItem in productItem.table.items)
                      {
                          if (checkTableItem.ID.Equals(tableItem.ID))
                          {
                              matchFound = true;
                              break;
                          }
                      }
                      if (matchFound)
                          tableItem.ID = Guid.NewGuid();
                  }


              }
              catch { }



              // The table is synced to the product's table list before being added and placed in
              // the hierarchy.
              tableItem.Sync(productItem.table);
              productItem.table.Add( tableItem );



              // Placement follows the same rules as &TableFolderAdd.
              if (folderAfterCode.Length > 0)
              {
                if (productItem.table.hierarchy.FindCode(folderAfterCode, out afterHierarchyNode, out parentHierarchyNode) == false)
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "After Table/Folder Code not found " + folderAfterCode + "\r\n" + processItem.script);
                    productItem.table.hierarchy.Add(new Hierarchy.Node(tableItem));
                    break;
                }


                if (afterHierarchyNode.category == galrarix.Schema.Hierarchy.Category.Folder)
                {
                    afterHierarchyNode.Add(new Hierarchy.Node(tableItem));
                    break;
                }

                if (parentHierarchyNode == null) 
                 productItem.table.hierarchy.Insert(afterHierarchyNode.ID, new Hierarchy.Node(tableItem),true);
                else
                 parentHierarchyNode.Insert(afterHierarchyNode.ID, new Hierarchy.Node(tableItem), true);

                break;
              }

              productItem.table.hierarchy.Add(new Hierarchy.Node(tableItem));
            break;




           // &TableVisible sets the visibility of a table found by code, then by Guid ID, then by
           // SQL name. It requires at least three columns, counted from column 0.
           case "&tablevisible":
              if (dr.FieldCount < 3)
              {
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect '&TableVisible','TableCodeOrID','FalseOrTrue'");
                break;
              }

              tableCode = dr.GetValue(1 + offset).ToString().Trim();
              bool visibleFlag = Data.IsYes(dr.GetValue(2+ offset));

              if (productItem.table.FindCode(tableCode, true, out tableItem))
              {
                tableItem.visible = visibleFlag;
              }
              else if (Data.IsGuid(tableCode) && productItem.table.FindID(Data.ValGuid(tableCode), out tableItem))
              {
                tableItem.visible = visibleFlag;
              }
              else if (productItem.table.FindSqlTableName("", tableCode, out tableItem))
              {
                  tableItem.visible = visibleFlag;
              }
              else
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "TableVisible Table code, id or SQL name not found '" + tableCode + "'\r\n" + processItem.script);
                break;
              }


              returnFlag = true;

            break;


           // &TableReset removes fields from a table found by code, ID or SQL name. The table code
           // comes from column 1 with spaces removed and commas turned into |. Column 2 is an
           // optional |-separated list of field codes to keep, where the word Joins keeps all join
           // fields.
           case "&tablereset":
              if (dr.FieldCount < 3)
              {
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect '&TableReset','TableCodeOrIDOrSqlName','Exclude fields list from reset|Code1|Code2...|Code99'|Joins");
                break;
              }

              tableCode = dr.GetValue(1).ToString().Trim().Replace(" ", "").Replace(",", "|");
              tableItem = null;

              //optional exclusion list
              string exclusionList = Strings.FormatObject(dr.GetValue(2)).Trim();
              
              // The lookup order is code, then Guid ID, then SQL table name. tableItem stays null
              // if all three fail.
              if (productItem.table.FindCode(tableCode, true, out tableItem) == false)
              {
                 if (Data.IsGuid(tableCode) && productItem.table.FindID( Data.ValGuid(tableCode), out tableItem))
                 {//ok

                 }
                 else if (productItem.table.FindSqlTableName("", tableCode, out tableItem))
                   {//ok

                   }

              }

              //2.8.9691.3 - this was not thread safe in put table modification in a monitor lock
              if (tableItem != null)
              {
                if (exclusionList.Length > 0 )
                {
                  // Wrapping the list in | lets each code match whole. Example: 'Code1|Joins'
                  // becomes '|code1|joins|', so field CODE1 and every join survive while field
                  // CODE10 is removed.
                  exclusionList = "|" + exclusionList.ToLower() + "|";
                }

                // Fields are removed under a lock on the table, going backwards so the indexes of
                // unvisited fields stay valid. Each removed field is also taken out of the field
                // hierarchy.
                lock (tableItem)
                {
                    for (int y = tableItem.field.items.Count - 1; y >= 0; y--)
                    {
                      galrarix.Schema.Field.Item item = tableItem.field.items[y];
                      // A field is kept only when an exclusion list exists and it is a Field
                      // listed by code, or a Join while joins is listed.
                      if ((exclusionList.Length > 0) && (((item.category == Field.Category.Field) && (exclusionList.Contains("|" + item.code.ToLower() + "|")))
                                                     || ((item.category == Field.Category.Join) && (exclusionList.Contains("|joins|")))))
                      { }//do not delete
                      else
                      { 
                        tableItem.field.items.RemoveAt(y);
                        tableItem.field.hierarchy.RemoveAllObjectsWith(item.ID);
                      }
                  

                    }
                }
                returnFlag = true;
              }
              else
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "TableReset Table code, id or SQL name not found '" + tableCode + "'\r\n" + processItem.script);
                break;
              }

            break;




          // &FieldFolderAdd adds a folder inside a table's field hierarchy. Arguments are table
          // code, after field code, folder code, description and an optional hide condition. A
          // blank table code falls back to the last table used by &TableAdd or &FieldAdd.
          case "&fieldfolderadd":
              returnFlag = true;

              // Five argument columns past offset are required. The hide condition is optional.
              if (dr.FieldCount < 5 + offset)
              { 
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect SortOrder,'&FieldFolderAdd','TableCode','AfterFieldCode','FolderCode','FolderDescription','FolderHideCondition' ");
                break;
              }

              Folder.Item fieldFolderItem = new galrarix.Schema.Folder.Item(productItem,"","");

              tableCode        = dr.GetValue(1 + offset).ToString().Trim();
              folderAfterCode  = dr.GetValue(2 + offset).ToString().Trim();
              fieldFolderItem.code = dr.GetValue(3 + offset).ToString().Trim();
              fieldFolderItem.description.xntext = dr.GetValue(4 + offset).ToString().Trim();
              if (dr.FieldCount >= 6 + offset) fieldFolderItem.suppressCondition = dr.GetValue(5 + offset).ToString().Trim();


              // Folder codes generated here share _folderReserveCodeLast with table folders.
              if (fieldFolderItem.code.Length == 0)
              {
                  fieldFolderItem.code = Strings.CodeCreateUnique(_folderReserveCodeLast, Strings.MidZ(fieldFolderItem.description.xntext, 1, fieldFolderItem.description.xntext.Length - 1), 15);
                  _folderReserveCodeLast += "[" + fieldFolderItem.code + "]";
              }//end if

                tableCode        = SpecialCommandResolveTableCode(productItem, tableCode);
              if (tableCode.Length == 0)
              {
                if (_tableCodeLast.Length == 0)
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table Code can not be blank\r\n" + processItem.script);
                  break;
                }
                else
                {
                  tableCode = _tableCodeLast;
                }
              }

                // A table code prefixed Sql.Orginal.Name: or Sql.Original.Name: is looked up by
                // original SQL name.
                if (tableCode.StartsWith("Sql.Orginal.Name:"))
                {
                    if (productItem.table.FindSqlTableName("!", tableCode.Replace("Sql.Orginal.Name:", ""), out tableItem) == false)
                    {
                        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table SQL Orginal Name not found " + tableCode + "\r\n" + processItem.script);
                        break;
                    }
                }
                else
                {
                  if (tableCode.StartsWith("Sql.Original.Name:"))
                  { 
                    if (productItem.table.FindSqlTableName("!", tableCode.Replace("Sql.Original.Name:", ""), out tableItem) == false)
                    {
                      Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table SQL Orginal Name not found " + tableCode + "\r\n" + processItem.script);
                      break;
                    }
                  }
                  else
                  {
                      // An unknown plain table code logs a warning rather than an error and skips
                      // the row.
                      if (productItem.table.FindCode(tableCode, out tableItem) == false)
                      {
                          Log.Warning(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table Code not found " + tableCode + "\r\n" + processItem.script);
                        break;
                      }
                  }
                }//e2

              // Placement inside the field hierarchy follows the table-folder rules, except that
              // an unknown after code appends the folder to the table's field hierarchy.
              if (folderAfterCode.Length > 0)
              {
                if (tableItem.field.hierarchy.FindCode(folderAfterCode, out afterHierarchyNode, out parentHierarchyNode) == false)
                {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Can not find after Field Code " + folderAfterCode + "\r\nWill add field to end of Table list\r\n" + processItem.script);
                  tableItem.field.hierarchy.Add(fieldFolderItem);
                  break;
                }

                if (afterHierarchyNode.category == galrarix.Schema.Hierarchy.Category.Folder)
                {
                  afterHierarchyNode.Add(new Hierarchy.Node(fieldFolderItem));
                }
                else
                {
                  if (parentHierarchyNode == null) 
                   tableItem.field.hierarchy.Insert(afterHierarchyNode.ID, new Hierarchy.Node(fieldFolderItem),true);
                  else
                  parentHierarchyNode.Insert(afterHierarchyNode.ID, new Hierarchy.Node(fieldFolderItem),true);
                }
                break;
              }

              tableItem.field.hierarchy.Add(fieldFolderItem);
            break;




          // &RefreshInterval stores the interval in seconds from column 1 and sets the
          // last-refresh stamp far in the past. Example: ('&RefreshInterval', 300) sets 300
          // seconds.
          case "&refreshinterval":
            productItem._refreshIntervalSec = Data.ValInt(Strings.FormatObject(dr.GetValue(1)));
            productItem._refreshIntervalLastDone = new DateTime(1901, 1, 1);
              returnFlag = true;
            break;

            // &SetupError passes the text in column 1 to the product's setup error.
            case "&setuperror":
                productItem.SetupErrorSet(Strings.FormatObject(dr.GetValue(1)));

                returnFlag = true;
                break;




         // &RefreshNow only resets the last-refresh stamp and keeps the interval.
         case "&refreshnow":
             productItem._refreshIntervalLastDone = new DateTime(1901, 1, 1);
              returnFlag = true;
            break;


         // These single-value commands all read column 1: &PeriodCurrent and &PeriodCurrent2 as
         // periods, &PeriodMax and &PeriodMax2 as integers, and the StartsAtZero pair and
         // &WithNoLock as yes/no flags.
         case "&periodcurrent":
              productItem._periodCurrent = Data.ValPeriod(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;


          case "&periodcurrent2":
              productItem._periodCurrent2 = Data.ValPeriod(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;




        case "&periodmax":
              productItem._periodMax = Data.ValInt(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;


        case "&periodmax2":
              productItem._periodMax2 = Data.ValInt(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;


          //2.9.9507.10
          case "&periodstartsatzero":
              productItem._periodStartsAtZero = Data.IsYes(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;

          //2.9.9507.10
          case "&periodstartsatzero2":
              productItem._periodStartsAtZero2 = Data.IsYes(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;

        case "&withnolock":
              productItem._withNoLock = Data.IsYes(Strings.FormatObject(dr.GetValue(1)));
              returnFlag = true;
            break;

          // &FieldAdd and &JoinAdd add a field to a table. Arguments are table code, after field
          // code, field code, description, SQL name and optional extended attributes. FieldCount
          // must be 6 or 7 plus offset.
          case "&fieldadd":
          case "&joinadd":
              returnFlag = true;


              if (dr.FieldCount < 6 + offset || dr.FieldCount > 7 + offset)
              {
                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Invalid column count\r\n" + processItem.script + "\r\ne.g.\r\nselect SortOrder,'&FieldAdd','TableCode','AfterFieldCode','FieldCode','FieldDescription','FieldSqlName', 'XML Field Attributes'");
                break;
              }

              // The field-code column is held in fieldParentCode, which is passed to the
              // Field.Item constructor.
              tableCode          = dr.GetValue(1 + offset).ToString().Trim();
              fieldAfterCode     = dr.GetValue(2 + offset).ToString().Trim(); 
              fieldParentCode    = dr.GetValue(3 + offset).ToString().Trim();
              fieldDesc          = dr.GetValue(4 + offset).ToString().Trim();
              fieldSqlName       = dr.GetValue(5 + offset).ToString().Trim();
              if (dr.FieldCount >= 7 + offset) fieldExtended = dr.GetValue(6 + offset).ToString().Trim();

              // Codes with a Sql.Or... prefix skip grooming, so the prefix survives for the
              // lookups below.
              if (tableCode.StartsWith("Sql.Or") == false) //2.9.9682.17 do not turn off tableCode
                tableCode = SpecialCommandResolveTableCode(productItem, tableCode);

              bool silentDrop = false;
              // A trailing ! makes the row drop silently, instead of logging, when the table is
              // missing or is blank with no earlier table. Example: 'ORD!' looks up ORD and
              // quietly skips the row if it does not exist.
              if (tableCode.EndsWith("!"))
              {
                  silentDrop = true;
                  tableCode = tableCode.Replace("!", "");
              }

              if (tableCode.Length == 0)
              {
                if (_tableCodeLast.Length == 0)
                {
                  if (silentDrop)
                    break;

                  Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table Code can not be blank\r\n" + processItem.script);
                  break;
                }
                else
                {
                  tableCode = _tableCodeLast;
                }
              }

              if (tableCode.StartsWith("Sql.Orginal.Name:"))
              {
                  if (productItem.table.FindSqlTableName("!", tableCode.Replace("Sql.Orginal.Name:", ""), out tableItem) == false)
                  {
                      if (silentDrop)
                          break;

                      Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table SQL Orginal Name not found " + tableCode + "\r\n" + processItem.script);
                      break;
                  }
              }
              else
              {
                  if (tableCode.StartsWith("Sql.Original.Name:"))
                  {
                      if (productItem.table.FindSqlTableName("!", tableCode.Replace("Sql.Original.Name:", ""), out tableItem) == false)
                      {
                          if (silentDrop)
                              break;

                          Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table SQL Orginal Name not found " + tableCode + "\r\n" + processItem.script);
                          break;
                      }
                  }
                  else
                  {
                      if (productItem.table.FindCode(tableCode, out tableItem) == false)
                      {
                          if (silentDrop)
                              break;

                          Log.Warning(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Table Code not found " + tableCode + "\r\n" + processItem.script);
                          break;
                      }
                  }
              }//end


                // Remembers the table for later rows with a blank table code.
                _tableCodeLast = tableCode;

                // Codes starting with @ are generated against the table's field codes, and other
                // codes are groomed.
                fieldParentCode = SpecialCommandResolveFieldCode(tableItem, fieldParentCode);
              fieldAfterCode  = SpecialCommandResolveFieldCode(tableItem, fieldAfterCode);


              // The order is one past the current field count. The field starts with integer
              // calculation and SQL types.
              short order = (short)(tableItem.field.items.Count +1);
              Field.Item fieldItem = new galrarix.Schema.Field.Item(Field.Category.Field, fieldParentCode,  fieldDesc, fieldSqlName, Field.CalDataType.Integer, Field.SqlDataType.Integer, order);
              fieldItem.parent = tableItem;
              // The field becomes a join for &JoinAdd, or when the extended XML carries a Category
              // element set to Join. A non-join with a blank code gets a code generated from its
              // description, with a 10-character limit.
              if (commandCode.Equals("&joinadd", StringComparison.OrdinalIgnoreCase) || fieldExtended.Contains("<Category>Join<\\Category>"))
              {
                  fieldItem.category = Field.Category.Join;
              }
              else
              {//not a join
                  if (fieldParentCode.Length == 0)
                  {
                      fieldParentCode = SpecialCommandResolveFieldCode(tableItem, "@" + fieldDesc);
                      fieldItem.code = fieldParentCode;
                  }
              }



              if (fieldExtended.Length > 0)
              {
                // Extended text containing { or ## on a non-join is stored in behaviour.dynamic
                // instead of being applied now. Otherwise DynamicSet applies it at once and
                // records whether it resolved.
                if (fieldItem.category != Field.Category.Join && (fieldExtended.Contains("{") || fieldExtended.Contains("##")))
                {
                    fieldItem.behaviour.dynamic = fieldExtended;
                }
                else
                {

                    // The resolver points at the new field while DynamicSet runs.
                    resolver._fieldItem = fieldItem;
                    fieldItem.DynamicSet(resolver, fieldExtended, out bool resolveFieldFlag);
                    fieldItem.behaviour.dynamicDone = resolveFieldFlag;
                }
              }




              // With AddIfSqlNameDoesNotExist set to Yes, the field is skipped when the table
              // already has a field with the same normalised SQL name and the same suppress
              // condition, compared case-insensitively. Normalising lowercases the name and strips
              // brackets, double quotes, line breaks and tabs. Example: [Amount] matches an
              // existing amount.
              if (fieldExtended.Contains("<AddIfSqlNameDoesNotExist>Yes<\\AddIfSqlNameDoesNotExist>"))
              {
                  bool foundFlag = false;
                  string tempName = fieldItem.sql.name.ToLower().Replace("[", "").Replace("]", "").Replace("\"", "").Replace("\n", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
                  if (tempName.Length > 0)
                  {
                      foreach (galrarix.Schema.Field.Item tempItem in tableItem.field.items)
                      {
                          if (tempItem.category == Field.Category.Field && tempItem.sql.name.Length > 0 && tempName.Equals(tempItem.sql.name.ToLower().Replace("[", "").Replace("]", "").Replace("\"", "").Replace("\n", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim()) &&
                              tempItem.behaviour.suppressCondition != null && tempItem.behaviour.suppressCondition.Equals(fieldItem.behaviour.suppressCondition, StringComparison.OrdinalIgnoreCase))
                          {
                              foundFlag = true;
                          }
                      }

                      if (foundFlag)
                      {
                          break; // field already exists so do not add this again
                      }
                  }//end if
              }




              //2.8.9686.0 make sure ID's are unique so if a table has 2 different columns for same parent code we have different gui lookups
              try
              { 
                  // Field IDs follow the table scheme: the MD5 of productCode_tableCode_fieldCode,
                  // plus the suppress condition if there is one. A clash adds the SQL name and
                  // join, a second clash hashes the description alone, and a third falls back to a
                  // random Guid.
                  string uniqueHash = productItem.code + "_" + tableItem.code + "_" + fieldItem.code;
                  if (fieldItem.behaviour.suppressCondition.Length > 0)
                      uniqueHash = uniqueHash + "_" + fieldItem.behaviour.suppressCondition;


                  if (this._md5Provider == null)
                  {
                      this._md5Provider = new MD5CryptoServiceProvider();
                  }


                  byte[] inputByte = Encoding.Default.GetBytes(uniqueHash);
                  byte[] hashByte  = this._md5Provider.ComputeHash(inputByte);
                    fieldItem.ID = new Guid(hashByte);

                  bool matchFound = false;
                  galrarix.Schema.Field.Item checkFieldItem;
                  foreach (galrarix.Schema.Field.Item tableFieldItem in tableItem.field.items)
                  {
                      checkFieldItem = tableFieldItem;
                      if (checkFieldItem.ID.Equals(fieldItem.ID))
                      {
                          matchFound = true;
                          break;
                      }
                  }


                  if (matchFound)
                  {
                      if (fieldItem.sql.name.Length > 0)
                          uniqueHash = uniqueHash + "_" + fieldItem.sql.name;
                      if (fieldItem.sql.join.Length > 0)
                          uniqueHash = uniqueHash + "_" + fieldItem.sql.join;


                      inputByte = Encoding.Default.GetBytes(uniqueHash);
                      hashByte = this._md5Provider.ComputeHash(inputByte);
                      fieldItem.ID = new Guid(hashByte);

                      matchFound = false;
                      foreach (galrarix.Schema.Field.Item iii in tableItem.field.items)
                      {
                          checkFieldItem = iii;
                          if (checkFieldItem.ID.Equals(fieldItem.ID))
                          {
                              matchFound = true;
                              break;
                          }
                      }
                      if (matchFound)
                      {
                          // The third attempt hashes only the description text, without product or
                          // table parts.
                          inputByte = Encoding.Default.GetBytes(fieldItem.description.getText());
                          hashByte = this._md5Provider.ComputeHash(inputByte);
                          fieldItem.ID = new Guid(hashByte);

                          matchFound = false;
                          foreach (galrarix.Schema.Field.Item iii in tableItem.field.items)
                          {
                              checkFieldItem = iii;
                              if (checkFieldItem.ID.Equals(fieldItem.ID))
                              {
                                  matchFound = true;
                                  break;
                              }
                          }
                          if (matchFound)
                              fieldItem.ID = Guid.NewGuid();

                      }

                  }


              }
              catch { }



              // The field joins the table's field list before it is placed in the hierarchy.
              tableItem.field.Add( fieldItem );


           // When the after code matches the cached key, the cached nodes are reused without a
           // search. A failed search logs a warning, appends the field at the end and leaves the
           // cache as it was. The field then goes inside the node if that node is a folder, or is
           // inserted next to it under its parent or the root.
           if (fieldAfterCode.Length > 0)
           {
               //2.9.9668.13 added caching mechanism
               if (this._fieldAddNodeLastHash != null && this._fieldAddNodeLastHash.Equals(productItem.code + "/" + tableItem.code + "/" + fieldAfterCode))
               {
                   afterHierarchyNode = this._fieldAddNodeLast;
                   parentHierarchyNode = this._fieldAddNodeParentLast;
               }
               else
               {
                   if (tableItem.field.hierarchy.FindCode(fieldAfterCode, out afterHierarchyNode, out parentHierarchyNode) == false)
                   {
                       Log.Warning(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, "Cannot find after Field Code " + fieldAfterCode + "\r\nWill add field to end of Table '" + tableItem.code + "' list\r\n" + processItem.script);
                       tableItem.field.hierarchy.Add(fieldItem, tableItem);
                   }
               }
               // The cache is refreshed only when an after node is known.
               if (afterHierarchyNode != null)
               {
                   this._fieldAddNodeLastHash = productItem.code + "/" + tableItem.code + "/" + fieldAfterCode;
                   this._fieldAddNodeLast = afterHierarchyNode;
                   this._fieldAddNodeParentLast = parentHierarchyNode;

                   if (afterHierarchyNode.category == galrarix.Schema.Hierarchy.Category.Folder)
                   {
                       afterHierarchyNode.Add(new Hierarchy.Node(fieldItem, tableItem));
                   }
                   else
                   {
                       if (parentHierarchyNode == null)
                           tableItem.field.hierarchy.Insert(afterHierarchyNode.ID, new Hierarchy.Node(fieldItem, tableItem), true);
                       else
                           parentHierarchyNode.Insert(afterHierarchyNode.ID, new Hierarchy.Node(fieldItem, tableItem), true);
                   }
               }
           }
           else
           {
               tableItem.field.hierarchy.Add(fieldItem, tableItem);
           }

            break;
        }//end case



        // Reached after any case. For unknown commands, returnFlag is still false.
        return returnFlag;
      }
      catch( Exception ex )
      {
        // The log includes the command code and the item's script. The flag reached so far is
        // returned.
        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\nProduct:" + productItem.codeUnique + " Module:" + processItem.parent.code + " Process:" + processItem.code + " Command:" + commandCode, ex.Message + "\r\n" + processItem.script );
        return returnFlag;
      }

    }//end method


    public string SpecialCommandResolveTableCode(galrarix.Schema.Product.Item productItem, string tableCode)
    {
      if (tableCode.Length == 0)
        return "";

      if (tableCode.StartsWith("@"))
      {
        return Strings.CodeCreateUnique(_tableReserveCodeLast, Strings.MidZ(tableCode, 1, tableCode.Length - 1), 15);
      }
      else
         return Strings.CodeGroomForInvalidChars(tableCode);
    }

    public string SpecialCommandResolveFieldCode( galrarix.Schema.Table.Item tableItem, string fieldCode)
    { 
      if (fieldCode.Length == 0)
        return "";

      if (fieldCode.StartsWith("@"))
      {
        return Strings.CodeCreateUnique(tableItem.field.CodesGetReservedList(),Strings.MidZ(fieldCode, 1, fieldCode.Length - 1), 10);
      }
      else
         return Strings.CodeGroomForInvalidChars(fieldCode);
    }


  }
}
