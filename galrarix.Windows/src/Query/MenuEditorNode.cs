/*
 * Holds one node of a menu tree of up to three levels, and moves that tree to and from a query
 * whose data is an inline text dataset. Import runs a validated copy of the query and finds its
 * menu columns by code (/T1, /T2, /T3) and by caption substrings. It then appends nodes under this
 * one, grouping consecutive rows whose labels match. Export does the reverse: it writes the tree
 * as a quoted, comma-separated text with a typed header into the query's /DataSet_Text filter,
 * rebuilds the output columns and adds row-skip checks for admin and security. Parent links are
 * not serialized, so Clone, Import and the constructor set them, and Level and the label methods
 * depend on them.
 */
using System;
using galrarix.Library;
using galrarix.Query;
using galrarix.Types;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Windows.Query {

    /// <summary>
    /// The root has a null parent. Children sit in nodes and point back through parent. Level
    /// counts depth from the root: the root's children are 0, their children 1 and the next level
    /// 2. Any deeper node gets -1.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "MenuEditor", TypeName = "Node")]
    public class MenuEditorNode {
        /// <summary>
        /// Window target for a link. UrlExportConvert writes it as the openInNewWin URL parameter
        /// and Import reads it back from there; Default writes nothing.
        /// </summary>
        public enum OpenAs {
            Default,
            Blank,
            Self,
            Parent,
            Top,
        }
        /// <summary>
        /// Result of CategoryGet, which picks a value from the node's depth and URL.
        /// </summary>
        public enum Category {
            Root,
            Group,
            Report,
            DashboardPage,
            Other
        }


        /// <summary>
        /// Skipped by XmlSerializer, which cannot write this child-to-parent back reference. A copy
        /// read from XML has null parent links until Clone relinks them.
        /// </summary>
        [XmlIgnore]
        public MenuEditorNode	parent;

        /// <summary>
        /// A fresh Guid on construction, which deserialization overwrites with the stored value.
        /// FindNodeByID and FindIndexByID match on it.
        /// </summary>
        public Guid		id = Guid.NewGuid();
        public OpenAs	openAs;
        /// <summary>
        /// Exported as "Y" or "N" in the Admin column and read back through Data.IsYes.
        /// </summary>
        public bool		adminOnly;
        /// <summary>
        /// These three flags share the State column, written as a comma-joined text such as
        /// "Expanded,Stacked". Import matches each word as a lowercase substring.
        /// </summary>
        public bool		stateExpanded;
        public bool		pageMenu;
        public bool		stacked;

        /// <summary>
        /// Child nodes. Export and the MenuHas methods walk at most three levels of them.
        /// </summary>
        public List<MenuEditorNode> nodes = new List<MenuEditorNode>();

        /// <summary>
        /// The text fields start empty, and most methods test Length on them with no null check.
        /// </summary>
        public string	label = "";
        public string	url = "";
        public string	code = "";
        public string	icon = "";
        public string	cssStyle = "";
        /// <summary>
        /// Security text written to the Security column. The generated RowSkip expression hides the
        /// row when it is non-empty and UserInList is false for it.
        /// </summary>
        public string	security = "";

		/// <summary>
		/// Parameterless constructor, which XmlSerializer requires when it reads a node.
		/// </summary>
		public MenuEditorNode() {
		}

		/// <summary>
		/// Sets the parent link but does not add the node to parent.nodes; the caller must add it,
		/// as SampleData does.
		/// </summary>
		public MenuEditorNode(MenuEditorNode parent, string label, string url = "", string icon = "") {
			this.parent = parent;
			this.label = label;
			this.url = url;
			this.icon = icon;
		}

		/// <summary>
		/// Returns the trimmed URL with the window target appended. For example, url "
		/// /Run?query=A&amp;openInNewWin=self " with openAs Blank loses its old parameter and gains
		/// "&amp;openInNewWin=blank". With Default the trimmed URL is returned unchanged, even if
		/// it still carries openInNewWin. An empty or blank URL gives "".
		/// </summary>
		public string UrlExportConvert() {
			if (url.Trim().Length == 0) {
				return "";
			}
			string _newUrl = url.Trim();
			string _openInNewWin = "";
			switch (openAs) {
				case OpenAs.Blank:		_openInNewWin += "openInNewWin=blank";		break;
				case OpenAs.Parent:		_openInNewWin += "openInNewWin=parent";		break;
				case OpenAs.Self:		_openInNewWin += "openInNewWin=self";		break;
				case OpenAs.Top:		_openInNewWin += "openInNewWin=top";		break;
			}
			if (_openInNewWin.Length > 0) {
				// Drops any existing parameter first so the exported URL carries only the target
				// from openAs.
				if (_newUrl.Contains("openInNewWin=")) {
					_newUrl = Data.UrlParamRemove(_newUrl, "openInNewWin");
				}
				_newUrl += "&" + _openInNewWin;
			}
			return _newUrl;
		}

		/// <summary>
		/// Icons that start with "fa-" or "k-" pass through unchanged. Any other non-empty name
		/// gets the "_icon:" prefix, which Import strips again, so "home" becomes "_icon:home".
		/// </summary>
		public string IconExportConvert() {
			if (icon.Length == 0) {
				return "";
			}
			if (icon.StartsWith("fa-")) {
				return icon;
			}
			if (icon.StartsWith("k-")) {
				return icon;
			}
			return "_icon:" + icon;
		}

		/// <summary>
		/// The tests run in order and the first match wins. A root node (null parent) is Root. A
		/// node at Level 2 is always Report, whatever its URL. Otherwise an empty URL is Group. A
		/// URL containing "query=" is DashboardPage when it also has "/DashPage/" or "/DashPage?",
		/// and Report when it does not. Everything else is Other.
		/// </summary>
		public MenuEditorNode.Category CategoryGet() {
			if (parent == null) {
				return MenuEditorNode.Category.Root;
			}
			if (Level() == 2) {
				return MenuEditorNode.Category.Report;
			}
			if (url.Length == 0) {
				return MenuEditorNode.Category.Group;
			}
			if (url.Contains("query=")) {
				if ((url.Contains("/DashPage/") == true) || (url.Contains("/DashPage?") == true)) {
					return MenuEditorNode.Category.DashboardPage;
				}
				return MenuEditorNode.Category.Report;
			}
			return MenuEditorNode.Category.Other;
		}

		/// <summary>
		/// Returns the text after "query=" up to the next ampersand. For example,
		/// "/Run?query=ABC&amp;x=1" gives start 11 and next ampersand 14, so it passes start 11 and
		/// length 3 to Strings.MidZ. It returns "" when there is no URL or no "query=".
		/// </summary>
		public string PublisherCodeGet() {
			if (url.Length == 0) {
				return "";
			}
			int _queryIdx = url.IndexOf("query=");
			if (_queryIdx == -1) {
				return "";
			}
			_queryIdx += "query=".Length;
			// Appending "&XX" guarantees an ampersand after the value even when query is the last
			// parameter.
			string _findUrl = url + "&XX";
			int _nextAmpIdx = _findUrl.IndexOf("&", _queryIdx + 1);
			return Strings.MidZ(_findUrl, _queryIdx, (_nextAmpIdx - _queryIdx));
		}

		/// <summary>
		/// Walks at most four parent links. It returns -1 both for the root and for anything deeper
		/// than three levels below it.
		/// </summary>
		public int Level() {
			if (parent == null) {
				return -1;
			}
			if (parent.parent == null) {
				return 0;
			}
			if (parent.parent.parent == null) {
				return 1;
			}
			if (parent.parent.parent.parent == null) {
				return 2;
			}
			return -1;
		}

		/// <summary>
		/// Splits a node's path into three columns by level. For a Level 2 node "Income" under
		/// "Statements" under "Finance", LabelMain gives "Finance", LabelSub1 gives "Statements"
		/// and LabelSub2 gives "Income". The root and deeper nodes get "??".
		/// </summary>
		public string LabelMain() {
			int _level = Level();
			if (_level == 0) {
				return label;
			}
			if (_level == 1) {
				return parent.label;
			}
			if (_level == 2) {
				return parent.parent.label;
			}
			return "??";
		}
		/// <summary>
		/// Second label of the path: empty at Level 0, the node's own label at Level 1, the
		/// parent's label at Level 2.
		/// </summary>
		public string LabelSub1() {
			int _level = Level();
			if (_level == 0) {
				return "";
			}
			if (_level == 1) {
				return label;
			}
			if (_level == 2) {
				return parent.label;
			}
			return "??";
		}
		/// <summary>
		/// Third label of the path, filled only at Level 2.
		/// </summary>
		public string LabelSub2() {
			int _level = Level();
			if (_level == 0) {
				return "";
			}
			if (_level == 1) {
				return "";
			}
			if (_level == 2) {
				return label;
			}
			return "??";
		}


		/// <summary>
		/// Deep copy through XML. The copy's own parent is looked up by id in rootNode, and the
		/// copy's children point at their parents within the copy. With newID the ids are
		/// replaced afterwards, and only the first three levels.
		/// </summary>
		public MenuEditorNode Clone(MenuEditorNode rootNode, bool newID) {
			// If serialization yields no text, a blank new node is returned in place of a copy.
			string _xml = Serialize.XmlStringWrite(this);
			if (_xml.Length == 0) {
				return new MenuEditorNode();
			}
			MenuEditorNode _new = (MenuEditorNode)Serialize.XmlStringRead(_xml, GetType());

			// The copy's parent is found within three levels of rootNode. If the id is not there,
			// FindNodeByID returns null and the copy stays detached.
			if (parent != null) {
				_new.parent = FindNodeByID(rootNode, parent.id);
			}
			// Relinks three levels of the copy; any node deeper than that keeps a null parent.
			foreach (MenuEditorNode node in _new.nodes) {
				node.parent = _new;
				if (node.nodes != null) {
					foreach (MenuEditorNode node2 in node.nodes) {
						node2.parent = node;
						if (node2.nodes != null) {
							foreach (MenuEditorNode node3 in node2.nodes) {
								node3.parent = node2;
							}
						}
					}
				}
			}
			// The new ids are needed when the copy is inserted next to the original, since both
			// would otherwise share ids and FindNodeByID would return the first match.
			if (newID) {
				_new.id = Guid.NewGuid();
				foreach (MenuEditorNode node in _new.nodes) {
					node.id = Guid.NewGuid();
					if (node.nodes != null) {
						foreach (MenuEditorNode node2 in node.nodes) {
							node2.id = Guid.NewGuid();
							if (node2.nodes != null) {
								foreach (MenuEditorNode node3 in node2.nodes) {
									node3.id = Guid.NewGuid();
								}
							}
						}
					}
				}
			}
			return _new;
		}

		/// <summary>
		/// Searches direct children only and returns -1 when no child has the id.
		/// </summary>
		public int FindIndexByID(Guid id) {
			for (int i = 0; i < nodes.Count; i++) {
				if (nodes[i].id.Equals(id)) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Uses rootNode rather than this instance. It checks rootNode, then goes depth first
		/// through three levels below it and returns the first match, or null.
		/// </summary>
		public MenuEditorNode FindNodeByID(MenuEditorNode rootNode, Guid id) {
			if (rootNode.id.Equals(id)) {
				return rootNode;
			}
			foreach (MenuEditorNode node in rootNode.nodes) {
				if (node.id.Equals(id)) {
					return node;
				}
				if (node.nodes != null) {
					foreach (MenuEditorNode node2 in node.nodes) {
						if (node2.id.Equals(id)) {
							return node2;
						}
						if (node2.nodes != null) {
							foreach (MenuEditorNode node3 in node2.nodes) {
								if (node3.id.Equals(id)) {
									return node3;
								}
							}
						}
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Appends the imported items to this node's existing children without clearing them. It
		/// returns false if the query fails, if /T1 or /T2 is missing, or if any exception is
		/// thrown. Nodes added before an exception remain.
		/// </summary>
		public bool Import(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Command.Item queryItem, out bool hideIcons) {
			// Set first so the out value is assigned on every return path, including the catch.
			hideIcons = false;

			try {
				// Works on a clone with fresh options, so the hint and the rebuilt outputs never
				// reach the caller's queryItem.
				galrarix.Query.Command.Item _q = queryItem.Clone();
				_q.options = new galrarix.Query.Command.Options();
				_q.options.hints = "<PublisherAppList>";

				gateway.query.Validate(userSessionID, ref _q);

				galrarix.Types.Field.List _fields;
				gateway.schema.table.field.GetList(userSessionID, _q, out _fields, true);

				// Rebuilds the outputs from the field list. It skips suppressed fields and the
				// three special codes, and keeps codes starting with /T, /C, /N or /U, plus
				// /LineNo. /N1 gets sort 1; it is the hidden order column that Export writes, and
				// row grouping below depends on rows of one group arriving together.
				_q.output.Clear();
				foreach (galrarix.Types.Field.Item field in _fields.items) {
					if (field.behaviour.output.restrict != Schema.Field.OutputRestrictions.Suppress && field.codePath.Equals("/CacheQueryMin") == false && field.codePath.Equals("/DataSet_Text") == false && field.codePath.Equals("/Header") == false) {
						if (field.codePath.StartsWith("/T") || field.codePath.StartsWith("/C") || field.codePath.StartsWith("/N") || field.codePath.StartsWith("/U") || field.codePath.Equals("/LineNo") ) {
							galrarix.Query.Command.OutputItem _output = new galrarix.Query.Command.OutputItem(field.codePath);
							if (field.codePath.Equals("/N1")) {
								_output.sort = 1;
							}
							_q.output.Add(_output);
						}
					}
				}

				galrarix.Query.Data.Results _results;
				if (gateway.query.Execute(userSessionID, _q, true, out _results)) {
					int _t1 = _results.column.FindCellIndexByUniqueCode("/T1", true);
					int _t2 = _results.column.FindCellIndexByUniqueCode("/T2", true);
					int _t3 = _results.column.FindCellIndexByUniqueCode("/T3", true);
					// /T3 counts as the third menu level only if its cleaned caption contains
					// "menu". Otherwise rows are read as two levels.
					if (_t3 != -1) {
						var _cell = _results.column.FindItemByUniqueCode("/T3");
						if (_cell == null) {
							_t3 = -1;
						} else if (_cell.CaptionGroom().ToLower().Contains("menu") == false) {
							_t3 = -1;
						}
					}

					// The remaining columns are found by caption substrings, with fallbacks:
					// "link" then "url", and "css" then "style".
					int _url = _results.column.FindCellIndexByCaptionContains("link");
					if (_url == -1) {
						_url = _results.column.FindCellIndexByCaptionContains("url");
					}
					int _css = _results.column.FindCellIndexByCaptionContains("css");
					if (_css == -1) {
						_css = _results.column.FindCellIndexByCaptionContains("style");
					}
					int _security = _results.column.FindCellIndexByCaptionContains("security");
					int _state = _results.column.FindCellIndexByCaptionContains("state");
					int _admin = _results.column.FindCellIndexByCaptionContains("admin");
					int _icon = _results.column.FindCellIndexByCaptionContains("icon");
					// hideIcons comes from the hidden flag of the icon output in the caller's
					// original query, so Export can restore it.
					if (_icon != -1) {
						var _cell = _results.column.FindCellItemByCaptionContains("icon");
						if (_cell != null) {
							galrarix.Query.Command.OutputItem _output;
							if (queryItem.output.FindCodePath(_cell.uniqueCode, out _output)) {
								hideIcons = _output.hidden;
							}
						}
					}
					// Checked after hideIcons is set, so that value may change even when the
					// import fails.
					if (_t1 == -1 || _t2 == -1) {
						return false;
					}

					// The top-level and second-level nodes created most recently. A row attaches
					// to them while its labels keep matching, ignoring case.
					MenuEditorNode _node1 = null;
					MenuEditorNode _node2 = null;

					foreach (galrarix.Query.Data.RowItem row in _results.row.items) {
						MenuEditorNode _node = new MenuEditorNode();
						string _text1 = "";
						string _text2 = "";
						string _text3 = "";

						// The text "<null>" is removed from each label so empty cells give empty
						// labels.
						_text1 = Strings.FormatObject(row.cell[_t1].value).Replace("<null>", "");
						_text2 = Strings.FormatObject(row.cell[_t2].value).Replace("<null>", "");
						if (_t3 != -1) {
							_text3 = Strings.FormatObject(row.cell[_t3].value).Replace("<null>", "");
						}
						if (_url != -1) {
							_node.url = Strings.FormatObject(row.cell[_url].value);
						}
						if (_icon != -1) {
							// Strips the "_icon:" prefix that IconExportConvert adds.
							_node.icon = Strings.FormatObject(row.cell[_icon].value).Replace("<null>", "").Replace("_icon:", "");
						}
						// The name "_System" is replaced by a fixed icon name, ignoring case.
						if (_node.icon.Equals("_System", StringComparison.OrdinalIgnoreCase)) {
							_node.icon = "Jalranex";
						}

						if (_css != -1) {
							_node.cssStyle = Strings.FormatObject(row.cell[_css].value).Trim();
						}
						if (_security != -1) {
							_node.security = Strings.FormatObject(row.cell[_security].value).Trim();
						}
						if (_state != -1) {
							_node.stateExpanded = Strings.FormatObject(row.cell[_state].value).Trim().ToLower().Contains("expanded");
							_node.pageMenu = Strings.FormatObject(row.cell[_state].value).Trim().ToLower().Contains("pagemenu");
							_node.stacked = Strings.FormatObject(row.cell[_state].value).Trim().ToLower().Contains("stacked");
						}
						if (_admin != -1) {
							_node.adminOnly = Data.IsYes(Strings.FormatObject(row.cell[_admin].value));
						}

						// The value is tested for "self", "parent", "top" and "blank" in that
						// order, so "_parent" becomes Parent. A yes value gives Blank and anything
						// else gives Default. The parameter is then removed from the URL, so the
						// target lives only in openAs until UrlExportConvert adds it back.
						if (_node.url.Contains("openInNewWin=")) {
							string _openInNewWin = Data.UrlParamGetValue(_node.url, "openInNewWin", "").ToLower();
							if (_openInNewWin.Contains("self")) {
								_node.openAs = OpenAs.Self;
							} else if (_openInNewWin.Contains("parent")) {
								_node.openAs = OpenAs.Parent;
							} else if (_openInNewWin.Contains("top")) {
								_node.openAs = OpenAs.Top;
							} else if (_openInNewWin.Contains("blank")) {
								_node.openAs = OpenAs.Blank;
							} else if(Data.IsYes(_openInNewWin)) {
								_node.openAs = OpenAs.Blank;
							} else {
								_node.openAs = OpenAs.Default;
							}
							_node.url = Data.UrlParamRemove(_node.url, "openInNewWin");
						}

						// Removes the usid parameter from imported URLs.
						if (_node.url.Contains("usid=")) {
							_node.url = Data.UrlParamRemove(_node.url, "usid");
						}


						// Rows (A,B,X), (A,B,Y), (A,C,Z) give one node A with children B (holding
						// X and Y) and C (holding Z). A label repeated later, after a different
						// label, starts a new node.
						if (_text3.Length > 0) {
							// A new top-level node also clears _node2, so second-level matching
							// starts over under it.
							if (_node1 == null || _node1.label.Equals(_text1, StringComparison.OrdinalIgnoreCase) == false) {
								MenuEditorNode _new = new MenuEditorNode();
								_new.parent = this;
								_new.label = _text1;
								_node1 = _new;
								_node2 = null;
								nodes.Add(_new);
							}
							if (_node2 == null || _node2.label.Equals(_text2, StringComparison.OrdinalIgnoreCase) == false) {
								MenuEditorNode _new = new MenuEditorNode();
								_new.parent = _node1;
								_new.label = _text2;
								_node2 = _new;
								_node1.nodes.Add(_new);
							}
							_node.parent = _node2;
							_node.label = _text3;
							_node2.nodes.Add(_node);
						} else if (_text2.Length > 0) {
							if (_node1 == null || _node1.label.Equals(_text1, StringComparison.OrdinalIgnoreCase) == false) {
								MenuEditorNode _new = new MenuEditorNode();
								_new.parent = this;
								_new.label = _text1;
								_node1 = _new;
								nodes.Add(_new);
							}
							_node.parent = _node1;
							_node.label = _text2;
							_node2 = _node;
							_node1.nodes.Add(_node);
						} else {
							_node2 = null;
							_node.parent = this;
							_node.label = _text1;
							_node1 = _node;
							nodes.Add(_node);
						}
					}
				} else {
					return false;
				}

				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Replaces queryItem's filter and output with those of a modified clone, and only at the
		/// end. Any false return or exception before that leaves queryItem unchanged.
		/// userProcessAccess is inserted verbatim into the generated RowSkip expressions.
		/// </summary>
		public bool Export( galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Command.Item queryItem, bool hideIcons, string userProcessAccess) {
			try {
				// This validated copy is only run to check that the query exposes /T1 and /T2. The
				// outputs are later built on a separate clone of the original.
				galrarix.Query.Command.Item _queryItem = queryItem.Clone();

				gateway.query.Validate(userSessionID, ref _queryItem);

				galrarix.Types.Field.List _fields;
				gateway.schema.table.field.GetList(userSessionID, _queryItem, out _fields, true);

				_queryItem.output.Clear();
				foreach (galrarix.Types.Field.Item field in _fields.items) {
					if (field.behaviour.output.restrict != Schema.Field.OutputRestrictions.Suppress && field.codePath.Equals("/CacheQueryMin") == false && field.codePath.Equals("/DataSet_Text") == false && field.codePath.Equals("/Header") == false) {
						if (field.codePath.StartsWith("/T") || field.codePath.StartsWith("/C") || field.codePath.StartsWith("/N") || field.codePath.StartsWith("/U") || field.codePath.Equals("/LineNo")) {
							galrarix.Query.Command.OutputItem _output = new galrarix.Query.Command.OutputItem(field.codePath);
							if (field.codePath.Equals("/N1")) {
								_output.sort = 1;
							}
							_queryItem.output.Add(_output);
						}
					}
				}

				galrarix.Query.Data.Results _results;

				if (!gateway.query.Execute(userSessionID, _queryItem, true, out _results)) {
					return false;
				}
				int _t1 = _results.column.FindCellIndexByUniqueCode("/T1", true);
				int _t2 = _results.column.FindCellIndexByUniqueCode("/T2", true);
				int _t3 = _results.column.FindCellIndexByCaptionContains("/T3");
				int _url = _results.column.FindCellIndexByCaptionContains("link");
				if (_url == -1) {
					_url = _results.column.FindCellIndexByCaptionContains("url");
				}
				int _admin = _results.column.FindCellIndexByCaptionContains("admin");
				int _icon = _results.column.FindCellIndexByCaptionContains("icon");
				if (_t1 == -1 || _t2 == -1) {
					return false;
				}

				// The written columns depend on what the tree holds: menu columns up to its depth,
				// and optional columns only when some node within three levels uses them.
				int _maxDepth = MenuHasDepth();
				bool _hasIcon = MenuHasIcons();
				bool _hasAdmin = MenuHasAdmin();
				bool _hasState = MenuHasState();
				bool _hasCss = MenuHasCss();
				bool _hasSecurity = MenuHasSecurity();

				// Top rows get 10100000, 10200000 and so on. Second-level rows add 1000 each to
				// their parent's number, and third-level rows add 10 each to theirs. For example,
				// the first top node is 10100000, its second child 10102000, and that child's
				// first child 10102010. The numbers stay nested while each node has at most 99
				// children.
				int _order = 10000000;
				int _orderInc = 100000;
				int _orderIncTop = 1000;
				int _orderIncTop2 = 10;



				galrarix.Query.Command.Item _clone = queryItem.Clone();
				
				// The header names each column as "Name::Type". For example, depth 2 with icons
				// only gives Order, Menu Bar, Menu Sub, Link and Icon.
				string _queryText = "\"Order::Integer\",\"Menu Bar::String\"";
				if (_maxDepth >= 2) {
					_queryText += ",\"Menu Sub::String\"";
				}
				if (_maxDepth >= 3) {
					_queryText += ",\"Menu Sub2::String\"";
				}
				_queryText += ",\"Link::Url\"";
				if (_hasIcon) {
					_queryText += ",\"Icon::Icon\"";
				}
				if (_hasCss) {
					_queryText += ",\"CSS::String\"";
				}
				if (_hasState) {
					_queryText += ",\"State::String\"";
				}
				if (_hasAdmin) {
					_queryText += ",\"Admin::String\"";
				}
				if (_hasSecurity) {
					_queryText += ",\"Security::String\"";
				}

				string _rowsText = "";
				// Each row holds the same columns as the header. Unused deeper menu levels are
				// written as "".
				foreach (MenuEditorNode node1 in nodes) {
					_order += _orderInc;
					string _lineText = (_order).ToString() + ", " + Data.QuoteProtect(node1.label, "\"", true);
					if (_maxDepth >= 2) {
						_lineText += ", \"\"";
					}
					if (_maxDepth >= 3) {
						_lineText += ", \"\"";
					}
					_lineText += ", " + Data.QuoteProtect(node1.UrlExportConvert(), "\"", true);
					if (_hasIcon) {
						_lineText += ", " + Data.QuoteProtect(node1.IconExportConvert(), "\"", true);
					}
					if (_hasCss) {
						_lineText += ", " + Data.QuoteProtect(node1.cssStyle, "\"", true);
					}
					if (_hasState) {
						// Builds the State text in the order Expanded, PageMenu, Stacked,
						// comma-joined; Import reads it back by substring.
						string _setting = "";
						if (node1.stateExpanded) {
							_setting += "Expanded";
						}
						if (node1.pageMenu) {
							if (_setting.Length > 0) {
								_setting += ",";
							}
							_setting += "PageMenu";
						}
						if (node1.stacked) {
							if (_setting.Length > 0) {
								_setting += ",";
							}
							_setting += "Stacked";
						}
						_lineText += ", \"" + _setting + "\"";
					}
					if (_hasAdmin) {
						_lineText += ", " + (node1.adminOnly ? "\"Y\"" : "\"N\"");
					}
					if (_hasSecurity) {
						_lineText += ", " + Data.QuoteProtect(node1.security, "\"", true);
					}

					// Top rows get a line break on both sides, so a blank line separates each top
					// group.
					_rowsText += "\r\n" + _lineText + "\r\n";

					// Second-level numbers start from their top row's number.
					int _orderInc2 = _order;
					foreach (MenuEditorNode node2 in node1.nodes) {
						_orderInc2 += _orderIncTop;
						int _orderInc3 = _orderInc2;
						// Child rows repeat every ancestor label, so each row carries its full
						// path.
						_lineText = (_orderInc2).ToString() + ", " + Data.QuoteProtect(node1.label, "\"", true);
						if (_maxDepth >= 2) {
							_lineText += ", " + Data.QuoteProtect(node2.label, "\"", true);
						}
						if (_maxDepth >= 3) {
							_lineText += ", \"\"";
						}
						_lineText += ", " + Data.QuoteProtect(node2.UrlExportConvert(), "\"", true);
						if (_hasIcon) {
							_lineText += ", " + Data.QuoteProtect(node2.IconExportConvert(), "\"", true);
						}
						if (_hasCss) {
							_lineText += ", " + Data.QuoteProtect(node2.cssStyle, "\"", true);
						}
						if (_hasState) {
							string _setting = "";
							if (node2.stateExpanded) {
								_setting += "Expanded";
							}
							if (node2.pageMenu) {
								if (_setting.Length > 0) {
									_setting += ",";
								}
								_setting += "PageMenu";
							}
							if (node2.stacked) {
								if (_setting.Length > 0) {
									_setting += ",";
								}
								_setting += "Stacked";
							}
							_lineText += ", \"" + _setting + "\"";
						}
						if (_hasAdmin) {
							_lineText += ", " + (node2.adminOnly ? "\"Y\"" : "\"N\"");
						}
						if (_hasSecurity) {
							_lineText += ", " + Data.QuoteProtect(node2.security, "\"", true);
						}

						_rowsText += _lineText + "\r\n";

						foreach (MenuEditorNode node3 in node2.nodes) {
							_orderInc3 += _orderIncTop2;
							_lineText = (_orderInc3).ToString() + ", " + Data.QuoteProtect(node1.label, "\"", true);
							if (_maxDepth >= 2) {
								_lineText += ", " + Data.QuoteProtect(node2.label, "\"", true);
							}
							if (_maxDepth >= 3) {
								_lineText += ", " + Data.QuoteProtect(node3.label, "\"", true);
							}
							_lineText += ", " + Data.QuoteProtect(node3.UrlExportConvert(), "\"", true);
							if (_hasIcon) {
								_lineText += ", " + Data.QuoteProtect(node3.IconExportConvert(), "\"", true);
							}
							if (_hasCss) {
								_lineText += ", " + Data.QuoteProtect(node3.cssStyle, "\"", true);
							}
							if (_hasState) {
								string _setting = "";
								if (node3.stateExpanded) {
									_setting += "Expanded";
								}
								if (node3.pageMenu) {
									if (_setting.Length > 0) {
										_setting += ",";
									}
									_setting += "PageMenu";
								}
								if (node3.stacked) {
									if (_setting.Length > 0) {
										_setting += ",";
									}
									_setting += "Stacked";
								}
								_lineText += ", \"" + _setting + "\"";
							}
							if (_hasAdmin) {
								_lineText += ", " + (node3.adminOnly ? "\"Y\"" : "\"N\"");
							}
							if (_hasSecurity) {
								_lineText += ", " + Data.QuoteProtect(node3.security, "\"", true);
							}
							_rowsText += _lineText + "\r\n";
						}
					}
				}
				// The header line and all rows together form one text value.
				_queryText = _queryText + "\r\n" + _rowsText;

				galrarix.Query.Command.FilterItem _filter;
				// The original query must have a /DataSet_Text filter; without it Export returns
				// false.
				if (!_clone.filter.FindCodePath("/DataSet_Text", out _filter)) {
					return false;
				}
				_filter.items.Clear();
				_filter.items.Add(new galrarix.Query.Command.FilterValue(_queryText));

				// Outputs are rebuilt from scratch. The text columns are /T1 to /T3 up to the
				// depth, and URL is /U(1 + depth). Later columns continue the same counter, so
				// depth 3 with icon and CSS gives /U4, /C5 and /T6.
				_clone.output.Clear();

				galrarix.Query.Command.OutputItem _outputItem = new galrarix.Query.Command.OutputItem("/N1", galrarix.Query.Command.OutputFunction.None, 1, "Order");
				_outputItem.hidden = true;
				_clone.output.Add(_outputItem);
				_clone.output.Add(new galrarix.Query.Command.OutputItem("/T1", galrarix.Query.Command.OutputFunction.None, 0, "Menu1"));
				if (_maxDepth >= 2) {
					_clone.output.Add(new galrarix.Query.Command.OutputItem("/T2", galrarix.Query.Command.OutputFunction.None, 0, "Menu2"));
					if (_maxDepth >= 3) {
						_clone.output.Add(new galrarix.Query.Command.OutputItem("/T3", galrarix.Query.Command.OutputFunction.None, 0, "Menu3"));
					}
				}
				int _newIdx = 1 + _maxDepth;
				_clone.output.Add(new galrarix.Query.Command.OutputItem("/U" + _newIdx.ToString(), galrarix.Query.Command.OutputFunction.None, 0, "URL"));
				_newIdx++;
				if (_hasIcon) {
					_outputItem = new galrarix.Query.Command.OutputItem("/C" + _newIdx.ToString(), galrarix.Query.Command.OutputFunction.None, 0, "Icon");
					// Icon visibility follows the hideIcons argument, which Import reads from the
					// query.
					_outputItem.hidden = hideIcons;
					_clone.output.Add(_outputItem);
					_newIdx++;
				}
				if (_hasCss) {
					_clone.output.Add(new galrarix.Query.Command.OutputItem("/T" + _newIdx.ToString(), galrarix.Query.Command.OutputFunction.None, 0, "CSS"));
					_newIdx++;
				}
				if (_hasState) {
					_clone.output.Add(new galrarix.Query.Command.OutputItem("/T" + _newIdx.ToString(), galrarix.Query.Command.OutputFunction.None, 0, "State"));
					_newIdx++;
				}
				if (_hasAdmin) {
					// The Admin and Security columns are hidden because they only feed the RowSkip
					// expression.
					_outputItem = new galrarix.Query.Command.OutputItem("/T" + _newIdx.ToString(), galrarix.Query.Command.OutputFunction.None, 0, "Admin");
					_newIdx++;
					_outputItem.hidden = true;
					_clone.output.Add(_outputItem);
				}
				if (_hasSecurity) {
					_outputItem = new galrarix.Query.Command.OutputItem("/T" + _newIdx.ToString(), galrarix.Query.Command.OutputFunction.None, 0, "Security");
					_newIdx++;
					_outputItem.hidden = true;
					_clone.output.Add(_outputItem);
				}

				// Exactly one RowSkip check is chosen. With Admin only, rows marked admin are
				// skipped for non-admins. With Security only, rows are skipped when their list is
				// non-empty and UserInList is false. With both, either condition skips the row.
				// When userProcessAccess is non-empty, it lets those users see admin rows. With
				// Security only, it also lets them see listed rows. With neither column, it alone
				// decides.
				if (_hasAdmin && _hasSecurity == false) {
					_outputItem = new galrarix.Query.Command.OutputItem("AdminRowSkip", galrarix.Query.Command.OutputFunction.Expression, 0, "RowSkip");
					_outputItem.attributes.caption = "Admin Check";
					_outputItem.hidden = true;
					_outputItem.dataType = Schema.Field.CalDataType.Boolean;
					_outputItem.expression = new galrarix.Query.Command.Expression();
					_outputItem.expression.buffer = "RowSkip( UserIsAdmin()=false and IsYes({%Admin}) )";
					if (userProcessAccess.Length > 0) {
						_outputItem.expression.buffer = "RowSkip( ( UserIsAdmin()=false and " + userProcessAccess + "=false ) and IsYes({%Admin}) )";
					}
					_clone.output.Add(_outputItem);
				} else if (_hasAdmin == false && _hasSecurity == true) {
					_outputItem = new galrarix.Query.Command.OutputItem("SecurityRowSkip", galrarix.Query.Command.OutputFunction.Expression, 0, "RowSkip");
					_outputItem.attributes.caption = "Security Check";
					_outputItem.hidden = true;
					_outputItem.dataType = Schema.Field.CalDataType.Boolean;
					_outputItem.expression = new galrarix.Query.Command.Expression();
					_outputItem.expression.buffer = "RowSkip( {%Security}<>\"\" and UserInList({%Security})=false )";
					if (userProcessAccess.Length > 0) {
						_outputItem.expression.buffer = "RowSkip( {%Security}<>\"\" and UserInList({%Security})=false and " + userProcessAccess + "=false )";
					}
					_clone.output.Add(_outputItem);
				} else if (_hasAdmin == true && _hasSecurity == true) {
					_outputItem = new galrarix.Query.Command.OutputItem("AdminSecurityRowSkip", galrarix.Query.Command.OutputFunction.Expression, 0, "RowSkip");
					_outputItem.attributes.caption = "Admin and Security Check";
					_outputItem.hidden = true;
					_outputItem.dataType = Schema.Field.CalDataType.Boolean;
					_outputItem.expression = new galrarix.Query.Command.Expression();
					_outputItem.expression.buffer = "RowSkip( ( UserIsAdmin()=false and IsYes({%Admin}) )\r\n or ( {%Security}<>\"\" and UserInList({%Security})=false ) )";
					if (userProcessAccess.Length > 0) {
						_outputItem.expression.buffer = "RowSkip( ( (UserIsAdmin()=false and " + userProcessAccess + "=false) and IsYes({%Admin}) )\r\n or ( {%Security}<>\"\" and UserInList({%Security})=false ) )";
					}
					_clone.output.Add(_outputItem);
				} else {
					if (userProcessAccess.Length > 0) {
						_outputItem = new galrarix.Query.Command.OutputItem("AdminRowSkip", galrarix.Query.Command.OutputFunction.Expression, 0, "RowSkip");
						_outputItem.attributes.caption = "Product Admin Check";
						_outputItem.hidden = true;
						_outputItem.dataType = Schema.Field.CalDataType.Boolean;
						_outputItem.expression = new galrarix.Query.Command.Expression();
						_outputItem.expression.buffer = "RowSkip( " + userProcessAccess + "=false  )";
						_clone.output.Add(_outputItem);
					}
				}


				// Expression outputs from the original query are re-added. RowSkip expressions
				// mentioning UserIsAdmin, UserProductAccess or UserInList are skipped, so repeated
				// exports do not stack copies of the generated checks. An exception here stops the
				// copying but keeps what was added.
				try {
					// add back custom validation skip rules
					foreach (galrarix.Query.Command.OutputItem _output in queryItem.output.items) {
						if (_output.function == galrarix.Query.Command.OutputFunction.Expression) {
							string _skiptest = _output.expression.buffer.ToLower();
							if (_skiptest.Contains("rowskip(")) {
								if (_skiptest.Contains("UserIsAdmin".ToLower()) == true || _skiptest.Contains("UserProductAccess".ToLower()) == true || _skiptest.Contains("UserInList(".ToLower()) == true) {
									continue;
								}
							}
							_clone.output.Add(_output);
						}
					}
				} catch {
				}


				// Only here is the caller's queryItem changed.
				queryItem.filter = _clone.filter;
				queryItem.output = _clone.output;

				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Returns 0 when there are no children, otherwise the deepest level found, from 1 to 3. It
		/// looks only three levels below this node.
		/// </summary>
		public int MenuHasDepth() {

			int _maxDepth = 0;

			foreach (MenuEditorNode node1 in nodes) {
				if (_maxDepth < 1){
					_maxDepth = 1;
				}
				foreach (MenuEditorNode node2 in node1.nodes){
					if (_maxDepth < 2){
						_maxDepth = 2;
					}
					foreach (MenuEditorNode node3 in node2.nodes){
						if (_maxDepth < 3){
							_maxDepth = 3;
						}
					}
				}
			}

			return _maxDepth;
		}

		/// <summary>
		/// Like the other MenuHas methods, it checks three levels below this node and returns true
		/// at the first match.
		/// </summary>
		public bool MenuHasAdmin() {

			foreach (MenuEditorNode node1 in nodes) {
				if (node1.adminOnly) {
					return true;
				}
				foreach (MenuEditorNode node2 in node1.nodes) {
					if (node2.adminOnly) {
						return true;
					}
					foreach (MenuEditorNode node3 in node2.nodes) {
						if (node3.adminOnly) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when any node within three levels has non-empty security text.
		/// </summary>
		public bool MenuHasSecurity() {

			foreach (MenuEditorNode node1 in nodes) {
				if (node1.security.Length > 0) {
					return true;
				}
				foreach (MenuEditorNode node2 in node1.nodes) {
					if (node2.security.Length > 0) {
						return true;
					}
					foreach (MenuEditorNode node3 in node2.nodes) {
						if (node3.security.Length > 0) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when any node within three levels has a CSS style.
		/// </summary>
		public bool MenuHasCss() {

			foreach (MenuEditorNode node1 in nodes) {
				if (node1.cssStyle.Length > 0) {
					return true;
				}
				foreach (MenuEditorNode node2 in node1.nodes) {
					if (node2.cssStyle.Length > 0) {
						return true;
					}
					foreach (MenuEditorNode node3 in node2.nodes) {
						if (node3.cssStyle.Length > 0) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when any node within three levels has an icon.
		/// </summary>
		public bool MenuHasIcons() {

			foreach (MenuEditorNode node1 in nodes) {
				if (node1.icon.Length > 0) {
					return true;
				}
				foreach (MenuEditorNode node2 in node1.nodes) {
					if (node2.icon.Length > 0) {
						return true;
					}
					foreach (MenuEditorNode node3 in node2.nodes) {
						if (node3.icon.Length > 0) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when any node within three levels has at least one of the three state flags set.
		/// </summary>
		public bool MenuHasState() {

			foreach (MenuEditorNode node1 in nodes) {
				if (node1.stateExpanded || node1.pageMenu || node1.stacked) {
					return true;
				}
				foreach (MenuEditorNode node2 in node1.nodes) {
					if (node2.stateExpanded || node2.pageMenu || node2.stacked) {
						return true;
					}
					foreach (MenuEditorNode node3 in node2.nodes) {
						if (node3.stateExpanded || node3.pageMenu || node3.stacked) {
							return true;
						}
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Appends four top-level groups, each with leaf children, giving a two-level tree. Only
		/// some labels go through localization. Each node gets its parent in the constructor and is
		/// then added to the list explicitly.
		/// </summary>
		public void SampleData(Localization _localization) {

			MenuEditorNode _node1 = new MenuEditorNode(this, _localization.GetText("Dashboard"));
			nodes.Add(_node1);
			_node1.nodes.Add(new MenuEditorNode(_node1, _localization.GetText("Overview")));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Key Performance Indicators (KPIs)"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Financial Health Index"));

			_node1 = new MenuEditorNode(this, "Financial Statements");
			nodes.Add(_node1);
			_node1.nodes.Add(new MenuEditorNode(_node1, "Income Statement"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Balance Sheet"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Cash Flow Statement"));

			_node1 = new MenuEditorNode(this, _localization.GetText("Reports"));
			nodes.Add(_node1);
			_node1.nodes.Add(new MenuEditorNode(_node1, "Quarterly Financial Reports"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Annual Financial Report"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Budget vs Actuals"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Variance Analysis"));

			_node1 = new MenuEditorNode(this, _localization.GetText("Transactions"));
			nodes.Add(_node1);
			_node1.nodes.Add(new MenuEditorNode(_node1, "Journal Entries"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Purchase Orders"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Sales Invoices"));
			_node1.nodes.Add(new MenuEditorNode(_node1, "Expense Reports"));
		}
	}
}
