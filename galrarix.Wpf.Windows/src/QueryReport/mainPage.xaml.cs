/*
 * Code-behind for the query report page: it holds a gateway and user session ID, passes them to
 * the embedded report control through Initialize, and exposes that control and its tab control as
 * properties.
 */
using System;
using System.Windows;
using galrarix.Wpf.Windows.Library;

using galrarix.Wpf.Windows.QueryReport;

namespace galrarix.Wpf.Windows.QueryReport
{
    public partial class MainPage
    {
        public galrarix.Gateway.Main _gateway;
        public Guid _userSessionID;
        /// <summary>
        /// Leaves both fields at their defaults, which Grid_Loaded then passes to the control.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }
        public MainPage(galrarix.Gateway.Main gateway, Guid userSessionID)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            ucQueryReport.Initialize(_gateway, _userSessionID);
        }        

        void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ucQueryReport.Initialize(_gateway, _userSessionID);
            }
            catch (Exception error)
            {
                // Reports the error with the type and method name as its source instead of
                // rethrowing.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        public MainUserControl userControl
        {
            get
            {
                return ucQueryReport;
            }
        }
        public Wpf.Windows.TabControl.TabControl userControlTabControl
        {
            get
            {
                return ucQueryReport.tabControl;
            }
        }
    }
}
