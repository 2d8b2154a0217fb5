/*
 * Turns a launch argument string into fields that say what to open and which service to reach, and
 * builds such strings for drill links and report packs. ResolveArguments takes the text before "?"
 * as the application service URL and pulls key=value pairs out of the rest by substring search. An
 * app= key, a webservice URL, an empty line or a .xrp file name then ends parsing early; only
 * otherwise are the space-separated "/" switches read. Create goes the other way, writing /SV, an
 * optional /SP and then /PD or /PR from the current fields, URL-encoding them and prefixing the
 * application service URL. Fields are public and persist between calls.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using galrarix.Library;

namespace galrarix.Engine.Library
{
    /// <summary>
    /// Parses the launch arguments that open reports, the query tool or files, and builds launch
    /// arguments for drill links and report packs.
    /// </summary>
    public class Url
    {
        /// <summary>
        /// Launch kinds. None is what ResolveArguments resets to, and Create writes switches only
        /// for DrillLink and ReportPack.
        /// </summary>
        public enum Category
        {
            None,
            DrillLink,
            ReportPack,
            ReportPackFile,
            QueryBuilder,
            Publisher,
            Explorer
        }
        /// <summary>
        /// Set by ResolveArguments and read by Create to choose which switches to write.
        /// </summary>
        public Category category;
        public string applicationServiceURL = "";//This is the Service URL of the application running locally on the open with button  --- /SV=localhost
        public string serviceURL = "";//This is the Service URL of the JalraNex service when loading service from in the XBAPs app
        public string restServiceURL = ""; //This is the WCF Rest URL of the JalraNex service when loading service from in the XBAPs app
        public string serviceURLpasswordHash = "";//This is the Service URL password hash when loading service from in the XBAPs app
        public string usid = "";//UNIQUE SESSSION ID FOR WEB AUTHENTICATED
        public string userCode = "";
        /// <summary>
        /// True when the lowered command line contains installmode=true anywhere, even inside
        /// another value; recomputed on every parse.
        /// </summary>
        public bool installMode;
        public string stage = "";
        public string fileLocation = ""; //The file to be loaded
        public string publishedQueryCode = ""; //The BI query code to be loaded
        /// <summary>
        /// Payload of a /PD, /PR or .xrp launch; cleared at the start of each parse.
        /// </summary>
        public string parameterBuffer = "";
        public string qbExternalRefDropDown = "";
        public string qbExternalRefPrefix = "";
        public string qbExternalRefSuffix = "";

        public string qbExternalQueryPublishLoad = ""; //True for the Publish Button
        public string qbExternalQueryPublishWrite = ""; //True for the Publish Button
        public string qbExternalQueryId = "";
        public string qbExternalDefQuery = "";
        public string qbExternalDefProduct = "";
        public string qbExternalDefQMode = "";
        public string qbExternalDefTable = "";
        public string qbExternalTitle = "";

        /// <summary>
        /// Leaves every string field empty and category None, ready for ResolveArguments to fill.
        /// </summary>
        public Url() { }

        /// <summary>
        /// Prepares an instance for Create; usid, restServiceURL and the qb fields stay empty.
        /// </summary>
        public Url(Category category, string applicationServiceURL, string serviceURL, string serviceURLpasswordHash)
        {
            this.category = category;
            this.applicationServiceURL = applicationServiceURL;
            this.serviceURL = serviceURL;
            this.serviceURLpasswordHash = serviceURLpasswordHash;
        }

        /// <summary>
        /// Returns false only on an exception, which is logged. Fields that were not reset keep
        /// their values from earlier calls when their keys are absent.
        /// </summary>
        public bool ResolveArguments(string arguments)
        {
            // Every step sits inside the try, so a null argument, a bad Base64 value or any other
            // failure ends in the catch and returns false.
            try
            {
                // Only these fields and category are reset. serviceURL is not, so a value left
                // over from an earlier call also ends parsing before the switches are read.
                applicationServiceURL = "";
                parameterBuffer = "";
                applicationServiceURL = "";
                category = Category.None;

                // Text before "?" is taken as the application service URL. With no "?", qmarkPos
                // is -1, so the whole string becomes the command line.
                int qmarkPos = arguments.IndexOf("?");
                if (qmarkPos > -1)
                {
                    // For "host/app?/PR=x", qmarkPos is 8, so this gives "host/app" and the
                    // command line below becomes "/PR=x".
                    applicationServiceURL = Strings.MidZ(arguments, 0, qmarkPos);
                }
                string commandLine = Strings.MidZ(arguments, qmarkPos + 1, arguments.Length);
                installMode = commandLine.ToLower().Contains("installmode=true");
                if (installMode)
                {
                    // A failed delete is ignored, so install mode never makes parsing fail.
                    try
                    {
                        File.Delete(galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "") + "JalraNexXbapSandBoxBranding.xml");//Delete old file so it gets reloaded again
                    }
                    catch { }
                }
                //These next two must be first -- dont remove seedquery -- for launches from cached 
                if (commandLine.ToLower().IndexOf("seedquery=") > -1)
                {
                    // Each value runs from its key to the next "&", or up to 9000 characters when
                    // there is none. For example, "a&seedquery=X1&b" gives "X1".
                    publishedQueryCode = Strings.MidZ(commandLine, commandLine.ToLower().IndexOf("seedquery=") + "seedquery=".Length, 9000);
                    if (publishedQueryCode.Contains("&"))
                        publishedQueryCode = Strings.MidZ(publishedQueryCode, 0, publishedQueryCode.IndexOf("&"));

                    // Replace removes every occurrence of "publisher_" in the code, not only the
                    // leading one.
                    if (publishedQueryCode.StartsWith("publisher_", StringComparison.OrdinalIgnoreCase))
                        publishedQueryCode = publishedQueryCode.Replace("publisher_", "");
                }
                //These next two must be first -- dont remove seedquery -- for launches from cached 
                if (commandLine.ToLower().Contains("webservice="))
                {
                    // The key is searched on the lowered line but the value is cut from the
                    // original, so the URL keeps its case; fileloc and usid work the same way.
                    serviceURL = Strings.MidZ(commandLine, commandLine.ToLower().IndexOf("webservice=") + "webservice=".Length, 9000);
                    if (serviceURL.Contains("&"))
                        serviceURL = Strings.MidZ(serviceURL, 0, serviceURL.IndexOf("&"));
                }
                // restServiceURL is read here but takes no part in the early returns below.
                if (commandLine.ToLower().Contains("restservice="))
                {
                    restServiceURL = Strings.MidZ(commandLine, commandLine.ToLower().IndexOf("restservice=") + "restservice=".Length, 9000);
                    if (restServiceURL.Contains("&"))
                        restServiceURL = Strings.MidZ(restServiceURL, 0, restServiceURL.IndexOf("&"));
                }

                // The keys starting with "qb" are matched case-sensitively and URL-decoded. Keys
                // such as webservice and usid are matched in any case and are not decoded.
                if (commandLine.Contains("qbTitle="))
                {
                    // IndexOf finds the first occurrence, so when a key appears twice the first
                    // value wins.
                    qbExternalTitle = Strings.MidZ(commandLine, commandLine.IndexOf("qbTitle=") + "qbTitle=".Length, 9000);
                    if (qbExternalTitle.Contains("&"))
                        qbExternalTitle = Strings.MidZ(qbExternalTitle, 0, qbExternalTitle.IndexOf("&"));
                    // Decoding comes after the cut at "&", so an encoded %26 inside the value
                    // survives as a literal "&".
                    qbExternalTitle = HttpUtility.UrlDecode(qbExternalTitle);
                }
                if (commandLine.Contains("qbRefDrop="))
                {
                    qbExternalRefDropDown = Strings.MidZ(commandLine, commandLine.IndexOf("qbRefDrop=") + "qbRefDrop=".Length, 9000);
                    if (qbExternalRefDropDown.Contains("&"))
                        qbExternalRefDropDown = Strings.MidZ(qbExternalRefDropDown, 0, qbExternalRefDropDown.IndexOf("&"));
                    qbExternalRefDropDown = HttpUtility.UrlDecode(qbExternalRefDropDown);
                }
                if (commandLine.Contains("qbRefPre="))
                {
                    qbExternalRefPrefix = Strings.MidZ(commandLine, commandLine.IndexOf("qbRefPre=") + "qbRefPre=".Length, 9000);
                    if (qbExternalRefPrefix.Contains("&"))
                        qbExternalRefPrefix = Strings.MidZ(qbExternalRefPrefix, 0, qbExternalRefPrefix.IndexOf("&"));
                    qbExternalRefPrefix = HttpUtility.UrlDecode(qbExternalRefPrefix);
                }
                if (commandLine.Contains("qbRefSuf="))
                {
                    qbExternalRefSuffix = Strings.MidZ(commandLine, commandLine.IndexOf("qbRefSuf=") + "qbRefSuf=".Length, 9000);
                    if (qbExternalRefSuffix.Contains("&"))
                        qbExternalRefSuffix = Strings.MidZ(qbExternalRefSuffix, 0, qbExternalRefSuffix.IndexOf("&"));
                    qbExternalRefSuffix = HttpUtility.UrlDecode(qbExternalRefSuffix);
                }
                if (commandLine.Contains("qbLoad="))
                {
                    // Values such as qbLoad and qbUpdate stay strings; nothing here converts them
                    // to booleans.
                    qbExternalQueryPublishLoad = Strings.MidZ(commandLine, commandLine.IndexOf("qbLoad=") + "qbLoad=".Length, 9000);
                    if (qbExternalQueryPublishLoad.Contains("&"))
                        qbExternalQueryPublishLoad = Strings.MidZ(qbExternalQueryPublishLoad, 0, qbExternalQueryPublishLoad.IndexOf("&"));
                    qbExternalQueryPublishLoad = HttpUtility.UrlDecode(qbExternalQueryPublishLoad);
                }
                if (commandLine.Contains("qbUpdate="))
                {
                    qbExternalQueryPublishWrite = Strings.MidZ(commandLine, commandLine.IndexOf("qbUpdate=") + "qbUpdate=".Length, 9000);
                    if (qbExternalQueryPublishWrite.Contains("&"))
                        qbExternalQueryPublishWrite = Strings.MidZ(qbExternalQueryPublishWrite, 0, qbExternalQueryPublishWrite.IndexOf("&"));
                    qbExternalQueryPublishWrite = HttpUtility.UrlDecode(qbExternalQueryPublishWrite);
                }
                if (commandLine.Contains("qbId="))
                {
                    // Keys are matched as plain substrings, so qbId= is also found inside a longer
                    // key that ends the same way.
                    qbExternalQueryId = Strings.MidZ(commandLine, commandLine.IndexOf("qbId=") + "qbId=".Length, 9000);
                    if (qbExternalQueryId.Contains("&"))
                        qbExternalQueryId = Strings.MidZ(qbExternalQueryId, 0, qbExternalQueryId.IndexOf("&"));
                    qbExternalQueryId = HttpUtility.UrlDecode(qbExternalQueryId);
                }
                if (commandLine.Contains("qbDefQuery="))
                {
                    qbExternalDefQuery = Strings.MidZ(commandLine, commandLine.IndexOf("qbDefQuery=") + "qbDefQuery=".Length, 9000);
                    if (qbExternalDefQuery.Contains("&"))
                        qbExternalDefQuery = Strings.MidZ(qbExternalDefQuery, 0, qbExternalDefQuery.IndexOf("&"));
                    qbExternalDefQuery = HttpUtility.UrlDecode(qbExternalDefQuery);
                }
                if (commandLine.Contains("qbDefPrd="))
                {
                    qbExternalDefProduct = Strings.MidZ(commandLine, commandLine.IndexOf("qbDefPrd=") + "qbDefPrd=".Length, 9000);
                    if (qbExternalDefProduct.Contains("&"))
                        qbExternalDefProduct = Strings.MidZ(qbExternalDefProduct, 0, qbExternalDefProduct.IndexOf("&"));
                    qbExternalDefProduct = HttpUtility.UrlDecode(qbExternalDefProduct);
                }
                if (commandLine.Contains("qbDefMode="))
                {
                    qbExternalDefQMode = Strings.MidZ(commandLine, commandLine.IndexOf("qbDefMode=") + "qbDefMode=".Length, 9000);
                    if (qbExternalDefQMode.Contains("&"))
                        qbExternalDefQMode = Strings.MidZ(qbExternalDefQMode, 0, qbExternalDefQMode.IndexOf("&"));
                    qbExternalDefQMode = HttpUtility.UrlDecode(qbExternalDefQMode);
                }
                if (commandLine.Contains("qbDefTab="))
                {
                    qbExternalDefTable = Strings.MidZ(commandLine, commandLine.IndexOf("qbDefTab=") + "qbDefTab=".Length, 9000);
                    if (qbExternalDefTable.Contains("&"))
                        qbExternalDefTable = Strings.MidZ(qbExternalDefTable, 0, qbExternalDefTable.IndexOf("&"));
                    qbExternalDefTable = HttpUtility.UrlDecode(qbExternalDefTable);
                }
                if (commandLine.ToLower().Contains("fileloc="))
                {
                    fileLocation = Strings.MidZ(commandLine, commandLine.ToLower().IndexOf("fileloc=") + "fileloc=".Length, 9000);
                    if (fileLocation.Contains("&"))
                        fileLocation = Strings.MidZ(fileLocation, 0, fileLocation.IndexOf("&"));
                    // Only encoded http or https addresses are decoded; local paths are kept as
                    // given.
                    if (fileLocation.ToLower().StartsWith("http%3a%2f%2f") || fileLocation.ToLower().StartsWith("https%3a%2f%2f"))
                        fileLocation = System.Web.HttpUtility.UrlDecode(fileLocation);
                }
                if (commandLine.ToLower().Contains("usid="))
                {
                    // usid is never decoded; it is kept exactly as it appears between its key and
                    // the next "&".
                    usid = Strings.MidZ(commandLine, commandLine.ToLower().IndexOf("usid=") + "usid=".Length, 9000);
                    if (usid.Contains("&"))
                        usid = Strings.MidZ(usid, 0, usid.IndexOf("&"));
                }

                // An app= key decides the category and ends parsing, so the switches starting with
                // "/" are not read.
                if (commandLine.ToLower().Contains("app=querybuilder"))
                {
                    category = Category.QueryBuilder;
                    return true;
                }
                if (commandLine.ToLower().Contains("app=publisher"))
                {
                    category = Category.Publisher;
                    return true;
                }
                if (commandLine.ToLower().Contains("app=explorer"))
                {
                    category = Category.Explorer;
                    return true;
                }

                // Once a webservice URL is set, parsing ends and the switches starting with "/"
                // are ignored.
                if (serviceURL.Length > 0)
                {
                    return true;
                }
                // An empty or all-space command line, as with no arguments or nothing after "?",
                // succeeds with category None.
                if (commandLine.Trim().Length == 0)
                {
                    return true;
                }
                //XRP File associated launch
                if (commandLine.ToLower().EndsWith(".xrp") && !commandLine.Contains("/SV="))
                {
                    //XBAP launches do not use file located path. No option to choose other than MANUAL LOAD
                    this.category = Category.ReportPackFile;
                    parameterBuffer = commandLine;
                    return true;
                }
                // Switches are split on single spaces, so no switch value may contain a space. For
                // /PD, Create sends Base64 text, which never contains spaces.
                string[] parameters = commandLine.Split(' ');
                // Unknown switches are skipped and later switches overwrite earlier ones, so when
                // both /PD and /PR appear, the last one sets the category.
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].StartsWith("/SV="))
                    {
                        // For "/SV=. /PR=abc", serviceURL becomes "localhost", then
                        // parameterBuffer becomes "abc" with category ReportPack.
                        serviceURL = Strings.MidZ(parameters[i], "/SV=".Length, parameters[i].Length).Trim();
                        // "/SV=." stands for localhost.
                        if (serviceURL.Equals("."))
                            serviceURL = "localhost";

                    }
                    // This is a separate if rather than an else, but no switch can start with both
                    // /SV= and /SP=, so each switch still fills at most one field.
                    if (parameters[i].StartsWith("/SP="))
                    {
                        serviceURLpasswordHash = Strings.MidZ(parameters[i], "/SP=".Length, parameters[i].Length).Trim();
                    }
                    else if (parameters[i].StartsWith("/PD="))
                    {
                        // The reverse of Create's DrillLink branch: Base64 decode, decompress,
                        // then read as UTF-8.
                        byte[] parameterBufferBytes = galrarix.Library.Zip.DecompressMemory(Convert.FromBase64String(Strings.MidZ(parameters[i], "/PD=".Length, parameters[i].Length)));
                        parameterBuffer = System.Text.Encoding.UTF8.GetString(parameterBufferBytes);
                        category = Category.DrillLink;
                    }
                    else if (parameters[i].StartsWith("/PR="))
                    {
                        // The /PR text is taken as is, with no decoding or decompression.
                        parameterBuffer = Strings.MidZ(parameters[i], "/PR=".Length, parameters[i].Length);
                        category = Category.ReportPack;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The error is reported under the type and method name. Fields set before the
                // failure are not rolled back and keep their new values.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Lets callers encode text with the same Strings.UrlEncode that Create uses.
        /// </summary>
        public static string EncodeURL(string buffer)
        {
            return Strings.UrlEncode(buffer);
        }

        /// <summary>
        /// Categories other than DrillLink and ReportPack produce empty arguments, which leaves
        /// only applicationServiceURL and "?". /SP is included only when a password hash is set.
        /// </summary>
        public string Create(string paramBuffer)
        {
            // Stays empty for every category other than DrillLink and ReportPack, so only the
            // encoding and prefix below apply.
            string arguments = "";
            switch (category)
            {
                case Category.DrillLink:
                    {
                        // The buffer's UTF-8 bytes are compressed and then Base64-encoded for /PD;
                        // ResolveArguments undoes these steps in reverse order.
                        byte[] paramBufferBytes = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(paramBuffer));
                        if (serviceURLpasswordHash.Length == 0)
                        {
                            // Example: serviceURL "srv" with no hash gives "/SV=srv /PD=" followed
                            // by the Base64 text, before encoding.
                            arguments = "/SV=" + serviceURL +
                                " /PD=" + Convert.ToBase64String(paramBufferBytes);
                        }
                        else
                        {
                            arguments = "/SV=" + serviceURL +
                               " /SP=" + serviceURLpasswordHash +
                               " /PD=" + Convert.ToBase64String(paramBufferBytes);
                        }
                        break;
                    }
                case Category.ReportPack:
                    {
                        if (serviceURLpasswordHash.Length == 0)
                        {
                            // Unlike DrillLink, paramBuffer is written unchanged, with no
                            // compression or Base64.
                            arguments = "/SV=" + serviceURL +
                                " /PR=" + paramBuffer;
                        }
                        else
                        {
                            arguments = "/SV=" + serviceURL +
                               " /SP=" + serviceURLpasswordHash +
                               " /PR=" + paramBuffer;
                        }
                        break;
                    }
            }
            // The whole argument string, spaces included, is URL-encoded before the application
            // service URL and "?" are added in front.
            arguments = Strings.UrlEncode(arguments);
            // For example, applicationServiceURL "svc" gives "svc?" followed by the encoded
            // switches; with no application service URL, the encoded switches alone are returned.
            if (applicationServiceURL.Length > 0)
            {
                return applicationServiceURL + "?" + arguments;
            }
            return arguments;
        }

        /// <summary>
        /// Decodes with HttpUtility.UrlDecode, the same decoder ResolveArguments applies to the qb
        /// values.
        /// </summary>
        public string DeCode(string paramBuffer)
        {
            return System.Web.HttpUtility.UrlDecode(paramBuffer);
        }
    }
}
