using System;
using System.Xml.Serialization;

namespace galrarix.Schema.CustomTable
{
    /// <summary>
    /// A product's data model for transport (XmlBinaryWrite): the product image is carried as its
    /// compressed binary serialization and rebuilt by GetProductObject.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Schema.CustomTable", TypeName = "ProductDataModelItem")]
    public class ProductDataModelItem
    {
        public byte[] productImage;

        public ProductDataModelItem() { }

        public ProductDataModelItem(galrarix.Schema.Product.Item productItem)
        {
            productImage = galrarix.Library.Serialize.BinaryArrayWrite(productItem, true, true);
        }

        public galrarix.Schema.Product.Item GetProductObject()
        {
            return (galrarix.Schema.Product.Item)galrarix.Library.Serialize.BinaryArrayRead(productImage, true, true);
        }
    }
}
