/*
 * Serializable list of services whose Find locates a product across them by service and product
 * code, returning both the service and the product.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Service;

[XmlType(Namespace = "Types.Service", TypeName = "ServiceList")]
[Serializable()]
public class List
{
    /// <summary>
    /// Items are written as repeated ServiceList elements with no wrapper.
    /// </summary>
    [XmlElement("ServiceList")] public List<Item> items = new();

    public List()
    {
    }

    [XmlIgnore()]
    public Item this[int index]
    {
        get => items[index];
        set => items[index] = value;
    }

    /// <summary>
    /// With an empty service code and exactly one service, that service is tried first. Otherwise
    /// the first service that holds the product wins, provided its code matches, is empty or is
    /// localhost, or the requested code is "." or localhost. Both outs are null on failure.
    /// </summary>
    public bool Find(string serviceCode, string productCode, out Item serviceItem, out Product.Item productItem)
    {
        //if just one service and no serviceCode sent
        if (serviceCode.Length == 0 && items.Count == 1)
        {
            var item = items[0];
            if (item.product.Find(productCode, out productItem))
            {
                serviceItem = item;
                return true;
            }
        }

        //search for product
        foreach (var item in items)
        {
            if (item.code.Equals(serviceCode, StringComparison.OrdinalIgnoreCase) ||
                item.code.Length == 0 ||
                item.code.ToLower().Equals("localhost") ||
                serviceCode.Equals(".") ||
                serviceCode.ToLower().Equals("localhost"))
                if (item.product.Find(productCode, out productItem))
                {
                    serviceItem = item;
                    return true;
                }
        }

        productItem = null;
        serviceItem = null;
        return false;
    }

    public void Add(Item xitem)
    {
        items.Add(xitem);
    }

    public void Remove(Item xitem)
    {
        items.Remove(xitem);
    }
}
