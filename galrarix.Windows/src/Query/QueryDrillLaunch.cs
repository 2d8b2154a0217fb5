/*
 * Opens query preview windows (QueryPreviewSplit) modally, owned by parentHwnd when it is set. The
 * window can start from a saved report file, start empty, start from a given query item, or start
 * after the user picks outputs in a drilldown dialog. The session and gateway come in through the
 * constructors. Show relies on _queryItem and _mode, which only the third constructor sets. Every
 * entry point catches exceptions and reports them through Debug.Log.ShowError with the class and
 * method name.
 */
using galrarix.Query.Command;
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class QueryDrillLaunch
    {
        #region -- Class Variables --
        /// <summary>
        /// When null, the windows opened here are shown without an owner.
        /// </summary>
        public IWin32Window parentHwnd;
        public Gateway.Main _gateway;
        public Guid _userSessionID;
        public galrarix.Query.Command.Item _queryItem;
        public galrarix.Query.QueryMode _mode; // Initialise once on first execution into a window 
        public string _arguments = "";
        #endregion

        #region -- Constructors --
        public QueryDrillLaunch(Gateway.Main gateway, Guid userSessionID)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
        }

        public QueryDrillLaunch(Gateway.Main gateway, Guid userSessionID, string arguments)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
            _arguments = arguments;

        }
        public QueryDrillLaunch(Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.QueryMode mode)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
            _queryItem = queryItem.Clone();
            _arguments = "";
            _mode = mode;
        }


        #endregion


        #region -- Methods --
        /// <summary>
        /// Reads a serialized ReportDetailsPack from the file and opens it in a preview window. A
        /// missing or empty file name shows an error box and opens nothing.
        /// </summary>
        public void ExplorerLaunch(string fileName, bool refreshNow, bool showDialog)
        {
            try
            {
                #region -- Validate --
                if (string.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
                {
                    MessageBox.Show("Invalid file name " + fileName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                #endregion

                galrarix.Types.QueryReport.ReportDetailsPack item = new galrarix.Types.QueryReport.ReportDetailsPack();
                item.SerializeFileRead(fileName);

                QueryPreviewSplit drillWindow = new QueryPreviewSplit(this._gateway, this._userSessionID, item, null);
                if (this.parentHwnd != null) drillWindow.ShowDialog(this.parentHwnd);
                else drillWindow.ShowDialog();
            }
            catch (Exception e1)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e1.Message);
            }

        }

        public void ExplorerLaunch()
        {
            try
            {
                // The cast to Localization picks the constructor overload that takes a
                // Localization, since a bare null would not say which overload is meant.
                QueryPreviewSplit drillWindow = new QueryPreviewSplit(this._gateway, this._userSessionID, (Localization)null);
                if (this.parentHwnd != null) drillWindow.ShowDialog(this.parentHwnd);
                else drillWindow.ShowDialog();
            }
            catch (Exception e1)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e1.Message);
            }

        }

        /// <summary>
        /// The preview works on a clone of the passed query item, and the report title is used as
        /// the window title.
        /// </summary>
        public void ExplorerLaunch(galrarix.Query.Command.Item queryItem, string reportTitle, bool refreshNow, bool showDialog)
        {
            try
            {
                galrarix.Query.Command.Item item = queryItem.Clone();

                QueryPreviewSplit drillWindow = new QueryPreviewSplit(this._gateway, this._userSessionID, item, reportTitle, true, null);
                if (this.parentHwnd != null) drillWindow.ShowDialog(this.parentHwnd);
                else drillWindow.ShowDialog();
            }
            catch (Exception e1)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e1.Message);
            }
        }

        public void Show()
        {
            Show(this.parentHwnd);
        }

        /// <summary>
        /// Requires _queryItem to be set. Without it the first access throws, and the exception is
        /// logged by the catch below.
        /// </summary>
        public void Show(IWin32Window hwnd)
        {
            try
            {
                string filter = "";
                // Clearing drill and union changes the stored _queryItem itself, so later calls to
                // Show also start without them.
                if (this._queryItem.drill != null) this._queryItem.drill = null; // Remove old crap
                if (this._queryItem.union != null) this._queryItem.union = null; // Remove old crap
                // The drilldown dialog is told to use detail mode only when _mode is Detail.
                QueryDrillownOutputsOnly drilldown = new QueryDrillownOutputsOnly(this._gateway,this._userSessionID,null, this._queryItem, filter, this._mode == galrarix.Query.QueryMode.Detail);

                // Any result other than OK ends here without opening a preview.
                if (drilldown.ShowDialog() != DialogResult.OK) return;

                galrarix.Query.Split.List split = new galrarix.Query.Split.List();

                // The preview uses a clone of the query as edited in the drilldown dialog, not the
                // original _queryItem.
                galrarix.Query.Command.Item item3 = drilldown._queryItem.Clone();

                // The empty filter string is passed where the preview takes its title.
                QueryPreviewSplit window = new QueryPreviewSplit(this._gateway, this._userSessionID, item3, filter, true, null);
                if (hwnd != null) window.ShowDialog(hwnd);
                else window.ShowDialog();

            }
            catch (Exception e1)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e1.Message);
            }
        }

        #endregion

    }
}
