/*
 * Holds a tag, a description and a signed sort value, and turns that choice into display text.
 */
namespace galrarix.Windows.Studio
{
    public class LookupSortOrder
    {
        public object tag;
        public string description = "";
        public int sort = 0;

        public LookupSortOrder(object tag, string d, int s)
        {
            this.tag = tag;
            this.description = d;
            this.sort = s;
        }

        public override string ToString()
        {
            // Only the sign of sort matters: 0 gives "Default" without the description, 2 gives
            // "Ascend - " plus it, -1 gives "Descend - ".
            if (this.sort == 0) {return "Default";}
            if (this.sort > 0) {return "Ascend - " + this.description;}
            return "Descend - " + this.description;
        }
    }
}
