using Connection = galrarix.Connection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;

namespace galrarix.Server
{
  public partial class Item
  {
    /// <summary>
    /// Result of the three System database checks at the end of this class. Startup treats any
    /// value other than Ok from SystemDatabaseHealthCheck as a failed start, with the matching text
    /// already placed in errorMessage.
    /// </summary>
    public enum SystemDatabaseStatus
    {
      /// <summary>
      /// Returned when the tables exist or were installed and the version scripts ran without
      /// error.
      /// </summary>
      Ok,
      /// <summary>
      /// Returned when the table check fails and automatic install is off, or when the user
      /// declines the install prompt.
      /// </summary>
      RequiresInstall,
      /// <summary>
      /// Returned when a statement in an install or upgrade script throws; the message carries the
      /// statement that failed.
      /// </summary>
      InstallFailed,
      /// <summary>
      /// Returned on unexpected exceptions, on an arithmetic overflow message from the table check,
      /// or when no System product is loaded.
      /// </summary>
      InternalError,
      /// <summary>
      /// Returned only by SystemDatabaseLowLevelCheck, when creating, filling, reading or dropping
      /// its test table fails.
      /// </summary>
      ErrorPermissions,
      /// <summary>
      /// Returned when the table check fails on a connection whose current database is master,
      /// which means the Initial Catalog was left blank.
      /// </summary>
      DatabaseNotSet
    }

    //Local Objects
    public galrarix.Server.Settings.Main settings;
    /// <summary>
    /// The lists below are created once in the constructor and each is bound to the same Core, so
    /// they share the products and settings that Startup loads later.
    /// </summary>
    public galrarix.Server.Languages.Main languages;
    public galrarix.Server.Company.Main company;
    public galrarix.Server.User.List user;
    public galrarix.Server.UserSession.List userSession;
    public galrarix.Server.UserGroup.List userGroup;
    /// <summary>
    /// Primary connection of the System product, set by Startup once that product's connection
    /// opens; ServiceCleanUp creates its log connection from the copy reached through _core.server.
    /// </summary>
    public Connection.ItemDetails connDetails;
    /// <summary>
    /// Not assigned by any method here; Shutdown calls its Shutdown only when something else has
    /// set it.
    /// </summary>
    public galrarix.Server.TaskPolling.List taskPolling;
    public galrarix.Query.Block.List queryBlock;
    /// <summary>
    /// Shared application core. Nearly every method reads products, client settings and server
    /// settings through it, and the silentRunning and runAsService properties store their values
    /// there.
    /// </summary>
    private Core _core;
    public galrarix.Server.Annotations.Main annotations;
    /// <summary>
    /// Set to true only at the very end of a Startup that got through every step; Shutdown sets it
    /// back to false so a later Startup reloads everything.
    /// </summary>
    public bool alreadyStarted = false;
    /// <summary>
    /// True while one thread is inside Startup. Other callers that see it wait in the polling loop
    /// instead of starting a second load.
    /// </summary>
    public bool alreadyStarting = false;
    /// <summary>
    /// When true, Startup restarts the client after a binary folder version check and returns right
    /// after the products are loaded and compiled, before any database is touched.
    /// </summary>
    public bool compileCheckMode = false;
    /// <summary>
    /// Last start-up error text. Threads waiting in the polling loop return it when the starting
    /// thread gives up, so every caller sees the real cause.
    /// </summary>
    public string serviceStartErr = "";

    //Global Objects
    public DateTime timeStartedUTC = DateTime.UtcNow;
    /// <summary>
    /// When not empty, Startup drops every non-System product whose code does not match this value,
    /// compared without regard to case.
    /// </summary>
    public string _restrictToProduct = ""; //Set from code or command line
    /// <summary>
    /// New GUID per Item instance, set once when the object is created.
    /// </summary>
    public Guid instanceID = Guid.NewGuid();

    //License items
    public galrarix.Schema.Product.Licence _licenceSite = new Schema.Product.Licence();
    /// <summary>
    /// Licensed full and web user counts. Startup resets both to zero and then takes them from a
    /// valid site licence, or otherwise the highest counts among valid Custom or Distributed
    /// product licences.
    /// </summary>
    public int _licenseUserFullCount = 0;
    public int _licenseUserWebCount = 0;
    /// <summary>
    /// Set once any valid licence has supplied user counts; LicenseUpdateExecute also clears it
    /// when the licence category changes from named to concurrent.
    /// </summary>
    public bool _licenseUserActive = false;
    public bool _licenseIsNamed = false;
    /// <summary>
    /// Last answer of LicenseRevokedCheck, returned unchanged while the revoke window has not
    /// passed.
    /// </summary>
    public bool _licenseUpdateRevokeCheckResult = false;

    /// <summary>
    /// Process ID that ServiceCleanUp last ran for, so each process runs the clean-up once per Item
    /// instance.
    /// </summary>
    private Guid _serviceCleanUpLastProcessID = Guid.Empty;

    /// <summary>
    /// Makes StartupCompileProcessScript register the assembly resolver only the first time it
    /// runs.
    /// </summary>
    private bool resolverEventHandlerDone;
    /// <summary>
    /// Earliest UTC times for the next renewal, revoke and pull checks. The first three start at
    /// the current time, so the first call to each check runs at once.
    /// </summary>
    public DateTime _licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddSeconds(0);
    public DateTime _licenseUpdateRenewalCheckNextWindowGeneral = DateTime.UtcNow.AddSeconds(0);
    public DateTime _licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddSeconds(0);
    /// <summary>
    /// The pull check waits five minutes on its normal path and fifteen seconds on its forced path
    /// before its first run after construction.
    /// </summary>
    public DateTime _licenseUpdateSyncCheckNextWindowLong = DateTime.UtcNow.AddMinutes(5);
    public DateTime _licenseUpdateSyncCheckNextWindowShort = DateTime.UtcNow.AddSeconds(15);

    //Main
    public Item(Core core)
    {
      // Only builds in-memory objects and registers serializer types; no database or file is
      // touched until Startup is called.
      this._core = core;
      this.user = new galrarix.Server.User.List(core);
      this.userGroup = new galrarix.Server.UserGroup.List(core);
      this.userSession = new galrarix.Server.UserSession.List(core);
      this.settings = new galrarix.Server.Settings.Main(core);
      this.annotations = new galrarix.Server.Annotations.Main(core);
      this.languages = new galrarix.Server.Languages.Main(core);
      this.company = new galrarix.Server.Company.Main(core);
      this.queryBlock = new galrarix.Query.Block.List(core);

      // Registers the description schema type under a fixed serializer ID; the calls that follow
      // let each listed type register itself with the fast serializer. Doing this in the
      // constructor puts it in place before Startup reads any binary product image.
      galrarix.Library.Serialize.Register(typeof(galrarix.Schema.Description), 3351);
      galrarix.Schema.Product.List.SerializeFastRegister();
      galrarix.Server.ProductSettings.List.SerializeFastRegister();
      galrarix.Connection.List.SerializeFastRegister();
      galrarix.Connection.Template.List.SerializeFastRegister();
      galrarix.Schema.Property.List.SerializeFastRegister();
      galrarix.Schema.Dictionary.List.SerializeFastRegister();
      galrarix.Schema.Folder.Item.SerializeFastRegister();
      galrarix.Schema.IncludeFile.List.SerializeFastRegister();
      galrarix.Schema.Solution.List.SerializeFastRegister();
      galrarix.Schema.Table.List.SerializeFastRegister();
      galrarix.Schema.Field.List.SerializeFastRegister();
      galrarix.Schema.Hierarchy.List.SerializeFastRegister();
      galrarix.Schema.Process.List.SerializeFastRegister();
      galrarix.WriteBack.DataListRemoting.SerializeFastRegister();
      galrarix.Query.Library.SerializeFastDataPacket.SerializeFastRegister();
      galrarix.Query.Library.SerializeFastDataPacketSingleRow.SerializeFastRegister();
      galrarix.Query.Library.SerializeFastDataPacketLookup.SerializeFastRegister();
      galrarix.Query.Library.SerializeFastDataBatchList.SerializeFastRegister();
    }

    /// <summary>
    /// Stored on the core so other parts share it. Setting it to true also switches the debug log
    /// to silent mode; setting it back to false leaves the log mode as it is. In silent mode
    /// Startup records errors instead of showing message boxes.
    /// </summary>
    public bool silentRunning { get { return this._core.silentRunning; } set { this._core.silentRunning = value; if (value) { galrarix.Debug.Log.mode = galrarix.Debug.Mode.Silent; } } }
    /// <summary>
    /// Also stored on the core. When true, client-side scripts are not compiled or loaded, and
    /// Visual Studio project DLLs marked client side are not loaded.
    /// </summary>
    public bool runAsService { get { return this._core.runAsService; } set { this._core.runAsService = value; } }

    /// <summary>
    /// Returns an empty string when the server is healthy and otherwise one or more lines starting
    /// with "ERROR:". It runs in stages: start the server, open every product connection, run a
    /// test query for each inherited super field lookup, and check that products have tables. A
    /// stage runs only when the earlier ones produced no text.
    /// </summary>
    public string ServiceHealthCheck()
    {
      try
      {
        string s;
        // A failed start ends the check at once; the start error is returned with the ERROR
        // prefix.
        if (!Startup(out s))
        { return "ERROR: " + s + "\r\n"; }

        // Connection failures are added to s instead of ending the loop, so one call reports every
        // product that cannot connect.
        for (int i = 0; i < this._core.product.items.Count; i++)
        {
          Schema.Product.Item productItem = this._core.product.items[i];
          Connection.ItemInstance conn = null;
          try
          {
            // The details come from the connection template's primary entry, so this checks the
            // configured connection rather than one chosen later at run time.
            Connection.ItemDetails connDetails = new Connection.ItemDetails(productItem.connectionTemplate.GetPrimaryConnection());
            conn = connDetails.CreateInstance();
            Access.Open(conn);
            Access.ConnectionClose(conn);
          }
          catch
          {
            // conn may still be null when CreateInstance threw, so the close below sits in its own
            // try and its exception is ignored.
            s += "ERROR: Product:" + productItem.code + " Connection Error\r\n";
            try
            { Access.ConnectionClose(conn); }
            catch { }
          }
        }

        // Any connection error ends the check here and the collected lines are returned.
        if (s.Length > 0)
        {
          return s;
        }

        if (s.Length == 0)
        {
          // One query processor and one user session serve every product checked below; the
          // session is created only when the first qualifying product is reached.
          Query.Process p = new Query.Process(this._core);
          System.Guid userSessionID = Guid.Empty;

          for (int i = 0; i < this._core.product.items.Count; i++)
          {
            Schema.Product.Item productItem = this._core.product.items[i];
            // Only products whose super field is active, visible and has an inheritance lookup
            // with a non-empty link take part in this stage; all others are skipped.
            if (productItem.superField != null && productItem.superField.active && productItem.superField.item != null && productItem.superField.item.visible && productItem.superField.item.lookup != null && !productItem.superField.item.lookup.linkID.Equals(Guid.Empty) && productItem.superField.item.lookup.category == Schema.Field.ItemLookupCategory.Inheritance)
            {
              Schema.Table.Item tableItem;
              // The lookup's link ID must name a table in the product, and link2ID must name a
              // field in that table; a miss means the product image is out of date and the first
              // such error ends the stage.
              if (!productItem.table.FindID(productItem.superField.item.lookup.linkID, out tableItem))
              {
                s = "ERROR: Product:" + productItem.code + " Recompile required as no super field lookup table found";
                break;
              }
              Schema.Field.Item fieldItem;
              if (!tableItem.field.FindID(productItem.superField.item.lookup.link2ID, out fieldItem))
              {
                s = "ERROR: Product:" + productItem.code + " Recompile required as no super field lookup table field was not found";
                break;
              }

              // A session is opened only once, for the first product that gets this far, and is
              // reused for the rest.
              if (userSessionID.Equals(Guid.Empty))
              {
                string user = "";
                string pwd = "";
                // Picks the first enabled admin user, or else the first enabled user. Example:
                // users [x disabled admin, y enabled, z enabled admin] give y as the fallback and
                // then z, where the loop stops.
                foreach (var item in this._core.server.user.items)
                {
                  if (!item.disabled)
                  {
                    if (item.adminRights) { user = item.code; pwd = item.password; break; }
                    else if (user.Length == 0) { user = item.code; pwd = item.password; }
                  }
                }
                // A user code containing a backslash is signed in with an empty password.
                if (user.Contains("\\"))
                {
                  pwd = null;
                  pwd = "";
                }
                Types.User.Details userData;
                // If no session can be created the loop ends with s still empty, so this stage
                // reports nothing.
                if (!this._core.server.user.SessionCreate(user, pwd, 30, App.AppID.Service, "", "", "", out userData))
                {
                  break;
                }
                userSessionID = userData.userSessionID;
              }

              // Filters the lookup table on the super field's default filter value and asks only
              // for the linked field; at least one row must come back.
              Query.Command.Item query = new Query.Command.Item(Query.QueryMode.None, productItem.code, tableItem.code);
              query.filter.items.Add(new Query.Command.FilterItem(productItem.superField.item.code, Query.Command.FilterOperator.Equal, productItem.superField.item.behaviour.filter.defaultValue1));
              query.output.Add(new Query.Command.OutputItem("/" + fieldItem.code));

              Query.Data.Results results;

              // A failed query or an empty result ends the stage with an error naming the product.
              if (!p.Execute(userSessionID, query, true, out results))
              {
                s = "ERROR: Product:" + productItem.code + " Recompile required as no super field lookup failed " + query.status.message;
                break;
              }

              if (results.row.items.Count == 0)
              {
                s = "ERROR: Product:" + productItem.code + " Recompile required as no super field lookup has no results";
                break;
              }
            }
          }

          // The session opened above is closed once after the loop, and any error while closing is
          // ignored.
          if (!userSessionID.Equals(Guid.Empty))
          {
            try
            {
              this._core.server.user.SessionClose(userSessionID);
            }
            catch { }
          }
        }

        // Last stage: every product whose code does not start with MQ and that is not a
        // Sellarenlised query database must have at least one table.
        if (s.Length == 0)
        {
          for (int i = 0; i < this._core.product.items.Count; i++)
          {
            Schema.Product.Item productItem = this._core.product.items[i];
            // MQ-prefixed and Sellarenlised query products are left out of the table check.
            if (!productItem.code.StartsWith("MQ") && !productItem.IsSellarenlisedQueryDB())
            {
              if (productItem.table == null || productItem.table.items.Count == 0)
              {
                s = "ERROR: Product:" + productItem.code + " Recompile reqired as no tables found!";
                break;
              }
            }
          }
        }

        return s;
      }
      catch (System.Exception ex)
      {
        // Any exception in the stages above becomes a runtime error string instead of reaching the
        // caller.
        return "ERROR: Runtime " + ex.Message;
      }
    }

    /// <summary>
    /// Loads and prepares every product and returns true once the server is ready. Steps run in
    /// order: start the client, load plain product images, then wrapper images, open and check
    /// connections, check the System database, load global settings, build licence state, sync
    /// shipped items, then custom tables, schema changes and on-load events. Most failures set both
    /// errorMessage and serviceStartErr and return false; the finally block always clears
    /// alreadyStarting.
    /// </summary>
    public bool Startup(out string errorMessage)
    {
      // Names the current step. The outer catch adds it to the internal error message, so an
      // exception shows which step and product it came from.
      string fnCat = "";
      errorMessage = "";
      try
      {

        // Without a core nothing can start; the logged and returned message is still empty at this
        // point.
        if (this._core == null) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage); return false; }
        // Once a start has succeeded, later calls return true at once without loading anything
        // again.
        if (this.alreadyStarted) { return true; }

        //Let other threads know we are processing so we can do a thread waiting loop instead of returning failure
        if (this.alreadyStarting)
        {
          // Waits in 500 ms steps, so 480 steps is 240 seconds, or 4 minutes. It returns true once
          // the other thread's start has succeeded, and false when that thread clears
          // alreadyStarting without a successful start.
          for (int i = 0; i < 480; i++)  //4 minutes max wait, auth servers can be slow
          {
            System.Threading.Thread.Sleep(500);
            if (this.alreadyStarted) { return true; }
            if (!this.alreadyStarting) { errorMessage = serviceStartErr.Length > 0 ? serviceStartErr : "System Start up failed on another thread"; return false; }
          }

          errorMessage = "Timed out on thread wait for System Start up.  Please give the Service time to start before hitting it with multiple client requests";
          serviceStartErr = errorMessage;
          return false;
        }

        // From here this thread owns the start; the finally block clears the flag on every way
        // out.
        this.alreadyStarting = true;
        serviceStartErr = "";

        // The start time is reset on each real start, not only when the object is created.
        this.timeStartedUTC = DateTime.UtcNow;

        //Register dll Assembly Resolver
        galrarix.Library.DomainAssembly.EventHandlerAdd();


        // The client is started when it has not been initialized yet; in compile-check mode it is
        // always restarted, after a version check of the binary folder.
        if (!this._core.client.initialized || this.compileCheckMode)
        {
          if (this.compileCheckMode)
          {
            this._core.client.settings.metadata.VersionCheckBinaryFolder(false, true);
          }

          if (!this._core.client.Startup(out errorMessage))
          {
            errorMessage = "Failed to start Application.\r\n" + errorMessage;
            serviceStartErr = errorMessage;
            return false;
          }
        }

        // With no active product entries in the client settings there is nothing to load, so the
        // start fails before the product list is touched.
        if (this._core.client.settings.metadata.product.ActiveCount() == 0)
        {
          errorMessage = "No Product Datamodel files detected\r\nIf you have Local Connections enabled check that at least the Product System is connected and enabled\r\nPlease check the MetaData Folder to ensure that Product Datamodel files exist or run the Datamodel Installer.\r\nIf no Products are showing not even System then at least System.meta must to be reinstalled\r\nAnother check is, if you are running the Service then make sure the Service has Local Connections enabled, it cannot use Remote Connections\r\n";
          serviceStartErr = errorMessage;
          galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
          return false;
        }

        //Load meta data image file
        fnCat = "settings";
        // A new product list replaces any earlier one. Products are added in two passes, plain
        // products first and wrappers second, because a wrapper is built from its master.
        this._core.product = new Schema.Product.List();

        // When the environment marks this process as a service, runAsService is set, which keeps
        // client-side scripts from being compiled below.
        if (galrarix.Client.Settings.EnvironmentService.active) { runAsService = true; }

        // Refreshes extension image stubs and forces their masters to rebuild; the result is true
        // when any extension has an active custom feature key, which turns on the [ExtCF=]
        // handling during the sync loop further down.
        bool proLaunchingWrap = this._StartupExtensionLogic();

        // Set when at least one visible wrapper exists; it turns on the second loading pass and
        // the wrapper licence checks.
        bool moreThanOneProductFile = false;
        for (int i = 0; i < this._core.client.settings.metadata.product.items.Count; i++)
        {
          Client.Settings.Metadata.ProductItem settingsProductItem = this._core.client.settings.metadata.product.items[i];
          // Hidden entries are skipped. Extensions are also skipped in this pass: plain extensions
          // are merged into their master inside _StartupLoadImage and wrappers are loaded in the
          // second pass.
          if (settingsProductItem.IsHidden()) { continue; }

          if (settingsProductItem.product.IsExtension())
          {
            if (settingsProductItem.product.IsExtensionWrapper())
            {
              moreThanOneProductFile = true; //we have wrappers so we need to run extensions
            }
            continue;
          }

          fnCat = "settings " + settingsProductItem.product.descriptionUnique;

          // A product whose connection template is disabled is not loaded at all.
          if (!settingsProductItem.connectionTemplate.enabled)
          {
            if (System.IO.File.Exists(settingsProductItem.product.fileNameMetaDataBinaryImage))
            { }

          }
          else
          {
            //Load the image or datamodel.  Don't use an the ref var here because we could trash it, in a wrapper case its in the redirect file only
            Schema.Product.Item productItem = null;

            // On a load failure, silent mode records the error and moves to the next product;
            // otherwise the user is asked, Yes moves on and No or Cancel ends the start.
            if (!this._StartupLoadImage(settingsProductItem, out productItem, out errorMessage))
            {
              if (this.silentRunning) { this.serviceStartErr = errorMessage; continue; }
              if (System.Windows.Forms.MessageBox.Show(errorMessage + "\r\n\r\nDo you wish to continue?", "Startup Error", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Yes) { continue; }
              this.alreadyStarting = false;
              return false;
            }

            // Scripts and project DLLs are compiled or loaded before the product joins the list; a
            // compile failure is reported there but does not stop the product from being added.
            this._StartupScriptObjects(productItem);
            this._core.product.Add(productItem);
          }
        }

        //Do Wrapper merge last as it uses a previous compiled product
        if (moreThanOneProductFile)
        {
          // Second pass: each visible wrapper is loaded only when its master product is present in
          // the settings with an enabled connection.
          for (int i = 0; i < this._core.client.settings.metadata.product.items.Count; i++)
          {
            Client.Settings.Metadata.ProductItem settingsProductItem = this._core.client.settings.metadata.product.items[i];
            if (settingsProductItem.IsHidden()) { continue; }
            if (!settingsProductItem.product.IsExtensionWrapper()) { continue; }

            string extensionToProduct = settingsProductItem.product.extensionToProduct;

            //have to double check here that the master is enabled in case no wrappers allowed
            bool masterEnabled = false;
            // The master is matched by code without regard to case. When no master entry is found
            // at all, masterEnabled stays false and the wrapper is skipped.
            for (int t = 0; t < this._core.client.settings.metadata.product.items.Count; t++)
            {
              if (this._core.client.settings.metadata.product.items[t].product.code.Equals(extensionToProduct, StringComparison.OrdinalIgnoreCase))
              {
                if (!this._core.client.settings.metadata.product.items[t].connectionTemplate.enabled) { break; } //no wrappers because master is not enabled
                masterEnabled = true; break;  //Master is good to go!
              }
            }

            // Only here are wrappers built; _StartupLoadImage finds the master in the product list
            // filled by the first pass.
            if (masterEnabled)
            {
              Schema.Product.Item productItem = new Schema.Product.Item();
              // If the load fails and the user chooses Yes, productItem keeps the value set by the
              // failed call; the null check further down keeps WrapperToProductSet from running on
              // nothing.
              if (!this._StartupLoadImage(settingsProductItem, out productItem, out errorMessage))
              {
                if (this.silentRunning) { this.serviceStartErr = errorMessage; continue; }
                if (System.Windows.Forms.MessageBox.Show(errorMessage + "\r\n\r\nDo you wish to continue?", "Startup Error on Wrapper Datamodel: " + settingsProductItem.product.code, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Error) != System.Windows.Forms.DialogResult.Yes)
                { return false; }
              }
              else
              {
                this._StartupScriptObjects(productItem);
                this._core.product.Add(productItem);
              }

              //set licence extensions to his base system
              if (productItem != null) { productItem.WrapperToProductSet(extensionToProduct); }
            }
          }
        }

        // If every product was disabled, hidden or failed to load, the start fails here.
        if (this._core.product.items.Count == 0)
        {
          errorMessage = "No products are enabled!\r\nCheck the Metadata Folder, Connection details and enable at least one Product.";
          serviceStartErr = errorMessage;
          galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
          return false;
        }

        // Compile-check mode wants only the loading and compiling above, so it returns before any
        // database work.
        if (this.compileCheckMode) { return true; } //compile check wants this point only - because we want the code to compile


        // Only the System product and the one named product are kept; errors during removal are
        // ignored.
        if (this._restrictToProduct.Length > 0)
        {
          try
          {
            // Walks the list from the end so RemoveAt does not shift items that have not been
            // checked yet. Example: [System, A, B] with restriction "b" keeps B at index 2,
            // removes A at index 1, keeps System at index 0.
            for (int i = this._core.product.items.Count - 1; i >= 0; i--)
            {
              if (!this._core.product.items[i].IsSystem())
              {
                if (!this._restrictToProduct.Equals(this._core.product.items[i].code, StringComparison.OrdinalIgnoreCase))
                {
                  this._core.product.items.RemoveAt(i);
                }
              }
            }
          }
          catch { }
        }

        //Check the database versions and get CRC numbers for system products
        fnCat = "connections";
        // Set once the System product's connection opens and passes the health check; without it
        // the start fails after the loop.
        bool found = false;
        foreach (var productItem in this._core.product.items)
        {
          fnCat = "connections " + productItem.descriptionUnique;

          //Get the Connection Details
          productItem.connectionTemplate.parent = productItem;
          // The template's parent is set on the line above so the primary connection is picked
          // with the product in place.
          Connection.ItemDetails connDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);

          Connection.ItemInstance conn = null;

          // The extra System checks below give clearer messages than a plain connection error
          // would.
          if (productItem.IsSystem())
          {
            //Local Cache Mode
            if (this._core.localCacheMode)
            {
              // In local cache mode the System product's templates are replaced by one enabled
              // SQLite template pointing at the local cache file, and the connection details are
              // picked again from it.
              Connection.Template.Item item = new Connection.Template.Item(Connection.Platform.Other, false, "SQLite");
              item.connectionStringTemplate = "Data Source=" + this._core.localCacheDbPath + ";";
              item.connectionString = item.connectionStringTemplate;
              item.enabled = true;
              productItem.connectionTemplate.items.Clear();
              productItem.connectionTemplate.items.Add(item);
              connDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
            }

            //More specific details about possible issues
            Connection.Template.Item connTemplateItem = productItem.connection.GetPrimaryConnectionTemplate(productItem.connectionTemplate);
            if (connTemplateItem != null)
            {
              // For an attached-file connection string that points at the default System MDF file
              // in the metadata folder, the file must exist; the double backslashes in the path
              // are collapsed and the comparison ignores case.
              if (connTemplateItem.connectionString.Contains("AttachDbFilename="))
              {
                // Example: a metadata folder of C:\Meta\ gives the path C:\Meta\ followed by the
                // MDF file name.
                string fileName = (Core.environment.directory.metaData + "Jalranex.mdf").Replace("\\\\", "\\");
                if (connTemplateItem.connectionString.ToLower().Contains(fileName.ToLower()))
                {
                  if (!System.IO.File.Exists(fileName))
                  {
                    errorMessage = "Could not find the default Jalranex System database MDF file at location " + fileName + "\r\nPlease check the connection details in Client Setup and try a different connection type\r\n";
                    serviceStartErr = errorMessage;
                    return false;
                  }
                }
              }
              else if (connTemplateItem.property.FindValue("InitialCatalog", "ignor").ToString().Length == 0)
              {
                // A non-attached connection with an empty InitialCatalog property would reach the
                // server's default database, so the start stops here with a clear message.
                errorMessage = "Invalid connection details for " + productItem.description.getText() + "\r\nPlease check the connection details in Client Setup and ensure that the Initial Catalog is not blank\r\n";
                serviceStartErr = errorMessage;
                return false;
              }

            }
          }

          try
          {
            //Open the connection
            conn = connDetails.CreateInstance();
            // The core is set on the product before the connection opens, so code run while
            // opening can reach it.
            productItem.core = this._core;
            Access.Open(conn);
          }
          catch (Exception ex)
          {
            // On a failed open the message adds hints found in the exception text: one for the
            // local system account and one for a missing database driver, then the original
            // exception message.
            Access.ConnectionClose(conn);
            errorMessage = "Failed to connect to " + productItem.description.getText() + "  (" + productItem.descriptionUnique + ")\r\nPlease check the connection details in Client Setup and ensure that the database server is running.\r\n";

            if (ex.Message.Contains("NT AUTHORITY\\SYSTEM"))
            { errorMessage += "Set the Jalranex Windows Service 'Log On As' to a Service Account as Local System doesn't have access\r\n"; }

            errorMessage += ex.Message;
            if (ex.Message.Contains("Microsoft.ACE.OLEDB.12"))
            {
              errorMessage += "\r\nPlease download and install the Microsoft ACE.OLEDB.12 driver.\r\nThis driver runs with the version of Office you have installed. It is recommended you install both the 64bit version of Office and the driver to avoid issues.\r\n";
            }
            serviceStartErr = errorMessage;
            galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
            return false;
          }

          //System Health
          if (productItem.IsSystem())
          {
            //We have the System connection
            this.connDetails = connDetails;
            // The System connection is saved in this.connDetails on the line above; later code
            // such as ServiceCleanUp connects through it.
            found = true;

            //Look For Version Issues
            Item.SystemDatabaseStatus result = this.SystemDatabaseHealthCheck(conn, out errorMessage);
            // Any status other than Ok ends the start; the check has already filled errorMessage.
            if (result != Item.SystemDatabaseStatus.Ok) { serviceStartErr = errorMessage; return false; }

            // The datamodel sync check needs the full System database, so it is skipped in local
            // cache mode.
            if (!this._core.localCacheMode) { FormDesigner.Library.DatamodelSyncCheck(this._core, true); }
          }
          else
          {
            // Other products only need their optional test SQL to run; a failure closes the reader
            // and connection and ends the start.
            Connection.Template.Item item = productItem.connection.GetPrimaryConnectionTemplate(productItem.connectionTemplate);
            if (item != null)
            {
              string testSql = item.testConnectionSql;
              if (testSql.Length > 0)
              {
                IDataReader reader = null;
                try
                {
                  reader = Access.DataReaderOpen(conn, testSql);
                  Access.DataReaderClose(conn, reader);
                }
                catch
                {
                  Access.DataReaderClose(conn, reader);
                  Access.ConnectionClose(conn);
                  errorMessage = "Invalid connection details to Product " + productItem.description.getText() + "\r\nPlease check that the connection details in Client Setup are correct.\r\n\r\n";
                  serviceStartErr = errorMessage;
                  galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
                  return false;
                }
              }

              // For the Microsoft.Data.SqlClient provider the server's version text is read; when
              // it contains both marker words checked below, the template's code is changed so
              // later code can treat that platform apart. Errors here are ignored.
              if (item.providerName.Equals("Microsoft.Data.SqlClient", StringComparison.OrdinalIgnoreCase))
              {
                //Microsoft.Data.SqlClient
                IDataReader versionReader = null;
                try
                {
                  versionReader = Access.DataReaderOpen(conn, "select @@VERSION");
                  if (versionReader != null && versionReader.FieldCount >= 1)
                    while (versionReader.Read())
                    {
                      string ver = versionReader.GetString(0);
                      // Only the first row is looked at; if either word is missing the loop ends
                      // without changing the code.
                      if (!ver.Contains("Azure") || !ver.Contains("Warehouse")) { break; }
                      item.code = "FabricWarehouse";
                      break;
                    }
                  Access.DataReaderClose(conn, versionReader);
                }
                catch
                {
                  Access.DataReaderClose(conn, versionReader);
                  Access.ConnectionClose(conn);
                }
              }
            }
          }

          // Each product's connection is closed before the next is opened, so no check connection
          // is kept.
          Access.ConnectionClose(conn);
        }

        // The loop above sets found only for the System product, so without one the start fails.
        if (!found)
        {
          errorMessage = "The System product was not found!\r\nPlease check the meta data folder and connection details to ensure that System.meta is enabled";
          serviceStartErr = errorMessage;
          galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
          return false;
        }

        try
        {
          // In the service and scheduler the pending licence update stored in settings is cleared
          // at start; errors while removing it are ignored.
          if (App.ID == App.AppID.Service || App.ID == App.AppID.Scheduler)
          { this._core.server.settings.Remove("System.Settings.LastModified.License.Gen.Json"); } //Pull mode if we have an API Key
        }
        catch
        { }

        fnCat = "Company Details";

        // Company details and Sellarenlised query databases come from the System database, so both
        // are skipped in local cache mode.
        if (!this._core.localCacheMode)
        { this._core.server.company.Load(); }

        if (!this._core.localCacheMode)
        { this._StartupSellarenlisedQueryDatabasesLoad(); }

        fnCat = "Load Settings";
        // For each product the stored Global settings are loaded, or a new settings item is made
        // when none exists, and synced with the product's global properties.
        Server.ProductSettings.List productSettingsList = new Server.ProductSettings.List(this._core);
        foreach (Schema.Product.Item productItem in this._core.product.items)
        {
          fnCat = "Load Settings " + productItem.descriptionUnique;
          Server.ProductSettings.Item psItem;
          // Found items are marked Selected and new ones New; this status tells later save code
          // whether to update or insert.
          if (!productSettingsList.GetFullDetails(productItem.ID, true, Server.ProductSettings.Category.Global, out psItem))
          {
            psItem = new Server.ProductSettings.Item(Server.ProductSettings.Category.Global, productItem.ID, productItem);
            psItem.processStatus = Schema.ProcessStatus.New;
          }
          else
          {
            psItem.processStatus = Schema.ProcessStatus.Selected;
          }
          // After syncing, the settings item becomes the product's global runtime settings, and
          // each of its properties is copied into the product's state values.
          psItem.SyncProperties(productItem, productItem.properties.global);
          productItem.properties.globalRuntimeSettings = psItem;

          //Populate State Values
          foreach (Schema.Property.Item propItem in psItem.property.items)
          {
            productItem.stateValues.Add(new Schema.State.Item(propItem.code, propItem.value));
          }

          try
          {
            // Only the System product's settings feed the App statics below. Missing properties
            // take the default given to FindValue; an exception leaves the statics after the one
            // that failed unchanged.
            if (productItem.IsSystem())
            {
              App.allowServerSideFolder = productItem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerServerSideFolder", "").ToString().Trim();
              App.allowServerSideSecureFolder = productItem.properties.globalRuntimeSettings.property.FindValue("ServerSideSecureFolders", "").ToString().Trim();
              App.allowSqlAccessToProducts = productItem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerSQLAccessToProducts", "").ToString().Trim();
              // The flags go through IsYes, so their string defaults decide the value when the
              // property is absent.
              App.allowServerSideObjectAccess = Library.Data.IsYes(productItem.properties.globalRuntimeSettings.property.FindValue("AllowObjectAccessServerSide", "true"));
              App.allowServerSideCommandLine = Library.Data.IsYes(productItem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerServerSideCommandLine", "false"));
              App.allowServerSideJavaScript = Library.Data.IsYes(productItem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerServerSideJavaScript", "true"));
              App.restrictServerSideServiceTimersOnly = Library.Data.IsYes(productItem.properties.globalRuntimeSettings.property.FindValue("RestrictSchedulerServerSideServiceTimersOnly", "false"));
              App.restrictServerSideTimersIntervalSeconds = Library.Data.ValInt(productItem.properties.globalRuntimeSettings.property.FindValue("RestrictSchedulerServerSideTriggerIntervalSeconds", "0"));
              // A negative interval setting is clamped to zero.
              if (App.restrictServerSideTimersIntervalSeconds < 0) { App.restrictServerSideTimersIntervalSeconds = 0; }
              App.googleApiKey = productItem.properties.globalRuntimeSettings.property.FindValue("GoogleApiKey", "").ToString().Trim();
              App.msApiGraphClientId = productItem.properties.globalRuntimeSettings.property.FindValue("MsApiGraphClientId", "").ToString().Trim();
              App.msApiGraphTenantId = productItem.properties.globalRuntimeSettings.property.FindValue("MsApiGraphTenantId", "").ToString().Trim();
              App.msApiGraphClientSecret = productItem.properties.globalRuntimeSettings.property.FindValue("MsApiGraphClientSecret", "").ToString().Trim();
              App.msApiGraphScope = productItem.properties.globalRuntimeSettings.property.FindValue("MsApiGraphScope", "").ToString().Trim();
              App.msApiGraphUserName = productItem.properties.globalRuntimeSettings.property.FindValue("MsApiGraphUserName", "").ToString().Trim();
              App.msApiGraphUserPwd = productItem.properties.globalRuntimeSettings.property.FindValue("MsApiGraphUserPwd", "").ToString().Trim();
            }
          }
          catch
          {
            //Don't need to log, most like an old System product with missing properties
          }
        }

        fnCat = "Load Licence";
        // All licence state is reset before loading, so a second Startup does not keep counts from
        // an earlier licence.
        var licenceAPI = new Schema.Product.Licence();
        this._licenceSite = new Schema.Product.Licence();
        this._licenseUserFullCount = 0;
        this._licenseUserWebCount = 0;
        this._licenseUserActive = false;
        this._licenseIsNamed = false;
        // willRegenSitelicenceKey marks a valid site licence and willRegenSitelicenceKeyInvalid
        // marks one with a key that did not validate; either one stops product licences from
        // raising the user counts below.
        bool willRegenSitelicenceKey = false;
        bool willRegenSitelicenceKeyInvalid = false;

        int systemProductCount = 0;
        foreach (Schema.Product.Item productItem in this._core.product.items)
        {
          if (productItem.IsSystem()) //Load the site licence first, it overrides all other licences' for everything licensing
          {
            // A System product whose licence type is not System is logged as an error but still
            // loaded.
            if (productItem.licenceType != Schema.Product.Item.LicenceTypeInternal.System)
            {
              galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "The System Datamodel licence type is invalid");
            }

            // Local cache mode makes a licence in memory: concurrent users, count 10, expiring one
            // year from now, with a key generated for it.
            if (this._core.localCacheMode) //client cache mode
            {
              this._licenceSite = new Schema.Product.Licence(productItem, false, true);
              this._licenceSite.category = Schema.Product.Licence.Category.Concurrent_Users;
              this._licenceSite.userCount = 10;
              this._licenceSite.expiryDate = System.DateTime.Now.AddYears(1);
              this._licenceSite.key = this._licenceSite.Gen(1618, false);
            }
            else
            {
              //Site Code (local disk and registry)
              licenceAPI = new Schema.Product.Licence(productItem);
              // licenceAPI is loaded here for the Custom products below, which receive a clone of
              // it.
              licenceAPI.Load(this._core);

              //Site Code (local disk and registry)
              this._licenceSite = new Schema.Product.Licence(productItem, true, false);
              this._licenceSite.Load(this._core);

              //If we didn't find a License with a valid license type then try again
              if (this._licenceSite.key.Length == 0)
              { this._licenceSite = new Schema.Product.Licence(productItem, false, true); this._licenceSite.Load(this._core); }

              // The site licence is first loaded with one constructor flag pair; when that yields
              // no key the other pair is tried. A key that validates sets the counts, the named
              // flag and the active flag from the site licence.
              if (this._licenceSite.key.Length > 0)
              {
                // A site licence with a key that does not validate only sets the invalid flag; the
                // counts stay at zero.
                if (this._licenceSite.isValid)
                {
                  this._licenseUserFullCount = this._licenceSite.userCount;
                  this._licenseUserWebCount = this._licenceSite.userCountWebChannel;
                  this._licenseIsNamed = (this._licenceSite.category == Schema.Product.Licence.Category.Named_Users);
                  this._licenseUserActive = true;
                  willRegenSitelicenceKey = true;
                }
                else { willRegenSitelicenceKeyInvalid = true; }
              }
            }

            // Every product reporting IsSystem is counted, so a second System datamodel is caught
            // below.
            systemProductCount++;
          }
        }

        // More than one System datamodel ends the start with the count in the message.
        if (systemProductCount > 1)
        {
          errorMessage = "There are " + systemProductCount.ToString() + " System Datamodels installed where there should only be one. Please uninstall the bogus System Datamodel.";
          serviceStartErr = errorMessage;
          return false;
        }

        //Load Up the Licences
        foreach (Schema.Product.Item productItem in this._core.product.items)
        {
          //Sellarenlised query system datamodels keep their licence
          bool skipLicenceLoad = productItem.code.Equals("MQSYSDM") || (productItem.code.StartsWith("MQ") && productItem.licence != null && productItem.licence.productCode.Equals("MQSYSDM"));

          // The MQSYSDM product and MQ-prefixed products whose licence already names MQSYSDM keep
          // their licence; every other product gets a new licence object before its type decides
          // how it is filled.
          if (!skipLicenceLoad)
          {
            fnCat = "Load Licence " + productItem.descriptionUnique + " " + productItem.licenceType.ToString();
            productItem.licence = new Schema.Product.Licence(productItem);

            // None and Demo keep the new empty licence; Custom takes a clone of the API licence
            // loaded above; Distributed loads its own licence; System builds the localization from
            // its dictionary.
            switch (productItem.licenceType)
            {
              case Schema.Product.Item.LicenceTypeInternal.None:
                break;
              case Schema.Product.Item.LicenceTypeInternal.Demo:
                break;
              case Schema.Product.Item.LicenceTypeInternal.Custom:   //Product with 'Custom Licence' enabling metaData only
                productItem.licence = licenceAPI.Clone(productItem);
                break;
              case Schema.Product.Item.LicenceTypeInternal.Distributed: //Product with Distributed licence enabling metaData and license files
                productItem.licence.Load(this._core);
                break;
              case Schema.Product.Item.LicenceTypeInternal.System:
                //Get the default language
                this._core.localization = new Localization(this._core, productItem.dictionary, false);
                break;
              default:
                break;
            }
          }

          // Site Setup skips this step. Otherwise the site licence replaces a product licence when
          // SiteLicenseApply returns true; when there is no site licence, valid Custom or
          // Distributed licences raise the counts.
          if (App.ID != App.AppID.SiteSetup)
          {
            //Check the product licence against the Site Licence, if site license overrides it with 
            if (productItem.licence == null && productItem.code.Equals("MQSYSDM"))
            {
              // The MQSYSDM product with no licence gets an empty one, so the member accesses
              // below do not hit a null.
              productItem.licence = new Schema.Product.Licence();
            }
            else if (productItem.licence.SiteLicenseApply(this._licenceSite)) //cloned items
            { productItem.licence = this._licenceSite.Clone(productItem); }
            else if (!willRegenSitelicenceKey && !willRegenSitelicenceKeyInvalid && (productItem.licenceType == Schema.Product.Item.LicenceTypeInternal.Custom || productItem.licenceType == Schema.Product.Item.LicenceTypeInternal.Distributed))
            {
              // Counts only go up. Example: with no site licence, product A allowing 5 full users
              // and product B allowing 12 leave the full count at 12.
              if (productItem.licence.isValid)
              {
                if (productItem.licence.userCount > this._licenseUserFullCount)
                {
                  this._licenseUserFullCount = productItem.licence.userCount;
                  this._licenseUserActive = true;
                }

                if (productItem.licence.userCountWebChannel > this._licenseUserWebCount)
                {
                  this._licenseUserWebCount = productItem.licence.userCountWebChannel;
                  this._licenseUserActive = true;
                }
              }
            }
          }
        }

        //Flag the System licence when at least one licensed Datamodel is present
        bool licencedFound = false;
        // licencedFound is true when any non-System product has a licensed, unlimited licence
        // whose type is neither Demo nor zero.
        try
        {
          foreach (Schema.Product.Item productItem in this._core.product.items)
          {
            if (!productItem.IsSystem() && productItem.licence != null && productItem.licenceType != Schema.Product.Item.LicenceTypeInternal.Demo && (short)productItem.licenceType != 0 && productItem.licence.isLicenced && !productItem.licence.isLimited)
            { licencedFound = true; break; }
          }
          // Only the first System product gets the flag; errors in either loop are ignored and
          // leave the flag as it was.
          foreach (Schema.Product.Item productItem in this._core.product.items)
          {
            if (productItem.IsSystem()) { productItem.licence.systemIsLicensed = licencedFound; break; }
          }
        }
        catch
        { }


        // Wrapper licences are checked against their master after all licences are loaded.
        if (moreThanOneProductFile)
        {
          //Fixup WRAPPER Licence issues
          foreach (Schema.Product.Item productItem in this._core.product.items)
          {
            // When the master named by extensionToProduct is not found, the wrapper gets an empty
            // licence. In both cases extensionToProduct is cleared afterwards.
            if (productItem.IsExtensionWrapper())
            {
              Schema.Product.Item masterProductItem;
              if (!this._core.product.FindCodeFuzzy(productItem.extensionToProduct, out masterProductItem))
              {
                productItem.licence = new Schema.Product.Licence();
                productItem.extensionToProduct = "";
              }
              else
              {
                string warning = "Wrapper Datamodel: " + productItem.code + " depends on Master Datamodel: " + masterProductItem.code + " and it's license.  ";
                productItem.extensionToProduct = "";
                // Outside Site Setup, a master licence that is invalid, expired or limited, or a
                // wrapper allowing fewer full or web users than its master, replaces the wrapper's
                // licence with an empty one after a logged warning that is also shown unless
                // running silently.
                if (App.ID != App.AppID.SiteSetup)
                {
                  if (!masterProductItem.licence.isValid || masterProductItem.licence.isExpired || masterProductItem.licence.isLimited)
                  {
                    warning += "The Master License is not valid, licensed or is limited";
                    galrarix.Debug.Log.Warning("StartUp", warning);
                    if (!this._core.silentRunning) { System.Windows.Forms.MessageBox.Show(warning, "Wrapper License Issue", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information); }
                    productItem.licence = new Schema.Product.Licence();
                  }
                  else if ((productItem.licence.userCount < masterProductItem.licence.userCount) || (productItem.licence.userCountWebChannel < masterProductItem.licence.userCountWebChannel))
                  {
                    // Example: a master allowing 10 full users and a wrapper allowing 5 gives this
                    // warning and an empty wrapper licence.
                    warning += "The Wrapper has less User or Web Channel User Counts than the Master License";
                    galrarix.Debug.Log.Warning("StartUp", warning);
                    if (!this._core.silentRunning) { System.Windows.Forms.MessageBox.Show(warning, "Wrapper License Issue", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information); }
                    productItem.licence = new Schema.Product.Licence();
                  }
                }
              }
            }
          }
        }

        // A SyncEverything.txt file in the metadata folder forces a full sync once; the file is
        // deleted as soon as it is seen, so the next start syncs normally. Errors leave the flag
        // false.
        bool syncEverything = false;
        try
        {
          string syncFileFlag = Core.environment.directory.metaData + "SyncEverything.txt";
          try
          {
            if (System.IO.File.Exists(syncFileFlag)) { System.IO.File.Delete(syncFileFlag); syncEverything = true; }
          }
          catch { }
        }
        catch { }

        //Load Products Into Server Settings for Sync Check
        fnCat = "Server Product Sync";
        // Records each product's sync state in server settings and pushes its shipped items into
        // the server libraries.
        foreach (var productItem in this._core.product.items)
        {
          // Local cache mode skips syncing for every product.
          if (this._core.localCacheMode) { break; } //Client Cache Mode

          //Sellarenlised query system datamodels are not synced
          if (productItem.code.Equals("MQSYSDM")) { continue; }
          // Products licensed through MQSYSDM are skipped the same way as MQSYSDM itself.
          if (productItem.code.StartsWith("MQ") && productItem.licence != null && productItem.licence.productCode.Equals("MQSYSDM")) { continue; }

          // A product not already marked for sync is compared with its stored sync time; the
          // format stops at seconds, so only differences of a second or more count. The old
          // default date given to Find makes a product with no record always sync.
          if (!productItem.serverSyncRequired)
          {
            if (this._core.server.settings.Find("System.Product.Sync." + productItem.code, new DateTime(1901, 01, 01)).ToString("yyyyMMddHH:mm:ss") != productItem.version.lastModified.ToString("yyyyMMddHH:mm:ss"))
            {
              productItem.serverSyncRequired = true;
            }
          }

          // The Site Setup and Service apps sync every product even when nothing changed, so items
          // missing from the server are published again.
          if (productItem.serverSyncRequired || syncEverything)
          {
            //Sync needed or forced sync on
            this.StartupProductAndServerSync(productItem);
          }
          else if (App.ID == App.AppID.SiteSetup || App.ID == App.AppID.Service)
          {
            //Site Setup and the Server always sync so that missing objects get published
            this.StartupProductAndServerSync(productItem);
          }

          // Runs only when an extension has an active custom feature key and the product's third
          // attribute lists [ExtCF=] entries. Tables tagged with a feature the licence does not
          // grant are made to return no rows.
          if (proLaunchingWrap && (productItem.attribute3 != null) && productItem.attribute3.Contains("[ExtCF="))
          {
            //See if we have any [ExtCF] Feature Key entries in the Metadata that are not supported by the current licence
            string ExtCFs = "";
            string before, value;
            List<string> removeTables = new List<string>();
            // The licence's [CF=...] block becomes a comma-framed upper-case list. Example:
            // [CF=Sales, hr] gives ",SALES,HR,", so a feature is found only as a whole entry.
            if (Library.Strings.FindBlock("[CF=", "]", ref productItem.licence.featuresKey, out before, out value))
            { ExtCFs = "," + value.Replace(" ", "").ToUpper() + ","; }

            string workme = productItem.attribute3;
            // At most 39 [ExtCF=] blocks are read; each block found is removed from the working
            // copy so the next search finds the next one.
            for (int p = 1; p < 40; p++)
            {
              if (!Library.Strings.FindBlock("[ExtCF=", "]", ref workme, out before, out value))
              { break; }
              workme = workme.Replace(before, "");
              // Example: with ",SALES,HR," granted, [ExtCF=Ops] adds the tag [CF=OPS] to the
              // removal list while [ExtCF=Sales] adds nothing.
              if (!ExtCFs.Contains("," + value.ToUpper() + ","))
              { removeTables.Add("[CF=" + value.ToUpper() + "]"); }
            }
            // Tables are changed only when the licence is licensed and not limited.
            if (removeTables.Count > 0 && productItem.licence.isLicenced && !productItem.licence.isLimited)
            {
              foreach (var item in productItem.table.items)
              {
                // Table comments are compared in upper case with each removal tag.
                if (item.comment.Length > 0 && item.comment.Contains("[CF="))
                {
                  for (int p = 0; p < removeTables.Count; p++)
                  {
                    if (item.comment.ToUpper().Contains(removeTables[p]))
                    {
                      // The always-false predicate 101=102 makes the table return no rows; the
                      // check for it in the where clause stops it being added twice.
                      string value101 = " 101=102  /*Extension requires license feature key to work " + removeTables[p] + "*/\r\n";
                      if (!item.sql.where.Contains("101=102"))
                      {
                        if (item.sql.where.Length == 0)
                        { item.sql.where = value101; }
                        else
                        { item.sql.where = "\r\n AND " + value101; }
                      }
                    }
                  }
                }
              }
            }
          }

        }


        //Get Additional Details
        fnCat = "Load App Service";
        // Works out the service URLs stored into the environment settings below when those are
        // still empty.
        string applicationServiceURL = "";
        string apiServiceURL = "";
        string restServiceURL = "";
        string serviceURLpasswordHash = "";

        // As a service with a configured service item, the external URLs and a hash of the channel
        // password come from that item; otherwise local defaults are used.
        if (this.runAsService && galrarix.Client.Settings.EnvironmentService.serviceItem != null)
        {
          apiServiceURL = galrarix.Client.Settings.EnvironmentService.serviceItem.apiServiceExternalURL;
          restServiceURL = galrarix.Client.Settings.EnvironmentService.serviceItem.restServiceExternalURL;
          serviceURLpasswordHash = galrarix.Client.Settings.EnvironmentService.serviceItem.channel.HashP("<SERVICE-CHANNEL-SALT>");
          applicationServiceURL = galrarix.Client.Settings.EnvironmentService.serviceItem.applicationServiceExternalURL;
        }
        else
        {
          apiServiceURL = "localhost";
          applicationServiceURL = this._core.client.settings.metadata.product.applicationServiceURL;
          restServiceURL = "http://localhost:4005/mdService1Rest/";
        }

        if (applicationServiceURL.Length == 0) { applicationServiceURL = "http://localhost/SLA/md.Wpf.Applications.xbap"; }
        else if (!applicationServiceURL.ToLower().EndsWith(".xbap"))
        {
          if (!applicationServiceURL.EndsWith("/")) { applicationServiceURL = applicationServiceURL + "/"; }
          applicationServiceURL = applicationServiceURL + "md.Wpf.Applications.xbap";
        }

        //Check if this is the first save on Client Setup
        if (galrarix.Client.Settings.EnvironmentService.serviceURL.Length == 0)
        {
          // The environment values are only filled when empty, so a URL saved earlier in Client
          // Setup is never replaced.
          galrarix.Client.Settings.EnvironmentService.serviceURL = apiServiceURL;
          galrarix.Client.Settings.EnvironmentService.serviceURLpasswordHash = serviceURLpasswordHash;
        }

        if (galrarix.Client.Settings.EnvironmentService.applicationServiceURL.Length == 0)
        { galrarix.Client.Settings.EnvironmentService.applicationServiceURL = applicationServiceURL; }

        if (galrarix.Client.Settings.EnvironmentService.restUrl.Length == 0)
        { galrarix.Client.Settings.EnvironmentService.restUrl = restServiceURL; }

        /*                                             !!!!IMPORTANT!!!!
         * 
         * Custom sub tables rely on the parent table existing for Build process which has just been run, so we wait until now to call this routine
         * 
         * Do not change the position of RuntimeTableUpdate or the service start (Not just a start, it really means the Datamodels are loaded and ready to go)
         * This is important in sync scenarios even though you may not want to load custom tables, and is used by Form Designer / SiteSetup 
         * 
         */
        if (!this._core.localCacheMode)
        {
          string customTablesError;
          // A custom table failure is added to errorMessage and serviceStartErr, but the start
          // still goes on and can return true.
          if (!this.StartupLoadCustomTables(out customTablesError))
          {
            // The custom table message is added to any earlier text with a line break between
            // them.
            if (errorMessage.Length > 0) { errorMessage = errorMessage + "\r\n" + customTablesError; } else { errorMessage = customTablesError; }
            serviceStartErr = errorMessage;
          }

          //Check the versions of the databases and repair old columns and constraints where required
          this.StartupSchemaChangeCheck();

          //Update runtime static variables
          App.publisherThemeDefault = Query.Library.Publish.ThemeDefaultGet(this._core);
          // The publisher theme defaults are read after the schema check, which runs on the line
          // above.
          App.publisherThemeColorGeneral = Query.Library.Publish.ThemeColorDefaultGet(this._core, "General");
          App.publisherThemeColorChart = Query.Library.Publish.ThemeColorDefaultGet(this._core, "Chart");

          // Security roles are checked, then the on-load events run and the service clean-up
          // follows; local cache mode skips all of this block.
          Query.Library.SecurityRole.LoadCheck(this._core);

          //Start on load events
          StartUpOnLoadEvents();

          //Service Clean Up
          this.ServiceCleanUp();
        }

        // Setting alreadyStarted before returning is what lets waiting threads in the polling loop
        // return true.
        this.alreadyStarted = true;
        this.alreadyStarting = false;

        return true;
      }
      catch (System.Exception ex)
      {
        this.alreadyStarting = false;
        errorMessage = "Internal error during Startup  " + ex.Message + "\n\r" + fnCat;
        serviceStartErr = errorMessage;
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
        return false;
      }
      finally
      {
        // Runs on every exit path, including each early "return false". Threads waiting in the
        // loop above therefore always leave it, and they report success only when this start
        // worked.
        this.alreadyStarting = false;
      }
    }

    /// <summary>
    /// Builds a datamodel for each enabled Sellarenlised query database when the client settings
    /// allow them. Errors from loading the list are left in a local that is never read, and the
    /// method always returns true.
    /// </summary>
    private bool _StartupSellarenlisedQueryDatabasesLoad()
    {
      // When these databases are not allowed, nothing is loaded and the method still reports
      // success.
      if (!this._core.client.settings.metadata.product.mqDatabaseAllow) { return true; }

      //Load Sellarenlised Query Builds
      SellarenlisedQuery.Database.List dbList = new SellarenlisedQuery.Database.List(this._core);
      string errorMessage;
      dbList.SqlDatabaseListLoad(out errorMessage);

      // Only enabled databases have their datamodel built.
      foreach (SellarenlisedQuery.Database.Item dbItem in dbList.items)
      {
        if (dbItem.enabled)
        {
          SellarenlisedQuery.DataModel.Library dbLib = new SellarenlisedQuery.DataModel.Library(this._core, dbItem);
          dbLib.DatabaseBuildDatamodel();
        }
      }
      return true;
    }

    /// <summary>
    /// Runs before products load. For each visible extension it refreshes the extension's image
    /// stub file and forces the extension's master to rebuild and recompile. Returns true when any
    /// extension has an active custom feature key.
    /// </summary>
    private bool _StartupExtensionLogic()
    {
      // Returned to Startup, which uses it to turn on the [ExtCF=] table filtering.
      bool proLaunchingWrap = false;
      for (int i = 0; i < this._core.client.settings.metadata.product.items.Count; i++)
      {
        Client.Settings.Metadata.ProductItem settingsProductItems = this._core.client.settings.metadata.product.items[i];
        if (settingsProductItems.IsHidden()) { continue; }

        // Only extensions are handled here; plain products are left to _StartupLoadImage.
        if (settingsProductItems.product.IsExtension())
        {
          if (settingsProductItems.product.CustomFeatureKeyActive())
          {
            proLaunchingWrap = true;  //launching Masters and Wrappers all at once
          }

          try
          {
            //Update the image if required
            bool update = false;
            // The stub is rewritten when missing or when its creation time no longer equals the
            // extension's metadata file time.
            if (!System.IO.File.Exists(settingsProductItems.product.fileNameMetaDataBinaryImage)) { update = true; }
            else if (!System.IO.File.GetCreationTime(settingsProductItems.product.fileNameMetaDataBinaryImage).Equals(settingsProductItems.metaDataFileLastModifiedDateTime)) { update = true; }

            if (update)
            {
              // The stub holds only the extension's version text; its creation time is then set to
              // the metadata file time so the next start sees it as current.
              using (System.IO.StreamWriter sr = new System.IO.StreamWriter(settingsProductItems.product.fileNameMetaDataBinaryImage))
              { sr.Write(settingsProductItems.product.version.ToString(true)); }
              System.IO.File.SetCreationTime(settingsProductItems.product.fileNameMetaDataBinaryImage, settingsProductItems.metaDataFileLastModifiedDateTime);

              // Searches for the master: a visible non-extension product whose code matches
              // extensionToProduct without regard to case.
              for (int j = 0; j < this._core.client.settings.metadata.product.items.Count; j++)
              {
                Client.Settings.Metadata.ProductItem mItem = this._core.client.settings.metadata.product.items[j];
                if (mItem.IsHidden()) { continue; }
                // The master's image creation time is moved three minutes past its metadata time.
                // _StartupLoadImage reuses an image only when the two times are equal, so the
                // master image is rebuilt with the extension merged in.
                if (!mItem.product.IsExtension() && mItem.product.code.Equals(settingsProductItems.product.extensionToProduct, StringComparison.OrdinalIgnoreCase))
                {
                  //MASTER found

                  if (System.IO.File.Exists(mItem.product.fileNameMetaDataBinaryImage))
                  { System.IO.File.SetCreationTime(mItem.product.fileNameMetaDataBinaryImage, mItem.metaDataFileLastModifiedDateTime.AddMinutes(3)); }

                  #region SERVERSIDE
                  // The master's server-side process list is synced, and its master script DLLs
                  // are deleted so StartupCompileProcessScript finds no file and compiles again.
                  // Failed deletes are ignored.
                  mItem.product.processServerSide.Sync(mItem.product);

                  //Delete old temp session folder information
                  mItem.product.processServerSide.scripting.SetDllMasterFileNames();
                  // Errors while refreshing one extension are ignored and the loop moves on to the
                  // next.
                  try { System.IO.File.Delete(mItem.product.processServerSide.scripting.vBasic.dllMasterFileName); }
                  catch { }
                  try { System.IO.File.Delete(mItem.product.processServerSide.scripting.cSharp.dllMasterFileName); }
                  catch { }

                  #endregion


                  #region CLIENTSIDE
                  mItem.product.processClientSide.Sync(mItem.product);

                  //Delete old temp session folder information
                  mItem.product.processClientSide.scripting.SetDllMasterFileNames();
                  try { System.IO.File.Delete(mItem.product.processClientSide.scripting.vBasic.dllMasterFileName); }
                  catch { }
                  try { System.IO.File.Delete(mItem.product.processClientSide.scripting.cSharp.dllMasterFileName); }
                  catch { }
                  #endregion

                  break;

                }
              }
            }
          }
          catch { }
        }
      }
      // True when at least one extension had an active custom feature key.
      return proLaunchingWrap;
    }


    public void ServiceCleanUp()
    {
      // The default clean-up removes files last written more than three days ago by local time.
      this.ServiceCleanUp(DateTime.Now.AddDays(-3));
    }

    /// <summary>
    /// Runs only in the scheduler and service, once per process. It records the run in server
    /// settings, deletes old publish cache and query resource files, and marks recent open logon
    /// log rows as Cleared. Every error is ignored.
    /// </summary>
    public void ServiceCleanUp(DateTime cutOffDate)
    {
      try
      {
        if (App.ID != App.AppID.Scheduler && App.ID != App.AppID.Service) { return; }
        // The in-memory ID stops a second run in the same process through this Item.
        if (this._serviceCleanUpLastProcessID.Equals(App.processID)) { return; }
        this._serviceCleanUpLastProcessID = App.processID;

        try
        {
          // The ID in server settings stops a second run when the same process already recorded
          // one; otherwise both clean-up settings are replaced with this run's time and process
          // ID.
          Guid processID = this._core.server.settings.Find("System.Cleardown.ID", Guid.Empty);
          if (processID.Equals(App.processID)) { return; }
          this._core.server.settings.Remove("System.Cleardown.Last");
          this._core.server.settings.Remove("System.Cleardown.ID");

          // The old settings are removed first and then added again, so each setting keeps one
          // row.
          this._core.server.settings.Add(new Server.Settings.Item("System.Cleardown.Last", DateTime.UtcNow));
          this._core.server.settings.Add(new Server.Settings.Item("System.Cleardown.ID", App.processID));
        }
        catch { }

        //Service Clean Up
        string s = galrarix.Query.Library.Publish.CacheFolder();
        // Only .bin files in the publish cache folder are removed, and only those last written
        // before the cut-off.
        if (System.IO.Directory.Exists(s))
        {
          try
          {
            ArrayList files = galrarix.Library.Files.FolderGetFiles(s, "*.bin");
            if (files != null)
            {
              foreach (string fn in files)
              {
                try
                {
                  // Each file is handled in its own try, so a locked file does not stop the rest.
                  if (System.IO.File.GetLastWriteTime(fn) < cutOffDate)
                  {
                    System.IO.File.Delete(fn);
                  }
                }
                catch { }
              }
            }
          }
          catch { }
        }

        // The same age rule applies to Query*.xml files in the service resources folder.
        s = Core.environment.directory.serviceResources;
        if (System.IO.Directory.Exists(s))
        {
          try
          {
            ArrayList files = galrarix.Library.Files.FolderGetFiles(s, "Query*.xml");
            if (files != null)
            {
              foreach (string fn in files)
              {
                try
                {
                  if (System.IO.File.GetLastWriteTime(fn) < cutOffDate)
                  { System.IO.File.Delete(fn); }
                }
                catch { }
              }
            }
          }
          catch { }
        }

        //Log 

        Connection.ItemInstance conn = this._core.server.connDetails.CreateInstance();
        // The update below runs through a parameter command on a connection made from the System
        // connection details; the connection is closed in the finally block.
        IDbCommand cmd = Access.ParameterStart(conn);
        try
        {
          try
          {
            // Marks logon rows from any app except AppID 3 whose Other column is neither Closed
            // nor Cleared as Cleared, limited to rows started within the last 8 hours.
            string sql = "update \"mdUserLog\" set \"Other\"='Cleared'\r\nwhere\r\n   \"Category\"=1 /*Logon*/\r\n  and \"AppID\" not in(3) /*Site Setup*/ \r\n  and \"Other\" not in ('Closed','Cleared')\r\n";
            // Only the time condition depends on the platform: PostgreSQL interval syntax, or
            // DATEADD with GETUTCDATE for any other connection.
            if (conn.IsPostgreSQL)
            { sql = sql + "and \"StartTime\">= NOW() AT TIME ZONE 'UTC' - INTERVAL '8 hours' /*Last 8 hours*/\r\n"; }
            else
            { sql = sql + "and \"StartTime\">=DATEADD(HOUR,-8, GETUTCDATE()) /*Last 8 hours*/\r\n"; }
            Access.ExecuteCommand(cmd, sql);
          }
          catch { }
        }
        finally
        {
          Access.ConnectionClose(conn);
        }
      }
      catch { }
    }

    /// <summary>
    /// Runs each product's start-up event once the server is ready. A product's event runs only
    /// when reserved1 is set and active, with the SystemOnStartup category.
    /// </summary>
    public void StartUpOnLoadEvents()
    {
      try
      {
        for (int i = 0; i < this._core.product.items.Count; i++)
        {
          try
          {
            // Each product has its own try, so a failing event is logged with the product code and
            // the next product still runs.
            if (this._core.product.items[i].processEvents.reserved1 != null && this._core.product.items[i].processEvents.reserved1.Active())
            { this._core.product.items[i].ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnStartup, this._core.product.items[i].processEvents.reserved1, null); }
          }
          catch (Exception ex)
          {
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nProduct " + this._core.product.items[i].code);
          }
        }
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }

    /// <summary>
    /// Syncs only products whose stored sync time differs from their last-modified time, using the
    /// same second-level comparison as Startup, and without the forced and per-app sync cases.
    /// </summary>
    public void StartupProductSyncAll()
    {
      foreach (var productItem in this._core.product.items)
      {
        //Sellarenlised query system datamodels are not synced
        if (productItem.code.Equals("MQSYSDM")) { continue; }
        if (productItem.code.StartsWith("MQ") && productItem.licence != null && productItem.licence.productCode.Equals("MQSYSDM")) { continue; }

        // MQSYSDM and products licensed through it were skipped on the lines above.
        if (this._core.server.settings.Find("System.Product.Sync." + productItem.code, new DateTime(1901, 01, 01)).ToString("yyyyMMddHH:mm:ss") != productItem.version.lastModified.ToString("yyyyMMddHH:mm:ss"))
        {
          //Sync needed
          this.StartupProductAndServerSync(productItem);
        }
      }
    }

    /// <summary>
    /// Merges one shipped dash page into the server library. A missing page is created; an author
    /// of [delete] removes the stored page; a change in [hidden] state recreates it. When the
    /// shipped version is newer, the file's content is saved while the user's settings are kept;
    /// otherwise only an invalid security user is replaced. Always returns true.
    /// </summary>
    private bool StartupProductAndServerSyncDashPage(Schema.Product.Item productItem, Schema.Dash.PageItem dashPageItemUpdate)
    {
      // Shipped pages are always filed under the ProductOwner category.
      dashPageItemUpdate.category = "ProductOwner";

      Schema.Dash.PageItem existingDashPageItem;
      string finD;
      bool deleted = false;
      bool newItemIsHidden = false;

      // Loops at most twice: once to delete a page whose hidden state changed, and once more so
      // the lookup fails and the page is created fresh.
      while (true)
      {
        // Not found: a [delete] author does nothing, otherwise the security user is mapped to a
        // valid local user before the page is added.
        if (!galrarix.Query.Library.DashPage.Find(this._core, dashPageItemUpdate.group, dashPageItemUpdate.code, out existingDashPageItem, out finD))
        {
          //not found lets create it [delete] does nothing here
          if (dashPageItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase)) { return true; }

          //adjust security
          StartupProductAndServerSyncUserAdjust(ref dashPageItemUpdate.security.userName, ref dashPageItemUpdate.security.userToken);

          //Add it to the product owner library
          galrarix.Query.Library.DashPage.Update(this._core, dashPageItemUpdate, true, out finD);
          return true;
        }

        // Found and marked [delete]: the stored page is removed and nothing else happens.
        if (dashPageItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase))
        {
          //Found delete it, no reason for us to keep the updated file here - its just source control
          galrarix.Query.Library.DashPage.Delete(this._core, dashPageItemUpdate.group, dashPageItemUpdate.code, out finD);
          return true;
        }

        //When the hidden state changed the existing item is deleted and recreated
        newItemIsHidden = false;
        bool existingItemIsHidden = false;
        // [hidden] is searched in lower-case text, so any casing of the tag in the author field
        // counts.
        if (dashPageItemUpdate.author.Length > 0 && dashPageItemUpdate.author.ToLower().Contains("[hidden]"))
        { newItemIsHidden = true; }
        if (existingDashPageItem.author.Length > 0 && existingDashPageItem.author.ToLower().Contains("[hidden]"))
        { existingItemIsHidden = true; }

        // Same hidden state on both sides goes on to the version comparison.
        if (newItemIsHidden == existingItemIsHidden) { break; }

        // After one delete the loop stops, even if the lookup still finds the page, so it cannot
        // repeat without end.
        if (deleted) { break; }//Prevents infinite loop if delete fails
        if (!galrarix.Query.Library.DashPage.Delete(this._core, existingDashPageItem.group, existingDashPageItem.code, out finD)) { break; }
        deleted = true;
      }

      // A result above zero takes the shipped page; a delete that failed above also reaches this
      // comparison with the existing page.
      if (existingDashPageItem.version.CompareTo(dashPageItemUpdate.version, newItemIsHidden) > 0)
      {
        //Newer version from the Datamodel, keep the user settings of the existing page
        if (!newItemIsHidden)
        {
          // For visible pages the user's enabled flag and email are kept. The title and
          // description are kept too, unless the shipped title starts with "<<", in which case
          // that title is used with the marker removed.
          dashPageItemUpdate.enabled = existingDashPageItem.enabled;

          // Example: a shipped title "<<Sales" replaces the user's title with "Sales".
          if (dashPageItemUpdate.title.StartsWith("<<"))
          { dashPageItemUpdate.title = dashPageItemUpdate.title.Replace("<<", ""); }
          else
          {
            dashPageItemUpdate.title = existingDashPageItem.title;
            dashPageItemUpdate.description = existingDashPageItem.description;
          }

          dashPageItemUpdate.email = existingDashPageItem.email;
        }

        // Security always comes from the stored page, with its user then mapped to a valid local
        // user.
        dashPageItemUpdate.security = existingDashPageItem.security;
        StartupProductAndServerSyncUserAdjust(ref dashPageItemUpdate.security.userName, ref dashPageItemUpdate.security.userToken);

        galrarix.Query.Library.DashPage.Update(this._core, dashPageItemUpdate, true, out finD);
        return true;
      }
      else
      {
        // The stored page is saved again only when its security user is missing or disabled.
        if (!StartupProductAndServerSyncUserInvalid(existingDashPageItem.security.userName))
        {
          //while not most recent make sure we restore security back to original in case product files are new or sent off to developer
          StartupProductAndServerSyncUserAdjust(ref existingDashPageItem.security.userName, ref existingDashPageItem.security.userToken);
          galrarix.Query.Library.DashPage.Update(this._core, existingDashPageItem, true, out finD);
        }
      }
      return true;
    }

    /// <summary>
    /// Returns true when the user exists and is enabled, and false for an empty name, an unknown
    /// user or a disabled one. The user list is reloaded first if it changed. An exception returns
    /// true, so callers leave the item as it is.
    /// </summary>
    private bool StartupProductAndServerSyncUserInvalid(string userName)
    {
      try
      {
        // LoadIfUpdated runs before the empty-name test, so the list is fresh even when the name
        // is empty.
        this._core.server.user.LoadIfUpdated();
        if (userName == null || userName.Length == 0) { return false; }
        Server.User.Item u;
        // FindCode decides existence; a disabled account counts as invalid.
        if (this._core.server.user.FindCode(userName, out u))
        {
          if (u.disabled) { return false; }
          return true;
        }
        return false;
      }
      catch { }
      // Only reached after an exception.
      return true;
    }

    /// <summary>
    /// Replaces the user name with one valid local account and issues a new token for it. The name
    /// passed in is not kept: the first enabled admin wins when one exists. Otherwise it tries
    /// admin, then guest, then the first enabled user after a full reload. All errors are ignored.
    /// </summary>
    private void StartupProductAndServerSyncUserAdjust(ref string userName, ref string userToken)
    {
      try
      {
        // okay tracks whether a usable account has been chosen; each later step runs only while it
        // is false.
        bool okay = false;
        try
        {
          this._core.server.user.LoadIfUpdated();
          // The first enabled user with admin rights is taken.
          foreach (var item in this._core.server.user.items)
          {
            if (!item.disabled && item.adminRights)
            { userName = item.code; okay = true; break; }
          }
        }
        catch { }

        if (!okay)
        {
          //see if admin account
          userName = "admin";
          Server.User.Item u;
          // With no enabled admin the name admin is tried and accepted only if that account exists
          // and is enabled.
          if (this._core.server.user.GetFullDetails(userName, out u) && !u.disabled) { okay = true; }
        }

        // The name now held is checked once more; a valid account here also stops the guest and
        // fallback steps.
        if (userName.Length > 0 && this._core.server.user.GetFullDetails(userName, out Server.User.Item u2) && !u2.disabled) { okay = true; }

        // The guest account is tried next, with the same enabled check.
        if (!okay)
        {
          //see if guest account
          userName = "guest";
          Server.User.Item u;
          if (this._core.server.user.GetFullDetails(userName, out u) && !u.disabled) { okay = true; }
        }

        // Last step: the user list is fully reloaded and the first enabled user is taken; if none
        // exists the name stays as guest.
        if (!okay)
        {
          try
          {
            this._core.server.user.Load();
            foreach (var item in this._core.server.user.items)
            { if (!item.disabled) { userName = item.code; break; } }
          }
          catch { }
        }

        // The token is issued for whichever name was chosen, with a lifetime argument of
        // 60*24*9999 = 14,398,560.
        userToken = Server.User.List.UserTokenCreate(userName, "", "!!!", 60 * 24 * 9999);
      }
      catch { }
    }

    /// <summary>
    /// Merges one shipped form designer item into the server library, found by its ID and following
    /// the same create, delete and hidden rules as the dash page merge. It writes with the
    /// [DataReplace] mode when creating and [DataMerge] when updating, and changes nothing when the
    /// stored version is current. Always returns true.
    /// </summary>
    private bool StartupProductAndServerSyncFormDesigner(Schema.Product.Item productItem, galrarix.FormDesigner.FormItem fdsItemUpdate)
    {

      galrarix.FormDesigner.FormItem existingDashPageItem;
      string finD;
      bool deleted = false;
      bool newItemIsHidden = false;

      while (true)
      {
        // Not found: only a non-empty owner is mapped to a valid local user, and no token is kept.
        if (!galrarix.FormDesigner.Library.Find(this._core, fdsItemUpdate.id, false, false, false, out existingDashPageItem, out finD))
        {
          //not found lets create it [delete] does nothing here
          if (fdsItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase)) { return true; }

          //adjust security - For form designer items we set the security to what's in the file Ownership, we don't want to adjust them to a random user, this is for sync forms which don't allow different users to save pages directly to the database
          if (fdsItemUpdate.security.ownerLocked.Length > 0) { string tok = ""; StartupProductAndServerSyncUserAdjust(ref fdsItemUpdate.security.ownerLocked, ref tok); }

          //Add it to the product owner library
          galrarix.FormDesigner.Library.Commit(this._core, fdsItemUpdate, "[DataReplace]", out finD);
          return true;
        }

        // Found and marked [delete]: the stored form is removed by ID.
        if (fdsItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase))
        {
          //Found delete it, no reason for us to keep the updated file here - its just source control
          galrarix.FormDesigner.Library.Delete(this._core, fdsItemUpdate.id, out finD);
          return true;
        }

        //When the hidden state changed the existing item is deleted and recreated
        newItemIsHidden = false;
        bool existingItemIsHidden = false;
        // The hidden state is read from [hidden] in the author field, as in the other merges.
        if (fdsItemUpdate.author.Length > 0 && fdsItemUpdate.author.ToLower().Contains("[hidden]"))
        { newItemIsHidden = true; }
        if (existingDashPageItem.author.Length > 0 && existingDashPageItem.author.ToLower().Contains("[hidden]"))
        { existingItemIsHidden = true; }

        // Same hidden state on both sides, or a second pass after a delete, ends the loop.
        if (newItemIsHidden == existingItemIsHidden) { break; }
        if (deleted) { break; }//Prevents infinite loop if delete fails
        if (!galrarix.FormDesigner.Library.Delete(this._core, existingDashPageItem.id, out finD)) { break; }
        deleted = true;
      }

      // When the shipped version is newer, a visible item keeps the stored owner, while a hidden
      // item's owner is mapped to a valid local user.
      if (existingDashPageItem.version.CompareTo(fdsItemUpdate.version, newItemIsHidden) > 0)
      {
        //we have a newer version of an existing item
        if (!newItemIsHidden)
        {
          if (!fdsItemUpdate.description.StartsWith("<<"))
          { fdsItemUpdate.security.ownerLocked = existingDashPageItem.security.ownerLocked; }
          else
          { fdsItemUpdate.security.ownerLocked = existingDashPageItem.security.ownerLocked; }
        }
        else if (fdsItemUpdate.security.ownerLocked.Length > 0)
        { string tok = ""; StartupProductAndServerSyncUserAdjust(ref fdsItemUpdate.security.ownerLocked, ref tok); }
        // The item is saved with [DataMerge], while a newly created one uses [DataReplace].
        galrarix.FormDesigner.Library.Commit(this._core, fdsItemUpdate, "[DataMerge]", out finD);
      }
      return true;
    }

    /// <summary>
    /// Merges one shipped report-rows header by code, following the same create, delete and hidden
    /// rules. A newer shipped version keeps the stored owner for visible items or maps the owner
    /// for hidden ones; an older one changes nothing. Always returns true.
    /// </summary>
    private bool StartupProductAndServerSyncReportingRows(Schema.Product.Item productItem, galrarix.Query.ReportRows.HeaderItem rprItemUpdate)
    {

      galrarix.Query.ReportRows.HeaderItem existingDashPageItem;
      string finD;
      bool deleted = false;
      bool newItemIsHidden = false;

      while (true)
      {
        // Not found: a [delete] author does nothing; otherwise a non-empty owner is mapped to a
        // valid local user before the header is added.
        if (!galrarix.Query.Library.ReportRows.Find(this._core, rprItemUpdate.code, out existingDashPageItem, out finD))
        {
          //not found lets create it [delete] does nothing here
          if (rprItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase)) { return true; }

          //adjust security - the owner from the file is kept, it is only mapped to a valid user
          if (rprItemUpdate.ownerLocked.Length > 0) { string tok = ""; StartupProductAndServerSyncUserAdjust(ref rprItemUpdate.ownerLocked, ref tok); }

          //Add it to the product owner library
          galrarix.Query.Library.ReportRows.Update(this._core, rprItemUpdate, true, out finD);

          return true;
        }

        // Found and marked [delete]: the stored header is removed by code.
        if (rprItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase))
        {
          //Found delete it, no reason for us to keep the updated file here - its just source control
          galrarix.Query.Library.ReportRows.Delete(this._core, rprItemUpdate.code, out finD);
          return true;
        }

        //When the hidden state changed the existing item is deleted and recreated
        newItemIsHidden = false;
        bool existingItemIsHidden = false;
        if (rprItemUpdate.author.Length > 0 && rprItemUpdate.author.ToLower().Contains("[hidden]"))
        { newItemIsHidden = true; }
        if (existingDashPageItem.author.Length > 0 && existingDashPageItem.author.ToLower().Contains("[hidden]"))
        { existingItemIsHidden = true; }

        // Leaves the loop when the hidden states match or a delete has already been tried.
        if (newItemIsHidden == existingItemIsHidden) { break; }
        if (deleted) { break; }//Prevents infinite loop if delete fails
        if (!galrarix.Query.Library.ReportRows.Delete(this._core, existingDashPageItem.code, out finD)) { break; }
        deleted = true;
      }

      // Only a newer shipped version is written back; the stored header is otherwise left alone.
      if (existingDashPageItem.version.CompareTo(rprItemUpdate.version, newItemIsHidden) > 0)
      {
        //we have a newer version of an existing item
        if (!newItemIsHidden)
        {
          if (!rprItemUpdate.description.StartsWith("<<"))
          { rprItemUpdate.ownerLocked = existingDashPageItem.ownerLocked; }
          else
          { rprItemUpdate.ownerLocked = existingDashPageItem.ownerLocked; }
        }
        else if (rprItemUpdate.ownerLocked.Length > 0)
        { string tok = ""; StartupProductAndServerSyncUserAdjust(ref rprItemUpdate.ownerLocked, ref tok); }
        // The shipped header is saved with the owner decided above.
        galrarix.Query.Library.ReportRows.Update(this._core, rprItemUpdate, true, out finD);
      }
      return true;
    }

    /// <summary>
    /// Merges one shipped scheduler task by its unique code. Besides the shared create, delete and
    /// hidden rules, it tags the task with the product it came from, maps both the edit user and
    /// the run-as user, and keeps most user run settings when a newer version arrives. Always
    /// returns true.
    /// </summary>
    private bool StartupProductAndServerSyncScheduler(Schema.Product.Item productItem, galrarix.Types.Scheduler.TaskItem taskItemUpdate)
    {

      galrarix.Types.Scheduler.TaskItem existingTaskItem;
      string finD;
      bool deleted = false;
      bool newItemIsHidden = false;
      // dmDeployed records the product code that deployed this task.
      taskItemUpdate.dmDeployed = productItem.code;

      while (true)
      {
        // Tasks are looked up by codeUnique with an empty second argument.
        if (!galrarix.Query.Library.Scheduler.Find(this._core, taskItemUpdate.codeUnique, "", out existingTaskItem, out finD))
        {
          //not found lets create it [delete] does nothing here
          if (taskItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase)) { return true; }

          //adjust security
          StartupProductAndServerSyncUserAdjust(ref taskItemUpdate.security.editUserName, ref taskItemUpdate.security.runAsToken);
          // Both user mappings write the same runAsToken, so the token left at the end is the one
          // issued for the run-as user.
          StartupProductAndServerSyncUserAdjust(ref taskItemUpdate.security.runAsUserName, ref taskItemUpdate.security.runAsToken);

          // A non-empty owner is mapped too, with its token thrown away.
          if (taskItemUpdate.ownerLocked.Length > 0) { string tok = ""; StartupProductAndServerSyncUserAdjust(ref taskItemUpdate.ownerLocked, ref tok); }

          //Add it to the product owner library
          galrarix.Query.Library.Scheduler.Update(this._core, taskItemUpdate, true, "", out finD);
          return true;
        }

        if (taskItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase))
        {
          //Found delete it, no reason for us to keep the updated file here - its just source control
          galrarix.Query.Library.Scheduler.Delete(this._core, taskItemUpdate.codeUnique, "", out finD);
          return true;
        }

        //When the hidden state changed the existing item is deleted and recreated
        newItemIsHidden = false;
        bool existingItemIsHidden = false;
        if (taskItemUpdate.author.Length > 0 && taskItemUpdate.author.ToLower().Contains("[hidden]"))
        { newItemIsHidden = true; }
        if (existingTaskItem.author.Length > 0 && existingTaskItem.author.ToLower().Contains("[hidden]"))
        { existingItemIsHidden = true; }

        if (newItemIsHidden == existingItemIsHidden) { break; }
        if (deleted) { break; }//Prevents infinite loop if delete fails
        if (!galrarix.Query.Library.Scheduler.Delete(this._core, existingTaskItem.codeUnique, "", out finD)) { break; }
        deleted = true;
      }

      if (existingTaskItem.version.CompareTo(taskItemUpdate.version, newItemIsHidden) > 0)
      {
        //we have a newer version of an existing item
        taskItemUpdate.enabled = existingTaskItem.enabled;

        // With a newer version the enabled flag is always kept. A description starting with "<<"
        // keeps the owner and maps the users again; any other description keeps the stored
        // security, owner, run location, triggers, language, default folder and history options.
        if (taskItemUpdate.description.StartsWith("<<"))
        {
          taskItemUpdate.enabled = existingTaskItem.enabled; taskItemUpdate.ownerLocked = existingTaskItem.ownerLocked;
          StartupProductAndServerSyncUserAdjust(ref taskItemUpdate.security.editUserName, ref taskItemUpdate.security.runAsToken);
          StartupProductAndServerSyncUserAdjust(ref taskItemUpdate.security.runAsUserName, ref taskItemUpdate.security.runAsToken);
          if (taskItemUpdate.ownerLocked.Length > 0) { string tok = ""; StartupProductAndServerSyncUserAdjust(ref taskItemUpdate.ownerLocked, ref tok); }
        }
        else
        {
          // In this branch the user's own task settings survive the update while the rest of the
          // task comes from the file.
          taskItemUpdate.security = existingTaskItem.security;
          taskItemUpdate.ownerLocked = existingTaskItem.ownerLocked;
          taskItemUpdate.runLocation = existingTaskItem.runLocation;
          taskItemUpdate.tiggers = existingTaskItem.tiggers;
          taskItemUpdate.overrideLanguage = existingTaskItem.overrideLanguage;
          taskItemUpdate.folderDefault = existingTaskItem.folderDefault;
          taskItemUpdate.historyClearOption = existingTaskItem.historyClearOption;
          taskItemUpdate.historyMode = existingTaskItem.historyMode;

          taskItemUpdate.security = existingTaskItem.security;
          taskItemUpdate.ownerLocked = existingTaskItem.ownerLocked;
        }
        galrarix.Query.Library.Scheduler.Update(this._core, taskItemUpdate, true, "", out finD);

      }
      else
      {
        // An older or equal shipped version changes nothing unless the stored edit or run-as user
        // is missing or disabled; then both users are mapped again and the task is saved.
        if (!StartupProductAndServerSyncUserInvalid(existingTaskItem.security.editUserName) || !StartupProductAndServerSyncUserInvalid(existingTaskItem.security.runAsUserName))
        {
          //while not most recent make sure we restore security back to original in case product files are new or sent off to developer
          StartupProductAndServerSyncUserAdjust(ref existingTaskItem.security.editUserName, ref existingTaskItem.security.runAsToken);
          StartupProductAndServerSyncUserAdjust(ref existingTaskItem.security.runAsUserName, ref existingTaskItem.security.runAsToken);
          galrarix.Query.Library.Scheduler.Update(this._core, existingTaskItem, true, "", out finD);
        }
      }
      return true;
    }

    /// <summary>
    /// Merges one shipped publisher item by group and code under the ProductOwner category, with
    /// the shared create, delete and hidden rules. A found item whose shipped copy has no query
    /// item returns false. A newer version keeps the user's presentation settings; an older one
    /// only repairs an invalid security user.
    /// </summary>
    private bool StartupProductAndServerSyncPublisher(Schema.Product.Item productItem, galrarix.Query.Publish.Item publishItemUpdate)
    {
      // Shipped publisher items are always filed under the ProductOwner category.
      publishItemUpdate.category = Query.Publish.Category.ProductOwner;

      galrarix.Query.Publish.Item existingPublishItem;
      string finD;
      bool deleted = false;
      bool newItemIsHidden = false;

      while (true)
      {
        // Not found: a [delete] author does nothing; otherwise the security user is mapped and the
        // item added.
        if (!galrarix.Query.Library.Publish.Find(this._core, publishItemUpdate.group, publishItemUpdate.code, out existingPublishItem, out finD))
        {
          //not found lets create it [delete] does nothing here
          if (publishItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase)) { return true; }

          //adjust security
          StartupProductAndServerSyncUserAdjust(ref publishItemUpdate.security.userName, ref publishItemUpdate.security.userToken);
          //Add it to the product owner library
          galrarix.Query.Library.Publish.Update(this._core, publishItemUpdate, true, out finD);
          return true;
        }

        if (publishItemUpdate.author.Trim().Equals("[delete]", StringComparison.OrdinalIgnoreCase))
        {
          //Found delete it, no reason for us to keep the updated file here - its just source control
          galrarix.Query.Library.Publish.Delete(this._core, publishItemUpdate.group, publishItemUpdate.code, out finD);
          return true;
        }

        // The false result applies only to found items that are not being deleted; new items are
        // added without this check.
        if (publishItemUpdate.queryItem == null) { return false; } //Fail - we don't know how to work with this

        //When the hidden state changed the existing item is deleted and recreated
        newItemIsHidden = false;
        bool existingItemIsHidden = false;
        if (publishItemUpdate.author.Length > 0 && publishItemUpdate.author.ToLower().Contains("[hidden]"))
        { newItemIsHidden = true; }
        if (existingPublishItem.author.Length > 0 && existingPublishItem.author.ToLower().Contains("[hidden]"))
        { existingItemIsHidden = true; }

        if (newItemIsHidden == existingItemIsHidden) { break; }
        if (deleted) { break; }//Prevents infinite loop if delete fails
        if (!galrarix.Query.Library.Publish.Delete(this._core, existingPublishItem.group, existingPublishItem.code, out finD)) { break; }
        deleted = true;
      }

      // With a newer version, visible items keep enabled, email, cache, menu options and URL
      // parameters, plus the titles and description unless the shipped title starts with "<<".
      if (existingPublishItem.version.CompareTo(publishItemUpdate.version, newItemIsHidden) > 0)
      {
        //Newer version from the Datamodel, keep the user settings of the existing item
        if (!newItemIsHidden)
        {
          publishItemUpdate.enabled = existingPublishItem.enabled;

          if (publishItemUpdate.title.StartsWith("<<"))
          { publishItemUpdate.title = publishItemUpdate.title.Replace("<<", ""); }
          else
          {
            publishItemUpdate.title = existingPublishItem.title;
            publishItemUpdate.titleReport = existingPublishItem.titleReport;
            publishItemUpdate.titleReportFormat = existingPublishItem.titleReportFormat;
            publishItemUpdate.description = existingPublishItem.description;
          }

          publishItemUpdate.email = existingPublishItem.email;
          publishItemUpdate.cache = existingPublishItem.cache;

          // Menu options and URL parameters set by the user are kept over the file's values.
          publishItemUpdate.menuOptions = existingPublishItem.menuOptions;
          publishItemUpdate.urlParameters = existingPublishItem.urlParameters;

          // Each custom HTML block follows one rule: when the user turned it on and the shipped
          // item has it off, the user's flag and content are kept; otherwise the shipped block is
          // used.
          if (existingPublishItem.customHtmlStyleEnabled && !publishItemUpdate.customHtmlStyleEnabled)
          {
            publishItemUpdate.customHtmlStyleEnabled = existingPublishItem.customHtmlStyleEnabled;
            publishItemUpdate.customHtmlStyle = existingPublishItem.customHtmlStyle;
          }

          if (existingPublishItem.customHtmlHeaderEnabled && !publishItemUpdate.customHtmlHeaderEnabled)
          {
            publishItemUpdate.customHtmlHeaderEnabled = existingPublishItem.customHtmlHeaderEnabled;
            publishItemUpdate.customHtmlHeader = existingPublishItem.customHtmlHeader;
          }

          if (existingPublishItem.customHtmlFooterEnabled && !publishItemUpdate.customHtmlFooterEnabled)
          {
            publishItemUpdate.customHtmlFooterEnabled = existingPublishItem.customHtmlFooterEnabled;
            publishItemUpdate.customHtmlFooter = existingPublishItem.customHtmlFooter;
          }

          if (existingPublishItem.customHtmlColorsEnabled && !publishItemUpdate.customHtmlColorsEnabled)
          {
            publishItemUpdate.customHtmlColorsEnabled = existingPublishItem.customHtmlColorsEnabled;
            publishItemUpdate.customHtmlColors = existingPublishItem.customHtmlColors;
          }
        }

        // Security always comes from the stored item, with its user then mapped to a valid local
        // user.
        publishItemUpdate.security = existingPublishItem.security;
        StartupProductAndServerSyncUserAdjust(ref publishItemUpdate.security.userName, ref publishItemUpdate.security.userToken);

        galrarix.Query.Library.Publish.Update(this._core, publishItemUpdate, true, out finD);
        return true;
      }
      else
      {
        // When not newer, the stored item is saved again only when its security user is missing or
        // disabled.
        if (!StartupProductAndServerSyncUserInvalid(existingPublishItem.security.userName))
        {
          //while not most recent make sure we restore security back to original in case product files are new or sent off to developer
          StartupProductAndServerSyncUserAdjust(ref existingPublishItem.security.userName, ref existingPublishItem.security.userToken);
          galrarix.Query.Library.Publish.Update(this._core, existingPublishItem, true, out finD);
        }
      }

      return true;
    }


    /// <summary>
    /// Syncs one product's shipped items into the server. It first records the product's
    /// last-modified time as its sync time, repairs the temp resource folder, then reads each
    /// browser-content include file and passes every item in it to the matching merge method by
    /// file extension. Returns false only when an error occurs outside the per-file loop.
    /// </summary>
    public bool StartupProductAndServerSync(Schema.Product.Item productItem)
    {
      try
      {
        //Update Sync flag
        galrarix.Server.Settings.Item settingSync = new galrarix.Server.Settings.Item("System.Product.Sync." + productItem.code, productItem.version.lastModified);
        // The sync time is stored before any item is processed, so errors on single files do not
        // cause a repeat sync on the next start.
        this._core.server.settings.Update(settingSync, true);

        //Get latest temp folder repaired first otherwise you get splash images missing because the resource manager has not unpacked it
        productItem.ResourceRepairTempFolder(false, null);

        //Update Templates - Dashpages
        foreach (galrarix.Schema.IncludeFile.Item includeFileItem in productItem.includeFiles.GetFileByCategory(galrarix.Schema.IncludeFile.FolderCategory.System_BrowserContent, false, true))
        {
          try
          {
            //Update from repair folder
            string dashFileName = productItem.includeFiles.GetInternalFilePath(includeFileItem);
            // Only include files present in the repair folder are read; missing files are skipped.
            if (System.IO.File.Exists(dashFileName))
            {
              // Extensions decide the reader: .dbplist and .dbp or .xml are dash pages, .tasklist
              // and .task scheduler tasks, .rprlist and .rpr report rows, .fdslist and .fds form
              // designer items, .pbqlist publisher lists. Any other file is read as a single
              // publisher item.
              if (dashFileName.EndsWith(".dbplist", StringComparison.OrdinalIgnoreCase))
              {
                //Muliple Dashpages
                Schema.Dash.PageList pageItems = new Schema.Dash.PageList().SerializeFileRead(dashFileName);

                foreach (Schema.Dash.PageItem dashPageItem in pageItems.items)
                {
                  // Items with blank codes are skipped. In the single-item branches continue
                  // leaves the try and moves to the next include file.
                  if (dashPageItem.code.Trim().Length == 0) { continue; }
                  this.StartupProductAndServerSyncDashPage(productItem, dashPageItem);
                }

              }
              else if (dashFileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || dashFileName.EndsWith(".dbp", StringComparison.OrdinalIgnoreCase))
              {
                //Single Dashpages
                Schema.Dash.PageItem dashPageItem = new Schema.Dash.PageItem().SerializeFileRead(dashFileName);
                if (dashPageItem.code.Trim().Length == 0) { continue; }
                this.StartupProductAndServerSyncDashPage(productItem, dashPageItem);
              }
              else if (dashFileName.EndsWith(".tasklist", StringComparison.OrdinalIgnoreCase))
              {
                //Muliple Scheduler Tasks
                Types.Scheduler.List taskItems = new Types.Scheduler.List().SerializeFileRead(dashFileName);

                foreach (Types.Scheduler.TaskItem taskItem in taskItems.tasks)
                {
                  if (taskItem.code.Trim().Length == 0) { continue; }
                  this.StartupProductAndServerSyncScheduler(productItem, taskItem);
                }
              }
              else if (dashFileName.EndsWith(".task", StringComparison.OrdinalIgnoreCase))
              {
                //Single Scheduler Task
                Types.Scheduler.TaskItem taskItem = new Types.Scheduler.TaskItem().SerializeFileRead(dashFileName);
                if (taskItem.code.Trim().Length == 0) { continue; }
                this.StartupProductAndServerSyncScheduler(productItem, taskItem);
              }
              else if (dashFileName.EndsWith(".rprlist", StringComparison.OrdinalIgnoreCase))
              {
                //Muliple Report Rows
                Query.ReportRows.List rprItems = new Query.ReportRows.List().SerializeFileRead(dashFileName);

                foreach (Query.ReportRows.HeaderItem rpr in rprItems.items)
                {
                  if (rpr.code.Trim().Length == 0) { continue; }
                  this.StartupProductAndServerSyncReportingRows(productItem, rpr);
                }
              }
              else if (dashFileName.EndsWith(".rpr", StringComparison.OrdinalIgnoreCase))
              {
                //Single Report Rows
                Query.ReportRows.HeaderItem rpr = new Query.ReportRows.HeaderItem().SerializeFileRead(dashFileName);
                if (rpr.code.Trim().Length == 0) { continue; }
                this.StartupProductAndServerSyncReportingRows(productItem, rpr);
              }

              //Form Designer / Sync List
              else if (dashFileName.EndsWith(".fdslist", StringComparison.OrdinalIgnoreCase))
              {
                //Muliple Syncs
                galrarix.FormDesigner.List forms = new FormDesigner.List().SerializeFileRead(dashFileName);
                foreach (galrarix.FormDesigner.FormItem form in forms.items)
                {
                  if (form.id.Trim().Length == 0) { continue; }
                  this.StartupProductAndServerSyncFormDesigner(productItem, form);
                }
              }
              else if (dashFileName.EndsWith(".fds", StringComparison.OrdinalIgnoreCase))
              {
                //Single Sync
                galrarix.FormDesigner.FormItem form = new FormDesigner.FormItem().SerializeFileRead(dashFileName);
                if (form.id.Trim().Length == 0) { continue; }
                this.StartupProductAndServerSyncFormDesigner(productItem, form);
              }

              //Publisher List
              else if (dashFileName.EndsWith(".pbqlist", StringComparison.OrdinalIgnoreCase))
              {
                //Muliple Forms
                galrarix.Query.Publish.List publishItems = new Query.Publish.List().SerializeFileRead(dashFileName);

                foreach (galrarix.Query.Publish.Item publishItem in publishItems.items)
                {
                  if (publishItem.code.Trim().Length == 0) { continue; }
                  this.StartupProductAndServerSyncPublisher(productItem, publishItem);
                }
              }
              else
              {
                //Single Form
                galrarix.Query.Publish.Item publishItem = new Query.Publish.Item().SerializeFileRead(dashFileName);
                // Any extension not matched above falls through to here and is read as a single
                // publisher item.
                if (publishItem.code.Trim().Length == 0) { continue; }
                this.StartupProductAndServerSyncPublisher(productItem, publishItem);
              }
            }
          }
          catch (System.Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nInclude File Code:" + includeFileItem.code); }
        }
        // Errors on single files are logged with the include file code and the loop goes on, so
        // one bad file does not stop the rest.
        return true;
      }
      catch (System.Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
        // Only errors from the sync-time update or the temp folder repair reach this catch.
        return false;
      }
    }


    /// <summary>
    /// Brings product database tables in line with the datamodel for tables tagged for SQL sync.
    /// For each product it reads stored hashes from the database, then creates or rebuilds tables
    /// whose schema hash changed, or only rewrites extended properties when just that hash changed.
    /// In both cases the stored version must be older than the product's.
    /// </summary>
    private void StartupSchemaChangeCheck()
    {
      foreach (galrarix.Schema.Product.Item productItem in this._core.product.items)
      {
        // tableAdd comes from a <SQL.Sync.Schema> tag and tableScan from a <SQL.Sync.ExtProp> tag
        // in any table comment of the product.
        bool tableAdd = false;
        bool tableScan = false;

        string sqlSchemaDefault = "dbo";

        // The product's SchemaDefault attribute replaces the {_Product.Schema} placeholder in
        // table schemas below; when the attribute is absent, dbo is used.
        sqlSchemaDefault = productItem.AttributeGet("SchemaDefault", "dbo");

        foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items)
        {
          // The scan stops early once both kinds of tag have been seen.
          if (tableItem.comment.Contains("<SQL.Sync"))
          {
            if (tableItem.comment.Contains("<SQL.Sync.Schema>"))
            { tableAdd = true; }
            if (tableItem.comment.Contains("<SQL.Sync.ExtProp>"))
            { tableScan = true; }
            if (tableAdd && tableScan) { break; }
          }
        }

        if (tableAdd || tableScan)
        {
          //We do some installation things here the hash only affects the upgrade check it doesn't block the command
          string sql = galrarix.Library.Resources.GetText("SchemaUpdateHashList.sql");

          Connection.ItemInstance conn = null;
          IDataReader reader = null;
          // Each hash row is mapped by column position: schema, name, a third column, code,
          // version, schema hash, extended property hash.
          galrarix.Schema.GeneralList.List hashList = new galrarix.Schema.GeneralList.List();

          try
          {
            Connection.ItemDetails connDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
            conn = connDetails.CreateInstance();
            Access.Open(conn);
            reader = Access.DataReaderOpen(conn, sql);
            galrarix.Schema.GeneralList.Item hashTableItem = null;
            // All rows are read and the reader closed before any change runs, since the same
            // connection executes the statements below.
            while (reader.Read())
            {
              hashTableItem = new galrarix.Schema.GeneralList.Item();
              hashTableItem.other = Library.Data.Format(reader.GetValue(0));
              hashTableItem.other2 = Library.Data.Format(reader.GetValue(1));
              hashTableItem.tag = Library.Data.Format(reader.GetValue(2));
              hashTableItem.code = Library.Data.Format(reader.GetValue(3));
              hashTableItem.description = Library.Data.Format(reader.GetValue(4));
              hashTableItem.other3 = Library.Data.Format(reader.GetValue(5));
              hashTableItem.other4 = Library.Data.Format(reader.GetValue(6));
              // A row whose code column reads "<null>" takes the table name as its code, so
              // matching by code still works.
              if (hashTableItem.code.Equals("<null>")) { hashTableItem.code = hashTableItem.other2; }
              hashList.Add(hashTableItem);
            }
            Access.DataReaderClose(conn, reader);

            // Tables are sorted with sortSchema on and the flag is turned off again afterwards, so
            // later sorts use the normal order.
            productItem.table.sortSchema = true;
            productItem.table.items.Sort();
            productItem.table.sortSchema = false;

            // Matches each tagged table to its hash row by code, or by schema plus original name,
            // or by schema plus current SQL name, with the schema placeholder replaced.
            foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items)
            {
              if (tableItem.comment.Contains("<SQL.Sync."))
              {
                if (tableItem.comment.Contains("<SQL.Sync.Schema>") || tableItem.comment.Contains("<SQL.Sync.ExtProp>"))
                {
                  hashTableItem = null;
                  foreach (galrarix.Schema.GeneralList.Item item in hashList.items)
                  {
                    // Example: schema {_Product.Schema} with SchemaDefault "sales" matches a row
                    // whose schema column is "sales", compared without regard to case.
                    if (item.code.Equals(tableItem.code, StringComparison.OrdinalIgnoreCase)
                      || (tableItem.sql.orginal.schema.Length > 0 && tableItem.sql.orginal.name.Length > 0 && item.other.Equals(tableItem.sql.orginal.schema.Replace("{_Product.Schema}", sqlSchemaDefault), StringComparison.OrdinalIgnoreCase) && item.other2.Equals(tableItem.sql.orginal.name, StringComparison.OrdinalIgnoreCase))
                      || (tableItem.sql.orginal.schema.Length > 0 && tableItem.sql.name.Length > 0 && item.other.Equals(tableItem.sql.orginal.schema.Replace("{_Product.Schema}", sqlSchemaDefault), StringComparison.OrdinalIgnoreCase) && item.other2.Equals(tableItem.sql.name, StringComparison.OrdinalIgnoreCase))
                      )
                    { hashTableItem = item; break; }
                  }

                  // A table is rebuilt when it has no hash row, or when its schema hash differs
                  // and the stored version compares as older than the product version.
                  if (tableAdd)
                  {
                    //Table missing or Table Schema Changed
                    if (hashTableItem == null || (!hashTableItem.other3.Equals(tableItem.SqlSchemaTableChangeHash()) && new Schema.Version(hashTableItem.description).CompareTo(productItem.version, true) > 0))
                    {
                      galrarix.DatabaseSchema schema = new galrarix.DatabaseSchema();
                      // The prefix is the resolved schema plus "_". Example: "sales" gives
                      // "sales_", while dbo or an empty schema gives no prefix.
                      string prefix = tableItem.sql.orginal.schema.Trim().Replace("{_Product.Schema}", sqlSchemaDefault) + "_";
                      if (prefix.Equals("dbo_") || prefix.Equals("_")) { prefix = ""; }
                      string sqlBefore;
                      string sqlMain;
                      string sqlAfter;

                      // connDetails here is the local one for this product, so the SQL is
                      // generated for this product's platform.
                      if (schema.CreateSchemaTableSqlGet(tableItem, prefix, connDetails.platform, "", true, out sqlBefore, out sqlMain, out sqlAfter))
                      {
                        // SQL that contains the resource marker is passed through the resolver
                        // first, so its resource references are imported before running.
                        if (sqlBefore.Contains("/*JalraNex:Resource"))
                        {
                          galrarix.Library.Resolver ri = new galrarix.Library.Resolver(Guid.Empty, tableItem.parent.parent, tableItem, null);
                          sqlBefore = ri.ResourceImport(null, sqlBefore);
                        }

                        // The three SQL parts are joined with GO lines and split again, and each
                        // non-blank batch runs on its own.
                        foreach (var sqlItem in galrarix.Library.Data.SqlSplit(sqlBefore + "\r\nGO\r\n" + sqlMain + "\r\nGO\r\n" + sqlAfter, "GO"))
                        {
                          if (sqlItem.Trim().Length == 0) { continue; }
                          try
                          {
                            Access.ExecuteCommand(conn, sqlItem);
                          }
                          catch (System.Exception ex)
                          {
                            // A failing batch is logged unless it contains a drop or insert, whose
                            // failures are ignored; either way the remaining batches still run.
                            string t = sqlItem.Replace("\n", " ").Replace("\r", " ").ToLower();
                            if (!t.Contains("drop ") && !t.Contains("insert "))
                            {
                              galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + sqlItem);
                            }
                          }
                        }
                      }
                      // Skipping here leaves extended properties to the table creation, which
                      // already writes them.
                      continue; //If we updated the schema then we don't need to bother with extended properties as the schema creation does this
                    }
                  }

                  //Table Extended Properties Changed
                  if (tableScan && hashTableItem != null && !hashTableItem.other4.Equals(tableItem.SqlSchemaTableExtendedPropChangeHash()))
                  {
                    // Extended properties are rewritten only when their hash differs and the
                    // stored version is older than the product. Errors here are not caught inside
                    // the loop, so they end this product's check.
                    if (new Schema.Version(hashTableItem.description).CompareTo(productItem.version, true) > 0)
                    {
                      //Update ExtPropertyHash - RENAME TABLE\FIELD
                      galrarix.DatabaseSchema schema = new galrarix.DatabaseSchema();
                      // Extended properties are generated without a prefix.
                      string prefix = "";
                      string extendedProperty;
                      if (schema.CreateSchemaTableExtPropertiesGet(tableItem, prefix, connDetails.platform, out extendedProperty))
                      {
                        foreach (var sqlItem in galrarix.Library.Data.SqlSplit(extendedProperty, "GO"))
                        {
                          if (sqlItem.Trim().Length == 0) { continue; }
                          Access.ExecuteCommand(conn, sqlItem);
                        }
                      }
                    }
                  }

                }
              }
            }
          }
          catch
          {
            // On any error the reader and connection are closed and the product's remaining tables
            // are skipped.
            Access.DataReaderClose(conn, reader);
            Access.ConnectionClose(conn);
          }
          finally
          {
            // The connection is closed again here on every exit path.
            Access.ConnectionClose(conn);
          }
        }
      }
    }


    /// <summary>
    /// Loads the custom table list and updates each runtime table; per-table messages are ignored.
    /// It returns false only on an exception, and returns true even when ListGet put an error into
    /// errorMessage.
    /// </summary>
    private bool StartupLoadCustomTables(out string errorMessage)
    {
      errorMessage = "";

      try
      {
        galrarix.Schema.CustomTable.Main customTable = new Schema.CustomTable.Main(this._core);
        Schema.CustomTable.List items;

        // items comes from this out parameter, so the loop below depends on ListGet filling it.
        customTable.ListGet(out items, out errorMessage);

        foreach (Schema.CustomTable.Item item in items.items)
        {
          string runtimeMessage;
          // Each table is updated with the flag false and its own message is not kept.
          customTable.RuntimeTableUpdate(item, false, out runtimeMessage);
        }

        return true;
      }
      catch (System.Exception ex)
      {
        errorMessage = "Internal error during StartupLoadCustomTables  " + ex.Message;
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
        return false;
      }
    }


    /// <summary>
    /// Checks a named-user list against local accounts and stores the known ones as the named
    /// licence list. It returns false when any name is unknown, listing those names in errMes. The
    /// licensed user count is raised to at least the number of names given, including unknown ones.
    /// </summary>
    public bool LicenseUpdateNamedUsers(galrarix.Schema.Product.LicenseSystemUpdate licUpdate, bool webUsers, string userListRaw, out string errMes)
    {
      //ApiKey check has already happened
      this._core.server.user.Load();

      // The user list is fully reloaded on the line above, so names added since start-up are
      // found.
      errMes = "";
      string userList = "";

      //The CR LF sequence is OS dependent and the separator may be in the wrong format
      if (userListRaw.Contains("\n")) { userListRaw = userListRaw.Replace("\n", ";"); }
      // Newlines become semicolons on the line above; spaces around semicolons are removed here
      // before the split.
      userListRaw = galrarix.Library.Strings.GroomCrLfDuplications(userListRaw.Replace("; ", ";").Replace(" ; ", ";"));

      // Example: "u1; u2\nu9" with u9 unknown gives num 3, userList "u1\nu2", errMes "u9" and a
      // false result.
      string[] users = userListRaw.Split(';');
      int num = 0;

      foreach (var item in users)
      {
        // Blank entries are skipped and not counted.
        string uc = item.Trim();
        if (uc.Length == 0) { continue; }
        num += 1;

        // Known codes are joined with newlines and unknown codes with "; ".
        if (this._core.server.user.FindCodeExists(uc))
        {
          if (userList.Length > 0) { userList += "\n" + uc; } else { userList = uc; }
        }
        else
        {
          if (errMes.Length > 0) { errMes += "; " + uc; } else { errMes = uc; }
        }
      }

      // The full or web count, whichever matches webUsers, is raised to num when lower and never
      // lowered.
      if (webUsers)
      {
        //Force closure to obtain login if the number of licensed users are lower
        if (licUpdate.web.userCount < num) { licUpdate.web.userCount = num; }
      }
      else
      {
        //Force closure to obtain login if the number of licensed users are lower
        if (licUpdate.full.userCount < num) { licUpdate.full.userCount = num; }
      }

      // The named list is stored only when at least one name was known, so an all-unknown list
      // leaves the stored list as it was.
      if (userList.Length > 0)
      {
        //Name User License
        this._core.server.user.LicenseNamedListSet(webUsers, userList);
      }

      // The request's list is rewritten with "; " between names and holds only the known users.
      if (webUsers) { licUpdate.web.userNamedList = userList.Replace("\n", "; "); }
      else { licUpdate.full.userNamedList = userList.Replace("\n", "; "); }

      // Any unknown name makes the result false even though the known names were stored.
      if (errMes.Length > 0) { return false; }
      return true;
    }

    /// <summary>
    /// Checks the API key with the remote registration service, copies the vendor limits into the
    /// request, merges default feature keys, and checks or sets the expiry date. It then passes the
    /// request to LicenseUpdateExecute with saving on and renewal mode off. Each failure sets a
    /// numbered errorMessage and returns false.
    /// </summary>
    public bool LicenseUpdate(galrarix.Schema.Product.LicenseSystemUpdate licUpdate, galrarix.Schema.Product.LicenseSystemUpdateResponse response)
    {
      // A missing key ends the call before the service is contacted.
      if (licUpdate.api.key.Length == 0) { response.errorMessage = "300: Missing API Key. Contact Jalranex for a Partner API Key"; return false; }

      #region Web Service Check

      // The key check is a query posted to the registration service, with the key URL-encoded.
      string rest = "LicenseRegRest/DataSourcePost";
      string addedParameters = "&query=SLLicReg_API.PartnerApiKeyValidate&dfmt=jsonarray&dcat=UseNames"
                        + "&fltApiKey=" + Library.Data.UrlEncode(licUpdate.api.key);

      string restResponseRaw = Library.Misc.WebPageSystemLicRegPost(rest, "", addedParameters);

      // An empty JSON array means the service knows no such key. The test removes spaces first, so
      // "[ ]" is treated the same.
      if (restResponseRaw.Replace(" ", "").Trim().Equals("[]"))
      {
        response.errorMessage = "304: Invalid API Key '" + licUpdate.api.key + "' contact support@jalranex.com";
        return false;
      }

      // An empty reply means the service could not be reached.
      if (restResponseRaw.Length == 0)
      {
        response.errorMessage = "404: License Registration System is offline, contact support@jalranex.com";
        return false;
      }

      // The first "[" and last "]" are removed so the single-element array can be read as one
      // object.
      restResponseRaw = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(restResponseRaw, "[", ""), "]", "");

      Schema.Product.LicenseSystemUpdateRequestJSON restResponseObject = null;

      try
      { restResponseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Product.LicenseSystemUpdateRequestJSON>(restResponseRaw); }
      catch (Exception ex)
      {
        response.errorMessage = "307: Invalid or corrupt response from License Server contact support@jalranex.com\r\n" + restResponseRaw + "\r\n" + ex.Message;
        return false;
      }

      // A reply without a vendor code is treated as invalid.
      if (restResponseObject.VendorCode.Length == 0)
      {
        response.errorMessage = "310: Invalid or corrupt API Key response contact support@jalranex.com to check the key or register for new API Key\r\n" + restResponseRaw;
        return false;
      }

      // A locked key is refused.
      if (Library.Data.IsYes(restResponseObject.Locked))
      {
        response.errorMessage = "320: This API Key has been disabled. Contact support@jalranex.com\r\n" + restResponseRaw;
        return false;
      }

      // maxDays is set to 366 and then replaced by the value from the reply two lines later.
      licUpdate.api.maxDays = 366;
      licUpdate.api.vendorCode = restResponseObject.VendorCode.Trim();
      // The vendor code TEST turns on test mode, which changes the expiry rules below and marks
      // the licence name as test only.
      if (licUpdate.api.vendorCode.Equals("TEST")) { licUpdate.api.isTest = true; }
      licUpdate.api.vendorName = restResponseObject.VendorName.Trim();
      licUpdate.api.maxDays = restResponseObject.MaxDays;
      licUpdate.api.maxDaysDemo = restResponseObject.MaxDaysDemo;
      licUpdate.api.requireVendorSiteCode = Library.Data.IsYes(restResponseObject.RequireVendorSiteCode);
      licUpdate.api.allowAutoRenewal = Library.Data.IsYes(restResponseObject.AllowAutoRenewal);
      licUpdate.api.allowStartDate = Library.Data.IsYes(restResponseObject.AllowStartDate);
      licUpdate.api.featuresKeyDefault = restResponseObject.FeaturesKeyDefault.Trim();

      // A feature key of exactly <DELETE>, spaces aside, switches the request to delete mode and
      // clears the key.
      if (licUpdate.featureKey.Trim().Equals("<DELETE>"))
      {
        //for libraries, when you want to delete a specific license from a multiple product one use the <DELETE.  Normally setting both features and licence key
        licUpdate.featureKey = licUpdate.featureKey.Replace("<DELETE>", "");
        licUpdate.api.isDelete = true;
      }

      // schedulerApply records that [SCHEDULER] was taken out while merging keys, so it can be
      // added back afterwards.
      bool schedulerApply = false;
      // Vendor default feature keys are merged only when the request's key does not already
      // contain them, compared without regard to case, and not when both keys have a [DM= block.
      if (licUpdate.api.featuresKeyDefault.Length > 0)
      {
        if (!licUpdate.featureKey.ToLower().Contains(licUpdate.api.featuresKeyDefault.ToLower()))
        {
          //A [DM] block present in both keys is kept as it is
          if (!licUpdate.api.featuresKeyDefault.Contains("[DM=") || !licUpdate.featureKey.Contains("[DM="))
          {
            //Its time to apply some defaults, vendor might have put in something like [DM] or something like [ExtTA]
            if (licUpdate.api.featuresKeyDefault.Contains("[DM=") && licUpdate.featureKey.Replace("[SCHEDULER]", "").Contains("[") == false && licUpdate.featureKey.Trim().Length > 0)
            {
              //We have a [DM] only in vendor, but the product has something addition so compress them
              string before, value;
              // When the vendor default has a [DM= block and the request key has no other
              // brackets, the request key's text is added inside that block after a comma, and
              // doubled commas are collapsed.
              string fkNew = licUpdate.api.featuresKeyDefault;
              if (Library.Strings.FindBlock("[DM=", "]", ref fkNew, out before, out value))
              {
                schedulerApply = licUpdate.featureKey.Contains("[SCHEDULER]");
                if (schedulerApply) { licUpdate.featureKey = licUpdate.featureKey.Replace("[SCHEDULER]", "").Trim(); }
                fkNew = fkNew.Replace(before, "") + "[DM=" + value.Trim() + "," + licUpdate.featureKey.Trim() + "]";
                fkNew = fkNew.Replace(",,", ",");
                licUpdate.featureKey = fkNew;
              }
              else
              {
                // Otherwise the vendor default is put in front of the request key.
                licUpdate.featureKey = licUpdate.api.featuresKeyDefault + licUpdate.featureKey.Trim();
              }
            }
            else
            {
              licUpdate.featureKey = licUpdate.api.featuresKeyDefault + licUpdate.featureKey.Trim();
            }
          }
        }
      }
      // [SCHEDULER] is added back, or added when the request asked for the scheduler, and never
      // appears twice.
      if (licUpdate.scheduler || schedulerApply)
      {
        if (!licUpdate.featureKey.Contains("[SCHEDULER]")) { licUpdate.featureKey += "[SCHEDULER]"; }
      }

      // A vendor code given in the request must match the key's vendor code exactly.
      if (licUpdate.vendor.code.Length > 0 && (!licUpdate.vendor.code.Equals(licUpdate.api.vendorCode)))
      {
        response.errorMessage = "540: The Vendor Code '" + licUpdate.vendor.code + "' must match the API Key Vendor Code '" + licUpdate.api.vendorCode + "'";
        return false;
      }

      // Some keys require a vendor site code, and a blank one is refused.
      if (licUpdate.api.requireVendorSiteCode && licUpdate.vendor.siteCode.Trim().Length == 0)
      {
        response.errorMessage = "541: The Vendor Site Code must be set when using this API Key";
        return false;
      }

      // Test keys always get an expiry of today plus maxDays, and a maxDays above 366 is cut to 1.
      if (licUpdate.api.isTest)
      {
        //We can over ride the max date using test vendor code
        if (licUpdate.api.maxDays > 366) { licUpdate.api.maxDays = 1; }
        licUpdate.expiryDate = System.DateTime.Now.AddDays(licUpdate.api.maxDays);
      }
      else if (!licUpdate.api.isDelete)
      {
        // Non-delete, non-test requests: a demo request is refused when the key allows no demo
        // days.
        if (licUpdate.api.maxDaysDemo <= 0 && licUpdate.isDemo)
        {
          response.errorMessage = "511: Demo license have been disabled on this Vendor API Key";
          return false;
        }

        // A year past the cut-off counts as a set expiry; it must fall within maxDays, within
        // maxDaysDemo for demos, and below the code's upper year limit.
        if (licUpdate.expiryDate.Year > 2000)
        {
          if (licUpdate.expiryDate > DateTime.Now.AddDays(licUpdate.api.maxDays))
          {
            response.errorMessage = "510: Expiry Date cannot be more than " + licUpdate.api.maxDays.ToString() + " days into the future " + Library.Strings.FormatObject(licUpdate.expiryDate);
            return false;
          }
          if (licUpdate.isDemo)
          {
            if (licUpdate.expiryDate > DateTime.Now.AddDays(licUpdate.api.maxDaysDemo))
            {
              response.errorMessage = "510: The Demo Expiry Date cannot be more than " + licUpdate.api.maxDaysDemo.ToString() + " days into the future " + Library.Strings.FormatObject(licUpdate.expiryDate);
              return false;
            }
          }
          if (licUpdate.expiryDate.Year > 2027)
          {
            response.errorMessage = "510: Expiry Date is invalid or an application upgrade is required to support this date " + Library.Strings.FormatObject(licUpdate.expiryDate);
            return false;
          }
        }
        else
        {
          // An unset expiry is filled from maxDaysDemo for demos, or from maxDays, which falls
          // back to 30 when not positive.
          if (licUpdate.isDemo)
          { licUpdate.expiryDate = Library.Data.ValDate(DateTime.Now.AddDays(licUpdate.api.maxDaysDemo)); }
          else
          {
            if (licUpdate.api.maxDays <= 0) { licUpdate.api.maxDays = 30; }
            licUpdate.expiryDate = Library.Data.ValDate(DateTime.Now.AddDays(licUpdate.api.maxDays));
          }
        }
      }
      #endregion Web Service Check

      // The response receives the API details before the update runs.
      response.SetApiDetails(licUpdate); //Update the response

      // Runs through _core.server, with saving on and renewal mode off.
      return this._core.server.LicenseUpdateExecute(licUpdate, response, true, false);
    }

    /// <summary>
    /// Applies a licence request to every licensed product. It builds or updates the APP licence,
    /// rewrites its feature key tags, generates a new key, and registers it online with the first
    /// product's licence when saving. It then updates the server's site licence and counts and
    /// fills the response. persistChanges controls online registration and saving; renewalMode
    /// skips the vendor, site and count changes and resets the expiry from the auto-renew days.
    /// </summary>
    public bool LicenseUpdateExecute(galrarix.Schema.Product.LicenseSystemUpdate licUpdate, galrarix.Schema.Product.LicenseSystemUpdateResponse response, bool persistChanges, bool renewalMode)
    {
      response.errorMessage = "";
      string before;
      string value;

      try
      {
        // The server must be started first; a start failure is returned with the 900 prefix.
        if (!this._core.server.Startup(out response.errorMessage))
        {
          response.errorMessage = "900: " + response.errorMessage;
          return false;
        }

        // The reference code and vendor site code are copied to the response first, so they appear
        // even on early failures.
        response.license.referenceCode = licUpdate.referenceCode;
        response.license.vendor.siteCode = licUpdate.vendor.siteCode;

        // Delete mode clears both stored site licence kinds on the System product before the
        // product loop.
        if (licUpdate.api.isDelete)
        {
          // The two licence objects use the opposite constructor flag pairs, covering both places
          // a site licence can be loaded from.
          Schema.Product.Licence licenceSite = new Schema.Product.Licence(this._core.product.GetSystem(), true, false);
          licenceSite.Clear(_core);
          Schema.Product.Licence licenceClient = new Schema.Product.Licence(this._core.product.GetSystem(), false, true);
          licenceClient.Clear(_core);
        }
        else if (!renewalMode)
        {
          // A named list in either part of the request forces the Named_Users type when none was
          // given and clears both stored named lists before the new ones are set.
          if (licUpdate.full.userNamedList.Trim().Length > 0 || licUpdate.web.userNamedList.Trim().Length > 0)
          {
            //Force a named license category 
            if (licUpdate.licenseType.Length == 0) { licUpdate.licenseType = Schema.Product.Licence.Category.Named_Users.ToString(); }
            // With a web list or no full list and no full users, the full count is set to 1 and a
            // 100 message is added.
            if (licUpdate.full.userCount <= 0)
            {
              if (licUpdate.full.userNamedList.Trim().Length == 0 || licUpdate.web.userNamedList.Trim().Length > 0)
              {
                licUpdate.full.userCount = 1;
                if (response.message.Length > 0) { response.message += "; "; }
                response.message += "100: Need at least one Full User license (Auto set)";
              }
            }

            this._core.server.user.LicenseNamedListSet(false, "");
            this._core.server.user.LicenseNamedListSet(true, "");

            // Without a web list a negative web count is set to zero.
            if (licUpdate.web.userNamedList.Trim().Length == 0 && licUpdate.web.userCount < 0)
            { licUpdate.web.userCount = 0; }
          }

          // Unknown names give a 580 error in errorMessage but do not stop the update.
          if (licUpdate.full.userNamedList.Trim().Length > 0)
          {
            if (!this.LicenseUpdateNamedUsers(licUpdate, false, licUpdate.full.userNamedList, out before))
            {
              before = "580: Invalid Named Users " + before;
              if (response.errorMessage.Length > 0) { response.errorMessage += "; "; }
              response.errorMessage += before;
            }
            response.license.full.userNamedList = licUpdate.full.userNamedList;
          }

          if (licUpdate.web.userNamedList.Trim().Length > 0)
          {
            if (!this.LicenseUpdateNamedUsers(licUpdate, true, licUpdate.web.userNamedList, out before))
            {
              // The web user message gets the 580 prefix unless the text already starts with it.
              if (before.StartsWith("580:"))
              { before = before + "; " + before; }
              else
              { before = "580: Invalid Named Users " + before; }

              if (response.errorMessage.Length > 0) { response.errorMessage += "; "; }
              response.errorMessage += before;
            }
            response.license.web.userNamedList = licUpdate.web.userNamedList;
          }
        }

        // Demos allow at most 5 full and 5 web users; other new requests allow at most 50 full and
        // 100 web users. Renewals and deletes skip the second limit.
        if (licUpdate.isDemo)
        {
          if (licUpdate.full.userCount <= 5 && licUpdate.web.userCount <= 5) { }
          else
          {
            response.errorMessage = "588: Demo license are limited to a max of 5 users";
            return false;
          }
        }
        else
        {
          if (!renewalMode && !licUpdate.api.isDelete)
          {
            if (licUpdate.full.userCount > 50 || licUpdate.web.userCount > 100)
            {
              response.errorMessage = "589: Licenses over 50 full users or 100 web users require a license file to be issued from support@jalranex.com";
              return false;
            }
          }
        }

        //Loop Products
        #region Array Products
        //Generate internet compatible object for registration
        bool registerOnline = false;
        // registerOnlineNoWait makes only the first product that reaches the registration step
        // post to the service and update the server's licence state.
        bool registerOnlineNoWait = true;
        // The registration object starts with the company item and the client version; the licence
        // is attached later.
        Schema.Product.LicenceRegister register = new galrarix.Schema.Product.LicenceRegister(null, this._core.server.company.item, "", this._core.client.app.version.ToString());

        // Only when saving is the register filled with usage counts and contact details.
        if (persistChanges)
        {
          #region Count Items

          try
          {
            // The datamodel list is "code:version" pairs joined by commas, leaving out the product
            // coded System.
            foreach (galrarix.Schema.Product.Item productItem in this._core.product.items)
            {
              if (productItem.code.Equals("System")) { continue; } //This item handled below
              if (register.app.dataModelList.Length > 0) { register.app.dataModelList += ","; }
              register.app.dataModelList += productItem.code + ":" + productItem.version.ToString(false);
            }

            // Enabled users are counted, then publisher items and scheduler tasks when their lists
            // load; errors here are ignored.
            foreach (var item in this._core.server.user.items)
            {
              if (!item.disabled) { register.app.siteSetupUserCount += 1; }
            }

            galrarix.Query.Publish.List items;
            if (galrarix.Query.Library.Publish.ListGet(this._core, out items, out before))
            {
              register.app.publisherCount = items.items.Count;
            }

            galrarix.Types.Scheduler.List items2;
            if (galrarix.Query.Library.Scheduler.ListGet(this._core, false, "", out items2, out before))
            {
              register.app.schedulerCount = items2.tasks.Count;
            }
          }
          catch { }

          // Renewals send the stored company details; other calls send the key and vendor in the
          // contact fields, with a category naming the mode: DELETE, TEST, DEMO or NORMAL.
          if (renewalMode)
          {
            if (this._core.server.company.item != null)
            {
              register.contact.category = "ApiMode:RENEW";
              register.contact.address = (this._core.server.company.item.address1 + " " + this._core.server.company.item.city + " " + this._core.server.company.item.country).Replace("  ", " ");
              register.contact.company = this._core.server.company.item.companyName;
              register.contact.email = this._core.server.company.item.email;
              register.contact.phone = this._core.server.company.item.phone;
            }
          }
          else
          {
            register.contact.address = "ApiKey:" + licUpdate.api.key;
            register.contact.company = "ApiVendorCode:" + licUpdate.api.vendorCode;
            register.contact.name = "ApiVendorName:" + licUpdate.api.vendorName;
            if (licUpdate.api.isDelete)
            { register.contact.category = "ApiMode:DELETE"; }
            else if (licUpdate.api.isTest)
            { register.contact.category = "ApiMode:TEST"; }
            else if (licUpdate.isDemo)
            { register.contact.category = "ApiMode:DEMO"; }
            else
            { register.contact.category = "ApiMode:NORMAL"; }
          }
          #endregion Count Items
        }

        //Run Through All Products To Sync
        foreach (Schema.Product.Item productItem in this._core.product.items)
        {
          // Demo and None products hold no registered licence and are skipped.
          if (productItem.licenceType == Schema.Product.Item.LicenceTypeInternal.Demo || (short)productItem.licenceType == (short)Schema.Product.Item.LicenceTypeInternal.None) { continue; }

          #region Sync
          // In delete mode the first product's old licence is registered online as deleted, and
          // every product is given a new empty licence.
          if (licUpdate.api.isDelete)
          {
            //Delete Everything
            if (registerOnlineNoWait)
            {
              // The flag is cleared before posting, so later products skip the post even when this
              // one returns early.
              registerOnlineNoWait = false;

              register.licence = productItem.licence.Clone();
              productItem.licence = new Schema.Product.Licence(productItem); //Clean it up
              string jsonData = register.ConvertToJson();
              // The register is sent as JSON, Triple DES encrypted, hex encoded and then URL
              // encoded as the p1 parameter.
              string jsonDataEn = Library.Data.StringToHex(Library.Data.EncryptTripleDES("<LICENSE-REGISTRATION-KEY>", jsonData));
              string restParameters = "&task=License.Register&usid=&response=json&p1=Data:" + Library.Strings.UrlEncode(jsonDataEn);
              string jsonResult = Library.Misc.WebPageSystemLicRegPost("LicenseRegRest/SchedulerTaskPost", "", restParameters);

              // Reply handling: empty means offline (700); OK or a MESSAGE: prefix means accepted;
              // a WARNING: prefix adds a 705 message and fails; anything else is a 707 rejection.
              if (jsonResult.Length == 0)
              {
                if (response.errorMessage.Length > 0) { response.errorMessage += "; "; }
                response.errorMessage = "700: Failed to register license change online due to service be offline or the internet is blocked. contact support@jalranex.com";
                return false;
              }

              if (!jsonResult.Equals("OK") && !jsonResult.StartsWith("MESSAGE:"))
              {
                if (jsonResult.StartsWith("WARNING:"))
                {
                  if (response.message.Length > 0) { response.message += "; "; }
                  response.message += "705: Online registration " + jsonResult;
                  return false;
                }

                if (response.errorMessage.Length > 0) { response.errorMessage += "; "; }
                response.errorMessage += "707: Online registration rejected license: " + jsonResult;
                return false;
              }
            }

            // Every product's licence is reset, including the first one, whose licence was already
            // reset before posting.
            productItem.licence = new Schema.Product.Licence(productItem); //Clean it up
          }
          else
          {
            // lic is the product's licence object itself, so the changes below apply to the
            // product directly until it is replaced.
            Schema.Product.Licence lic = productItem.licence;
            // A licence with no site code and no key is set up as new: site code, site name,
            // expiry, user counts and type are filled in the request, and the licence becomes an
            // APP licence.
            if (lic.siteCode.Length == 0 && lic.key.Length == 0)
            {
              if (licUpdate.site.code.Length == 0)
              {
                //NEW LICENCE
                licUpdate.site.code = Library.Strings.MidZ(Guid.NewGuid().ToString(), 0, 8).ToUpper();
                // Example: vendor V1 with a GUID starting "3f2a9c1b" gives the site code
                // "V1:3F2A9C1B".
                licUpdate.site.code = licUpdate.api.vendorCode + ":" + licUpdate.site.code;
              }
              // A default site name is built from the vendor code, marked as test or demo when
              // that applies.
              if (licUpdate.site.name.Length == 0)
              {
                if (licUpdate.api.isTest)
                { licUpdate.site.name = licUpdate.api.vendorCode + " - CLIENT (TEST ONLY - NOT FOR RETAIL)"; }
                else if (licUpdate.isDemo)
                { licUpdate.site.name = licUpdate.api.vendorCode + " - CLIENT (DEMO ONLY - NOT FOR RETAIL)"; }
                else
                { licUpdate.site.name = licUpdate.api.vendorCode + " - CLIENT"; }
              }

              // The contact category becomes RENEW for renewals, or NEW when not in test mode.
              if (renewalMode) { register.contact.category = "ApiMode:RENEW"; }
              else if (!licUpdate.api.isTest) { register.contact.category = "ApiMode:NEW"; }

              // An unset expiry becomes today plus the demo days or maxDays, falling back to 3
              // days for demos and 30 for others when those are not positive.
              if (licUpdate.expiryDate.Year < 2000)
              {
                if (licUpdate.isDemo)
                {
                  if (licUpdate.api.maxDaysDemo > 0)
                  { licUpdate.expiryDate = Library.Data.ValDate(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(licUpdate.api.maxDaysDemo); }
                  else
                  { licUpdate.expiryDate = Library.Data.ValDate(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(3); }
                }
                else
                {
                  //Auto Creation
                  if (licUpdate.api.maxDays > 0)
                  { licUpdate.expiryDate = Library.Data.ValDate(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(licUpdate.api.maxDays); }
                  else
                  { licUpdate.expiryDate = Library.Data.ValDate(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(30); }
                }
              }

              // A new licence with no counts and no named lists is refused.
              if (licUpdate.full.userCount == 0 && licUpdate.web.userCount == 0 && licUpdate.full.userNamedList.Length == 0 && licUpdate.web.userNamedList.Length == 0)
              {
                response.errorMessage = "590: Set the User Count or User Named List for Full and if required Web Users.";
                return false;
              }

              // The licence type defaults to Named_Users, and an empty vendor code or name is
              // filled from the API key's vendor.
              if (licUpdate.licenseType.Length == 0) { licUpdate.licenseType = Schema.Product.Licence.Category.Named_Users.ToString(); }

              if (licUpdate.vendor.code.Length == 0) { licUpdate.vendor.code = licUpdate.api.vendorCode; }
              if (licUpdate.vendor.name.Length == 0) { licUpdate.vendor.name = licUpdate.api.vendorName; }

              // New licences get the fixed APP product code and product ID, and the current time
              // as created.
              lic.productCode = "APP";
              lic.productID = Library.Data.ValGuid("c41c74fb-7cc7-43d4-ab3e-999999998880");
              lic.created = System.DateTime.Now;
            }

            // Only APP licences are changed; any other product licence is left as it is.
            if (lic.productCode.Equals("APP"))
            {
              // Outside renewals, an empty vendor code, or any test request, takes the key's
              // vendor details; otherwise the key's vendor must match the licence's vendor,
              // compared without regard to case, or the call fails with 550.
              if (!renewalMode)
              {
                if (lic.vendorCode.Length == 0 || licUpdate.api.isTest)
                {
                  //Update Vendor Details
                  lic.vendorCode = licUpdate.api.vendorCode;
                  lic.vendorName = licUpdate.api.vendorName;
                  registerOnline = true;
                }
                else
                {
                  if (!licUpdate.api.vendorCode.Equals(lic.vendorCode, StringComparison.OrdinalIgnoreCase)) { response.errorMessage = "550: Existing Vendor Code: " + lic.vendorCode + " does not match the API Key Vendor Code: " + licUpdate.api.vendorCode + ". Try clearing the license first."; return false; }
                }

                if (!licUpdate.api.isTest)
                {
                  // Each field below is copied only when the request value is non-blank and
                  // different, and each copy sets registerOnline so the changed licence is
                  // registered.
                  if (licUpdate.vendor.code.Trim().Length > 0 && licUpdate.vendor.code != lic.vendorCode) { lic.vendorCode = licUpdate.vendor.code.Trim(); registerOnline = true; }
                  if (licUpdate.vendor.name.Trim().Length > 0 && licUpdate.vendor.name != lic.vendorName) { lic.vendorName = licUpdate.vendor.name.Trim(); registerOnline = true; }
                }

                if (licUpdate.vendor.email.Trim().Length > 0 && licUpdate.vendor.email != lic.vendorEmail) { lic.vendorEmail = licUpdate.vendor.email.Trim(); registerOnline = true; }
                if (licUpdate.vendor.contact.Trim().Length > 0 && licUpdate.vendor.contact != lic.vendorContact) { lic.vendorContact = licUpdate.vendor.contact.Trim(); registerOnline = true; }
              }

              if (!renewalMode)
              {
                // Site code and company name follow the same copy-if-changed rule, outside
                // renewals only.
                if (licUpdate.site.code.Trim().Length > 0 && licUpdate.site.code != lic.siteCode) { lic.siteCode = licUpdate.site.code.Trim(); registerOnline = true; }
                if (licUpdate.site.name.Trim().Length > 0 && licUpdate.site.name != lic.companyName) { lic.companyName = licUpdate.site.name.Trim(); registerOnline = true; }
              }

              if (!renewalMode)
              {
                // A count of zero or more replaces a different stored count; a negative count
                // leaves the stored one unchanged.
                if (licUpdate.full.userCount >= 0 && licUpdate.full.userCount != lic.userCount) { lic.userCount = licUpdate.full.userCount; registerOnline = true; }
                if (licUpdate.web.userCount >= 0 && licUpdate.web.userCount != lic.userCountWebChannel) { lic.userCountWebChannel = licUpdate.web.userCount; registerOnline = true; }

                if (lic.userCount <= 0 && lic.userCount > 0)
                {
                  licUpdate.full.userCount = 1;
                  if (response.message.Length > 0) { response.message += "; "; }
                  response.message += "100: Need at least one Full User license (Auto set)";
                  lic.userCount = 1;
                  registerOnline = true;
                }
                // The type is taken from its first letter: C concurrent, N named, O other,
                // anything else named.
                if (licUpdate.licenseType.Length > 0)
                {
                  if (licUpdate.licenseType.ToUpper().StartsWith("C")) { lic.category = Schema.Product.Licence.Category.Concurrent_Users; }
                  else if (licUpdate.licenseType.ToUpper().StartsWith("N")) { lic.category = Schema.Product.Licence.Category.Named_Users; }
                  else if (licUpdate.licenseType.ToUpper().StartsWith("O")) { lic.category = Schema.Product.Licence.Category.Other; }
                  else { lic.category = Schema.Product.Licence.Category.Named_Users; }
                  registerOnline = true;
                }
                // A switch to named users turns on the server's named and active flags; a switch
                // to concurrent turns both off.
                if (lic.category == Schema.Product.Licence.Category.Named_Users && !this._core.server._licenseIsNamed) { this._core.server._licenseIsNamed = true; this._core.server._licenseUserActive = true; }
                else if (lic.category == Schema.Product.Licence.Category.Concurrent_Users && this._core.server._licenseIsNamed) { this._core.server._licenseIsNamed = false; this._core.server._licenseUserActive = false; }

                // A non-blank feature key, license key or set expiry in the request replaces the
                // stored one.
                if (licUpdate.featureKey.Trim().Length > 0 && licUpdate.featureKey != lic.featuresKey) { lic.featuresKey = licUpdate.featureKey.Trim(); registerOnline = true; }
                if (licUpdate.licenseKey.Trim().Length > 0 && licUpdate.licenseKey != lic.featuresKey) { lic.key = licUpdate.licenseKey.Trim(); registerOnline = true; }
                if (licUpdate.expiryDate.Year > 2000 && licUpdate.expiryDate != lic.expiryDate) { lic.expiryDate = licUpdate.expiryDate; registerOnline = true; }
              }

              // Tags, key and registration are rebuilt only when something changed or in renewal
              // mode.
              if (registerOnline || renewalMode)
              {
                // A licence still lacking a site or vendor code is replaced by a clone of the
                // server's site licence, and the product holds that clone from here on.
                if (lic.siteCode.Length == 0 || lic.vendorCode.Length == 0)
                {
                  //Primary Copy for server side
                  if (this._core.server._licenceSite != null)
                  {
                    lic = this._core.server._licenceSite.Clone();
                    productItem.licence = lic;
                  }
                }

                lic.created = System.DateTime.Now;

                // The vendor site code sent with the registration comes from the request, or in
                // non-renewals from the licence's site code.
                if (licUpdate.vendor.siteCode.Length > 0)
                { register.contact.other = "ApiVendorSiteCode:" + licUpdate.vendor.siteCode; }
                else if (!renewalMode)
                { register.contact.other = "ApiVendorSiteCode:" + lic.siteCode; }

                // Existing [IsDemo], [AutoRenew=], [VendorSiteCode=], [RefCode=] and [StartDate=]
                // tags are removed first, keeping the auto-renew days, vendor site code and
                // reference found, so each tag is written back at most once.
                lic.featuresKey = lic.featuresKey.Replace("[IsDemo]", "");

                // 30 days is used when no [AutoRenew=] tag exists.
                int autoDay = 30;
                string existingVendorCode = "";
                string existingRef = "";

                //Remove Existing
                if (Library.Strings.FindBlock("[AutoRenew=", "]", ref lic.featuresKey, out before, out value))
                {
                  // Each found tag is removed from the feature key before its value is kept.
                  lic.featuresKey = lic.featuresKey.Replace(before, "");
                  autoDay = Library.Data.ValInt(value);
                }
                if (Library.Strings.FindBlock("[VendorSiteCode=", "]", ref lic.featuresKey, out before, out value))
                {
                  lic.featuresKey = lic.featuresKey.Replace(before, "");
                  existingVendorCode = value.Trim();
                }
                if (Library.Strings.FindBlock("[RefCode=", "]", ref lic.featuresKey, out before, out value))
                {
                  lic.featuresKey = lic.featuresKey.Replace(before, "");
                  existingRef = value.Trim();
                }
                if (Library.Strings.FindBlock("[StartDate=", "]", ref lic.featuresKey, out before, out value))
                {
                  lic.featuresKey = lic.featuresKey.Replace(before, "");
                }

                //Apply
                if (licUpdate.isDemo)
                {
                  // Demos get the [IsDemo] tag and have auto-renewal turned off through the
                  // override.
                  lic.featuresKey += "[IsDemo]";
                  licUpdate.autoRenewalOverride = "N";
                }

                // Renewal days: with maxDays not positive, the found days or 30; with maxDays
                // above 370, 365; otherwise maxDays. Example: maxDays 90 writes [AutoRenew=90].
                if (licUpdate.AutoRenewal())
                {
                  if (licUpdate.api.maxDays <= 0)
                  {
                    if (autoDay > 0) { lic.featuresKey += "[AutoRenew=" + autoDay.ToString().Trim() + "]"; }
                    else { lic.featuresKey += "[AutoRenew=30]"; autoDay = 30; }
                  }
                  else
                  {
                    if (licUpdate.api.maxDays > 370)
                    {
                      //apikey with max license period  (there are webservice check also but this is belt and braces)
                      lic.featuresKey += "[AutoRenew=365]"; autoDay = 365;
                    }
                    else
                    {
                      lic.featuresKey += "[AutoRenew=" + licUpdate.api.maxDays.ToString().Trim() + "]";
                      autoDay = licUpdate.api.maxDays;
                    }
                  }

                  // In renewal mode the expiry becomes today plus the renewal days, with 0 treated
                  // as 30, unless the current year is past the upper limit.
                  if (renewalMode)
                  {
                    if (DateTime.Now.Year > 2027)
                    { response.message += "576: Expiry Date is too far into the future or the application needs an upgrade"; return false; }

                    //expiration activation
                    if (autoDay == 0) { autoDay = 30; }
                    lic.expiryDate = galrarix.Library.Data.ValDate(System.DateTime.Now.AddDays(autoDay));
                  }
                }

                // The vendor site code tag uses the request's value, or else the one found
                // earlier.
                if (licUpdate.vendor.siteCode.Length > 0)
                { lic.featuresKey += "[VendorSiteCode=" + licUpdate.vendor.siteCode + "]"; }
                else if (existingVendorCode.Length > 0)
                { lic.featuresKey += "[VendorSiteCode=" + existingVendorCode + "]"; }

                // A start date is written only when it is set and still in the future, in
                // yyyy-MM-dd form.
                if (licUpdate.startDate.Year > 2000 && licUpdate.startDate > DateTime.Now)
                { lic.featuresKey += "[StartDate=" + licUpdate.startDate.ToString("yyyy-MM-dd") + "]"; }

                // The reference tag uses the request's code, or else the one found earlier.
                if (licUpdate.referenceCode.Length > 0)
                { lic.featuresKey += "[RefCode=" + licUpdate.referenceCode + "]"; }
                else if (existingRef.Length > 0)
                { lic.featuresKey += "[RefCode=" + existingRef + "]"; }

                // Both test and demo markers are removed from the company name, and the one
                // matching the current mode is added back once.
                lic.companyName = lic.companyName.Replace(" (TEST ONLY - NOT FOR RETAIL)", "").Replace(" (DEMO ONLY - NOT FOR RETAIL)", "").Trim();
                if (licUpdate.api.isTest)
                {
                  if (!lic.companyName.Contains("TEST ONLY")) { lic.companyName += " (TEST ONLY - NOT FOR RETAIL)"; }
                }
                else if (licUpdate.isDemo)
                {
                  if (!lic.companyName.Contains("DEMO ONLY")) { lic.companyName += " (DEMO ONLY - NOT FOR RETAIL)"; }
                }

                // Outside renewals, the issue field records the API key used.
                if (!renewalMode)
                { lic.issue = "ApiKey:" + licUpdate.api.key; }

                // A new key is generated from the licence's current fields, so it must come after
                // every field and tag change above.
                lic.key = lic.Gen(1618, false);

                // Only the first changed licence reaches here with the flag still set; it is
                // registered and becomes the server's site licence.
                if (registerOnlineNoWait)
                {
                  registerOnlineNoWait = false;

                  // Without saving, registration and the save are skipped, but the server's counts
                  // and site licence below are still updated.
                  if (persistChanges)
                  {
                    register.licence = lic.Clone();
                    string jsonData = register.ConvertToJson();
                    string jsonDataEn = Library.Data.StringToHex(Library.Data.EncryptTripleDES("<LICENSE-REGISTRATION-KEY>", jsonData));
                    string restParameters = "&task=License.Register&usid=&response=json&p1=Data:" + Library.Strings.UrlEncode(jsonDataEn);
                    string jsonResult = Library.Misc.WebPageSystemLicRegPost("LicenseRegRest/SchedulerTaskPost", "", restParameters);

                    // The same reply handling as the delete path applies; the licence is saved
                    // only when the service accepts it.
                    if (jsonResult.Length == 0)
                    {
                      if (response.errorMessage.Length > 0) { response.errorMessage += "; "; }
                      response.errorMessage = "700: License online registration failed due to the Service being offline or Internet access is blocked on this computer. contact support@jalranex.com";
                      return false;
                    }

                    if (!jsonResult.Equals("OK") && !jsonResult.StartsWith("MESSAGE:"))
                    {
                      if (jsonResult.StartsWith("WARNING:"))
                      {
                        if (response.message.Length > 0) { response.message += "; "; }
                        response.message += "705: Online registration " + jsonResult;
                        return false;
                      }

                      if (response.errorMessage.Length > 0) { response.errorMessage += "; "; }
                      response.errorMessage += "707: Online registration rejected license: " + jsonResult;
                      return false;
                    }
                    lic.Save(this._core);
                  }

                  //Update Server settings for new license values
                  this._core.server._licenseUserFullCount = lic.userCount;
                  // The server's counts, named flag and site licence come from the new licence;
                  // the old site licence's parent product is kept on the clone.
                  this._core.server._licenseUserWebCount = lic.userCountWebChannel;
                  this._core.server._licenseIsNamed = (lic.category == Schema.Product.Licence.Category.Named_Users);
                  galrarix.Schema.Product.Item parentProduct = this._core.server._licenceSite.parent;
                  this._core.server._licenceSite = lic.Clone();
                  this._core.server._licenceSite.parent = parentProduct;
                }
              }

              // The response is filled from the first licence that reaches here; a set vendor code
              // stops later products from overwriting it.
              if (response.license.vendor.code.Length == 0)
              {
                response.license.expiryDate = lic.expiryDate;
                response.license.licenseKey = lic.key;
                response.license.featureKey = lic.featuresKey;
                response.license.licenseType = lic.category.ToString();
                response.license.site.code = lic.siteCode;
                response.license.site.name = lic.companyName;
                response.license.referenceCode = licUpdate.referenceCode;
                response.license.vendor.siteCode = licUpdate.vendor.siteCode;
                response.license.vendor.code = lic.vendorCode;
                response.license.vendor.contact = lic.vendorContact;
                response.license.vendor.name = lic.vendorName;
                response.license.vendor.email = lic.vendorEmail;
                response.license.vendor.code = lic.vendorCode;
                response.license.full.userCount = lic.userCount;
                response.license.web.userCount = lic.userCountWebChannel;
              }
            }
          }
          #endregion Sync
        }
        #endregion Array Products

        // The scheduler flag is set from the request or from a [SCHEDULER] tag; errors leave it as
        // it was.
        try { response.license.scheduler = (licUpdate.scheduler || licUpdate.featureKey.Contains("[SCHEDULER]")); } catch { }

        // A delete, or a saved online change with no errors, stores the request as JSON for the
        // service and scheduler to pull and bumps the global last-modified time; otherwise any
        // pending JSON is removed.
        if (licUpdate.api.isDelete || (persistChanges && registerOnline && response.errorMessage.Length == 0))
        {
          //Flag for auto update
          DateTime sUTC = DateTime.UtcNow;
          // The stored JSON is what LicenseUpdateSyncCheck reads, removes and applies in other
          // processes.
          this._core.server.settings.Update("System.Settings.LastModified.License.Gen.Json", licUpdate.JsonGet(), true, true);
          this._core.server.settings.Update("System.Settings.LastModified.Global", sUTC);
        }
        else
        {
          //No need to auto licence check as one was not detected
          this._core.server.settings.Remove("System.Settings.LastModified.License.Gen.Json");
        }

        return true;
      }
      catch (System.Exception ex)
      {
        response.errorMessage = "999: Runtime error - " + ex.Message;
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Renews the site licence when it is due and the registration service still allows renewal for
    /// its vendor and site. Calls are limited by two windows: sign-in checks and general checks
    /// each wait for their own window. Every error is ignored.
    /// </summary>
    public void LicenseRenewalCheck(bool signInCheck)
    {
      // A check runs only when the window for its kind has passed.
      if (signInCheck)
      {
        if (this._licenseUpdateRenewalCheckNextWindowSignIn > DateTime.UtcNow) { return; }
      }
      else
      {
        if (this._licenseUpdateRenewalCheckNextWindowGeneral > DateTime.UtcNow) { return; }
      }

      // Both windows are pushed forward, 30 minutes and 3 hours, before any work, so a failure
      // partway through still waits before the next try.
      this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddMinutes(30);
      this._licenseUpdateRenewalCheckNextWindowGeneral = DateTime.UtcNow.AddHours(3);

      try
      {
        // Nothing more happens unless a site licence exists and reports that renewal is due.
        if (this._core.server._licenceSite == null || !this._core.server._licenceSite.isRenewDue) { return; }

        Schema.Product.Licence lic = this._core.server._licenceSite;
        string rest = "LicenseRegRest/DataSourcePost";

        string addedParameters = "&query=SLLicReg_API.VendorCodeValidation&dfmt=jsonarray&dcat=UseNames"
                          + "&fltVendorCode=" + Library.Data.UrlEncode(lic.vendorCode);


        // The vendor code is checked first. An empty reply moves the sign-in window to one hour
        // from now and stops.
        string restResponseRaw = Library.Misc.WebPageSystemLicRegPost(rest, "", addedParameters);

        if (restResponseRaw.Length == 0)
        {
          this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(1);
          return;
        }

        // An empty array means the service has no record, and the check goes on to the site step.
        if (!restResponseRaw.Replace(" ", "").Trim().Equals("[]"))
        {
          restResponseRaw = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(restResponseRaw, "[", ""), "]", "");

          Schema.Product.LicenseSystemUpdateVendorValidtionJSON restResponseObject = null;

          try
          { restResponseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Product.LicenseSystemUpdateVendorValidtionJSON>(restResponseRaw); }
          catch
          {
            galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Not responding or Invalid or corrupt response from License Server during vendor validation\r\n" + restResponseRaw);
            this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(1);
            return;
          }

          // A locked vendor stops renewal with a one-hour sign-in wait; renewals turned off for
          // the vendor push both windows six hours out.
          if (Library.Data.IsYes(restResponseObject.Locked))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License cannot be renewed because the Vendor Code is locked\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(1);
            return;
          }

          if (!Library.Data.IsYes(restResponseObject.AllowAutoRenewal))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License cannot be renewed because renewals are disabled on this Vendor Code\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(6);
            this._licenseUpdateRenewalCheckNextWindowGeneral = DateTime.UtcNow.AddHours(6);
            return;
          }
        }

        // The site code is checked next with the same reply rules. A locked site or renewals
        // turned off for the site push both windows six hours out.
        addedParameters = "&query=SLLicReg_API.SiteCodeValidation&dfmt=jsonarray&dcat=UseNames"
                          + "&fltVendorCode=" + Library.Data.UrlEncode(lic.vendorCode)
                          + "&fltSiteCode=" + Library.Data.UrlEncode(lic.siteCode);

        restResponseRaw = Library.Misc.WebPageSystemLicRegPost(rest, "", addedParameters);

        if (restResponseRaw.Length == 0)
        {
          this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(1);
          return;
        }

        if (!restResponseRaw.Replace(" ", "").Trim().Equals("[]"))
        {
          restResponseRaw = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(restResponseRaw, "[", ""), "]", "");

          Schema.Product.LicenseSystemUpdateSiteValidtionJSON restResponseObject = null;

          try
          { restResponseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Product.LicenseSystemUpdateSiteValidtionJSON>(restResponseRaw); }
          catch
          {
            galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Not responding or Invalid or corrupt response from License Server during vendor validation\r\n" + restResponseRaw);
            this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(1);
            return;
          }

          if (Library.Data.IsYes(restResponseObject.Locked))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License cannot be renewed because the Site Code is locked\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(6);
            this._licenseUpdateRenewalCheckNextWindowGeneral = DateTime.UtcNow.AddHours(6);
            return;
          }

          if (!Library.Data.IsYes(restResponseObject.AllowRenewal))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License cannot be renewed because renewals are disabled on this Site Code\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(6);
            this._licenseUpdateRenewalCheckNextWindowGeneral = DateTime.UtcNow.AddHours(6);
            return;
          }
        }

        // The renewal request is built from the current site licence: vendor, site, counts, type
        // and feature key, with auto-renewal forced on and an old start date.
        galrarix.Schema.Product.LicenseSystemUpdate licUpdate = new galrarix.Schema.Product.LicenseSystemUpdate();
        galrarix.Schema.Product.LicenseSystemUpdateResponse response = new Schema.Product.LicenseSystemUpdateResponse();

        #region Renewal Command
        licUpdate.autoRenewalOverride = "Y";
        licUpdate.startDate = galrarix.Library.Data.ValDate("1900-01-01");
        licUpdate.api.vendorCode = lic.vendorCode;
        licUpdate.api.vendorName = lic.vendorName;
        licUpdate.vendor.code = lic.vendorCode;
        licUpdate.vendor.name = lic.vendorName;
        licUpdate.vendor.email = lic.vendorEmail;
        licUpdate.vendor.contact = lic.vendorContact;
        // The [VendorSiteCode=] and [AutoRenew=] values are read from the feature key; the
        // auto-renew days become maxDays for the update.
        if (Library.Strings.FindBlock("[VendorSiteCode=", "]", ref lic.featuresKey, out addedParameters, out restResponseRaw))
        { licUpdate.vendor.siteCode = restResponseRaw; }
        licUpdate.site.code = lic.siteCode;
        licUpdate.site.name = lic.companyName;
        licUpdate.full.userCount = lic.userCount;
        licUpdate.web.userCount = lic.userCountWebChannel;
        licUpdate.licenseType = lic.category.ToString();
        licUpdate.featureKey = lic.featuresKey;
        if (Library.Strings.FindBlock("[AutoRenew=", "]", ref lic.featuresKey, out addedParameters, out restResponseRaw))
        { licUpdate.api.maxDays = Library.Data.ValInt(restResponseRaw); }

        #endregion Renewal Command
        // Runs with saving and renewal mode on, then both windows wait 24 hours whatever the
        // result.
        this._core.server.LicenseUpdateExecute(licUpdate, response, true, true);
        this._licenseUpdateRenewalCheckNextWindowSignIn = DateTime.UtcNow.AddHours(24);
        this._licenseUpdateRenewalCheckNextWindowGeneral = DateTime.UtcNow.AddHours(24);
      }
      catch { }

    }

    /// <summary>
    /// Returns true when the registration service reports the site licence's vendor, site or key as
    /// locked. Answers are cached: a normal check runs at most every 24 hours, a revoked result is
    /// checked again after 6 hours, and a failed call after 1 hour. Any error returns false.
    /// </summary>
    public bool LicenseRevokedCheck()
    {
      // Inside the window the cached answer is returned without contacting the service.
      if (this._licenseUpdateRevokeCheckNextWindow > DateTime.UtcNow) { return this._licenseUpdateRevokeCheckResult; }
      // The next window is set before any call, so an exception also waits 24 hours.
      this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(24);

      try
      {
        // Without a site licence, or when it does not ask for revoke checks, the cached answer is
        // returned.
        if (this._core.server._licenceSite == null || !this._core.server._licenceSite.isRevokeCheck) { return this._licenseUpdateRevokeCheckResult; }

        Schema.Product.Licence lic = this._core.server._licenceSite;
        string rest = "LicenseRegRest/DataSourcePost";

        //vendor
        string addedParameters = "&query=SLLicReg_API.VendorCodeValidation&dfmt=jsonarray&dcat=UseNames"
                          + "&fltVendorCode=" + Library.Data.UrlEncode(lic.vendorCode);

        string restResponseRaw = Library.Misc.WebPageSystemLicRegPost(rest, "", addedParameters);

        // An empty reply means the service could not be reached; it returns not revoked and tries
        // again in one hour.
        if (restResponseRaw.Length == 0)
        {
          this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(1);
          return false;
        }

        // An empty array means no record for the vendor, which is not treated as revoked, and the
        // site check follows.
        if (!restResponseRaw.Replace(" ", "").Trim().Equals("[]"))
        {
          restResponseRaw = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(restResponseRaw, "[", ""), "]", "");

          Schema.Product.LicenseSystemUpdateVendorValidtionJSON restResponseObject = null;

          try
          { restResponseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Product.LicenseSystemUpdateVendorValidtionJSON>(restResponseRaw); }
          catch
          {
            galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Not responding or Invalid or corrupt response from License Server during vendor validation\r\n" + restResponseRaw);
            this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(1);
            this._licenseUpdateRevokeCheckResult = false;
            return false;
          }

          // A locked vendor, site or key stores and returns true; the later checks are not run.
          if (Library.Data.IsYes(restResponseObject.Locked))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License has been revoked due to Vendor Code being locked\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(6);
            this._licenseUpdateRevokeCheckResult = true;
            return true;
          }
        }

        //site
        addedParameters = "&query=SLLicReg_API.SiteCodeValidation&dfmt=jsonarray&dcat=UseNames"
                          + "&fltVendorCode=" + Library.Data.UrlEncode(lic.vendorCode)
                          + "&fltSiteCode=" + Library.Data.UrlEncode(lic.siteCode);

        restResponseRaw = Library.Misc.WebPageSystemLicRegPost(rest, "", addedParameters);

        if (restResponseRaw.Length == 0)
        {
          this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(1);
          this._licenseUpdateRevokeCheckResult = false;
          return false;
        }

        if (!restResponseRaw.Replace(" ", "").Trim().Equals("[]"))
        {
          restResponseRaw = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(restResponseRaw, "[", ""), "]", "");

          Schema.Product.LicenseSystemUpdateSiteValidtionJSON restResponseObject = null;

          try
          { restResponseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Product.LicenseSystemUpdateSiteValidtionJSON>(restResponseRaw); }
          catch
          {
            galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Not responding or Invalid or corrupt response from License Server during site validation\r\n" + restResponseRaw);
            this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(1);
            this._licenseUpdateRevokeCheckResult = false;
            return false;
          }

          if (Library.Data.IsYes(restResponseObject.Locked))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License has been revoked due to Site Code being locked\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(6);
            this._licenseUpdateRevokeCheckResult = true;
            return true;
          }
        }

        //Key
        addedParameters = "&query=SLLicReg_API.KeyValidation&dfmt=jsonarray&dcat=UseNames"
                          + "&fltVendorCode=" + Library.Data.UrlEncode(lic.vendorCode)
                          + "&fltSiteCode=" + Library.Data.UrlEncode(lic.siteCode)
                          + "&fltKey=" + Library.Data.UrlEncode(lic.keyDisplay);

        // The key check sends the licence's display form of the key along with the vendor and site
        // codes.
        restResponseRaw = Library.Misc.WebPageSystemLicRegPost(rest, "", addedParameters);

        if (restResponseRaw.Length == 0)
        {
          this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(1);
          this._licenseUpdateRevokeCheckResult = false;
          return false;
        }

        if (!restResponseRaw.Replace(" ", "").Trim().Equals("[]"))
        {
          restResponseRaw = Library.Strings.ReplaceLast(Library.Strings.ReplaceFirst(restResponseRaw, "[", ""), "]", "");

          Schema.Product.LicenseSystemUpdateKeyValidtionJSON restResponseObject = null;

          try
          { restResponseObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Schema.Product.LicenseSystemUpdateKeyValidtionJSON>(restResponseRaw); }
          catch
          {
            galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Not responding or Invalid or corrupt response from License Server during key validation\r\n" + restResponseRaw);
            this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(1);
            this._licenseUpdateRevokeCheckResult = false;
            return false;
          }

          if (Library.Data.IsYes(restResponseObject.Locked))
          {
            galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "License has been revoked due to Key being locked\r\n" + restResponseObject.Message + "\n\r" + restResponseRaw);
            this._licenseUpdateRevokeCheckNextWindow = DateTime.UtcNow.AddHours(6);
            this._licenseUpdateRevokeCheckResult = true;
            return true;
          }
        }

        // All three checks passed, so the licence is not revoked.
        this._licenseUpdateRevokeCheckResult = false;
        return false;
      }
      catch
      {
        // Any exception counts as not revoked.
        this._licenseUpdateRevokeCheckResult = false;
        return false;
      }
    }

    /// <summary>
    /// Applies a licence update that another process stored in server settings. It runs only in the
    /// service and scheduler apps and is limited to a 15-second window when forced or a 5-minute
    /// window otherwise. The stored JSON is removed before it is applied, so each stored update is
    /// applied once.
    /// </summary>
    public void LicenseUpdateSyncCheck(bool forceCheck)
    {
      // Other apps never pull updates.
      if (App.ID != App.AppID.Service && App.ID != App.AppID.Scheduler) { return; } //Auto Pull API implemented only
      // Forced calls use the short window and normal calls the long one; both windows restart on
      // each run.
      if (forceCheck)
      {
        if (this._licenseUpdateSyncCheckNextWindowShort > DateTime.UtcNow) { return; }
      }
      else
      {
        if (this._licenseUpdateSyncCheckNextWindowLong > DateTime.UtcNow) { return; }
      }

      try
      {
        string jsonLicUpdate = this._core.server.settings.Find("System.Settings.LastModified.License.Gen.Json", "");
        this._licenseUpdateSyncCheckNextWindowLong = DateTime.UtcNow.AddMinutes(5);
        this._licenseUpdateSyncCheckNextWindowShort = DateTime.UtcNow.AddSeconds(15);
        // Nothing is stored means nothing to apply.
        if (jsonLicUpdate.Length == 0) { return; }

        // The setting is removed before parsing, so a bad JSON value is dropped instead of failing
        // on every check.
        this._core.server.settings.Remove("System.Settings.LastModified.License.Gen.Json");

        galrarix.Schema.Product.LicenseSystemUpdate licUpdate = Newtonsoft.Json.JsonConvert.DeserializeObject<galrarix.Schema.Product.LicenseSystemUpdate>(jsonLicUpdate);

        //Has API Key
        if (licUpdate.api.key.Length == 0 || licUpdate.api.vendorCode.Length == 0) { return; }

        // Requests without both an API key and a vendor code are ignored.
        galrarix.Schema.Product.LicenseSystemUpdateResponse response = new galrarix.Schema.Product.LicenseSystemUpdateResponse();
        response.SetApiDetails(licUpdate);//Copy parameters from licupdate to response
        // Runs without saving, so this process updates its own licence state without a second
        // online registration.
        this._core.server.LicenseUpdateExecute(licUpdate, response, false, false);
      }
      catch { }
    }

    /// <summary>
    /// Opens a product datamodel file and returns it with the template at its primary connection
    /// index. Returns false when the file does not open with an OK status or on any error, which is
    /// logged with the file name.
    /// </summary>
    public bool ProductGet(string fileName, out Schema.Product.Item productItem, out Connection.Template.Item connectionTemplate)
    {
      productItem = null;
      connectionTemplate = null;

      try
      {
        Schema.Product.Item tempProductItem = new galrarix.Schema.Product.Item();
        // A temporary product object opens the file, and productItem receives the loaded product.
        if (tempProductItem.Open(fileName, out productItem) != Schema.Product.Item.LoadStatus.OK) { return false; }

        // The primary index chooses which template entry is returned.
        int con = productItem.connectionTemplate.GetPrimaryConnectionIndex();
        connectionTemplate = productItem.connectionTemplate.items[con];
        return true;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\n\r" + fileName);
        return false;
      }
    }

    /// <summary>
    /// Adds a product at run time: it makes the product's unique code free, opens its connection,
    /// compiles its scripts, adds it to the product list and mounts it in user sessions. A failed
    /// connection is logged in silent mode or shown in a message box otherwise, and returns false.
    /// </summary>
    public bool ProductMount(galrarix.Schema.Product.Item productItem, galrarix.Connection.Template.Item connectionTemplate)
    {
      try
      {
        //Force a unique product if required
        string mySubCode = productItem.codeSub;

        // Numbers are added to the original sub code until no loaded product has the same unique
        // code. Example: sub code "A" taken tries "A1", then "A2"; after 100 tries the last number
        // stays.
        for (int x = 1; x <= 100; x++)
        {
          if (!this._core.product.FindCodeUnique(productItem.codeUnique)) { break; }
          productItem.codeSub = mySubCode + x.ToString();
        }

        // The details come from the template passed in, and a fresh mount ID is set before
        // connecting.
        Connection.ItemDetails connDetails = new Connection.ItemDetails(connectionTemplate);
        Connection.ItemInstance conn = connDetails.CreateInstance();
        productItem.mountID = Guid.NewGuid();

        try { Access.Open(conn); }
        catch (Exception ex)
        {
          if (this._core.silentRunning)
          {
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + productItem.descriptionUnique);
            return false;
          }
          System.Windows.Forms.MessageBox.Show("Failed to connection to " + productItem.descriptionUnique + "\r\nPlease check the connection details and ensure that the database server is running.\r\n\r\n" + ex.Message, "Connection Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
          return false;
        }

        // Scripts are compiled before the product is added, and sessions are mounted last so they
        // see the product in the list.
        this._StartupScriptObjects(productItem);
        this._core.product.Add(productItem);
        this.userSession.Mount(productItem);
        return true;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\n\r" + productItem.descriptionUnique);
        return false;
      }
    }

    /// <summary>
    /// Removes a mounted product: sessions are unmounted first, then server and client scripting
    /// are cleaned up, then the product leaves the list. Errors are logged with the product's
    /// unique code and return false.
    /// </summary>
    public bool ProductUnMount(Schema.Product.Item productItem)
    {
      try
      {
        // Sessions go first so none is left pointing at a product already cleaned up.
        this.userSession.UnMount(productItem);
        productItem.processServerSide.scripting.Cleanup();
        productItem.processClientSide.scripting.Cleanup();
        this._core.product.Remove(productItem);
        return true;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\n\r" + productItem.codeUnique);
        return false;
      }
    }

    /// <summary>
    /// Returns the loaded product for one settings entry. It reuses the cached binary image when
    /// that is current and complete, or else opens the datamodel file, merges extensions and a
    /// custom dictionary, and writes a new image. Wrappers are built from their master's image. New
    /// and updated products are marked for server sync.
    /// </summary>
    public bool _StartupLoadImage(Client.Settings.Metadata.ProductItem settingsProductItems, out Schema.Product.Item productItem, out string errorMessage)
    {
      productItem = null;
      errorMessage = "";

      try
      {
        // install means the image has to be rebuilt; it stays true unless a cached image passes
        // every check below.
        bool install = true;
        // New entries always rebuild. Same and Updated entries reuse the image when it exists and
        // its creation time equals the metadata file time, which the image writes below set.
        switch (settingsProductItems.processAction)
        {
          case galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.New: break;
          case galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.Same:
          case galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.Updated:
            if (System.IO.File.Exists(settingsProductItems.product.fileNameMetaDataBinaryImage))
            {
              if (System.IO.File.GetCreationTime(settingsProductItems.product.fileNameMetaDataBinaryImage).Equals(settingsProductItems.metaDataFileLastModifiedDateTime))
              {
                try
                {
                  System.Diagnostics.Stopwatch sw = new Stopwatch();
                  sw.Start();
                  // The deserialized object is checked for a code, tables, all property groups,
                  // server modules, client modules and include files before it is used; an image
                  // missing any of these is rebuilt.
                  productItem = (Schema.Product.Item)galrarix.Library.Serialize.BinaryFileRead(settingsProductItems.product.fileNameMetaDataBinaryImage, true);
                  sw.Stop();
                  double duration = sw.Elapsed.TotalMilliseconds;

                  //Very rough inspections just as enough to know worthy of instancing between versions.
                  if (productItem != null && productItem.code != null && productItem.code.Length > 0 && productItem.table != null
                    && productItem.table.items != null && productItem.table.items.Count > 0
                    && productItem.properties != null && productItem.properties.global != null && productItem.properties.user != null && productItem.properties.other != null
                    && productItem.processServerSide != null && productItem.processServerSide.modules != null && productItem.processServerSide.modules.Count > 0
                    && productItem.processClientSide != null && productItem.processClientSide.modules != null
                    && productItem.includeFiles != null)
                  {
                    // Only here is install cleared, so every other path rebuilds the image.
                    install = false;
                  }
                }
                catch
                {
                  //Failed to load binary image, perhaps its corrupt or has been deployed from a different version which includes new structures
                  try { System.IO.File.Delete(settingsProductItems.product.fileNameMetaDataBinaryImage); }
                  catch { }
                  // An image that cannot be read is deleted so the next start does not try it
                  // again.
                  install = true;
                }
              }
            }
            break;
        }

        // New and Updated entries force a server sync when an image was loaded; the rebuild path
        // sets the same flag later.
        if (settingsProductItems.processAction == galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.New || settingsProductItems.processAction == galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.Updated)
        {
          if (productItem != null) { productItem.serverSyncRequired = true; }
        }

        // Wrappers need their master already in the product list, which is why Startup loads them
        // in its second pass; a missing master returns false with an empty message.
        if (settingsProductItems.product.IsExtensionWrapper())
        {
          //Wrapper Load for extension only
          Schema.Product.Item modifiedProduct;

          if (!this._core.product.FindCode(settingsProductItems.product.extensionToProduct, out modifiedProduct))
          {
            return false;
          }

          // A wrapper rebuild reads the master's binary image file, merges the wrapper definition
          // into it, and then takes the wrapper's identity fields.
          if (install)
          {
            Schema.Product.Item extProduct = new galrarix.Schema.Product.Item();
            // Reading the image from disk gives a separate copy, so changes to the wrapper do not
            // alter the loaded master.
            Schema.Product.Item mergedProduct = (Schema.Product.Item)galrarix.Library.Serialize.BinaryFileRead(modifiedProduct.fileNameMetaDataBinaryImage, true); //load up the previous "Master" product image and wrap it

            Schema.Product.Item.LoadStatus loadExt = settingsProductItems.product.Open(settingsProductItems.metaDataFileName, out extProduct); //Locate the latest Wrapper definition file
            mergedProduct._ExtensionMerge(extProduct, mergedProduct, false);

            //Rename the Product to the docked product properties
            mergedProduct.code = extProduct.code;
            // ID, description, branding, details and the three attributes also come from the
            // wrapper, so the merged product appears as the wrapper.
            mergedProduct.ID = extProduct.ID;
            mergedProduct.description = extProduct.description;
            mergedProduct.branding = extProduct.branding;
            mergedProduct.details = extProduct.details;
            mergedProduct.attribute1 = extProduct.attribute1;
            mergedProduct.attribute2 = extProduct.attribute2;
            mergedProduct.attribute3 = extProduct.attribute3;

            // A master that prevents wrappers ends the load with an error.
            if (modifiedProduct.PreventWrapper())
            {
              errorMessage = "Wrapper Datamodel  " + extProduct.code + " can not be applied because Master Datamodel " + mergedProduct.description.getText() + " prevents Wrappers.  (Contact author of Master Datamodel)";
              galrarix.Debug.Log.ShowError("Master Prevents Wrappers", errorMessage);
              return false;
            }

            // A Distributed master with a non-Distributed wrapper is reported, and the load goes
            // on with the wrapper's type.
            if (mergedProduct.licenceType == galrarix.Schema.Product.Item.LicenceTypeInternal.Distributed
              && extProduct.licenceType != Schema.Product.Item.LicenceTypeInternal.Distributed)
            {
              errorMessage = "Wrapper Datamodel  " + extProduct.code + " must have the same license type of Distributed as the Master Datamodel " + mergedProduct.description.getText();
              galrarix.Debug.Log.ShowError("Invalid Wrapper License Type", errorMessage);
              //No need to fail, gracefully save it
              mergedProduct.licenceType = extProduct.licenceType;

            }

            // Wrappers must be Distributed or Custom; any other type ends the load.
            if (extProduct.licenceType != Schema.Product.Item.LicenceTypeInternal.Distributed && extProduct.licenceType != Schema.Product.Item.LicenceTypeInternal.Custom)
            {
              errorMessage = "Wrapper Datamodel  " + extProduct.code + " must have the a license type of Distributed or Custom only  (No demo mode)";
              galrarix.Debug.Log.ShowError("Invalid Wrapper License Type", errorMessage);
              return false;
            }

            // The merged product takes the wrapper's licence type and licence, and the master's
            // connection template, so it uses the master's database.
            mergedProduct.licenceType = extProduct.licenceType;
            mergedProduct.licence = extProduct.licence;
            mergedProduct.connectionTemplate = modifiedProduct.connectionTemplate;

            productItem = mergedProduct;
            productItem.mountID = Guid.NewGuid();
            productItem.serverSyncRequired = true;
            productItem.extensionToProduct = modifiedProduct.code;
            // The new wrapper image is stamped with the metadata file time, so the next start
            // reuses it.
            galrarix.Library.Serialize.BinaryFileWrite(productItem.fileNameMetaDataBinaryImage, productItem, true);
            System.IO.File.SetCreationTime(productItem.fileNameMetaDataBinaryImage, settingsProductItems.metaDataFileLastModifiedDateTime);
          }
          else
          {
            // A reused wrapper image still takes the master's current connection template and
            // link.
            productItem.connectionTemplate = modifiedProduct.connectionTemplate;
            productItem.extensionToProduct = modifiedProduct.code;
          }
          return true;
        }

        // Rebuild path for plain products: the file to open is the settings entry's file name, or
        // else the cached image's file name, or else the metadata file, or else the code plus
        // .meta in the metadata folder.
        if (install)
        {
          //Check if a wrapper has updated the fileName
          if (settingsProductItems.product.fileName == null) { settingsProductItems.product.fileName = ""; }
          // An empty file name lets an earlier wrapper's file name take effect, as the lines below
          // copy it over.
          if (settingsProductItems.product.fileName.Length == 0)
          {
            //Load new image
            if (productItem != null)
            {
              if (productItem.fileName == null) { productItem.fileName = ""; }
              settingsProductItems.product.fileName = productItem.fileName; //Load the new image or old image based on a prev wrapper
            }
            if (settingsProductItems.product.fileName.Length == 0)
            {
              // When the metadata file itself is missing, the code plus .meta in the metadata
              // folder is used.
              if (System.IO.File.Exists(settingsProductItems.metaDataFileName))
              {
                settingsProductItems.product.fileName = settingsProductItems.metaDataFileName; //Load from default
              }
              else
              {
                //Load reimprint product datamodel - build and editor users only
                settingsProductItems.product.fileName = Core.environment.directory.metaData + settingsProductItems.product.code + ".meta"; //Load from default
              }
            }
          }

          Schema.Product.Item.LoadStatus status = settingsProductItems.product.Open(settingsProductItems.product.fileName, out productItem);
          if (status != Schema.Product.Item.LoadStatus.OK)
          {
            // Permission failures get their own message naming the file and its folder; other
            // failures mention the temp folder and the image file.
            if (status == galrarix.Schema.Product.Item.LoadStatus.PermissionsInsufficient)
            {
              errorMessage = "Failed to open '" + settingsProductItems.product.description.getText() + "' Datamodel failed due to permission issues.\r\n" + settingsProductItems.product.fileName + "\r\nPlease make sure your Windows Account has read permissions to this directory and file.  Also, deleting the 'Image' and 'Publish' folders in the follow directory can fix file permissions.\r\n\r\n" + System.IO.Path.GetDirectoryName(settingsProductItems.metaDataFileName);
              return false;
            }

            errorMessage = "Failed to open and rebuild product image\r\n" + settingsProductItems.product.fileName + "\r\nMake sure that the temp folder is not locked\r\n" + settingsProductItems.product.fileNameMetaDataBinaryImage;
            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
            return false;
          }
        }

        // Every plain product takes its connection template from the settings entry and a new
        // mount ID, whether the image was reused or rebuilt.
        productItem.connectionTemplate = settingsProductItems.connectionTemplate;
        productItem.mountID = Guid.NewGuid();

        // Only a rebuild merges extensions and the custom dictionary, so a reused image already
        // holds them.
        if (install)
        {
          //Add the Extension Datamodels
          for (int i = 0; i < this._core.client.settings.metadata.product.items.Count; i++)
          {
            // Visible, non-wrapper extensions that name this product are merged into it.
            Client.Settings.Metadata.ProductItem extItem = this._core.client.settings.metadata.product.items[i];
            if (!extItem.IsHidden() && extItem.product.extensionToProduct.Equals(settingsProductItems.product.code, System.StringComparison.OrdinalIgnoreCase) && extItem.product.IsExtension() && !extItem.product.IsExtensionWrapper())
            {
              // A master that prevents extensions ends the load with an error.
              if (productItem.PreventExtension())
              {
                errorMessage = "Extension Datamodel  " + extItem.product.code + " can not be applied because Master Datamodel " + productItem.description.getText() + " prevents Extensions.  (Contact author of Master Datamodel)";
                galrarix.Debug.Log.ShowError("Master Prevents Extensions", errorMessage);
                return false;
              }

              try
              {
                Schema.Product.Item extItemProd;
                extItem.product.Open(extItem.metaDataFileName, out extItemProd);
                // A failing extension merge is ignored, and the product loads without it.
                productItem._ExtensionMerge(extItemProd, productItem, false);
              }
              catch { }
            }
          }

          //Check the dictionary - for custom dictionary values
          try
          {
            // A code_Dictionary.xml file in the metadata folder is merged into the product
            // dictionary; read errors are logged and the load goes on.
            string customDictFileName = Core.environment.directory.metaData + productItem.code + "_Dictionary.xml";
            try
            {
              if (System.IO.File.Exists(customDictFileName))
              {
                galrarix.Schema.Dictionary.List dict = productItem.dictionary.SerializeRead(customDictFileName, true);
                productItem.dictionary.MergeCustomDictionary(dict);
              }
            }
            catch (Exception ex)
            {
              galrarix.Debug.Log.Error("StartupLoadImage Read Custom Dictionary", ex.Message + "\r\n" + customDictFileName);
            }
          }
          catch { }

          // The image is written and stamped with the metadata file time, which is the condition
          // for reusing it on the next start.
          galrarix.Library.Serialize.BinaryFileWrite(productItem.fileNameMetaDataBinaryImage, productItem, true);
          System.IO.File.SetCreationTime(productItem.fileNameMetaDataBinaryImage, settingsProductItems.metaDataFileLastModifiedDateTime);
          // New and Updated entries are marked for server sync after the rebuild.
          if (settingsProductItems.processAction == galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.New || settingsProductItems.processAction == galrarix.Client.Settings.Metadata.ProductItem.ProcessAction.Updated)
          {
            if(productItem!=null) { productItem.serverSyncRequired = true; }
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message + "\n\r" + settingsProductItems.product.description.getText();
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, errorMessage);
        return false;
      }
    }

    /// <summary>
    /// Compiles and loads a product's code: Visual Studio projects and component DLLs first, then
    /// the server-side C# and VB scripts, and the client-side ones unless running as a service.
    /// Returns true only when every script that was attempted compiled and loaded.
    /// </summary>
    public bool _StartupScriptObjects(Schema.Product.Item productItem)
    {
      // Each flag starts true, so a language with no script counts as a success.
      bool serverCSharpCompiled = true;
      bool serverVBasicCompiled = true;
      bool clientCSharpCompiled = true;
      bool clientVBasicCompiled = true;

      try
      {
        // The project result is not used, so a project build failure does not make this method
        // return false.
        this.StartupCompileVisualStudioProjects(productItem);

        // Server scripts compile for each language present.
        if (productItem.processServerSide.scripting.present)
        {
          if (productItem.processServerSide.scripting.cSharp.present) { serverCSharpCompiled = this.StartupCompileProcessScript(productItem.processServerSide, galrarix.Types.Scripting.Language.CSharp); }
          if (productItem.processServerSide.scripting.vBasic.present) { serverVBasicCompiled = this.StartupCompileProcessScript(productItem.processServerSide, galrarix.Types.Scripting.Language.VBasic); }
        }

        //Client side scripts are not needed when running as a service
        if (productItem.processClientSide.scripting.present && !this.runAsService)
        {
          // Client scripts are skipped as a service, leaving their flags true.
          if (productItem.processClientSide.scripting.cSharp.present) { clientCSharpCompiled = this.StartupCompileProcessScript(productItem.processClientSide, galrarix.Types.Scripting.Language.CSharp); }
          if (productItem.processClientSide.scripting.vBasic.present) { clientVBasicCompiled = this.StartupCompileProcessScript(productItem.processClientSide, galrarix.Types.Scripting.Language.VBasic); }
        }

        // Any one failed compile makes the result false.
        if (serverCSharpCompiled && serverVBasicCompiled && clientCSharpCompiled && clientVBasicCompiled) { return true; }
        return false;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\n\r" + productItem.description.xntext);
        return false;
      }
    }

    /// <summary>
    /// Copies a product's component DLLs into the image folder, registering them with RegAsm when
    /// their comment asks for it, and loads them. It then builds each Visual Studio project whose
    /// DLL is missing or out of date and loads the output. Returns false when the product has no
    /// projects, when a build fails, or on an error, which is logged with the current stage.
    /// </summary>
    private bool StartupCompileVisualStudioProjects(galrarix.Schema.Product.Item productItem)
    {
      string projectFileName = "";
      string targetFile = "";
      string comment = "";
      string loadMethod = "";
      // This help text is added to every build error shown by this method.
      string vsTroubleShootingMessage = "1) Please ensure that the FULL .NET 4.6.1 Runtime or higher is installed.\r\n     http://www.microsoft.com/download/en/details.aspx?id=25150 \r\n2) Also check that multiple instances of the Application are not running as this will lock DLLs\r\n3) Also sometimes the Windows Registry Keys can be at fault and this can be fixed by installing Windows SDK\r\n     http://www.microsoft.com/download/en/details.aspx?displaylang=en&id=3138 \r\n";

      try
      {
        // Set to false only by a failed build; the other failures use continue or return.
        bool success = true;

        productItem.processServerSide.scripting.SetDllTempFileName();

        string tempSessionFolder = productItem.processServerSide.scripting.dllTempAppMetaDataSessionFolder;
        Schema.IncludeFile.TierLocation loadToTier = Schema.IncludeFile.TierLocation.ServerAndClientSide;
        // In the service environment or as a service only server-side files are loaded; otherwise
        // both tiers are.
        if (Client.Settings.EnvironmentService.active || this.runAsService) { loadToTier = Schema.IncludeFile.TierLocation.ServerSide; }

        //Native DLLs
        var nativeFiles = productItem.includeFiles.GetFileByCategory(Schema.IncludeFile.FolderCategory.System_ComponentLibrary, false, true);
        if (nativeFiles != null)
        {
          for (int i = 0; i < nativeFiles.Count; i++)
          {
            bool restoreImageDll = false;
            loadMethod = "";
            string source = productItem.includeFiles.GetInternalFilePath(nativeFiles[i]);
            // Copies are named with the product code and an underscore before the file name, so
            // two products with the same DLL name do not overwrite each other.
            string target = Core.environment.directory.metaDataBinaryImage + productItem.code + "_" + nativeFiles[i].fileName;
            // A target whose last write time equals the source's is taken as current and not
            // copied again.
            if (System.IO.File.Exists(target))
            {
              System.DateTime LastWriteCS = System.IO.File.GetLastWriteTime(source);
              if (LastWriteCS.Equals(System.IO.File.GetLastWriteTime(target)))
              { restoreImageDll = true; }
            }

            // The copy overwrites the target, and a matching .pdb beside the source is copied next
            // to it.
            if (!restoreImageDll)
            {
              System.IO.File.Copy(source, target, true);

              //And the PDB if it exists
              string targetFilePDB = galrarix.Library.Files.FilenameChangeExtension(source, ".dll", ".pdb");
              // The .pdb path comes from the source file name with the extension changed.
              if (System.IO.File.Exists(targetFilePDB))
              {
                System.IO.File.Copy(targetFilePDB, galrarix.Library.Files.FilenameChangeExtension(target, ".dll", ".pdb"), true);
              }
            }

            // Client-side component DLLs are not registered or loaded when only the server tier is
            // loaded.
            if (loadToTier == galrarix.Schema.IncludeFile.TierLocation.ServerSide && nativeFiles[i].tierLocation == galrarix.Schema.IncludeFile.TierLocation.ClientSide)
            {
              //Client side dlls are not loaded on the server
            }
            else
            {
              //RegAsm?
              comment = nativeFiles[i].comment;
              // <RegAsm> runs RegAsm and waits for it; <RegAsmNoWait> runs it without waiting. A
              // RegAsm failure goes to the event log and loading goes on.
              if (comment.Contains("<RegAsm>") || comment.Contains("<RegAsmNoWait>"))
              {
                //Good for COM based things (it needs to register the dll not just copy it)
                try
                {
                  bool runSynchronously = !comment.Contains("<RegAsmNoWait>");
                  string windowsPath = System.Environment.GetEnvironmentVariable("windir");
                  // The 32-bit framework folder is tried first and the 64-bit one when the tool is
                  // not there.
                  string regAsmLocation = windowsPath + "\\Microsoft.NET\\Framework\\v2.0.50727\\regasm.exe";
                  if (!System.IO.File.Exists(regAsmLocation))
                  { regAsmLocation = windowsPath + "\\Microsoft.NET\\Framework64\\v2.0.50727\\regasm.exe"; }

                  loadMethod += regAsmLocation + " " + target;
                  // loadMethod holds the command line for the error report if a later step throws.
                  galrarix.Library.Misc.Shell(regAsmLocation, "", target, runSynchronously, 60);
                }
                catch (Exception regex) { galrarix.Debug.Log.EventLog(EventLogEntryType.Error, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " Failed to Regasm DLL " + regex.Message + "\r\n" + target); }
              }

              //Load management of the Dlls via the comment options <RegAsm> <DoNotLoad>
              if (comment.Contains("<DoNotLoad>") || target.ToLower().EndsWith(".tlb") || target.ToLower().EndsWith(".pdb"))
              {
                //DoNotLoad: only used for COM components that are needed for registration only
                loadMethod = "Skip DLL";
              }
              else
              {
                //Regular normal Method
                galrarix.Client.Dlls.Main.serverList.Add(new galrarix.Library.Scripting.DllResolverDetailsItem(target, nativeFiles[i].fileName));
                // DLLs marked <DoNotLoad>, and any .tlb or .pdb file, are skipped; others are
                // added to the resolver list and loaded, with loadMethod showing how far loading
                // got.
                loadMethod = "Load DLL";
                galrarix.Library.Scripting.Main.LoadDLL(target, nativeFiles[i].fileName);
                loadMethod = "Loaded DLL";
              }
            }
          }
        }

        //Managed Projects (Compile and Create per Need)
        var projectFiles = productItem.includeFiles.GetFileByCategory(Schema.IncludeFile.FolderCategory.System_VisualStudio, false, true);
        // No project include files returns false, even though component DLLs were handled above.
        if (projectFiles == null) { return false; }
        if (projectFiles.Count == 0) { return false; }

        // Created only when the first project needs a build.
        galrarix.Library.Scripting.Main ghostDesktop = null;

        foreach (Schema.IncludeFile.Item projectItem in projectFiles)
        {
          projectFileName = projectItem.fileName;
          // The DLL name is the project file name up to its last dot plus .dll. Example:
          // Sales.Ext.csproj gives Sales.Ext.dll.
          string objDllName = galrarix.Library.Strings.MidZ(projectFileName, 0, projectFileName.LastIndexOf(".")) + ".dll";
          // The DLL in the image folder has the product code prefix, the same naming as the
          // component DLLs.
          targetFile = Core.environment.directory.metaDataBinaryImage + productItem.code + "_" + objDllName;

          //Store native to list for server side operations
          galrarix.Client.Dlls.Main.serverList.Add(new galrarix.Library.Scripting.DllResolverDetailsItem(targetFile, objDllName));

          // A project is built only when its DLL is missing or out of date; the existing note
          // above explains the date rule.
          bool compile = true;
          if (System.IO.File.Exists(targetFile))
          {
            System.DateTime LMDSource = System.IO.File.GetCreationTime(targetFile);
            // A project is recompiled only when its DLL's creation time differs from the product's
            // version date. The copy after each build below stamps that date.
            if (LMDSource.Equals(productItem.version.lastModified)) { compile = false; }
          }

          // No build runs in the service environment, so a service loads only DLLs that were built
          // earlier.
          if (compile && !galrarix.Client.Settings.EnvironmentService.active)
          {
            if (ghostDesktop == null)
            {
              ghostDesktop = new galrarix.Library.Scripting.Main();
            }

            //Shared location for all session
            string compileFolder = productItem.includeFiles.folderName(productItem.folderMetaDataTemp);
            // Each project builds in its own folder, named by its extension ID, or by its own ID
            // when that is empty.
            if (projectItem.extensionID.Equals(System.Guid.Empty))
            { compileFolder += projectItem.ID.ToString() + "\\"; }
            else
            { compileFolder += projectItem.extensionID.ToString() + "\\"; }

            string sourceFilePathName = compileFolder + projectItem.fileName;
            string commandLineStdOutput = compileFolder + "compile.log";
            // Debug and Release output folders are created before dependencies are copied into
            // them.
            string compiledAppPath = compileFolder + "bin\\Debug\\";
            galrarix.Library.Files.FolderEnsureExists(compiledAppPath);
            string compiledReleasePath = compileFolder + "\\bin\\Release\\";
            galrarix.Library.Files.FolderEnsureExists(compiledReleasePath);

            //Copy dependencies up to the project location
            foreach (System.Reflection.Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
              try
              {
                // Loaded assemblies whose file name starts with md. are copied into both output
                // folders. The copy does not overwrite, so a file already there throws and is
                // skipped.
                if (System.IO.Path.GetFileName(tAssembly.Location).ToLower().StartsWith("md.") && tAssembly.Location.ToLower().EndsWith(".dll"))
                {
                  string ziz = compiledAppPath + System.IO.Path.GetFileName(tAssembly.Location);
                  System.IO.File.Copy(tAssembly.Location, ziz);
                  ziz = compiledReleasePath + System.IO.Path.GetFileName(tAssembly.Location);
                  System.IO.File.Copy(tAssembly.Location, ziz);
                }
              }
              catch { }
            }

            // Component DLLs are copied into the Debug folder, overwriting older copies.
            if (nativeFiles != null)
            {
              for (int i = 0; i < nativeFiles.Count; i++)
              {
                string source = productItem.includeFiles.GetInternalFilePath(nativeFiles[i]);
                string target = compiledAppPath + nativeFiles[i].fileName;
                System.IO.File.Copy(source, target, true);
              }
            }

            //Compile It
            if (galrarix.Library.Misc.ApplicationsLaunchWithArgs("/compile \"" + sourceFilePathName + "\" \"" + commandLineStdOutput + "\"", true) != 0)
            {
              // A non-zero exit code from the build marks failure; the build log is shown with the
              // help text and the next project is tried.
              success = false;
              string logContent = "";
              if (System.IO.File.Exists(commandLineStdOutput))
              {
                using (System.IO.StreamReader sr = System.IO.File.OpenText(commandLineStdOutput))
                {
                  string s = "";
                  while ((s = sr.ReadLine()) != null)
                  {
                    logContent += s + "\r\n";
                  }
                }
              }
              galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Product=" + productItem.descriptionUnique + "\n\rErrors occurred while compiling the Visual Studio Project " + projectItem.fileName + "\r\n\r\n" + vsTroubleShootingMessage + "\r\n" + logContent);
              continue;
            }
            else
            {
              //Find the built dll in the Release folder, else in the Debug folder
              string fileAndPath = compiledReleasePath + objDllName;
              // The Release output is used when present, or else the Debug output; when neither
              // has the DLL, an error with a checklist is shown and the project is skipped.
              string compiledAppPathToUse = compiledReleasePath;
              if (!System.IO.File.Exists(fileAndPath))
              {
                fileAndPath = compiledAppPath + objDllName;
                compiledAppPathToUse = compiledAppPath;

                if (!System.IO.File.Exists(fileAndPath))
                {
                  //Failed
                  galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Cant find the Datamodel compiled dll in the project bin\\Debug or bin\\Release folders\n\r" +
                    productItem.descriptionUnique + "\r\n\r\nPlease check the following:\r\n\r\n" +
                    "1) Check the Visual Studio Project filename is the same as the namespace name\r\n" +
                    "2) Check that you have not changed the Visual Studio Project default output directory\r\n" +
                    "3) Check that the Visual Studio Project output type is Class Library and not Windows Applicaton or something else\r\n" +
                    "4) Check that your Windows Account has sufficient permissions\r\n\r\n" +
                    "Also check these items even though they are more unlikely\r\n\r\n" +
                    vsTroubleShootingMessage + "\r\nProject file is " + projectFileName + "\r\n\r\n" + compiledReleasePath + "\r\n" + compiledAppPath);
                  continue;
                }
              }

              //Now that we know the build comes out fine install any other items in the folder with the same name
              System.Collections.ArrayList otherFilesToSource = galrarix.Library.Files.FolderGetFiles(compiledAppPathToUse, galrarix.Library.Files.FilenameChangeExtension(objDllName, ".dll", ".*"));
              // Every output file with the DLL's base name is copied into the image folder with
              // the product prefix, and its creation time is set to the product's last-modified
              // time so the next start skips the build.
              for (int i = 0; i < otherFilesToSource.Count; i++)
              {
                string copyTarget = Core.environment.directory.metaDataBinaryImage + productItem.code + "_" + System.IO.Path.GetFileName(otherFilesToSource[i].ToString());
                if (System.IO.File.Exists(copyTarget)) { System.IO.File.Delete(copyTarget); }
                System.IO.File.Copy(otherFilesToSource[i].ToString(), copyTarget);
                System.IO.File.SetCreationTime(copyTarget, productItem.version.lastModified);
              }

              //Remove the build output folders so local changes that were not saved in source control are not loaded
              if (compileFolder.Length > 0)
              {
                // The obj and bin folders are deleted after a build, so files that are not in the
                // source are never loaded.
                galrarix.Library.Files.FolderDelete(compileFolder + "obj");
                galrarix.Library.Files.FolderDelete(compileFolder + "bin");
              }
            }
          }

          //Server Side Scripting Expect Project to have been compiled or be a prebuilt dll
          // NOTE *** DO NOT INSTALL CLIENT DLLS ON A SERVER PLATFORM! ***
          if (loadToTier == galrarix.Schema.IncludeFile.TierLocation.ServerSide && projectItem.tierLocation == galrarix.Schema.IncludeFile.TierLocation.ClientSide)
          {
            //Client side dlls are not loaded on the server
          }
          else
          {
            // The DLL is loaded from the image folder; client-tier projects are skipped when only
            // the server tier is loaded.
            targetFile = Core.environment.directory.metaDataBinaryImage + productItem.code + "_" + objDllName;

            galrarix.Library.Scripting.Main.LoadDLL(targetFile, objDllName);
          }
        }

        // True unless some project build failed.
        return success;
      }
      catch (System.Exception ex)
      {
        string more = "";
        // File lock and access errors add a hint to close running copies; an inner exception adds
        // its message and stack trace.
        if (ex.Message.ToLower().Contains("access to the path") || ex.Message.ToLower().Contains("process cannot access"))
        {
          more = "Please close all Applications and Services related to this Application because they are locking files that require recompiling.\r\nAlso check that your Windows Account has sufficient permissions.\r\n";
        }
        if (ex.InnerException != null) { more += ex.InnerException.Message + "\r\n" + ex.InnerException.StackTrace; }
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, vsTroubleShootingMessage + "\r\n" + ex.Message + "\r\n\r\n" + more + "\n\r" + productItem.descriptionUnique + "\n\rProject file:" + projectFileName + "\r\nTarget File:" + targetFile + "\r\nLoad Options:" + comment + "\r\nStage:" + loadMethod);
        return false;
      }
    }

    /// <summary>
    /// Compiles one language's script DLL for a process list when needed, loads it, creates the
    /// script host object and calls its Test method as a check. Reuses the DLL when its creation
    /// time equals the product's last-modified time. Returns false on compile or load failure and
    /// deletes the master DLL so the next start compiles it again.
    /// </summary>
    private bool StartupCompileProcessScript(Schema.Process.List processList, galrarix.Types.Scripting.Language scriptLanguage)
    {
      // Holds the current stage text, which is shown with any error.
      string displayErrorAndDesc = "";
      try
      {
        bool create = true;
        string targetFile = "";
        string targetFileDebug = "";
        string targetFileTemp = "";
        string targetFileTempDebug = "";

        // The process list's parent product supplies the version time used for the reuse test.
        Schema.Product.Item thisProduct = processList.parent;
        Schema.Process.ScriptingItem sri = null;

        //Set the master and temp dll file names for this product
        processList.scripting.SetDllMasterFileNames();
        // Master and temp file names are set before the language paths are read below.
        processList.scripting.SetDllTempFileName();

        // The assembly resolver is registered only once per Item.
        if (!this.resolverEventHandlerDone)
        {
          this.resolverEventHandlerDone = true;
          //Register dll Assembly Resolver
          galrarix.Library.DomainAssembly.EventHandlerAdd();
        }


        // Picks the VB or C# file paths and scripting item; any other language leaves them empty.
        switch (scriptLanguage)
        {
          case galrarix.Types.Scripting.Language.VBasic:
            sri = processList.scripting.vBasic;
            targetFile = processList.scripting.vBasic.dllMasterFileName;
            targetFileDebug = processList.scripting.vBasic.dllMasterFileNameDebug;
            targetFileTemp = processList.scripting.vBasic.dllTempFileName;
            targetFileTempDebug = processList.scripting.vBasic.dllTempFileNameDebug;
            break;
          case galrarix.Types.Scripting.Language.CSharp:
            sri = processList.scripting.cSharp;
            targetFile = processList.scripting.cSharp.dllMasterFileName;
            targetFileDebug = processList.scripting.cSharp.dllMasterFileNameDebug;
            targetFileTemp = processList.scripting.cSharp.dllTempFileName;
            targetFileTempDebug = processList.scripting.cSharp.dllTempFileNameDebug;
            break;
        }

        // An existing DLL stamped with the product's last-modified time is reused without
        // compiling.
        displayErrorAndDesc = "Processing\r\n" + targetFile;
        // A missing DLL, or one with a different time, leaves create true.
        if (System.IO.File.Exists(targetFile))
        {
          if (System.IO.File.GetCreationTime(targetFile).Equals(thisProduct.version.lastModified)) { create = false; }
        }

        /*IMPORTANT!!! These files are LOCKED for the entire service/website life time once loaded.
        * They are deleted and recompiled here when the Datamodel has changed.
        */
        try
        {
          if (create)
          {
            displayErrorAndDesc = "Failed while trying to delete existing dll files\r\nAll Applications and Windows Service related to this product must be shutdown and closed otherwise the old dlls will be locked.\r\nRecommend using Datamodel Installer / Force Recompile\r\n\r\n" + targetFileDebug;
            // The old host object is dropped before the old DLL and its debug file are deleted and
            // the scripts compiled again.
            sri.dllObject = null;
            if (System.IO.File.Exists(targetFile)) { System.IO.File.Delete(targetFile); }
            if (System.IO.File.Exists(targetFileDebug)) { System.IO.File.Delete(targetFileDebug); }

            displayErrorAndDesc = "Failed while trying to compile new dll files\r\nAll Applications and Windows Service related to this product must be shutdown and closed otherwise the old dlls will be locked.\r\nRecommend using Datamodel Installer / Force Recompile\r\n\r\n" + targetFileDebug;
            // A compile failure returns false without the error handling below.
            if (!processList.Compile(thisProduct, scriptLanguage))
            {
              return false;
            }
          }

          displayErrorAndDesc = "Loading assembly references\r\n" + targetFile;

          //No need to load the client side dlls when running as a service
          if (processList.tier == galrarix.Schema.Process.Tier.ClientSide && this.runAsService) { return true; }

          // The DLL is loaded under its own file name; client tier lists stop before this step
          // when running as a service.
          System.Reflection.Assembly dllObject = galrarix.Library.Scripting.Main.LoadDLL(targetFile, System.IO.Path.GetFileName(targetFile));

          displayErrorAndDesc = "Failed when creating instance of object\r\n" + targetFile;

          if (processList.tier == galrarix.Schema.Process.Tier.ServerSide)
          {
            // Server lists create the server script host type, and client lists the client one.
            sri.dllObject = dllObject.CreateInstance("md.Library.ScriptHost.MainClass");

            object[] args = { "IVON" };

            displayErrorAndDesc = "Failed when calling Test object on object\r\n" + targetFile;

            // Test is called with a single string argument; an exception here fails the whole
            // load.
            sri.dllObject.GetType().GetMethod("Test").Invoke(sri.dllObject, args);
          }
          else
          {
            //Client Scripting
            sri.dllObject = dllObject.CreateInstance("md.Library.ScriptHostClientSide.MainClass");

            object[] args = { "IVON" };

            displayErrorAndDesc = "Failed when calling Test object on object\r\n" + targetFile;

            sri.dllObject.GetType().GetMethod("Test").Invoke(sri.dllObject, args);
          }
          // A loaded and tested host stays in the scripting item's dllObject for later calls.
          return true;
        }
        catch (System.Exception ex)
        {
          if (processList != null)
          {
            displayErrorAndDesc = "Product: " + processList.parent.code + " " + processList.parent.descriptionUnique + "\r\n" + displayErrorAndDesc;
          }
          galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n\r\n" + displayErrorAndDesc);
          //On fail try to delete so eventually it forces a recompile next time
          if (System.IO.File.Exists(targetFile)) { System.IO.File.Delete(targetFile); }
          return false;
        }
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n\r\n" + displayErrorAndDesc);
        return false;
      }
    }

    /// <summary>
    /// Stops the server: clears the start flags and the client's initialized flag so the next
    /// Startup runs in full, runs each product's shutdown event once, cleans up scripting, stops
    /// task polling and ends the script engine pool. Each step's errors are ignored, so one failure
    /// does not stop the rest.
    /// </summary>
    public bool Shutdown()
    {
      try
      {
        // Cleared first, so a Startup after this point loads everything again.
        this.alreadyStarted = false;
        this.alreadyStarting = false;
        // Clearing the client flag makes Startup restart the client as well.
        if (this._core != null && this._core.client != null)
        {
          //force restart
          this._core.client.initialized = false;
        }

        // This reads _core.product without checking _core for null first.
        if (this._core.product.items != null)
        {
          for (int i = 0; i < this._core.product.items.Count; i++)
          {
            Schema.Product.Item productItem = this._core.product.items[i];
            try
            {
              // Active shutdown events run under a lock on the event object, and only when the
              // event is not yet marked initializeDone.
              if (productItem.processEvents.onShutdown.Active())
              {
                Schema.Process.Event item = productItem.processEvents.onShutdown;

                bool lockTaken = false;
                try
                {
                  // lockTaken makes sure Exit is called only when Enter succeeded.
                  System.Threading.Monitor.Enter(item, ref lockTaken);
                  if (!productItem.processEvents.onShutdown.initializeDone)
                  {
                    productItem.ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnShutdown, productItem.processEvents.onShutdown, null);
                  }
                }
                finally { if (lockTaken) System.Threading.Monitor.Exit(item); }
              }
            }
            catch { }

            try
            {
              // Server and client scripting are cleaned up for every product, whether or not it
              // had a shutdown event.
              productItem.processServerSide.scripting.Cleanup();
              productItem.processClientSide.scripting.Cleanup();
            }
            catch { }
          }
        }

        try
        {
          // Task polling is stopped only when something has set it.
          if (this.taskPolling != null)
          {
            this.taskPolling.Shutdown();
          }
        }
        catch { }

        // The script engine pool is cleared last.
        try { galrarix.Library.JintExtend.ManagementPool.KillAll(); } catch { }

        return true;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Makes sure the System database is usable and identified. It checks and installs the tables,
    /// makes sure a signed database ID is stored, sets App.systemDatabaseID, recalculates user
    /// checksums when the ID or checksum setting is new, reads the CRC check flag from the
    /// registry, and creates the default users and groups when missing.
    /// </summary>
    public Item.SystemDatabaseStatus SystemDatabaseHealthCheck(galrarix.Connection.ItemInstance conn, out string errorMessage)
    {
      errorMessage = "";

      try
      {
        // No System product means no System connection to check.
        if (this._core.product.GetSystem() == null) { return SystemDatabaseStatus.InternalError; }

        //Check The System Base Tables Are Available
        Item.SystemDatabaseStatus database = this.SystemDatabaseCreateTablesCheck(conn, true, out errorMessage);
        // Any table status other than Ok is returned as it is, with its message.
        if (database != Item.SystemDatabaseStatus.Ok) { return database; }

        //ADD ID
        string data = this._core.server.settings.Find("System.Settings.Database.ID", "");

        // The ID has the form guid::check, where check is the first 8 characters, upper case, of a
        // SHA-1 hash of the GUID plus a fixed salt.
        bool repeatTest = false;
        // A missing or malformed ID is read again after 500 ms in case another process is writing
        // it; only if it is still missing is a new one made and saved.
        if (data.Trim().Length == 0 || !data.Contains("::"))
        {
          System.Threading.Thread.Sleep(500);
          data = this._core.server.settings.Find("System.Settings.Database.ID", "");
          if (data.Length == 0 || !data.Contains("::"))
          {
            // A new GUID is made and its check value added after "::".
            data = System.Guid.NewGuid().ToString();
            data = data + "::" + galrarix.Library.Data.HashSHA1(data + "<DATABASE-ID-SALT>").Substring(0, 8).ToUpper();
            this._core.server.settings.Update(new galrarix.Server.Settings.Item("System.Settings.Database.ID", data), true);
            repeatTest = true; //to get around concurrency issues, sleep time is 1000 for webserver only
          }
        }

        // After writing a new ID, the value is read again, after 500 ms or 1000 ms in the service,
        // and once more if needed. A new ID is written only when the stored one is still missing,
        // so two processes starting together settle on one ID.
        if (repeatTest)
        {
          // The service waits 1000 ms and other apps 500 ms.
          int sleepMe = 500;
          if (App.ID == App.AppID.Service) { sleepMe = 1000; }

          System.Threading.Thread.Sleep(sleepMe);
          data = this._core.server.settings.Find("System.Settings.Database.ID", "");
          if (data.Trim().Length == 0 || !data.Contains("::"))
          {
            System.Threading.Thread.Sleep(sleepMe);
            data = this._core.server.settings.Find("System.Settings.Database.ID", "");
            if (data.Length == 0 || !data.Contains("::"))
            {
              data = System.Guid.NewGuid().ToString();
              data = data + "::" + galrarix.Library.Data.HashSHA1(data + "<DATABASE-ID-SALT>").Substring(0, 8).ToUpper();
              this._core.server.settings.Update(new galrarix.Server.Settings.Item("System.Settings.Database.ID", data), true);
              repeatTest = true; //to get around concurrency issues, sleep time is 1000 for webserver only
            }
          }
        }

        //Check the id match Guid::crc
        string bcrc = galrarix.Library.Strings.MidZ(data, data.IndexOf("::") + 2, 100);

        // The check value is the text after "::", and the GUID is the text before it.
        data = galrarix.Library.Strings.MidZ(data, 0, data.IndexOf("::"));
        // An ID whose check value does not match, or whose first part is not a GUID, is replaced
        // with a new signed ID and the change is written to the audit log.
        if (!galrarix.Library.Data.HashSHA1(data + "<DATABASE-ID-SALT>").Substring(0, 8).ToUpper().Equals(bcrc) || !galrarix.Library.Data.IsGuid(data))
        {
          galrarix.Debug.Log.Audit("StartUp", "Invalid System.Settings.Database.ID GUID or CRC check.  This happens when the database has been modified outside the app", 6699);
          // The new GUID becomes App.systemDatabaseID and is saved in the same guid::check form.
          App.systemDatabaseID = System.Guid.NewGuid();
          data = App.systemDatabaseID.ToString();
          data = data + "::" + galrarix.Library.Data.HashSHA1(data + "<DATABASE-ID-SALT>").Substring(0, 8).ToUpper();
          this._core.server.settings.Update(new galrarix.Server.Settings.Item("System.Settings.Database.ID", data), true);
        }
        else
        {
          // A valid stored ID is used as App.systemDatabaseID.
          App.systemDatabaseID = galrarix.Library.Data.ValGuid(data);
        }

        // A missing checksum setting is filled with the current time and triggers the
        // recalculation below.
        if (this._core.server.settings.Find("System.Settings.Database.CRC", "").Length == 0)
        {
          //clear it down and calc again - This is only done the first time the DataBaseID is set
          repeatTest = true;
          this._core.server.settings.Update(new galrarix.Server.Settings.Item("System.Settings.Database.CRC", Library.Strings.FormatObject(System.DateTime.Now)), true);
        }

        // After a new ID or a new checksum setting, every user's checksum is recalculated, since
        // those checksums depend on the database ID.
        if (repeatTest)
        {
          galrarix.Debug.Log.Audit("StartUp", "Reset Database CRC based on ID:" + App.systemDatabaseID.ToString(), 6699);
          this._core.server.user.CrcRecalcuteAll();
        }

        // The CRC check defaults to on; a CrcCheck registry value under the project key can turn
        // it off.
        App.crcCheck = true;
        object readData;
        // The value is read through IsYes, and the default passed to RegFind is Y.
        if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.LocalMachine, "Software\\" + galrarix.Core.environment.projectName, "CrcCheck", out readData, "Y"))
        {
          App.crcCheck = galrarix.Library.Data.IsYes(readData);
        }

        #region Check the system items were installed okay on first run

        // Missing default user groups also bring back the default users and groups; this also
        // covers a partly installed database.
        if (!this._core.server.userGroup.DefaultsPresent())
        {
          //We just installed new core system, including partial install takes care of accidental settings row deletion causing tables to be installed but not the defaults
          this._core.server.user.CreateDefaults();
          this._core.server.userGroup.CreateDefaults(false);
        }
        #endregion

        return Item.SystemDatabaseStatus.Ok;
      }
      catch (System.Exception ex)
      {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
        return Item.SystemDatabaseStatus.InternalError;
      }

    }

    /// <summary>
    /// Checks for the System tables and installs or upgrades them. A check script runs first; if it
    /// fails, the full install script runs after confirmation, or RequiresInstall is returned when
    /// auto install is off. On SQL Server and PostgreSQL it then compares the table and function
    /// versions reported by the database with the required ones and runs the upgrade scripts when
    /// they are lower.
    /// </summary>
    public Item.SystemDatabaseStatus SystemDatabaseCreateTablesCheck(Connection.ItemInstance conn, bool autoInstallSystemTablesIfMissing, out string errorMessage)
    {
      IDataReader reader = null;
      errorMessage = "";

      try
      {
        // anyMissing stays true when the check script succeeds and is set to false when tables
        // have to be installed.
        bool anyMissing = true;
        // The platform label used in the messages below is always System Database.
        string byPlatform = "System Database";

        //Need to split this up as they can't be in the same exec block
        string missingTablesMessage = "The " + byPlatform + " is missing Tables and requires them to be installed before the application can be used.\r\n\r\n";

        try
        {
          // The script is chosen by platform before it is read: each platform ships only its own scripts.
          string sql = galrarix.Library.Resources.GetText(conn.IsPostgreSQL ? "InstallSystemTablesCheckPostgreSQL.sql" : conn.IsSQLite ? "InstallSystemTablesCheckSQLite.sql" : "InstallSystemTablesCheck.sql");
          // The check script throws when tables are missing, so its failure is the signal to
          // install.
          Access.ExecuteCommand(conn, sql);
        }
        catch (System.Exception ex)
        {
          // A failed check on a non-attached connection whose current database is master means the
          // catalog was not set.
          if (!conn.connectionString.Contains("AttachDbFilename="))
          {
            //A connection to the master database means the Initial Catalog is not set
            if (conn.idbConnection != null && conn.idbConnection.Database.ToLower().Equals("master"))
            {
              errorMessage = "The System Database 'Initial Catalog' property in Cilent Setup should not be blank.\r\nPlease enter a valid System Database.";
              return SystemDatabaseStatus.DatabaseNotSet;
            }
          }

          // An overflow error is returned as InternalError instead of starting an install.
          if (ex.Message.Contains("operation resulted in an overflow"))
          {
            errorMessage = ex.Message;
            return SystemDatabaseStatus.InternalError;
          }
          // With auto install off, the missing tables are reported and nothing is installed.
          if (!autoInstallSystemTablesIfMissing)
          {
            errorMessage = missingTablesMessage + ex.Message;
            return SystemDatabaseStatus.RequiresInstall;
          }
          anyMissing = false; //We need to install something
        }

        // On SQL Server, when the check passed, the UserName column width is checked, and a width
        // from 1 to 100 runs the alter script to widen it.
        if (anyMissing && !conn.IsPostgreSQL && !conn.IsSQLite)
        {
          //Just do a column length UPGRADE check
          try
          {
            //Upgrade the user name column width to 100 where required
            string sqlCol = "SELECT CHARACTER_MAXIMUM_LENGTH	FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME ='mdUserAccounts' AND COLUMN_NAME='UserName'";
            // The reader is closed both in the catch and in the finally block, so it is closed on
            // every path.
            reader = Access.DataReaderOpen(conn, sqlCol);
            int colSize = 0;
            while (reader.Read())
            {
              colSize = Library.Data.ValInt(reader.GetValue(0));
            }
            Access.DataReaderClose(conn, reader);
            // A width of 0 means the column was not found, so no alter runs.
            if (colSize > 0 && colSize < 101)
            {
              // Errors in the width check or the alter are ignored.
              string sqlAlter = galrarix.Library.Resources.GetText("InstallSystemTablesAlter.sql");
              Access.ExecuteCommand(conn, sqlAlter);
            }
          }
          catch { Access.DataReaderClose(conn, reader); }
          finally { Access.DataReaderClose(conn, reader); }
        }
        else if (!anyMissing)
        {
          // The script is chosen by platform before it is read: each platform ships only its own scripts.
          string sql = galrarix.Library.Resources.GetText(conn.IsPostgreSQL ? "InstallSystemTablesPostgreSQL.sql" : conn.IsSQLite ? "InstallSystemTablesSQLite.sql" : "InstallSystemTables.sql");

          // In interactive mode anything other than Yes stops the install with RequiresInstall;
          // silent mode installs without asking.
          if (!this._core.silentRunning && System.Windows.Forms.MessageBox.Show(missingTablesMessage + "Install missing items in System Database?", "Installation Required", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.Yes)
          {
            errorMessage = missingTablesMessage;
            return SystemDatabaseStatus.RequiresInstall;
          }

          string sqle = "";
          try
          {
            // The install script is split on "go" and each non-blank batch runs; the first failure
            // returns InstallFailed with the failing batch in the message.
            ArrayList sqlStatements = galrarix.Library.Strings.SqlSplit(sql, "go");
            for (int i = 0; i < sqlStatements.Count; i++)
            {
              sqle = sqlStatements[i].ToString();
              if (sqle.Trim().Length == 0) { continue; }//empty arrays of stuff at the end
              Access.ExecuteCommand(conn, sqle);
            }
          }
          catch (System.Exception ex2)
          {
            errorMessage = "Failed to install System core Tables\r\n\r\n" + ex2.Message + "\r\n\r\n" + missingTablesMessage + sqle;
            return SystemDatabaseStatus.InstallFailed;
          }
        }


        // SQLite has no version functions, so it is done here.
        if (conn.IsSQLite) { return Item.SystemDatabaseStatus.Ok; }

        /************   ADDITIONAL STUFF FOR THE SYSTEM REGARDLESS **************************************************      
        NOTE: If this code changes then mdVersionxyz() also needs to match what we are going to run
        *************************************************************************************************************/
        #region System Version
        int tableMax = 0;
        // tableMax and functionsMax are the versions reported by the database; they stay 0 when
        // the version query fails, which makes both upgrade scripts run.
        int functionsMax = 0;
        int serverVer = 0;

        #region Version Check
        // Required versions: tables 1000 and functions 1013. A reported version lower than these
        // runs the matching script.
        int installTables = 1000;
        int installFunctions = 1013;
        try
        {
          //Check the versions
          string sql = "";
          // PostgreSQL reads its versions from quoted functions and server_version_num; SQL Server
          // uses the dbo functions and SERVERPROPERTY.
          if (conn.IsPostgreSQL)
          {
            sql = "SELECT \"mdVersionTables\"() AS \"VersionTables\",\"mdVersionViews\"() AS \"VersionViews\",\"mdVersionIndexes\"() AS \"VersionIndexes\",\"mdVersionFunctions\"() AS \"VersionFunctions\",current_setting('server_version_num') AS \"ServerVersion\"";
          }
          else
          {
            sql = "select [dbo].[mdVersionTables](),[dbo].[mdVersionViews](),[dbo].[mdVersionIndexes](),[dbo].[mdVersionFunctions](), SERVERPROPERTY('ProductVersion')";
          }
          // Only the first row is read.
          reader = Access.DataReaderOpen(conn, sql);
          while (reader.Read())
          {
            tableMax = galrarix.Library.Data.ValInt(reader.GetValue(0));
            functionsMax = galrarix.Library.Data.ValInt(reader.GetValue(3));
            string vers = galrarix.Library.Strings.FormatObject(reader.GetValue(4));
            // The server major version is the text before the first dot. Example: "15.0.2000.5"
            // gives 15; a value with no dot is read whole.
            if (vers.Contains(".")) { vers = galrarix.Library.Strings.MidZ(vers, 0, vers.IndexOf(".")); }
            serverVer = galrarix.Library.Data.ValInt(vers);
            break;
          }
          Access.DataReaderClose(conn, reader);
        }
        catch { Access.DataReaderClose(conn, reader); }
        #endregion Version Check

        // The tables script is read from the templates folder under resources; for PostgreSQL, "--
        // GO" comments are turned into real GO separators before splitting.
        if (tableMax < installTables)
        {
          //ADD THINGS
          string sqle = "";
          string sqlAll = "";

          if (conn.IsPostgreSQL)
          {
            sqlAll = System.IO.File.ReadAllText(Core.environment.directory.resources + "\\templates\\database\\Tables_PostgreSQL.sql").Replace("-- GO", "GO");
          }
          else
          {
            sqlAll = System.IO.File.ReadAllText(Core.environment.directory.resources + "\\templates\\database\\Tables.sql");
          }

          try
          {
            // Batches are compared after whitespace grooming and lower-casing.
            ArrayList sqlStatements = galrarix.Library.Strings.SqlSplit(sqlAll, "go");
            for (int i = 0; i < sqlStatements.Count; i++)
            {
              sqle = sqlStatements[i].ToString();
              string sqlt = galrarix.Library.Strings.GroomWhiteSpace(sqle).ToLower();
              if (sqlt.Length == 0) { continue; }//empty arrays of stuff at the end
              // Drop batches run with their errors ignored, so dropping an object that does not
              // exist does not stop the upgrade.
              if (sqlt.Contains("droptable") || sqlt.Contains("dropview") || sqlt.Contains("dropindex") || sqlt.Contains("dropprocedure") || sqlt.Contains("dropfunction"))
              {
                try { Access.ExecuteCommand(conn, sqle); } catch { }
                continue;
              }
              // Any other failing batch stops the upgrade and returns InstallFailed with the
              // batch.
              Access.ExecuteCommand(conn, sqle);
            }
          }
          catch (System.Exception ex)
          {
            errorMessage = "Failed to install additional System Tables Version: " + installTables.ToString() + "\r\n\r\n" + ex.Message + "\r\n\r\n" + missingTablesMessage + sqle;
            return SystemDatabaseStatus.InstallFailed;
          }
        }

        // The functions script is read for SQL Server and replaced by its PostgreSQL version on
        // PostgreSQL, with the same GO handling.
        if (functionsMax < installFunctions)
        {
          //ADD THINGS
          string sqle = "";
          string sqlAll;

          // The SQL Server script is read here; the PostgreSQL script replaces it on the next
          // lines.
          sqlAll = conn.IsPostgreSQL ? "" : System.IO.File.ReadAllText(Core.environment.directory.resources + "\\templates\\database\\Functions.sql");
          if (conn.IsPostgreSQL)
          {
            sqlAll = System.IO.File.ReadAllText(Core.environment.directory.resources + "\\templates\\database\\Functions_PostgreSQL.sql").Replace("-- GO", "GO");
          }
          // The inline hint placeholder becomes WITH INLINE=OFF when the server major version is
          // 15 or higher, and is removed otherwise.
          try
          {
            //SQL Server 2019 (version 15) and later
            if (serverVer >= 15)
            {
              // Example: a major version of 15 gets the WITH INLINE=OFF hint, while 14 gets the
              // placeholder removed.
              sqlAll = sqlAll.Replace("/*_Sql2019HintInLineOff*/", " WITH INLINE=OFF ");
            }
            else
            {
              sqlAll = sqlAll.Replace("/*_Sql2019HintInLineOff*/", "");
            }

            ArrayList sqlStatements = galrarix.Library.Strings.SqlSplit(sqlAll, "go");
            for (int i = 0; i < sqlStatements.Count; i++)
            {
              sqle = sqlStatements[i].ToString();
              string sqlt = galrarix.Library.Strings.GroomWhiteSpace(sqle).ToLower();
              if (sqlt.Length == 0) { continue; }//empty arrays of stuff at the end
              // Drop batches and batches defining the mdFindPatternIndex function run with their
              // errors ignored.
              if (sqlt.Contains("droptable") || sqlt.Contains("dropview") || sqlt.Contains("dropindex") || sqlt.Contains("dropprocedure") || sqlt.Contains("dropfunction") || (sqlt.Contains("function") && sqlt.Contains("mdFindPatternIndex".ToLower())))
              {
                try { Access.ExecuteCommand(conn, sqle); } catch { }
                continue;
              }
              Access.ExecuteCommand(conn, sqle);
            }
          }
          catch (System.Exception ex)
          {
            errorMessage = "Failed to install additional System Functions version: " + installFunctions.ToString() + "\r\n\r\n" + ex.Message + "\r\n\r\n" + missingTablesMessage + sqle;
            return SystemDatabaseStatus.InstallFailed;
          }
        }

        #endregion System Version

        // Reached when no upgrade script failed.
        return SystemDatabaseStatus.Ok;
      }
      catch (System.Exception ex)
      {
        errorMessage = ex.Message;
        return SystemDatabaseStatus.InternalError;
      }
    }

    /// <summary>
    /// Tests that a template's connection can create, fill, read and drop a table, then runs the
    /// System table check on the same connection. The first step that fails returns
    /// ErrorPermissions with a message naming that step. The connection is closed in the finally
    /// block on every path.
    /// </summary>
    public Item.SystemDatabaseStatus SystemDatabaseLowLevelCheck(galrarix.Connection.Template.Item connTemplateItem, bool autoInstallSystemTablesIfMissing, out string errorMessage)
    {
      errorMessage = "";

      // Declared outside the try so the finally block can close it.
      galrarix.Connection.ItemInstance connLLC = null;

      try
      {
        //test connection
        galrarix.Connection.ItemDetails cd = new galrarix.Connection.ItemDetails(connTemplateItem);
        // A connection instance is made from the template given, not from the loaded System
        // product.
        connLLC = cd.CreateInstance();
        // Access.Check reports the database's own error when the connection cannot be used, and
        // that error lands in the outer catch as InternalError.
        Access.Check(connLLC);  //Will give us the database error

        //test drop, create, insert
        string testTable = "\"mdTestAccess\"";

        #region delete test table
        // A test table left from an earlier run is dropped first, and the error is ignored when
        // there is none.
        try
        {
          Access.ExecuteCommand(connLLC, "DROP TABLE " + testTable);
        }
        catch { }
        #endregion

        #region create test table
        try
        {
          // Creating the table tests create permission; the column is a single varchar of length
          // 60.
          Access.ExecuteCommand(connLLC, "CREATE TABLE  " + testTable + " ( \"Code\" varchar(60) )");
        }
        catch (System.Exception ex)
        {
          errorMessage = "Check that the connection has write/creation permissions to the System Database.\r\n\r\nFailed on Create Table\r\n" + ex.Message;
          return Item.SystemDatabaseStatus.ErrorPermissions;
        }
        #endregion

        #region test table insert
        try
        {
          // A single row is inserted to test write permission.
          Access.ExecuteCommand(connLLC, "INSERT INTO " + testTable + " VALUES ('AAAAA')");
        }
        catch (System.Exception ex)
        {
          errorMessage = "Check that the connection has write/creation permissions to the System Database.\r\n\r\nFailed to insert values into Table\r\n" + ex.Message;
          return Item.SystemDatabaseStatus.ErrorPermissions;
        }
        #endregion

        #region test table select
        try
        {
          Access.ExecuteCommand(connLLC, "SELECT * FROM " + testTable);
        }
        catch (System.Exception ex)
        {
          errorMessage = "Check that the connection has read/write/creation permissions to the System Database.\r\n\r\nFailed to select values from Table\r\n" + ex.Message;
          return Item.SystemDatabaseStatus.ErrorPermissions;
        }
        #endregion

        #region delete test table
        //clean up delete test Table
        try
        {
          Access.ExecuteCommand(connLLC, "DROP TABLE " + testTable);
        }
        catch (System.Exception ex)
        {
          errorMessage = "Check that the connection has read/write/drop/creation permissions to the System Database.\r\n\r\nFailed to drop testTable\r\n" + ex.Message;
          return Item.SystemDatabaseStatus.ErrorPermissions;
        }
        #endregion

        // The connection is closed before the table check, which then works from the same
        // instance.
        Access.ConnectionClose(connLLC);
        // Passes the caller's auto-install choice on and returns its status and message.
        return this.SystemDatabaseCreateTablesCheck(connLLC, autoInstallSystemTablesIfMissing, out errorMessage);
      }
      catch (System.Exception ex)
      {
        errorMessage = ex.Message;
        return Item.SystemDatabaseStatus.InternalError;
      }
      finally
      {
        // Closing again here covers every return above, including the early permission failures.
        Access.ConnectionClose(connLLC);
      }
    }
  }
}
