/*
 * Runs desktop-side tools through late binding instead of compile-time references. It builds an
 * MSBuild project with the legacy Microsoft.Build.Engine, writes a desktop .lnk through the
 * WScript.Shell COM object, and opens or PDF-renders a report with a viewer type from
 * galrarix.ReportViewer. Each method first loads its assembly or COM object, creates instances by
 * type name and then calls members by name through NewLateBinding, so a wrong member name fails
 * only at run time. The methods share no state and can be called in any order.
 */
using System;
using System.Reflection;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace galrarix.Eval {
	public partial class Library {
		
		/// <summary>
		/// Returns the engine's own build result; a blank or whitespace-only path returns false
		/// before any assembly is loaded.
		/// </summary>
		public Boolean CompileProject(String projectFile, String logFile) {
			if (projectFile.Trim().Length == 0) {
				return false;
			}
			Assembly projectAssembly = null;
			// Engine locations are tried in order 4.6.1, then 4.0, then 3.5; the 3.5 path is
			// loaded without an existence check, so a missing file throws here on Windows.
			String engineLocation = "C:\\Program Files (x86)\\Reference Assemblies\\Microsoft\\Framework\\.NETFramework\\v4.6.1\\Microsoft.Build.Engine.dll";
			if (System.IO.File.Exists(engineLocation)) {
				projectAssembly = Assembly.LoadFrom(engineLocation);
			} else {
				engineLocation = "C:\\Program Files (x86)\\Reference Assemblies\\Microsoft\\Framework\\.NETFramework\\v4.0\\Microsoft.Build.Engine.dll";
				if (System.IO.File.Exists(engineLocation)) {
					projectAssembly = Assembly.LoadFrom(engineLocation);
				} else {
					engineLocation = "C:\\Program Files (x86)\\Reference Assemblies\\Microsoft\\Framework\\v3.5\\Microsoft.Build.Engine.dll";
					if (Environment.OSVersion.Platform == PlatformID.Unix && !System.IO.File.Exists(engineLocation)) {
						// Off Windows the engine is the runtime's own (Mono's xbuild), in its GAC.
						projectAssembly = Assembly.Load("Microsoft.Build.Engine, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
					} else {
						projectAssembly = Assembly.LoadFrom(engineLocation);
					}
				}
			}
			// Engine, FileLogger and Project are all created from the one loaded assembly, so they
			// belong to the same engine version.
			Object engineObject = projectAssembly.CreateInstance("Microsoft.Build.BuildEngine.Engine");
			Object fileLogger = projectAssembly.CreateInstance("Microsoft.Build.BuildEngine.FileLogger");
			// A null or blank logFile leaves the logger parameters unset, but the logger is still
			// registered. Mono's logger reads the name "LogFile" case-sensitively.
			if (logFile != null && logFile.Trim().Length > 0) {
				NewLateBinding.LateSet(fileLogger, null, "Parameters", new Object[] {
					"LogFile=" + logFile
				}, null, null);
			}
			object[] args;
			bool[] callBypass;
			// The copy-back array asks the late binder to report ByRef parameters: an element set
			// true on input stays true only if that argument was passed ByRef, and args then holds
			// the callee's value, which is copied into the local below.
			args = new Object[] { fileLogger };
			callBypass = new bool[] { true };
			// The logger is registered before the build so the build output reaches it; the final
			// true discards any return value.
			NewLateBinding.LateCall(engineObject, null, "RegisterLogger", args, null, null, callBypass, true);
			if (callBypass[0]) {
				fileLogger = args[0];
			}
			// The Project instance loads and parses the file, while the build itself goes through
			// the engine by path.
			Object projectObject = projectAssembly.CreateInstance("Microsoft.Build.BuildEngine.Project");
			args = new Object[] { projectFile };
			callBypass = new bool[] { true };
			NewLateBinding.LateCall(projectObject, null, "Load", args, null, null, callBypass, true);
			if (callBypass[0]) {
				projectFile = (String)Conversions.ChangeType(args[0], typeof(String));
			}
			args = new Object[] { projectFile };
			callBypass = new bool[] { true };
			// LateGet is used here instead of LateCall because the build's return value is needed.
			Object resultCompile = NewLateBinding.LateGet(engineObject, null, "BuildProjectFile", args, null, null, callBypass);
			if (callBypass[0]) {
				projectFile = (String)Conversions.ChangeType(args[0], typeof(String));
			}
			// Conversions.ToBoolean applies VB conversion rules to whatever object the late call
			// returned.
			Boolean sResult = Conversions.ToBoolean(resultCompile);
			// Loggers are removed only when every call above succeeded; an exception from the
			// build skips this step.
			NewLateBinding.LateCall(engineObject, null, "UnregisterAllLoggers", new Object[] {
			}, null, null, null, true);
			return sResult;
		}
		
		/// <summary>
		/// Writes Desktop\Title.lnk pointing at app; for example, Title "Editor" gives Editor.lnk
		/// in the user's Desktop folder. If Save throws and neither retry condition holds, the
		/// exception is dropped and no shortcut is written.
		/// </summary>
		public void CreateShortCut(String Title, String comment, String app, String arguments, String iconLocation) {
			String WshShellPath;
			Object WSH = Interaction.CreateObject("WScript.Shell", "");
			WshShellPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
			Object link = NewLateBinding.LateGet(WSH, null, "CreateShortcut", new Object[] {
				WshShellPath + "\\" + Title + ".lnk"
			}, null, null, null);
			NewLateBinding.LateSet(link, null, "Arguments", new Object[] {
				arguments
			}, null, null);
			NewLateBinding.LateSet(link, null, "Description", new Object[] {
				comment
			}, null, null);
			NewLateBinding.LateSet(link, null, "TargetPath", new Object[] {
				app
			}, null, null);
			// An empty iconLocation leaves the shortcut with its default icon.
			if (iconLocation.Length > 0) {
				NewLateBinding.LateSet(link, null, "IconLocation", new Object[] {
					iconLocation
				}, null, null);
			}
			// WindowStyle 1 is the shell's normal-window setting.
			NewLateBinding.LateSet(link, null, "WindowStyle", new Object[] {
				1
			}, null, null);
			// The shortcut starts in the user's Personal folder, not in the folder of app.
			NewLateBinding.LateSet(link, null, "WorkingDirectory", new Object[] {
				System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
			}, null, null);
			try {
				NewLateBinding.LateCall(link, null, "Save", new Object[0], null, null, null, true);
			} catch (Exception ex) {
				// When the error text contains "?" or the title contains ":", the retry drops
				// Title and uses a fixed prefix plus the current time formatted as hhmmss, so two
				// retries within the same second reuse one name. The bitwise | evaluates both
				// tests.
				if (ex.Message.Contains("?") | Title.Contains(":")) {
					link = NewLateBinding.LateGet(WSH, null, "CreateShortcut", new Object[] {
						WshShellPath + "\\Jalranex_" + Strings.Format(DateAndTime.Now, "hhmmss") + ".lnk"
					}, null, null, null);
					NewLateBinding.LateSet(link, null, "Arguments", new Object[] {
						arguments
					}, null, null);
					NewLateBinding.LateSet(link, null, "Description", new Object[] {
						comment
					}, null, null);
					NewLateBinding.LateSet(link, null, "TargetPath", new Object[] {
						app
					}, null, null);
					NewLateBinding.LateSet(link, null, "WindowStyle", new Object[] {
						1
					}, null, null);
					NewLateBinding.LateSet(link, null, "WorkingDirectory", new Object[] {
						System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
					}, null, null);
					if (iconLocation.Length > 0) {
						NewLateBinding.LateSet(link, null, "IconLocation", new Object[] {
							iconLocation
						}, null, null);
					}
					// This second Save is outside any try, so a failure here reaches the caller.
					NewLateBinding.LateCall(link, null, "Save", new Object[0], null, null, null, true);
				}
			}
		}

		/// <summary>
		/// Loads the viewer type, hands the report file, gateway and session to ViewerSetup, then
		/// titles the viewer and shows it.
		/// </summary>
		public void RdlReportViewerWindow(Object gateway, Guid userSessionID, String fileName, String reportTitle, Boolean showDiaLog) {
			Assembly rdl;
			Object viewer;
			try {
				// LoadWithPartialName returns null when nothing matches, hence the null check
				// below as well as the catch; both fall back to a relative file name, which
				// LoadFrom resolves against the current directory.
				rdl = Assembly.LoadWithPartialName("galrarix.ReportViewer");
			} catch (Exception ex) {
				rdl = Assembly.LoadFrom("galrarix.ReportViewer.dll");
			}
			if (rdl == null) {
				rdl = Assembly.LoadFrom("galrarix.ReportViewer.dll");
			}
			viewer = rdl.CreateInstance("galrarix.ReportViewer.Viewer");
			object[] args;
			bool[] callBypass;
			args = new Object[] { fileName, gateway, userSessionID };
			callBypass = new bool[] { true, true, true };
			// All three arguments are offered for copy-back as in CompileProject, so ViewerSetup
			// may replace any of the locals.
			NewLateBinding.LateCall(viewer, null, "ViewerSetup", args, null, null, callBypass, true);
			if (callBypass[0]) {
				fileName = (String)Conversions.ChangeType(args[0], typeof(String));
			}
			if (callBypass[1]) {
				gateway = args[1];
			}
			if (callBypass[2]) {
				userSessionID = (Guid)Conversions.ChangeType(args[2], typeof(Guid));
			}
			// An empty reportTitle keeps whatever Text the viewer already has.
			if (reportTitle.Length > 0) {
				NewLateBinding.LateSet(viewer, null, "Text", new Object[] {
					reportTitle
				}, null, null);
			}
			if (showDiaLog) {
				NewLateBinding.LateCall(viewer, null, "ShowDialog", new Object[0], null, null, null, true);
			} else {
				NewLateBinding.LateCall(viewer, null, "Show", new Object[0], null, null, null, true);
			}
		}
		
		/// <summary>
		/// Uses the same loading and setup as RdlReportViewerWindow, but the viewer is never shown:
		/// it is loaded, rendered to pdfFilename and closed.
		/// </summary>
		public void RdlReportViewerWindowConvertToPDF(Object gateway, Guid userSessionID, String fileName, String pdfFilename) {
			Assembly rdl;
			Object viewer;
			try {
				rdl = Assembly.LoadWithPartialName("galrarix.ReportViewer");
			} catch (Exception ex) {
				rdl = Assembly.LoadFrom("galrarix.ReportViewer.dll");
			}
			if (rdl == null) {
				rdl = Assembly.LoadFrom("galrarix.ReportViewer.dll");
			}
			viewer = rdl.CreateInstance("galrarix.ReportViewer.Viewer");
			object[] args;
			bool[] callBypass;
			args = new Object[] { fileName, gateway, userSessionID };
			callBypass = new bool[] { true, true, true };
			NewLateBinding.LateCall(viewer, null, "ViewerSetup", args, null, null, callBypass, true);
			if (callBypass[0]) {
				fileName = (String)Conversions.ChangeType(args[0], typeof(String));
			}
			if (callBypass[1]) {
				gateway = args[1];
			}
			if (callBypass[2]) {
				userSessionID = (Guid)Conversions.ChangeType(args[2], typeof(Guid));
			}
			// Load runs on the set-up viewer before RendertoPDF, in place of the Show or
			// ShowDialog call the window method makes.
			NewLateBinding.LateCall(viewer, null, "Load", new Object[] {
				true
			}, null, null, null, true);
			args = new Object[] { pdfFilename };
			callBypass = new bool[] { true };
			NewLateBinding.LateCall(viewer, null, "RendertoPDF", args, null, null, callBypass, true);
			if (callBypass[0]) {
				pdfFilename = (String)Conversions.ChangeType(args[0], typeof(String));
			}
			// Close is reached only if loading and rendering did not throw; clearing viewer drops
			// this method's reference to it.
			NewLateBinding.LateCall(viewer, null, "Close", new Object[0], null, null, null, true);
			viewer = null;
		}
	}
}
