/*
 * Posts messages to Microsoft Teams channels, either through an incoming webhook or through
 * Microsoft Graph, and classifies the response text. A channel link is rewritten into the Graph
 * channel-messages endpoint when both the channel id and the group id can be found in it;
 * otherwise the link is used as given. Both send paths go through Security.AzureAdContentPost, and
 * the webhook helpers pass an empty token.
 */
using System;
using System.Linq;
using System.Data.Common;
using galrarix;
using galrarix.Query.Library;
using galrarix.Query;
using galrarix.Schema.Response;

namespace galrarix.Library
{
    public class MicrosoftTeams
    {

        public static string GraphConvertFromChannelUrl(string url)
        {
            if (url.Contains("graph.microsoft.com"))
            {
                return url;
            }

            if (url.Contains("outlook.office.com/webhook"))
            {
                return url;
            }

            int xcount = 0;
            string textToQuery;
            string xreturn = "https://graph.microsoft.com/v1.0/teams/{groupId}/channels/{channelId}/messages";

            string phrase;

            // Takes the text between "/channel/" and the next "/" as the channel id. For example,
            // ".../channel/X/Name?groupId=G&..." yields channel X here and group G in the next
            // step.
            if (Strings.FindBlock("/channel/", "/", ref url, out phrase, out textToQuery))
            {
                xreturn = xreturn.Replace("{channelId}", textToQuery);
                xcount += 1;
            }

            if (Strings.FindBlock("groupId=", "&", ref url, out phrase, out textToQuery))
            {
                xreturn = xreturn.Replace("{groupId}", textToQuery);
                xcount += 1;
            }

            // The Graph form is returned only when both ids were found. With one or none found,
            // the original url comes back unchanged, so a half-filled template is not returned.
            if (xcount == 2)
            {
                return xreturn;
            }


            return url;
        }

        /// <summary>
        /// Works by substring checks alone. A Graph-style error body must contain all three keys,
        /// and any text containing HttpRequestException also counts as an error. A null response
        /// throws.
        /// </summary>
        public static bool ResponseIsError(string response)
        {
            if (
                response.Contains("\"error\":")
                && response.Contains("\"code\":")
                && response.Contains("\"innerError\":")
                )
            {
                return true;
            }
            else if (
                response.Contains("HttpRequestException")
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string CreateMessagePostDataWithWebhook(string url, string postData)
        {
            return CreateMessagePostData("", url, postData);
        }

        public static string CreateMessagePostData(string accessToken, string url, string postData)
        {

            // The webhook check ignores case: both the url and the "/IncomingWebhook/" marker are
            // lowercased before comparing.
            if (url.ToLower().Contains("/webhook/") || url.ToLower().Contains("/IncomingWebhook/".ToLower()))
            {
                //url is webhook
                return Security.AzureAdContentPost(url, accessToken, postData, "");
            }
            else
            {
                return Security.AzureAdContentPost(GraphConvertFromChannelUrl(url), accessToken, postData, "");
            }

        }


        public static string CreateMessageWithWebhook(string url, string subject, string message)
        {
            return CreateMessage("", url, subject, message);
        }

        /// <summary>
        /// Builds a MessageCard body whose title and text are encoded by Strings.JavaScriptEncode.
        /// It posts to url as given, without the Graph rewrite that CreateMessagePostData applies.
        /// </summary>
        public static  string CreateMessage(string accessToken, string url, string subject, string message, bool isHtml = false, string priority = "")
        {
            string postData = "";

            postData = @"{" + "\r\n"
                + @"""@context"": ""https://schema.org/extensions""," + "\r\n"
                + @"""@type"": ""MessageCard""," + "\r\n"
                + @"""title"": """ + Strings.JavaScriptEncode(subject, false) + @"""," + "\r\n"
                + @"""text"": """ + Strings.JavaScriptEncode(message, false) + "\"" + "\r\n"
                + @"}" + "\r\n";

            return Security.AzureAdContentPost(url, accessToken, postData, "");

        }
    }
}
