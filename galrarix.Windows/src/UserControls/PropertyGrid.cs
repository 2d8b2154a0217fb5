/*
 * Hosts a WinForms property grid under a bold title label and routes model objects of many kinds
 * into it. Show takes an object and a Category, or works one out from the object's runtime type
 * through CategoryAutoDetect. It builds the matching Property.Handler for the object and passes
 * that handler's bag to Display, which puts the bag into the grid, sets the title text and picks a
 * title icon from the first tree node or from an icon hint. The last bag displayed is kept, so
 * that when focus leaves the grid its SaveValues callback runs if the bag says a save is required.
 * Most public methods catch their exceptions and report them through Debug.Log.ShowError instead
 * of throwing them to the caller.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Linq;

namespace galrarix.Windows.UserControls
{
    public partial class PropertyGrid : UserControl
    {
        /// <summary>
        /// Chooses which handler Show builds for an item. Auto asks Show to pick one from the
        /// item's runtime type. Error is what that detection returns for an object it does not
        /// recognise, and it makes Show throw into its own catch. Some members, such as ProductInfo
        /// and LookupItem, are never returned by detection and are reached only when a caller
        /// passes them explicitly.
        /// </summary>
        public enum Category
        {
            /// <summary>
            /// Replaced by the result of CategoryAutoDetect before the switch in Show runs.
            /// </summary>
            Auto,
            ApplicationBranding,
            ApplicationAbout,
            ApplicationInstanceMan,
            ApplicationGeneral,
            ProductDetails,
            ProductSettings,
            ProductInfo,
            ProductStats,
            FolderItem,
            TableItem,
            LookupItem,
            LookupRowItem,
            LookupColumnItem,
            LookupGeneral,
            FieldItemField,
            FieldItemJoin,
            ConnectionTemplateList,
            ConnectionTemplateItem,
            RemoteServiceList,
            RemoteServiceItem,
            LocalConnection,
            ServiceItem,
            PropertyItem,
            PropertyList,
            ProcessModule,
            ProcessItem,
            ProcessList,
            SolutionModule,
            SolutionItem,
            UserItem,
            UserGroupItem,
            IncludeFileItem,
            IncludeFileItemSub,
            /// <summary>
            /// Returned by CategoryAutoDetect for unknown objects; Show turns it into a logged
            /// error and displays nothing.
            /// </summary>
            Error,
        }
        /// <summary>
        /// Guid of the object most recently shown. Most Show cases set it, but the application
        /// cases, ProductSettings and unmatched categories leave the previous value in place.
        /// </summary>
        private System.Guid ID;

        /// <summary>
        /// InitializeComponent creates the inner grid and the title label. Title icons only appear
        /// after a caller also assigns ImageList.
        /// </summary>
        public PropertyGrid()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Empties the title text, the title icon and the grid selection. _handlerBag is left as it
        /// was, so a later Leave of the grid can still run the save callback of the last bag
        /// displayed.
        /// </summary>
        public void Clear()
        {
            try
            {
                propertyTitle.Text = "";
                propertyTitle.ImageKey = "";
                propertySettings.SelectedObject = null;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        
        /// <summary>
        /// Convenience overload for a single node. A null node becomes an empty list, so Display
        /// finds no node to take an icon from. No localization is passed, so the list overload
        /// forwards null and titles fall back to their built-in English text.
        /// </summary>
        public void Show(Category category, ref object item, System.Windows.Forms.TreeNode treeNode)
        {
            try
            {
                List<TreeNode> nodeList = new List<TreeNode>();
                if (treeNode != null)
                {
                    nodeList.Add(treeNode);
                }
                Show(category, ref item, nodeList);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        
        /// <summary>
        /// Same wrapping of one node into a list as the overload above, but the localization is
        /// carried through to the main Show.
        /// </summary>
        public void Show(Category category, ref object item, System.Windows.Forms.TreeNode treeNode, galrarix.Localization localization)
        {
            try
            {
                List<TreeNode> nodeList = new List<TreeNode>();
                if (treeNode != null)
                {
                    nodeList.Add(treeNode);
                }
                Show(category, ref item, nodeList, localization);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Forwards a null localization. LanguageTitleGet then returns default titles, and handlers
        /// that take a localization receive null.
        /// </summary>
        public void Show(Category category, ref object item, List<TreeNode> nodeList)
        {
            Show(category, ref item, nodeList, null);
        }
        /// <summary>
        /// Main dispatcher. It resolves the category, casts item to the type that category implies,
        /// builds the handler for it with the node list, records the item's ID and calls Display
        /// with a title and the handler's _bag. Any exception, including a failed cast when a
        /// caller passes a category that does not match the object, is caught at the end and logged
        /// together with the item's text.
        /// </summary>
        public void Show(Category category, ref object item, List<TreeNode> nodeList, galrarix.Localization localization)
        {
            try
            {
                #region Set Auto-Scale-Mode
                // When the small icon size reported by DpiScaling is 24 or more, the control
                // switches to DPI auto-scaling and larger toolbar buttons. Any failure here is
                // ignored so that scaling never stops the item from being shown. This runs before
                // the null check, so a call with a null item still applies it, and nothing here
                // turns LargeButtons off again.
                try
                {
                    if (galrarix.Library.DpiScaling.iconSmallSize >= 24)
                    {
                        this.AutoScaleMode = AutoScaleMode.Dpi;
                        this.propertySettings.LargeButtons = true;
                    }
                }
                catch { };
                #endregion                
                // A null item returns without clearing anything, so whatever was displayed before
                // stays visible. Call Clear to empty the grid.
                if (item == null)
                {
                    return;
                }
                // For example, a Field.Item whose own category is Join comes back as FieldItemJoin
                // here.
                if (category == Category.Auto)
                {
                    category = CategoryAutoDetect(item);
                }
                // The throw goes straight to the catch below, which logs the message plus
                // item.ToString(). Nothing is displayed, and the grid keeps its previous content.
                if (category == Category.Error)
                {
                    throw new Exception("unhandled object type passed to properpy grid");
                }

                switch (category)
                {
                    // The application settings cases do not record an ID.
                    case Category.ApplicationGeneral:
                        galrarix.Windows.Property.Handler.AppGeneral appGeneral = new galrarix.Windows.Property.Handler.AppGeneral((galrarix.Client.Settings.App.General)item, nodeList);
                        this.Display("Application General", appGeneral._bag, nodeList);
                        break;
                    case Category.ApplicationBranding:
                        galrarix.Windows.Property.Handler.AppBranding appBranding = new galrarix.Windows.Property.Handler.AppBranding((galrarix.Client.Settings.App.Branding)item, nodeList);
                        this.Display("Application Branding", appBranding._bag, nodeList);
                        break;
                    case Category.ApplicationAbout:
                        // Instead of filling the grid, this opens a modal dialog built from the
                        // tag's core and the localization, and only continues after the dialog
                        // closes. The grid, title and ID are left untouched.
                        galrarix.Windows.ApplicationAbout applicationAbout = new galrarix.Windows.ApplicationAbout(((galrarix.Windows.Library.PropertyTag)item).core, localization);
                        applicationAbout.ShowDialog();
                        break;
                    // Recognised by detection, but no action is taken and the grid is left
                    // unchanged.
                    case Category.ApplicationInstanceMan:
                        break;
                    case Category.ProductDetails:
                        galrarix.Schema.Product.Item productItem = (galrarix.Schema.Product.Item)item;
                        galrarix.Windows.Property.Handler.ProductDetails productDetails = new galrarix.Windows.Property.Handler.ProductDetails(productItem, nodeList);
                        this.ID = productItem.ID;
                        // The title comes from the "ProductProperties" text when a localization is
                        // present, otherwise from the default.
                        this.Display(this.LanguageTitleGet(localization, "ProductProperties", "Product Properties"), productDetails._bag, nodeList);
                        break;
                    case Category.ProductSettings:
                        // Unlike the other localized cases, this one calls localization.GetText
                        // directly instead of going through LanguageTitleGet. A null localization
                        // therefore throws and ends in the catch below. No ID is recorded.
                        galrarix.Server.ProductSettings.DetailsEdit productSettingsItem = (galrarix.Server.ProductSettings.DetailsEdit)item;
                        galrarix.Windows.Property.Handler.ProductSettings productSettings = new galrarix.Windows.Property.Handler.ProductSettings(productSettingsItem, nodeList, localization);
                        // A gateway product takes precedence for the title; otherwise the local
                        // product item's descriptionUnique and version are used. For example,
                        // description "Sales" with version 2 gives "<ProductSettings text>: Sales
                        // <Version text>: 2".
                        if (productSettingsItem.productItemGateway != null)
                        {
                            this.Display(localization.GetText("ProductSettings") + ": " + productSettingsItem.productItemGateway.description + " " + localization.GetText("Version") + ": " + productSettingsItem.productItemGateway.version.ToString(), productSettings._bag, nodeList);
                        }
                        else
                        {
                            this.Display(localization.GetText("ProductSettings") + ": " + productSettingsItem.productItem.descriptionUnique + " " + localization.GetText("Version") + ": " + productSettingsItem.productItem.version.ToString(), productSettings._bag, nodeList);
                        }
                        break;
                    // Takes the same Product.Item type as ProductDetails, but detection always
                    // picks ProductDetails, so this view is reached only when the category is
                    // passed explicitly.
                    case Category.ProductInfo:
                        galrarix.Schema.Product.Item productInfoItem = (galrarix.Schema.Product.Item)item;
                        galrarix.Windows.Property.Handler.ProductInfo productInfo = new galrarix.Windows.Property.Handler.ProductInfo(productInfoItem, nodeList, localization);
                        this.ID = productInfoItem.ID;
                        // Unlike ProductDetails, the title here also carries the product's
                        // descriptionUnique after a colon.
                        this.Display(LanguageTitleGet(localization, "DataModelProductInfo", "Product Information") + ": " + productInfoItem.descriptionUnique, productInfo._bag, nodeList);
                        break;
                    case Category.ProductStats:
                        galrarix.Types.Product.Stats productStatsItem = (galrarix.Types.Product.Stats)item;
                        galrarix.Windows.Property.Handler.ProductStats productStats = new galrarix.Windows.Property.Handler.ProductStats(productStatsItem, nodeList);
                        this.ID = productStatsItem.ID;
                        this.Display("Product Stats", productStats._bag, nodeList);
                        break;
                    case Category.FolderItem:
                        galrarix.Schema.Folder.Item folderItem = (galrarix.Schema.Folder.Item)item;
                        galrarix.Windows.Property.Handler.Folder folder = new galrarix.Windows.Property.Handler.Folder(folderItem, true, nodeList);
                        this.ID = folderItem.ID;
                        this.Display("Folder", folder._bag, nodeList);
                        break;
                    case Category.TableItem:
                        galrarix.Schema.Table.Item tableItem = (galrarix.Schema.Table.Item)item;
                        galrarix.Windows.Property.Handler.Table table = new galrarix.Windows.Property.Handler.Table(tableItem, nodeList);
                        this.ID = tableItem.ID;
                        // The table's own icon key is passed as a hint. Display uses it only when
                        // the first tree node supplies no image key.
                        this.Display("Table", table._bag, nodeList, tableItem.GetIconKey());
                        break;
                    // LookupItem is left out: the data model has no lookup item class (Schema.Lookup holds only its
                    // rows, columns and SQL), so no such object reaches the grid.
                    case Category.LookupRowItem:
                        galrarix.Schema.Lookup.RowItem lookupRowItem = (galrarix.Schema.Lookup.RowItem)item;
                        galrarix.Windows.Property.Handler.LookupRowItem lookupRow = new galrarix.Windows.Property.Handler.LookupRowItem(lookupRowItem, nodeList);
                        this.ID = lookupRowItem.ID;
                        this.Display("Lookup Row Item", lookupRow._bag, nodeList);
                        break;
                    case Category.LookupColumnItem:
                        galrarix.Schema.Lookup.ColumnItem lookupColumnItem = (galrarix.Schema.Lookup.ColumnItem)item;
                        galrarix.Windows.Property.Handler.LookupColumnItem lookupColumn = new galrarix.Windows.Property.Handler.LookupColumnItem(lookupColumnItem, nodeList);
                        this.ID = lookupColumnItem.ID;
                        this.Display("Lookup Column Item", lookupColumn._bag, nodeList);
                        break;
                    case Category.LookupGeneral:
                        galrarix.Schema.Lookup.TypeGeneral lookupGeneralItem = (galrarix.Schema.Lookup.TypeGeneral)item;
                        galrarix.Windows.Property.Handler.LookupGeneral lookupGeneral = new galrarix.Windows.Property.Handler.LookupGeneral(lookupGeneralItem, nodeList);
                        this.ID = lookupGeneralItem.ID;
                        this.Display("Lookup SQL", lookupGeneral._bag, nodeList);
                        break;
                    case Category.FieldItemField:
                        galrarix.Schema.Field.Item fieldItemField = (galrarix.Schema.Field.Item)item;
                        galrarix.Windows.Property.Handler.FieldField field = new galrarix.Windows.Property.Handler.FieldField(fieldItemField, nodeList);
                        this.ID = fieldItemField.ID;
                        // As with tables, the field's icon key serves as a fallback hint when no
                        // node provides one.
                        this.Display("Field", field._bag, nodeList, fieldItemField.GetIconKey());
                        break;
                    case Category.FieldItemJoin:
                        galrarix.Schema.Field.Item fieldItemJoin = (galrarix.Schema.Field.Item)item;
                        galrarix.Windows.Property.Handler.FieldJoin fieldJoin = new galrarix.Windows.Property.Handler.FieldJoin(fieldItemJoin, nodeList);
                        this.ID = fieldItemJoin.ID;
                        // Joins always fall back to the fixed "Join" icon key when no node image
                        // is available.
                        this.Display("Join", fieldJoin._bag, nodeList, "Join");
                        break;
                    case Category.ConnectionTemplateItem:
                        galrarix.Connection.Template.Item connectionTemplateItem = (galrarix.Connection.Template.Item)item;
                        galrarix.Windows.Property.Handler.ConnectionTemplate connectionTemplate = new galrarix.Windows.Property.Handler.ConnectionTemplate(connectionTemplateItem, nodeList);
                        this.ID = connectionTemplateItem.ID;
                        this.Display("Connection Template", connectionTemplate._bag, nodeList);
                        break;
                    case Category.ConnectionTemplateList:
                        galrarix.Connection.Template.List connectionTemplateListItem = (galrarix.Connection.Template.List)item;
                        this.ID = connectionTemplateListItem.ID;
                        galrarix.Windows.Property.Handler.ConnectionTemplateList connectionTemplateList = new galrarix.Windows.Property.Handler.ConnectionTemplateList(connectionTemplateListItem, nodeList, localization);
                        this.Display(LanguageTitleGet(localization, "Connections", "Connections"), connectionTemplateList._bag, nodeList);
                        break;
                    case Category.RemoteServiceItem:
                        galrarix.Client.Settings.RemoteServers.Item remoteServiceItem = (galrarix.Client.Settings.RemoteServers.Item)item;
                        // This handler receives the localization wrapped in a
                        // galrarix.Windows.Localization rather than the object that was passed in.
                        galrarix.Windows.Property.Handler.RemoteServiceItem remoteService = new galrarix.Windows.Property.Handler.RemoteServiceItem(remoteServiceItem, nodeList, new galrarix.Windows.Localization(localization));
                        this.ID = remoteServiceItem.ID;
                        this.Display(LanguageTitleGet(localization, "ConnectionRemote", "Remote Connection"), remoteService._bag, nodeList);
                        break;
                    case Category.RemoteServiceList:
                        galrarix.Client.Settings.RemoteServers.List remoteServiceListItem = (galrarix.Client.Settings.RemoteServers.List)item;
                        galrarix.Windows.Property.Handler.RemoteServiceList remoteServiceList = new galrarix.Windows.Property.Handler.RemoteServiceList(remoteServiceListItem, nodeList, localization);
                        this.ID = remoteServiceListItem.ID;
                        this.Display(LanguageTitleGet(localization, "ConnectionsRemote", "Remote Connections"), remoteServiceList._bag, nodeList);
                        break;
                    case Category.LocalConnection:
                        galrarix.Client.Settings.Metadata.ProductList localConnectionItem = (galrarix.Client.Settings.Metadata.ProductList)item;
                        galrarix.Windows.Property.Handler.ConnectionLocal localConnection = new galrarix.Windows.Property.Handler.ConnectionLocal(localConnectionItem, nodeList, localization);
                        this.ID = localConnectionItem.ID;
                        this.Display(LanguageTitleGet(localization, "ConnectionsLocal", "Local Connections"), localConnection._bag, nodeList);
                        break;
                    case Category.ServiceItem:
                        galrarix.Client.Settings.Service.Item serviceItem = (galrarix.Client.Settings.Service.Item)item;
                        galrarix.Windows.Property.Handler.ServiceItem service = new galrarix.Windows.Property.Handler.ServiceItem(serviceItem, nodeList, localization);
                        this.ID = serviceItem.ID;
                        this.Display(LanguageTitleGet(localization, "ServiceDetails", "Service Details"), service._bag, nodeList);
                        break;
                    case Category.PropertyItem:
                        galrarix.Schema.Property.Item propertyItem = (galrarix.Schema.Property.Item)item;
                        galrarix.Windows.Property.Handler.PropertyItem property = new galrarix.Windows.Property.Handler.PropertyItem(propertyItem, nodeList);
                        this.ID = propertyItem.ID;
                        this.Display("Property", property._bag, nodeList);
                        break;
                    case Category.PropertyList:
                        galrarix.Schema.Property.List propertyListItem = (galrarix.Schema.Property.List)item;
                        galrarix.Windows.Property.Handler.PropertyList propertyList = new galrarix.Windows.Property.Handler.PropertyList(propertyListItem, nodeList, localization);
                        this.ID = propertyListItem.ID;
                        // The title is taken from the list's own propertyGridTitle, not from a
                        // fixed string or the localization.
                        this.Display(propertyListItem.propertyGridTitle, propertyList._bag, nodeList);
                        break;
                    case Category.ProcessList:
                        galrarix.Schema.Process.List processListItem = (galrarix.Schema.Process.List)item;
                        galrarix.Windows.Property.Handler.ProcessList processList = new galrarix.Windows.Property.Handler.ProcessList(processListItem, nodeList);
                        // The ID recorded here is the ID of the list's parent, not of the list
                        // itself.
                        this.ID = processListItem.parent.ID;
                        // The tier is appended to the title, giving for example "Process List (X)"
                        // for a tier whose text is X.
                        this.Display("Process List (" + processListItem.tier.ToString() + ")", processList._bag, nodeList);
                        break;
                    case Category.ProcessModule:
                        galrarix.Schema.Process.Module processModuleItem = (galrarix.Schema.Process.Module)item;
                        galrarix.Windows.Property.Handler.ProcessModule processModule = new galrarix.Windows.Property.Handler.ProcessModule(processModuleItem, nodeList);
                        this.ID = processModuleItem.ID;
                        this.Display("Process", processModule._bag, nodeList);
                        break;
                    case Category.ProcessItem:
                        galrarix.Schema.Process.Item processItem = (galrarix.Schema.Process.Item)item;
                        galrarix.Windows.Property.Handler.ProcessItem process = new galrarix.Windows.Property.Handler.ProcessItem(processItem, nodeList);
                        this.ID = processItem.ID;
                        // The process item's own ToString text is used as the title.
                        this.Display(processItem.ToString(), process._bag, nodeList);
                        break;
                    case Category.SolutionModule:
                        galrarix.Schema.Solution.Module solutionModuleItem = (galrarix.Schema.Solution.Module)item;
                        galrarix.Windows.Property.Handler.SolutionModule solutionModule = new galrarix.Windows.Property.Handler.SolutionModule(solutionModuleItem, nodeList);
                        this.ID = solutionModuleItem.ID;
                        this.Display("Solution", solutionModule._bag, nodeList);
                        break;
                    case Category.SolutionItem:
                        galrarix.Schema.Solution.Item solutionItem = (galrarix.Schema.Solution.Item)item;
                        galrarix.Windows.Property.Handler.SolutionItem solution = new galrarix.Windows.Property.Handler.SolutionItem(solutionItem, nodeList);
                        this.ID = solutionItem.ID;
                        this.Display("Solution Item", solution._bag, nodeList);
                        break;
                    case Category.UserItem:
                        galrarix.Server.User.DetailsEdit userItem = (galrarix.Server.User.DetailsEdit)item;
                        galrarix.Windows.Property.Handler.User user = new galrarix.Windows.Property.Handler.User(userItem, nodeList, localization);
                        // When a gateway item is present, its ID is recorded; otherwise the local
                        // item's ID is used. The user group case below makes the same choice.
                        if (userItem.itemGateway != null)
                        {
                            this.ID = userItem.itemGateway.ID;
                        }
                        else
                        {
                            this.ID = userItem.item.ID;
                        }
                        this.Display(LanguageTitleGet(localization, "UserDetails", "User Details"), user._bag, nodeList);
                        break;
                    case Category.UserGroupItem:
                        galrarix.Server.UserGroup.DetailsEdit userGroupItem = (galrarix.Server.UserGroup.DetailsEdit)item;
                        galrarix.Windows.Property.Handler.UserGroup userGroup = new galrarix.Windows.Property.Handler.UserGroup(userGroupItem, nodeList, localization);
                        if (userGroupItem.itemGateway != null)
                        {
                            this.ID = userGroupItem.itemGateway.ID;
                        }
                        else
                        {
                            this.ID = userGroupItem.item.ID;
                        }
                        this.Display(LanguageTitleGet(localization, "UserGroup", "User Group"), userGroup._bag, nodeList);
                        break;
                    case Category.IncludeFileItem:
                        galrarix.Schema.IncludeFile.Item IncludeFileItem = (galrarix.Schema.IncludeFile.Item)item;
                        galrarix.Windows.Property.Handler.IncludeFileItem IncludeFile = new galrarix.Windows.Property.Handler.IncludeFileItem(IncludeFileItem, nodeList);
                        this.ID = IncludeFileItem.ID;
                        this.Display("Include File Item", IncludeFile._bag, nodeList);
                        break;
                    case Category.IncludeFileItemSub:
                        galrarix.Schema.IncludeFile.ItemSub IncludeFileItemSub = (galrarix.Schema.IncludeFile.ItemSub)item;
                        galrarix.Windows.Property.Handler.IncludeFileItemSub IncludeFileSub = new galrarix.Windows.Property.Handler.IncludeFileItemSub(IncludeFileItemSub, nodeList);
                        this.ID = IncludeFileItemSub.ID;
                        this.Display("Include Sub File Item", IncludeFileSub._bag, nodeList);
                        break;
                    // Categories without a case here display nothing and leave the grid, title and
                    // ID as they were.
                    default:
                        break;
                }
                
            }
            catch (Exception ex)
            {
                // The item's text is added to the log message whenever an item is available.
                if (item == null)
                {
                    Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
                else
                {
                    Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + item.ToString());
                }
            }
        }
        /// <summary>
        /// Returns the localized text for dictCode whenever a localization is given; the default is
        /// then not used at all. For example, (null, "UserDetails", "User Details") returns "User
        /// Details".
        /// </summary>
        public string LanguageTitleGet(galrarix.Localization localization, string dictCode, string defaultTitle)
        {
            if (localization != null)
            {
                return localization.GetText(dictCode);
            }
            else
            {
                return defaultTitle;
            }
        }
        /// <summary>
        /// Tests the item against known types in order, and the first test that matches wins. A
        /// null item fails every `is` test and yields Error.
        /// </summary>
        public Category CategoryAutoDetect(object item)
        {
            // A PropertyTag counts as the about view only when its code is exactly
            // "_applicationAbout". Any other tag goes on to the later tests.
            if (item is galrarix.Windows.Library.PropertyTag && ((galrarix.Windows.Library.PropertyTag)item).code == "_applicationAbout")
            {
                return PropertyGrid.Category.ApplicationAbout; 
            }
            else if (item is string && item.ToString().Equals("_instanceMan"))
            {
                return PropertyGrid.Category.ApplicationInstanceMan;
            }
            else if (item is galrarix.Client.Settings.App.General)
            {
                return Category.ApplicationGeneral;
            }
            else if (item is galrarix.Client.Settings.App.Branding)
            {
                return Category.ApplicationBranding;
            }
            else if (item is galrarix.Schema.Product.Item)
            {
                return Category.ProductDetails; 
            }
            else if (item is galrarix.Server.ProductSettings.DetailsEdit)
            {
                return Category.ProductSettings;
            }
            else if (item is galrarix.Types.Product.Stats)
            {
                return Category.ProductStats;
            }
            else if (item is galrarix.Schema.Folder.Item)
            {
                return Category.FolderItem;
            }
            else if (item is galrarix.Schema.Table.Item)
            {
                return Category.TableItem;
            }
            else if (item is galrarix.Schema.Lookup.RowItem)
            {
                return Category.LookupRowItem;
            }
            else if (item is galrarix.Schema.Lookup.ColumnItem)
            {
                return Category.LookupColumnItem;
            }
            else if (item is galrarix.Schema.Lookup.TypeGeneral)
            {
                return Category.LookupGeneral;
            }
            else if (item is galrarix.Schema.Field.Item)
            {
                // Field items are split by their own category: Join goes to the join view, while
                // Field and any other value go to the field view.
                switch (((galrarix.Schema.Field.Item)item).category)
                {
                    case galrarix.Schema.Field.Category.Join:
                        return Category.FieldItemJoin;
                    case galrarix.Schema.Field.Category.Field:
                    default:
                        return Category.FieldItemField;
                }
            }
            else if (item is galrarix.Connection.Template.Item)
            {
                return Category.ConnectionTemplateItem;
            }
            else if (item is galrarix.Connection.Template.List)
            {
                return Category.ConnectionTemplateList;
            }
            else if (item is galrarix.Client.Settings.RemoteServers.List)
            {
                return Category.RemoteServiceList;
            }
            else if (item is galrarix.Client.Settings.RemoteServers.Item)
            {
                return Category.RemoteServiceItem;
            }
            else if (item is galrarix.Client.Settings.Metadata.ProductList)
            {
                return Category.LocalConnection;
            }
            else if (item is galrarix.Client.Settings.Service.Item)
            {
                return Category.ServiceItem;
            }
            else if (item is galrarix.Schema.Property.Item)
            {
                return Category.PropertyItem;
            }
            else if (item is galrarix.Schema.Property.List)
            {
                return Category.PropertyList;
            }
            else if (item is galrarix.Schema.Process.List)
            {
                return Category.ProcessList;
            }
            else if (item is galrarix.Schema.Process.Module)
            {
                return Category.ProcessModule;
            }
            else if (item is galrarix.Schema.Process.Item)
            {
                return Category.ProcessItem;
            }
            else if (item is galrarix.Schema.Solution.Module)
            {
                return Category.SolutionModule;
            }
            else if (item is galrarix.Schema.Solution.Item)
            {
                return Category.SolutionItem;
            }
            else if (item is galrarix.Server.User.DetailsEdit)
            {
                return Category.UserItem;
            }
            else if (item is galrarix.Server.UserGroup.DetailsEdit)
            {
                return Category.UserGroupItem;
            }
            else if (item is galrarix.Schema.IncludeFile.Item)
            {
                return Category.IncludeFileItem;
            }
            else if (item is galrarix.Schema.IncludeFile.ItemSub)
            {
                return Category.IncludeFileItemSub;
            }
            else
            {
                // Any object that matches none of the tests is reported as Error, which Show turns
                // into a logged exception.
                return Category.Error;
            }
        }
        /// <summary>
        /// Single-node overload. A null node gives an empty list, and no icon hint is passed.
        /// </summary>
        public void Display(string title, galrarix.Windows.Property.Grid.Bag handlerBag, System.Windows.Forms.TreeNode treeNode)
        {
            try
            {
                List<TreeNode> nodeList = new List<TreeNode>();
                if (treeNode != null)
                {
                    nodeList.Add(treeNode);
                }
                Display(title, handlerBag, nodeList, null);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// List overload with no icon hint, so the title icon can only come from the first node.
        /// </summary>
        public void Display(string title, galrarix.Windows.Property.Grid.Bag handlerBag, List<TreeNode> nodeList)
        {
            Display(title, handlerBag, nodeList, null);
        }
        /// <summary>
        /// The bag most recently passed to Display. propertySettings_Leave reads it to decide
        /// whether to save.
        /// </summary>
        galrarix.Windows.Property.Grid.Bag _handlerBag;
        /// <summary>
        /// Puts the bag into the grid and sets the title. The title icon comes from the first
        /// node's image key, or from iconHint when no node supplies one.
        /// </summary>
        public void Display(string title, galrarix.Windows.Property.Grid.Bag handlerBag, List<TreeNode> nodeList, string iconHint)
        {
            try
            {
                // Sorting is set to Categorized on every call. The designer starts the grid at
                // NoSort, so the first display changes the sort order.
                this.propertySettings.PropertySort = PropertySort.Categorized;
                this.propertySettings.SelectedObject = handlerBag;
                // The leading spaces keep the title text from overlapping the image, which is
                // aligned to the label's left edge.
                this.propertyTitle.Text = "      " + title;
                this.propertyTitle.ImageAlign = ContentAlignment.MiddleLeft;
                this._handlerBag = handlerBag;
                // The key is reset first so that an icon from an earlier display does not remain
                // when neither a node nor a hint supplies a new one.
                propertyTitle.ImageKey = "";
                if (nodeList != null && nodeList.Count > 0)
                {
                    // Every node key that starts with "Field_" collapses to the single key
                    // "Field"; for example, "Field_Text" becomes "Field". Any other key is copied
                    // unchanged.
                    if (nodeList[0].ImageKey.StartsWith("Field_"))
                    {
                        propertyTitle.ImageKey = "Field";
                    }
                    else
                    {
                        propertyTitle.ImageKey = nodeList[0].ImageKey;
                    }
                }
                // The hint applies only when there were no nodes or the first node's image key was
                // empty.
                if (propertyTitle.ImageKey.Length == 0 && iconHint != null)
                {
                    propertyTitle.ImageKey = iconHint;
                }
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Passes through to the title label's image list. The ImageKey values set in Display are
        /// looked up in this list, so no image is shown without a list or when a key is missing
        /// from it.
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return this.propertyTitle.ImageList;
            }
            set
            {
                this.propertyTitle.ImageList = value;
            }
        }
        private void propertySettings_Click(object sender, EventArgs e)
        {
        }
        private void propertySettings_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }
        private void PropertyGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }
        /// <summary>
        /// Runs when focus leaves the inner grid and triggers the bag's save callback for any
        /// pending edits.
        /// </summary>
        private void propertySettings_Leave(object sender, EventArgs e)
        {
            try
            {
                // These guards return early, in order, when there is no bag, no save callback, or
                // no change waiting to be saved.
                if (this._handlerBag == null) { return; }
                if (this._handlerBag.SaveValues == null) { return; }
                if (!this._handlerBag.saveRequired) { return; }
                // The grid's own sender and event args are passed through to the callback
                // unchanged.
                this._handlerBag.SaveValues.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        private void PropertyGrid_KeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Sets how many text lines the grid's description area shows, by reaching into non-public
        /// members of the WinForms PropertyGrid through reflection.
        /// </summary>
        private void ResizeDescriptionArea(int lines)
        {
            // Any reflection failure, such as a member that cannot be found, is swallowed, and the
            // description area keeps its current size.
            try
            {
                // The child controls are read through reflection, and the loop looks for the one
                // whose type is named DocComment.
                foreach (System.Windows.Forms.Control control in (System.Windows.Forms.Control.ControlCollection)this.propertySettings.GetType().GetProperty("Controls").GetValue(this.propertySettings, (object[])null))
                {
                    Type type = control.GetType();
                    if ("DocComment" == type.Name)
                    {
                        // userSized is a private field declared on DocComment's base type, so it
                        // has to be looked up through BaseType. It is set before Lines so that the
                        // grid treats the new height as sized by the user.
                        type.BaseType.GetField("userSized", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, true);
                        type.GetProperty("Lines").SetValue(control, lines, (object[])null);
                        // Only the first matching control is changed.
                        break;
                    }
                }
            }
            catch { }
        }
    }
}
