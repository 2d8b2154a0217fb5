/*
 * Builds PDFs and deletes scheduled tasks through two libraries that are found at run time and
 * driven only by reflection and Visual Basic late binding, so neither needs a compile-time
 * reference. PdfSharpAssemblyGet and SchedulerTaskAssemblyGet search the same places in the same
 * order for their DLL. PdfDocMerge creates a document from the PDFsharp assembly that is found. It
 * hands each "File" entry to PdfMergePage, which imports the pages and draws footers, then adds
 * any bookmark, applies the document info and security settings and saves. SchedulerTaskDelete
 * creates a TaskService from the other assembly and deletes tasks by name from its root folder.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace galrarix.Eval
{
    public partial class Library
    {
        /// <summary>
        /// Looks for PdfSharp.dll first in slBinDir, then in the running executable's folder, then
        /// in the folder from GetWindowsGacFolder, then in that folder with GAC_MSIL replaced by
        /// GAC_32. It returns the first copy that loads, or null when none does.
        /// </summary>
        public System.Reflection.Assembly PdfSharpAssemblyGet(string slBinDir)
        {
            System.Reflection.Assembly functionReturnValue = default;
            System.Reflection.Assembly objAsm = null;
            string pdfSharp = "PdfSharp.dll";
            try
            {
                // LoadFile throws when the file is missing, so the catch lets the search move on
                // to the next folder. The path is joined with the platform's separator: under Mono a path spelled with
                // '\' is another file name, and a second copy of PDFsharp loaded beside the one the process holds.
                objAsm = System.Reflection.Assembly.LoadFile(System.IO.Path.Combine(slBinDir, pdfSharp));
                if (objAsm is object)
                {
                    functionReturnValue = objAsm;
                    return functionReturnValue;
                }
            }
            catch (Exception ex)
            {
            }
            // Reached when the first attempt did not return; a failure here is swallowed too and
            // leaves objAsm null for the GAC search.
            try
            {
                objAsm = System.Reflection.Assembly.LoadFile(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\" + pdfSharp);
            }
            catch (Exception ex)
            {
            }
            if (objAsm is null)
            {
                string winFolder;
                winFolder = GetWindowsGacFolder();
                // These loads are guarded by File.Exists instead of a catch, so a file that exists
                // but fails to load throws out of the method.
                if (System.IO.File.Exists(winFolder + @"\" + pdfSharp))
                    objAsm = System.Reflection.Assembly.LoadFile(winFolder + @"\" + pdfSharp);
                if (objAsm is null)
                {
                    // Appending "" turns a null folder into an empty string so Replace cannot
                    // fail; the second probe looks in the GAC_32 folder beside the MSIL one.
                    winFolder = (winFolder + "").Replace("GAC_MSIL", "GAC_32");
                    if (System.IO.File.Exists(winFolder + @"\" + pdfSharp))
                        objAsm = System.Reflection.Assembly.LoadFile(winFolder + @"\" + pdfSharp);
                }
            }
            functionReturnValue = objAsm;
            return functionReturnValue;
        }

        /// <summary>
        /// Reads paramlist in order, and only the key "File" does anything. Its value is a file
        /// path, optionally followed by a [Page=x..y] or [Page=x] tag and a [Bookmark=text] tag.
        /// Returns an empty string after saving to saveAsPdf.
        /// </summary>
        public string PdfDocMerge(string slBinDir, string saveAsPdf, string pageTemplate, string title, string subject, string author, string creator, string userPwd, string ownerPwd, bool protect, List<KeyValuePair<string, string>> paramlist)
        {
            object doc;
            // The type is created by name from the loaded assembly, so doc stays an object and
            // every later member access is resolved at run time by name.
            doc = PdfSharpAssemblyGet(slBinDir).CreateInstance(@"PdfSharp.Pdf.PdfDocument");
            // Creator gets a fixed value first; the Info block further down assigns it again from
            // the creator argument.
            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(doc, null, "Info", new object[0], null, null, null), null, "Creator", new object[] { "Jalranex" }, null, null, OptimisticSet: false, RValueBase: true);
            bool hasParam;
            hasParam = false;
            foreach (var param in paramlist)
            {
                // A null key is compared as an empty string and, like any key other than "File",
                // is skipped; the match is case-sensitive.
                switch (param.Key ?? "")
                {
                    case "File":
                        {
                            int pgStart;
                            int pgEnd;
                            string bkMark;
                            string sF;
                            // sF becomes the bare file path once the tags are cut off, while sS
                            // keeps the full text so both tags can still be found in it.
                            sF = param.Value;
                            string sS;
                            sS = param.Value;
                            pgStart = 0;
                            pgEnd = 0;
                            bkMark = "";

                            // [Page=x..y]
                            if (sS.Contains("[Page="))
                            {
                                int iX, iY;
                                string sP;
                                // Worked example for "a.pdf [Page=2..5]": iX is 6 and the "]" is
                                // at 16, so iY becomes the length 10. Mid (1-based) then takes
                                // "[Page=2..5", which reduces to "2..5" plus two padding spaces,
                                // and sF is cut to "a.pdf".
                                iX = sS.IndexOf("[Page=");
                                iY = sS.IndexOf("]", iX);
                                // With no closing bracket IndexOf gives -1, and a length of 100
                                // takes the rest of the text instead.
                                if (iY <= 0)
                                    iY = 100;
                                else
                                    iY = iY - iX;
                                sP = Strings.Mid(sS, iX + 1, iY).Replace("[Page=", "").Replace("]", "") + "  ";
                                sF = Strings.Left(sF, iX).Trim();
                                if (sP.Contains(".."))
                                {
                                    // In "2..5  " the ".." is at index 1, so Left gives "2" and
                                    // Mid from position 2 gives "..5  ", from which 5 is read.
                                    // Conversion.Val reads the leading number and yields 0 for
                                    // text without one.
                                    iY = sP.IndexOf("..");
                                    pgStart = (int)Math.Round(Conversion.Val(Strings.Left(sP, iY)));
                                    pgEnd = (int)Math.Round(Conversion.Val(Strings.Mid(sP, iY + 1, 10).Replace("..", "")));
                                    // A reversed range such as 5..2 collapses to the single page
                                    // 5.
                                    if (pgEnd < pgStart)
                                        pgEnd = pgStart;
                                }
                                else
                                {
                                    // A lone number such as [Page=3] means page 3 to the end,
                                    // because PdfMergePage clips 99999 to the source page count.
                                    // Without any Page tag both bounds stay 0, which imports every
                                    // page.
                                    pgStart = (int)Math.Round(Conversion.Val(sP));
                                    pgEnd = 99999;
                                }
                            }

                            // [Bookmark=xxx]
                            if (sS.Contains("[Bookmark="))
                            {
                                int iX, iY;
                                string sP;
                                iX = sS.IndexOf("[Bookmark=");
                                iY = sS.IndexOf("]", iX);
                                if (iY <= 0)
                                    iY = 1000;
                                else
                                    iY = iY - iX;
                                // The text is trimmed, so "[Bookmark= Intro ]" gives the bookmark
                                // "Intro".
                                sP = Strings.Mid(sS, iX + 1, iY).Replace("[Bookmark=", "").Replace("]", "").Trim();
                                bkMark = sP;
                                // The cut is needed only when the Bookmark tag comes before the
                                // Page tag; if Page came first, sF was already cut ahead of both
                                // tags.
                                if (sF.Contains("[Bookmark="))
                                    sF = Strings.Left(sF, iX).Trim();
                            }
                            // A path that does not exist is skipped silently, with no pages and no
                            // bookmark added.
                            if (System.IO.File.Exists(sF))
                            {
                                int pageCnt;
                                pageCnt = 0;
                                // The page count taken before the import is the 0-based index of
                                // the first page this file adds, and the bookmark below points at
                                // that page.
                                pageCnt = Conversions.ToInteger(NewLateBinding.LateGet(NewLateBinding.LateGet(doc, null, "pages", new object[0], null, null, null), null, "Count", new object[0], null, null, null));
                                if (saveAsPdf.Equals(sF, StringComparison.OrdinalIgnoreCase))
                                {
                                    PdfMergePage(doc, sF, pgStart, pgEnd, pageTemplate);
                                }
                                else
                                {
                                    PdfMergePage(doc, sF, pgStart, pgEnd, pageTemplate);
                                }
                                if ((bkMark + "").Length > 0)
                                {
                                    var subDict = NewLateBinding.LateGet(doc, null, "pages", new object[] { pageCnt }, null, null, new bool[] { true });
                                    // Outlines.Add gets the bookmark text, that first imported
                                    // page and true for the opened flag, adding a top-level
                                    // outline entry.
                                    NewLateBinding.LateGet(NewLateBinding.LateGet(doc, null, "Outlines", new object[0], null, null, null), null, "Add", new object[] { bkMark, subDict, true }, null, null, new bool[] { true, true, false });
                                }
                            }

                            break;
                        }

                    case "xxx":
                        break;

                    default:
                        break;
                }
            }

            // security options
            object secOpt;
            // The security settings are fetched once and changed in place; a password that is null
            // or empty is left unset.
            secOpt = NewLateBinding.LateGet(doc, null, "SecuritySettings", new object[0], null, null, null);
            if (userPwd is object && (userPwd + "").Length > 0)
            {
                NewLateBinding.LateSet(secOpt, null, "UserPassword", new object[] { userPwd }, null, null);
            }

            if (ownerPwd is object && (ownerPwd + "").Length > 0)
            {
                NewLateBinding.LateSet(secOpt, null, "OwnerPassword", new object[] { ownerPwd }, null, null);
            }

            // The Info fields are written after all pages are merged, replacing the Creator value
            // set at the start.
            if (!hasParam)
            {
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(doc, null, "Info", new object[0], null, null, null), null, "Author", new object[] { author }, null, null, OptimisticSet: false, RValueBase: true);
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(doc, null, "Info", new object[0], null, null, null), null, "Title", new object[] { title }, null, null, OptimisticSet: false, RValueBase: true);
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(doc, null, "Info", new object[0], null, null, null), null, "Subject", new object[] { subject }, null, null, OptimisticSet: false, RValueBase: true);
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(doc, null, "Info", new object[0], null, null, null), null, "Creator", new object[] { creator }, null, null, OptimisticSet: false, RValueBase: true);
            }

            // With protect set, filling forms and modifying the document stay allowed, while
            // printing, extraction, annotation and assembly are turned off (PDFsharp 6 has no separate
            // accessibility extraction flag).
            if (protect)
            {
                NewLateBinding.LateSet(secOpt, null, "PermitAnnotations", new object[] { false }, null, null);
                NewLateBinding.LateSet(secOpt, null, "PermitAssembleDocument", new object[] { false }, null, null);
                NewLateBinding.LateSet(secOpt, null, "PermitExtractContent", new object[] { false }, null, null);
                NewLateBinding.LateSet(secOpt, null, "PermitFormsFill", new object[] { true }, null, null);
                NewLateBinding.LateSet(secOpt, null, "PermitFullQualityPrint", new object[] { false }, null, null);
                NewLateBinding.LateSet(secOpt, null, "PermitModifyDocument", new object[] { true }, null, null);
                NewLateBinding.LateSet(secOpt, null, "PermitPrint", new object[] { false }, null, null);
            }

            // The shown code writes nothing to disk before this call, so an exception during
            // merging leaves no output file.
            NewLateBinding.LateCall(doc, null, "Save", new object[] { saveAsPdf }, null, null, new bool[] { true }, IgnoreReturn: true);
            return "";
        }

        /// <summary>
        /// Imports pages pgStart to pgEnd (1-based; 0 to 0 is every page, an end past the last page stops there) of the
        /// PDF file into doc: PDFsharp's page import (PdfReader.Open in Import mode, then doc.AddPage). A pageTemplate
        /// text is written as a footer at the foot of each imported page.
        /// </summary>
        private void PdfMergePage(object doc, string file, int pgStart, int pgEnd, string pageTemplate)
        {
            // The reader, graphics and font types are taken from the assembly doc came from, so
            // they belong to the same library copy as the document.
            System.Reflection.Assembly pdfSharp = doc.GetType().Assembly;
            Type modeType = pdfSharp.GetType("PdfSharp.Pdf.IO.PdfDocumentOpenMode");
            object source = NewLateBinding.LateGet(null, pdfSharp.GetType("PdfSharp.Pdf.IO.PdfReader"), "Open", new object[] { file, Enum.Parse(modeType, "Import") }, null, null, null);
            object pages = NewLateBinding.LateGet(source, null, "Pages", new object[0], null, null, null);
            int count = Conversions.ToInteger(NewLateBinding.LateGet(pages, null, "Count", new object[0], null, null, null));
            // Worked example for a 10-page source: 2..5 imports pages 2 to 5, 3..99999 imports 3
            // to 10, and 0..0 imports 1 to 10. A start past the count imports nothing.
            int last = pgEnd <= 0 || pgEnd > count ? count : pgEnd;
            for (int i = Math.Max(pgStart, 1); i <= last; i++)
            {
                // AddPage receives the source page at 0-based index i-1 and returns the page added
                // to doc, on which the footer is drawn.
                object page = NewLateBinding.LateGet(doc, null, "AddPage", new object[] { NewLateBinding.LateIndexGet(pages, new object[] { i - 1 }, null) }, null, null, null);
                // A blank or null template imports the page with no footer and skips the font and
                // graphics work.
                if ((pageTemplate + "").Trim().Length == 0)
                    continue;
                object font;
                try
                {
                    // A new 8-point Arial font is made for every page. When the catch runs, the
                    // fallback resolver it sets stays set for later pages and later documents.
                    font = Activator.CreateInstance(pdfSharp.GetType("PdfSharp.Drawing.XFont"), "Arial", 8.0);
                }
                catch (System.Reflection.TargetInvocationException)
                {
                    // No font found (off Windows PDFsharp has no platform fonts): its failsafe resolver, over the
                    // Segoe WP fonts it ships, answers instead.
                    System.Reflection.Assembly snippets = System.Reflection.Assembly.LoadFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pdfSharp.Location), "PdfSharp.Snippets.dll"));
                    // PdfSharp.Snippets.dll is loaded from the folder PDFsharp was loaded from,
                    // and the resolver goes on a static property, so it applies process-wide.
                    pdfSharp.GetType("PdfSharp.Fonts.GlobalFontSettings").GetProperty("FallbackFontResolver").SetValue(null, snippets.CreateInstance("PdfSharp.Snippets.Font.FailsafeFontResolver"));
                    font = Activator.CreateInstance(pdfSharp.GetType("PdfSharp.Drawing.XFont"), "Arial", 8.0);
                }
                object gfx = NewLateBinding.LateGet(null, pdfSharp.GetType("PdfSharp.Drawing.XGraphics"), "FromPdfPage", new object[] { page }, null, null, null);
                object brush = NewLateBinding.LateGet(null, pdfSharp.GetType("PdfSharp.Drawing.XBrushes"), "Black", new object[0], null, null, null);
                // The page height in points puts the baseline 20 points above the bottom edge,
                // with the text starting 36 points from the left.
                double height = Conversions.ToDouble(NewLateBinding.LateGet(NewLateBinding.LateGet(page, null, "Height", new object[0], null, null, null), null, "Point", new object[0], null, null, null));
                NewLateBinding.LateCall(gfx, null, "DrawString", new object[] { pageTemplate.Trim(), font, brush, 36.0, height - 20.0 }, null, null, null, IgnoreReturn: true);
                // Disposing ends drawing on this page; a new graphics object is made for each
                // page.
                NewLateBinding.LateCall(gfx, null, "Dispose", new object[0], null, null, null, IgnoreReturn: true);
            }
        }

        /// <summary>
        /// Searches the same four places in the same order as PdfSharpAssemblyGet, this time for
        /// Microsoft.Win32.TaskScheduler.dll, and returns null when no copy loads.
        /// </summary>
        public System.Reflection.Assembly SchedulerTaskAssemblyGet(string slBinDir)
        {
            System.Reflection.Assembly functionReturnValue = default;
            System.Reflection.Assembly objAsm = null;
            string schtask = "Microsoft.Win32.TaskScheduler.dll";
            try
            {
                objAsm = System.Reflection.Assembly.LoadFile(slBinDir + @"\" + schtask);
                if (objAsm is object)
                {
                    functionReturnValue = objAsm;
                    return functionReturnValue;
                }
            }
            catch (Exception ex)
            {
            }
            try
            {
                objAsm = System.Reflection.Assembly.LoadFile(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\" + schtask);
            }
            catch (Exception ex)
            {
            }
            if (objAsm is null)
            {
                string winFolder;
                winFolder = GetWindowsGacFolder();
                if (System.IO.File.Exists(winFolder + @"\" + schtask))
                    objAsm = System.Reflection.Assembly.LoadFile(winFolder + @"\" + schtask);
                if (objAsm is null)
                {
                    winFolder = (winFolder + "").Replace("GAC_MSIL", "GAC_32");
                    if (System.IO.File.Exists(winFolder + @"\" + schtask))
                        objAsm = System.Reflection.Assembly.LoadFile(winFolder + @"\" + schtask);
                }
            }
            functionReturnValue = objAsm;
            return functionReturnValue;
        }

        public int SchedulerTaskDelete(string slBinDir, List<string> paramlist)
        {
            int functionReturnValue = default;
            object c;
            // One TaskService instance is created and shared by every deletion in the loop.
            c = SchedulerTaskAssemblyGet(slBinDir).CreateInstance(@"Microsoft.Win32.TaskScheduler.TaskService");
            foreach (var param in paramlist)
            {
                // The count grows before each delete, so the result is the number of names tried,
                // including those whose delete threw; checked makes an overflow throw.
                functionReturnValue = checked(functionReturnValue + 1);
                try
                {
                    // Each name goes to DeleteTask on the root folder, which is fetched again for
                    // every entry. Any exception is swallowed and the loop moves on to the next
                    // name.
                    NewLateBinding.LateCall(NewLateBinding.LateGet(c, null, "RootFolder", new object[0], null, null, null), null, "DeleteTask", new object[] { param }, null, null, new bool[] { true }, IgnoreReturn: true);
                }
                catch (Exception ex)
                {
                }
            }

            // An empty list returns 0.
            return functionReturnValue;
        }
    }
}
