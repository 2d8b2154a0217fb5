using galrarix.Library;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Represents date-related lookup options with a corresponding option type and description.
    /// </summary>
    public class DateOptions
    {
        /// <summary>
        /// The specific date option value from the ResolverDates.Options enumeration.
        /// </summary>
        public ResolverDates.Options option;

        /// <summary>
        /// Human-readable description of this date option.
        /// </summary>
        public string description = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="DateOptions"/> class.
        /// </summary>
        /// <param name="option">The date option from ResolverDates.Options enumeration.</param>
        /// <param name="description">A human-readable description of this option.</param>
        public DateOptions(ResolverDates.Options option, string description)
        {
            this.option = option;
            // This replaces the empty-string default even when the caller passes null, so a null
            // description reaches ToString unchanged.
            this.description = description;
        }

        /// <summary>
        /// Returns the description of this date option.
        /// </summary>
        /// <returns>The description string.</returns>
        public override string ToString()
        {
            // Windows Forms list controls such as ComboBox and ListBox show an item's ToString
            // result when no DisplayMember is set, so this return value is the label the user
            // sees. Changing it changes every list that holds these items.
            return description;
        }
    }

    /// <summary>
    /// Represents time-related lookup options with a corresponding option type and description.
    /// </summary>
    public class DateOptionsTime
    {
        /// <summary>
        /// The specific time option value from the ResolverDates.OptionsTime enumeration.
        /// </summary>
        public ResolverDates.OptionsTime option;

        /// <summary>
        /// Human-readable description of this time option.
        /// </summary>
        public string description = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="DateOptionsTime"/> class.
        /// </summary>
        /// <param name="option">The time option from ResolverDates.OptionsTime enumeration.</param>
        /// <param name="description">A human-readable description of this option.</param>
        public DateOptionsTime(ResolverDates.OptionsTime option, string description)
        {
            this.option = option;
            // A null argument overwrites the empty-string default here too.
            this.description = description;
        }

        /// <summary>
        /// Returns the description of this time option.
        /// </summary>
        /// <returns>The description string.</returns>
        public override string ToString()
        {
            // As with DateOptions, list controls display this return value as the item's label.
            return description;
        }
    }
}
