/*
 * ItemInstance extends ItemDetails with a public database connection field, initially null.
 */
using System.Data;

namespace galrarix.Connection
{
    public class ItemInstance : ItemDetails
    {
        public IDbConnection idbConnection = null;
    }
}
