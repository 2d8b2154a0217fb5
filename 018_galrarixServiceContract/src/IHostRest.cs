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
		[OperationContract]
		[WebGet(UriTemplate = "/Test", BodyStyle = WebMessageBodyStyle.Bare)]
		string Test();
		[OperationContract]
		[WebGet(UriTemplate = "/Ping", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Ping();
		[OperationContract]
		[WebGet(UriTemplate = "/Dummy/", BodyStyle = WebMessageBodyStyle.Bare)]
		string Dummy();
		[OperationContract]
		[WebGet(UriTemplate = "/PageEcho/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PageEcho();
		[OperationContract]
		[WebGet(UriTemplate = "/InstallClient", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream InstallClient2();
		[OperationContract]
		[WebGet(UriTemplate = "/InstallClient/*", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream InstallClient();
		[OperationContract]
		[WebInvoke(UriTemplate = "/CommandPacket", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream CommandPacket(Stream postData);
		[OperationContract]
		[WebGet(UriTemplate = "/ConvertToPDF/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ConvertToPDF2();
		[OperationContract]
		[WebGet(UriTemplate = "/ConvertToPDF", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ConvertToPDF();
		[OperationContract]
		[WebGet(UriTemplate = "/TableExcel", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableExcel2();
		[OperationContract]
		[WebGet(UriTemplate = "/TableExcel/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableExcel();
		[OperationContract]
		[WebGet(UriTemplate = "/TableSilverlight/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableSilverlight();
		[OperationContract]
		[WebGet(BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/Table/")]
		Stream Table();
		[OperationContract]
		[WebGet(UriTemplate = "/TableGrid", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableGrid2();
		[OperationContract]
		[WebGet(UriTemplate = "/TableGrid/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream TableGrid();
		[OperationContract]
		[WebGet(UriTemplate = "/Dashboard/", BodyStyle = WebMessageBodyStyle.Bare)]
		
		Stream Dashboard();
		[OperationContract]
		[WebGet(UriTemplate = "/PowerBi", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream PowerBi();
		[OperationContract]
		[WebInvoke(UriTemplate = "/DataSourcePost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream DataSourcePost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/DataSourcePost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream DataSourcePost(Stream postData);
		[OperationContract]
		[WebGet(UriTemplate = "/DataSource", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream DataSource2();
		[OperationContract]
		[WebGet(UriTemplate = "/DataSource/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream DataSource();
		[OperationContract]
		[WebGet(UriTemplate = "/Pivot/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Pivot();
		[OperationContract]
		[WebInvoke(UriTemplate = "/ProcessPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ProcessPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/ProcessPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ProcessPost(Stream postData);
		[OperationContract]
		[WebGet(UriTemplate = "/Process", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Process2();
		[OperationContract]
		[WebGet(UriTemplate = "/Process/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Process();
		[OperationContract]
		[WebGet(UriTemplate = "/ResourceGet/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream ResourceGet();
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "/ChartPost", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ChartPost2(Stream postData);
		[OperationContract]
		[WebInvoke(Method = "POST", UriTemplate = "/ChartPost/", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream ChartPost(Stream postData);
		[OperationContract]
		[WebGet(UriTemplate = "/Chart", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Chart2();
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistoryDelete/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistoryDelete2();
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistoryDelete", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistoryDelete();
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistory/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistory2();
		[OperationContract]
		[WebGet( UriTemplate = "/EntryFormHistory", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormHistory();
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormHistoryPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormHistoryPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormHistoryPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Xml)]
		Stream EntryFormHistoryPost(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormPost", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json)]
		Stream EntryFormPost2(Stream postData);
		[OperationContract]
		[WebInvoke(UriTemplate = "/EntryFormPost/", Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json)]
		Stream EntryFormPost(Stream postData);
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleUpdate", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleUpdate2();
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleUpdate/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleUpdate();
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
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleDeleteKey", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleDeleteKey2();
		[OperationContract]
		[WebGet(UriTemplate = "/EntryFormSimpleDeleteKey/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream EntryFormSimpleDeleteKey();
		[OperationContract, WebGet(UriTemplate = "/Report/", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Report();
		[OperationContract]
		[WebGet(UriTemplate = "*", BodyStyle = WebMessageBodyStyle.Bare)]
		Stream Index();
	}
}
