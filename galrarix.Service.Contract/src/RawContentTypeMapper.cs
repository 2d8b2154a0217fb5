using System.ServiceModel.Channels;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The content types of the REST and webhook bindings: every posted body reaches its operation's Stream parameter
	/// raw, whatever its content type (Mono's formatter would read a JSON body into the Stream, and the fault it then
	/// writes ends the process).
	/// </summary>
	public class RawContentTypeMapper : WebContentTypeMapper
	{
		public override WebContentFormat GetMessageFormatForContentType(string contentType)
		{
			return WebContentFormat.Raw;
		}
	}
}
