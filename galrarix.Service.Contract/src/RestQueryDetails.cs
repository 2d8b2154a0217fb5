/*
 * Holds the per-request state of the REST service as plain public fields: RestQueryDetails for
 * report and data requests, RestEntryDetails for data-entry (writeback) requests, and
 * RestSecurityDetails, of which each request object creates its own instance. The constructors
 * only store the session list, and the other fields are filled in later by whatever code handles
 * the request. Most string fields start as empty strings rather than null, so their Length can be
 * read at once. Some objects, such as security, publishItem and postCollection, exist from the
 * start, while items such as core, dataResults and displayList stay null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The state of one REST report/data request: what Library.QueryDetailsGet reads from the URL and the post body,
	/// and what the page builders of HostRest read back.
	/// </summary>
	public class RestQueryDetails
	{
		/// <summary>
		/// The qmode field starts at Report, the first member, which is also the enum's default
		/// value.
		/// </summary>
		public enum QMode { Report, Prompt, Lookup, GetPublishList, GetDashList, GetDashPageList, GetEntryFormList }
		/// <summary>
		/// The dataCategory field starts at Undefined, a member kept separate from None.
		/// </summary>
		public enum DataCategory { Undefined, None, PublishProperties, QueryFilters, QueryOutputs, QueryDrillThrough, UseNames, UseDescriptions }
		public enum DataFormat { Cache, XML, XML2, JSON, JSONP, JSON_ARRAY, JSON_COLUMNS, JSON_HIERARCHY, CSV, CSV_ANSI, CSV_BOM, TEXT, TEXT2, XLSX, BZip2 }
		public enum DataShowHeader { Yes, No }
		public enum DataShowTotals { Yes, No }
		/// <summary>
		/// No is listed first here, while DataShowHeader and DataShowTotals list Yes first, so
		/// default(DataAddRowCat) is No but default of the other two is Yes; the fields below set
		/// their starting values explicitly in any case.
		/// </summary>
		public enum DataAddRowCat { No, Yes }

		public SessionList sessionList;
		public RestSecurityDetails security = new RestSecurityDetails();
		public galrarix.Core core;
		public QMode qmode = QMode.Report;
		public DataCategory dataCategory = DataCategory.Undefined;
		public DataFormat dataFormat = DataFormat.XML;
		public DataShowHeader dataShowHeader = DataShowHeader.Yes;
		/// <summary>
		/// The export title setting reuses the DataShowHeader enum and starts at No, the opposite
		/// of dataShowHeader.
		/// </summary>
		public DataShowHeader dataShowTitleInExport = DataShowHeader.No;
		public DataShowTotals dataShowTotals = DataShowTotals.Yes;
		public DataAddRowCat dataShowRowCat = DataAddRowCat.No;

		public galrarix.Query.Publish.Item publishItem = new galrarix.Query.Publish.Item();
		public galrarix.Schema.Dash.PageItem dashPageItem;
		public galrarix.Query.Data.Results dataResults;
		public galrarix.Types.Writeback.DisplayList displayList;
		public galrarix.Query.Command.Item lookupQueryItem;
		public galrarix.Query.Publish.ChartType chartType;
		public bool chartTypeSet, chartIsKendo;
		public string chartTypeExtended = "";

		public Stream postData;
		public string postBuffer = "";
		public NameValueCollection postCollection = new NameValueCollection();
		/// <summary>
		/// Unlike postCollection, this override collection is null until assigned, so code that
		/// reads it must check for null first.
		/// </summary>
		public NameValueCollection postCollectionOverride;

		public string baseURL = "", queryCode = "", queryCodeSub = "", queryCodeDetail = "", group = "", code = "";
		public string productCode = "", tableCode = "", superCode = "", accessCode = "", languageCode = "", errorMessage = "";
		public string drillId = "", drillParentId = "", lookupCode = "", lookupValue = "", styleTheme = "", customHtmlReportCode = "";
		public string entryFormEditURL = "", entryFormWinCode = "", search = "", searchAuthor = "", searchProduct = "";
		public string overrideTitle = "", overrideDescription = "", overrideLanguage = "", overridePageSize = "", overrideShowHeader = "";
		public string overridePromptTitle = "", overridePromptTitleColor = "", overrideBackgroundColor = "", overrideWidth = "", overrideHeight = "";
		/// <summary>
		/// The lookupFilterIndex and overrideConnTimeout fields start at -1, while
		/// overrideRefreshSeconds and rowLimit start at the int default of 0.
		/// </summary>
		public int lookupFilterIndex = -1, overrideConnTimeout = -1, overrideRefreshSeconds, rowLimit;
		public bool isEmbeddedUrlQuery, isWriteBackMode, isWriteBackQuery, ismdValueQuery;

		/// <summary>
		/// Stores only the session list; all other state keeps its field initializer until set.
		/// </summary>
		public RestQueryDetails(SessionList sessionList)
		{
			this.sessionList = sessionList;
		}
	}

	/// <summary>The state of one data-entry (writeback) request.</summary>
	public class RestEntryDetails
	{
		public SessionList sessionList;
		public RestSecurityDetails security = new RestSecurityDetails();
		public Stream postData;
		public string postBuffer = "", postBufferBatchOther = "", postBufferTransID = "";
		public bool postBufferTransPresent;
		/// <summary>
		/// Starts at 0 and has no initializer of its own.
		/// </summary>
		public int postBatchIndex;
		public NameValueCollection postCollection = new NameValueCollection();
		/// <summary>
		/// Null until assigned, just as in RestQueryDetails.
		/// </summary>
		public NameValueCollection postCollectionOverride;
		public string baseURL = "", languageCode = "", overrideLanguage = "", errorMessage = "";
		public string productCode = "", tableCode = "", editId = "", editKey = "", superFieldValue = "";
		public string writebackOptions = "", statusOptions = "", statusCallback = "";
		public bool detailedMode, superFieldPresent;
		public galrarix.Schema.Product.Item productItem;
		public galrarix.Schema.Table.Item tableItem;
		public galrarix.Query.Command.Item queryItem;
		public galrarix.Types.Writeback.DisplayList displayList;
		public galrarix.Types.Writeback.DataList dataList;
		public galrarix.Types.Writeback.DataBatch dataBatch;
		public galrarix.WriteBack.Generic writeback;

		public RestEntryDetails(SessionList sessionList)
		{
			this.sessionList = sessionList;
		}
	}

	/// <summary>Who is asking: the resolved user session and what the request carried to find it.</summary>
	public class RestSecurityDetails
	{
		public SessionItem sessionItem;
		public galrarix.Types.User.Details userDetails;
		public string userSessionId = "";
		public bool userSignOnRequired, userSignOnInvalidSessionId, isCustomHeader;
		/// <summary>
		/// Only headerHost has no initializer, so it stays null, while every other string here
		/// starts empty.
		/// </summary>
		public string headerHost, userLanguageCode = "";
		public string headerAuthorization = "", addressIP = "", userClientHash = "", userToken = "", cultureCode = "";
	}
}
