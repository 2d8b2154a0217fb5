/*
 * Pairs a code with a display description for selection lists.
 */
namespace galrarix.Library
{
    public class SecurityModeSelect
    {
        public SecurityModeSelect(string code, string description)
        {
            this.code = code;
            this.description = description;
        }
        public string description = "";
        public string code = "";

        /// <summary>
        /// Returns description, so anything that shows the item through ToString shows the
        /// description, not the code.
        /// </summary>
        public override string ToString()
        {
            return this.description;
        }
    }
}
