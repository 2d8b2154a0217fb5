/*
 * Shows a dialog that previews query output through an embedded QueryPreview user control. It is
 * built either from a query item, which is cloned, or from an existing result set, which is handed
 * to the control as cached data. On load the form fills its image list and picks a window icon
 * from the drill-through flag. It then validates the query item through the gateway, if there is
 * one, and starts the control's display.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using galrarix.Gateway;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Debug;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Query
{
	public partial class QueryPreview : System.Windows.Forms.Form
	{
		private galrarix.Gateway.Main _gateway;
		private System.Guid _userSessionID;
		private galrarix.Query.Command.Item _queryItem = null;
		private bool _drillThrough;
		private Results _rs = null;

		public QueryPreview()
		{
			InitializeComponent();
		}

		public QueryPreview(
			galrarix.Gateway.Main gateway,
			System.Guid userSessionID, 
			galrarix.Query.Command.Item queryItem, bool drillThrough, string title)
		{
			InitializeComponent();
			_gateway = gateway;
			_userSessionID = userSessionID;
			_queryItem = queryItem.Clone();
			_drillThrough = drillThrough;
			// The title must not be null; an empty title keeps the designer caption "Query
			// Preview".
			if (title.Length > 0)
				Text=title;
		}

		public QueryPreview(
			galrarix.Gateway.Main gateway,
			System.Guid userSessionID, 
			galrarix.Query.Data.Results rs,  string title)
		{
			InitializeComponent();
			_gateway = gateway;
			_userSessionID = userSessionID;
			_queryItem = null;
			_drillThrough = false;
			_rs = rs;
			if (title.Length > 0)
				Text = title;
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void QueryPreview_Load(object sender, System.EventArgs e)
		{
			try
			{
				galrarix.Windows.Library.ImageList.Load(imageListMain);
			}
			catch( Exception er)
			{
				galrarix.Debug.Log.ShowError(GetType() + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
			}

			try
			{
				if (_drillThrough)
					Icon = galrarix.Library.Icons.GetIcon("DrillThrough");
				else
					Icon = galrarix.Library.Icons.GetIcon("QueryBuilder");
			}
			catch
			{
			}

			try
			{
				queryPreview1.Enabled = false;
				if (_queryItem != null)
				{
					if (_gateway.query.Validate(_userSessionID, ref _queryItem, ValidLevel.All) == false)
					{
						System.Windows.Forms.MessageBox.Show(_queryItem.status.message, "Invalid Query", MessageBoxButtons.OK, MessageBoxIcon.Information);
						// After a failed validation the control stays disabled and its display is
						// never started.
						return;
					}
				}
				else
				{
					queryPreview1._dataResultsUseCached = true;
					queryPreview1._dataResults = _rs;
				}
					
				Application.DoEvents();
				
				queryPreview1.Enabled = true;
				// On the result-set path _queryItem is null, so the cached fields set above are
				// already in place before this call.
				queryPreview1.DisplayStart(_gateway, _userSessionID, _queryItem);
			}
			catch( Exception er)
			{
				galrarix.Debug.Log.ShowError(GetType() + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
			}

		}

		private void queryPreview1_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
