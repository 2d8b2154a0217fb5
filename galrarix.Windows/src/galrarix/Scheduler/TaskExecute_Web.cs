using System;
using System.Diagnostics;
using System.IO;
using galrarix.Library;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        /// <summary>
        /// Saves the page at url through Chrome headless as the web page action's PDF, or PNG image when its Chrome
        /// type is PNG: after its wait seconds, at its zoom and with its own Chrome arguments.
        /// </summary>
        bool _ExecuteChromeHeadless(TaskExecuteState state, string url, string saveAs, out string errorMessage)
        {
            bool image = state.actionItem.parameters.FindValue("_WebPageChromeType", "").Equals("PNG", StringComparison.OrdinalIgnoreCase);
            string file = Path.Combine(Path.GetTempPath(), "SL_Chrome_" + Guid.NewGuid().ToString("N") + (image ? ".png" : ".pdf"));
            string options = image ? "--screenshot=\"" + file + "\"" : "--print-to-pdf=\"" + file + "\" --no-pdf-header-footer";
            int wait = Data.ValInt(state.actionItem.parameters.FindValue("_WebPageChromeWaitSeconds", "0"));
            if (wait > 0) options += " --virtual-time-budget=" + (wait * 1000);
            string zoom = state.actionItem.parameters.FindValue("_WebPageFileChromeZoom", "").Trim();
            if (zoom.Length > 0) options += " --force-device-scale-factor=" + zoom;
            options += " " + state.actionItem.parameters.FindValue("_WebPageChromeArgs", "").Trim();
            if (!_ChromeHeadlessRun(url, options, 60 + wait, out errorMessage)) return false;
            if (!File.Exists(file))
            {
                errorMessage = "Chrome headless saved nothing for " + url;
                return false;
            }
            if (saveAs.Length > 0) File.Copy(file, saveAs, true);
            File.Delete(file);
            return true;
        }

        /// <summary>
        /// Runs Chrome headless (chromium where the program is not on Windows) on the url with the options, in a new
        /// profile folder, without its background network calls; as root it needs --no-sandbox.
        /// </summary>
        bool _ChromeHeadlessRun(string url, string options, int timeOutSeconds, out string errorMessage)
        {
            errorMessage = "";
            string chrome = Path.DirectorySeparatorChar == '\\' ? Environment.ExpandEnvironmentVariables(@"%ProgramFiles%\Google\Chrome\Application\chrome.exe") : "chromium";
            string profile = Path.Combine(Path.GetTempPath(), "SL_Chrome_" + Guid.NewGuid().ToString("N"));
            string args = "--headless --disable-gpu --no-first-run --disable-background-networking --disable-component-update --disable-sync --disable-quic"
                + (Environment.UserName == "root" ? " --no-sandbox" : "") + " --user-data-dir=\"" + profile + "\" " + options + " \"" + url + "\"";
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(chrome, args) { UseShellExecute = false, CreateNoWindow = true }))
                {
                    if (!process.WaitForExit(timeOutSeconds * 1000))
                    {
                        process.Kill();
                        errorMessage = "Chrome headless timed out after " + timeOutSeconds + " seconds on " + url;
                    }
                    else if (process.ExitCode != 0)
                        errorMessage = "Chrome headless ended with " + process.ExitCode + " on " + url;
                }
            }
            catch (Exception ex)
            {
                errorMessage = chrome + ": " + ex.Message;
            }
            try { Directory.Delete(profile, true); } catch { }
            return errorMessage.Length == 0;
        }
    }
}
