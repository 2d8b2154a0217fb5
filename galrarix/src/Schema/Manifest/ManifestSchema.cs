/*
 * Describes, for each product, the client-side files and processes to send, and reads and writes
 * lists of services as XML. GetManifest builds one ProductItem per product from the core's
 * products, filling clientSide only when scripting is present. GetManifestFiles then takes that
 * list and adds compressed file bytes, but only for products flagged versionUpdateRequired, a flag
 * GetManifest leaves false, so the caller sets it in between. A ServerList holds services, and
 * each service holds its own ProductList. Failures are logged and reported as a false return, or
 * for SerializeWrite only logged, rather than thrown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Schema.IncludeFile;
using galrarix.Schema.Process;
using galrarix.Types;
using galrarix.Types.Process;

namespace galrarix.Schema.Manifest
{
    /// <summary>
    /// One client-side file. registrationRequired is true only for the scripting DLLs added in
    /// GetManifest.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestFileItem", Namespace = "Schema.Manifest")]
    public class FileItem
    {
        /// <summary>
        /// Holds the product-prefixed name set in GetManifest. GetManifestFiles treats it as
        /// relative to the metaDataBinaryImage directory.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public String fileName;
        [System.Xml.Serialization.XmlAttribute]
        public Boolean registrationRequired;

        /// <summary>
        /// Filled with compressed file bytes by GetManifestFiles. It stays null when the file was
        /// not sent.
        /// </summary>
        public byte[] fileStream;
     
        /// <summary>
        /// Parameterless constructor for the serializer. It leaves fileName null and
        /// registrationRequired false.
        /// </summary>
        public FileItem() { }

        public FileItem(string fileName, bool registrationRequired)
        {
            this.fileName = fileName;
            this.registrationRequired = registrationRequired;
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestFileList", Namespace = "Schema.Manifest")]
    public class FileList
    {
        [System.Xml.Serialization.XmlElement("ManifestFileItem")]
        public System.Collections.Generic.List<FileItem> items = new System.Collections.Generic.List<FileItem>();

        public FileList() { }

        public void Add(FileItem xitem)
        {
            this.items.Add(xitem);
        }

        /// <summary>
        /// Removes the first item equal by reference, since FileItem does not override Equals. It
        /// does nothing if the item is absent.
        /// </summary>
        public void Remove(FileItem xitem)
        {
            this.items.Remove(xitem);
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestClientSideFiles", Namespace = "Schema.Manifest")]
    public class ClientSide
    {
        /// <summary>
        /// Set to true in GetManifest when the product has client-side scripting, and otherwise
        /// left false.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Boolean present;
        /// <summary>
        /// Set to true together with adding the VBasic scripting DLL to fileList.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Boolean vBasicPresent;
        /// <summary>
        /// Set to true together with adding the CSharp scripting DLL to fileList.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Boolean cSharpPresent;
        /// <summary>
        /// Loaded assemblies are runtime-only and never serialised.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public object vBasicDll;
        [System.Xml.Serialization.XmlIgnore]
        public object cSharpDll;

        /// <summary>
        /// Created here so GetManifest can add files without a null check.
        /// </summary>
        public FileList fileList = new FileList();
        /// <summary>
        /// Holds one entry per enabled custom module converted in GetManifest.
        /// </summary>
        public galrarix.Types.Process.List process = new galrarix.Types.Process.List();

        public ClientSide()
        { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestProdutItem", Namespace = "Schema.Manifest")]
    public class ProductItem
    {
        [System.Xml.Serialization.XmlAttribute]
        public Guid ID;
        [System.Xml.Serialization.XmlAttribute]
        public String code;
        [System.Xml.Serialization.XmlAttribute]
        public String codeSub; 
        [System.Xml.Serialization.XmlAttribute]
        public String codeUnique;
        /// <summary>
        /// With no XmlAttribute, this field and the fields below are written as child elements, not
        /// attributes.
        /// </summary>
        public String description;
        /// <summary>
        /// GetManifest does not set these flags, and GetManifestFiles reads only
        /// versionUpdateRequired.
        /// </summary>
        public Boolean versionIsOld = false;
        public Boolean versionUsed = false;
        public Boolean versionUpdateRequired = false;
        public Version version = new Version();

        /// <summary>
        /// Always non-null after construction. Products without scripting keep present false and an
        /// empty file list.
        /// </summary>
        public ClientSide clientSide = new ClientSide();
     
        public ProductItem() { }

        public ProductItem(Guid ID, String code, String codeSub, String codeUnique, String description, Version version)
        {
            this.ID = ID;
            this.code = code;
            this.codeSub = codeSub;
            this.codeUnique = codeUnique;
            this.description = description;
            this.version = version;
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestProductList", Namespace = "Schema.Manifest")]
    public class ProductList
    {
        [System.Xml.Serialization.XmlElement("ManifestProdutItem")]
        public System.Collections.Generic.List<ProductItem> items = new System.Collections.Generic.List<ProductItem>();

        public ProductList() { }

        public void Add(ProductItem xitem)
        {
            this.items.Add(xitem);
        }

        /// <summary>
        /// Removes the first item equal by reference, and does nothing if the item is absent.
        /// </summary>
        public void Remove(ProductItem xitem)
        {
            this.items.Remove(xitem);
        }

        /// <summary>
        /// Comparison is ordinal and case-sensitive. An item with a null codeUnique throws.
        /// </summary>
        public Boolean FindCodeUnique(String codeUnique)
        {
            foreach (ProductItem item in this.items)
            {
                // Returns at the first match, so later duplicates are not checked.
                if (item.codeUnique.Equals(codeUnique)) { return true; };
            };
            return false;
        }

        /// <summary>
        /// The out value is the first item matching exactly, or null when none does.
        /// </summary>
        public Boolean FindCodeUnique(String codeUnique, out ProductItem xitem)
        {
            foreach (ProductItem item in this.items)
            {
                if (item.codeUnique.Equals(codeUnique))
                {
                    xitem = item;
                    return true;
                };
            };
            xitem = null;
            return false;
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestServiceItem", Namespace = "Schema.Manifest")]
    public class ServiceItem
    {
        [System.Xml.Serialization.XmlAttribute]
        public String code;
        [System.Xml.Serialization.XmlAttribute]
        public String description;
        [System.Xml.Serialization.XmlAttribute]
        public Boolean isLocal = false;
        [System.Xml.Serialization.XmlAttribute]
        public String versionBuild = "";

        /// <summary>
        /// The four-argument constructor replaces this empty list with the one passed in.
        /// </summary>
        public ProductList productList = new ProductList();

        public ServiceItem() { }

        /// <summary>
        /// code must be non-null, because ToLower runs before the length check.
        /// </summary>
        public ServiceItem(String code, String description, String versionBuild, ProductList productList)
        {
            this.code = code;
            // An empty code or "localhost" in any case marks the service as local.
            if (code.ToLower().Equals("localhost") || code.Length == 0)
            {
                this.isLocal = true;
            };
            this.description = description;
            this.productList = productList;
            // versionBuild is stored as given, and defaults to "" when the parameterless
            // constructor is used.
            this.versionBuild = versionBuild;
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ManifestServerList", Namespace = "Schema.Manifest")]
    public class ServerList
    {
        [System.Xml.Serialization.XmlElement("ManifestServiceItem")]
        public System.Collections.Generic.List<ServiceItem> items = new System.Collections.Generic.List<ServiceItem>();

        public ServerList() { }

        public void Add(ServiceItem xitem)
        {
            this.items.Add(xitem);
        }

        public void Remove(ServiceItem xitem)
        {
            this.items.Remove(xitem);
        }
    }

    public class Main
    {
        /// <summary>
        /// Supplies the product list that GetManifest walks.
        /// </summary>
        public galrarix.Core _core;

        public Main(galrarix.Core core)
        {
            this._core = core;
        }

        /// <summary>
        /// Builds one manifest entry per product. Client-side files and processes are listed only
        /// when client-side scripting is present.
        /// </summary>
        public Boolean GetManifest(out ProductList manifestList)
        {
            // The list is created before the try block, so the caller always gets a non-null list.
            // After an exception it holds the products finished so far.
            manifestList = new ProductList();
            ProductItem xManifestItem = null;
            try
            {
                // Requesting the widest tier returns every file. The switches below keep only the
                // client-side tiers.
                galrarix.Schema.IncludeFile.TierLocation thisTier = galrarix.Schema.IncludeFile.TierLocation.ServerAndClientSide; //  include everything

                foreach (Schema.Product.Item productItem in this._core.product.items)
                {
                    // Every product gets an entry, with scripting or without. The manifest
                    // description comes from descriptionUnique.
                    xManifestItem = new ProductItem(productItem.ID, productItem.code, productItem.codeSub, productItem.codeUnique, productItem.descriptionUnique, productItem.version);
                    if (productItem.processClientSide.scripting.present)
                    {
                        xManifestItem.clientSide.present = true;
                        // The product code prefix keeps file names distinct across products, e.g.
                        // "ABC_" + "helper.js".
                        String codePrefix = Files.GroomInvalidFileNameChars(productItem.code) + "_";

                        // Component library files are kept only for the ClientSide and
                        // ServerAndClientSide tiers. Other tiers match no case in the switch below
                        // and are dropped.
                        System.Collections.Generic.List<IncludeFile.Item> xItemList = productItem.includeFiles.GetFileByCategory(IncludeFile.FolderCategory.System_ComponentLibrary, false, true, thisTier);
                        for (int i = 0; i < xItemList.Count; i++)
                        {
                            switch (xItemList[i].tierLocation)
                            {
                                case IncludeFile.TierLocation.ClientSide:
                                case IncludeFile.TierLocation.ServerAndClientSide:
                                    {
                                        xManifestItem.clientSide.fileList.Add(new FileItem(codePrefix + xItemList[i].fileName, false));
                                        break;
                                    };
                            };
                        };

                        // Visual Studio project entries go through the same tier filter, but are
                        // listed under their DLL name.
                        xItemList = productItem.includeFiles.GetFileByCategory(IncludeFile.FolderCategory.System_VisualStudio, false, true, thisTier);
                        for (int i = 0; i < xItemList.Count; i++)
                        {
                            switch (xItemList[i].tierLocation)
                            {
                                case IncludeFile.TierLocation.ClientSide:
                                case IncludeFile.TierLocation.ServerAndClientSide:
                                    {
                                        var dllFilename = codePrefix + xItemList[i].fileName;
                                        // Project files ship as their built DLL, e.g.
                                        // "ABC_Tools.csproj" becomes "ABC_Tools.dll". Anything
                                        // else is treated as a vbproj name.
                                        if (dllFilename.ToLower().EndsWith(".csproj"))
                                        {
                                            dllFilename = galrarix.Library.Files.FilenameChangeExtension(dllFilename, ".csproj", ".dll");
                                        }
                                        else
                                        {
                                            dllFilename = galrarix.Library.Files.FilenameChangeExtension(dllFilename, ".vbproj", ".dll");
                                        }
                                        xManifestItem.clientSide.fileList.Add(new FileItem(dllFilename, false));
                                        break;
                                    };
                            };
                        };

                        // Registration is required only for these two generated scripting DLLs,
                        // never for files from the include lists.
                        if (productItem.processClientSide.scripting.cSharp.present)
                        {
                            xManifestItem.clientSide.cSharpPresent = true;
                            xManifestItem.clientSide.fileList.Add(new FileItem(codePrefix + "ProcessClientSide_CSharp.dll", true));
                        };
                        if (productItem.processClientSide.scripting.vBasic.present)
                        {
                            xManifestItem.clientSide.vBasicPresent = true;
                            xManifestItem.clientSide.fileList.Add(new FileItem(codePrefix + "ProcessClientSide_VBasic.dll", true));
                        };

                        // Schema process modules are converted into Types.Process modules for the
                        // client, keeping ID, code and description.
                        foreach (Schema.Process.Module xProcessModule in productItem.processClientSide.modules)
                        {
                            // Only enabled Agent modules are sent, and disabled items inside their
                            // hierarchy are skipped.
                            if (xProcessModule.category == Schema.Process.Module.ModCategory.Custom && xProcessModule.enabled)
                            {
                                var typesModule = new galrarix.Types.Process.Module(xProcessModule.ID, xProcessModule.code, xProcessModule.description);
                                // Items are added in the order the flat list returns them.
                                var flat = xProcessModule.hierarchy.GetFlatList();
                                for (int i = 0; i < flat.Count; i++)
                                {
                                    // Disabled items are skipped one by one. A module whose items
                                    // are all disabled is still added, with no items.
                                    if (flat[i].process.item.enabled)
                                    {
                                        var typesProcessItem = new galrarix.Types.Process.Item(flat[i].process.item.ID, flat[i].process.item.code, flat[i].process.item.description);
                                        //  need to map enum types here ...
                                        switch (flat[i].process.item.category)
                                        {
                                            // Only VBasic and CSharp are mapped. Any other
                                            // category keeps whatever value the Types.Process.Item
                                            // constructor set.
                                            case galrarix.Schema.Process.Item.Category.VBasic: typesProcessItem.category = Types.Process.Item.Category.VBasic; break;
                                            case galrarix.Schema.Process.Item.Category.CSharp: typesProcessItem.category = Types.Process.Item.Category.CSharp; break;
                                        }
                                        typesModule.Add(typesProcessItem);
                                    }
                                };
                                // process can be null after deserialisation, so it is recreated
                                // before adding.
                                if (xManifestItem.clientSide.process == null)
                                {
                                    xManifestItem.clientSide.process = new Types.Process.List();
                                }
                                xManifestItem.clientSide.process.Add(typesModule);
                            }
                        };
                    };
                    // The product is added after all its client-side parts are filled, so an
                    // exception partway through leaves it out of the list.
                    manifestList.Add(xManifestItem);
                };

                return true;
            }
            catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); return false; }
        }

        /// <summary>
        /// Attaches file contents only to products flagged versionUpdateRequired. A missing source
        /// file is skipped silently and leaves fileStream null.
        /// </summary>
        public Boolean GetManifestFiles(ref ProductList productList)
        {
            // An exception stops the whole loop. Files already filled keep their bytes, and the
            // method returns false.
            try
            {
                // The directory is read once and used for every product.
                String srcDllPath = galrarix.Core.environment.directory.metaDataBinaryImage;
                foreach (ProductItem xProduct in productList.items)
                {
                    // Products with the flag false pass through unchanged, and their fileStream
                    // fields stay as they were.
                    if (xProduct.versionUpdateRequired)
                    {
                        foreach (FileItem xItem in xProduct.clientSide.fileList.items)
                        {
                            // The path is plain concatenation, so the directory setting must end
                            // with a separator.
                            String srcFile = srcDllPath + xItem.fileName;
                            if (File.Exists(srcFile))
                            {        
                                // The whole file is read into memory before compression, and the
                                // result replaces any earlier fileStream.
                                xItem.fileStream = Zip.CompressMemory(File.ReadAllBytes(srcFile));
                            }
                        }
                    }
                }
                // Returns true even when some listed files were missing and got no bytes.
                return true;
            }
            catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); return false; }
        }

        /// <summary>
        /// A failed read logs the error and returns an empty list rather than null.
        /// </summary>
        public Boolean SerializeRead(String path, out ServerList serverList)
        {
            // Assigned before the try block so the out parameter is set on every path.
            serverList = new ServerList();
            try
            {
                // The cast assumes the file's root type is ServerList. Any mismatch falls into the
                // catch block.
                serverList = (ServerList)galrarix.Library.Serialize.XmlFileRead(path, serverList.GetType());
                return true;
            }
            catch (Exception ex)
            {
                // Read failures go to Log.Error with the path appended, while the other methods
                // here use Log.ShowError.
                Log.Error(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + path);
                // Replaces any partial result, so a failed read always returns an empty list.
                serverList = new ServerList();
                return false;
            }
        }

        /// <summary>
        /// Write errors are shown to the user, not thrown to the caller.
        /// </summary>
        public void SerializeWrite(String path, ServerList serverList)
        {
            try
            {
                galrarix.Library.Serialize.XmlFileWrite(path, (object)serverList);
            }
            catch (Exception ex)
            {
                // The method returns void, so the caller cannot tell that the write failed.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
