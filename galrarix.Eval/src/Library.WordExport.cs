/*
 * Drives Word through COM late binding to fill a document and write it out in several formats.
 * WordExport starts a Word instance and records which WINWORD process appeared. It opens the
 * source read-only, writes "key=value" entries into bookmarks, updates fields, and then exports to
 * each output path by its extension, retrying each export. When saving back is requested, or when
 * an output path equals the source, the document is saved to a sibling "-saveOver" file that then
 * replaces the source. The success and failure paths of the document work both end in WordClose;
 * WordKillInstanceByHwnd separately kills a WINWORD process by window handle, by the recorded
 * process or by window title.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace galrarix.Eval
{
    public partial class Library
    {
        /// <summary>
        /// Returns an empty string on success and an error text otherwise. A null outFileNameP
        /// throws before Word starts, because it is used outside any try block. A null inFileName
        /// gives the "not exist" message, since File.Exists returns false for null. setValues may
        /// be null, in which case no bookmarks are touched.
        /// </summary>
        public string WordExport(string inFileName, string inFilePassword, string outFileNameP, string[] setValues, bool visible, bool isWindowsService, bool saveFile, string instanceId)
        {
            // Stays empty on success; only a missing source, a failed Word start or an exception
            // during the document work fills it.
            string errmsg = "";
            object wordapp = null;
            object wordDoc = null;
            // A trail of step names, appended as each step begins. On failure it is added after
            // the exception message, so the caller can see the last step that was reached.
            string DEBUGFUNCTION = "";

            // The WINWORD process this call is believed to have started. It is handed to WordClose
            // so that this process, and not some other Word instance, is ended.
            Process currentProcess = null;

            if (!File.Exists(inFileName))
            {
                errmsg = "Error Source file not exist: " + inFileName;
            }
            else
            {
                // ">>>" is an alternative separator. It becomes a tab, so both forms split the
                // same way below.
                if (outFileNameP.Contains(">>>"))
                {
                    outFileNameP = outFileNameP.Replace(">>>", "\t");
                }

                char[] delimiterChars = { '\t' };
                // Each piece is one output path, trimmed later. For example, "a.pdf>>>b.docx"
                // becomes ["a.pdf", "b.docx"].
                string[] outFisSplit = outFileNameP.Split(delimiterChars);


                int sLenN;
                try
                {
                    // The WINWORD processes are listed before and after CreateObject, so the new
                    // instance can be told apart by its process id.
                    Process[] localById = Process.GetProcessesByName("WINWORD");
                    wordapp = Interaction.CreateObject("Word.Application", "");
                    Process[] after = Process.GetProcessesByName("WINWORD");
                    try
                    {
                        // With several processes afterwards, the first one whose Id is not in the
                        // earlier list is taken. For example, ids {10} before and {10, 22} after
                        // give 22. With exactly one process, that one is taken. With none,
                        // indexing after[0] throws, the inner catch swallows it, and
                        // currentProcess stays null.
                        if (after.Length > 1)
                        {
                            for (int i = 0; i <= after.Length - 1; i++)
                            {
                                bool isFind = false;
                                for (int a = 0; a <= localById.Length - 1; a++)
                                {
                                    if (localById[a].Id == after[i].Id)
                                    {
                                        isFind = true;
                                        break;
                                    }
                                    if (a == localById.Length)
                                        break;
                                }
                                if (!isFind)
                                {
                                    currentProcess = after[i];
                                    break;
                                }
                            }
                        }
                        else
                            currentProcess = after[0];
                    }
                    catch (Exception ex)
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Word could not be created, so there is no document or instance to clean up
                    // and the method returns at once.
                    errmsg = "Error Word may not be installed or there is a setup issue.\r\n" + ex.Message;
                    return errmsg;
                }
                try
                {
                    DEBUGFUNCTION += "DisplayAlerts,";
                    // DisplayAlerts, Visible and ScreenUpdating all follow the visible flag. With
                    // visible false, Word runs hidden and suppresses its prompts.
                    wordapp.GetType().InvokeMember("DisplayAlerts", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, wordapp, new object[] { visible });
                    DEBUGFUNCTION += "Visible,";
                    wordapp.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, wordapp, new object[] { visible });
                    DEBUGFUNCTION += "ScreenUpdating,";
                    wordapp.GetType().InvokeMember("ScreenUpdating", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, wordapp, new object[] { visible });
                    DEBUGFUNCTION += "Document.Open,";
                    // DisplayAlerts is set to visible again here, and once more after the document
                    // is opened.
                    wordapp.GetType().InvokeMember("DisplayAlerts", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, wordapp, new object[] { visible });
                    // Open is looked up on the Documents object's own type (a COM object's type answers any member).
                    object documents = wordapp.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, wordapp, new object[] { });
                    object[] Args;
                    bool[] CopyBack;
                    // A null inFilePassword throws here. The outer catch turns that into an error
                    // message and closes Word.
                    if (inFilePassword.Length > 0)
                    {
                        try
                        {
                            // Positional Documents.Open arguments: FileName, ConfirmConversions
                            // left missing, ReadOnly true, AddToRecentFiles left missing, and
                            // PasswordDocument. Because the source is opened read-only, saving
                            // back goes through a separate file.
                            Args = new object[] { inFileName, Type.Missing, true, Type.Missing, inFilePassword };
                            CopyBack = new bool[] { true, false, false, false, true };
                            wordDoc = documents.GetType().InvokeMember("Open", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, documents, Args, null, null, null);
                            if (CopyBack[0])
                                inFileName = (string)Conversions.ChangeType(Args[0], typeof(string));
                            if (CopyBack[4])
                                inFilePassword = (string)Conversions.ChangeType(Args[4], typeof(string));
                        }
                        catch (Exception ex)
                        {
                            // If opening with the password fails, for example because the file is
                            // not protected, the open is retried without it. If that attempt also
                            // fails, the exception reaches the outer catch.
                            Args = new object[] { inFileName, Type.Missing, true };
                            CopyBack = new bool[] { true, false, false };
                            wordDoc = documents.GetType().InvokeMember("Open", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, documents, Args, null, null, null);
                            if (CopyBack[0])
                                inFileName = (string)Conversions.ChangeType(Args[0], typeof(string));
                        }
                    }
                    else
                    {
                        Args = new object[] { inFileName, Type.Missing, true };
                        CopyBack = new bool[] { true, false, false };
                        wordDoc = documents.GetType().InvokeMember("Open", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, documents, Args, null, null, null);
                        if (CopyBack[0])
                            inFileName = (string)Conversions.ChangeType(Args[0], typeof(string));
                    }
                    // Activating the document makes its window the ActiveWindow that the bookmark
                    // step reads its view from.
                    wordDoc.GetType().InvokeMember("Activate", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, wordDoc, new object[] { });
                    // The format the source was opened in. The save-back path reuses it for
                    // extensions other than .docx and .docm when no password is given.
                    object _srcFormat = NewLateBinding.LateGet(wordDoc, null, "SaveFormat", new object[] { }, null, null, null);
                    wordapp.GetType().InvokeMember("DisplayAlerts", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, wordapp, new object[] { visible });
                    if (setValues != null)
                    {
                        try
                        {
                            object activeWindow = wordapp.GetType().InvokeMember("ActiveWindow", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, wordapp, new object[] { });
                            object view = activeWindow.GetType().InvokeMember("View", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, activeWindow, new object[] { });
                            // The reading-layout state is saved and switched off while bookmarks
                            // are written, then restored after the loop.
                            bool savedReadingLayout = Conversions.ToBoolean(view.GetType().InvokeMember("ReadingLayout", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, view, new object[] { }));
                            view.GetType().InvokeMember("ReadingLayout", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, view, new object[] { false });
                            foreach (string s in setValues)
                            {
                                try
                                {
                                    if (s == null)
                                        continue;
                                    if (s.Length == 0)
                                        continue;
                                    // An entry needs an '=' after at least one character; null,
                                    // empty and "=x" entries are skipped. For "Name=Ann", loc is 4
                                    // and the 1-based Mid(s, 1, 4) gives "Name". Mid(s, 6, ...)
                                    // then starts just past the '=' and gives "Ann".
                                    int loc = s.IndexOf("=");
                                    if (loc <= 0)
                                        continue;
                                    string _key = Strings.Mid(s, 1, loc).Trim();
                                    // Only the key is trimmed, so spaces around the value are
                                    // kept. A value may itself contain '=', because only the first
                                    // '=' splits the entry.
                                    string _value = Strings.Mid(s, loc + 2, s.Length);
                                    DEBUGFUNCTION += "SetV=" + _key + "=" + _value + ",";
                                    Args = new object[] { _key };
                                    CopyBack = new bool[] { true };
                                    // The bookmark is looked up by name. The late binder marks in
                                    // CopyBack which arguments were passed by reference, and those
                                    // are copied back from Args.
                                    object bookmark = NewLateBinding.LateGet(wordDoc, null, "Bookmarks", Args, null, null, CopyBack);
                                    if (CopyBack[0])
                                        _key = (string)Conversions.ChangeType(Args[0], typeof(string));
                                    // The bookmark's range text is replaced by the value. Every
                                    // "</br>" in the value becomes a CR LF line break.
                                    NewLateBinding.LateSet(NewLateBinding.LateGet(bookmark, null, "Range", new object[] { }, null, null, null), null, "Text", new object[] { _value.Replace("</br>", "\r\n") }, null, null);
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one entry, such as a bookmark name that does
                                    // not exist, skips just that entry; the remaining entries are
                                    // still written.
                                    string _mm = ex.Message;
                                }
                            }
                            view.GetType().InvokeMember("ReadingLayout", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, view, new object[] { savedReadingLayout });
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    try
                    {
                        // Fields are updated after the bookmark text is written, so fields that
                        // depend on that text show the new values. A failure here is ignored.
                        object fields = wordDoc.GetType().InvokeMember("Fields", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, wordDoc, new object[] { });
                        fields.GetType().InvokeMember("Update", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, fields, new object[] { }, null, null, null);
                    }
                    catch (Exception ex)
                    {
                    }
                    // Each output path is handled in order. An export failure on one path throws
                    // and stops the remaining paths.
                    for (sLenN = 0; sLenN <= outFisSplit.Length - 1; sLenN++)
                    {
                        string outFis = outFisSplit[sLenN].Trim();
                        // An output path equal to the source, compared ignoring case, is not
                        // exported. It turns on saveFile, so the source is overwritten by the
                        // save-back step below.
                        if (inFileName.Equals(outFis, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!saveFile)
                                saveFile = true;
                        }
                        else
                        {
                            // An existing output file is deleted before the export. If it is still
                            // there, for example because it was locked, a second attempt follows
                            // after one second, and errors from both attempts are ignored.
                            if (File.Exists(outFis))
                            {
                                try
                                {
                                    File.Delete(outFis);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            if (File.Exists(outFis))
                            {
                                try
                                {
                                    Thread.Sleep(1000);
                                    File.Delete(outFis);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            // Records which formats this output path has already written, so a
                            // retry does not write the same format again. It is reset for each
                            // output path.
                            string _exportAsv = "";
                            bool _exported = false;
                            // Up to 20 attempts are made, each preceded by 500 ms. A failed
                            // attempt waits another 1000 ms, or 2000 ms after the 15th attempt.
                            // Twenty failures therefore add 15×1500 + 5×2500 = 35000 ms of sleeps
                            // before the export is given up.
                            for (int c = 1; c <= 20; c++)
                            {
                                Thread.Sleep(500);
                                DEBUGFUNCTION += "ExportAs-Try" + c.ToString() + ",";
                                try
                                {
                                    // The format is chosen from the lowercased extension. Each
                                    // branch passes the format code paired with that extension.
                                    if (outFis.ToLower().EndsWith(".pdf"))
                                    {
                                        if (!_exportAsv.Contains("[PDF]"))
                                        {
                                            // With a password, PDF output goes through SaveAs2,
                                            // whose fourth positional argument is the password.
                                            // Without one, it uses ExportAsFixedFormat with the
                                            // output path and format code.
                                            if (inFilePassword.Length > 0)
                                            {
                                                Args = new object[] { outFis, 17, Type.Missing, inFilePassword };
                                                CopyBack = new bool[] { true, false, false, true };
                                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                                if (CopyBack[0])
                                                    outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                                if (CopyBack[3])
                                                    inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                                            }
                                            else
                                            {
                                                Args = new object[] { outFis, 17 };
                                                CopyBack = new bool[] { true, false };
                                                NewLateBinding.LateCall(wordDoc, null, "ExportAsFixedFormat", Args, null, null, CopyBack, true);
                                                if (CopyBack[0])
                                                    outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                            }
                                            Thread.Sleep(500);
                                            _exportAsv += "[PDF]";
                                        }
                                    }
                                    else if (outFis.ToLower().EndsWith(".xps"))
                                    {
                                        // The XPS branch follows the same password rule as the PDF
                                        // branch, using its own format code.
                                        if (!_exportAsv.Contains("[XPS]"))
                                        {
                                            if (inFilePassword.Length > 0)
                                            {
                                                Args = new object[] { outFis, 18, Type.Missing, inFilePassword };
                                                CopyBack = new bool[] { true, false, false, true };
                                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                                if (CopyBack[0])
                                                    outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                                if (CopyBack[3])
                                                    inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                                            }
                                            else
                                            {
                                                Args = new object[] { outFis, 18 };
                                                CopyBack = new bool[] { true, false };
                                                NewLateBinding.LateCall(wordDoc, null, "ExportAsFixedFormat", Args, null, null, CopyBack, true);
                                                if (CopyBack[0])
                                                    outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                            }
                                            Thread.Sleep(500);
                                            _exportAsv += "[XPS]";
                                        }
                                    }
                                    else if (outFis.ToLower().EndsWith(".docx"))
                                    {
                                        // .docx, .docm and .doc always pass inFilePassword to
                                        // SaveAs2, even when it is empty.
                                        if (!_exportAsv.Contains("[DOCX]"))
                                        {
                                            Args = new object[] { outFis, 12, Type.Missing, inFilePassword };
                                            CopyBack = new bool[] { true, false, false, true };
                                            NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                            if (CopyBack[0])
                                                outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                            if (CopyBack[3])
                                                inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                                            Thread.Sleep(500);
                                            _exportAsv += "[DOCX]";
                                        }
                                    }
                                    else if (outFis.ToLower().EndsWith(".docm"))
                                    {
                                        if (!_exportAsv.Contains("[DOCM]"))
                                        {
                                            Args = new object[] { outFis, 13, Type.Missing, inFilePassword };
                                            CopyBack = new bool[] { true, false, false, true };
                                            NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                            if (CopyBack[0])
                                                outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                            if (CopyBack[3])
                                                inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                                            Thread.Sleep(500);
                                            _exportAsv += "[DOCM]";
                                        }
                                    }
                                    else if (outFis.ToLower().EndsWith(".doc"))
                                    {
                                        if (!_exportAsv.Contains("[DOC]"))
                                        {
                                            Args = new object[] { outFis, 0, Type.Missing, inFilePassword };
                                            CopyBack = new bool[] { true, false, false, true };
                                            NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                            if (CopyBack[0])
                                                outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                            if (CopyBack[3])
                                                inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                                            Thread.Sleep(500);
                                            _exportAsv += "[DOC]";
                                        }
                                    }
                                    else if (outFis.ToLower().EndsWith(".txt"))
                                    {
                                        if (!_exportAsv.Contains("[TXT]"))
                                        {
                                            // Text output passes only the path and format code, so
                                            // no password is applied.
                                            Args = new object[] { outFis, 7 };
                                            CopyBack = new bool[] { true, false };
                                            NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                            if (CopyBack[0])
                                                outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                            Thread.Sleep(500);
                                            _exportAsv += "[TXT]";
                                        }
                                    }
                                    else if ((outFis.ToLower().EndsWith(".html") | outFis.ToLower().EndsWith(".htm")) && !_exportAsv.Contains("[HTML]"))
                                    {
                                        Args = new object[] { outFis, 8 };
                                        CopyBack = new bool[] { true, false };
                                        NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                        if (CopyBack[0])
                                            outFis = (string)Conversions.ChangeType(Args[0], typeof(string));
                                        Thread.Sleep(500);
                                        _exportAsv += "[HTML]";
                                    }
                                    // A path whose extension matches no branch writes nothing and
                                    // still counts as exported.
                                    Thread.Sleep(500);
                                    _exported = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    string _mm = ex.Message;
                                    // The exception text is not kept. Only "Failed," is added to
                                    // the trail, and the wait grows for the last five attempts.
                                    if (c > 15)
                                        Thread.Sleep(2000);
                                    else
                                        Thread.Sleep(1000);
                                    DEBUGFUNCTION += "Failed,";
                                }
                            }
                            // This exception leaves through the outer catch, which closes Word and
                            // returns the message together with the trail.
                            if (!_exported)
                                throw new Exception("Error export failed: " + outFis);
                        }
                    }

                    // Set either by the caller or by an output path equal to the source.
                    if (saveFile)
                    {
                        // The extension text is cut out and "-saveOver" is inserted before it. For
                        // example, "C:\t\report.docx" becomes "C:\t\report-saveOver.docx".
                        string _saveOverFile = inFileName.Replace(Path.GetExtension(inFileName), "") + "-saveOver" + Path.GetExtension(inFileName);
                        if (System.IO.File.Exists(_saveOverFile))
                            System.IO.File.Delete(_saveOverFile);
                        // The format code matches the source extension, and the password is kept
                        // when one is present. For other extensions, only a password-protected
                        // save passes a fixed format code; otherwise SaveAs2 gets the format the
                        // source was opened in.
                        if (Path.GetExtension(inFileName).Equals(".docx", StringComparison.OrdinalIgnoreCase))
                        {
                            if (inFilePassword.Length > 0)
                            {
                                Args = new object[] { _saveOverFile, 12, Type.Missing, inFilePassword };
                                CopyBack = new bool[] { true, false, false, true };
                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                if (CopyBack[0])
                                    _saveOverFile = (string)Conversions.ChangeType(Args[0], typeof(string));
                                if (CopyBack[3])
                                    inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                            }
                            else
                            {
                                Args = new object[] { _saveOverFile, 12 };
                                CopyBack = new bool[] { true, false };
                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                if (CopyBack[0])
                                    _saveOverFile = (string)Conversions.ChangeType(Args[0], typeof(string));
                            }
                        }
                        else if (Path.GetExtension(inFileName).Equals(".docm", StringComparison.OrdinalIgnoreCase))
                        {
                            if (inFilePassword.Length > 0)
                            {
                                Args = new object[] { _saveOverFile, 13, Type.Missing, inFilePassword };
                                CopyBack = new bool[] { true, false, false, true };
                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                if (CopyBack[0])
                                    _saveOverFile = (string)Conversions.ChangeType(Args[0], typeof(string));
                                if (CopyBack[3])
                                    inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                            }
                            else
                            {
                                Args = new object[] { _saveOverFile, 13 };
                                CopyBack = new bool[] { true, false };
                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                if (CopyBack[0])
                                    _saveOverFile = (string)Conversions.ChangeType(Args[0], typeof(string));
                            }
                        }
                        else
                        {
                            if (inFilePassword.Length > 0)
                            {
                                Args = new object[] { _saveOverFile, 0, Type.Missing, inFilePassword };
                                CopyBack = new bool[] { true, false, false, true };
                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                if (CopyBack[0])
                                    _saveOverFile = (string)Conversions.ChangeType(Args[0], typeof(string));
                                if (CopyBack[3])
                                    inFilePassword = (string)Conversions.ChangeType(Args[3], typeof(string));
                            }
                            else
                            {
                                // With no password and an extension other than .docx or .docm, the
                                // document is saved in the same format it was opened in.
                                Args = new object[] { _saveOverFile, _srcFormat };
                                CopyBack = new bool[] { true, false };
                                NewLateBinding.LateCall(wordDoc, null, "SaveAs2", Args, null, null, CopyBack, true);
                                if (CopyBack[0])
                                    _saveOverFile = (string)Conversions.ChangeType(Args[0], typeof(string));
                            }
                        }
                        Thread.Sleep(500);
                        // The document is closed with 0 as its first argument, which per the
                        // constants noted in WordClose means its changes are not saved. The
                        // content has already been written to the "-saveOver" file.
                        wordDoc.GetType().InvokeMember("Close", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, wordDoc, new object[] { 0, 1 });
                        Thread.Sleep(500);
                        // File.Copy without an overwrite flag fails if the target exists, so the
                        // source is deleted first. The delete runs only when the saved copy
                        // exists; if the copy is missing, Copy throws and the outer catch reports
                        // the error.
                        if (System.IO.File.Exists(inFileName) & System.IO.File.Exists(_saveOverFile))
                            System.IO.File.Delete(inFileName);
                        System.IO.File.Copy(_saveOverFile, inFileName);
                        // The temporary copy is removed once it has replaced the source.
                        if (System.IO.File.Exists(_saveOverFile))
                            System.IO.File.Delete(_saveOverFile);
                    }
                    DEBUGFUNCTION += "Close,";
                    // On success, WordClose gets the caller's saveFile. After a save-back the
                    // document is already closed, and a failing Close inside WordClose is caught
                    // there.
                    WordClose(ref currentProcess, ref wordapp, ref wordDoc, isWindowsService, saveFile);
                    errmsg = "";
                }
                catch (Exception ex)
                {
                    // On failure, cleanup never saves the document.
                    WordClose(ref currentProcess, ref wordapp, ref wordDoc, isWindowsService, false);
                    errmsg = ex.Message + "\r\n\r\n" + DEBUGFUNCTION;
                }
            }
            // Empty after a successful run; otherwise the text set by one of the error paths.
            return errmsg;
        }

        /// <summary>
        /// Cleanup after a Word export: closes the document (saving it when saveFile is set; a
        /// document already closed by the export is skipped), quits Word and ends the process this
        /// call started when it is still running.
        /// </summary>
        public void WordClose(ref Process currentProcess, ref object wordapp, ref object wordDoc, bool isWindowsService, bool saveFile)
        {
            // The document is closed before Word quits, and each reference is released after its
            // Close or Quit attempt, whether or not that attempt threw.
            if (wordDoc != null)
            {
                try
                {
                    // wdSaveChanges = -1, wdDoNotSaveChanges = 0
                    NewLateBinding.LateCall(wordDoc, null, "Close", new object[] { saveFile ? -1 : 0 }, null, null, null, true);
                }
                catch { }
                ComRelease(ref wordDoc);
            }
            if (wordapp != null)
            {
                try
                {
                    // Quit is passed 0, the same do-not-save value used for Close.
                    NewLateBinding.LateCall(wordapp, null, "Quit", new object[] { 0 }, null, null, null, true);
                }
                catch { }
                ComRelease(ref wordapp);
            }
            // A collection and finalizer pass runs so that runtime wrappers still holding Word
            // objects are finalized before the process is ended.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // ProcessEnd receives 0 when running as a Windows service and 2000 otherwise.
            ProcessEnd(ref currentProcess, isWindowsService ? 0 : 2000);
        }

        /// <summary>
        /// Kills one WINWORD process. The window handle is tried first, then the recorded process,
        /// and then a process whose main window title contains guidTitle.
        /// </summary>
        public void WordKillInstanceByHwnd(ref Process currentProcess, string guidTitle, int hWnd)
        {
            // A zero handle skips the window lookup and goes straight to the recorded process or
            // the title search.
            if (hWnd != 0)
            {
                int processId = 0;
                // The Win32 call yields the id of the process that owns the window. That id is
                // matched against the running WINWORD processes.
                GetWindowThreadProcessId((IntPtr)hWnd, out processId);
                Process[] allProcesses = Process.GetProcessesByName("WINWORD");
                for (int i = 0; i < allProcesses.Length; i++)
                {
                    Process procX = allProcesses[i];
                    if (procX.Id == processId)
                    {
                        // Kill is tried up to 30 times, 500 ms apart, and the method returns on
                        // the first success. If all 30 attempts fail, the search continues and
                        // then falls through to the later steps.
                        for (int c = 1; c <= 30; c++)
                        {
                            try
                            {
                                procX.Kill();
                                return;
                            }
                            catch (Exception ex)
                            {
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
            }
            // The recorded process is killed once, without retries, and any error is ignored. The
            // title search runs only when no process was recorded.
            if (currentProcess != null)
            {

                try
                {
                    currentProcess.Kill();
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                Process[] allProcesses = Process.GetProcessesByName("WINWORD");
                for (int i = 0; i < allProcesses.Length; i++)
                {
                    Process proc1 = allProcesses[i];
                    // The title match ignores case. The first matching process that can be killed
                    // within 30 attempts, 500 ms apart, ends the method.
                    if (proc1.MainWindowTitle.ToLower().Contains(guidTitle.ToLower()))
                    {
                        for (int c = 1; c <= 30; c++)
                        {
                            try
                            {
                                proc1.Kill();
                                return;
                            }
                            catch (Exception ex)
                            {
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
            }
        }
    }
}
