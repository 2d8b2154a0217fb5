/*
 * Opens help for a screen or feature, chosen by a Category and up to five topic strings. Every
 * Execute overload funnels into the seven-argument version. That version reads the help settings
 * from Core.environment and maps the category to a search string and a page code. It then takes
 * one of three routes: a local compiled help file opened with hh.exe, a page under the online help
 * address, or a configured command line whose placeholders are filled from the search terms. The
 * chosen target is started as a new process, and any failure is reported through Log.ShowError
 * rather than thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using galrarix.Client.Settings.App;
using galrarix.Debug;

namespace galrarix.Library
{
    public static class Help
    {
        /// <summary>The online help's address; a page name (e.g. "service.htm") or search codes follow the "?".</summary>
        public const string urlOnline = "https://www.vendor.example/help/index.html?";

        /// <summary>
        /// Execute uses the category to pick the search codes and the page code. Specify instead
        /// takes the page code from topic1. FormDesigner and SecurityRoles have no case there, so
        /// for them codes and code stay empty.
        /// </summary>
        public enum Category
        {
            Specify,
            XL,
            XLQueryManager,
            XLButtonBinding,
            XLWriteback,
            Studio,
            ClientSetup,
            SiteSetup,
            SiteSetupTableAccess,
            QueryBuilder,
            QueryBuilderOutputs,
            QueryBuilderFilters,
            Install,
            Service,
            DataProvider,
            Explorer,
            DataModelInstaller,
            QueryPublisherList,
            QueryPublish,
            QueryPublishLayout,
            ReportRows,
            FormDesigner,
            QueryPublishColours,
            QueryDrillThrough,
            QueryUnion,
            QueryFilterMapping,
            Writeback,
            CustomTable,
            CustomField,
            CustomJoin,
            InstanceManagement,
            FilterDates,
            FilterPeriods,
            SystemProperties,
            SellarenlisedQuery,
            DashboardPage,
            Scheduler,
            SchedulerGeneral,
            SchedulerAction,
            SchedulerTrigger,
            SchedulerList,
            SchedulerHistory,
            Foundry,
            FoundryProduct,
            FoundryTables,
            FoundryFields,
            FoundryRelationships,
            FoundryValueLists,
            FoundryLogging,
            FoundryResources,
            SecurityRoles
        }

        public enum Media
        {
            Default,
            OnlineVideo,
            OnlineHelp
        }

        /// <summary>
        /// Overloads without a Media argument pass Media.Default. Each overload fills the topics it
        /// lacks with empty strings rather than null, because the main overload trims every topic.
        /// </summary>
        public static void Execute(Category category, string topic1, string topic2, string topic3, string topic4, string topic5)
        {
            Help.Execute(Help.Media.Default, category, topic1, topic2, topic3, topic4, topic5);
        }

        public static void Execute(Category category)
        {
            Help.Execute(Help.Media.Default, category, "", "", "", "", "");
        }
        public static void Execute(Category category, string topic1)
        {
            Help.Execute(Help.Media.Default, category, topic1, "", "", "", "");
        }
        public static void Execute(Category category, string topic1, string topic2)
        {
            Help.Execute(Help.Media.Default, category, topic1, topic2, "", "", "");
        }
        public static void Execute(Category category, string topic1, string topic2, string topic3)
        {
            Help.Execute(Help.Media.Default, category, topic1, topic2, topic3, "", "");
        }
        public static void Execute(Category category, string topic1, string topic2, string topic3, string topic4)
        {
            Help.Execute(Help.Media.Default, category, topic1, topic2, topic3, topic4, "");
        }


        /// <summary>
        /// Same padding as the overloads above, with the caller's media passed through.
        /// </summary>
        public static void Execute(Media media, Category category)
        {
            Help.Execute(media, category, "", "", "", "", "");
        }
        public static void Execute(Media media, Category category, string topic1)
        {
            Help.Execute(media, category, topic1, "", "", "", "");
        }
        public static void Execute(Media media, Category category, string topic1, string topic2)
        {
            Help.Execute(media, category, topic1, topic2, "", "", "");
        }
        public static void Execute(Media media, Category category, string topic1, string topic2, string topic3)
        {
            Help.Execute(media, category, topic1, topic2, topic3, "", "");
        }
        public static void Execute(Media media, Category category, string topic1, string topic2, string topic3, string topic4)
        {
            Help.Execute(media, category, topic1, topic2, topic3, topic4, "");
        }
        /// <summary>
        /// helpOn1 starts true and helpCmdLine starts empty, so if reading the settings fails, the
        /// online route is used. Topics must not be null: a null topic makes the Trim calls throw,
        /// and that error is logged like any other.
        /// </summary>
        public static void Execute(Media media, Category category, string topic1, string topic2, string topic3, string topic4, string topic5)
        {
            try
            {
                bool helpOn1 = true;
                string helpCmdLine = "";

                try
                {
                    // An empty baseDirectory is taken to mean the settings are not loaded yet, so
                    // they are loaded before the help values are read.
                    if (Core.environment.baseDirectory.Length == 0)
                        Core.environment.LoadSettings();

                    helpOn1 = Core.environment.helpOnline;
                    helpCmdLine = Core.environment.helpCommandLine;

                    // The help values are read again after General.SerializeRead, so whatever that
                    // call leaves in Core.environment overrides the first read.
                    General gen = new General();
                    gen.SerializeRead();

                    helpOn1 = Core.environment.helpOnline;
                    helpCmdLine = Core.environment.helpCommandLine;
                }
                catch { }


                // httpUrl is the base that page names are appended to. Only the JavaScript action
                // case below replaces it.
                string httpUrl = urlOnline;

                // codes is a '+'-joined search string with OR between alternatives, and code is
                // the page name used for the .htm file and the {Code} placeholder. Example: XL
                // gives codes "+XL+OR+Excel" and code "Excel", so with topic1 empty the online
                // page becomes "excel.htm".
                string codes = "";
                string code = "";

                switch (category)
                {
                    case Category.XL:
                        codes = "+XL+OR+Excel";
                        code = "Excel";
                        break;
                    case Category.XLQueryManager:
                        codes = "+XL+OR+Excel+OR+Query+Manager";
                        code = "ExcelQueryManager";
                        break;
                    case Category.XLButtonBinding:
                        codes = "+XL+OR+Excel+OR+Button+Binding";
                        code = "ExcelButtonBinding";
                        break;
                    case Category.XLWriteback:
                        codes = "+XL+OR+Excel+OR+Writeback";
                        code = "ExcelWriteback";
                        break;
                    case Category.SystemProperties:
                        codes = "+System+Properties";
                        code = "SystemProperties";
                        break;
                    case Category.Studio:
                        codes = "+Studio";
                        code = "Studio";
                        break;
                    case Category.Explorer:
                        codes = "+Explorer";
                        code = "Explorer";
                        break;
                    case Category.ClientSetup:
                        codes = "+Client+OR+Setup";
                        code = "ClientSetup";
                        break;
                    case Category.SiteSetup:
                        codes = "+Site+OR+Setup";
                        code = "SiteSetup";
                        break;
                    case Category.SiteSetupTableAccess:
                        codes = "+Site+Setup+OR+Table+Access";
                        code = "SiteSetupTableAccess";
                        break;
                    case Category.QueryBuilder:
                        codes = "+Query+OR+Builder";
                        code = "QueryBuilder";
                        break;
                    case Category.QueryDrillThrough:
                        codes = "+Query+Builder+OR+DrillThrough";
                        code = "QueryBuilderDrillThrough";
                        break;
                    case Category.QueryFilterMapping:
                        codes = "+Query+Builder+OR+Filter+Mapping";
                        code = "QueryBuilderFilterMapping";
                        break;
                    case Category.QueryBuilderFilters:
                        codes = "+Query+Builder+Filters";
                        code = "QueryBuilderFilters";
                        break;
                    case Category.QueryBuilderOutputs:
                        codes = "+Query+Builder+Filters";
                        code = "QueryBuilderOutputs";
                        break;
                    case Category.QueryUnion:
                        codes = "+Query+Builder+OR+Union";
                        code = "QueryBuilderUnion";
                        break;
                    case Category.QueryPublisherList:
                        codes = "+Publisher+List";
                        code = "PublisherList";
                        break;
                    case Category.ReportRows:
                        codes = "+Report+Rows+List";
                        code = "ReportRows";
                        break;
                    case Category.QueryPublish:
                        codes = "+Publisher";
                        code = "Publisher";
                        break;
                    case Category.QueryPublishLayout:
                        codes = "+Publisher+Layout";
                        code = "QueryPublishLayout";
                        break;
                    case Category.QueryPublishColours:
                        codes = "+Publisher+Colors";
                        code = "QueryPublishColors";
                        break;
                    case Category.Service:
                        codes = "+Service";
                        code = "Service";
                        break;
                    case Category.DataProvider:
                        codes = "+Data+OR+Provider";
                        code = "DataProvider";
                        break;
                    case Category.Install:
                        codes = "+Install";
                        code = "Install";
                        break;
                    case Category.Writeback:
                        codes = "+Writeback";
                        code = "Writeback";
                        break;
                    case Category.CustomTable:
                        codes = "+Custom+OR+Table";
                        code = "CustomTable";
                        break;
                    case Category.CustomField:
                        codes = "+Custom+OR+Field";
                        code = "CustomField";
                        break;
                    case Category.CustomJoin:
                        codes = "+Custom+OR+Join";
                        code = "CustomJoin";
                        break;
                    case Category.InstanceManagement:
                        codes = "+Instance+Management+OR+Service";
                        code = "InstanceManagement";
                        break;
                    case Category.DataModelInstaller:
                        codes = "+datamodel+installer";
                        code = "DataModelInstaller";
                        break;
                    case Category.FilterDates:
                        codes = "+Query+Builder+filter+dates";
                        code = "FilterDates";
                        break;
                    case Category.FilterPeriods:
                        codes = "+Query+Builder+filter+periods";
                        code = "FilterPeriods";
                        break;
                    case Category.SellarenlisedQuery:
                        codes = "+Sellarenlised+Query";
                        code = "SellarenlisedQuery";
                        break;

                    case Category.DashboardPage:
                        codes = "Web+Channel+Dashboard+Page";
                        code = "DashboardPage";
                        break;
                    case Category.Scheduler:
                        codes = "+Scheduler";
                        code = "Scheduler";
                        break;
                    case Category.SchedulerList:
                        codes = "+Scheduler+List";
                        code = "SchedulerList";
                        break;
                    case Category.SchedulerGeneral:
                        codes = "+Scheduler+General";
                        code = "SchedulerGeneral";
                        break;
                    case Category.SchedulerAction:
                        // For a JavaScript action the target is a fixed report address instead of
                        // a page. topic1 is cleared so it adds nothing to the topic list, and
                        // codes and code stay empty. The "query=_SL" check further down recognises
                        // this address and opens it unchanged.
                        if (topic1 != null && topic1.Equals("JavaScript", StringComparison.OrdinalIgnoreCase))
                        {
                            httpUrl = "https://demo.vendor.example/mdService1Rest/Report/?query=_SLSYS.JavaScriptHelp";
                            topic1 = "";
                        }
                        else
                        {
                            codes = "+Scheduler+Action";
                            code = "SchedulerAction";
                        }
                        break;
                    case Category.SchedulerTrigger:
                        codes = "+Scheduler+Trigger";
                        code = "SchedulerTrigger";
                        break;
                    case Category.SchedulerHistory:
                        codes = "+Scheduler+History";
                        code = "SchedulerHistory";
                        break;
                    case Category.Foundry:
                        codes = "+Foundry";
                        code = "Foundry";
                        break;
                    case Category.FoundryProduct:
                        codes = "+Foundry+Product";
                        code = "FoundryProduct";
                        break;
                    case Category.FoundryTables:
                        codes = "+Foundry+Tables";
                        code = "FoundryTables";
                        break;
                    case Category.FoundryFields:
                        codes = "+Foundry+Fields";
                        code = "FoundryFields";
                        break;
                    case Category.FoundryRelationships:
                        codes = "+Foundry+Relationships";
                        code = "FoundryRelationships";
                        break;
                    case Category.FoundryValueLists:
                        codes = "+Foundry+ValueLists";
                        code = "FoundryValueLists";
                        break;
                    case Category.FoundryLogging:
                        codes = "+Foundry+Logging";
                        code = "FoundryLogging";
                        break;
                    case Category.FoundryResources:
                        codes = "+Foundry+Resources";
                        code = "FoundryResources";
                        break;
                    // Specify has no search codes; the page code is whatever Strings.FormatObject
                    // returns for topic1.
                    case Category.Specify:
                        code = Strings.FormatObject(topic1);
                        break;
                }

                // Each non-blank topic is appended with "+OR+" in argument order, so topic1
                // "Ribbon" and topic2 "Grid" give "+OR+Ribbon+OR+Grid".
                string topics = "";
                if (topic1.Trim().Length > 0) topics = topics + "+OR+" + topic1; ;
                if (topic2.Trim().Length > 0) topics = topics + "+OR+" + topic2; ;
                if (topic3.Trim().Length > 0) topics = topics + "+OR+" + topic3; ;
                if (topic4.Trim().Length > 0) topics = topics + "+OR+" + topic4; ;
                if (topic5.Trim().Length > 0) topics = topics + "+OR+" + topic5; ;

                // The page code is added as one more alternative unless it already appears. The
                // test is a substring match, so code "Excel" is not added when a topic such as
                // "ExcelGrid" already contains it.
                if (code.Length > 0)
                    if (!topics.Contains(code))
                        topics = topics + "+OR+" + code;

                string helpUrl = httpUrl + codes + topics;

                // The process is created up front and configured in whichever branch is taken.
                Process helpProcess = new Process();

                // kindOfHTML marks a web target; together with helpOn1 it decides below which
                // program is started.
                bool kindOfHTML = false;

                // With online help off and no configured command line, a file md.Help.chm in the
                // current working directory is used. If the directory or file is missing, or
                // starting hh.exe throws, helpOn1 is set true and the online route is used
                // instead.
                if (!helpOn1 && helpCmdLine.Length == 0)
                {
                    try
                    {
                        string webServiceLocation = System.IO.Directory.GetCurrentDirectory();


                        if (Directory.Exists(webServiceLocation))
                        {
                            if (System.IO.File.Exists(webServiceLocation + "\\md.Help.chm"))
                            {
                                // The page inside the help file is topic1 plus ".htm", or the page
                                // code plus ".htm" when topic1 is empty. Example: Scheduler with
                                // no topics opens "<current
                                // directory>\md.Help.chm::/Scheduler.htm".
                                if (topic1.Length > 0)
                                    topic1 = topic1 + ".htm";
                                else
                                    topic1 = code + ".htm";

                                helpCmdLine = webServiceLocation + "\\md.Help.chm";

                                if (topic1.Length > 0)
                                    helpCmdLine = helpCmdLine + "::/" + topic1;
                                else
                                    helpCmdLine = helpCmdLine + "::/" + code;

                                helpProcess.StartInfo.FileName = "hh.exe ";
                                helpProcess.StartInfo.Arguments = helpCmdLine;
                                helpProcess.Start();

                                // Returning here skips the shared launch at the end, which would
                                // otherwise start a second process.
                                return;
                            }
                            else
                            {
                                helpOn1 = true;
                            }
                        }
                        else
                        {
                            helpOn1 = true;
                        }
                    }
                    catch { helpOn1 = true; }
                }



                // An empty command line at this point implies helpOn1 is true, because the block
                // above either returns or sets helpOn1. So this branch builds the online address,
                // and the else branch handles a configured command line with online help off.
                if (helpOn1 || helpCmdLine.Length == 0)
                {
                    if (helpOn1)
                    {

                        if (httpUrl.Contains("query=_SL"))
                        {
                            helpUrl = httpUrl;
                        }
                        else
                        {
                            // The page is the lower-cased topic1, or the lower-cased page code,
                            // plus ".htm" after the base address. Category.Scheduler with no
                            // topics therefore opens "scheduler.htm", and the search codes and
                            // topics are not part of this address.
                            if (topic1.Length > 0)
                                helpUrl = httpUrl + topic1.ToLower() + ".htm";
                            else
                                helpUrl = httpUrl + code.ToLower() + ".htm";
                        }

                        // When online help is on, any configured command line is replaced by this
                        // address.
                        helpCmdLine = helpUrl;
                        kindOfHTML = true;
                    }
                }
                else
                {
                    // The configured command line is a template whose placeholders {%%1} to {%%7}
                    // receive the search terms in order. Example: XL with topic1 "Ribbon" gives
                    // "+XL+OR+Excel+OR+Ribbon+OR+Excel", which the replace below turns into
                    // "+XL+Excel+Ribbon+Excel".
                    string topcs = codes + topics;

                    topcs = topcs.Replace("+OR+", "+");
                    // When the string starts with '+', Strings.MidZ is applied from index 1 so
                    // that an empty leading part does not take {%%1}.
                    if (topcs.StartsWith("+")) topcs = Strings.MidZ(topcs, 1, topcs.Length);

                    string[] topicList = topcs.Split('+');

                    // Placeholders beyond the number of terms are replaced with empty strings, and
                    // terms past the seventh are dropped. In a template containing http: or
                    // https:, each term is URL-encoded and the target is marked as web.
                    for (int i = 0; i < 7; i++)
                    {
                        string topic = "{%%" + (i + 1).ToString() + "}";
                        if (i < topicList.Length)
                        {
                            if (helpCmdLine.ToLower().Contains("http:") || helpCmdLine.ToLower().Contains("https:"))
                            {
                                kindOfHTML = true;
                                helpCmdLine = helpCmdLine.Replace(topic, Strings.UrlEncode(topicList[i]));
                            }
                            else
                                helpCmdLine = helpCmdLine.Replace(topic, topicList[i]);
                        }
                        else
                            helpCmdLine = helpCmdLine.Replace(topic, "");

                    }
                }

                // {Code} and {AppPath} are filled on every route. {AppPath} becomes the current
                // working directory, read at launch time.
                helpCmdLine = helpCmdLine.Replace("{Code}", code);

                if (helpCmdLine.ToLower().Contains("http:") || helpCmdLine.ToLower().Contains("https:"))
                    kindOfHTML = true;

                helpCmdLine = helpCmdLine.Replace("{AppPath}", Directory.GetCurrentDirectory());

                if (!helpOn1 && helpCmdLine.ToLower().Contains(".chm"))
                {
                    helpProcess.StartInfo.FileName = "hh.exe ";
                    helpProcess.StartInfo.Arguments = helpCmdLine;
                }
                else if (!helpOn1 && !kindOfHTML && helpCmdLine.ToLower().Contains(".htm") && helpCmdLine.ToLower().Contains("file://"))
                {
                    helpProcess.StartInfo.FileName = "IExplore.exe";
                    helpProcess.StartInfo.Arguments = helpCmdLine;
                }
                else
                {
                    helpProcess.StartInfo.FileName = helpCmdLine;
                }

                helpProcess.Start();

            }
            catch (Exception ex)
            {
                // Errors from any step, including a failed Process.Start, are shown through
                // Log.ShowError with the method name in the source text.
                Log.ShowError("md.Library.Help.Execute" + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }


    }


}
