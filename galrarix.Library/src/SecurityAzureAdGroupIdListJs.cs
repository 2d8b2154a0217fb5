/*
 * JSON shape holding a string array under "value".
 */
namespace galrarix.Library
{
    public class SecurityAzureAdGroupIdListJs
    {
        /// <summary>
        /// Not initialised, so it stays null when the JSON has no "value".
        /// </summary>
        public string[] value;
    }
}
