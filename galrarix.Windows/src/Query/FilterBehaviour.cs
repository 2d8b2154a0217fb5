/*
 * Pairs a query filter behaviour value with a text label for display.
 */
namespace galrarix.Windows.Query
{
    public class FilterBehaviour
    {
        public galrarix.Query.Command.FilterBehaviour behaviour;
        public string text="";
        public FilterBehaviour(galrarix.Query.Command.FilterBehaviour behaviour,string text)
        {
            this.behaviour = behaviour;
            this.text = text;
        }
        public override string ToString()
        {
            return text;
        }
    }
}
