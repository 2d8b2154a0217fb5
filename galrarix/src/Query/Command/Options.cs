namespace galrarix.Query.Command
{
    /// <summary>
    /// Options Settings that only apply to Query.Execute
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Options", TypeName = "QueryOptions")]
    public class Options
    {
        /// <summary>
        /// Modify pairs of columns if the first column contains the repeated value (the second column is Nulled)
        /// </summary>
        public int clearRepeatingUpTo = 0;

        /// <summary>
        /// Calculate totals
        /// </summary>
        public bool calcTotals = false;

        /// <summary>
        /// Text to appear on total row as Caption, "" means query will set it, "<blank>" means no caption
        /// </summary>
        public string totalCaption = "";

        /// <summary>
        /// Miscellaneous hints that may be used by different tasks
        /// </summary>
        public string hints = "";
        #region methods...

        /// <summary>
        /// Clear runtime tags set by HTML5 task - these always begin with open angle bracket <
        /// </summary>
        public void HintsClearRuntimeTags()
        {
            // Only the two suppression tags are kept; every other hint is dropped, and SupZeroRows
            // always comes first when both are present.
            if (this.hints.Length > 0)
            {
                string buf = this.hints;
                this.hints = "";
                if (buf.Contains("<SupZeroRows>") == true) { this.hints = "<SupZeroRows>"; }
                if (buf.Contains("<SupTotalRow>") == true) { this.hints += "<SupTotalRow>"; }
            }
            else { this.hints = ""; }
        }

        /// <summary>
        /// Set the Total caption
        /// </summary>
        /// <param name="defaultTotalCaption">What to default caption to </param>
        public void TotalCaptionSet(string defaultTotalCaption)
        {
            // "<blank>" is a sentinel for no caption and becomes empty, so calling this twice
            // replaces it with the default.
            if (this.totalCaption.Equals("<blank>") == true) { this.totalCaption = ""; }
            else if (string.IsNullOrEmpty(this.totalCaption) == true) { this.totalCaption = defaultTotalCaption; }
        }

        /// <summary>
        /// Have the options been set by the user first
        /// </summary>
        /// <returns></returns>
        public bool Active()
        {
            // A total caption already resolved by TotalCaptionSet makes the options count as
            // active.
            return (this.calcTotals || (this.clearRepeatingUpTo > 0) || this.hints.Length > 0 || this.totalCaption.Length > 0);
        }
        #endregion methods...
    }
}
