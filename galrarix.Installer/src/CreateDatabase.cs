/*
 * Collects SQL Server connection details during setup, and when Next is pressed makes sure the
 * Jalranex database exists on that server, creating it when its count in master.sys.databases is
 * zero. When AdventureWorks is missing and attaching was requested, it attaches the AdventureWorks
 * data and log files from the install folder. The installer's Commit shows this form modally and,
 * on OK, reads the server name, security mode and credentials back through the read-only
 * properties.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace galrarix.Installer
{
    public partial class CreateDatabase : Form
    {
        /// <summary>
        /// Set by the caller. When false, a missing AdventureWorks database is left alone and
        /// AdventureWorksDatabaseExists stays false.
        /// </summary>
        private bool _AttachAdventureWorks;
        private string _installDir = "";
        public CreateDatabase(bool SqlExpress, string InstallDir, bool AttachAdventureWorks)
        {
            InitializeComponent();
            _installDir = InstallDir;
            _AttachAdventureWorks = AttachAdventureWorks;
            // Prefills the SQLEXPRESS named instance when the caller detected SQL Express,
            // otherwise the default instance on localhost.
            txtServerName.Text = SqlExpress ? @"localhost\sqlexpress" : @"localhost";
        }

        public bool AdventureWorksDatabaseExists = false;

        /// <summary>
        /// Both steps use the form's current connection values. Each query opens and closes its own
        /// connection through SQLServer.
        /// </summary>
        private void btnCreateDatabase_Click(object sender, EventArgs e)
        {
            string _TestSql;
            {
                try
                {
                    _TestSql = @"select count(*) from master.sys.databases sd where name = N'Jalranex' ";
                    if ((int)SQLServer.ExecuteSqlScaler("master", _TestSql, txtServerName.Text, chkIntegratedSecurity.Checked, txtUser.Text, txtPassword.Text) == 0)
                         SQLServer.ExecuteSqlNonQuery("master", "CREATE DATABASE Jalranex", txtServerName.Text, chkIntegratedSecurity.Checked, txtUser.Text, txtPassword.Text);
                       
                }
                catch (Exception ex)
                {
                    MessageBox.Show(new WindowWrapper(this.Handle), ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The Next button closes the dialog with OK by default. Clearing DialogResult
                    // keeps the dialog open so the user can correct the server or credentials.
                    this.DialogResult = DialogResult.None;
                    return;
                }
                try
                {
                    _TestSql = @"select count(*) from master.sys.databases sd where name = N'AdventureWorks' ";
                    if ((int)SQLServer.ExecuteSqlScaler("master", _TestSql, txtServerName.Text, chkIntegratedSecurity.Checked, txtUser.Text, txtPassword.Text) == 0)
                    {
                        if (_AttachAdventureWorks)
                        {
                            // Create the AdventureWorks Database
                            string _dir = (_installDir ?? "").Replace("'", "''");
                            // The path was single-quote doubled so that it can sit inside the
                            // N'...' literals. For example, C:\O'Brien\ becomes C:\O''Brien\.
                            string _SP = @"exec sp_attach_db @dbname=N'AdventureWorks', @filename1=N'" 
                                            +  _dir
                                            +  @"\Demo Database\AdventureWorks_Data.mdf', @filename2=N'"
                                            +  _dir
                                            +  @"\Demo Database\AdventureWorks_Log.ldf'" ;
 
                            SQLServer.ExecuteSqlNonQuery("master", _SP,
                            txtServerName.Text, chkIntegratedSecurity.Checked, txtUser.Text, txtPassword.Text);
                            // Set only after sp_attach_db returned without an exception.
                            AdventureWorksDatabaseExists = true;
                        }
                    }
                    else
                    {
                        //Adventure Works Database exits... nothin to do 
                        AdventureWorksDatabaseExists = true; 
                    }
                }
                catch (Exception ex)
                {
                    // This failure does not reset DialogResult, so the dialog still closes with OK
                    // and AdventureWorksDatabaseExists keeps its earlier value.
                    MessageBox.Show(new WindowWrapper(this.Handle), ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        public string ServerName { get { return txtServerName.Text; } }
        public bool IntegratedSecurity { get { return chkIntegratedSecurity.Checked; } }
        public string UserName { get { return txtUser.Text; } }
        public string Password { get { return txtPassword.Text; } }

        private void chkIntegratedSecurity_CheckedChanged(object sender, EventArgs e)
        {
            // The credential boxes are editable only for SQL authentication. They start disabled
            // because the check box starts checked.
            txtUser.Enabled = !chkIntegratedSecurity.Checked;
            txtPassword.Enabled = !chkIntegratedSecurity.Checked;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
