/*
 * A Windows Forms control for one product's writeback history settings. After a constructor picks
 * gateway or core mode, Display sets up the labels and icon and then calls HistoryDisplay, which
 * loads four settings into the controls. Every later radio button or check box change, and leaving
 * the minutes box, calls HistoryLevelUpdate, which writes all four settings back, while
 * _historyDisplayMode keeps the load from saving. The lookup buttons build Reference queries, and
 * in core mode they first need a gateway from Startup, which ControlRemoved later shuts down.
 * Delete All runs one SQL delete after a Yes, and View Report runs a Detail query on the history
 * and opens a preview.
 */
using galrarix.Windows.Library;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
	/// <summary>
	/// Edits one product's writeback history settings. In gateway mode it works through a supplied
	/// gateway and session. In core mode it reads settings from the local core and starts its own
	/// gateway only when a lookup needs one.
	/// </summary>
	public class EditProductWriteback : UserControl
	{
		/// <summary>
		/// Set only by the core-mode constructor and null in gateway mode. It supplies the
		/// settings, the admin session lookup, connection details and query processing.
		/// </summary>
		private Core _core = null;

		/// <summary>
		/// Product in core mode. Its code, codeUnique, super field and branding icon drive the
		/// labels, queries and settings keys.
		/// </summary>
		private galrarix.Schema.Product.Item _productItem = null;

		/// <summary>
		/// Product in gateway mode. Its serviceCode is passed to every settings call and to the
		/// table lookup query.
		/// </summary>
		private galrarix.Types.Product.Item _productItemGateway = null;

		/// <summary>
		/// Session on the core server. Startup uses it to find the admin connection, and the
		/// core-mode report runs under it.
		/// </summary>
		private Guid _coreUserSessionID = Guid.Empty;

		/// <summary>
		/// Gateway session. It is given directly in gateway mode and filled by Startup in core
		/// mode. ControlRemoved closes it when it is not empty.
		/// </summary>
		private Guid _userSessionID = Guid.Empty;

		/// <summary>
		/// Supplied in gateway mode, and in core mode created by Startup on the first lookup.
		/// Startup sets it back to null after any failed step.
		/// </summary>
		private galrarix.Gateway.Main _gateway = null;

		/// <summary>
		/// LanguageTextGet allows this to be null, but Display and Startup use it directly.
		/// </summary>
		private Localization _localization = null;

		/// <summary>
		/// Only the gateway constructor sets this to true. Each later method chooses between
		/// _productItemGateway and _productItem by it.
		/// </summary>
		private bool _gatewayMode = false;

		private bool _historyDisplayMode = false;

		/// <summary>
		/// Used only as the service argument of SqlExecute in Delete All. Settings calls use the
		/// product's own serviceCode instead, and this stays empty in core mode.
		/// </summary>
		private string _serviceCode = "";

		/// <summary>
		/// Designer container that owns the two image lists and the tooltip. Dispose releases it.
		/// </summary>
		private IContainer components = null;

		private GroupBox gpDetails;

		private TextBox txSuperFieldValue;

		private Label lbSuperField;

		private Button btTableLookup;

		private Button btSuperFieldLookup;

		private Label lbError;

		private PictureBox pcIcon;

		private System.Windows.Forms.ImageList imageListMain;

		private System.Windows.Forms.ImageList imageListProduct;

		private GroupBox groupBox1;

		private RadioButton opHistoryLevelBatchJobs;

		private RadioButton opHistoryLevelEverything;

		private GroupBox grHistoryClearOptions;

		private Label label78;

		private TextBox txHistoryOlderThan;

		private Label lbHistoryOlderThan;

		private RadioButton opHistoryLevelNone;

		private ToolTip toolTip1;

		private GroupBox groupBox2;

		private CheckBox ckHistoryClearSuccess;

		private Button btHistoryDeleteAll;

		private CheckBox ckHistoryDetailsFull;

		private Button btHistoryView;

		/// <summary>
		/// Parameterless form, with neither mode's fields set.
		/// </summary>
		public EditProductWriteback()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gateway mode: every settings and query call goes through the given gateway and session
		/// id.
		/// </summary>
		public EditProductWriteback(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Types.Product.Item productItemGateway, Localization localization)
		{
			InitializeComponent();
			try
			{
				_gatewayMode = true;
				_gateway = gateway;
				_productItemGateway = productItemGateway;
				_userSessionID = userSessionID;
				// Kept only for the Delete All SQL call.
				_serviceCode = serviceCode;
				_localization = localization;
			}
			catch (Exception ex)
			{
				// Errors in this control are passed to galrarix.Debug.Log.ShowError, tagged with
				// the type and method name, and are never rethrown to the caller.
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Core mode: the gateway stays null until Startup creates it, and the session id given
		/// here belongs to the core server.
		/// </summary>
		public EditProductWriteback(Core core, Guid userSessionID, galrarix.Schema.Product.Item productItem, Localization localization)
		{
			InitializeComponent();
			try
			{
				// In core mode _gatewayMode stays false, _gateway stays null and _userSessionID
				// stays empty until Startup runs.
				_core = core;
				_productItem = productItem;
				_coreUserSessionID = userSessionID;
				_localization = localization;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Returns the key unchanged when there is no localization, otherwise its translated text.
		/// </summary>
		private string LanguageTextGet(string text)
		{
			if (_localization == null)
			{
				return text;
			}
			return _localization.GetText(text);
		}

		private string LanguageTextGet(string text, string p1)
		{
			if (_localization == null)
			{
				// Without localization, p1 is appended after a space, for example ("Rows", "5")
				// gives "Rows 5", and an empty p1 leaves the text unchanged.
				return text + (" " + p1).TrimStart();
			}
			return _localization.GetText(text, p1);
		}

		/// <summary>
		/// Public entry point, called after either constructor. It sets the product title, shows or
		/// hides the super field row, loads the icon and finally reads the stored history settings
		/// into the controls.
		/// </summary>
		public void Display()
		{
			try
			{
				// Unlike LanguageTextGet, this needs a non-null localization.
				_localization.TranslateWinForm(this, null);
				// The super field controls are hidden by default and shown only when the product's
				// super field is active.
				txSuperFieldValue.Enabled = false;
				btSuperFieldLookup.Visible = false;
				txSuperFieldValue.Visible = false;
				lbSuperField.Visible = false;
				if (_gatewayMode)
				{
					// The group box title is the product's descriptionUnique in both modes.
					gpDetails.Text = _productItemGateway.descriptionUnique;
					if (_productItemGateway.superField.active)
					{
						lbSuperField.Text = _productItemGateway.superField.field.description;
						btSuperFieldLookup.Visible = true;
						txSuperFieldValue.Visible = true;
						lbSuperField.Visible = true;
						txSuperFieldValue.Text = "";
						btSuperFieldLookup.Enabled = true;
						// The table lookup stays disabled until a super field value is picked
						// through btSuperFieldLookup.
						btTableLookup.Enabled = false;
					}
					else
					{
						btTableLookup.Enabled = true;
					}
				}
				else
				{
					gpDetails.Text = _productItem.descriptionUnique;
					if (_productItem.superField.active)
					{
						// Core mode reads the label through description.getText(), while gateway
						// mode uses field.description as it is.
						lbSuperField.Text = _productItem.superField.item.description.getText();
						btSuperFieldLookup.Visible = true;
						txSuperFieldValue.Visible = true;
						lbSuperField.Visible = true;
						txSuperFieldValue.Text = "";
						btSuperFieldLookup.Enabled = true;
						btTableLookup.Enabled = false;
					}
					else
					{
						btTableLookup.Enabled = true;
					}
				}
				// Icon loading has its own try so that an image failure cannot stop HistoryDisplay
				// from running.
				try
				{
					// Fills the shared main image list so that btTableLookup can show its "Table"
					// image.
					galrarix.Windows.Library.ImageList.Load(imageListMain);
					btTableLookup.ImageList = imageListMain;
					btTableLookup.ImageAlign = ContentAlignment.MiddleLeft;
					btTableLookup.ImageKey = "Table";
					imageListProduct.Images.Clear();
					// These values replace the 16x16, 24-bit settings from InitializeComponent, so
					// the branding icon is kept at 32x32 with 32-bit colour.
					imageListProduct.ImageSize = new Size(32, 32);
					imageListProduct.ColorDepth = ColorDepth.Depth32Bit;
					if (_gatewayMode)
					{
						imageListProduct.Images.Add("_branding", _productItemGateway.branding.icon);
					}
					else
					{
						imageListProduct.Images.Add("_branding", _productItem.branding.icon);
					}
					// The list is cleared before the add, so index 0 is always the branding icon
					// just added.
					pcIcon.Image = imageListProduct.Images[0];
					pcIcon.SizeMode = PictureBoxSizeMode.AutoSize;
				}
				catch
				{
				}
				HistoryDisplay();
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Used only by the two lookup handlers in core mode. It returns true once a gateway with a
		/// session exists. On failure it returns false, after showing the reason in lbError.
		/// </summary>
		private bool Startup()
		{
			try
			{
				// A gateway that already exists is reused, so only the first lookup in core mode
				// starts a server and creates a session.
				if (_gateway != null)
				{
					return true;
				}
				_gateway = new galrarix.Gateway.Main();
				// The wait cursor is set and pending messages are processed so that the cursor
				// appears before the blocking server startup.
				base.Cursor = Cursors.WaitCursor;
				System.Windows.Forms.Application.DoEvents();
				_gateway.server._localConnectionsOnly = true;
				string errorText;
				if (!_gateway.server.Startup(false, out errorText))
				{
					lbError.Visible = true;
					lbError.Text = errorText;
					// Clearing the gateway lets the next click try Startup again.
					_gateway = null;
					return false;
				}
				// If the core admin session has gone, the gateway server that was just started is
				// shut down before giving up.
				if (!_core.server.userSession.FindID(_coreUserSessionID, out galrarix.Server.UserSession.Item connection))
				{
					_gateway.server.Shutdown();
					_gateway = null;
					lbError.Visible = true;
					lbError.Text = "Admin Session is now invalid!";
					return false;
				}
				// A token for the current core admin session is used to open a matching session on
				// the gateway, whose id is stored in _userSessionID.
				string token = galrarix.Server.User.List.UserTokenCreate(connection, 1000);
				if (!_gateway.server.user.SessionCreate(token, null, _localization.languageCode, 0.0, out _userSessionID))
				{
					_gateway.server.Shutdown();
					_gateway = null;
					lbError.Visible = true;
					lbError.Text = "Admin Session is now invalid!";
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				// The finally block also resets the cursor, so it returns to default on every
				// path.
				base.Cursor = Cursors.Default;
				lbError.Visible = true;
				lbError.Text = ex.Message;
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
			finally
			{
				base.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Picks a super field value. It builds a Reference query on the product with one Equal
		/// filter, the super field code against the current text, and opens a DynamicList on it.
		/// </summary>
		private void btSuperFieldLookup_Click(object sender, EventArgs e)
		{
			try
			{
				galrarix.Query.Command.Item queryCommandItem = null;
				if (_gatewayMode)
				{
					// Gateway mode builds the query from codeUnique alone here, while the table
					// lookup also passes the service code.
					queryCommandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, _productItemGateway.codeUnique, "");
					queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem(_productItemGateway.superField.field.code, galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
				}
				else
				{
					// In core mode no query is built until Startup has a gateway and session,
					// because DynamicList needs both.
					if (!Startup())
					{
						return;
					}
					queryCommandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, _productItem.codeUnique, "");
					queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem(_productItem.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
				}
				// When Display returns false, the method returns early, so the text box and table
				// button keep their state.
				if (!new galrarix.Windows.Lookup.DynamicList(_gateway, _localization)
				{
					showALL = false
				}.Display(_userSessionID, queryCommandItem, 0))
				{
					return;
				}
				// Display reports whether a value was chosen, and this line reads that value back
				// from the first filter item of the query command.
				txSuperFieldValue.Text = queryCommandItem.filter.items[0].items[0].value;
				// When the product has an active super field, Display leaves table lookup
				// disabled, and only choosing a value here enables it.
				btTableLookup.Enabled = true;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Opens the table lookup in admin settings mode. When the product has an active super
		/// field, the query is narrowed to the chosen super field value.
		/// </summary>
		private void btTableLookup_Click(object sender, EventArgs e)
		{
			try
			{
				galrarix.Query.Command.Item queryCommandItem = null;
				if (_gatewayMode)
				{
					// Only this gateway branch passes the product's serviceCode to the query
					// command. The core branch passes codeUnique alone.
					queryCommandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, _productItemGateway.serviceCode, _productItemGateway.codeUnique, "");
					// The text box is visible only when the product's super field is active, so
					// the filter is added only in that case.
					if (txSuperFieldValue.Visible)
					{
						queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem(_productItemGateway.superField.field.code, galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
					}
				}
				else
				{
					if (!Startup())
					{
						return;
					}
					queryCommandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, _productItem.codeUnique, "");
					if (txSuperFieldValue.Visible)
					{
						queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem(_productItem.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, txSuperFieldValue.Text));
					}
				}
				// ShowDialog blocks until the dialog closes, and its result is ignored.
				new galrarix.Windows.Lookup.Table(_gateway, _userSessionID, _localization, queryCommandItem)
				{
					_adminSettingsMode = true
				}.ShowDialog();
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void EditProductWriteback_ControlRemoved(object sender, ControlEventArgs e)
		{
			try
			{
				// Removing a child control ends the gateway session, if one was opened, and shuts
				// down the gateway. Errors are swallowed so that removal always goes ahead.
				if (_gateway != null)
				{
					if (!_userSessionID.Equals(Guid.Empty))
					{
						// In gateway mode this closes the session the caller supplied and shuts
						// down the caller's gateway too.
						_gateway.server.user.SessionClose(_userSessionID);
					}
					_gateway.server.Shutdown();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Called at the end of Display. Any missing setting falls back to mode "None" and 0 for
		/// the three numbers, which gives None selected, an empty minutes box and both boxes
		/// unticked.
		/// </summary>
		private void HistoryDisplay()
		{
			try
			{
				// Setting the radio buttons and check boxes below raises their CheckedChanged
				// handlers, so this flag makes HistoryLevelUpdate return early instead of writing
				// half-loaded values back. It is cleared in finally, so an exception cannot leave
				// saving switched off.
				_historyDisplayMode = true;
				string historyMode = "None";
				int olderThanMins = 0;
				int clearSuccess = 0;
				int fullDetails = 0;
				if (_gatewayMode)
				{
					// Both modes use the same keys, for example product code SALES gives
					// "Writeback.History.SALES.Mode", ".Clear.Mins", ".Clear.Success" and
					// ".Full.Details".
					string key = "Writeback.History." + _productItemGateway.code;
					// The gateway Find returns an object, so the mode goes through ToString and
					// the numbers go through ValInt. The core Find returns the mode directly.
					historyMode = _gateway.server.settings.Find(_userSessionID, _productItemGateway.serviceCode, "", key + ".Mode", "None").ToString();
					olderThanMins = galrarix.Library.Data.ValInt(_gateway.server.settings.Find(_userSessionID, _productItemGateway.serviceCode, "", key + ".Clear.Mins", 0));
					clearSuccess = galrarix.Library.Data.ValInt(_gateway.server.settings.Find(_userSessionID, _productItemGateway.serviceCode, "", key + ".Clear.Success", 0));
					fullDetails = galrarix.Library.Data.ValInt(_gateway.server.settings.Find(_userSessionID, _productItemGateway.serviceCode, "", key + ".Full.Details", 0));
				}
				else
				{
					string key = "Writeback.History." + _productItem.code;
					historyMode = _core.server.settings.Find(key + ".Mode", "None");
					olderThanMins = galrarix.Library.Data.ValInt(_core.server.settings.Find(key + ".Clear.Mins", 0));
					clearSuccess = galrarix.Library.Data.ValInt(_core.server.settings.Find(key + ".Clear.Success", 0));
					fullDetails = galrarix.Library.Data.ValInt(_core.server.settings.Find(key + ".Full.Details", 0));
				}
				// String.Equals is ordinal and case-sensitive. For example, a stored "everything"
				// does not match "Everything" and falls through to None.
				if (historyMode.Equals("None"))
				{
					opHistoryLevelNone.Checked = true;
				}
				else if (historyMode.Equals("Everything"))
				{
					opHistoryLevelEverything.Checked = true;
				}
				else if (historyMode.Equals("BatchOnly"))
				{
					opHistoryLevelBatchJobs.Checked = true;
				}
				else
				{
					// Any stored mode other than the three known values is shown as None.
					opHistoryLevelNone.Checked = true;
				}
				// For example, a stored 30 shows "30", while 0 or -5 shows an empty box.
				if (olderThanMins <= 0)
				{
					txHistoryOlderThan.Text = "";
				}
				else
				{
					txHistoryOlderThan.Text = olderThanMins.ToString();
				}
				// Any positive stored value ticks the box, and HistoryLevelUpdate writes it back
				// as exactly 1 or 0.
				ckHistoryClearSuccess.Checked = clearSuccess > 0;
				ckHistoryDetailsFull.Checked = fullDetails > 0;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
			finally
			{
				_historyDisplayMode = false;
			}
		}

		/// <summary>
		/// Reads all four controls and writes all four keys each time, even when only one control
		/// changed.
		/// </summary>
		private void HistoryLevelUpdate()
		{
			try
			{
				// Skips saving while HistoryDisplay is loading the controls, because each radio
				// button or check box change raises this method.
				if (_historyDisplayMode)
				{
					return;
				}
				string historyMode = "None";
				// If no radio button is checked, the mode stays "None".
				if (opHistoryLevelNone.Checked)
				{
					historyMode = "None";
				}
				else if (opHistoryLevelEverything.Checked)
				{
					historyMode = "Everything";
				}
				else if (opHistoryLevelBatchJobs.Checked)
				{
					historyMode = "BatchOnly";
				}
				// A negative number of minutes is stored as 0, and HistoryDisplay shows 0 or less
				// as an empty box.
				int olderThanMins = galrarix.Library.Data.ValInt(txHistoryOlderThan.Text);
				if (olderThanMins < 0)
				{
					olderThanMins = 0;
				}
				int clearSuccess = 0;
				if (ckHistoryClearSuccess.Checked)
				{
					clearSuccess = 1;
				}
				int fullDetails = 0;
				if (ckHistoryDetailsFull.Checked)
				{
					fullDetails = 1;
				}
				if (_gatewayMode)
				{
					string key = "Writeback.History." + _productItemGateway.code;
					// The gateway writes go through the user session and the product's service
					// code. The core writes go straight to the local settings store.
					_gateway.server.settings.Update(_userSessionID, _productItemGateway.serviceCode, "", key + ".Mode", false, historyMode);
					_gateway.server.settings.Update(_userSessionID, _productItemGateway.serviceCode, "", key + ".Clear.Mins", false, olderThanMins);
					_gateway.server.settings.Update(_userSessionID, _productItemGateway.serviceCode, "", key + ".Clear.Success", false, clearSuccess);
					_gateway.server.settings.Update(_userSessionID, _productItemGateway.serviceCode, "", key + ".Full.Details", false, fullDetails);
				}
				else
				{
					string key = "Writeback.History." + _productItem.code;
					_core.server.settings.Update(key + ".Mode", historyMode, false, true);
					_core.server.settings.Update(key + ".Clear.Mins", olderThanMins, false, true);
					_core.server.settings.Update(key + ".Clear.Success", clearSuccess, false, true);
					_core.server.settings.Update(key + ".Full.Details", fullDetails, false, true);
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Switching options raises CheckedChanged on both the newly checked and the newly
		/// unchecked button, so one click can save the settings twice.
		/// </summary>
		private void opHistoryLevelNone_CheckedChanged(object sender, EventArgs e)
		{
			HistoryLevelUpdate();
		}

		private void opHistoryLevelEverything_CheckedChanged(object sender, EventArgs e)
		{
			HistoryLevelUpdate();
		}

		private void opHistoryLevelBatchJobs_CheckedChanged(object sender, EventArgs e)
		{
			HistoryLevelUpdate();
		}

		private void txHistoryOlderThan_TextChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Minutes are saved when the box loses focus, not on every keystroke, because the
		/// TextChanged handler does nothing.
		/// </summary>
		private void txHistoryOlderThan_Leave(object sender, EventArgs e)
		{
			HistoryLevelUpdate();
		}

		private void ckHistoryClearSuccess_CheckedChanged(object sender, EventArgs e)
		{
			HistoryLevelUpdate();
		}

		/// <summary>
		/// Deletes stored history rows for this product's code and for LineCategory 'ASYNC_WAIT'
		/// after a Yes confirmation. Gateway mode sends the SQL through the gateway under the
		/// "System" code, and core mode runs it on a new core connection.
		/// </summary>
		private void btHistoryDeleteAll_Click(object sender, EventArgs e)
		{
			try
			{
				// A single delete statement whose {/LineCat} placeholder is replaced by the quoted
				// product code in each branch. The writeback settings keys are not touched.
				string text = "delete from [dbo].[mdReportRows] where [Category] = 93001 and [LineCategory] IN ( {/LineCat} , 'ASYNC_WAIT' )\r\n";
				if (_gatewayMode)
				{
					// Only an explicit Yes deletes anything, and both No and Cancel return without
					// change.
					if (System.Windows.Forms.MessageBox.Show(LanguageTextGet("DataDeleteAllConfirm"), btHistoryDeleteAll.Text + ": " + _productItemGateway.code, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
					{
						return;
					}
					// The product code goes through QuoteProtect with a single quote and gets an N
					// prefix, giving a Unicode string literal. Rows with LineCategory 'ASYNC_WAIT'
					// are deleted together with the product's own rows.
					text = text.Replace("{/LineCat}", "N" + galrarix.Library.Data.QuoteProtect(_productItemGateway.code, "'", true));
					// A failure here is logged and not thrown, so the method returns normally
					// either way.
					if (!_gateway.query.SqlExecute(_userSessionID, _serviceCode, "System", text, "", out string errorText))
					{
						galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorText);
					}
				}
				else
				{
					if (System.Windows.Forms.MessageBox.Show(LanguageTextGet("DataDeleteAllConfirm"), btHistoryDeleteAll.Text + ": " + _productItem.code, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
					{
						return;
					}
					text = text.Replace("{/LineCat}", "N" + galrarix.Library.Data.QuoteProtect(_productItem.code, "'", true));
					galrarix.Connection.ItemInstance connectionInstance = null;
					try
					{
						// Core mode runs the delete directly on a connection built from the core's
						// connection details, with no user session involved.
						connectionInstance = _core.server.connDetails.CreateInstance();
						Access.ExecuteCommand(Access.ParameterStart(connectionInstance), text);
					}
					catch (Exception ex)
					{
						galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
					}
					finally
					{
						// The connection is closed in finally, so it is released whether the
						// delete succeeds or fails.
						Access.ConnectionClose(connectionInstance);
					}
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ckHistoryDetailsFull_CheckedChanged(object sender, EventArgs e)
		{
			HistoryLevelUpdate();
		}

		/// <summary>
		/// Builds a Detail query on System / WritebackHistory with eighteen output columns,
		/// filtered by start time and by this product's code, and shows the results in a
		/// QueryPreview dialog.
		/// </summary>
		private void btHistoryView_Click(object sender, EventArgs e)
		{
			try
			{
				galrarix.Query.Command.Item queryCommandItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "WritebackHistory");
				// Limits the report to entries whose start time falls in the last month, up to
				// now.
				queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem("/StartDateTime", galrarix.Query.Command.FilterOperator.Between, "DATE -1m", "DATE now"));
				// The /RowId column is added with OutputFunction.None and -1, while the other
				// columns use the single-argument OutputItem.
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/RowId", galrarix.Query.Command.OutputFunction.None, -1));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/Code"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/SequenceNo"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/UserName"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/ProductCode"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/TableCode"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/SuperFieldValue"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/BatchId"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/Mode"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/Status"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/Response"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/Id"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/StartDateTime"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/EndDateTime"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/Seconds"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/RowCount"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/RowsAffected"));
				queryCommandItem.output.Add(new galrarix.Query.Command.OutputItem("/UniqueCode"));
				if (_gatewayMode)
				{
					queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem("/ProductCode", galrarix.Query.Command.FilterOperator.Equal, _productItemGateway.code, _productItemGateway.code));
					// The preview opens only when Execute succeeds. A failed query shows nothing
					// and logs nothing here.
					if (_gateway.query.Execute(_userSessionID, queryCommandItem, true, out galrarix.Query.Data.Results dataResults))
					{
						galrarix.Windows.Query.QueryPreview queryPreview = new galrarix.Windows.Query.QueryPreview(_gateway, _userSessionID, dataResults, LanguageTextGet("WritebackHistory"));
						queryPreview.ShowDialog();
					}
				}
				else
				{
					// The report is also filtered to rows for this product's code only.
					queryCommandItem.filter.Add(new galrarix.Query.Command.FilterItem("/ProductCode", galrarix.Query.Command.FilterOperator.Equal, _productItem.code, _productItem.code));
					// Core mode runs the query through a galrarix.Query.Process on the local core
					// under the core session id, instead of through a gateway.
					if (new galrarix.Query.Process(_core).Execute(_coreUserSessionID, queryCommandItem, true, out galrarix.Query.Data.Results dataResults))
					{
						// In core mode the preview gets a new gateway wrapped around the local
						// core, because no gateway has been passed in.
						galrarix.Windows.Query.QueryPreview queryPreview = new galrarix.Windows.Query.QueryPreview(new galrarix.Gateway.Main
						{
							coreLocal = _core,
							localIsActive = true
						}, _userSessionID, dataResults, LanguageTextGet("WritebackHistory"));
						queryPreview.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Disposes the designer container, which holds the image lists and the tooltip, before the
		/// base control is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the control tree and wires every event handler used above. The tooltips for
		/// groupBox1, lbHistoryOlderThan and ckHistoryDetailsFull come from the resource manager,
		/// while the rest are literal strings. btSuperFieldLookup starts disabled until Display
		/// enables it.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(galrarix.Windows.UserControls.EditProductWriteback));
			gpDetails = new System.Windows.Forms.GroupBox();
			groupBox2 = new System.Windows.Forms.GroupBox();
			pcIcon = new System.Windows.Forms.PictureBox();
			txSuperFieldValue = new System.Windows.Forms.TextBox();
			lbSuperField = new System.Windows.Forms.Label();
			btTableLookup = new System.Windows.Forms.Button();
			imageListMain = new System.Windows.Forms.ImageList(components);
			lbError = new System.Windows.Forms.Label();
			btSuperFieldLookup = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			opHistoryLevelNone = new System.Windows.Forms.RadioButton();
			grHistoryClearOptions = new System.Windows.Forms.GroupBox();
			btHistoryDeleteAll = new System.Windows.Forms.Button();
			ckHistoryClearSuccess = new System.Windows.Forms.CheckBox();
			label78 = new System.Windows.Forms.Label();
			txHistoryOlderThan = new System.Windows.Forms.TextBox();
			lbHistoryOlderThan = new System.Windows.Forms.Label();
			opHistoryLevelBatchJobs = new System.Windows.Forms.RadioButton();
			opHistoryLevelEverything = new System.Windows.Forms.RadioButton();
			imageListProduct = new System.Windows.Forms.ImageList(components);
			toolTip1 = new System.Windows.Forms.ToolTip(components);
			ckHistoryDetailsFull = new System.Windows.Forms.CheckBox();
			btHistoryView = new System.Windows.Forms.Button();
			gpDetails.SuspendLayout();
			groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)pcIcon).BeginInit();
			groupBox1.SuspendLayout();
			grHistoryClearOptions.SuspendLayout();
			SuspendLayout();
			gpDetails.AccessibleDescription = "DataModelProduct";
			gpDetails.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			gpDetails.Controls.Add(groupBox2);
			gpDetails.Controls.Add(groupBox1);
			gpDetails.Location = new System.Drawing.Point(16, 15);
			gpDetails.Margin = new System.Windows.Forms.Padding(4);
			gpDetails.Name = "gpDetails";
			gpDetails.Padding = new System.Windows.Forms.Padding(4);
			gpDetails.Size = new System.Drawing.Size(615, 540);
			gpDetails.TabIndex = 0;
			gpDetails.TabStop = false;
			gpDetails.Text = "Product Name";
			groupBox2.AccessibleDescription = "WritebackEditSettingsAndPerm";
			groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			groupBox2.Controls.Add(pcIcon);
			groupBox2.Controls.Add(txSuperFieldValue);
			groupBox2.Controls.Add(lbSuperField);
			groupBox2.Controls.Add(btTableLookup);
			groupBox2.Controls.Add(lbError);
			groupBox2.Controls.Add(btSuperFieldLookup);
			groupBox2.Location = new System.Drawing.Point(22, 36);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(573, 191);
			groupBox2.TabIndex = 26;
			groupBox2.TabStop = false;
			groupBox2.Text = "Edit Writeback settings and permissions ";
			pcIcon.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			pcIcon.Location = new System.Drawing.Point(490, 18);
			pcIcon.Margin = new System.Windows.Forms.Padding(4);
			pcIcon.Name = "pcIcon";
			pcIcon.Size = new System.Drawing.Size(56, 49);
			pcIcon.TabIndex = 24;
			pcIcon.TabStop = false;
			txSuperFieldValue.Location = new System.Drawing.Point(22, 57);
			txSuperFieldValue.Margin = new System.Windows.Forms.Padding(4);
			txSuperFieldValue.Name = "txSuperFieldValue";
			txSuperFieldValue.Size = new System.Drawing.Size(346, 22);
			txSuperFieldValue.TabIndex = 1;
			lbSuperField.AutoSize = true;
			lbSuperField.Location = new System.Drawing.Point(22, 37);
			lbSuperField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			lbSuperField.Name = "lbSuperField";
			lbSuperField.Size = new System.Drawing.Size(80, 17);
			lbSuperField.TabIndex = 0;
			lbSuperField.Text = "Super Field";
			btTableLookup.AccessibleDescription = "TablesSelect";
			btTableLookup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			btTableLookup.ImageList = imageListMain;
			btTableLookup.Location = new System.Drawing.Point(22, 99);
			btTableLookup.Margin = new System.Windows.Forms.Padding(4);
			btTableLookup.Name = "btTableLookup";
			btTableLookup.Size = new System.Drawing.Size(162, 34);
			btTableLookup.TabIndex = 17;
			btTableLookup.Text = "Select Tables";
			btTableLookup.UseVisualStyleBackColor = true;
			btTableLookup.Click += new System.EventHandler(btTableLookup_Click);
			imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			imageListMain.ImageSize = new System.Drawing.Size(16, 16);
			imageListMain.TransparentColor = System.Drawing.Color.Transparent;
			lbError.AutoSize = true;
			lbError.ForeColor = System.Drawing.Color.Maroon;
			lbError.Location = new System.Drawing.Point(22, 136);
			lbError.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			lbError.Name = "lbError";
			lbError.Size = new System.Drawing.Size(40, 17);
			lbError.TabIndex = 23;
			lbError.Text = "Error";
			lbError.Visible = false;
			btSuperFieldLookup.Enabled = false;
			btSuperFieldLookup.Location = new System.Drawing.Point(376, 56);
			btSuperFieldLookup.Margin = new System.Windows.Forms.Padding(4);
			btSuperFieldLookup.Name = "btSuperFieldLookup";
			btSuperFieldLookup.Size = new System.Drawing.Size(29, 25);
			btSuperFieldLookup.TabIndex = 21;
			btSuperFieldLookup.Text = "...";
			btSuperFieldLookup.UseVisualStyleBackColor = true;
			btSuperFieldLookup.Click += new System.EventHandler(btSuperFieldLookup_Click);
			groupBox1.AccessibleDescription = "WritebackHistory";
			groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			groupBox1.Controls.Add(btHistoryView);
			groupBox1.Controls.Add(ckHistoryDetailsFull);
			groupBox1.Controls.Add(opHistoryLevelNone);
			groupBox1.Controls.Add(grHistoryClearOptions);
			groupBox1.Controls.Add(opHistoryLevelBatchJobs);
			groupBox1.Controls.Add(opHistoryLevelEverything);
			groupBox1.Location = new System.Drawing.Point(22, 248);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(573, 268);
			groupBox1.TabIndex = 25;
			groupBox1.TabStop = false;
			groupBox1.Text = "Writeback History";
			toolTip1.SetToolTip(groupBox1, componentResourceManager.GetString("groupBox1.ToolTip"));
			opHistoryLevelNone.AccessibleDescription = "FunctionNone";
			opHistoryLevelNone.AutoSize = true;
			opHistoryLevelNone.Location = new System.Drawing.Point(15, 39);
			opHistoryLevelNone.Name = "opHistoryLevelNone";
			opHistoryLevelNone.Size = new System.Drawing.Size(63, 21);
			opHistoryLevelNone.TabIndex = 6;
			opHistoryLevelNone.TabStop = true;
			opHistoryLevelNone.Text = "None";
			opHistoryLevelNone.UseVisualStyleBackColor = true;
			opHistoryLevelNone.CheckedChanged += new System.EventHandler(opHistoryLevelNone_CheckedChanged);
			grHistoryClearOptions.AccessibleDescription = "DataClearOptions";
			grHistoryClearOptions.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			grHistoryClearOptions.Controls.Add(btHistoryDeleteAll);
			grHistoryClearOptions.Controls.Add(ckHistoryClearSuccess);
			grHistoryClearOptions.Controls.Add(label78);
			grHistoryClearOptions.Controls.Add(txHistoryOlderThan);
			grHistoryClearOptions.Controls.Add(lbHistoryOlderThan);
			grHistoryClearOptions.Location = new System.Drawing.Point(15, 129);
			grHistoryClearOptions.Name = "grHistoryClearOptions";
			grHistoryClearOptions.Size = new System.Drawing.Size(542, 117);
			grHistoryClearOptions.TabIndex = 5;
			grHistoryClearOptions.TabStop = false;
			grHistoryClearOptions.Text = "Clear Options";
			btHistoryDeleteAll.AccessibleDescription = "DeleteAll";
			btHistoryDeleteAll.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			btHistoryDeleteAll.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
			btHistoryDeleteAll.Location = new System.Drawing.Point(372, 64);
			btHistoryDeleteAll.Name = "btHistoryDeleteAll";
			btHistoryDeleteAll.Size = new System.Drawing.Size(137, 37);
			btHistoryDeleteAll.TabIndex = 7;
			btHistoryDeleteAll.Text = "Delete All";
			btHistoryDeleteAll.UseVisualStyleBackColor = false;
			btHistoryDeleteAll.Click += new System.EventHandler(btHistoryDeleteAll_Click);
			ckHistoryClearSuccess.AccessibleDescription = "WritebackSuccess";
			ckHistoryClearSuccess.AutoSize = true;
			ckHistoryClearSuccess.Location = new System.Drawing.Point(24, 80);
			ckHistoryClearSuccess.Name = "ckHistoryClearSuccess";
			ckHistoryClearSuccess.Size = new System.Drawing.Size(150, 21);
			ckHistoryClearSuccess.TabIndex = 4;
			ckHistoryClearSuccess.Text = "Writeback Success";
			toolTip1.SetToolTip(ckHistoryClearSuccess, "Delete successful writebacks and only leave errors");
			ckHistoryClearSuccess.UseVisualStyleBackColor = true;
			ckHistoryClearSuccess.CheckedChanged += new System.EventHandler(ckHistoryClearSuccess_CheckedChanged);
			label78.AccessibleDescription = "TimeIntervalMinutes";
			label78.AutoSize = true;
			label78.Location = new System.Drawing.Point(227, 43);
			label78.Name = "label78";
			label78.Size = new System.Drawing.Size(57, 17);
			label78.TabIndex = 3;
			label78.Text = "Minutes";
			label78.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			txHistoryOlderThan.Location = new System.Drawing.Point(152, 40);
			txHistoryOlderThan.Name = "txHistoryOlderThan";
			txHistoryOlderThan.Size = new System.Drawing.Size(69, 22);
			txHistoryOlderThan.TabIndex = 2;
			txHistoryOlderThan.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			txHistoryOlderThan.TextChanged += new System.EventHandler(txHistoryOlderThan_TextChanged);
			txHistoryOlderThan.Leave += new System.EventHandler(txHistoryOlderThan_Leave);
			lbHistoryOlderThan.AccessibleDescription = "TimeOlderThan";
			lbHistoryOlderThan.AutoSize = true;
			lbHistoryOlderThan.Location = new System.Drawing.Point(21, 43);
			lbHistoryOlderThan.Name = "lbHistoryOlderThan";
			lbHistoryOlderThan.Size = new System.Drawing.Size(75, 17);
			lbHistoryOlderThan.TabIndex = 1;
			lbHistoryOlderThan.Text = "Older than";
			toolTip1.SetToolTip(lbHistoryOlderThan, componentResourceManager.GetString("lbHistoryOlderThan.ToolTip"));
			opHistoryLevelBatchJobs.AccessibleDescription = "BatchJobs";
			opHistoryLevelBatchJobs.AutoSize = true;
			opHistoryLevelBatchJobs.Location = new System.Drawing.Point(302, 39);
			opHistoryLevelBatchJobs.Name = "opHistoryLevelBatchJobs";
			opHistoryLevelBatchJobs.Size = new System.Drawing.Size(99, 21);
			opHistoryLevelBatchJobs.TabIndex = 1;
			opHistoryLevelBatchJobs.TabStop = true;
			opHistoryLevelBatchJobs.Text = "Batch Jobs";
			toolTip1.SetToolTip(opHistoryLevelBatchJobs, "Only batch writebacks will be logged");
			opHistoryLevelBatchJobs.UseVisualStyleBackColor = true;
			opHistoryLevelBatchJobs.CheckedChanged += new System.EventHandler(opHistoryLevelBatchJobs_CheckedChanged);
			opHistoryLevelEverything.AccessibleDescription = "Everything";
			opHistoryLevelEverything.AutoSize = true;
			opHistoryLevelEverything.Location = new System.Drawing.Point(135, 39);
			opHistoryLevelEverything.Name = "opHistoryLevelEverything";
			opHistoryLevelEverything.Size = new System.Drawing.Size(96, 21);
			opHistoryLevelEverything.TabIndex = 0;
			opHistoryLevelEverything.TabStop = true;
			opHistoryLevelEverything.Text = "Everything";
			toolTip1.SetToolTip(opHistoryLevelEverything, "All writebacks will be logged");
			opHistoryLevelEverything.UseVisualStyleBackColor = true;
			opHistoryLevelEverything.CheckedChanged += new System.EventHandler(opHistoryLevelEverything_CheckedChanged);
			imageListProduct.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			imageListProduct.ImageSize = new System.Drawing.Size(16, 16);
			imageListProduct.TransparentColor = System.Drawing.Color.Transparent;
			toolTip1.AutoPopDelay = 90000;
			toolTip1.InitialDelay = 300;
			toolTip1.IsBalloon = true;
			toolTip1.ReshowDelay = 100;
			toolTip1.ShowAlways = true;
			ckHistoryDetailsFull.AccessibleDescription = "DetailsFull";
			ckHistoryDetailsFull.AutoSize = true;
			ckHistoryDetailsFull.Location = new System.Drawing.Point(15, 91);
			ckHistoryDetailsFull.Name = "ckHistoryDetailsFull";
			ckHistoryDetailsFull.Size = new System.Drawing.Size(99, 21);
			ckHistoryDetailsFull.TabIndex = 7;
			ckHistoryDetailsFull.Text = "Full Details";
			toolTip1.SetToolTip(ckHistoryDetailsFull, componentResourceManager.GetString("ckHistoryDetailsFull.ToolTip"));
			ckHistoryDetailsFull.UseVisualStyleBackColor = true;
			ckHistoryDetailsFull.CheckedChanged += new System.EventHandler(ckHistoryDetailsFull_CheckedChanged);
			btHistoryView.AccessibleDescription = "ReportView";
			btHistoryView.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
			btHistoryView.Location = new System.Drawing.Point(387, 91);
			btHistoryView.Name = "btHistoryView";
			btHistoryView.Size = new System.Drawing.Size(137, 32);
			btHistoryView.TabIndex = 8;
			btHistoryView.Text = "View Report";
			btHistoryView.UseVisualStyleBackColor = true;
			btHistoryView.Click += new System.EventHandler(btHistoryView_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(120f, 120f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.Controls.Add(gpDetails);
			base.Margin = new System.Windows.Forms.Padding(4);
			base.Name = "EditProductWriteback";
			base.Size = new System.Drawing.Size(646, 559);
			base.ControlRemoved += new System.Windows.Forms.ControlEventHandler(EditProductWriteback_ControlRemoved);
			gpDetails.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)pcIcon).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			grHistoryClearOptions.ResumeLayout(false);
			grHistoryClearOptions.PerformLayout();
			ResumeLayout(false);
		}
	}
}
