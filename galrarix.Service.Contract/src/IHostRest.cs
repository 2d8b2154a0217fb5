/*
 * Declares the host's whole HTTP surface as one WCF contract, in which each member binds a URI
 * path and verb to an operation that an implementing service class must supply. GET operations
 * take no parameters, so any query values or headers have to be read by the implementation from
 * the current request context. POST operations receive the request body as a single Stream. Almost
 * every operation returns a Stream, so the implementation writes the response bytes itself. Many
 * paths are declared twice, with and without a trailing slash, and each spelling is bound to its
 * own method. The suffix 2 marks one method of each pair, but it does not always mark the same
 * spelling.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The REST contract of HostRest (webHttp). The operations are declared here, on an interface, as the Mono webHttp host
	/// needs; the catch-all "*" route (Index) comes last so that the specific routes match first.
	/// </summary>
	[ServiceContract]
	public interface IHostRest
	{
		/// <summary>
		/// Test returns a string, so with the bare body style the value goes through the response
		/// serializer instead of being written as raw bytes.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Test", BodyStyle = WebMessageBodyStyle.Bare)]
		string Test();
		/// <summary>
		/// Ping returns a Stream, so unlike Test the implementation controls the exact body and
		/// content type of the reply.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Ping", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Ping();
		/// <summary>
		/// Dummy, like Test, returns a framework-serialized string; its template includes the
		/// trailing slash.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Dummy/", BodyStyle = WebMessageBodyStyle.Bare)]
		string Dummy();
		/// <summary>
		/// PageEcho is declared only in the trailing-slash form.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/PageEcho/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PageEcho();
		/// <summary>
		/// This template matches only the bare path. The unnamed wildcard on InstallClient below
		/// takes deeper paths such as "/InstallClient/a/b", and because that wildcard is unnamed,
		/// no segment value is bound to a parameter.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/InstallClient", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream InstallClient2();
		[OperationContract]
		[WebGet(UriTemplate = "/InstallClient/*", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream InstallClient();
		/// <summary>
		/// The bare style with a Stream parameter hands the implementation the request body as one
		/// stream, which it must read and interpret itself.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/CommandPacket", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream CommandPacket(Stream postData);
		/// <summary>
		/// In this pair the suffix 2 marks the trailing-slash spelling "/ConvertToPDF/", while
		/// ConvertToPDF takes "/ConvertToPDF".
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/ConvertToPDF/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ConvertToPDF2();
		[OperationContract]
		[WebGet(UriTemplate = "/ConvertToPDF", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ConvertToPDF();
		/// <summary>
		/// In this pair the suffix is reversed: TableExcel2 is the bare "/TableExcel" and
		/// TableExcel is the slash form.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/TableExcel", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableExcel2();
		[OperationContract]
		[WebGet(UriTemplate = "/TableExcel/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableExcel();
		/// <summary>
		/// TableSilverlight and Table are declared only in the trailing-slash form.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/TableSilverlight/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableSilverlight();
		[OperationContract]
		[WebGet(BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/Table/")]
		Stream Table();
		/// <summary>
		/// TableGrid2 takes the bare path and TableGrid the slash form.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/TableGrid", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableGrid2();
		[OperationContract]
		[WebGet(UriTemplate = "/TableGrid/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableGrid();
		/// <summary>
		/// Dashboard has only the slash form and PowerBi only the bare form, so neither has a
		/// second method to keep in step.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Dashboard/", BodyStyle = WebMessageBodyStyle.Bare)]
		
		Stream Dashboard();
		[OperationContract]
		[WebGet(UriTemplate = "/PowerBi", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PowerBi();
		/// <summary>
		/// This is the POST pair for data sources; DataSourcePost2 takes the bare path and
		/// DataSourcePost the slash form, and both receive the body as a Stream.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/DataSourcePost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream DataSourcePost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/DataSourcePost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream DataSourcePost(Stream postData);
		/// <summary>
		/// These are the GET counterparts of the DataSourcePost routes. They take no body, so their
		/// inputs must come from the request URI or headers.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/DataSource", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream DataSource2();
		[OperationContract]
		[WebGet(UriTemplate = "/DataSource/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream DataSource();
		/// <summary>
		/// Pivot is declared only with the trailing slash.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Pivot/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Pivot();
		/// <summary>
		/// ProcessPost2 is the bare-path POST and ProcessPost the slash form, both with a Stream
		/// body.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/ProcessPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ProcessPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/ProcessPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ProcessPost(Stream postData);
		/// <summary>
		/// Process2 and Process are the bodiless GET routes that sit next to the ProcessPost pair.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Process", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Process2();
		[OperationContract]
		[WebGet(UriTemplate = "/Process/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Process();
		/// <summary>
		/// ResourceGet exists only in the slash form.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/ResourceGet/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ResourceGet();
		/// <summary>
		/// The named attribute arguments appear here in a different order, which does not change
		/// the route. ChartPost2 takes "/ChartPost" and ChartPost takes "/ChartPost/".
		/// </summary>
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "/ChartPost", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ChartPost2(Stream postData);
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "/ChartPost/", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ChartPost(Stream postData);
		/// <summary>
		/// Chart2 is the only GET route for charts, and it matches only the bare path "/Chart".
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Chart", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Chart2();
		/// <summary>
		/// Despite the Delete in its name, this pair is declared with WebGet, so clients reach it
		/// with a bodiless GET; the suffix 2 here marks the slash form.
		/// </summary>
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistoryDelete/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistoryDelete2();
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistoryDelete", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistoryDelete();
		/// <summary>
		/// EntryFormHistory2 is the slash form and EntryFormHistory the bare form, matching the
		/// naming used by the delete pair above.
		/// </summary>
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistory/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistory2();
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistory", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistory();
		/// <summary>
		/// EntryFormHistoryPost2 is the slash form and EntryFormHistoryPost the bare form, both
		/// POST with a Stream body.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormHistoryPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormHistoryPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormHistoryPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormHistoryPost(Stream postData);
		/// <summary>
		/// Only this pair declares a JSON request format; every other POST in the contract declares
		/// XML.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json)]
		Stream EntryFormPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json)]
		Stream EntryFormPost(Stream postData);
		/// <summary>
		/// EntryFormSimpleUpdate performs its update through a GET with no body, in both spellings.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleUpdate", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleUpdate2();
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleUpdate/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleUpdate();
		/// <summary>
		/// Entry-form deletion is spread over four POST routes: "/EntryFormDelete" and
		/// "/EntryFormDeletePost", each with and without a trailing slash. Each route is bound to a
		/// distinct method, so a change to one must be repeated in all four.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDelete", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDelete2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDeletePost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDeletePost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDeletePost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDeletePost(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDelete/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDelete(Stream postData);
		/// <summary>
		/// Key-based deletion uses the same four-route layout as EntryFormDelete:
		/// "/EntryFormDeleteKey" and "/EntryFormDeleteKeyPost", each with and without the slash.
		/// </summary>
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDeleteKey", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDeleteKey2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDeleteKeyPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDeleteKeyPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDeleteKeyPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDeleteKeyPost(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormDeleteKey/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormDeleteKey(Stream postData);
		/// <summary>
		/// This is the bodiless GET variant of key-based deletion, in both spellings.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleDeleteKey", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleDeleteKey2();
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleDeleteKey/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleDeleteKey();
		/// <summary>
		/// The attributes are combined in one bracket here, which is equivalent to the separate
		/// brackets used elsewhere.
		/// </summary>
		[OperationContract, WebGet(UriTemplate = "/Report/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Report();
		/// <summary>
		/// UserLogon and UserLogoff are both GET routes with no body, so any credentials or session
		/// data must travel in the URI or headers.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/UserLogon/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream UserLogon();
		[OperationContract]
		[WebGet(UriTemplate = "/UserLogoff/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream UserLogoff();
		/// <summary>
		/// ServiceWakeUp and ServiceThreadShutdown are plain GET routes with no parameters,
		/// reachable by any client that can send a GET to the host.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/ServiceWakeUp/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ServiceWakeUp();
		[OperationContract]
		[WebGet(UriTemplate = "/ServiceThreadShutdown/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ServiceThreadShutdown();
		/// <summary>
		/// TableBasic and TableCustom follow the slash-only pattern of Table.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/TableBasic/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableBasic();
		[OperationContract]
		[WebGet(UriTemplate = "/TableCustom/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableCustom();
		/// <summary>
		/// The two filter-pane routes are slash-only GETs.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/FilterPane/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream FilterPane();
		[OperationContract]
		[WebGet(UriTemplate = "/FilterPaneRight/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream FilterPaneRight();
		/// <summary>
		/// The Page family offers one slash-only GET per output form: Page, PageHtml, PagePdf,
		/// PageWord, PageExcel and PageImage.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Page/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Page();
		[OperationContract]
		[WebGet(UriTemplate = "/PageHtml/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PageHtml();
		[OperationContract]
		[WebGet(UriTemplate = "/PagePdf/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PagePdf();
		[OperationContract]
		[WebGet(UriTemplate = "/PageWord/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PageWord();
		[OperationContract]
		[WebGet(UriTemplate = "/PageExcel/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PageExcel();
		[OperationContract]
		[WebGet(UriTemplate = "/PageImage/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PageImage();
		/// <summary>
		/// The menu routes come in layout variants (tree, horizontal, vertical, panel), a Slide
		/// form of each, a scroll view and four tab positions, and all are slash-only GETs.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/MenuTree/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuTree();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuHorizontal/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuHorizontal();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuVertical/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuVertical();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuPanel/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuPanel();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuTreeSlide/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuTreeSlide();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuHorizontalSlide/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuHorizontalSlide();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuVerticalSlide/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuVerticalSlide();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuPanelSlide/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuPanelSlide();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuScrollView/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuScrollView();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuTabTop/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuTabTop();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuTabLeft/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuTabLeft();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuTabRight/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuTabRight();
		[OperationContract]
		[WebGet(UriTemplate = "/MenuTabBottom/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream MenuTabBottom();
		/// <summary>
		/// List, ListDashPage and ListEntryForms are slash-only GETs.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/List/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream List();
		[OperationContract]
		[WebGet(UriTemplate = "/ListDashPage/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ListDashPage();
		[OperationContract]
		[WebGet(UriTemplate = "/ListEntryForms/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ListEntryForms();
		/// <summary>
		/// DashPage and EntryForm are slash-only GETs that sit beside the list routes above.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/DashPage/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream DashPage();
		[OperationContract]
		[WebGet(UriTemplate = "/EntryForm/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryForm();
		/// <summary>
		/// Image is declared only in the slash form.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Image/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Image();
		/// <summary>
		/// Help, like Ping, is declared only without a trailing slash.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Help", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Help();
		/// <summary>
		/// LookupDate is a slash-only GET.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/LookupDate/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream LookupDate();
		/// <summary>
		/// Rss and Atom are separate slash-only routes, each returning its own Stream.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/Rss/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Rss();
		[OperationContract]
		[WebGet(UriTemplate = "/Atom/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Atom();
		/// <summary>
		/// The lone "*" wildcard matches any path. Literal templates take precedence over it, so
		/// only requests that no other template claims, such as "/Unknown/x", reach Index.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "*", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Index();
	}
}
