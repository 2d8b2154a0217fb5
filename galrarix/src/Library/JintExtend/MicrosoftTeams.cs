/*
 * Lets scripts post Microsoft Teams messages, either through an incoming webhook URL or through a
 * channel link with an access token, and test a response for an error. Each call forwards its
 * arguments unchanged, except CreateMessageWithWebhook, which reshapes them.
 */
using System;
using System.Windows.Forms;
using galrarix.Library.JintExtend;

namespace galrarix.Library.JintExtend 
{
    /// <summary>
    /// Thin forwards to the static galrarix.Library.MicrosoftTeams of the same name. This class
    /// only adapts them for scripts.
    /// </summary>
    public class MicrosoftTeams
    {
        private Sys_Context context;

        public MicrosoftTeams(Sys_Context context)
        {
            this.context = context;
        }

        public String CreateMessagePostDataWithWebhook(String urlWebhookLink, String postData)
        {
            return galrarix.Library.MicrosoftTeams.CreateMessagePostDataWithWebhook(urlWebhookLink, postData);
        }

        public String CreateMessagePostData(String accessToken, String urlChannelLink, String postData)
        {
            return galrarix.Library.MicrosoftTeams.CreateMessagePostData(accessToken, urlChannelLink, postData);
        }

        public String CreateMessageWithWebhook(String urlWebhook, String subject, String message, bool isHtml = false)
        {
            // The webhook URL goes in the channel-link slot, with an empty access token and an
            // empty priority.
            return galrarix.Library.MicrosoftTeams.CreateMessage("", urlWebhook, subject, message, isHtml, "");
        }

        /// <summary>
        /// Defaults to plain text and an empty priority.
        /// </summary>
        public string CreateMessage(string accessToken, string urlChannelLink, string subject, string message, bool isHtml = false, string priority = "")
        {
            return galrarix.Library.MicrosoftTeams.CreateMessage(accessToken, urlChannelLink, subject, message, isHtml, priority);
        }

        public bool ResponseIsError(string response)
        {
            return galrarix.Library.MicrosoftTeams.ResponseIsError(response);
        }
    }
}
