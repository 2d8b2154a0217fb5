/*
 * Serves published pages, their themes and theme colours, dashboard pages, report rows and publish
 * templates to remote clients through WCF operation contracts, mostly as get, commit, delete and
 * list calls. Every call first checks that the user session is in the core's session table. If
 * that check or the library call fails, the method returns false, leaves any out stream null and
 * drops the library's error message. Outgoing items are written by _Write and incoming ones are
 * read by _Read, both through the compressed XmlBinary serializer, so a client must send streams
 * written the same way for the matching type. The one asynchronous list call hands its work to
 * _Async, which lives in the query part of this class, and the client polls it by the returned id.
 */
using System;
using System.ServiceModel;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// Published web pages, their themes and report packs, dashboard pages, report rows and publish templates, for a
	/// signed-in user: the engine's Query.Library stores them in the System Database's properties, as in the Gateway's
	/// local mode. Items travel as compressed XmlBinary.
	/// </summary>
	public partial class Host : IDisposable
	{
		/// <summary>
		/// Reads a compressed XmlBinary stream back into T. The cast to T throws
		/// InvalidCastException if the deserializer returns an object of another type, so a commit
		/// call given such a stream throws instead of returning false.
		/// </summary>
		private static T _Read<T>(byte[] stream)
		{
			return (T)galrarix.Library.Serialize.XmlBinaryRead(stream, typeof(T), true);
		}

		/// <summary>
		/// Writes any item as compressed XmlBinary, passing the same true flag that _Read passes,
		/// so what this writes _Read can read back.
		/// </summary>
		private static byte[] _Write(object item)
		{
			return galrarix.Library.Serialize.XmlBinaryWrite(item, true);
		}

		/// <summary>
		/// Inverted session check: true means the session ID is not in the core's user session
		/// table, and errorMessage is set to a fixed text. Callers put it first in a || or
		/// &amp;&amp; chain, so the library call is never reached for an unknown session.
		/// </summary>
		private bool _SessionIsBad(Guid userSessionID, out string errorMessage)
		{
			errorMessage = "";
			if (this._core.server.userSession.FindID(userSessionID)) return false;
			errorMessage = "Invalid user session";
			return true;
		}

		/// <summary>
		/// The stream is written only after both the session check and the find succeed, so a false
		/// return always leaves it null.
		/// </summary>
		[OperationContract]
		public bool QueryPublishGet(out byte[] publishItemStream, Guid userSessionID, string group, string code)
		{
			publishItemStream = null;
			string errorMessage;
			galrarix.Query.Publish.Item publishItem;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.Publish.Find(this._core, group, code, out publishItem, out errorMessage)) return false;
			publishItemStream = _Write(publishItem);
			return true;
		}

		/// <summary>
		/// Because &amp;&amp; stops at the first false, the stream is deserialized only after the
		/// session passes, and the result is whatever the library's Update returns.
		/// </summary>
		[OperationContract]
		public bool QueryPublishCommit(Guid userSessionID, byte[] publishItemStream)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.Publish.Update(this._core, _Read<galrarix.Query.Publish.Item>(publishItemStream), out errorMessage);
		}

		[OperationContract]
		public bool QueryPublishDelete(Guid userSessionID, string group, string code)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.Publish.Delete(this._core, group, code, out errorMessage);
		}

		/// <summary>
		/// Uses the ListGet overload without the hidden-page and sort flags that the asynchronous
		/// form passes.
		/// </summary>
		[OperationContract]
		public bool QueryPublishListGet(out byte[] publishListStream, Guid userSessionID)
		{
			publishListStream = null;
			string errorMessage;
			galrarix.Query.Publish.List publishList;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.Publish.ListGet(this._core, out publishList, out errorMessage)) return false;
			publishListStream = _Write(publishList);
			return true;
		}

		/// <summary>The published pages (sorted, hidden ones when asked) polled through ResponsePole.</summary>
		[OperationContract]
		public Guid QueryPublishListGetAsync(Guid userSessionID, bool showHidden, string options)
		{
			// An unknown session gets Guid.Empty instead of a poll id, so the client can tell it
			// apart from a job that started.
			if (!this._core.server.userSession.FindID(userSessionID)) return Guid.Empty;
			// Runs on the response's thread. response.result carries the library's success flag,
			// but the list is serialized as the answer whatever that flag is.
			return _Async(galrarix.Schema.Response.Item.Category.Publisher, response =>
			{
				string errorMessage;
				galrarix.Query.Publish.List publishList;
				response.result = galrarix.Query.Library.Publish.ListGet(this._core, out publishList, showHidden, true, out errorMessage);
				return _Write(publishList);
			});
		}

		/// <summary>The published pages the user may see, from the engine's fast list.</summary>
		[OperationContract]
		public bool QueryPublishListFastOptionsGet(out byte[] publishListStream, Guid userSessionID, bool showHidden, string options)
		{
			publishListStream = null;
			string errorMessage;
			galrarix.Query.Publish.List publishList;
			// Unlike ListGet, the fast list is given the session ID as well as showHidden, so the
			// library can filter the pages per user.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.Publish.ListFastGet(this._core, userSessionID, showHidden, out publishList, out errorMessage)) return false;
			publishListStream = _Write(publishList);
			return true;
		}

		[OperationContract]
		public bool QueryPublishListFastGet(out byte[] publishListStream, Guid userSessionID)
		{
			// Shorthand for the options form with hidden pages off and empty options.
			return QueryPublishListFastOptionsGet(out publishListStream, userSessionID, false, "");
		}

		/// <summary>The report pack of a product's tables (Library.Publisher), as published pages.</summary>
		[OperationContract]
		public bool QueryPublishReportPack(out byte[] publishListStream, out string errorMessage, Guid userSessionID, byte[] queryItemStream, byte[] doThisTableHierarchyStream, string groupPrefix, string title, string author, string urlDefaultReport, string tableCodeList, string attributes)
		{
			publishListStream = null;
			// Unlike the other publish calls, this one reports its failures in errorMessage: the
			// session text, an unknown product code, or "Failed" followed by the code.
			if (_SessionIsBad(userSessionID, out errorMessage)) return false;
			// The query stream supplies only the product code. The product must be found before
			// the pack is built from it at that product's own version.
			galrarix.Query.Command.Item queryItem = _QueryRead(queryItemStream);
			galrarix.Schema.Product.Item productItem;
			if (!this._core.product.FindCode(queryItem.productCode, out productItem))
			{
				errorMessage = "Invalid Product Code " + queryItem.productCode;
				return false;
			}
			galrarix.Query.Publish.List publishList;
			// The table hierarchy stream is read with _Read inside the call, and the literal flags
			// and null are passed to ProductCreateReportPack as they stand.
			if (!galrarix.Library.Publisher.ProductCreateReportPack(productItem, productItem.version, groupPrefix, title, author, urlDefaultReport, tableCodeList, attributes, _Read<galrarix.Schema.Hierarchy.List>(doThisTableHierarchyStream), false, true, null, out publishList))
			{
				errorMessage = "Failed " + queryItem.productCode;
				return false;
			}
			publishListStream = _Write(publishList);
			return true;
		}

		[OperationContract]
		public bool QueryPublishThemeDefaultGet(out string theme, out string other, Guid userSessionID)
		{
			other = "";
			// A null theme is the failure signal: an unknown session gives null, and so does a
			// library call that returns null. The result is simply theme != null, and other is
			// always the empty string.
			theme = this._core.server.userSession.FindID(userSessionID) ? galrarix.Query.Library.Publish.ThemeDefaultGet(this._core) : null;
			return theme != null;
		}

		[OperationContract]
		public bool QueryPublishThemeDefaultSet(Guid userSessionID, string theme, string other)
		{
			// The session check short-circuits, so ThemeDefaultSet is never called for an unknown
			// session.
			return this._core.server.userSession.FindID(userSessionID) && galrarix.Query.Library.Publish.ThemeDefaultSet(this._core, theme);
		}

		[OperationContract]
		public bool QueryPublishThemeColorDefaultGet(out string themeColor, out string other, Guid userSessionID, string mode)
		{
			other = "";
			// Same pattern as the theme default, but keyed by mode: an unknown session or a null
			// from the library gives false.
			themeColor = this._core.server.userSession.FindID(userSessionID) ? galrarix.Query.Library.Publish.ThemeColorDefaultGet(this._core, mode) : null;
			return themeColor != null;
		}

		[OperationContract]
		public bool QueryPublishThemeColorDefaultSet(Guid userSessionID, string mode, string themeColor, string other)
		{
			// ThemeColorDefaultSet runs only when the session is known, and its result is returned
			// as is.
			return this._core.server.userSession.FindID(userSessionID) && galrarix.Query.Library.Publish.ThemeColorDefaultSet(this._core, mode, themeColor);
		}

		[OperationContract]
		public bool DashPageGet(out byte[] dashPageItemStream, Guid userSessionID, string group, string code)
		{
			dashPageItemStream = null;
			string errorMessage;
			galrarix.Schema.Dash.PageItem dashPageItem;
			// Dashboard pages follow the same get, commit, delete and list pattern as published
			// pages, keyed by group and code.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.DashPage.Find(this._core, group, code, out dashPageItem, out errorMessage)) return false;
			dashPageItemStream = _Write(dashPageItem);
			return true;
		}

		[OperationContract]
		public bool DashPageCommit(Guid userSessionID, byte[] dashPageItemStream)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.DashPage.Update(this._core, _Read<galrarix.Schema.Dash.PageItem>(dashPageItemStream), out errorMessage);
		}

		[OperationContract]
		public bool DashPageDelete(Guid userSessionID, string group, string code)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.DashPage.Delete(this._core, group, code, out errorMessage);
		}

		[OperationContract]
		public bool DashPageListGet(out byte[] dashPageListStream, Guid userSessionID)
		{
			dashPageListStream = null;
			string errorMessage;
			galrarix.Schema.Dash.PageList pageList;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.DashPage.ListGet(this._core, out pageList, out errorMessage)) return false;
			dashPageListStream = _Write(pageList);
			return true;
		}

		[OperationContract]
		public bool ReportRowsGet(out byte[] headerItemStream, Guid userSessionID, string code)
		{
			headerItemStream = null;
			string errorMessage;
			galrarix.Query.ReportRows.HeaderItem headerItem;
			// Report rows are keyed by code alone, with no group.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.ReportRows.Find(this._core, code, out headerItem, out errorMessage)) return false;
			headerItemStream = _Write(headerItem);
			return true;
		}

		[OperationContract]
		public bool ReportRowsCommit(Guid userSessionID, byte[] headerItemStream)
		{
			string errorMessage;
			// The extra false is passed straight to the library's Update, and its result is the
			// operation's result.
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.ReportRows.Update(this._core, _Read<galrarix.Query.ReportRows.HeaderItem>(headerItemStream), false, out errorMessage);
		}

		[OperationContract]
		public bool ReportRowsDelete(Guid userSessionID, string code)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.ReportRows.Delete(this._core, code, out errorMessage);
		}

		[OperationContract]
		public bool ReportRowsListGet(out byte[] headerListStream, bool getLineDetails, Guid userSessionID)
		{
			headerListStream = null;
			string errorMessage;
			galrarix.Query.ReportRows.List list;
			// getLineDetails is passed through to the library's ListGet, which decides how much of
			// each header is filled in.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.ReportRows.ListGet(this._core, getLineDetails, out list, out errorMessage)) return false;
			headerListStream = _Write(list);
			return true;
		}

		[OperationContract]
		public bool PublishTemplateGet(out byte[] itemStream, Guid userSessionID, string code)
		{
			itemStream = null;
			string errorMessage;
			galrarix.Query.Publish.TemplateItem templateItem;
			// Publish templates are keyed by code alone and travel as Query.Publish.TemplateItem.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.PublishTemplates.Find(this._core, code, out templateItem, out errorMessage)) return false;
			itemStream = _Write(templateItem);
			return true;
		}

		[OperationContract]
		public bool PublishTemplateCommit(Guid userSessionID, byte[] itemStream)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.PublishTemplates.Update(this._core, _Read<galrarix.Query.Publish.TemplateItem>(itemStream), out errorMessage);
		}

		[OperationContract]
		public bool PublishTemplateDelete(Guid userSessionID, string code)
		{
			string errorMessage;
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.PublishTemplates.Delete(this._core, code, out errorMessage);
		}

		[OperationContract]
		public bool PublishTemplateListGet(out byte[] listStream, bool getLineDetails, Guid userSessionID)
		{
			listStream = null;
			string errorMessage;
			galrarix.Query.Publish.TemplateList list;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.PublishTemplates.ListGet(this._core, out list, out errorMessage)) return false;
			listStream = _Write(list);
			return true;
		}
	}
}
