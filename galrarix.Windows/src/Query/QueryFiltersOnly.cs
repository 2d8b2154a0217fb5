/*
 * Lets the user edit a query item's criteria in a QueryDefine control cut down to its filter part.
 * The constructor stores the gateway, session, localization, item, title and viewer flag. Load
 * hides the control's other panels, translates the form and applies the title. Shown puts the
 * control in filters-only mode and starts its display. OK reads the edited item back into the
 * public _queryItem.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
  /// <summary>
  /// This form is used to edit criteria/filters
  /// of a query.
  ///</summary>
  public partial class QueryFiltersOnly : Form
  {
    public galrarix.Query.Command.Item _queryItem;
    private galrarix.Gateway.Main _gateway;
    private Guid _userSessionId;
    private Localization _localization;
    private bool _viewerMode;

    public QueryFiltersOnly() {
      InitializeComponent();
    }

    public QueryFiltersOnly(galrarix.Gateway.Main gateway, Guid userSessionId, Localization localization,
        galrarix.Query.Command.Item queryItem, string title, bool viewerMode) 
    {
      InitializeComponent();
      this._gateway = gateway;
      this._queryItem = queryItem;
      this._userSessionId = userSessionId;
      this._localization = localization;
      this._viewerMode = viewerMode;
      this._title = title;
    }

    private void queryDefine1_Load(object sender, EventArgs e)
    {

    }

    private void QueryFiltersOnly_Load(object sender, EventArgs e) 
    {
      try 
      {
        // A missing icon is ignored so the form still opens.
        this.Icon = galrarix.Library.Icons.GetIcon("QueryBuilder");
      }
      catch (System.Exception) {
      }

      try 
      {
        this.queryDefine1._queryItem = this._queryItem;

        // Hiding splitContainer2 and collapsing Panel2 of splitContainer1 leaves only Panel1
        // visible.
        this.queryDefine1.splitContainer2.Visible = false;
        this.queryDefine1.splitContainer2.Hide();
        this.queryDefine1.splitContainer1.Panel2.Hide();
        this.queryDefine1.splitContainer1.Panel2Collapsed = true;
        this.queryDefine1.splitContainer1.Panel1.Refresh();

        this._localization.TranslateWinForm(this, null);
        // An empty title keeps the translated caption.
        if (this._title.Length > 0) 
        {
          this.Text = this._title;
        }
      } 
      catch (Exception error) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." +
          System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
      }
    }

    private void QueryFiltersOnly_Shown(object sender, EventArgs e) 
    {
      // The mode flags are assigned before DisplayStart so they are in place when it runs.
      this.queryDefine1._filtersOnlyMode = true;
      this.queryDefine1._filtersOnlyModeViewer = this._viewerMode;
      this.queryDefine1.DisplayStart(this._gateway, this._userSessionId, this._queryItem);
    }

    private void btCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    private void btFinish_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      galrarix.Query.Command.Item item;
      // The edited item replaces the one passed in; Cancel leaves _queryItem unchanged.
      this.queryDefine1.QueryItemGet(out item, false, false);
      this._queryItem = item;
      this.Close();
    }
  }
}
