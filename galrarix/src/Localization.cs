/*
 * Maps dictionary codes to display text in the current language and applies that text to WinForms
 * controls; a small class at the end runs a SQL non-query asynchronously. Localization gets its
 * dictionary from a constructor argument, from a product item that IsSystem() accepts, or from the
 * system metadata files on disk, and CheckStartUp repeats that search lazily while no dictionary
 * is set. ResolveCode is the single lookup that TranslateWinForm, the GetText and GetTextLang
 * overloads and the GUID and text lookups all build on. Controls carry their codes in
 * AccessibleDescription as "code|hintCode", and TranslateWinForm walks the control tree to set
 * text, tooltips and fonts from them. Successful GetText and GetTextLang results are kept in a
 * small ring of recent keys on the instance.
 */
using galrarix.Schema.Product;
using galrarix.Schema.Dictionary;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using System.Data.SqlClient;
using galrarix.Connection;
using galrarix.Library;

namespace galrarix
{
	public class Localization
	{

		/// <summary>
		/// Dictionary that every lookup searches; while it is null, ResolveCode calls CheckStartUp
		/// again on each use to try to load one.
		/// </summary>
		public galrarix.Schema.Dictionary.List _dictList;
		/// <summary>
		/// When set, a code missing from the dictionary resolves to "@" + code with success, so
		/// untranslated codes show up on screen instead of being left as they were.
		/// </summary>
		public bool _debugMode;
		/// <summary>
		/// Set by TranslateWinForm and read by GetDictCodeDetails, so tooltips are only written
		/// while a form is being translated with a ToolTip supplied.
		/// </summary>
		private ToolTip				_toolTipObject = null;

		public Core		_core = null;
		/// <summary>
		/// Default language for lookups; ResolveCode matches it by prefix against each
		/// translation's code, so "zh-TW" matches a translation stored as "zh".
		/// </summary>
		public string	_languageCode = "";

		/// <summary>
		/// Keys of recently resolved GetText and GetTextLang calls, each the code plus
		/// tab-separated language and parameters; a parallel array holds the result at the same
		/// slot.
		/// </summary>
		private string[] _lastGetTextHash = new string[] {"","","","","","","","","","","","","","","","","","","","","","",};
		private string[] _lastGetTextResult = new string[] {"","","","","","","","","","","","","","","","","","","","","","",};
		/// <summary>
		/// Slot written most recently; the next write goes to the slot after it and wraps to 0 past
		/// the end, so the oldest entry is overwritten first.
		/// </summary>
		private int		_lastGetTextIndex = 0;

		public Localization(bool loadSystemDict)
		{
			if (_dictList != null)
				return;

			// With loadSystemDict true the dictionary is read straight from disk, and no core is
			// involved; with false nothing loads now and, since _core is null, CheckStartUp
			// returns false and leaves the dictionary null.
			if (loadSystemDict){
				galrarix.Schema.Product.Item baseItem = null;
				galrarix.Schema.Product.Item baseDefinition = new galrarix.Schema.Product.Item("System","");
				try {
					// The binary image is tried first, and only when the file exists; any read
					// error is swallowed so the System.meta fallback below can run.
					if (System.IO.File.Exists(baseDefinition.fileNameMetaDataBinaryImage))   // a remote client has none: no retries on a missing file
						baseItem = (galrarix.Schema.Product.Item) galrarix.Library.Serialize.BinaryFileRead(baseDefinition.fileNameMetaDataBinaryImage, true); 
				} catch {}
				if (baseItem == null || baseItem.dictionary == null){
					try {
						// An empty metadata directory means settings are not loaded yet; without
						// them the System.meta path would be just the bare file name.
						if (Core.environment.directory.metaData.Length == 0)
							Core.environment.LoadSettings();
						string fileName = Core.environment.directory.metaData + @"System.meta";
						baseDefinition.Open(fileName, out baseItem);
					} catch{}
				}
				// An empty list stands in when both sources fail, so later lookups miss (or give
				// "@" codes in debug mode) instead of retrying the disk on every call.
				if (baseItem != null && baseItem.dictionary != null) {
					_dictList = baseItem.dictionary;
				} else {
					_dictList = new galrarix.Schema.Dictionary.List();
				}
			}else{
				_dictList = null;
				CheckStartUp();
			}

		}

		/// <summary>
		/// Wires the instance to a core; with a null core it returns at once and every field keeps
		/// its default.
		/// </summary>
		public Localization(Core core, bool loadSystemDict)
		{
			if (core == null)
				return;

			_core = core;

			if (_dictList != null)
				return;

			// Reuses the dictionary of the core's existing localization object so only one copy is
			// loaded per core; this path does not replace core.localization.
			if (_core.localization != null && _core.localization._dictList != null){
				_dictList = core.localization._dictList;
				return;
			}

			// Once products are loaded, or when the system dictionary is not wanted, CheckStartUp
			// searches the core's product items first and only falls back to disk if none
			// IsSystem().
			if (loadSystemDict == false || _core.product.items.Count > 0){
				_dictList = null;
				CheckStartUp();
				return;
			}

		    galrarix.Schema.Product.Item baseItem = null;
		    galrarix.Schema.Product.Item baseDefinition = new galrarix.Schema.Product.Item("System","");
		    try {
				if (Core.environment.directory.metaData.Length == 0)
					Core.environment.LoadSettings();
			    // Unlike the other constructor, this reads the binary image without first checking
			    // that the file exists; the catch turns a missing file into the System.meta
			    // fallback.
			    baseItem = (galrarix.Schema.Product.Item) galrarix.Library.Serialize.BinaryFileRead(baseDefinition.fileNameMetaDataBinaryImage, true); 
		    } catch {}
		    if (baseItem == null || baseItem.dictionary == null){
			    try {
					if (Core.environment.directory.metaData.Length == 0)
						Core.environment.LoadSettings();
				    string fileName = Core.environment.directory.metaData + @"System.meta";
				    baseDefinition.Open(fileName, out baseItem);
			    } catch{}
		    }
		    if (baseItem != null && baseItem.dictionary != null) {
			    _dictList = baseItem.dictionary;
		    } else {
			    _dictList = new galrarix.Schema.Dictionary.List();
		    }
			// Only this disk-loading path registers the instance as the core's localization, which
			// lets later instances built on the same core share this dictionary.
			_core.localization = this;

		}

		/// <summary>
		/// Uses the given dictionary as is; if it is null, the first lookup goes through
		/// CheckStartUp and the core's product items.
		/// </summary>
		public Localization(Core core,galrarix.Schema.Dictionary.List dictList, bool debugMode)
		{
			_core = core;
			_dictList = dictList;
			_debugMode = debugMode;
		}

		/// <summary>
		/// Has no core, so if dictList is null CheckStartUp cannot load anything and every
		/// ResolveCode returns the code unchanged with false.
		/// </summary>
		public Localization(galrarix.Schema.Dictionary.List dictList, string languageCode, bool debugMode)
		{
			_dictList = dictList;
			_debugMode = debugMode;
			_languageCode = languageCode;
		}



		/// <summary>
		/// Ensures a dictionary exists, searching in order: the current one, the core's product
		/// items, the binary image on disk, then System.meta, with an empty list as the last
		/// resort. Returns false only when there is no core to search.
		/// </summary>
		public bool CheckStartUp(){

			if (_dictList != null)
				return true;

			if (_core == null)
				return false;

		    foreach(galrarix.Schema.Product.Item item in _core.product.items) 
			{
			    // The first item that IsSystem() accepts wins, even if its dictionary is null.
			    if (item.IsSystem())
			    {
				    _dictList = item.dictionary;
				    return true;
			    }
		    }

		    // find on the disk
		    if (Core.environment.directory.metaData.Length == 0)
			    Core.environment.LoadSettings();

		    galrarix.Schema.Product.Item baseItem = null;
		    galrarix.Schema.Product.Item baseDefinition = new galrarix.Schema.Product.Item("System","");
		    try{
			    baseItem = (galrarix.Schema.Product.Item) galrarix.Library.Serialize.BinaryFileRead(baseDefinition.fileNameMetaDataBinaryImage, true); 
		    }catch{}
		    if (baseItem == null || baseItem.dictionary == null){
			    try{
				    string fileName = Core.environment.directory.metaData + @"System.meta";
				    baseDefinition.Open(fileName, out baseItem);
			    }catch{}
		    }
		    if (baseItem != null && baseItem.dictionary != null) 
			    _dictList = baseItem.dictionary;
		    else 
			    _dictList = new galrarix.Schema.Dictionary.List();

		    if (_dictList == null)
			    return false;

            return true;
        }

		/// <summary>
		/// Translates the form's caption and then every descendant control. For the languages
		/// listed below, a translated control whose font is under 9 points is set to 9 points,
		/// keeping the font family.
		/// </summary>
		public void TranslateWinForm (System.Windows.Forms.Control winForm, ToolTip toolTipObject)
		{
			if (CheckStartUp() == false)
				return;
			_toolTipObject = toolTipObject;
			string langText = "";
			bool cultureFontsEmployed = false;
			float fontSizeTargetDefault = 9.0f;
			float fontSizeTargetMax = 9.0f;

			// Matches exact codes, except Chinese, which matches any "zh-" prefix; plain "zh" does
			// not match, and neither does any other language.
			if (_languageCode != null && _languageCode.Length > 0){
				if (
					_languageCode.Equals("hi") //Hindi
					||_languageCode.Equals("ar") //Arabic
					||_languageCode.Equals("he") //Hebrew
					||_languageCode.Equals("ko") //Korean
					||_languageCode.Equals("km") //Khmer
					||_languageCode.StartsWith("zh-") //Chinese
					){
					cultureFontsEmployed = true;
				}
			} 
			
			// The form's own AccessibleDescription gives its caption; the recursive pass only
			// visits child controls.
			if (GetDictCodeDetails(winForm, winForm.AccessibleDescription, out langText))
				winForm.Text = langText;
			
			TranslateWinFormRecursive(winForm, cultureFontsEmployed,fontSizeTargetDefault, fontSizeTargetMax);

		}

		public void FontSizeAdj(Font font)
		{
		}

		/// <summary>
		/// Dispatches on control type; because the type tests are an else-if chain, a control is
		/// handled by the first type it matches. Children of every control are visited afterwards,
		/// whatever its type.
		/// </summary>
		private void TranslateWinFormRecursive (System.Windows.Forms.Control winForm,bool cultureFontsEmployed, float fontSizeTargetDefault, float fontSizeTargetMax)
		{
			string langText = "";
			string text = "";
			string hintCode = "";

			foreach (System.Windows.Forms.Control ctrl in winForm.Controls)
			{
				text = "";
				// TextBox text is replaced but its font is never resized.
				if (ctrl is System.Windows.Forms.TextBox)
				{
					System.Windows.Forms.TextBox ctrltext = ctrl as System.Windows.Forms.TextBox;
					if (GetDictCodeDetails(ctrl, ctrltext.AccessibleDescription, out langText))
						ctrltext.Text = langText;
				}
				else if (ctrl is System.Windows.Forms.Label)
				{
					System.Windows.Forms.Label ctrllabel = ctrl as System.Windows.Forms.Label;
					if (GetDictCodeDetails(ctrl, ctrllabel.AccessibleDescription, out langText))
					{
						ctrllabel.Text = langText;
						if (cultureFontsEmployed && ctrllabel.Font.Size < fontSizeTargetMax)
							ctrllabel.Font = new System.Drawing.Font(ctrllabel.Font.Name, fontSizeTargetDefault);
					}
				}
				else if (ctrl is System.Windows.Forms.Button)
				{
					System.Windows.Forms.Button ctrlbutton = ctrl as System.Windows.Forms.Button;
					// Buttons resolve the text code and the hint code themselves rather than
					// through GetDictCodeDetails, because the translated text must keep the
					// original access key.
					text = ctrlbutton.AccessibleDescription;
					if (text != null  && text.Length > 0)
					{
						//Handling Button Accessibility 
						// use locaization within the button
						text = GetDinctCode(text);
						if (ResolveCode(text, null, out langText)){
							// Applies only when the original text has an '&' that is not followed
							// by a space and the translation has none of its own. accessKey is the
							// single character MidZ returns at index + 1, the position after the
							// first '&'.
							if (ctrlbutton.Text.Contains("&") && !ctrlbutton.Text.Contains("& ") & !langText.Contains("&")){
								int index = ctrlbutton.Text.IndexOf("&");
								string accessKey = Strings.MidZ(ctrlbutton.Text, index + 1, 1);
								// Japanese and Chinese translations rarely contain the Latin key
								// letter, so it is appended as a suffix: "&Save" translated to
								// "保存" becomes "保存(&S)".
								if (_languageCode.Equals("ja") || _languageCode.StartsWith("zh") ){
									if (langText.Contains(accessKey))
										langText = Strings.ReplaceFirst(langText, accessKey, "&" + accessKey);
									else
										langText = langText + "(" + "&" + accessKey + ")";
								}else{
									// Other languages try the key letter as is, then lower case,
									// then upper case, marking the first match: "&Save" translated
									// to "Sichern" becomes "&Sichern". With no match the
									// translation keeps no access key.
									if (langText.Contains(accessKey))
										langText = Strings.ReplaceFirst(langText, accessKey, "&" + accessKey);
									else if (langText.Contains(accessKey.ToLower()))
										langText = Strings.ReplaceFirst(langText, accessKey.ToLower(), "&" + accessKey.ToLower());
									else if (langText.Contains(accessKey.ToUpper()))
										langText = Strings.ReplaceFirst(langText, accessKey.ToUpper(), "&" + accessKey.ToUpper());
								}
							}
							ctrlbutton.Text = langText;
							if (cultureFontsEmployed && ctrlbutton.Font.Size < fontSizeTargetMax)
								ctrlbutton.Font = new System.Drawing.Font(ctrlbutton.Font.Name, fontSizeTargetDefault);
						}
						
						// A hint code after '|' sets the tooltip; without one, and for a language
						// not starting with "en", any tooltip already on the button is cleared.
						if (_toolTipObject != null){
							if (ctrlbutton.AccessibleDescription != null && ctrlbutton.AccessibleDescription.Length > 0 && ctrlbutton.AccessibleDescription.Contains("|")){
								hintCode = GetDinctHintCode(ctrlbutton.AccessibleDescription);
								if (hintCode.Length > 0 && ResolveCode(hintCode, null, out langText)){
									_toolTipObject.SetToolTip(ctrl, langText);
								}
							}else if (_languageCode != null && _languageCode.Length > 0 && !_languageCode.StartsWith("en")){
								try{
									string toolTipText = _toolTipObject.GetToolTip(ctrl);
									if (toolTipText != null && toolTipText.Length > 0)
										_toolTipObject.SetToolTip(ctrl, "");
								}catch{}
							}
						}
						
					}
				}
				else if (ctrl is System.Windows.Forms.CheckBox)
				{
					System.Windows.Forms.CheckBox ctrlcheckbox = ctrl as System.Windows.Forms.CheckBox;
					if (GetDictCodeDetails(ctrl, ctrlcheckbox.AccessibleDescription, out langText)){
						ctrlcheckbox.Text = langText;
						if (cultureFontsEmployed && ctrlcheckbox.Font.Size < fontSizeTargetMax)
							ctrlcheckbox.Font = new System.Drawing.Font(ctrlcheckbox.Font.Name, fontSizeTargetDefault);
					}
				}
				else if (ctrl is System.Windows.Forms.RadioButton)
				{
					System.Windows.Forms.RadioButton ctrlradio = ctrl as System.Windows.Forms.RadioButton;
					if (GetDictCodeDetails(ctrl, ctrlradio.AccessibleDescription, out langText)){
						ctrlradio.Text = langText;
						if (cultureFontsEmployed && ctrlradio.Font.Size < fontSizeTargetMax)
							ctrlradio.Font = new System.Drawing.Font(ctrlradio.Font.Name, fontSizeTargetDefault);
					}
				}
				else if (ctrl is System.Windows.Forms.GroupBox)
				{
					System.Windows.Forms.GroupBox ctrlgroup = ctrl as System.Windows.Forms.GroupBox;
					if (GetDictCodeDetails(ctrl, ctrlgroup.AccessibleDescription, out langText)){
						ctrlgroup.Text = langText;
						if (cultureFontsEmployed && ctrlgroup.Font.Size < fontSizeTargetMax)
							ctrlgroup.Font = new System.Drawing.Font(ctrlgroup.Font.Name, fontSizeTargetDefault);
					}
				}
				else if (ctrl is System.Windows.Forms.ComboBox)
				{
					System.Windows.Forms.ComboBox ctrlcombo = ctrl as System.Windows.Forms.ComboBox;
					if (GetDictCodeDetails(ctrl, ctrlcombo.AccessibleDescription, out langText)){
						ctrlcombo.Text = langText;
						if (cultureFontsEmployed && ctrlcombo.Font.Size < fontSizeTargetMax)
							ctrlcombo.Font = new System.Drawing.Font(ctrlcombo.Font.Name, fontSizeTargetDefault);
					}
				}
				else if (ctrl is System.Windows.Forms.TabControl)
				{
					System.Windows.Forms.TabControl ctrltab = ctrl as System.Windows.Forms.TabControl;
					// Each tab page is translated from its own description, but GetDictCodeDetails
					// receives the TabControl, so tooltips and context menus are applied to the
					// TabControl itself.
					foreach (TabPage tabPage in ctrltab.TabPages)
					{
						if (GetDictCodeDetails(ctrl, tabPage.AccessibleDescription, out langText)){
							tabPage.Text = langText;
							if (cultureFontsEmployed && ctrltab.Font.Size < fontSizeTargetMax)
								ctrltab.Font = new System.Drawing.Font(ctrltab.Font.Name, fontSizeTargetDefault);
						}
					}
					if (cultureFontsEmployed && ctrltab.Font.Size < fontSizeTargetMax)
						ctrltab.Font = new System.Drawing.Font(ctrltab.Font.Name, fontSizeTargetDefault);
				}
			else if (ctrl is System.Windows.Forms.ListView)
			{
				System.Windows.Forms.ListView ctrllist = ctrl as System.Windows.Forms.ListView;
				text = ctrllist.AccessibleDescription;
				if (text != null && text.Length > 0)
				{
					// Column headers are listed in column order separated by '|': "COL_A||COL_C"
					// sets columns 0 and 2 and leaves column 1 alone. Entries past the last column
					// are ignored.
					string[] columns = text.Split('|');
					for (int i = 0; i < columns.Length; i++)
					{
						text = columns[i].Trim();
						if (text != null  && text.Length > 0){
							if (ResolveCode(text, null, out langText)){
								if (i < ctrllist.Columns.Count)
									ctrllist.Columns[i].Text = langText;
							}
						}
					}
				}
				if (cultureFontsEmployed && ctrllist.Font.Size < fontSizeTargetMax)
					ctrllist.Font = new System.Drawing.Font(ctrllist.Font.Name, fontSizeTargetDefault);
			}
			else if (ctrl is TreeView)
			{
				System.Windows.Forms.TreeView ctrltree = ctrl as System.Windows.Forms.TreeView;
				if (cultureFontsEmployed && ctrltree.Font.Size < fontSizeTargetMax)
					ctrltree.Font = new System.Drawing.Font(ctrltree.Font.Name, fontSizeTargetDefault);
			}
			else if (ctrl is System.Windows.Forms.DataGridView)
			{
				System.Windows.Forms.DataGridView ctrllist = ctrl as System.Windows.Forms.DataGridView;
				text = ctrllist.AccessibleDescription;
				if (text != null  && text.Length > 0)
				{
					string[] columns = text.Split('|');
					for (int i = 0; i < columns.Length; i++)
					{
						text = columns[i].Trim();
						if (text != null  && text.Length > 0){
							if (ResolveCode(text, null, out langText)){
								if (i < ctrllist.Columns.Count)
									ctrllist.Columns[i].HeaderText = langText;
							}
						}
					}
				}
				if (cultureFontsEmployed && ctrllist.Font.Size < fontSizeTargetMax)
					ctrllist.Font = new System.Drawing.Font(ctrllist.Font.Name, fontSizeTargetDefault);
			}
			else if (ctrl is System.Windows.Forms.ToolStrip)
			{
				System.Windows.Forms.ToolStrip ctrltoolStrip = ctrl as System.Windows.Forms.ToolStrip;
				if (GetDictCodeDetails(ctrl, ctrltoolStrip.AccessibleDescription, out langText))
					ctrltoolStrip.Text = langText;

				// Each tool strip item uses "code|hint": the code sets Text and the hint sets
				// ToolTipText; items without '|' only get their text translated.
				for(int ii=0;ii<ctrltoolStrip.Items.Count;ii++)
				{
					if (ctrltoolStrip.Items[ii].AccessibleDescription != null){
						text = GetDinctCode(ctrltoolStrip.Items[ii].AccessibleDescription);
						if (ResolveCode(text, null, out langText))
							ctrltoolStrip.Items[ii].Text = langText;
						if (ctrltoolStrip.Items[ii].AccessibleDescription.Contains("|")){
							text = GetDinctHintCode(ctrltoolStrip.Items[ii].AccessibleDescription);
							if (ResolveCode(text, null, out langText))
								ctrltoolStrip.Items[ii].ToolTipText = langText;
						}
					}
				}
			}
			else if (ctrl is System.Windows.Forms.PropertyGrid)
			{
				System.Windows.Forms.PropertyGrid contextMenuistrip = ctrl as System.Windows.Forms.PropertyGrid;
				if (GetDictCodeDetails(ctrl, contextMenuistrip.AccessibleDescription, out langText)){
					contextMenuistrip.Text = langText;
					if (cultureFontsEmployed && contextMenuistrip.Font.Size < fontSizeTargetMax)
						contextMenuistrip.Font = new System.Drawing.Font(contextMenuistrip.Font.Name, fontSizeTargetDefault);
				}
			}
			else if (ctrl is System.Windows.Forms.NumericUpDown)
			{
				System.Windows.Forms.NumericUpDown ctrlnumeric = ctrl as System.Windows.Forms.NumericUpDown;
				// The result is ignored and the control's own text is never set; the call is made
				// for its effects on the tooltip and the context menu.
				GetDictCodeDetails(ctrl, ctrlnumeric.AccessibleDescription, out langText);
			}
			// Recursion reaches containers of any type, such as panels and tab pages, so nested
			// controls are translated at any depth.
			if (ctrl.Controls.Count > 0)  TranslateWinFormRecursive(ctrl,cultureFontsEmployed,fontSizeTargetDefault,fontSizeTargetMax);
			}
		}

		/// <summary>
		/// Resolves a code to text; a null languageCode means the instance default. A found code
		/// always succeeds, using the first translation whose language code is a case-insensitive
		/// prefix of the requested one, or the base text when none matches or the match is empty. A
		/// missing code fails unless debug mode turns it into "@" + code.
		/// </summary>
		public bool ResolveCode (string code, string languageCode, out string text)
		{
			CheckStartUp();
			// Only reachable when CheckStartUp found nothing to load; the caller then gets the
			// code itself along with false.
			if (_dictList == null){
				text = code;
				return false;
			}

			text = "";
			if (languageCode == null)
				languageCode = _languageCode;

			galrarix.Schema.Dictionary.Item dictItem;
			if (_dictList.FindCode(code, out dictItem))
			{
				if (dictItem.translations != null){
					foreach (galrarix.Schema.Dictionary.ItemTranslations dictTranslations in dictItem.translations)
					{ 
						if (languageCode.StartsWith(dictTranslations.languageCode,StringComparison.OrdinalIgnoreCase)){
							if (dictTranslations.text.Length == 0)
								text = dictItem.text;
							else
								text = dictTranslations.text;
							return true;
						}
					}
				}
				text = dictItem.text;
				return true;
			}
			if (this._debugMode){
				text = "@" + code;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Treats the input first as a code and then, failing that, as source text: FindText gives
		/// the matching item and its code is resolved in the current language. In debug mode the
		/// first call always succeeds, returning "@" + text, so the reverse lookup is never
		/// reached.
		/// </summary>
		public string GetTextBasedOnText (string text)
		{
			string resolvedText;

			if (ResolveCode(text, null, out resolvedText))
				return resolvedText;

			galrarix.Schema.Dictionary.Item dictItem;
			if (_dictList != null && _dictList.FindText(text, out dictItem))
			{
				if (ResolveCode(dictItem.code, null, out resolvedText))
					return resolvedText;
			}
			return text;
		}

		/// <summary>
		/// Returns an empty string, not the "!!" marker, when the ID is unknown or its code cannot
		/// be resolved.
		/// </summary>
		public string GetTextBasedOnGUID (System.Guid id)
		{
			galrarix.Schema.Dictionary.Item dictItem;
			if (_dictList != null && _dictList.FindID(id, out dictItem))
			{
				string resolvedText = "";
				if (this.ResolveCode(dictItem.code, null, out resolvedText))
					return resolvedText;
			}
			return "";
			
		}
			
		/// <summary>
		/// Looks up the ring of recent results before resolving; only successes are stored, so an
		/// unknown code resolves again each time and returns "!!" + dictCode.
		/// </summary>
		public string GetTextLang(string dictCode,string languageCode)
		{
			string text = "";
			string hashKey = dictCode;
			if (languageCode != null && languageCode.Length > 0)
				hashKey += "\t" + languageCode;

			//see if this is last GetText
			try{
				for (int ii=0;ii<_lastGetTextHash.Length;ii++){
					if(_lastGetTextHash[ii].Equals(hashKey)){
						// The lock is taken on the string currently in the slot, and the key is
						// checked again under the lock so a slot overwritten in the meantime is
						// not returned.
						object lockObject = _lastGetTextHash[ii];
						bool lockTaken = false;
						try{
							Monitor.Enter(lockObject, ref lockTaken);
							if(_lastGetTextHash[ii].Equals(hashKey)){
								return _lastGetTextResult[ii];
							}
						} finally { if (lockTaken) Monitor.Exit(lockObject); }
					}
				}
			}catch{}

			text = "";
			if (this.ResolveCode(dictCode, languageCode, out text))
			{
				// Writes to the slot after the last one used: starting from index 0, the first
				// result lands in slot 1 and the slot after the last one is 0.
				int ii = _lastGetTextIndex + 1;
				if (ii >= _lastGetTextHash.Length) ii = 0;
				try{
					object lockObject = _lastGetTextHash[ii];
					bool lockTaken = false;
					try{
						Monitor.Enter(lockObject, ref lockTaken);
						_lastGetTextHash[ii] = hashKey;
						_lastGetTextResult[ii] = text;
						_lastGetTextIndex = ii;
					} finally { if (lockTaken) Monitor.Exit(lockObject); }
				}catch{}

				return text;
			}
			return "!!" + dictCode;
		}

		public string GetTextLang(string dictCode, string languageCode, string param1)
		{
			return GetText (dictCode, languageCode, param1, null, null);
		}
		public string GetTextLang(string dictCode, string languageCode, string param1, string param2)
		{
			return GetText (dictCode, languageCode, param1, param2, null);
		}

		public string GetTextLang(string dictCode, string languageCode, string param1, string param2, string param3)
		{
			return GetText (dictCode, languageCode, param1, param2, param3);
		}

		public string GetText(string dictCode)
		{
			return GetText (dictCode, null, null, null, null);
		}

		public string GetText(string dictCode, string param1)
		{
			return GetText (dictCode, null, param1, null, null);
		}

		public string GetText(string dictCode, string param1, string param2)
		{
			return GetText (dictCode, null, param1, param2, null);
		}
		public string GetText(string dictCode, string param1, string param2, string param3)
		{
			return GetText (dictCode, null, param1, param2, param3);
		}

		/// <summary>
		/// Builds a cache key from the code, language and non-empty parameters joined by tabs,
		/// returns a stored result on a hit, and otherwise resolves and fills in the parameters.
		/// Each parameter replaces its %%n placeholder or, when the text has none, is appended
		/// after a space, or with no space when it starts with ':'. With "Deleted %%1 rows" and
		/// param1 "5" the result is "Deleted 5 rows"; with "Deleted" and ":5" it is "Deleted:5".
		/// </summary>
		private string GetText(string dictCode, string languageCode, string param1, string param2, string param3)
		{
			string text = "";

			string hashKey = dictCode;
			if (languageCode != null && languageCode.Length > 0)
				hashKey += "\t" + languageCode;
			if (param1 != null && param1.Length > 0)
				hashKey += "\t" + param1;
			if (param2 != null && param2.Length > 0)
				hashKey += "\t" + param2;
			if (param3 != null && param3.Length > 0)
				hashKey += "\t" + param3;


			//see if this is last GetText
			try{
				for (int ii=0;ii<_lastGetTextHash.Length;ii++){
					if(_lastGetTextHash[ii].Equals(hashKey)){
						object lockObject = _lastGetTextHash[ii];
						bool lockTaken = false;
						try{
							Monitor.Enter(lockObject, ref lockTaken);
							if(_lastGetTextHash[ii].Equals(hashKey)){
								return _lastGetTextResult[ii];
							}
						} finally { if (lockTaken) Monitor.Exit(lockObject); }
					}
				}
			}catch{}

			if (this.ResolveCode(dictCode, languageCode, out text))
			{
				if (param1 != null){
					if (text.Contains("%%1"))
						text = text.Replace("%%1",param1);
					else if (param1.StartsWith(":"))
						text += param1;
					else
						text += " " + param1;
				}
				if (param2 != null){
					if (text.Contains("%%2"))
						text = text.Replace("%%2",param2);
					else if (param2.StartsWith(":"))
						text += param2;
					else
						text += " " + param2;
				}
				if (param3 != null){
					if (text.Contains("%%3"))
						text = text.Replace("%%3",param3);
					else if (param3.StartsWith(":"))
						text += param3;
					else
						text += " " + param3;
				}
				// Placeholders whose parameter was null are removed, so "%%1 of %%2" with only
				// param1 "3" becomes "3 of ".
				if (text.Contains("%%")){
					text = text.Replace("%%1","");
					text = text.Replace("%%2","");
					text = text.Replace("%%3","");
				} 

				int ii = _lastGetTextIndex + 1;
				if (ii >= _lastGetTextHash.Length) ii = 0;
				try{
					object lockObject = _lastGetTextHash[ii];
					bool lockTaken = false;
					try{
						Monitor.Enter(lockObject, ref lockTaken);
						_lastGetTextHash[ii] = hashKey;
						_lastGetTextResult[ii] = text;
						_lastGetTextIndex = ii;
					} finally { if (lockTaken) Monitor.Exit(lockObject); }
				}catch{}
				return text;
			}
			// The failure marker keeps the parameters so the message stays readable: code "X" with
			// "a" and "b" gives "!!X a b". A null param1 hides param2 and param3 here.
			if (param1 != null && param2 != null && param3 != null)
				return "!!" + dictCode + " " + param1 + " " + param2 + " " + param3;
			if (param1 != null && param2 != null)
				return "!!" + dictCode + " " + param1 + " " + param2;
			if (param1 != null)
				return "!!" + dictCode + " " + param1;
			return "!!" + dictCode;
		}

		/// <summary>
		/// Returns the trimmed text before the first '|', or the whole trimmed buffer when there is
		/// none: " SAVE | SAVE_HINT" gives "SAVE".
		/// </summary>
		private string GetDinctCode (string buffer)
		{
			string _code = buffer.Trim();
			if (_code.Contains("|")){
				int index = buffer.IndexOf("|");
				return Strings.MidZ(buffer, 0, index).Trim();
			}
			return _code;
		}

		/// <summary>
		/// Returns the trimmed text after the first '|', up to 10000 characters, or an empty string
		/// when there is no '|'.
		/// </summary>
		private string GetDinctHintCode (string buffer)
		{
			if (buffer.Trim().Contains("|")){
				int index = buffer.IndexOf("|");
				string _code = Strings.MidZ(buffer, 0, index).Trim();
				return Strings.MidZ(buffer, index+1,10000).Trim();
			}
			return "";
		}

		/// <summary>
		/// Resolves a control's "code|hintCode" description and applies the hint as a tooltip and
		/// the codes of the control's context menu. False means the caller must leave the control's
		/// text alone: no description, a blank one, an unresolved code, or an unresolved hint when
		/// a ToolTip is set.
		/// </summary>
		private bool GetDictCodeDetails (System.Windows.Forms.Control ctrl, string buffer, out string langText)
		{
			
			langText = "";

			// A control without a description keeps its text, but for a language other than
			// English any tooltip it already has is cleared.
			if (buffer == null){
				if (_toolTipObject != null && _languageCode != null && _languageCode.Length > 0 && !_languageCode.StartsWith("en")){
					try{
						string toolTipText = _toolTipObject.GetToolTip(ctrl);
						if (toolTipText != null && toolTipText.Length > 0)
							_toolTipObject.SetToolTip(ctrl, "");
					}catch{}
				}
				return false;
			}

			if (buffer.TrimEnd().Length == 0)
				return false;

			string _code = buffer.Trim();
			string toolTipCode = "";
			if (_code.Contains("|")){
				int index = buffer.IndexOf("|");
				_code = Strings.MidZ(buffer,0, index).Trim();
				toolTipCode = Strings.MidZ(buffer,index+1,10000).Trim();
			}
			// A description such as "|HINT" skips the text lookup, so langText stays empty and the
			// caller sets the control's text to empty while the hint still sets the tooltip.
			if (_code.Length > 0 && ResolveCode(_code, null, out langText) == false){
				return false;
			}
			if (_toolTipObject != null){
				if (toolTipCode.Length > 0){
					try{
						string tipText = "";
						// An unresolved hint makes the whole call fail, so the control's text is
						// not updated even though its code resolved.
						if (ResolveCode(toolTipCode, null, out tipText) == false)
							return false;
						_toolTipObject.SetToolTip(ctrl, tipText);
					}catch{}
				}else if (_languageCode != null && _languageCode.Length > 0 && !_languageCode.StartsWith("en")){
					try{
						string toolTipText = _toolTipObject.GetToolTip(ctrl);
					}catch{}
				}
			}
			try {
				// Context menu items are translated from their own descriptions, and so are the
				// drop-down items one level below each; deeper levels are not visited. A failure
				// on one item is swallowed and the loop goes on.
				if (ctrl.ContextMenuStrip != null) {
					System.Windows.Forms.ContextMenuStrip cs = ctrl.ContextMenuStrip;
					for (int ii = 0; ii < cs.Items.Count; ii++) {
						if (cs.Items[ii].AccessibleDescription != null) {
							try {
								_code = cs.Items[ii].AccessibleDescription;
								if (ResolveCode(_code.Trim(), null, out langText)) {
									cs.Items[ii].Text = langText;
									ToolStripDropDownItem contextMenuItemDD = cs.Items[ii] as ToolStripDropDownItem;
									if (contextMenuItemDD != null) {
										foreach(object ctrlobj2 in contextMenuItemDD.DropDownItems){
											ToolStripDropDownItem dropDownItem = ctrlobj2 as ToolStripDropDownItem;
											if (dropDownItem != null){
												_code = dropDownItem.AccessibleDescription;
												if (_code != null && ResolveCode(_code.Trim(), null, out langText))
													dropDownItem.Text = langText;
											}
										}
									}
								}
							} catch { }
						} 
					}
				}
				
			}catch {}

			return true;
		}

	}


/// <summary>
/// Runs one SQL statement through a fresh connection that is closed on success and on failure.
/// </summary>
public class AccessAsync
{
    /// <summary>
	/// Execute an NonQuery SQL command asynchronously on the specified server/database.
	/// </summary>
	/// <param name="sqlCmd">SQL Command</param>
	/// <param name="timeoutOverride">Command timeout override</param>
    public async Task ExecuteCommandAsync(galrarix.Connection.ItemInstance itemInstance, string sqlCmd, int timeoutOverride = -1)
    {
        // Access.Check runs before any connection is made, so whatever it throws reaches the
        // caller with no connection opened.
        Access.Check(itemInstance);

        SqlConnection connection = null;
        try
        {
            // Step 1: Create and open the connection asynchronously
            connection = new SqlConnection(itemInstance.connectionString);
            await connection.OpenAsync();

            SqlCommand cmd = connection.CreateCommand();
            // A positive override is used as given; otherwise the connection timeout is used,
            // raised to 600 seconds when it is 60 or less: 15 becomes 600, 90 stays 90.
            if (timeoutOverride > 0)
            {
                cmd.CommandTimeout = timeoutOverride;
            }
            else
            {
                cmd.CommandTimeout = connection.ConnectionTimeout;
                if (cmd.CommandTimeout <= 60)
                    cmd.CommandTimeout = 600;
            }
            cmd.CommandText = sqlCmd;
            cmd.CommandType = CommandType.Text;

            Console.WriteLine("ExecuteCommandAsync EXECUTE");
            await cmd.ExecuteNonQueryAsync();
            Console.WriteLine("ExecuteCommandAsync CLOSE");

            connection.Close();
        }
        catch (Exception ex)
        {
            Console.WriteLine("ExecuteCommandAsync ERROR: " + ex.Message);

            if (connection != null)
                connection.Close();
            // Callers receive a plain Exception with only the message, not the original
            // SqlException type or its details.
            throw new Exception(ex.Message);
        }
    }
}

}
