/*
 * Groups the gateway's schema areas for products, tables, custom tables and solutions. The
 * constructor builds each one from the same gateway instance, so all of them route their requests
 * through it.
 */
namespace galrarix.Gateway.Schema
{
    public class Main
    {
        private galrarix.Gateway.Main _gateway;

        public galrarix.Gateway.Schema.Product.Main product;
        public galrarix.Gateway.Schema.Table.Main table;
        public galrarix.Gateway.Schema.CustomTables.Main customTable;
        public galrarix.Gateway.Schema.Solution.Main solution;

        public Main(galrarix.Gateway.Main gateway)
        {
            this._gateway = gateway;
            this.product = new galrarix.Gateway.Schema.Product.Main(gateway);
            this.table = new galrarix.Gateway.Schema.Table.Main(gateway);
            this.customTable = new galrarix.Gateway.Schema.CustomTables.Main(gateway);
            this.solution = new galrarix.Gateway.Schema.Solution.Main(gateway);
        }
    }
}
