/*
 * Pairs a display label with any tag object; ToString returns the label, so controls that show
 * items through ToString display it.
 */
namespace galrarix.Schema
{
    public class ComboDescription
    {
        public string label = "";
        public object tag;
        public ComboDescription(string label, object tag)
        {
            this.label = label;
            this.tag = tag;
        }

        public override string ToString()
        {
            return label;
        }
    } 
}
