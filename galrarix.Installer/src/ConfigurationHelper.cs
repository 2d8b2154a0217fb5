/*
 * Registers a data provider and report-server extensions by editing XML config files in place,
 * then copies the matching extension assemblies beside them. UpdateMachineConfig finds its files
 * under the Windows folder, and UpdateRSConfigFiles finds its files through HKLM registry values.
 * Each file is loaded into an XmlDocument, changed by one of the Add helpers and saved back. All
 * the Add helpers go through AppendXMLNode except AddCodeGroup, which inserts beside an anchor
 * node. The fragments they insert come from the project Resources. Each insert first looks for its
 * own node, so a repeat install leaves one entry, and only the provider factory entry is replaced
 * rather than kept.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using galrarix.Installer.Properties;

namespace galrarix.Installer
{
    /// <summary>
    /// Every member is static and the class keeps no state. Files are saved one at a time, so an
    /// exception partway through leaves the earlier files already changed and the later ones
    /// untouched.
    /// </summary>
    class ConfigurationHelper
    {
        /// <summary>
        /// Registers the data provider factory in every framework machine.config present, covering
        /// 32-bit and 64-bit CLR 2.0 and 4.0. Missing files are skipped.
        /// </summary>
        public static void UpdateMachineConfig(string targetdir)
        {
            string windowsFolder = Environment.GetEnvironmentVariable("windir");
            // The four locations are handled independently. A missing file is skipped and never
            // stops the loop.
            foreach (string machineConfigLocation in new string[] 
            {@"\Microsoft.NET\Framework\V2.0.50727\config\machine.config",
            @"\Microsoft.NET\Framework64\V2.0.50727\config\machine.config",
            @"\Microsoft.NET\Framework\V4.0.30319\config\machine.config",
            @"\Microsoft.NET\Framework64\V4.0.30319\config\machine.config"})
            {
                if (File.Exists(windowsFolder + machineConfigLocation))
                {
                    XmlDocument machineConfig = new XmlDocument();
                    // Load throws on malformed XML. Nothing here catches it, so the exception ends
                    // the whole method.
                    machineConfig.Load(windowsFolder + machineConfigLocation);

                    // targetdir must end with a backslash, because "Reference Assemblies\..." is
                    // appended to it directly when the provider assembly's version is read.
                    AddDataProviderFactory(machineConfig, targetdir);

                    // The file is written back even when the container is missing and nothing was
                    // inserted.
                    machineConfig.Save(windowsFolder + machineConfigLocation);
                }
            }

        }
        /// <summary>
        /// Registers the extensions for each report-server instance and report-designer version,
        /// under both registry roots. Paths read from the registry are expected to end with a
        /// backslash.
        /// </summary>
        public static void UpdateRSConfigFiles(string targetDir)
        {
            // Every local below is declared inside this loop, so is2008R2, filename and rsConfig
            // start fresh for each registry root.
            foreach (string postKey in new string[] { @"Software", @"Software\Wow6432Node" })
            {

                // OpenSubKey returns null when no instance list exists under this root. The server
                // pass is then skipped and only the designer blocks run.
                RegistryKey rsInstance = Registry.LocalMachine.OpenSubKey(postKey + @"\Microsoft\Microsoft SQL Server\Instance Names\RS");
                RegistryKey registryVS = null;
                string rsPath = null;
                string filename = "";
                // is2008R2 is set in the server loop and is read again by the 9.0 designer block
                // below, so the server pass must come first.
                bool is2008R2 = false;
                XmlDocument rsConfig = null;


                if (rsInstance != null)
                {

                    foreach (string instanceName in rsInstance.GetValueNames())
                    {
                        // Each value under Instance Names\RS maps an instance name to its instance
                        // id, which is the name of the key holding Setup.
                        string instanceKeyName = (string)rsInstance.GetValue(instanceName);
                        // When an instance has no Setup key, that instance is skipped and no file
                        // is copied for it.
                        RegistryKey instanceKey = Registry.LocalMachine.OpenSubKey(postKey + @"\Microsoft\Microsoft SQL Server\" + instanceKeyName + @"\Setup");

                        if (instanceKey != null)
                        {
                            // Example: a SQLPath of "C:\RS\" gives "C:\RS\ReportServer\", and both
                            // config files and the bin folder are looked up under it.
                            string rsConfigPath = (string)instanceKey.GetValue("SQLPath") + @"ReportServer\";
                            // When Version is absent, the as-cast yields null and Split throws,
                            // which ends the method for every remaining instance and root.
                            string[] versionNumber = (instanceKey.GetValue("Version") as string).Split('.');
                            // The major version selects which extension build is used. Example:
                            // "10.50.1600.1" is treated as 2008 R2, and "10.0.x" as 2008. Any
                            // other major version edits no config file and skips the copy below.
                            switch (versionNumber[0])
                            {
                                // The server config receives the connection extension and the
                                // policy file receives the code group. Both are saved before the
                                // assembly copy.
                                case "9":
                                    filename = "md.DataProvider.RSExtensionsSQL2005.dll";
                                    rsConfig = new XmlDocument();
                                    rsConfig.Load(rsConfigPath + @"rsreportserver.config");
                                    AddConnectionExtension2005(rsConfig);
                                    rsConfig.Save(rsConfigPath + @"rsreportserver.config");

                                    rsConfig = new XmlDocument();
                                    rsConfig.Load(rsConfigPath + @"rssrvpolicy.config");
                                    AddCodeGroup(rsConfig);
                                    rsConfig.Save(rsConfigPath + @"rssrvpolicy.config");
                                    break;
                                case "10":
                                    // Only for major version 10 are the files checked before
                                    // loading. For 9 and 11, a missing config file throws.
                                    is2008R2 = (versionNumber[1] == "50");
                                    if (is2008R2)
                                        filename = "md.DataProvider.RSExtensionsSQL2008R2.dll";
                                    else
                                        filename = "md.DataProvider.RSExtensionsSQL2008.dll";
                                    rsConfig = new XmlDocument();
                                    if (File.Exists(rsConfigPath + @"rsreportserver.config"))
                                    {
                                        rsConfig.Load(rsConfigPath + @"rsreportserver.config");
                                        if (is2008R2)
                                            AddConnectionExtension2008R2(rsConfig);
                                        else
                                            AddConnectionExtension2008(rsConfig);
                                        rsConfig.Save(rsConfigPath + @"rsreportserver.config");
                                    }
                                    rsConfig = new XmlDocument();
                                    if (File.Exists(rsConfigPath + @"rssrvpolicy.config"))
                                    {
                                        rsConfig.Load(rsConfigPath + @"rssrvpolicy.config");
                                        AddCodeGroup(rsConfig);
                                        rsConfig.Save(rsConfigPath + @"rssrvpolicy.config");
                                    }

                                    break;
                                // This handles files the same way as case "9", using the 2012
                                // build and its connection extension.
                                case "11":
                                    filename = "md.DataProvider.RSExtensionsSQL2012.dll";
                                    rsConfig = new XmlDocument();
                                    rsConfig.Load(rsConfigPath + @"rsreportserver.config");
                                    AddConnectionExtension2012(rsConfig);
                                    rsConfig.Save(rsConfigPath + @"rsreportserver.config");

                                    rsConfig = new XmlDocument();
                                    rsConfig.Load(rsConfigPath + @"rssrvpolicy.config");
                                    AddCodeGroup(rsConfig);
                                    rsConfig.Save(rsConfigPath + @"rssrvpolicy.config");

                                    break;
                                default:
                                    // Inside the foreach, continue moves to the next instance
                                    // name, so the File.Copy after the switch is skipped for that
                                    // instance.
                                    continue;
                            }
                            // Overwrites any earlier copy so that an upgrade replaces the
                            // extension. filename comes from the version switch above.
                            if (Directory.Exists(rsConfigPath + @"bin\"))
                                File.Copy(targetDir + @"bin\" + filename, rsConfigPath + @"bin\" + filename, true);
                        }
                    }
                }
                // VISUAL STUDIO
                registryVS = Registry.LocalMachine.OpenSubKey(postKey + @"\Microsoft\VisualStudio\8.0");
                if (registryVS == null)
                    registryVS = Registry.LocalMachine.OpenSubKey(postKey + @"\Wow6432Node\Microsoft\VisualStudio\8.0");
                // The 2005 build is used here. The designer config gets both the connection and
                // designer extensions, and the preview policy gets the code group.
                if (registryVS != null)
                {
                    // InstallDir must end with a backslash for PrivateAssemblies to land inside
                    // it.
                    rsPath = (string)registryVS.GetValue("InstallDir") + @"PrivateAssemblies\";
                    filename = "md.DataProvider.RSExtensionsSQL2005.dll";
                    rsConfig = new XmlDocument();
                    if (File.Exists(rsPath + @"RSReportDesigner.config"))
                    {
                        rsConfig.Load(rsPath + @"RSReportDesigner.config");
                        AddConnectionExtension2005(rsConfig);
                        AddDesignerExtension2005(rsConfig);
                        rsConfig.Save(rsPath + @"RSReportDesigner.config");
                    }

                    rsConfig = new XmlDocument();
                    if (File.Exists(rsPath + @"RSPreviewPolicy.config"))
                    {
                        rsConfig.Load(rsPath + @"RSPreviewPolicy.config");
                        AddCodeGroup(rsConfig);
                        rsConfig.Save(rsPath + @"RSPreviewPolicy.config");
                    }

                    // The assembly is copied straight into PrivateAssemblies from the install's
                    // bin folder, overwriting any earlier copy.
                    if (Directory.Exists(rsPath))
                        File.Copy(targetDir + @"bin\" + filename, rsPath + filename, true);
                }

                registryVS = Registry.LocalMachine.OpenSubKey(postKey + @"\Microsoft\VisualStudio\9.0");
                if (registryVS == null)
                    registryVS = Registry.LocalMachine.OpenSubKey(postKey + @"\Wow6432Node\Microsoft\VisualStudio\9.0");
                if (registryVS != null)
                {
                    rsPath = (string)registryVS.GetValue("InstallDir") + @"PrivateAssemblies\";
                    // Example: if this root listed one 10.50 instance and then one 10.0 instance,
                    // the later one set is2008R2 to false, so the 2008 build is chosen. With no
                    // major-10 instance at all it also stays false.
                    if (is2008R2)
                        filename = "md.DataProvider.RSExtensionsSQL2008R2.dll";
                    else
                        filename = "md.DataProvider.RSExtensionsSQL2008.dll";
                    if (File.Exists(rsPath + @"RSReportDesigner.config"))
                    {
                        rsConfig = new XmlDocument();
                        rsConfig.Load(rsPath + @"RSReportDesigner.config");
                        if (is2008R2)
                        {
                            AddConnectionExtension2008R2(rsConfig);
                            AddDesignerExtension2008R2(rsConfig);
                        }
                        else
                        {
                            AddConnectionExtension2008(rsConfig);
                            AddDesignerExtension2008(rsConfig);
                        }
                        rsConfig.Save(rsPath + @"RSReportDesigner.config");
                    }
                    if (File.Exists(rsPath + @"RSPreviewPolicy.config"))
                    {
                        rsConfig = new XmlDocument();
                        rsConfig.Load(rsPath + @"RSPreviewPolicy.config");
                        AddCodeGroup(rsConfig);
                        rsConfig.Save(rsPath + @"RSPreviewPolicy.config");
                    }

                    if (Directory.Exists(rsPath))
                        File.Copy(targetDir + @"bin\" + filename, rsPath + filename, true);
                }

                // This designer version is paired with the 2012 extension build and its fragments.
                registryVS = Registry.LocalMachine.OpenSubKey(postKey + @"\Microsoft\VisualStudio\10.0");
                if (registryVS == null)
                    registryVS = Registry.LocalMachine.OpenSubKey(postKey + @"\Wow6432Node\Microsoft\VisualStudio\10.0");
                if (registryVS != null)
                {
                    rsPath = (string)registryVS.GetValue("InstallDir") + @"PrivateAssemblies\";
                    filename = "md.DataProvider.RSExtensionsSQL2012.dll";

                    rsConfig = new XmlDocument();
                    if (File.Exists(rsPath + @"RSReportDesigner.config"))
                    {
                        rsConfig.Load(rsPath + @"RSReportDesigner.config");
                        AddConnectionExtension2012(rsConfig);
                        AddDesignerExtension2012(rsConfig);
                        rsConfig.Save(rsPath + @"RSReportDesigner.config");
                    }

                    rsConfig = new XmlDocument();
                    if (File.Exists(rsPath + @"RSPreviewPolicy.config"))
                    {
                        rsConfig.Load(rsPath + @"RSPreviewPolicy.config");
                        AddCodeGroup(rsConfig);
                        rsConfig.Save(rsPath + @"RSPreviewPolicy.config");
                    }

                    if (Directory.Exists(rsPath))
                        File.Copy(targetDir + @"bin\" + filename, rsPath + filename, true);
                }
            }

        }

        /// <summary>
        /// Runs the same helpers against fixed copies under C:\temp. The empty targetdir makes the
        /// version lookup use a relative path, and if that throws, the factory entry keeps the
        /// resource text unchanged.
        /// </summary>
        private static void Test()
        {
            XmlDocument document = new XmlDocument();
            document.Load(@"C:\temp\RSPreviewPolicy.config");
            AddCodeGroup(document);
            document.Save(@"C:\temp\RSPreviewPolicy.config");

            XmlDocument document2 = new XmlDocument();
            document2.Load(@"C:\temp\machine.config");
            AddDataProviderFactory(document2, "");
            document2.Save(@"C:\temp\machine.config");

            XmlDocument document3 = new XmlDocument();
            document3.Load(@"C:\temp\RSReportDesigner.config");
            AddConnectionExtension2005(document3);
            AddDesignerExtension2005(document3);
            document3.Save(@"C:\temp\RSReportDesigner.config");

        }


        /// <summary>
        /// Inserts the XML fragment into the container unless a node matching XPathSearch already
        /// exists. With forceRebuild set, an existing match is removed and replaced. XPathContainer
        /// must be absolute and select the match's direct parent, or RemoveChild throws. When the
        /// container is missing, the document is left as it is.
        /// </summary>
        private static void AppendXMLNode(XmlDocument document, string XPathSearch, string XPathContainer, string XMLBuffer, bool forceRebuild)
        {
            // XPathSearch is evaluated from the document node, so it must be an absolute path.
            XmlNode searchNode = document.SelectSingleNode(XPathSearch);
            // if found and forcerebuild is on then delete
            if (searchNode != null)
            {
                if (forceRebuild)
                {
                    document.DocumentElement.SelectSingleNode(XPathContainer).RemoveChild(searchNode);
                    // Clearing the reference sends the removed entry down the insert path below,
                    // which rebuilds it from XMLBuffer.
                    searchNode = null;
                }

            }
            // search again if not found then add
            if (searchNode == null)
            {
                // Example: "/Configuration/Extensions/Data" selects the Data element. If any
                // element on that path is absent the result is null and nothing is inserted.
                XmlNode containerNode = document.DocumentElement.SelectSingleNode(XPathContainer);


                if (containerNode != null)
                {
                    // Deserializing into XmlNode parses the fragment. ImportNode is still needed
                    // because the parsed node belongs to a different document.
                    XmlSerializer serializer = new XmlSerializer(typeof(XmlNode));
                    // XMLBuffer must be well-formed XML, or Deserialize throws and the caller's
                    // document is never saved.
                    XmlNode node = (XmlNode)serializer.Deserialize(new StringReader(XMLBuffer));

                    // AppendChild places the imported copy as the container's last child.
                    containerNode.AppendChild(document.ImportNode(node, true));

                }
            }
        }
        private static void AddConnectionExtension2005(XmlDocument document)
        {

            // Matching on the extension name makes a repeat run leave the existing entry in place,
            // since forceRebuild is false.
            AppendXMLNode(document, "/Configuration/Extensions/Data/Extension [@Name='PHIMD']", "/Configuration/Extensions/Data",
                Resources.ConnectionExtension2005, false);
        }
        private static void AddDesignerExtension2005(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Designer/Extension [@Name='PHIMD']", "/Configuration/Extensions/Designer",
                Resources.DesignerExtension2005, false);
        }
        /// <summary>
        /// This uses the same search path as every other connection variant, so an entry already
        /// written from another build version stops this fragment from being added.
        /// </summary>
        private static void AddConnectionExtension2008(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Data/Extension [@Name='PHIMD']", "/Configuration/Extensions/Data",
                Resources.ConnectionExtension2008, false);
        }
        private static void AddDesignerExtension2008(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Designer/Extension [@Name='PHIMD']", "/Configuration/Extensions/Designer",
                Resources.DesignerExtension2008, false);
        }
        /// <summary>
        /// Example: when a config already holds the 2008 connection entry, this call finds it by
        /// name and adds nothing, because forceRebuild is false.
        /// </summary>
        private static void AddConnectionExtension2008R2(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Data/Extension [@Name='PHIMD']", "/Configuration/Extensions/Data",
                Resources.ConnectionExtension2008R2, false);
        }
        private static void AddDesignerExtension2008R2(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Designer/Extension [@Name='PHIMD']", "/Configuration/Extensions/Designer",
                Resources.DesignerExtension2008R2, false);
        }
        private static void AddConnectionExtension2012(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Data/Extension [@Name='PHIMD']", "/Configuration/Extensions/Data",
                Resources.ConnectionExtension2012, false);
        }
        private static void AddDesignerExtension2012(XmlDocument document)
        {
            AppendXMLNode(document, "/Configuration/Extensions/Designer/Extension [@Name='PHIMD']", "/Configuration/Extensions/Designer",
                Resources.DesignerExtension2012, false);
        }
        /// <summary>
        /// The version stamping only works when targetdir ends with a backslash and the provider
        /// assembly exists under Reference Assemblies.
        /// </summary>
        private static void AddDataProviderFactory(XmlDocument document, string targetdir)
        {
            // This default is kept when the version lookup below fails, so the fragment is still
            // written as stored in the resources.
            string buffer = Resources.DataProviderFactory;
            try
            {
                // GetVersionInfo throws when the file is missing. The empty catch below then keeps
                // the unmodified fragment.
                System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(targetdir + @"Reference Assemblies\md.DataProvider.dll");
                buffer = Resources.DataProviderFactory.Replace("2.0.0.0", fvi.FileVersion);
            }
            catch (Exception) { }


            // With forceRebuild set, each run replaces the entry so its version follows the
            // installed assembly. The name in this search must equal the name inside the resource
            // fragment, or every run appends another entry.
            AppendXMLNode(document, "/configuration/system.data/DbProviderFactories/add[@name='JalraNex Data Provider']", "/configuration/system.data/DbProviderFactories", buffer, true);

        }
        /// <summary>
        /// Inserts the product code group right after the Microsoft_Strong_Name group, at the same
        /// level. Nothing is added when the group already exists or when there is no anchor to
        /// place it after.
        /// </summary>
        private static void AddCodeGroup(XmlDocument document)
        {
            // The "//" search looks at any depth, so an existing group anywhere in the policy tree
            // blocks a second insert.
            if (document.DocumentElement.SelectSingleNode("//CodeGroup[@Name='briviRio_Strong_Name']") == null)
            {
                // The anchor is the first matching group in document order.
                XmlNode Microsoft_Strong_Name = document.DocumentElement.SelectSingleNode("//CodeGroup[@Name='Microsoft_Strong_Name']");

                if (Microsoft_Strong_Name != null)
                {
                    string buffer = galrarix.Installer.Properties.Resources.CodeGroup;

                    XmlSerializer serializer = new XmlSerializer(typeof(XmlNode));
                    // The fragment must be well-formed, or Deserialize throws before the document
                    // is touched.
                    XmlNode node = (XmlNode)serializer.Deserialize(new StringReader(buffer));

                    // The imported group becomes the anchor's next sibling under the same parent,
                    // not a child of the anchor.
                    Microsoft_Strong_Name.ParentNode.InsertAfter(document.ImportNode(node, true), Microsoft_Strong_Name);


                }
            }
        }
    }
}
