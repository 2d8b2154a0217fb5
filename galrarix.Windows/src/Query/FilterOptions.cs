/*
 * Pairs a query filter operator with a text label and an optional hint, which is empty when
 * omitted.
 */
namespace galrarix.Windows.Query
{
    public class FilterOptions
    {
        public galrarix.Query.Command.FilterOperator op;
        public string text="";
        public string hint="";

        public FilterOptions(galrarix.Query.Command.FilterOperator op, string text,string hint="")
        {
            this.op = op;
            this.text = text;
            this.hint = hint;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
