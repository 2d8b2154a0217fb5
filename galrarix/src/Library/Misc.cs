/*
 * Provides a static toolbox the rest of the program calls for outbound work: text translation over
 * web APIs, certificate selection for WCF credentials, Windows Task Scheduler registration,
 * launching processes, and fetching or posting content over HTTP(S), WebSocket, FTP, SFTP and file
 * URLs. Most network calls go through WebPageGet or WebPageMethod. Both parse credentials from an
 * authorization string or an AuthenticationTypes object, pass custom headers to WebPageHeaderAdd
 * and read the reply through WebPageGetRequest. FTP and SFTP addresses are sent to FtpFileTextGet
 * before any HTTP request is built, and file URLs fall back to FileGetRequest after a folder
 * permission check. CommandBlock ties these together by replacing marked blocks inside SQL text
 * with the quoted results of such requests. Shared state comes from App settings and from the
 * process-wide ServicePointManager callback, which several methods overwrite on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Web;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Drawing;
using galrarix.Types;
using galrarix.Library;
using galrarix.Types.Scheduler;
using galrarix.Eval;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using galrarix.Library.oAuth;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.ServiceModel.Security;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System.Management;
using Microsoft.VisualBasic;
using WebSocket4Net;
using System.Security.Authentication;



namespace galrarix.Library
{
	/// <summary>
	/// Holds only static members and no fields, so every method reads its configuration from App,
	/// the client settings or its own parameters.
	/// </summary>
	public class Misc
	{
		public static bool TranslateError(string text)
		{
			// True when the text carries any marker of a failed translation call, such as a quota
			// message, a translator exception or a connection failure; an 'Argument' mention
			// counts only together with 'Exception:'. WebPageGet returns failures as message text
			// followed by the address, so the translator host name also shows up in error results
			// and is matched here.
			if ((text.Contains("is over the quota")) || (text.Contains("TranslateApiException")) || (text.Contains("api.microsofttranslator.com")) || (text.Contains("Json_Translate")) || (text.Contains("Unable to connect to the remote server")) || (text.Contains("Argument") && text.Contains("Exception:")))
				return true;
			return false;
		}
		/// <summary>
		/// Translates one label or message, and the key decides the service: a key longer than 16
		/// characters or the word Google selects the JSON API branch, anything else the
		/// callback-style API. Blank input returns an empty string, and an empty reply returns the
		/// input. After translation both branches share a clean-up that brings placeholders such as
		/// %%1, escapes and line breaks from the source back into the output form, so the result
		/// can be used again as a format string.
		/// </summary>
		public static string TranslateLanguage(string fromLang, string toLang, string buffer, string apiKey)
		{
			// Whitespace-only input is answered locally without a web call.
			if (buffer.Trim().Length == 0)
				return "";

			// Missing language codes default to English source and Japanese target.
			if (fromLang.Length == 0)
				fromLang = "en";
			if (toLang.Length == 0)
				toLang = "ja";

			string buffer1 = "";
			// Example: a 39-character key or 'google' in any case takes this branch; an empty key
			// or a 12-character id goes to the else branch.
			if (apiKey.Length > 16 || apiKey.Equals("Google",StringComparison.CurrentCultureIgnoreCase))
			{
				// The key is trimmed only inside this branch; the length test above runs on the
				// untrimmed value, so surrounding spaces count toward the 16.
				apiKey = apiKey.Trim();
				// The keyword Google maps to the fixed key written in this method.
				if (apiKey.Equals("Google", StringComparison.CurrentCultureIgnoreCase))
					apiKey = "YOUR_GOOGLE_TRANSLATE_API_KEY";
				// Abbreviations are expanded before sending so the service sees full words; each
				// Replace affects every occurrence, and the order matters where one pattern
				// contains another.
				if (buffer.Contains("A/P"))
					buffer = buffer.Replace("A/P", "Accounts Payable");
				if (buffer.Contains("A/R"))
					buffer = buffer.Replace("A/R", "Accounts Receivable");
				// 'BP ' catches the abbreviation at the start or inside a text; a label ending in
				// it has no trailing space and needs the EndsWith test, e.g. 'Default BP' becomes
				// 'Default Business Partner'.
				if (buffer.Contains("BP "))
					buffer = buffer.Replace("BP ", "Business Partner ");
				if (buffer.EndsWith(" BP"))
					buffer = buffer.Replace(" BP", " Business Partner");
				if (buffer.Contains("WTax"))
					buffer = buffer.Replace("WTax", "Withholding Tax");
				if (buffer.Contains("Qty"))
					buffer = buffer.Replace("Qty", "Quantity");
				if (buffer.Contains("Info."))
					buffer = buffer.Replace("Info.", "Information");
				if (buffer.Contains("BoE"))
					buffer = buffer.Replace("BoE", "Bill of Exchange");
				if (buffer.Contains("BoM"))
					buffer = buffer.Replace("BoM", "Bill of Sellarenls");
				if (buffer.Contains("WIP "))
					buffer = buffer.Replace("WIP ", "Work in Progress ");
				if (buffer.Contains(" WIP"))
					buffer = buffer.Replace(" WIP", " Work in Progress");
				if (buffer.Contains("P&L"))
					buffer = buffer.Replace("P&L", "Proft & Loss");
				if (buffer.Contains("APC"))
					buffer = buffer.Replace("APC", "Acquisition Production Cost");
				if (buffer.Contains("COGS"))
					buffer = buffer.Replace("COGS", "Cost of Goods");

				if (buffer.Contains("JE "))
					buffer = buffer.Replace("JE ", "Journal Entry ");
				if (buffer.Contains(" JE "))
					buffer = buffer.Replace(" JE ", " Journal Entry ");
				// A label ending in 'JE' has no trailing space, so it needs this EndsWith test;
				// e.g. 'Reverse JE' becomes 'Reverse Journal Entry'.
				if (buffer.EndsWith(" JE"))
					buffer = buffer.Replace(" JE", " Journal Entry");

				if (buffer.Contains("EWB"))
					buffer = buffer.Replace("EWB", "Expense Workbench");

				if (buffer.Contains("PA "))
					buffer = buffer.Replace("PA ", "Payables ");
				if (buffer.EndsWith(" PA "))
					buffer = buffer.Replace(" PA", " Payables");

				// The spaced form runs first; the plain 'PO ' check then covers a label that
				// starts with the abbreviation, e.g. 'PO Number' becomes 'Purchase Order Number'.
				if (buffer.Contains(" PO "))
					buffer = buffer.Replace(" PO ", " Purchase Order ");
				if (buffer.Contains("PO "))
					buffer = buffer.Replace("PO ", "Purchase Order ");
				if (buffer.EndsWith(" PO"))
					buffer = buffer.Replace(" PO", " Purchase Order");

				if (buffer.Contains("Gds"))
					buffer = buffer.Replace("Gds", "Goods");

				if (buffer.Contains("DPM"))
					buffer = buffer.Replace("DPM", "Down Payment");

				// Dotted abbreviations are matched with their dot so whole words are left alone:
				// 'Balance' is untouched while 'Bal. Due' becomes 'Balance Due'.
				if (buffer.Contains("Accum."))
					buffer = buffer.Replace("Accum.", "Accumulative");
				if (buffer.Contains("Corr."))
					buffer = buffer.Replace("Corr.", "Corrected");
				if (buffer.Contains("Auto."))
					buffer = buffer.Replace("Auto.", "Automatic");
				if (buffer.Contains("Calc."))
					buffer = buffer.Replace("Calc.", "Calculation");
				if (buffer.Contains("Reval."))
					buffer = buffer.Replace("Reval.", "Revaluation");
				if (buffer.Contains("Bal."))
					buffer = buffer.Replace("Bal.", "Balance");
				// 'Diff.' does not match inside 'Diffs.' because an 's' follows the letters, so
				// each form is handled separately.
				if (buffer.Contains("Diff."))
					buffer = buffer.Replace("Diff.", "Difference");
				if (buffer.Contains("Diffs."))
					buffer = buffer.Replace("Diffs.", "Differences");
				if (buffer.Contains("Reg."))
					buffer = buffer.Replace("Reg.", "Registration");
				// 'eDoc.' must be replaced before 'Doc.', since 'eDoc.' contains 'Doc.' and would
				// otherwise turn into 'eDocument'.
				if (buffer.Contains("eDoc."))
					buffer = buffer.Replace("eDoc.", "E-Document");
				if (buffer.Contains("Doc."))
					buffer = buffer.Replace("Doc.", "Document");
				if (buffer.Contains("Accnt."))
					buffer = buffer.Replace("Accnt.", "Account");
				if (buffer.Contains("Ref."))
					buffer = buffer.Replace("Ref.", "Reference");

				// Only the text is URL-encoded into the query string; the language codes and key
				// are appended as they are.
				buffer1 = WebPageGet("https://translation.googleapis.com/language/translate/v2?key=" + apiKey + "&source=" + fromLang + "&target=" + toLang + "&q=" + Data.UrlEncode(buffer));
				// An empty reply returns the abbreviation-expanded text, not the original input.
				if (buffer1.Length == 0)
					return buffer;
				// Only a reply with both markers is parsed; any other reply, such as error text
				// from WebPageGet, goes through the shared clean-up below and is returned.
				if (buffer1.Contains("translations") && buffer1.Contains("translatedText"))
				{
					// Walks from the translatedText key to its colon and then to the opening quote
					// of its value.
					int pos = buffer1.IndexOf("translatedText");
					pos = buffer1.IndexOf(":", pos);
					pos = buffer1.IndexOf("\"", pos);
					string strBeg, buffer2;
					// Keeps everything after the opening quote, then cuts at the last double quote
					// left in the reply, which closes the value when no other quoted text follows;
					// e.g. 'Hola"}]}}' yields 'Hola'.
					buffer2 = Strings.MidZ(buffer1, pos + 1, buffer1.Length);
					pos = buffer2.LastIndexOf("\"");
					buffer2 = Strings.MidZ(buffer2, 0, pos);
					// The value goes through Strings.JavaScriptDecode to turn its JSON escapes
					// back into text.
					buffer1 = Strings.JavaScriptDecode(buffer2);
					// Full-width brackets in the output are mapped to ASCII ones so the bracket
					// checks below can see them.
					if (buffer1.Contains("（"))
						buffer1=buffer1.Replace("（", "(");
					if (buffer1.Contains("）"))
						buffer1 = buffer1.Replace("）", ")");
					// Repairs an unclosed '('. If the source did not end with ')', known tags such
					// as '(FC' or '(Y/N' are closed first, and a ')' is appended only if none
					// appeared. If the source did end with ')', a ')' is appended directly.
					if (buffer1.Contains("(") && !buffer1.Contains(")"))
					{
						if (!buffer.EndsWith(")"))
						{
							buffer1 = buffer1.Replace("(FC", "(FC)").Replace("(LC", "(LC)").Replace("(SC", "(SC)").Replace("(Y/N", "(Y/N)");
							if (!buffer1.Contains(")"))
								buffer1 += ")";
						}
						else
							buffer1 += ")";
					}
					// If the output lost all brackets, the source's (FC), (SC) or (LC) tag is
					// appended with a space; e.g. source 'Amount (LC)' translated to 'Betrag'
					// becomes 'Betrag (LC)'.
					if (buffer.Contains("(FC)") && !buffer1.Contains("("))
						buffer1 += " (FC)";
					if (buffer.Contains("(SC)") && !buffer1.Contains("("))
						buffer1 += " (SC)";
					if (buffer.Contains("(LC)") && !buffer1.Contains("("))
						buffer1 += " (LC)";
					// When the output kept a bracketed block but changed its text, the block found
					// by Strings.FindBlock is replaced with the source tag, so a translated
					// '(Lokal)' becomes '(LC)'.
					if (buffer.Contains("(LC)") && !buffer1.Contains("(LC)") && Strings.FindBlock("(", ")", ref buffer1, out strBeg, out buffer2))
						buffer1=buffer1.Replace(strBeg, "(LC)");
					if (buffer.Contains("(SC)") && !buffer1.Contains("(SC)") && Strings.FindBlock("(", ")", ref buffer1, out strBeg, out buffer2))
						buffer1 = buffer1.Replace(strBeg, "(SC)");
					if (buffer.Contains("(FC)") && !buffer1.Contains("(FC)") && Strings.FindBlock("(", ")", ref buffer1, out strBeg, out buffer2))
						buffer1 = buffer1.Replace(strBeg, "(FC)");
					// Handles a translation that turned both placeholders into %%1. Each %%1 is
					// three characters, so a drop of more than 3 when they are removed means at
					// least two occurrences: '%%1 of %%1' drops 6 and becomes '%%1 of %%2'.
					if ((buffer.Contains("%%2") && buffer1.Contains("%%1") && !buffer1.Contains("%%2")) && (buffer1.Length - buffer1.Replace("%%1","").Length > 3))
						buffer1 = Strings.ReplaceLast(buffer1, "%%1", "%%2");
					// An unclosed '[' gets a closing ']' appended.
					if (buffer1.Contains("[") && !buffer1.Contains("]"))
						buffer1 += "]";
				}
			}
			else
			{
				// An empty key is replaced with the app id written in this method.
				if (apiKey.Trim().Length == 0)
					apiKey = "YOUR_MICROSOFT_TRANSLATOR_APP_ID";
				// Requests the callback-wrapped form, so a valid reply looks like
				// mycallback("text"); language codes are lower-cased here but not in the other
				// branch.
				buffer1 = WebPageGet("https://api.microsofttranslator.com/V2/Ajax.svc/Translate?oncomplete=mycallback&appId=" + apiKey + "&from=" + fromLang.ToLower() + "&to=" + toLang.ToLower() + "&text=" + Strings.UrlEncode(buffer));
				if (buffer1.Length == 0)
					return buffer;
				// A reply without the callback wrapper is returned as it is and skips the shared
				// clean-up.
				if (!buffer1.Contains("mycallback("))
					return buffer1;
				// Strips the wrapper, e.g. 'mycallback("Hallo");' becomes 'Hallo'.
				buffer1 = buffer1.Replace("mycallback(\"", "").Replace("\");", "");
			}
			// Shared clean-up for both branches: the U+FEFF byte order mark is removed and
			// zero-width spaces become ordinary spaces.
			buffer1 = buffer1.Replace(Convert.ToChar(65279).ToString(), "");
			buffer1 = buffer1.Replace("\u200B", " ");
			buffer1 = buffer1.Replace(">", ">");
			// Runs only when the source had %-style placeholders, and brings the variants found in
			// the output back to %%1, %%2 and %%3 in order of appearance.
			if ((buffer.Contains("%%") || buffer.Contains("% %")))
			{
				// Each ReplaceFirst numbers the next occurrence, so '% % and % %' becomes '%%1 and
				// %%2'; at most three of each variant are renumbered.
				buffer1 = Strings.ReplaceFirst(buffer1, "% %", "%%1");
				buffer1 = Strings.ReplaceFirst(buffer1, "% %", "%%2");
				buffer1 = Strings.ReplaceFirst(buffer1, "% %", "%%3");
				// Removes a space after %%, so '%% 1' becomes '%%1'.
				buffer1 = buffer1.Replace("%% ", "%%");
				// %value%, %%d and %%s forms are renumbered the same way, and each variant starts
				// again at %%1.
				buffer1 = Strings.ReplaceFirst(buffer1, "%value%", "%%1");
				buffer1 = Strings.ReplaceFirst(buffer1, "%value%", "%%2");
				buffer1 = Strings.ReplaceFirst(buffer1, "%value%", "%%3");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%d", "%%1");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%d", "%%2");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%d", "%%3");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%s", "%%1");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%s", "%%2");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%s", "%%3");
				// A single % with no %% anywhere in the output is taken as the first placeholder.
				if (buffer1.Contains("%") && !buffer1.Contains("%%"))
					buffer1 = Strings.ReplaceFirst(buffer1, "%", "%%1");
				// Collapses '%%1 1' and '%%2 2' into a single placeholder and joins '% 1' into
				// '%%1'.
				buffer1 = Strings.ReplaceFirst(buffer1, "%%1 1", "%%1");
				buffer1 = Strings.ReplaceFirst(buffer1, "%%2 2", "%%2");
				buffer1 = Strings.ReplaceFirst(buffer1, "% 1", "%%1");
				// A bare %% left at the very end becomes %%1.
				if (buffer1.EndsWith("%%"))
					buffer1 = Strings.ReplaceLast(buffer1, "%%", "%%1");
			}
			// If the source used single backslashes but the output shows a doubled pair, the first
			// doubled pair is collapsed back to one.
			if ((buffer.Contains("\\") && !buffer.Contains("\\\\") && buffer1.Contains("\\\\")))
				buffer1 = Strings.ReplaceFirst(buffer1, "\\\\", "\\");
			// Escaped slashes that the source never had are turned into plain '/'.
			if ((!buffer.Contains("\\/") && buffer1.Contains("\\/")))
				buffer1 = buffer1.Replace("\\/", "/");
			if ((buffer1.Contains("\\u000")))
			{
				if (buffer.Contains("\n") || buffer.Contains("\r"))
				{
					buffer1 = buffer1.Replace("\\u000a", "\n");
					buffer1 = buffer1.Replace("\\u000d", "\r");
				}
				else
				{
					buffer1 = buffer1.Replace("\\u000a", " ");
					buffer1 = buffer1.Replace("\\u000d", " ");


				}
			}
			// Literal backslash-r backslash-n sequences become a real CRLF whatever the source
			// contained.
			if ((buffer1.Contains("\\r\\n")))
				buffer1 = buffer1.Replace("\\r\\n", "\r\n");

			return buffer1;
		}
		/// <summary>
		/// Reads the Certificate value stored under the local machine registry key named after the
		/// project; a missing or empty value, or any exception while reading, yields an empty
		/// string.
		/// </summary>
		public static string CertificateNameGet()
		{
			try
			{
				string certificateName;
				if ((WinRegistry.RegFind(WinRegistry.RegCatetory.Local_Machine, "Software\\" + galrarix.Core.environment.projectName, "Certificate", out certificateName, "")) && (!string.IsNullOrEmpty(certificateName)))
					return certificateName;
				return "";
			}
			catch
			{
				return "";
			}
		}
		/// <summary>
		/// Searches the LocalMachine stores in the fixed order My, Root, TrustedPublisher,
		/// CertificateAuthority and stops at the first store where certDetails selects a
		/// certificate; false when none does or certDetails is empty.
		/// </summary>
		public static bool CertificateServerSet(System.ServiceModel.Security.X509CertificateRecipientServiceCredential serverCredential, string certDetails)
		{
			if (string.IsNullOrEmpty(certDetails))
				return false;
			if (CertificateServerSet(serverCredential, StoreName.My, certDetails))
				return true;
			if (CertificateServerSet(serverCredential, StoreName.Root, certDetails))
				return true;
			if (CertificateServerSet(serverCredential, StoreName.TrustedPublisher, certDetails))
				return true;
			if (CertificateServerSet(serverCredential, StoreName.CertificateAuthority, certDetails))
				return true;
			return false;
		}
		/// <summary>
		/// Tries certDetails against six search criteria in turn, from thumbprint and serial number
		/// to issuer and subject names. SetCertificate throws when its search finds no suitable
		/// certificate, so each failure is caught and the next criterion is tried. The first call
		/// that does not throw wins, so a value that matches as a thumbprint is never tried as a
		/// subject name.
		/// </summary>
		public static bool CertificateServerSet(System.ServiceModel.Security.X509CertificateRecipientServiceCredential serverCredential, StoreName storeName, string certDetails)
		{
			if (string.IsNullOrEmpty(certDetails))
				return false;

			try
			{
				serverCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindByThumbprint, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				serverCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindBySerialNumber, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				serverCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindByIssuerName, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				serverCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindByIssuerDistinguishedName, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				serverCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindBySubjectDistinguishedName, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				serverCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindBySubjectName, certDetails);
				return true;
			}
			catch
			{
			}
			return false;
		}
		/// <summary>
		/// Client-side counterpart of CertificateServerSet, with the same store order, applied to
		/// the initiator credential.
		/// </summary>
		public static bool CertificateClientSet(System.ServiceModel.Security.X509CertificateInitiatorClientCredential clientCredential, string certDetails)
		{
			if (string.IsNullOrEmpty(certDetails))
				return false;
			if (CertificateClientSet(clientCredential, StoreName.My, certDetails))
				return true;
			if (CertificateClientSet(clientCredential, StoreName.Root, certDetails))
				return true;
			if (CertificateClientSet(clientCredential, StoreName.TrustedPublisher, certDetails))
				return true;
			if (CertificateClientSet(clientCredential, StoreName.CertificateAuthority, certDetails))
				return true;
			return false;
		}
		/// <summary>
		/// Same probing as the server version, except that issuer distinguished name is tried
		/// before issuer name here; the order matters only when a value could match under both.
		/// </summary>
		public static bool CertificateClientSet(System.ServiceModel.Security.X509CertificateInitiatorClientCredential clientCredential, StoreName storeName, string certDetails)
		{
			if (string.IsNullOrEmpty(certDetails))
				return false;
			try
			{
				clientCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindByThumbprint, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				clientCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindBySerialNumber, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				clientCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindByIssuerDistinguishedName, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				clientCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindByIssuerName, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				clientCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindBySubjectDistinguishedName, certDetails);
				return true;
			}
			catch
			{
			}
			try
			{
				clientCredential.SetCertificate(StoreLocation.LocalMachine, storeName, X509FindType.FindBySubjectName, certDetails);
				return true;
			}
			catch
			{
			}
			return false;
		}
		/// <summary>
		/// Decides whether the program may touch the path under the web security rules. When
		/// raiseError is true a refusal throws instead of returning false, and the message is
		/// prefixed with the instance id when one is set.
		/// </summary>
		public static bool FolderAccessAllowedGlobal(string path, bool raiseError)
		{
			// At level 1 or higher both the plain and the secure allowed-folder settings must be
			// filled; if either is empty, every path is refused before any folder comparison.
			if (App.webSecurityLevel >= 1) //Web Host Security
			{
				if (App.allowServerSideFolder.Length == 0 || App.allowServerSideSecureFolder.Length == 0)
				{
					if (raiseError)
					{
						string error = "Access denied to path " + path + "\r\n" + "These permissions are set in Site Setup / Product Settings / System / (Secured Folder and Scheduler Files in Folder)";
						if (App.instance.idNo.Length > 0)
							throw new Exception("Instance: " + App.instance.idNo + " - " + error);
						else
							throw new Exception(error);
					}
					else
						return false;
				}
			}
			// These checks run at every security level; the level only decides whether empty
			// settings refuse outright. A path passes when either list allows it.
			if (Files.FolderAccessAllowed(App.instance.idNo,path, App.allowServerSideFolder,true, false))
				return true;
			if (Files.FolderAccessAllowed(App.instance.idNo,path, App.allowServerSideSecureFolder, true, false))
				return true;

			if (raiseError)
			{
				string error = "Access denied to path " + path + "\r\n" + "These permissions are set in Site Setup / Product Settings / System / (Secured Folder and Scheduler Files in Folder)";
				if (App.instance.idNo.Length > 0)
					throw new Exception("Instance: " + App.instance.idNo + " - " + error);
				else
					throw new Exception(error);
			}
			else
				return false;
		}
		/// <summary>
		/// Reads the full command line of a running process through a WMI query on its process id
		/// and returns the first row; an empty string comes back when the query throws or returns
		/// no row.
		/// </summary>
		public static string ProcessCommandLineGet(Process process)
		{
			try
			{
				using (var searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
				using (var objects = searcher.Get())
				{
					foreach (var pro in objects)
					{
						return Strings.FormatObject(pro["CommandLine"]);
					}
				}
			}
			catch
			{
			}
			return "";
		}
		/// <summary>
		/// Scheduler task names include the instance code when an instance is active, so the same
		/// task in two instances gets two names; e.g. instance code 'B2' and task 'Nightly' give
		/// 'B2=Nightly'.
		/// </summary>
		public static string TaskCodeUniqueWithInstance(TaskItem taskItem)
		{
			if (App.instance.Active())
				return App.instance.code + "=" + taskItem.codeUnique;
			return taskItem.codeUnique;
		}
		/// <summary>
		/// Removes every scheduler entry this task may have, one per trigger with a code, named
		/// 'Jalranex\&lt;instance=task&gt;.&lt;trigger code&gt;'. Triggers without a code are
		/// skipped, as WindowsSchedulerSave never registers them. The deletion itself is done by
		/// galrarix.Eval.Library.
		/// </summary>
		public static void WindowsSchedulerDelete(TaskItem taskItem)
		{
			string buffer1;
			List<string> taskList = new List<string>();
			foreach (TaskTriggerItem trigger in taskItem.tiggers.items)
			{
				if (trigger.code.Length != 0)
				{
					string taskCode = TaskCodeUniqueWithInstance(taskItem) + "." + trigger.code;
					taskList.Add("Jalranex\\" + taskCode);
				}
			}
			// SchedulerTaskDelete receives the application folder, not the executable path.
			buffer1 = Path.GetDirectoryName(ApplicationsGetLocation());
			galrarix.Eval.Library library = new galrarix.Eval.Library();
			library.SchedulerTaskDelete(buffer1, taskList);
		}
		/// <summary>
		/// Rebuilds a task's Windows scheduler entries: the existing ones are deleted first, then
		/// one entry is created per enabled trigger. Each entry runs the application with a /task
		/// argument and carries the trigger's schedule as key/value parameters, which
		/// galrarix.Eval.Library.SchedulerTaskCreate turns into a scheduled task.
		/// </summary>
		public static void WindowsSchedulerSave(TaskItem taskItem, string runWinTaskUserNameResolved, string runWinTaskUserPwdResolved, string options)
		{
			string buffer1, buffer2;
			try
			{
				// Deletion always comes first and its errors are ignored, so renamed or removed
				// triggers do not remain; a disabled task ends up with no entries at all.
				WindowsSchedulerDelete(taskItem);
			}
			catch { }
			if (!taskItem.enabled)
				return;

			string svctaskCodeUnique = "";
			// An options string such as '<ServiceCode:ABC/>' supplies a service code that is added
			// to every trigger's command line.
			if ((options.Length > 0) && (Strings.FindBlock("<ServiceCode:", "/>", ref options, out buffer2, out buffer1)))
				svctaskCodeUnique = buffer1;

			foreach (TaskTriggerItem trigger in taskItem.tiggers.items)
			{
				// Triggers that are disabled, lack a code, or have no type are not registered.
				if (!trigger.enabled || trigger.code.Length == 0)
					continue;
				if (trigger.TypeGet() == TaskTriggerItem.Type.None)
					continue;

				// The entry name is unique per instance, task and trigger, e.g. 'B2=Nightly.T1' in
				// the Jalranex folder.
				string taskCode = TaskCodeUniqueWithInstance(taskItem)+ "." + trigger.code;
				string taskPath = "Jalranex";
				string taskDesciption = "";
				string taskAuthor = taskItem.author;
				string taskSourceName = "Jalranex:" + App.instance.code;
				string taskSourceType = "";
				string taskSourceID = "";
				DateTime taskStartTime = DateTime.Now;
				string appName = galrarix.Library.Misc.ApplicationsGetLocation();
				// Example result: '/instance:B2 /task "Nightly" "service:ABC"' when an instance is
				// active and a service code was given; the /instance prefix is added last so that
				// it ends up first.
				string taskCommandLine = "/task \"" + taskItem.codeUnique + "\"";
				if (svctaskCodeUnique.Length > 0)
					taskCommandLine += " \"service:" + svctaskCodeUnique + "\"";
				// If the instance check throws, the command line simply has no /instance prefix.
				try
				{
					if (App.instance.Active())
						taskCommandLine = "/instance:" + App.instance.code + " " + taskCommandLine;
				}
				catch
				{
				}
				// For tasks that refresh the user in RunAs or Editor mode, a token is appended as
				// hex: the result of Data.EncryptTripleDES on 'SL' plus the task code together
				// with the task's runAsToken.
				if (taskItem.security.refreshUserMode.Contains("[RunAs]") || taskItem.security.refreshUserMode.Contains("[Editor]"))
					taskCommandLine += " \"user:TUH=" + Data.StringToHex(Data.EncryptTripleDES("SL" + taskItem.codeUnique, taskItem.security.runAsToken)) + "\"";
				if (taskItem.overrideLanguage != null && taskItem.overrideLanguage.Length > 0)
					taskCommandLine+= " \"language:" + taskItem.overrideLanguage + "\"";
				// Working directory: the user's Documents folder when no default folder is set,
				// the folder itself when it is a literal path, and a scheduler folder under
				// AppData when the value contains braces or an _Expression( call and so is not a
				// usable path here.
				string taskWorkingDirectory = Directory.GetCurrentDirectory();
				if (taskItem.folderDefault.Length == 0)
				{
					taskWorkingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				}
				else if (!taskItem.folderDefault.Contains("{") && !taskItem.folderDefault.Contains("_Expression("))
				{
					taskWorkingDirectory = taskItem.folderDefault;
				}
				else
				{
					taskWorkingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Jalranex\\Scheduler\\";
					Files.FolderEnsureExists(taskWorkingDirectory);
				}
				// A chosen folder that does not exist falls back to the same AppData folder, which
				// is created if needed.
				if (!Files.FolderExists(taskWorkingDirectory))
				{
					taskWorkingDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Jalranex\\Scheduler\\";
					Files.FolderEnsureExists(taskWorkingDirectory);
				}
				List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
				// Each trigger type adds its own parameter group; a '.New' key opens the group and
				// the schedule values follow.
				switch (trigger.TypeEnum)
				{
					// Event triggers take the log from attributes and the source and event id from
					// the trigger parameters, which are empty when missing.
					case TaskTriggerItem.Type.WindowsEvent:

						parameters.Add(new KeyValuePair<string, string>("Trigger.Event.New", ""));
						parameters.Add(new KeyValuePair<string, string>("Trigger.Event.Log", trigger.attributes));
						parameters.Add(new KeyValuePair<string, string>("Trigger.Event.Source", trigger.parameters.FindValue("_EventSource","")));
						parameters.Add(new KeyValuePair<string, string>("Trigger.Event.ID", trigger.parameters.FindValue("_EventID", "")));
						break;

					case TaskTriggerItem.Type.OnTime:

						parameters.Add(new KeyValuePair<string, string>("Trigger.Time.New", ""));
						break;

					// recurEvery is the interval in days for Daily and in weeks for Weekly.
					case TaskTriggerItem.Type.Daily:

						parameters.Add(new KeyValuePair<string, string>("Trigger.Daily.New", ""));
						parameters.Add(new KeyValuePair<string, string>("Trigger.Daily.DaysInterval", trigger.recurEvery.ToString()));
						break;

					case TaskTriggerItem.Type.Weekly:

						parameters.Add(new KeyValuePair<string, string>("Trigger.Weekly.New", ""));
						parameters.Add(new KeyValuePair<string, string>("Trigger.Weekly.WeeksInterval", trigger.recurEvery.ToString()));

						// Weekdays form a bit mask from Sunday = 1 to Saturday = 64; e.g.
						// '[Mon][Fri]' gives 2 | 32 = 34. With no day tags the mask stays 0.
						int dayOfWeek = 0;
						if (trigger.attributes.Contains("[Sun]"))
							dayOfWeek = 1;
						if (trigger.attributes.Contains("[Mon]"))
							dayOfWeek = dayOfWeek | 2;
						if (trigger.attributes.Contains("[Tue]"))
							dayOfWeek = dayOfWeek | 4;
						if (trigger.attributes.Contains("[Wed]"))
							dayOfWeek = dayOfWeek | 8;
						if (trigger.attributes.Contains("[Thu]"))
							dayOfWeek = dayOfWeek | 16;
						if (trigger.attributes.Contains("[Fri]"))
							dayOfWeek = dayOfWeek | 32;
						if (trigger.attributes.Contains("[Sat]"))
							dayOfWeek = dayOfWeek | 64;

						parameters.Add(new KeyValuePair<string, string>("Trigger.Weekly.DaysOfWeek", dayOfWeek.ToString()));
						break;

					case TaskTriggerItem.Type.Monthly:

						// Months form a bit mask from January = 1 to December = 2048; e.g.
						// '[M01][M07]' gives 1 | 64 = 65.
						int monthOfYear = 0;
						if (trigger.attributes.Contains("[M01]"))
							monthOfYear = 1;
						if (trigger.attributes.Contains("[M02]"))
							monthOfYear = monthOfYear | 2;
						if (trigger.attributes.Contains("[M03]"))
							monthOfYear = monthOfYear | 4;
						if (trigger.attributes.Contains("[M04]"))
							monthOfYear = monthOfYear | 8;
						if (trigger.attributes.Contains("[M05]"))
							monthOfYear = monthOfYear | 16;
						if (trigger.attributes.Contains("[M06]"))
							monthOfYear = monthOfYear | 32;
						if (trigger.attributes.Contains("[M07]"))
							monthOfYear = monthOfYear | 64;
						if (trigger.attributes.Contains("[M08]"))
							monthOfYear = monthOfYear | 128;
						if (trigger.attributes.Contains("[M09]"))
							monthOfYear = monthOfYear | 256;
						if (trigger.attributes.Contains("[M10]"))
							monthOfYear = monthOfYear | 512;
						if (trigger.attributes.Contains("[M11]"))
							monthOfYear = monthOfYear | 1024;
						if (trigger.attributes.Contains("[M12]"))
							monthOfYear = monthOfYear | 2048;

						// No month tag means every month: 4095 has all twelve month bits set.
						if (monthOfYear == 0)
							monthOfYear = 4095;

						// [ModeOn] selects the weekday-of-week-N form; otherwise fixed days of the
						// month are used.
						if (trigger.attributes.Contains("[ModeOn]"))
						{
							parameters.Add(new KeyValuePair<string, string>("Trigger.MonthlyDOW.New", ""));
							parameters.Add(new KeyValuePair<string, string>("Trigger.MonthlyDOW.MonthsOfYear", monthOfYear.ToString()));

							// Weeks of the month are masked from first = 1 to last = 16,
							// defaulting to the first week when none is tagged.
							int weekOfMonth = 0;
							if (trigger.attributes.Contains("[OnFirst]"))
								weekOfMonth = 1;
							if (trigger.attributes.Contains("[OnSecond]"))
								weekOfMonth = weekOfMonth | 2;
							if (trigger.attributes.Contains("[OnThird]"))
								weekOfMonth = weekOfMonth | 4;
							if (trigger.attributes.Contains("[OnFourth]"))
								weekOfMonth = weekOfMonth | 8;
							if (trigger.attributes.Contains("[OnLast]"))
								weekOfMonth = weekOfMonth | 16;
							if (weekOfMonth == 0)
								weekOfMonth = 1;
							parameters.Add(new KeyValuePair<string, string>("Trigger.MonthlyDOW.WeeksOfMonth", weekOfMonth.ToString()));

							// Weekdays use the same 1 to 64 mask as the weekly trigger but with
							// 'On' tags, defaulting to Sunday (1) when none is tagged.
							int dayOfWeekMV = 0;
							if (trigger.attributes.Contains("[OnSun]"))
								dayOfWeekMV = 1;
							if (trigger.attributes.Contains("[OnMon]"))
								dayOfWeekMV = dayOfWeekMV | 2;
							if (trigger.attributes.Contains("[OnTue]"))
								dayOfWeekMV = dayOfWeekMV | 4;
							if (trigger.attributes.Contains("[OnWed]"))
								dayOfWeekMV = dayOfWeekMV | 8;
							if (trigger.attributes.Contains("[OnThu]"))
								dayOfWeekMV = dayOfWeekMV | 16;
							if (trigger.attributes.Contains("[OnFri]"))
								dayOfWeekMV = dayOfWeekMV | 32;
							if (trigger.attributes.Contains("[OnSat]"))
								dayOfWeekMV = dayOfWeekMV | 64;
							if (dayOfWeekMV == 0)
								dayOfWeekMV = 1;
							parameters.Add(new KeyValuePair<string, string>("Trigger.MonthlyDOW.DaysOfWeek", dayOfWeekMV.ToString()));
						}
						else
						{
							parameters.Add(new KeyValuePair<string, string>("Trigger.Monthly.New", ""));
							parameters.Add(new KeyValuePair<string, string>("Trigger.Monthly.MonthsOfYear", monthOfYear.ToString()));

							// Day tags '[D01]' to '[D31]' become a comma list, e.g. '[D05][D20]'
							// gives '5,20'; with no day tag and no [DLast], the first day is used.
							int dayOfMonth = 0;
							string dayOfMonthCSV = "";
							for (int day = 1; day <= 31; day++)
							{
								if (trigger.attributes.Contains("[D" + day.ToString("00") + "]"))
								{
									dayOfMonth = dayOfMonth + 1;
									if (dayOfMonthCSV.Length > 0)
										dayOfMonthCSV += ",";
									dayOfMonthCSV += day.ToString();
								}
							}
							if (dayOfMonthCSV.Length == 0 && !trigger.attributes.Contains("[DLast]"))
							{
								dayOfMonthCSV = "1";
							}
							parameters.Add(new KeyValuePair<string, string>("Trigger.Monthly.DaysOfMonth", dayOfMonthCSV));
							// [DLast] is sent as a separate flag, so '[D15][DLast]' runs on the
							// 15th and on the last day.
							if (trigger.attributes.Contains("[DLast]"))
								parameters.Add(new KeyValuePair<string, string>("Trigger.Monthly.RunOnLastDayOfMonth", "1"));
							else
								parameters.Add(new KeyValuePair<string, string>("Trigger.Monthly.RunOnLastDayOfMonth", "0"));
						}
						break;
				}
				// A year above 100 filters out an unset DateTime, whose year is 1, so only real
				// dates become boundaries.
				if (trigger.startOn.Year > 100)
					parameters.Add(new KeyValuePair<string, string>("Trigger.StartBoundary", Strings.FormatObject(trigger.startOn)));
				if (trigger.expireOnEnabled)
				{
					if (trigger.expireOn.Year > 100)
						parameters.Add(new KeyValuePair<string, string>("Trigger.EndBoundary", Strings.FormatObject(trigger.expireOn)));
				}
				// Delay, time limit and repeat interval are sent in seconds and only when
				// positive.
				if (trigger.delayTaskForSeconds > 0)
				{
					parameters.Add(new KeyValuePair<string, string>("Trigger.DelayTaskForSeconds", Strings.FormatObject(trigger.delayTaskForSeconds)));
				}
				if (trigger.stopTaskIfLongerThanSeconds > 0)
				{
					parameters.Add(new KeyValuePair<string, string>("Trigger.StopTaskIfLongerThanSeconds", Strings.FormatObject(trigger.stopTaskIfLongerThanSeconds)));
				}
				if (trigger.repeatTaskEverySeconds > 0)
				{
					parameters.Add(new KeyValuePair<string, string>("Trigger.RepeatTaskEverySeconds", Strings.FormatObject(trigger.repeatTaskEverySeconds)));
				}
				// Logon settings are sent only when the task should run whether or not the user is
				// logged on, so RunOnlyIfLoggedOn always carries the negated flag, false, here.
				if (taskItem.runWhetherUserLoggedOnOrNot)
				{
					parameters.Add(new KeyValuePair<string, string>("Trigger.RunOnlyIfLoggedOn", Strings.FormatObject(!taskItem.runWhetherUserLoggedOnOrNot)));

					if (taskItem.runOptionMode.Trim().Length > 0)
						parameters.Add(new KeyValuePair<string, string>("Trigger.LogonType", taskItem.runOptionMode));
					if ((taskItem.runOptionUser.Trim().Length > 0) && (!taskItem.runOptionMode.Contains("S4U"))) //S4U forces us to use current user name
						parameters.Add(new KeyValuePair<string, string>("Trigger.UserId", taskItem.runOptionUser));
					// The resolved account name and password supplied by the caller are used only
					// in UseThisUserAcc mode.
					if (taskItem.runOptionMode.Equals("UseThisUserAcc"))
					{
						parameters.Add(new KeyValuePair<string, string>("Trigger.UseThisUserAcc", runWinTaskUserNameResolved));
						parameters.Add(new KeyValuePair<string, string>("Trigger.UseThisUserAccPwd", runWinTaskUserPwdResolved));
					}
				}
				if (taskItem.runWithHighestPrivileges)
					parameters.Add(new KeyValuePair<string, string>("Trigger.RunLevel", Strings.FormatObject(taskItem.runWithHighestPrivileges)));
				// Trigger.Add ends the parameter list and must come last, after all settings of
				// this trigger.
				parameters.Add(new KeyValuePair<string, string>("Trigger.Add", ""));
				buffer2 = Path.GetDirectoryName(galrarix.Library.Misc.ApplicationsGetLocation());

				galrarix.Eval.Library library = new galrarix.Eval.Library();
				// One scheduler entry is created per trigger, each with the start time taken at
				// the top of its loop pass.
				library.SchedulerTaskCreate(buffer2, taskCode, taskPath, taskDesciption, taskAuthor, taskSourceName, taskSourceType, taskSourceID, taskStartTime, appName, taskCommandLine, taskWorkingDirectory, parameters);
			}
		}
		/// <summary>
		/// Puts text on the Windows clipboard, clearing it first. The three SetText calls each
		/// overwrite the previous content, and every failure is swallowed, so the method never
		/// throws even if the clipboard is busy or the calling thread cannot use it.
		/// </summary>
		public static void ClipBoard(string buffer)
		{
			try
			{
				System.Windows.Forms.Clipboard.Clear();
			}
			catch
			{
			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(buffer);
			}
			catch
			{

			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(buffer, System.Windows.Forms.TextDataFormat.Text);
			}
			catch
			{
			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(buffer, System.Windows.Forms.TextDataFormat.UnicodeText);
			}
			catch
			{
			}
		}
		/// <summary>
		/// Marks a tree node with an underlined 8.5 pt Arial font; a new Font object is created on
		/// each call.
		/// </summary>
		public static void ExtensionNodeSet(TreeNode node)
		{
			node.NodeFont = new Font("Arial", 8.5f, FontStyle.Underline);
		}
		/// <summary>
		/// Creates a shortcut through galrarix.Eval.Library; any exception is reported as false
		/// with no detail. The overload below passes an empty icon location.
		/// </summary>
		public static bool CreateDesktopShortCut(string title, string comments, string appdir, string arguments,string iconLocation)
		{
			try
			{
				galrarix.Eval.Library library = new galrarix.Eval.Library();
				library.CreateShortCut(title, comments, appdir, arguments, iconLocation);
				library = null;
				return true;
			}
			catch
			{
				return false;
			}
		}
		public static bool CreateDesktopShortCut(string title, string comments, string appdir, string arguments)
		{
			try
			{
				galrarix.Eval.Library library = new galrarix.Eval.Library();
				library.CreateShortCut(title, comments, appdir, arguments,"");
				library = null;
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Runs the Word export in galrarix.Eval.Library with the current instance id and returns
		/// its status text unchanged, or the exception message if the call throws.
		/// </summary>
		public static string WordExportWithStatusMessage(string inFileName, string inFilePassword, string outFileName, string[] setValues, 
			bool visible, bool isWindowsService, bool saveFile)
		{
			try
			{
				galrarix.Eval.Library library = new galrarix.Eval.Library();
				return library.WordExport(inFileName, inFilePassword, outFileName, setValues, visible, isWindowsService, saveFile, App.instance.idNo);
			}
			catch(Exception error)
			{
				return error.Message;
			}
		}
		/// <summary>
		/// Excel export reduced to success or failure: the library returns an empty string on
		/// success, and any other text or an exception gives false.
		/// </summary>
		public static bool ExcelExport(string inFileName, string inFileNamePwd, string outFileName, string sheetName, string sheetNameActiveSet,
			string[] setValues, string userName, string password, bool doCalculate, bool detachSLFormulas, bool loadAddIn, bool visible, bool isWindowsService, bool saveFile, string slMacro)
		{
			try
			{
				galrarix.Eval.Library library = new galrarix.Eval.Library();
				if (library.ExcelExport(inFileName,inFileNamePwd,outFileName,sheetName,sheetNameActiveSet, setValues,
					userName,password,doCalculate,detachSLFormulas, loadAddIn,visible,isWindowsService,saveFile,App.instance.idNo,slMacro).Length==0)
					return true;
				return false;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Same call as ExcelExport, but returns the library's status text, empty meaning success,
		/// or the exception message.
		/// </summary>
		public static string ExcelExportWithStatusMessage(string inFileName, string inFileNamePwd, string outFileName, string sheetName, string sheetNameActiveSet,
			string[] setValues, string userName, string password, bool doCalculate, bool detachSLFormulas, bool loadAddIn, bool visible, bool isWindowsService, bool saveFile, string slMacro)
		{
			try
			{
				galrarix.Eval.Library library = new galrarix.Eval.Library();
				return library.ExcelExport(inFileName, inFileNamePwd, outFileName, sheetName, sheetNameActiveSet,
					setValues, userName, password, doCalculate, detachSLFormulas, loadAddIn, visible, isWindowsService, saveFile, App.instance.idNo, slMacro);
			}
			catch (Exception error)
			{
				return error.Message;
			}
		}
		/// <summary>
		/// Combines both forms: errorMessage always receives the status or exception text, and the
		/// return value is true only when that text is empty.
		/// </summary>
		public static bool ExcelExport(string inFileName, string inFileNamePwd, string outFileName, string sheetName, string sheetNameActiveSet,
			string[] setValues, string userName, string password, bool doCalculate, bool detachSLFormulas, bool loadAddIn, bool visible, bool isWindowsService, bool saveFile, string slMacro, out string errorMessage)
		{
			try
			{
				galrarix.Eval.Library library = new galrarix.Eval.Library();
				errorMessage = library.ExcelExport(inFileName, inFileNamePwd, outFileName, sheetName, sheetNameActiveSet,
					setValues, userName, password, doCalculate, detachSLFormulas, loadAddIn, visible, isWindowsService, saveFile, App.instance.idNo,slMacro);
				return errorMessage.Length == 0;
			}
			catch (Exception error)
			{
				errorMessage = error.Message;
				return false;
			}
		}
		public static bool MicrosoftOfficeCreate()
		{
			try
			{
				//	Method belokw will create the 2 office client side desktop folders if they are not there
				//	which is needed for 32 and 64 bit systems as offices need it
				string windowsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows);
				//	No Windows folder (Mono off Windows): no system profile for Office
				if (windowsFolder.Length == 0)
					return true;
				string folderPath = "";
				// Both the SysWOW64 and the System32 system profile Desktop folders are ensured; a
				// failure on either one makes the method return false.
				folderPath = windowsFolder+"\\SysWOW64\\config\\systemprofile\\Desktop";
				if (!Directory.Exists(folderPath))
					Files.FolderEnsureExists(folderPath);
				folderPath = windowsFolder + "\\System32\\config\\systemprofile\\Desktop";
				if (!Directory.Exists(folderPath))
					Files.FolderEnsureExists(folderPath);
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Returns only the folder of the application location, or an empty string when the
		/// executable was found in neither place.
		/// </summary>
		public static string ApplicationsGetLocationFolder()
		{
			string appName, appDir;
			if (ApplicationsGetLocation(out appName, out appDir))
				return appDir;
			return "";
		}
		/// <summary>
		/// Returns the folder plus the executable name, e.g. base folder 'C:\App\' gives
		/// 'C:\App\galrarix.Applications.exe'; empty when not found.
		/// </summary>
		public static string ApplicationsGetLocation()
		{
			string appName, appDir;
			if (ApplicationsGetLocation(out appName, out appDir))
				return appDir+appName;
			return "";
		}
		/// <summary>
		/// Looks for the main executable first in this process's base folder and then in the
		/// utilities folder from the saved client settings. The out values always hold the last
		/// folder tried, so callers that ignore the return value still get the settings folder when
		/// neither location has the file.
		/// </summary>
		public static bool ApplicationsGetLocation(out string appName, out string appDir)
		{
			appName = "galrarix.Applications.exe";
			appDir = AppDomain.CurrentDomain.BaseDirectory;
			// The folder is groomed so that folder and file name can be joined by plain
			// concatenation below.
			Files.FolderGroomWithSlash(ref appDir);
			if (File.Exists(appDir + appName))
				return true;

			galrarix.Client.Settings.Environment settings = new Client.Settings.Environment();
			settings.LoadSettings();

			appDir = settings.directory.applicationUtils;
			Files.FolderGroomWithSlash(ref appDir);
			if (File.Exists(appDir + appName))
				return true;
			return false;
		}
		/// <summary>
		/// Shorthand overloads: runAs and visible default to false.
		/// </summary>
		public static int Shell(string apps, string appsDir, string arguments, bool waitForExit, int timeOutSec)
		{
			return Shell(apps, appsDir, arguments, waitForExit, timeOutSec,false);
		}
		public static int Shell(string apps, string appsDir, string arguments, bool waitForExit, int timeOutSec, bool runAs)
		{
			return Shell(apps, appsDir, arguments, waitForExit, timeOutSec, runAs, false);
		}
		/// <summary>
		/// Starts a program and optionally waits for it. Each loop pass checks twice with 500 ms
		/// sleeps, so timeOutSec counts roughly in seconds: with 5 the process gets about 5
		/// seconds. The exit code is returned if it ended in time; -1 means it was not waited for
		/// or is still running, and the process is left running.
		/// </summary>
		public static int Shell(string apps, string appsDir, string arguments, bool waitForExit, int timeOutSec, bool runAs, bool visible)
		{
			Process process = new Process();
			process.StartInfo.FileName = apps;
			//	The shell finds a bare program name in the working directory on Windows; Mono looks only in the current directory and PATH
			foreach (string bare in new string[] { apps, apps + ".exe" })
				if (!string.IsNullOrEmpty(appsDir) && !Path.IsPathRooted(apps) && File.Exists(Path.Combine(appsDir, bare)))
					process.StartInfo.FileName = Path.Combine(appsDir, bare);
			process.StartInfo.WorkingDirectory = appsDir;
			process.StartInfo.Arguments = arguments;
			process.StartInfo.CreateNoWindow = !visible;
			// cmd.exe is started without the shell; other programs keep the runtime's default
			// UseShellExecute.
			if (apps.Equals("cmd.exe", StringComparison.OrdinalIgnoreCase))
			{
				process.StartInfo.UseShellExecute = false;
			}
			// The runas verb asks for elevation, which takes effect only when the shell starts the
			// program.
			if (runAs)
				process.StartInfo.Verb = "runas";
			if (!visible)
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			process.Start();
			if (waitForExit)
			{
				for (int i = 0; i < timeOutSec; i++)
				{
					if (process.HasExited)
						return process.ExitCode;
					Thread.Sleep(500);
					if (process.HasExited)
						return process.ExitCode;
					Thread.Sleep(500);
				}
			}
			return -1;
		}
		/// <summary>
		/// Starts a program with both output streams redirected and returns its error text, the
		/// non-zero exit code as a string, or an empty string on success or when it did not finish
		/// in time.
		/// </summary>
		public static string ShellWithErrors(string apps, string appsDir, string arguments, bool waitForExit, int timeOutSec, bool runAs, bool visible)
		{
			Process process = new Process();
			process.StartInfo.FileName = apps;
			process.StartInfo.WorkingDirectory = appsDir;
			process.StartInfo.Arguments = arguments;
			process.StartInfo.CreateNoWindow = !visible;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.UseShellExecute = false;
			process.EnableRaisingEvents = true;
			if (apps.Equals("cmd.exe", StringComparison.OrdinalIgnoreCase))
			{
				process.StartInfo.UseShellExecute = false;
			}
			if (runAs)
				process.StartInfo.Verb = "runas";
			if (!visible)
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			process.Start();
			// Standard output is read asynchronously so its pipe cannot fill while standard error
			// is read to the end below; no handler consumes those lines here.
			process.BeginOutputReadLine();
			try
			{
				// After a 200 ms pause, ReadToEnd blocks until the program closes its error
				// stream, normally at exit; any text found is returned at once as the result.
				using (StreamReader reader = process.StandardError)
				{
					System.Threading.Thread.Sleep(200);
					string error = reader.ReadToEnd();
					if (error != null && error.Length > 0)
						return error;
				}
			}
			catch
			{
			}
			if (waitForExit)
			{
				// Same roughly one-second polling as Shell; exit code 0 maps to an empty string,
				// while exit code 3 returns '3'.
				for (int i = 0; i < timeOutSec; i++)
				{
					if (process.HasExited)
						return process.ExitCode==0 ? "" : process.ExitCode.ToString();
					Thread.Sleep(500);
					if (process.HasExited)
						return process.ExitCode==0 ? "" : process.ExitCode.ToString();
					Thread.Sleep(500);
				}
			}
			return "";
		}
		/// <summary>
		/// Waits by default for up to 500 polls.
		/// </summary>
		public static int ApplicationsLaunchWithArgs(string arguments, bool waitforExitCode)
		{
			return ApplicationsLaunchWithArgs(arguments, waitforExitCode, 500);
		}
		/// <summary>
		/// Launches the main executable found by ApplicationsGetLocation with the given arguments.
		/// </summary>
		public static int ApplicationsLaunchWithArgs(string arguments, bool waitforExitCode, int loopCount)
		{
			string appName, appDir;
			ApplicationsGetLocation(out appName, out appDir);
			return ApplicationsLaunchWithArgs(appName, appDir, arguments, waitforExitCode, loopCount);
		}
		/// <summary>
		/// Launches the named program from the main application folder without waiting.
		/// </summary>
		public static int ApplicationsLaunchWithArgs(string apps, string arguments, bool runAs)
		{
			string appName, appDir;
			ApplicationsGetLocation(out appName, out appDir);
			return ApplicationsLaunchWithArgs(apps, appDir, arguments, false, 0,runAs);
		}
		public static int ApplicationsLaunchWithArgs(string apps, string appsDir, string arguments, bool waitforExitCode, int loopCount)
		{
			return ApplicationsLaunchWithArgs(apps, appsDir, arguments, waitforExitCode, loopCount, false);
		}
		/// <summary>
		/// Starts a program and optionally polls it every 100 ms for loopCount + 1 rounds, so the
		/// default 500 gives about 50 seconds; returns the exit code, or -1 when not waiting or
		/// still running.
		/// </summary>
		public static int ApplicationsLaunchWithArgs(string apps, string appsDir, string arguments, bool waitforExitCode, int loopCount, bool runAs)
		{
			Process process = new Process();
			// An empty program name together with an empty folder means the main executable.
			if (apps.Length == 0 && appsDir.Length == 0)
				ApplicationsGetLocation(out apps, out appsDir);
			// Mono starts the program natively: the folder needs its Unix form (no backslashes), and a bare program
			// name is looked for in the PATH only, not in the working directory as on Windows.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				appsDir = appsDir.Replace('\\', '/');
				if (!Path.IsPathRooted(apps)) apps = Path.Combine(appsDir, apps);
			}
			process.StartInfo.FileName = apps;
			process.StartInfo.WorkingDirectory = appsDir;
			// The program's own executables get the current instance id as a leading /instance:
			// argument unless the arguments already carry one, so the child process works on the
			// same instance.
			if (apps.Contains("galrarix.Applications") || apps.Contains("galrarix.Service") || apps.Contains("galrarix.WS.Service") || apps.Contains("galrarix.Wpf.Applications"))
			{
				if ((App.instance.idNo.Length > 0) && (!arguments.Contains("/instance:")))
					arguments = "/instance:" + App.instance.idNo + " " + arguments;
			}
			process.StartInfo.Arguments = arguments;
			if (runAs)
				process.StartInfo.Verb = "runas";
			process.Start();
			if (waitforExitCode)
			{
				for (int i = 0; i < loopCount + 1; i++)
				{
					if (process.HasExited)
						return process.ExitCode;
					Thread.Sleep(100);
				}
			}
			return -1;
		}
		/// <summary>
		/// GET and POST entry points; a null postData is what selects GET in the shared method.
		/// </summary>
		public static string WebPageSystemLicRegGet(string urlMethodParams, string authorization)
		{
			return WebPageSystemLicRegExecute(urlMethodParams, authorization, null);
		}
		public static string WebPageSystemLicRegPost(string urlMethodParams, string authorization, string postData)
		{
			return WebPageSystemLicRegExecute(urlMethodParams, authorization, postData);
		}
		/// <summary>
		/// Asks a list of licensing hosts in order, appending urlMethodParams to each base address,
		/// and returns the first usable reply. WebPageGet reports failures as text instead of
		/// throwing, so replies are screened: 404 text, anything starting with '&lt;' or '{', and
		/// sign-in prompts all count as no answer. A reply starting with 'URL:' names another
		/// address, which is tried once before the next host.
		/// </summary>
		public static string WebPageSystemLicRegExecute(string urlMethodParams, string authorization, string postData)
		{
			string[] urls = {"https://accounts.licensing.example/",
							"https://licenses.licensing.example/",
							"https://mirror.licensing.example/",
							"https://resources.licensing.example/",
							"https://services.licensing.example/",
							"https://services.licensing.example/",
							"http://test.licensing.example/"
													       };

			byte[] postBytes = null;
			// The body is encoded once and reused for every host.
			if (postData != null)
				postBytes = galrarix.Library.Data.ByteArrayFromUTF8(postData);

			string buffer="";
			for (int i = 0 ; i< urls.Length; i++)
			{
				string urlAddr = urls[i].Trim() + urlMethodParams;
				try
				{
					if (postData != null)
						buffer = WebPagePost(urlAddr,authorization,"application/x-www-form-urlencoded","",postBytes,false).Trim();
					else
						buffer = WebPageGet(urlAddr, authorization, "", "application/x-www-form-urlencoded").Trim();
					// Example: a host answering with an HTML page that starts with '<' is skipped
					// and the next host in the list is tried.
					if (buffer.Contains("The remote server returned an error: (404)"))
					buffer="";
					else if (buffer.StartsWith("<") || buffer.StartsWith("{") || buffer.ToLower().Contains("You will need to Sign In first".ToLower()))
						buffer = "";
				}
				catch
				{
					buffer = "";
				}
				// For redirect replies the text after 'URL:' is the new address; 'text/xml'
				// replaces the form content type for a POST and is passed as the header argument
				// for a GET.
				if (buffer.StartsWith("URL:"))
				{
					urlAddr = buffer.Replace("URL:", "").Trim();
					try
					{
						if (postData != null)
							buffer = WebPagePost(urlAddr, authorization, "text/xml", "", postBytes, false).Trim();
						else
							buffer = WebPageGet(urlAddr, authorization, "text/xml", "").Trim();
						if (buffer.Contains("The remote server returned an error: (404)"))
							buffer = "";
						else if (buffer.StartsWith("<") || buffer.StartsWith("{") || buffer.ToLower().Contains("You will need to Sign In first".ToLower()))
							buffer = "";

					}
					catch
					{
						buffer = "";
					}
				}
				// An empty result, from a failure or a filtered reply, moves on to the next host;
				// after the last host an empty string is returned.
				if (buffer.Length > 0)
					return buffer;

			}
			return "";
		}
		/// <summary>
		/// Overloads that fill in defaults for the full POST; here header comes before contentType,
		/// and both are passed on in the full method's own order.
		/// </summary>
		public static string WebPagePost(string urlAddress, string authorization, string header, string contentType, string options, byte[] postBytes, bool allowJalranexSessionDetect, AuthenticationTypes auth)
		{
			return WebPagePost(urlAddress, authorization, contentType, header, options, postBytes, allowJalranexSessionDetect, null, auth, 0);
		}
		public static string WebPagePost(string urlAddress, string authorization, string header, string contentType, string options, byte[] postBytes, bool allowJalranexSessionDetect)
		{
			// The cast makes the null select the overload above, which has an AuthenticationTypes
			// parameter.
			return WebPagePost(urlAddress, authorization, header, contentType, options, postBytes, allowJalranexSessionDetect, (AuthenticationTypes)null);
		}
		public static string WebPagePost(string urlAddress, string authorization, string contentType, string options, byte[] postBytes, bool allowJalranexSessionDetect)
		{
			return WebPagePost(urlAddress, authorization, "", contentType, options, postBytes, allowJalranexSessionDetect);
		}
		/// <summary>
		/// POST with an optional client certificate, auth object and timeout in milliseconds; see
		/// WebPageMethod.
		/// </summary>
		public static string WebPagePost(string urlAddress, string authorization, string contentType, string header, string options, byte[] postBytes, bool allowJalranexSessionDetect,
			X509Certificate2 cert, AuthenticationTypes auth, int timeOut = 0)
		{
			return WebPageMethod(urlAddress, authorization, contentType, header, options, postBytes, allowJalranexSessionDetect, cert, auth, "POST", timeOut);
		}
		/// <summary>
		/// Sends postBytes to a ws/wss address, or makes an HTTP request with the chosen verb and
		/// returns the reply text. For HTTP, options can override the verb, credentials come from
		/// auth and then from the authorization string, custom headers are added, and error
		/// responses that carry a body are returned like success. Other failures throw with the
		/// HTTP status code as message when available, except that a timeout with timeOut below
		/// zero returns null.
		/// </summary>
		public static string WebPageMethod(string urlAddress, string authorization, string contentType, string header, string options, byte[] postBytes,
			bool allowJalranexSessionDetect, X509Certificate2 cert, AuthenticationTypes auth, string method="POST", int timeOut = 0)
		{
			// Null, empty or 'undefined...' addresses return an empty string without any request.
			if (urlAddress == null || urlAddress.Length == 0)
				return "";
			if (options == null)
				options = "";
			if (urlAddress.StartsWith("undefined"))
				return "";


			// Any address starting with 'ws' in any case, so both ws: and wss:, takes the
			// WebSocket route: the data is sent once and the socket is closed without reading a
			// reply.
			if (urlAddress.StartsWith("ws",StringComparison.OrdinalIgnoreCase))
			{
				WebSocket4Net.WebSocket websocket=null;
				try
				{
					websocket = new WebSocket4Net.WebSocket(urlAddress);
					websocket.Open();
					Thread.Sleep(10);
					// Waits for the connection with 10 checks 50 ms apart and then 20 checks 500
					// ms apart, about 10.5 seconds in total including the first 10 ms pause.
					for (int i = 1; i <= 30; i++)
					{
						if (websocket.State == WebSocketState.Open)
							break;
						if (i <= 10)
							Thread.Sleep(50);
						else
							Thread.Sleep(500);
					}
					// A socket that closed during the wait is reported as '404'; one still
					// connecting after the wait is sent to anyway.
					if (websocket.State == WebSocketState.Closed)
						return "404";
					// The data is sent as UTF-8 text first; if decoding or sending throws, the raw
					// bytes are sent instead.
					try
					{
						string postText = System.Text.Encoding.UTF8.GetString(postBytes);
						websocket.Send(postText);
					}
					catch
					{
						
						websocket.Send(postBytes, 0, postBytes.Length);
					}
					websocket.Close();
					return "";
				}
				catch (Exception error)
				{
					if (websocket != null)
					{
						try
						{
							websocket.Close();
						}
						catch
						{
						}
					}
					// Errors on the WebSocket route are returned as message text rather than
					// thrown.
					return error.Message;
				}
			}
			else
			{
				// Security.ProtocolTypeSet runs before each request, and the error body limit is
				// raised process-wide.
				Security.ProtocolTypeSet();
				HttpWebRequest.DefaultMaximumErrorResponseLength = 640000;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlAddress);
				request.KeepAlive = false;
				// timeOut is in milliseconds; -1 sets a 2 ms limit, which together with the null
				// return below lets a caller send without waiting for the reply.
				if (timeOut > 0)
					request.Timeout = timeOut;
				else if (timeOut == -1)
					request.Timeout = 2;
				// HTTP/1.0 without keep-alive is the default unless options say otherwise.
				request.ProtocolVersion = HttpVersion.Version10;
				if (method == null || method.Length == 0)
					method = "POST";
				request.Method = method;
				// Options are case-insensitive '<Request.Name=value' markers anywhere in the
				// string; when two values for one setting are present, the later check wins, so
				// GET and DELETE markers together give DELETE.
				if (options.Length > 0)
				{
					if (options.ToLower().Contains("<Request.Method=POST".ToLower()))
						request.Method = "POST";
					if (options.ToLower().Contains("<Request.Method=GET".ToLower()))
						request.Method = "GET";
					if (options.ToLower().Contains("<Request.Method=PUT".ToLower()))
						request.Method = "PUT";
					if (options.ToLower().Contains("<Request.Method=PATCH".ToLower()))
						request.Method = "PATCH";
					if (options.ToLower().Contains("<Request.Method=DELETE".ToLower()))
						request.Method = "DELETE";

					if (options.ToLower().Contains("<Request.KeepAlive=true".ToLower()))
						request.KeepAlive = true;
					if (options.ToLower().Contains("<Request.KeepAlive=false".ToLower()))
						request.KeepAlive = false;
					if (options.ToLower().Contains("<Request.SendChunked=true".ToLower()))
						request.SendChunked = true;
					if (options.ToLower().Contains("<Request.SendChunked=false".ToLower()))
						request.SendChunked = false;
					if (options.ToLower().Contains("<Request.ProtocolVersion=Version10".ToLower()))
						request.ProtocolVersion = HttpVersion.Version10;
					if (options.ToLower().Contains("<Request.ProtocolVersion=Version11".ToLower()))
						request.ProtocolVersion = HttpVersion.Version11;
					if (options.ToLower().Contains("<Request.TransferEncoding=chunked".ToLower()))
						request.TransferEncoding = "chunked";
					if (options.ToLower().Contains("<Request.TransferEncoding=compress".ToLower()))
						request.TransferEncoding = "compress";
					if (options.ToLower().Contains("<Request.TransferEncoding=deflate".ToLower()))
						request.TransferEncoding = "deflate";
					if (options.ToLower().Contains("<Request.TransferEncoding=gzip".ToLower()))
						request.TransferEncoding = "gzip";
					if (options.ToLower().Contains("<Request.Pipelined=true".ToLower()))
						request.Pipelined = true;
					if (options.ToLower().Contains("<Request.Pipelined=false".ToLower()))
						request.Pipelined = false;

					if (options.ToLower().Contains("<Request.AutomaticDecompression=Deflate".ToLower()))
						request.AutomaticDecompression = DecompressionMethods.Deflate;
					if (options.ToLower().Contains("<Request.AutomaticDecompression=GZip".ToLower()))
						request.AutomaticDecompression = DecompressionMethods.GZip;
					if (options.ToLower().Contains("<Request.AutomaticDecompression=None".ToLower()))
						request.AutomaticDecompression = DecompressionMethods.None;

					if (options.ToLower().Contains("<Request.PreAuthenticate=true".ToLower()))
						request.PreAuthenticate = true;
					if (options.ToLower().Contains("<Request.PreAuthenticate=false".ToLower()))
						request.PreAuthenticate = false;







					if (options.ToLower().Contains("<Request.UseDefaultCredentials=true".ToLower()))
						request.UseDefaultCredentials = true;
					if (options.ToLower().Contains("<Request.UseDefaultCredentials=false".ToLower()))
						request.UseDefaultCredentials = false;
					if (options.ToLower().Contains("<Request.PreAuthenticate=true".ToLower()))
						request.PreAuthenticate = true;
					if (options.ToLower().Contains("<Request.PreAuthenticate=false".ToLower()))
						request.PreAuthenticate = false;
					if (options.ToLower().Contains("<Request.Credentials=DefaultNetworkCredentials".ToLower()))
						request.Credentials = CredentialCache.DefaultNetworkCredentials;
					if (options.ToLower().Contains("<Request.Credentials=DefaultCredentials".ToLower()))
						request.Credentials = CredentialCache.DefaultCredentials;

					if (options.ToLower().Contains("<Request.AllowReadStreamBuffering=true".ToLower()))
						request.AllowReadStreamBuffering = true;
					if (options.ToLower().Contains("<Request.AllowReadStreamBuffering=false".ToLower()))
						request.AllowReadStreamBuffering = false;
					if (options.ToLower().Contains("<Request.AllowWriteStreamBuffering=true".ToLower()))
						request.AllowWriteStreamBuffering = true;
					if (options.ToLower().Contains("<Request.AllowWriteStreamBuffering=false".ToLower()))
						request.AllowWriteStreamBuffering = false;
					// ReadWriteTimeout markers map to fixed values: '0' gives 300000 ms, '-1'
					// gives 30000000 ms (about 8.3 hours) and 'max' gives Int32.MaxValue.
					if (options.ToLower().Contains("<Request.ReadWriteTimeout=0".ToLower()))
						request.ReadWriteTimeout = 300000; //5Mins
					if (options.ToLower().Contains("<Request.ReadWriteTimeout=-1".ToLower()))
						request.ReadWriteTimeout = 30000000;
					if (options.ToLower().Contains("<Request.ReadWriteTimeout=max".ToLower()))
						request.ReadWriteTimeout = Int32.MaxValue;
				}
				// AcceptAllCertifications accepts a server certificate only when there are no
				// policy errors.
				if (request.ServerCertificateValidationCallback == null)
					request.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);

				// One Unix timestamp per request is shared by every {*TimeStamp} in the headers,
				// so signed values and timestamp headers agree.
				string uniqueTS = Data.UnixTimeStamp(true);
				if (auth != null && auth.AuthTypeGet() != AuthenticationTypes.AuthType.None)
				{
					string authHeader;
					AuthenticationTypes.AuthType authvalue = auth.AuthTypeGet();
					switch (authvalue)
					{

						// Basic credentials are 'user:password', or the password alone when the
						// user name is blank, sent as base64 of their UTF-8 bytes; e.g. 'a' and
						// 'b' give 'Basic YTpi'.
						case AuthenticationTypes.AuthType.Basic:
							authHeader = auth.userName.Trim();
							if (authHeader.Length == 0)
								authHeader = auth.userPwd;
							else
								authHeader = authHeader + ":" + auth.userPwd;
							authHeader = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authHeader));
							request.Headers.Add(HttpRequestHeader.Authorization, authHeader);
							break;
						case AuthenticationTypes.AuthType.Windows:
							request.UseDefaultCredentials = true;
							request.PreAuthenticate = true;
							request.Credentials = CredentialCache.DefaultNetworkCredentials;
							if (auth.userName.Length > 0)
							{
								string username = auth.userName;
								string domain = "";
								if (auth.userName.Contains("\\"))
								{
									domain = Strings.MidZ(auth.userName, 0, auth.userName.IndexOf("\\"));
									username = Strings.MidZ(auth.userName, auth.userName.IndexOf("\\") + 1, 1000);
								}
								request.Credentials = new NetworkCredential(username, auth.userPwd, domain);
							}
							break;
						// OAuth2 here only sets network credentials, using the user name without a
						// domain when one is given; no token is fetched.
						case AuthenticationTypes.AuthType.OAuth2:
							request.UseDefaultCredentials = true;
							request.PreAuthenticate = true;
							request.Credentials = CredentialCache.DefaultNetworkCredentials;
							if (auth.userName.Length > 0)
							{
								string username = auth.userName;
								string domain = "";
								try
								{
									request.Credentials = new NetworkCredential(username, auth.userPwd, domain);
								}
								catch
								{
								}
							}
							break;
						// Azure Graph sends a bearer token obtained by
						// Security.AzureAdAccessTokenGet for the given settings.
						case AuthenticationTypes.AuthType.AzureGraph:
							request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Security.AzureAdAccessTokenGet(auth));
							break;
						// The global variant overwrites the caller's auth object with the
						// application-wide Graph settings before getting the token, so the object
						// keeps those values afterwards.
						case AuthenticationTypes.AuthType.AzureGraphGlobal:

							auth.clientID = App.msApiGraphClientId;
							auth.tenantID = App.msApiGraphTenantId;
							auth.secret = App.msApiGraphClientSecret;
							auth.userName = App.msApiGraphUserName;
							auth.userPwd = App.msApiGraphUserPwd;
							auth.scope = App.msApiGraphScope;
							request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Security.AzureAdAccessTokenGet(auth));
							break;
					}

				}
				// The authorization string is applied after auth and can replace its credentials.
				// Accepted forms are 'Windows', 'username=<user>;pwd=<password>', and anything
				// else, which is sent unchanged as the Authorization header.
				if (authorization.Length > 0)
				{
					if (authorization.Equals("Windows", StringComparison.OrdinalIgnoreCase))
					{
						request.UseDefaultCredentials = true;
						request.PreAuthenticate = true;
						request.Credentials = CredentialCache.DefaultNetworkCredentials;
					}
					else if (authorization.ToLower().StartsWith("username=") && authorization.ToLower().Contains(";pwd="))
					{
						// Splits 'username=X;pwd=Y' into X and Y; the ';pwd=' search ignores case,
						// so 'username=u1;PWD=p1' gives 'u1' and 'p1'.
						string userType = Strings.MidZ(authorization, authorization.IndexOf("=") + 1, 1000);
						userType = Strings.MidZ(userType, 0, userType.ToLower().IndexOf(";pwd="));
						string userPwd = Strings.MidZ(authorization, authorization.ToLower().IndexOf(";pwd=") + ";pwd=".Length, 1000);
						if (userType.Equals("Windows", StringComparison.OrdinalIgnoreCase) && userPwd.Length == 0)
						{
							request.UseDefaultCredentials = true;
							request.PreAuthenticate = true;
							request.Credentials = CredentialCache.DefaultNetworkCredentials;
						}
						else if (userType.ToLower().StartsWith("Jalranex:".ToLower()))
						{
							// 'Jalranex:u1' with password p1 sends 'JalraNex:UH=' followed by
							// Data.HashSHA256 of 'u1/p1' instead of the password itself.
							string userName = Strings.MidZ(userType, userType.IndexOf(":") + 1, 1000);
							string authHeader = "JalraNex:UH=" + Data.HashSHA256(userName + "/" + userPwd, true);
							request.Headers.Add(HttpRequestHeader.Authorization, authHeader);
						}
						else if (userType.Equals("Token:"))
						{
							// 'Token:' as user sends the password part as the whole header value,
							// e.g. 'username=Token:;pwd=Bearer abc' sends 'Bearer abc'.
							request.Headers.Add(HttpRequestHeader.Authorization, userPwd);
						}
						else
						{
							// Any other user and password go through ProtectedContentDecode, which
							// lets plain text through, and a leading 'domain\' is split off the
							// user name.
							string userName = ProtectedContentDecode(userType);
							string userDomain = "";
							if (userName.Contains("\\") && !userName.StartsWith("\\"))
							{
								userDomain = Strings.MidZ(userName, 0, userName.IndexOf("\\"));
								userName = Strings.MidZ(userName, userName.IndexOf("\\") + 1, 1000);
							}
							request.Credentials = new NetworkCredential(userName, ProtectedContentDecode(userPwd), userDomain);
						}
					}
					else
					{
						request.Headers.Add(HttpRequestHeader.Authorization, authorization);
					}
				}
				// Custom headers are added after the credentials and before the content type is
				// settled.
				WebPageHeaderAdd(request, header, uniqueTS);
				if (cert != null)
				{
					try
					{
						request.ClientCertificates.Add(cert);
					}
					catch
					{
					}

				}
				else
				{
					// Without a client certificate, the process-wide validation callback is
					// replaced with one that accepts only error-free certificates, which affects
					// every later request in the process.
					try
					{
						ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
						{
							return sslPolicyErrors == SslPolicyErrors.None;
						};
					}
					catch
					{
					}
				}
				// Content type priority: the contentType argument, then a Content-Type header
				// line, then form encoding.
				if (String.IsNullOrEmpty(request.ContentType))
					request.ContentType = "application/x-www-form-urlencoded";
				if (contentType.Length > 0)
					request.ContentType = contentType;

				// The body is written before the response is requested; a null body is sent with
				// length 0.
				if (postBytes == null)
				{
					request.ContentLength = 0;
				}
				else
				{
					request.ContentLength = postBytes.Length;
					Stream requestStream = request.GetRequestStream();
					requestStream.Write(postBytes, 0, postBytes.Length);
					requestStream.Close();
				}
				try
				{
					try
					{
						string buffer = "";
						using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
						{
							buffer = new StreamReader(response.GetResponseStream()).ReadToEnd();
						}
						return buffer;
					}
					catch (WebException wex) // Get the error response
					{
						// An HTTP error with a non-empty body returns that body as the result, so
						// callers see the server's error text instead of an exception; without a
						// body the error is rethrown.
						if ((wex.Response == null) || (wex.Response.ContentLength == 0))
						{
							throw;
						}

						string strResp = new StreamReader(wex.Response.GetResponseStream()).ReadToEnd();
						if ((strResp == null) || (strResp.Length == 0))
							throw;
						return strResp;
					}
				}
				catch (Exception error)
				{
					// With timeOut below zero a timeout returns null; anything else throws with
					// WebPageErrorConvert's text, e.g. '500' for a server error without a body.
					if (timeOut < 0 && error.Message.Contains("timed out"))
						return null;
					throw new Exception(WebPageErrorConvert(error));
				}
			}
		}
		/// <summary>
		/// Builds a download request for ftp, sftp, ftps or ftpes addresses and returns null for
		/// any other scheme. sftp: and ftps: are rewritten to ftp: with SSL enabled, and the
		/// rewritten address goes back through the ref parameter.
		/// </summary>
		public static FtpWebRequest FtpFileRequest(ref string urlAddress, string authorization)
		{
			if (!urlAddress.ToLower().StartsWith("ftp://") && !urlAddress.ToLower().StartsWith("sftp://")
				&& !urlAddress.ToLower().StartsWith("ftps://") && !urlAddress.ToLower().StartsWith("ftpes://"))
				return null;
			bool enableSSL = false;
			// Only lower-case 'sftp:' and 'ftps:' prefixes are rewritten; 'ftpes:' addresses are
			// passed on unchanged and without SSL.
			if (urlAddress.StartsWith("sftp:"))
			{
				urlAddress = urlAddress.Replace("sftp:", "ftp:");
				enableSSL = true;
			}
			else if (urlAddress.StartsWith("ftps:"))
			{
				urlAddress = urlAddress.Replace("ftps:", "ftp:");
				enableSSL = true;
			}
			try
			{
				ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
				{
					return sslPolicyErrors == SslPolicyErrors.None;
				};
			}
			catch
			{
			}

			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(urlAddress);
			request.Method = WebRequestMethods.Ftp.DownloadFile;
			request.EnableSsl = enableSSL;
			// Only 'Windows' and 'username=...;pwd=...' strings set credentials; other forms are
			// ignored for FTP.
			if (authorization.Length > 0)
			{
				if (authorization.Equals("Windows", StringComparison.OrdinalIgnoreCase))
				{
					request.UseDefaultCredentials = true;
					request.PreAuthenticate = true;
					request.Credentials = CredentialCache.DefaultNetworkCredentials;
				}
				else if (authorization.ToLower().StartsWith("username=") && authorization.ToLower().Contains(";pwd="))
				{
					string userName = Strings.MidZ(authorization, authorization.IndexOf("=") + 1, 1000);
					userName = Strings.MidZ(userName, 0, userName.ToLower().IndexOf(";pwd="));
					string userPwd = Strings.MidZ(authorization, authorization.ToLower().IndexOf(";pwd=") + ";pwd=".Length, 1000);
					request.Credentials = new NetworkCredential(userName, userPwd);
				}
			}
			return request;
		}
		/// <summary>
		/// Fetches a remote text file or a directory listing. sftp addresses use an SSH client,
		/// others the .NET FTP classes. An address ending in '/' asks for a listing, returned as a
		/// JSON array of objects with Item, Extention and Path fields (SFTP adds Type,
		/// LastWriteTime and Size); any other address returns the file decoded as UTF-8.
		/// </summary>
		public static string FtpFileTextGet(ref string urlAddress, string authorization, AuthenticationTypes auth)
		{
			string buffer = "";
			if (urlAddress.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase))
			{
				int port = 22;
				string remotePath = "";
				string host = Strings.MidZ(urlAddress, urlAddress.IndexOf(":"), 10000).Replace("://", "").Replace("//", "/").Trim();
				if (host.Contains("/"))
				{
					// Continuing the example: remotePath becomes '/in/a.txt' and host 'h:2222',
					// then port 2222 and host 'h'; a non-numeric or missing port falls back to 22.
					remotePath = Strings.MidZ(host, host.IndexOf("/"), host.Length).Trim();
					host = Strings.MidZ(host, 0, host.IndexOf("/")).Trim();
				}
				if (host.Contains(":"))
				{
					port = Data.ValInt(Strings.MidZ(host, host.IndexOf(":") + 1, 10));
					if (port <= 0)
						port = 22;
					host = Strings.MidZ(host, 0, host.IndexOf(":")).Trim();
				}
				string userName = "";
				string userPwrd = "";
				// Credentials come from the authorization string first and are overridden by an
				// auth object of password or public-key type.
				if (authorization.ToLower().StartsWith("username=") && authorization.ToLower().Contains(";pwd="))
				{
					userName = Strings.MidZ(authorization, authorization.IndexOf("=") + 1, 1000);
					userName = Strings.MidZ(userName, 0, userName.ToLower().IndexOf(";pwd="));
					userPwrd = Strings.MidZ(authorization, authorization.ToLower().IndexOf(";pwd=") + ";pwd=".Length, 1000);
				}
				string privateKeyData = "";
				switch (auth != null ? auth.AuthTypeGet() : AuthenticationTypes.AuthType.None)
				{
					case AuthenticationTypes.AuthType.Basic:
					case AuthenticationTypes.AuthType.UserAndPassword:
						userName = auth.userName.Trim();
						userPwrd = auth.userPwd;
						break;
					case AuthenticationTypes.AuthType.PublicKey:
						userName = auth.userName.Trim();
						userPwrd = auth.userPwd;
						privateKeyData = auth.secret;
						break;
				}
				SftpClient sftp=null;
				// With key data, the data is read as a private key file protected by the password
				// and only key authentication is offered to the server; otherwise user name and
				// password are used.
				if (privateKeyData.Length > 0)
				{
					PrivateKeyFile key = null;
					MemoryStream privateKeyStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(privateKeyData));
					try
					{
						key = new PrivateKeyFile(privateKeyStream, userPwrd);
					}
					catch (Exception error)
					{
						throw new Exception("SFTP: Invalid Public Authentication Key file or Password details in "+auth.name+"\r\nRecommend using OpenSSH formatted ppk files. PuTTY Key Generator can be used to convert ppk files to OpenSSH\r\n"+error.Message);
					}
					sftp = new SftpClient(new ConnectionInfo(host, port, userName,new AuthenticationMethod[] {new PrivateKeyAuthenticationMethod(userName,new IPrivateKeySource[] { key})}));
				}
				else
				{
					sftp = new SftpClient(host, port, userName, userPwrd);
				}
				sftp.Connect();
				// No trailing slash means a single file, downloaded into memory and decoded as
				// UTF-8.
				if (!remotePath.EndsWith("/"))
				{
					using (MemoryStream stream = new MemoryStream())
					{
						sftp.DownloadFile(remotePath, stream);
						stream.Seek(0, SeekOrigin.Begin);
						buffer = System.Text.Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
					}
					return buffer;
				}
				else
				{
					// Folders appear as '/name' with type FOLDER; files appear as the bare name,
					// with the text after the last dot as extension and type FILE.
					IEnumerable<ISftpFile> filelist = sftp.ListDirectory(remotePath);
					string item = "";
					foreach (ISftpFile remote in filelist)
					{
						string fext = "";
						string fitem = remote.FullName;
						string flisttype = "";
						if (remote.IsDirectory)
						{
							fitem = "/" + Strings.MidZ(fitem, fitem.LastIndexOf("/") + 1, 10000);
							flisttype = "FOLDER";
						}
						else
						{
							fext = Strings.MidZ(remote.FullName, remote.FullName.LastIndexOf(".") + 1, 1000);
							fitem = Strings.MidZ(fitem, fitem.LastIndexOf("/") + 1, 10000);
							flisttype = "FILE";
						}
						item="{\"Item\":" + Data.QuoteProtect(fitem, "\"") + ",\"Extention\":" + Data.QuoteProtect(fext, "\"") + ",\"Type\":" + Data.QuoteProtect(flisttype, "\"");

						string path = (remotePath + fitem).Replace("//", "/");
						item += ",\"Path\":" + Data.QuoteProtect(path, "\"");
						item += ",\"LastWriteTime\":\"" + Strings.FormatObject(remote.LastWriteTime) + "\"";
						item += ",\"Size\":" + Strings.FormatObject(remote.Length);
						item += "}\r\n";
						// Entries are joined with commas, each ending in CRLF, and wrapped in
						// brackets.
						if (buffer.Length > 0)
							buffer += ",";
						buffer += item;
					}
					return "[" + buffer + "]";
				}
			}

			// For non-sftp addresses the request supplies the rewritten address and the
			// credentials.
			FtpWebRequest request = FtpFileRequest(ref urlAddress,authorization);
			if (urlAddress.EndsWith("/"))
			{
				request.Method = WebRequestMethods.Ftp.ListDirectory;
				using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
				{
					Encoding encode = System.Text.Encoding.UTF8;
					using (Stream rStream = response.GetResponseStream())
					{
						using (StreamReader reader = new StreamReader(rStream, encode)) // with BOM
						{
							buffer = reader.ReadToEnd();
							response.Close();
							reader.Close();
						}
					}
				}
				// Any line ending style is turned into CR before splitting; empty lines are
				// skipped.
				buffer = buffer.Replace("\r\n", "\r").Replace("\n", "\r");
				string[] items =buffer.Split('\r');
				string lists = "";
				for (int i = 0 ; i < items.Length; i++)
				{
					if (items[i].Trim().Length == 0)
						continue;
					if (lists.Length > 0)
						lists += ",";
					// The extension is the text after the last dot; names without a dot get an
					// empty one.
					if (items[i].Contains("."))
					{
						string fext = Strings.MidZ(items[i], items[i].LastIndexOf(".") + 1, 1000);
						lists += "{\"Item\":" + Data.QuoteProtect(items[i], "\"") + ",\"Extention\":" + Data.QuoteProtect(fext, "\"");
					}
					else
						lists += "{\"Item\":" + Data.QuoteProtect(items[i], "\"") + ",\"Extention\":\"\"";
					string path = Strings.MidZ(urlAddress, urlAddress.IndexOf("://") + 3, 1000);
					path = "/" + Strings.MidZ(path, path.IndexOf("/") + 1, 1000) + items[i];
					lists += ",\"Path\":" + Data.QuoteProtect(path, "\"")+ "}\r\n";
				}
				return "[" + lists + "]";
			}
			else
			{
				// Files are downloaded with WebClient using the request's credentials; the request
				// object itself is never sent.
				byte[] newFileData = new WebClient { Credentials = request.Credentials }.DownloadData(urlAddress);
				buffer=System.Text.Encoding.UTF8.GetString(newFileData);
				return buffer;
			}
		}
		/// <summary>
		/// Binary counterpart of FtpFileTextGet for single files: sftp uses only user name and
		/// password from the authorization string, and other ftp schemes download in passive binary
		/// mode.
		/// </summary>
		public static byte[] FtpFileBinaryGet(string urlAddress, string authorization)
		{
			if (urlAddress.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase))
			{
				int port = 22;
				string remotePath = "";
				// Host, port and path are parsed as in FtpFileTextGet.
				string host = Strings.MidZ(urlAddress, urlAddress.IndexOf(":"), 10000).Replace("://", "").Replace("//", "/").Trim();
				if (host.Contains("/"))
				{
					remotePath = Strings.MidZ(host, host.IndexOf("/"), host.Length).Trim();
					host = Strings.MidZ(host, 0, host.IndexOf("/")).Trim();
				}
				if (host.Contains(":"))
				{
					port = Data.ValInt(Strings.MidZ(host, host.IndexOf(":") + 1, 10));
					if (port <= 0)
						port = 22;
					host = Strings.MidZ(host, 0, host.IndexOf(":")).Trim();
				}
				string userName = "";
				string userPwrd = "";
				if (authorization.ToLower().StartsWith("username=") && authorization.ToLower().Contains(";pwd="))
				{
					userName = Strings.MidZ(authorization, authorization.IndexOf("=") + 1, 1000);
					userName = Strings.MidZ(userName, 0, userName.ToLower().IndexOf(";pwd="));
					userPwrd = Strings.MidZ(authorization, authorization.ToLower().IndexOf(";pwd=") + ";pwd=".Length, 1000);
				}
				using (SftpClient sftp = new SftpClient(host, port, userName, userPwrd))
				{
					sftp.Connect();
					using (MemoryStream stream = new MemoryStream())
					{
						sftp.DownloadFile(remotePath, stream);
						stream.Seek(0, SeekOrigin.Begin);
						return stream.ToArray();
					}
				}
			}
			FtpWebRequest request = FtpFileRequest(ref urlAddress,authorization);
			request.UsePassive = true;
			request.UseBinary = true;
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			{
				byte[] newFileData =null;
				using (Stream responseStream = response.GetResponseStream())
				{
					MemoryStream newFile = new MemoryStream();
					using (newFile)
					{
						int readCount = 0;
						byte[] buffer = new byte[4096];
						// Copies in 4096-byte chunks until Read returns 0 at the end of the
						// stream.
						while (true)
						{
							readCount = responseStream.Read(buffer, 0, buffer.Length);
							if (readCount == 0)
							{
								break;
							}
							else
							{
								newFile.Write(buffer, 0, readCount);
							}
						}
						newFileData = newFile.ToArray();
						newFile.Close();
					}
					return newFileData;

				}
			}
		}

	/// <summary>
	/// Decrypts a value held in protected form after stripping an optional '_@sltdp:' prefix. It
	/// tries one built-in key and then a second one; if both throw, the value is returned as it is,
	/// so plain text passes through unchanged. Null or empty input gives an empty string.
	/// </summary>
	public static string ProtectedContentDecode(string value)
		{
			if (value == null || value.Length == 0)
				return "";
			try
			{
				if (value.StartsWith("_@sltdp:"))
					value = Strings.ReplaceFirst(value, "_@sltdp:", "");
				value = Data.DecryptTripleDES("YOUR_PROTECTED_CONTENT_KEY", value);
				return value;
			}
			catch
			{
			}
			try
			{
				value = Data.DecryptTripleDES("YOUR_PROTECTED_CONTENT_LEGACY_KEY", value);
				return value;
			}
			catch
			{
			}
			return value;
		}
		/// <summary>
		/// Convenience overloads of WebPageGet; they default to no certificate, the 300-second
		/// timeout, GET, and error text returned instead of thrown.
		/// </summary>
		public static string WebPageGet(string urlAddress)
		{
			return WebPageGet(urlAddress, "", "", "", null, 0, false);
		}
		public static string WebPageGet(string urlAddress, string authorization)
		{
			return WebPageGet(urlAddress, authorization, "", "", null, 0, false);
		}
		public static string WebPageGet(string urlAddress, string authorization, int timeoutSec)
		{
			return WebPageGet(urlAddress, authorization, "", "", null, timeoutSec, false);
		}
		public static string WebPageGet(string urlAddress, string authorization, string header, int timeoutSec)
		{
			return WebPageGet(urlAddress, authorization, header, "", null, timeoutSec, false);
		}
		public static string WebPageGet(string urlAddress, string authorization, string header, int timeoutSec, bool doPostMethod)
		{
			return WebPageGet(urlAddress, authorization, header, "", null, timeoutSec, doPostMethod);
		}
		public static string WebPageGet(string urlAddress, string authorization, string header, string contentType, bool doPostMethod)
		{
			return WebPageGet(urlAddress, authorization, header, contentType, null, 0, doPostMethod);
		}
		public static string WebPageGet(string urlAddress, string authorization, string header, string contentType)
		{
			return WebPageGet(urlAddress, authorization, header, contentType, null, 0, false);
		}
		public static string WebPageGet(string urlAddress, string authorization, string header, string contentType, X509Certificate2 cert)
		{
			return WebPageGet(urlAddress, authorization, header, contentType, cert, 0, false);
		}
		/// <summary>
		/// Turns a JSON object into tab-separated 'name:value' items, so {"A":"1","B":2} becomes
		/// 'A:1', a tab, then 'B:2'; text that does not parse as an object is returned unchanged.
		/// </summary>
		private static string ConvertJSONHeader(string JSONHeader)
		{
			try
			{
				var parsedJSON = JObject.Parse(JSONHeader);
				var tmp = parsedJSON.GetEnumerator();
				var returnList = new List<string>();
				while (tmp.MoveNext())
				{
					returnList.Add(string.Format("{0}:{1}", tmp.Current.Key, tmp.Current.Value));
				}
				return string.Join("\t",returnList.ToArray());
			}
			catch
			{
				return JSONHeader;
			}
		}
		/// <summary>
		/// Applies a header specification to a request. The specification holds tab-separated
		/// 'Name:Value' items, given as plain text, quoted text or a JSON object; placeholders such
		/// as {*TimeStamp} and the HMAC blocks are replaced before each item is applied. Headers
		/// that HttpWebRequest manages itself go to the matching properties, and a header that
		/// cannot be added is skipped silently.
		/// </summary>
		public static void WebPageHeaderAdd(HttpWebRequest request, string header, string uniqueTS)
		{
			if (header == null || header.Length == 0)
				return;
			// A leading '{*' marks a placeholder, not JSON, so it is left for the substitution
			// below.
			if (header.StartsWith("{") && !header.StartsWith("{*"))
				header = ConvertJSONHeader(header);
			if (header != null && header.Equals("\"\""))
				return;

			// Surrounding quotes are removed; quotes with only spaces inside mean no headers.
			if (header.StartsWith("\"") && header.EndsWith("\""))
			{
				header = Strings.ReplaceFirst(header, "\"", "");
				header = Strings.ReplaceLast(header, "\"", "").Trim();
				if (header.Length == 0)
					return;
			}
			// A backslash-t typed as two characters is accepted as a separator.
			if (header.Contains("\\t"))
				header = header.Replace("\\t", "\t");
			if (header.Contains("{*TimeStamp}"))
				header = header.Replace("{*TimeStamp}", uniqueTS);
			// Example: 'Accept:application/json' and 'X-Key:abc' separated by a tab set
			// request.Accept and add X-Key.
			foreach (string item in header.Split('\t'))
			{
				if (item == null || item.Trim().Length == 0)
					continue;
				string itemParsed = item.ToString();
				if (itemParsed.Contains("{*"))
				{
					if (itemParsed.Contains("{*TimeStamp}"))
						itemParsed = itemParsed.Replace("{*TimeStamp}", uniqueTS);
					// '{*HMACSHA1::A::B}' is split at the last '::' into A and B, Data.HMACSHA1
					// receives B first and A second, and the block is replaced with its result.
					// The plain and HEX markers never overlap, because 'HMACSHA1HEX' is not
					// followed by '::' right after 'SHA1'.
					if (itemParsed.Contains("{*HMACSHA1::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA1::") && Strings.FindBlock("{*HMACSHA1::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.HMACSHA1(buffer2, buffer1));
						}
					}
					// HEX variants decode the same base64 result and write it as lowercase hex
					// instead.
					if (itemParsed.Contains("{*HMACSHA1HEX::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA1HEX::") && Strings.FindBlock("{*HMACSHA1HEX::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.ArrayToHex(Data.ByteArrayFromBase64(Data.HMACSHA1(buffer2, buffer1))).ToLower());
						}
					}
					// SHA256, SHA384 and SHA512 follow the same pattern as SHA1, each with its own
					// plain and HEX marker.
					if (itemParsed.Contains("{*HMACSHA256::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA256::") && Strings.FindBlock("{*HMACSHA256::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.HMACSHA256(buffer2, buffer1));
						}
					}
					if (itemParsed.Contains("{*HMACSHA256HEX::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA256HEX::") && Strings.FindBlock("{*HMACSHA256HEX::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.ArrayToHex(Data.ByteArrayFromBase64(Data.HMACSHA256(buffer2, buffer1))).ToLower());
						}
					}
					if (itemParsed.Contains("{*HMACSHA384::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA384::") && Strings.FindBlock("{*HMACSHA384::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.HMACSHA384(buffer2, buffer1));
						}
					}
					if (itemParsed.Contains("{*HMACSHA384HEX::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA384HEX::") && Strings.FindBlock("{*HMACSHA384HEX::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.ArrayToHex(Data.ByteArrayFromBase64(Data.HMACSHA384(buffer2, buffer1))).ToLower());
						}
					}
					if (itemParsed.Contains("{*HMACSHA512::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA512::") && Strings.FindBlock("{*HMACSHA512::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.HMACSHA512(buffer2, buffer1));
						}
					}
					if (itemParsed.Contains("{*HMACSHA512HEX::"))
					{
						string block, buffer, buffer1, buffer2;
						if (itemParsed.Contains("{*HMACSHA512HEX::") && Strings.FindBlock("{*HMACSHA512HEX::", "}", ref itemParsed, out block, out buffer))
						{
							buffer1 = Strings.MidZ(buffer, 0, buffer.LastIndexOf("::"));
							buffer2 = Strings.MidZ(buffer, buffer.LastIndexOf("::") + 2, 1000);
							itemParsed = itemParsed.Replace(block, Data.ArrayToHex(Data.ByteArrayFromBase64(Data.HMACSHA512(buffer2, buffer1))).ToLower());
						}
					}
				}
				// Splits at the first colon so values may contain colons, e.g. 'Host:h:8080' gives
				// name 'Host' and value 'h:8080'.
				string headerName = Strings.MidZ(itemParsed, 0, itemParsed.IndexOf(":"));
				string headerValue = Strings.MidZ(itemParsed, itemParsed.IndexOf(":") + 1, itemParsed.Length);
				// Restricted headers cannot go through Headers.Add on HttpWebRequest, so each of
				// them is routed to its property.
				if (headerName.Equals("Accept", StringComparison.OrdinalIgnoreCase))
					request.Accept = headerValue;
				else if (headerName.Equals("If-Modified-Since", StringComparison.OrdinalIgnoreCase))
				{
					// If-Modified-Since and Date are first written as raw text through the
					// non-public AddWithoutValidate method to keep their exact format; if that
					// fails, the value is parsed as a date and set in UTC.
					try
					{
						MethodInfo method = request.Headers.GetType().GetMethod("AddWithoutValidate", BindingFlags.NonPublic | BindingFlags.Instance);
						method.Invoke(request.Headers, new object[] { "If-Modified-Since", headerValue });
					}
					catch
					{
						request.IfModifiedSince = galrarix.Library.Data.ValDateTime(headerValue).ToUniversalTime();
					}
				}
				else if (headerName.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					request.ContentType = headerValue;
				else if (headerName.Equals("Connection", StringComparison.OrdinalIgnoreCase))
					request.Connection = headerValue;
				else if (headerName.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
					request.ContentLength = galrarix.Library.Data.ValLong(headerValue);
				else if (headerName.Equals("Date", StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						
						MethodInfo method = request.Headers.GetType().GetMethod("AddWithoutValidate", BindingFlags.NonPublic | BindingFlags.Instance);
						method.Invoke(request.Headers, new object[] { "Date", headerValue });
					}
					catch
					{
						request.Date = galrarix.Library.Data.ValDateTime(headerValue).ToUniversalTime();
					}
				}
				else if (headerName.Equals("Expect", StringComparison.OrdinalIgnoreCase))
					request.Expect = headerValue;
				else if (headerName.Equals("Host", StringComparison.OrdinalIgnoreCase))
					request.Host = headerValue;
				else if (headerName.Equals("Referer", StringComparison.OrdinalIgnoreCase))
					request.Referer = headerValue;
				else if (headerName.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
					request.TransferEncoding = headerValue;
				else if (headerName.Equals("User-Agent", StringComparison.OrdinalIgnoreCase))
					request.UserAgent = headerValue;
				else if (headerName.Equals("Proxy-Connection", StringComparison.OrdinalIgnoreCase))
				{
					// A Proxy-Connection item is taken as a proxy address and routes this request
					// through it; a value that is not a valid address is ignored.
					try
					{
						WebProxy p = new WebProxy(headerValue);
						p.BypassProxyOnLocal = false;
						request.Proxy = p;
					}
					catch
					{
					}
				}
				else
				{
					// All other items are added as 'Name:Value' text; invalid ones are dropped
					// without error.
					try
					{
						request.Headers.Add(itemParsed);
					}
					catch
					{
					}
				}
			}
		}
		/// <summary>
		/// Overload that takes an auth object; errors are still returned as text.
		/// </summary>
		public static string WebPageGet(string urlAddress, AuthenticationTypes auth, string authorization, string header, string contentType)
		{
			return WebPageGet(urlAddress, authorization, header, contentType, null, 0, false,false, auth);
		}
		public static string WebPageGet(string urlAddress, string authorization, string header, string contentType, X509Certificate2 cert , int timeoutSec, bool doPostMethod)
		{
			return WebPageGet(urlAddress, authorization, header, contentType, cert, timeoutSec, doPostMethod, false, null);
		}
		/// <summary>
		/// Main GET. Ftp-family addresses go to FtpFileTextGet; others become an HTTP request with
		/// a timeout in seconds, decompression, an optional POST verb, credentials and headers,
		/// read by WebPageGetRequest. On failure the error text plus CRLF and the address is
		/// returned, or with throwErrors an exception carrying the status code or message is
		/// thrown. file: addresses are served by the FileWebRequest fallback in the catch block.
		/// </summary>
		public static string WebPageGet(string urlAddress, string authorization, string header, string contentType, X509Certificate2 cert , int timeoutSec, bool doPostMethod, bool throwErrors, AuthenticationTypes auth)
		{
			try
			{
				if (urlAddress.ToLower().StartsWith("ftp://") || urlAddress.ToLower().StartsWith("sftp://")
					|| urlAddress.ToLower().StartsWith("ftps://") || urlAddress.ToLower().StartsWith("ftpes://"))
					return FtpFileTextGet(ref urlAddress, authorization, auth);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlAddress);
				// timeoutSec is in seconds; 0 or less means 300 seconds.
				if (timeoutSec > 0)
					request.Timeout = timeoutSec * 1000;
				else
					request.Timeout = 300000;
				request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				request.UseDefaultCredentials = false;
				string uniqueTS = galrarix.Library.Data.UnixTimeStamp(true);
				// doPostMethod only changes the verb; this method writes no request body.
				if (doPostMethod)
					request.Method = "POST";
				if (contentType != null && contentType.Length > 0)
					request.ContentType = contentType;
				if (cert != null)
				{
					try
					{
						request.ClientCertificates.Add(cert);
					}
					catch
					{
					}
				}
				else
				{
					try
					{
						ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
						{
							return sslPolicyErrors == SslPolicyErrors.None;
						};
					}
					catch
					{
					}
				}
				if (auth != null && auth.AuthTypeGet() != AuthenticationTypes.AuthType.None)
				{
					string authHeader;
					AuthenticationTypes.AuthType authvalue = auth.AuthTypeGet();
					switch (authvalue)
					{

						// Unlike WebPageMethod, PublicKey auth is also sent as Basic here, and
						// UserAndPassword gives network credentials with an optional 'domain\'
						// prefix split off.
						case AuthenticationTypes.AuthType.Basic:
						case AuthenticationTypes.AuthType.PublicKey:
							authHeader = auth.userName.Trim();
							if (authHeader.Length == 0)
								authHeader = auth.userPwd;
							else
								authHeader = authHeader + ":" + auth.userPwd;
							authHeader = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authHeader));
							request.Headers.Add(HttpRequestHeader.Authorization, authHeader);
							break;
						case AuthenticationTypes.AuthType.UserAndPassword:
							string userName = auth.userName;
							string userDomain = "";
							if (userName.Contains("\\") && !userName.StartsWith("\\"))
							{
								userDomain = Strings.MidZ(userName, 0, userName.IndexOf("\\"));
								userName = Strings.MidZ(userName, userName.IndexOf("\\") + 1, 1000);
							}
							request.Credentials = new NetworkCredential(userName, auth.userPwd, userDomain);
							break;
						case AuthenticationTypes.AuthType.Windows:
							request.UseDefaultCredentials = true;
							request.PreAuthenticate = true;
							request.Credentials = CredentialCache.DefaultNetworkCredentials;
							if (auth.userName.Length > 0)
							{
								string username = auth.userName;
								string domain = "";
								if (auth.userName.Contains("\\"))
								{
									domain = Strings.MidZ(auth.userName, 0, auth.userName.IndexOf("\\"));
									username = Strings.MidZ(auth.userName, auth.userName.IndexOf("\\") + 1, 1000);
								}
								request.Credentials = new NetworkCredential(username, auth.userPwd, domain);
							}
							break;
						case AuthenticationTypes.AuthType.OAuth2:
							request.UseDefaultCredentials = true;
							request.PreAuthenticate = true;
							request.Credentials = CredentialCache.DefaultNetworkCredentials;
							if (auth.userName.Length > 0)
							{
								string username = auth.userName;
								string domain = "";
								try
								{
									request.Credentials = new NetworkCredential(username, auth.userPwd, domain);
								}
								catch
								{
								}
							}
							break;
						case AuthenticationTypes.AuthType.AzureGraph:
							request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Security.AzureAdAccessTokenGet(auth));
							break;

						case AuthenticationTypes.AuthType.AzureGraphGlobal:

							auth.clientID = App.msApiGraphClientId;
							auth.tenantID = App.msApiGraphTenantId;
							auth.secret = App.msApiGraphClientSecret;
							auth.userName = App.msApiGraphUserName;
							auth.userPwd = App.msApiGraphUserPwd;
							auth.scope = App.msApiGraphScope;
							request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Security.AzureAdAccessTokenGet(auth));
							break;
					}

				}
				// Same authorization string forms as WebPageMethod, plus 'Basic:<user>' to build a
				// Basic header and 'Jalranex:UT...' or 'Jalranex:UH...' to pass the whole string
				// through as the header.
				if (authorization != null && authorization.Length > 0)
				{
					if (authorization.Equals("Windows", StringComparison.OrdinalIgnoreCase))
					{
						request.UseDefaultCredentials = true;
						request.PreAuthenticate = true;
						request.Credentials = CredentialCache.DefaultNetworkCredentials;
					}
					else if (authorization.ToLower().StartsWith("username=") && authorization.ToLower().Contains(";pwd="))
					{
						string userType = Strings.MidZ(authorization, authorization.IndexOf("=") + 1, 1000);
						userType = Strings.MidZ(userType, 0, userType.ToLower().IndexOf(";pwd="));
						string userPwd = Strings.MidZ(authorization, authorization.ToLower().IndexOf(";pwd=") + ";pwd=".Length, 1000);
						if (userType.Equals("Windows", StringComparison.OrdinalIgnoreCase) && userPwd.Length == 0)
						{
							request.UseDefaultCredentials = true;
							request.PreAuthenticate = true;
							request.Credentials = CredentialCache.DefaultNetworkCredentials;
						}
						else if (userType.StartsWith("Basic:"))
						{
							// 'username=Basic:a;pwd=b' gives 'Basic YTpi', the base64 of 'a:b'.
							string userName = userType.Replace("Basic:", "").Trim();
							if (userName.Length == 0)
								userName = userPwd;
							else
								userName = userName + ":" + userPwd;
							userName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userName));
							request.Headers.Add(HttpRequestHeader.Authorization, "Basic "+ userName);
						}
						else if(userType.Equals("Token:"))
						{
							request.Headers.Add(HttpRequestHeader.Authorization, userPwd);
						}
						else if (userType.ToLower().StartsWith("Jalranex:".ToLower()))
						{
							// Values already in token or hash form are forwarded unchanged as the
							// Authorization header, including the 'username=' prefix.
							if (userType.ToLower().StartsWith("Jalranex:UT".ToLower()) || userType.ToLower().StartsWith("Jalranex:UH".ToLower()))
							{
								request.Headers.Add(HttpRequestHeader.Authorization, authorization);
							}
							else
							{
								string userName = Strings.MidZ(userType, userType.IndexOf(":") + 1, 1000);
								string authHeader = "JalraNex:UH=" + Data.HashSHA256(userName + "/" + userPwd, true);
								request.Headers.Add(HttpRequestHeader.Authorization, authHeader);
							}
						}
						else
						{
							string userName = ProtectedContentDecode(userType);
							string userDomain = "";
							if (userName.Contains("\\") && !userName.StartsWith("\\"))
							{
								userDomain = Strings.MidZ(userName, 0, userName.IndexOf("\\"));
								userName = Strings.MidZ(userName, userName.IndexOf("\\") + 1, 1000);
							}
							request.Credentials = new NetworkCredential(userName, ProtectedContentDecode(userPwd), userDomain);
						}
					}
					else
					{
						request.Headers.Add(HttpRequestHeader.Authorization, authorization);
					}
				}
				WebPageHeaderAdd(request, header, uniqueTS);
				return WebPageGetRequest(request, UTF8Encoding.UTF8);
			}
			catch (Exception error)
			{
				// WebRequest.Create returns a FileWebRequest for file addresses, so the cast to
				// HttpWebRequest fails with a message naming that type, and that failure leads to
				// reading the file instead.
				if (error.Message.Contains("System.Net.FileWebRequest"))
				{
					try
					{
						try
						{
							if (urlAddress.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
							{
								// Security level 0 or 1 checks the path against the allowed
								// folders and throws when it is refused; a higher level refuses
								// every file address with a message.
								if (App.webSecurityLevel <= 1)
									FolderAccessAllowedGlobal(Strings.MidZ(urlAddress, "file://".Length, urlAddress.Length).Trim(), true);
								else
									return "Access denied to path " + urlAddress + " This is due to the Client Setup / Services / Security Level setting";
							}
						}
						catch (Exception dummy)
						{
							if (throwErrors)
								throw new Exception(WebPageErrorConvert(dummy));
							return dummy.Message;
						}
						// The file is read through a fresh FileWebRequest; ZIP content comes back
						// base64 encoded.
						return FileGetRequest((FileWebRequest)WebRequest.Create(urlAddress), UTF8Encoding.UTF8);
					}
					catch (Exception err)
					{
						if (throwErrors)
							throw new Exception(WebPageErrorConvert(err));
						return err.Message;
					}
				}
				if (throwErrors)
					throw new Exception(WebPageErrorConvert(error));
				// Failures return the message followed by CRLF and the address, which is why
				// callers such as TranslateError and WebPageSystemLicRegExecute look for text
				// inside the result.
				return error.Message+"\r\n"+urlAddress;
			}
		}
		/// <summary>
		/// Reduces an exception to the numeric HTTP status when a response is attached, e.g. '404',
		/// and to its message otherwise.
		/// </summary>
		public static string WebPageErrorConvert(Exception error)
		{
			try
			{
				WebException wex = error as WebException;
				if (wex != null && wex.Response != null)
				{
					HttpWebResponse response = wex.Response as HttpWebResponse;
					if (response != null)
					{
						return ((int)response.StatusCode).ToString().Trim();
					}
				}
			}
			catch
			{
			}
			return error.Message;
		}
		/// <summary>
		/// GET with the process's default Windows credentials, at most four redirects and response
		/// headers limited to 4 KB; errors are returned as their message.
		/// </summary>
		public static string WebPageGetWithWinAuthToken(string addr)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(addr);
				request.Timeout = 300000;
				request.MaximumAutomaticRedirections = 4;
				request.MaximumResponseHeadersLength = 4;
				request.Credentials = CredentialCache.DefaultCredentials;
				request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				return WebPageGetRequest(request, UTF8Encoding.UTF8);

			}
			catch (Exception error)
			{
				return error.Message;
			}
		}
		/// <summary>
		/// Certificate validation callback that accepts a certificate only when the platform
		/// reported no policy errors.
		/// </summary>
		public static bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}
		/// <summary>
		/// Executes a prepared request and returns the body as text. Binary content types are
		/// returned as base64, with a '_ZIP_ENCODE_BASE64:' prefix for KMZ; everything else is
		/// decoded with encode.
		/// </summary>
		public static string WebPageGetRequest(HttpWebRequest request, Encoding encode)
		{
			if (request.ServerCertificateValidationCallback == null)
				request.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
			Security.ProtocolTypeSet();
			string buffer = "";
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				using (Stream stream = response.GetResponseStream())
				{
					string contentType = "";
					// The request's own content type is checked first and the response's only when
					// the request has none, so a content type set on the request decides the
					// reading mode whatever the server returns.
					if (request.ContentType != null)
						contentType = request.ContentType.ToLower();
					if (contentType.Length == 0 && response.ContentType != null)
						contentType = response.ContentType.ToLower();
					if (contentType.Length > 0)
					{
						if (contentType.Contains("/octet-stream") || contentType.Contains("/pdf") || contentType.StartsWith("image")
							|| contentType.StartsWith("audio") || contentType.StartsWith("video") || contentType.StartsWith("font/")
							|| contentType.Contains("/zip") || contentType.Contains("/x-rar") || contentType.Contains("/x-tar")
							|| contentType.Contains("/vnd.ms-excel") || contentType.Contains("/vnd.openxml") || contentType.Contains("/msword") || contentType.Contains("/kmz") || contentType.Contains(".kmz"))
						{
							using (MemoryStream memoryStrem = new MemoryStream())
							{
								stream.CopyTo(memoryStrem);
								byte[] outbuffer = memoryStrem.ToArray();
								if (contentType.Contains("/kmz") || contentType.Contains(".kmz"))
								{
									buffer = "_ZIP_ENCODE_BASE64:" + Convert.ToBase64String(outbuffer);
								}
								else
									buffer = Convert.ToBase64String(outbuffer);
							}


						}
						else
						{
							using (StreamReader reader = new StreamReader(stream, encode))
							{
								buffer = reader.ReadToEnd();
								reader.Close();
								response.Close();
							}
						}
					}
					else
					{
						using (StreamReader reader = new StreamReader(stream, encode))
						{
							buffer = reader.ReadToEnd();
							reader.Close();
							response.Close();
						}

					}
				}
			}
			return buffer;
		}
		/// <summary>
		/// Reads a file request completely into memory. Content longer than 10 bytes that begins
		/// with the ZIP signature 'PK' 03 04 is returned base64 encoded with a
		/// '_ZIP_ENCODE_BASE64:' prefix; anything else is decoded with encode.
		/// </summary>
		public static string FileGetRequest(FileWebRequest request, Encoding encode)
		{
			byte[] buffer = null;
			using (FileWebResponse response = (FileWebResponse)request.GetResponse())
			{
				using (Stream stream = response.GetResponseStream())
				{
					using (MemoryStream memoryStrem = new MemoryStream())
					{
						stream.CopyTo(memoryStrem);
						memoryStrem.Position = 0;
						buffer = memoryStrem.ToArray();
					}
				}
			}
			if(buffer.Length > 10 && buffer[0] == 0x50 && buffer[1] == 0x4b && buffer[2] == 0x03 && buffer[3] == 0x04)
			{
				return "_ZIP_ENCODE_BASE64:" + Convert.ToBase64String(buffer);
			}
			return encode.GetString(buffer);
		}
		/// <summary>
		/// Expands command blocks inside SQL text. Each block between the CommandBlockBegin and
		/// CommandBlockEnd markers is first swapped for a numbered placeholder; then its
		/// 'key=value' lines are parsed. For the UrlRequest and oAuthHeader commands, the
		/// placeholder is replaced by the request result, quoted for SQL by default, and blocks
		/// with any other command keep their placeholder in the text.
		/// </summary>
		public static void CommandBlock(ref string sqlCmd)
		{
			Schema.GeneralList.List commandList = new Schema.GeneralList.List();
			string buffer, block;
			int loopCount;
			// At most 100 blocks are taken; each found block is replaced at once, so the next
			// search finds the following one.
			for (loopCount = 0; loopCount < 100; loopCount++)
			{
				if (!Strings.FindBlock("/*JalraNex:CommandBlockBegin*/", "/*JalraNex:CommandBlockEnd*/", ref sqlCmd, out block, out buffer))
					break;
				// Line endings become LF and tabs become spaces before the lines are parsed.
				buffer = buffer.Replace("\r\n", "\n").Replace("\r","\n").Replace("\n\n", "\n").Replace("\t"," ");
				Schema.GeneralList.Item commandListItem = new Schema.GeneralList.Item("/*JalraNex:CommandBlockSeq:" + loopCount.ToString() + "*/", buffer);
				commandList.Add(commandListItem);
				// Replace changes every identical copy of the block, so repeated blocks share one
				// placeholder and one result.
				sqlCmd = sqlCmd.Replace(block, commandListItem.code);
			}
			foreach (Schema.GeneralList.Item commandListItem in commandList.items)
			{
				buffer = commandListItem.description;
				block = commandListItem.code;
				string[] bufferArray = buffer.Split('\n');
				string sCommand="";
				string sAuthetication = "";
				string sAuthenticationServiceType = "";
				string suRLAddress = "";
				string suRLContentType = "";
				string suRLVerb = "";
				string sConsumerKey = "";
				string sConsumerSecret = "";
				string sCertFilePath = "";
				string sCertPwd = "";
				bool sResultQuote = true;
				foreach (string bufferItem in bufferArray)
				{
					string bufferItemParsed = bufferItem.Trim();
					if (bufferItemParsed.Length == 0)
						continue;
					// Lines without '=' or starting with it are ignored; the key is the text left
					// of the first '=', compared ignoring case and spelled as in the checks below.
					int pos = bufferItemParsed.IndexOf("=");
					if (pos > 0)
					{
						string bufferItemParsedL = Strings.MidZ(bufferItemParsed, 0, pos).Trim();
						string bufferItemParsedR = Strings.MidZ(bufferItemParsed, pos + 1, bufferItemParsed.Length).TrimEnd();
						// A value written as '_DESend(...)' is unwrapped and decoded through
						// ProtectedContentDecode.
						if ((bufferItemParsedR.Length > 0) && (bufferItemParsedR.StartsWith("_DESend(")))
						{
							bufferItemParsedR=bufferItemParsedR.Replace("_DESend(", "");
							if (bufferItemParsedR.EndsWith(")"))
								bufferItemParsedR = Strings.MidZ(bufferItemParsedR, 0, bufferItemParsedR.Length - 1).Trim();
							bufferItemParsedR = ProtectedContentDecode(bufferItemParsedR.Trim());
						}
						//Get the fields that are on the left
						if (bufferItemParsedL.Equals("command", StringComparison.OrdinalIgnoreCase))
							sCommand = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("authenication", StringComparison.OrdinalIgnoreCase))
							sAuthetication = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("authenicationServiceType", StringComparison.OrdinalIgnoreCase))
							sAuthenticationServiceType = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("urlAddress", StringComparison.OrdinalIgnoreCase))
							suRLAddress = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("urlContentType", StringComparison.OrdinalIgnoreCase))
							suRLContentType = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("urlVerb", StringComparison.OrdinalIgnoreCase))
							suRLVerb = bufferItemParsedR.Trim().ToUpper();
						else if (bufferItemParsedL.Equals("consumerKey", StringComparison.OrdinalIgnoreCase))
							sConsumerKey = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("consumerSecret", StringComparison.OrdinalIgnoreCase))
							sConsumerSecret = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("authenicationServiceType", StringComparison.OrdinalIgnoreCase))
							sAuthenticationServiceType = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("certFilePath", StringComparison.OrdinalIgnoreCase))
							sCertFilePath = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("certPwd", StringComparison.OrdinalIgnoreCase))
							sCertPwd = bufferItemParsedR.Trim();
						else if (bufferItemParsedL.Equals("resultQuoteProtect", StringComparison.OrdinalIgnoreCase))
							sResultQuote = Data.IsYes(bufferItemParsedR.Trim());
					}
				}
				// UrlRequest puts the fetched content in place. A named certificate file is loaded
				// with its password and used only on the oAuth1 path; any other authentication
				// value goes to WebPageGet as its authorization string.
				if (sCommand.Equals("UrlRequest", StringComparison.OrdinalIgnoreCase))
				{
					X509Certificate2 cert = null;
					if (sCertFilePath.Length > 0)
						cert = new X509Certificate2(sCertFilePath, sCertPwd);
					// The verb defaults to GET and is used only on the oAuth1 path.
					if (suRLVerb.Length == 0) //Default is just a GET
						suRLVerb = "GET";
					string results = "";
					if (sAuthetication.Equals("oAuth1", StringComparison.OrdinalIgnoreCase))
						results = galrarix.Library.oAuth.oAuth1.Request(sAuthenticationServiceType,suRLAddress, suRLVerb, suRLContentType, sConsumerKey, sConsumerSecret,cert);
					else
					{
						results = WebPageGet(suRLAddress, sAuthetication, "", suRLContentType);
					}
					// Unless resultQuoteProtect holds a value Data.IsYes rejects, the result goes
					// through Data.QuoteProtect with a single quote so it can stand as a SQL
					// literal.
					if (sResultQuote)
						results = Data.QuoteProtect(results, "'", true);
						sqlCmd = sqlCmd.Replace(block, results);
				}
				else if (sCommand.Equals("oAuthHeader", StringComparison.OrdinalIgnoreCase))
				{
					// oAuthHeader puts the oAuth1 request header in place instead of the response;
					// without oAuth1 it fetches the address the same way as UrlRequest.
					X509Certificate2 cert = null;
					if (sCertFilePath.Length > 0)
						cert = new X509Certificate2(sCertFilePath, sCertPwd);
					if (suRLVerb.Length == 0) //Default is just a GET
						suRLVerb = "GET";
					string results = "";
					if (sAuthetication.Equals("oAuth1", StringComparison.OrdinalIgnoreCase))
						results = galrarix.Library.oAuth.oAuth1.RequestHeader(sAuthenticationServiceType, suRLAddress, suRLVerb, suRLContentType, sConsumerKey, sConsumerSecret,"","",cert);
					else
					{
						results = WebPageGet(suRLAddress, sAuthetication, "", suRLContentType);
					}
					if (sResultQuote)
						results = Data.QuoteProtect(results, "'", true);
					sqlCmd = sqlCmd.Replace(block, results);
				}
			}



		}
	}
}
