/*
 * Event handlers of the Foundry form for product branding, the selected field's advanced dialog,
 * and starting or stopping this instance's Windows service. The image and icon handlers load a
 * user-chosen file into _foundryItem.branding, show it in the matching picture box, and set
 * _saveRequired. The clear handlers undo that and also set the flag. Errors from file loading or
 * the dialog are shown through Debug.Log.ShowError instead of being thrown. The service routine
 * scans every service on the local machine and stops at the first one whose display name matches
 * this instance.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;

namespace galrarix.Windows
{
    // Product branding pictures, the field's advanced settings and the restart of the Windows service.
    public partial class Foundry : Form
    {
        /// <summary>The splash/logo picture of the product: kept in the branding and named by brandingLogo.</summary>
        private void btProductImageLoad_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Filter = "Images (*.png;*.jpg;*.jpeg;*.gif;*.bmp)|*.png;*.jpg;*.jpeg;*.gif;*.bmp";
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // The file is read fully into memory and the image is built from that stream.
                    // The picture is therefore not made from a handle that stays open on the
                    // chosen file.
                    _foundryItem.branding.splashScreen = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(dialog.FileName)));
                    // For a chosen file "logo.png", code becomes "logo" and fileName becomes
                    // "logo.png".
                    _foundryItem.brandingLogo.code = Path.GetFileNameWithoutExtension(dialog.FileName);
                    _foundryItem.brandingLogo.fileName = Path.GetFileName(dialog.FileName);
                    pcProductImage.Image = _foundryItem.branding.splashScreen;
                    _saveRequired = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btProductImageClear_Click(object sender, EventArgs e)
        {
            _foundryItem.branding.splashScreen = null;
            // A fresh include-file item replaces the old one, so both its code and its file name
            // are cleared together with the picture.
            _foundryItem.brandingLogo = new galrarix.Schema.IncludeFile.Item();
            pcProductImage.Image = null;
            _saveRequired = true;
        }

        private void btProductIconLoad_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Filter = "Icons (*.ico)|*.ico";
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // An unreadable or non-icon file makes the Icon constructor throw. The catch
                    // below reports it, and branding and the picture box are left unchanged.
                    _foundryItem.branding.icon = new System.Drawing.Icon(dialog.FileName);
                    pcProductIcon.Image = _foundryItem.branding.icon.ToBitmap();
                    _saveRequired = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btProductIconClear_Click(object sender, EventArgs e)
        {
            _foundryItem.branding.icon = null;
            pcProductIcon.Image = null;
            _saveRequired = true;
        }

        private void btFieldAdvanced_Click(object sender, EventArgs e)
        {
            // The dialog needs both a selected table and a selected field, so the click does
            // nothing until both exist.
            if (_tableItem == null || _fieldItem == null) return;
            try
            {
                using (var advanced = new FoundryFieldAdvanced(_foundryItem, _tableItem, _fieldItem, _localization))
                {
                    // The field editor is refreshed only when the dialog returns OK.
                    if (advanced.ShowDialog(this) == DialogResult.OK) DisplayFieldItem(_fieldViewItem, _fieldItem);
                }
                // The grid row is redrawn after both OK and Cancel.
                DisplayFieldRow(_fieldViewItem, _fieldItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Starts or stops the Windows service of this instance (display name "Jalranex ...:idNo"),
        /// waiting up to a minute for it. False when there is no such service or it did not reach
        /// the state; silent suppresses the message.
        /// </summary>
        private bool WindowsServiceStartStop(bool start, bool silent)
        {
            try
            {
                foreach (ServiceController sc in ServiceController.GetServices(Environment.MachineName))
                {
                    // Both sides are lower-cased, so the match ignores case. The display name must
                    // start with the fixed prefix and contain a colon followed by this instance's
                    // idNo.
                    if (!sc.DisplayName.ToLower().StartsWith("jalranex") || !sc.DisplayName.ToLower().Contains(":" + App.instance.idNo.ToLower())) continue;
                    ServiceControllerStatus target = start ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                    // A service already in the target state is not sent a command, and the method
                    // reports success straight away.
                    if (sc.Status != target)
                    {
                        if (start) sc.Start(); else sc.Stop();
                        // If the state is not reached within 60 seconds, WaitForStatus throws. The
                        // catch below then logs a warning unless silent is set, and the method
                        // returns false.
                        sc.WaitForStatus(target, TimeSpan.FromSeconds(60));
                    }
                    // Only the first matching service is acted on. The return ends the scan, so
                    // the "not found" message is reached only when nothing matched.
                    return sc.Status == target;
                }
                if (!silent) DisplayLogAdd("Service", App.instance.idNo, "No Jalranex Windows Service found for this instance", "Warning");
            }
            catch (Exception ex)
            {
                if (!silent) DisplayLogAdd("Service", App.instance.idNo, ex.Message, "Warning");
            }
            return false;
        }
    }
}
