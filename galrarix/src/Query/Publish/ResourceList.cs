/*
 * Holds the resources attached to a query and does three jobs with them. First, it expands
 * <ResourceImport=.../> tags in a text buffer with resource content. ResolveResourceLinks finds
 * each tag, ResolveResourceCode splits it into code and parameters, and ResolveResourceContent
 * fills the numbered placeholders. Second, it writes resource files into deploy or work folders.
 * Third, it keeps stored content and files on disk in step. Deploy, DeployRef and Sync each
 * compare a resource's stored last-modified UTC time with the file's, treating a stored year of
 * 1990 or earlier as unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using galrarix.Library;
using System.IO;

namespace galrarix.Query.Publish
{
    using Data = global::galrarix.Library.Data;
    [System.Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishResourceList")]
    public class ResourceList
    {
        /// <summary>
        /// Every method here looks resources up by code without regard to case and skips resources
        /// with an empty code.
        /// </summary>
        public List<ResourceItem> items = new List<ResourceItem>();

        public ResourceList() { } 
        
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
        public ResourceList SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new ResourceList();
            else 
                return (ResourceList)Serialize.XmlStringRead(buffer, this.GetType());
        }
        public ResourceList Clone()
        {
            // Copy by XML round trip; an empty buffer gives an empty list.
            string buffer = Serialize.XmlStringWrite(this);
            if (buffer.Length == 0)
                return new ResourceList();
            else
                return (ResourceList)Serialize.XmlStringRead(buffer, this.GetType());
        }

        /// <summary>
        /// Splits a tag's text into resource code and parameters. Without "[[" the text comes back
        /// unchanged with an empty paramList. Otherwise Strings.FindBlock locates the "[[" to "]]"
        /// block. The block text it returns is removed from the code, which is then trimmed, and
        /// the list it returns becomes paramList. If FindBlock finds no block, the text is returned
        /// untrimmed.
        /// </summary>
        public string ResolveResourceCode(string rawCode, out string paramList)
        {
            paramList = "";
            string cleaned = rawCode;
            string list;
            string block;
            if (rawCode.Contains("[["))
            {
                if (Strings.FindBlock("[[", "]]", ref cleaned, out block, out list))
                {
                    cleaned = cleaned.Replace(block, "").Trim();
                    paramList = list;
                }
            }

            return cleaned;

        }
        /// <summary>
        /// Fills numbered placeholders from a '|'-separated parameter list: the first value fills
        /// number 1, the second number 2, and so on. The DoubleQuote and SingleQuote forms pass the
        /// value through Data.QuoteProtect with that quote character; the plain form inserts it as
        /// is. With "North|East", &lt;ResourceParam:2/&gt; becomes East. A leftover
        /// &lt;ResourceParam:3/&gt; is removed by the clean-up pass, and leftover quote forms
        /// become an empty quoted pair. Content without "ResourceParam" is returned unchanged.
        /// </summary>
        public string ResolveResourceContent(string code, string paramList , string content)
        {
            if (content.Length > 0 && content.Contains("ResourceParam"))
            {
                if (paramList.Length > 0)
                {
                    string[] list = paramList.Split(new char[] { '|' });
                    for (int i = 0; i < list.Length; i++)
                    {
                        string rt = ":" + (i + 1).ToString();
                        // The closing "/>" keeps ":1" from matching inside ":10", so each value
                        // fills only its own number.
                        content = content.Replace("<ResourceParamDoubleQuote" + rt + "/>", Data.QuoteProtect(list[i], "\""));
                        content = content.Replace("<ResourceParamSingleQuote" + rt + "/>", Data.QuoteProtect(list[i], "'"));
                        content = content.Replace("<ResourceParam" + rt + "/>", list[i]);
                        // A spaced variant, "< ResourceParam: n / >", is also replaced, but only
                        // when that spaced text is present.
                        if (content.Contains("< ResourceParam"))
                        {
                            rt = ": " + (i + 1).ToString();
                            content = content.Replace("< ResourceParamDoubleQuote" + rt + " / >", Data.QuoteProtect(list[i], "\""));
                            content = content.Replace("< ResourceParamSingleQuote" + rt + " / >", Data.QuoteProtect(list[i], "'"));
                            content = content.Replace("< ResourceParam" + rt + " / >", list[i]);

                        }
                    }
                }
                if (content.Contains("ResourceParam"))
                {
                    // The clean-up loop runs i from 0 to 19, so it clears placeholders ":1"
                    // through ":20". Any number above 20 stays in the text.
                    for (int i = 0; i < 20; i++)
                    {
                        string rt = ":" + (i + 1).ToString();
                        content = content.Replace("<ResourceParamDoubleQuote" + rt + "/>", "\"\"");
                        content = content.Replace("<ResourceParamSingleQuote" + rt + "/>", "''");
                        content = content.Replace("<ResourceParam" + rt + "/>", "");
                        if (content.Contains("< ResourceParam"))
                        {
                            rt = ": " + (i + 1).ToString();
                            content = content.Replace("< ResourceParamDoubleQuote" + rt + " / >", "\"\"");
                            content = content.Replace("< ResourceParamSingleQuote" + rt + " / >", "''");
                            content = content.Replace("< ResourceParam" + rt + " / >", "");

                        }
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Expands every resource import in pBuf in place. A first pass rewrites the spaced form
        /// "&lt; ResourceImport = x / &gt;" to the compact "&lt;ResourceImport=x/&gt;", so only one
        /// pattern needs resolving afterwards. Returns true when no tags are present or all
        /// resolve. On the first unknown code it sets errorMessage and returns false, leaving pBuf
        /// with the tags resolved so far.
        /// </summary>
        public bool ResolveResourceLinks(ref string pBuf, out string errorMessage)
        {
            errorMessage = "";

            if (!pBuf.Contains("ResourceImport"))
                return true;

            string content;
            string replacement;
            if (pBuf.Contains("< ResourceImport ="))
            {
                // At most 200 spaced tags are rewritten; the loop ends early once FindBlock finds
                // no more.
                for (int i = 0; i < 200; i++)
                {
                    if (!Strings.FindBlock("< ResourceImport =", "/ >", ref pBuf, out replacement, out content))
                        break;

                    pBuf = pBuf.Replace(replacement, "<ResourceImport=" + content.Trim() + "/>");
                }
            }
            if (!pBuf.Contains("<ResourceImport="))
                return true;

            // Each pass searches the buffer as updated so far, so tags brought in by inserted
            // content are also reached, all within 200 passes. Tags left after the last pass stay
            // in pBuf, and the method still returns true.
            for (int i = 0; i < 200; i++)
            {
                if (!Strings.FindBlock("<ResourceImport=", "/>", ref pBuf, out replacement, out content))
                    break;

                bool bResolved = false;
                string code = content.Trim();
                if (code.Length == 0)
                {
                    // An empty tag such as <ResourceImport=/> is simply removed.
                    pBuf = pBuf.Replace(replacement, "");
                    bResolved = true;
                }
                else
                {
                    string paramList = "";
                    string resourceCode = ResolveResourceCode(code, out paramList);
                    // The first resource whose code matches, ignoring case, supplies the content.
                    foreach( ResourceItem each in items)
                    {
                        if (each.code.Length == 0)
                            continue;
                        else if ( each.code.Equals(resourceCode, StringComparison.OrdinalIgnoreCase))
                        {
                            bResolved = true;

                            content = each.GetStringContent();
                            content = ResolveResourceContent(resourceCode, paramList, content);
                            // String.Replace swaps every occurrence of this exact tag text, so
                            // repeated identical imports are resolved in one pass.
                            pBuf = pBuf.Replace(replacement, content);
                            break;
                        }
                    }
                }
                if (!bResolved)
                {
                    string aResource = content.Trim();
                    // The message repeats the tag's trimmed text, parameters included.
                    errorMessage = "Invalid Task Resource code " + aResource + " reference in <ResourceImport=" + aResource + "/>";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes each deployable resource under deployFolder by plain string concatenation, so
        /// deployFolder is expected to end with a path separator. Resources that are not marked
        /// deploy, or that have no code, no content, no path, or a path with no file name, are
        /// skipped. Export failures are swallowed, and nothing is reported.
        /// </summary>
        public void Deploy(string deployFolder)
        {
            if (this.items.Count == 0)
                return;

            foreach (ResourceItem item in this.items)
            {
                if (!item.deploy)
                    continue;
                else if (item.code.Length == 0)
                    continue;
                else if (item.rawBuf == null || item.rawBuf.Length == 0)
                    continue;
                else if (item.path.Length == 0)
                    continue;

                string resourceFile = Path.GetFileName(item.path);
                if (resourceFile.Length == 0)
                    continue;

                // Normalizes the subfolder to no leading and one trailing backslash through
                // Strings.ReplaceFirst and the suffix check. For example, subfolder "\img" with
                // path "x\logo.png" targets deployFolder plus "img\logo.png".
                string useSubFolder = item.subFolder;
                if (useSubFolder.Length > 0)
                {
                    if (useSubFolder.StartsWith("\\"))
                        useSubFolder = Strings.ReplaceFirst(useSubFolder, "\\", "");
                    if (!useSubFolder.EndsWith("\\"))
                        useSubFolder = useSubFolder + "\\";
                }

                string deployFile = deployFolder + useSubFolder + resourceFile;

                bool bOverWrite = true;
                // An existing file is kept when the stored time is set (year after 1990) and is
                // not later than the file's UTC last write time. An unset stored time always
                // overwrites.
                if (File.Exists(deployFile))
                {
                    DateTime systemDateTime = System.IO.File.GetLastWriteTimeUtc(deployFile);
                    if (item.fileLastModifiedUTC.Year > 1990 && item.fileLastModifiedUTC.CompareTo(systemDateTime) <= 0)
                    {
                        // Keep file as is - System one wins
                        bOverWrite = false;
                    }
                }

                if (bOverWrite)
                {
                    try
                    {
                        Files.FolderEnsureExists(deployFolder + useSubFolder);
                        item.FileExport("", deployFile);
                    }
                    catch
                    {
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Exports the first resource whose code matches, ignoring case, and that has content and a
        /// path. The target is workFolder + code + "-" + file name, for example workFolder plus
        /// "LOGO-logo.png", and that path is returned. The deploy flag is not checked. The path is
        /// returned even when the existing file was kept or the export failed. An empty string
        /// means no match or an empty code.
        /// </summary>
        public string DeployRef(string workFolder, string resourceCode)
        {
            if (this.items.Count == 0)
                return "";

            if (resourceCode.Length == 0)
                return "";

            foreach (ResourceItem item in this.items)
            {
                if (item.code.Length == 0)
                    continue;
                else if (item.rawBuf == null || item.rawBuf.Length == 0)
                    continue;
                else if (item.path.Length == 0)
                    continue;
                else if (!item.code.Equals(resourceCode, StringComparison.OrdinalIgnoreCase))
                    continue;

                string resourceFile = Path.GetFileName(item.path);
                if (resourceFile.Length == 0)
                    continue;

                string deployFile = workFolder + resourceCode + "-" + resourceFile;

                bool bOverWrite = true;
                if (File.Exists(deployFile))
                {
                    DateTime systemDateTime = System.IO.File.GetLastWriteTimeUtc(deployFile);
                    if (item.fileLastModifiedUTC.Year > 1990 && item.fileLastModifiedUTC.CompareTo(systemDateTime) <= 0)
                    {
                        // Keep file as is - System one wins
                        bOverWrite = false;
                    }
                }

                if (bOverWrite)
                {
                    try
                    {
                        Files.FolderEnsureExists(workFolder);
                        item.FileExport("", deployFile);
                    }
                    catch
                    {
                    }
                }
                return deployFile;
            }
            return "";
        }

        /// <summary>
        /// Reconciles each resource with its file under defaultFolderLocation and records the
        /// outcome in status and fileExists, which are reset first. Text-category resources and
        /// those with a blank code or path are skipped. In executeMode only deploy resources are
        /// handled, and they are written only when their file is missing.
        /// </summary>
        public void Sync(string defaultFolderLocation, bool executeMode , bool forceFullSync)
        {
            foreach (ResourceItem item in this.items)
            {
                item.status = "";
                item.fileExists = true;

                if (item.IsCategoryText())
                    continue;
                else if (item.code.Trim().Length == 0)
                    continue;
                else if (item.path.Trim().Length == 0)
                    continue;

                if (executeMode && !item.deploy)
                    continue;

                try
                {
                    string resourceFile = item.FilePathGet(defaultFolderLocation);
                    // A missing file is recreated from stored content only for deploy resources;
                    // the others are just flagged with fileExists false.
                    if (!System.IO.File.Exists(resourceFile))
                    {
                        item.fileExists = false;
                        if (item.deploy)
                            item.FileExport(defaultFolderLocation);
                        continue;
                    }
                    if (executeMode)
                        continue;

                    item.fileExists = true;

                    DateTime systemDateTime = System.IO.File.GetLastWriteTimeUtc(resourceFile);
                    // When the file on disk is newer, it is imported. Equal times import only when
                    // forceFullSync is set. When the stored copy is newer, a deploy resource
                    // replaces the file by deleting and exporting it. An unset stored time (year
                    // 1990 or earlier) always imports the file.
                    if (item.fileLastModifiedUTC.Year > 1990)
                    {
                        if (item.fileLastModifiedUTC.CompareTo(systemDateTime) < 0)
                        {
                            item.FileImport(defaultFolderLocation, resourceFile);
                        }
                        else if (item.fileLastModifiedUTC.CompareTo(systemDateTime) == 0)
                        {
                            if (forceFullSync)
                                item.FileImport(defaultFolderLocation, resourceFile);
                        }
                        else
                        {
                            if (item.deploy)
                            {
                                try
                                {
                                    System.IO.File.Delete(resourceFile);
                                    item.FileExport(defaultFolderLocation, resourceFile);
                                }
                                catch (Exception ee)
                                {
                                    // A failed delete or export is recorded in status instead of
                                    // stopping the loop.
                                    item.status = ee.Message;
                                }
                            }
                        }
                    }
                    else
                        item.FileImport(defaultFolderLocation, resourceFile);

                }
                catch (Exception e)
                {
                    // Any other failure for this resource is kept in its status, and the loop
                    // moves on to the next one.
                    item.status = e.Message;
                }
            }
        }
    }
}
