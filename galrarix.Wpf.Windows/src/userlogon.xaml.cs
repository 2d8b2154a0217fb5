/*
 * Code-behind for a WPF window; clicking the OK button just closes it.
 */
using System.Windows;

namespace galrarix.Wpf.Windows {
    public partial class userLogon : Window {
        public userLogon() {
            this.InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
