/*
 * Lets scripts list the products of a service, fetch one product and read product setting values.
 * Each call loads the product list or product settings through the site setup server for the
 * current session. Overloads without a service code use the one in the shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using galrarix.Schema;
using galrarix.Types;
using galrarix.Library;
using galrarix.Server;

namespace galrarix.Gateway.JavaScript
{
  using Product = galrarix.Types.Product;
  using ProductSettings = galrarix.Server.ProductSettings;
  using Property = galrarix.Schema.Property;
  public class Products
  {
    AppContext context;

    public Products(AppContext context)
    {
      this.context = context;
    }


    public string[] ListGet()
    {
      return this.ListGet(context.serviceCode);
    }

    public string[] ListGet(string serviceCode)
    {
      Product.List list;
      // Only the product codes are collected, and a list that cannot be loaded gives null rather
      // than an empty array.
      if (!context.gateway.server.siteSetup.ProductListGet(context.userSessionID, serviceCode, out list))
        return null;
      System.Collections.ArrayList result = new System.Collections.ArrayList();
      foreach (Product.Item item in list.items)
        result.Add(item.code);
      return (string[])result.ToArray(typeof(string));
    }


    public Product.Item Find(string productCode)
    {
      return this.Find(context.serviceCode, productCode);
    }
    public Product.Item Find(string serviceCode, string productCode)
    {
      Product.List list;
      if (!context.gateway.server.siteSetup.ProductListGet(context.userSessionID, serviceCode, out list))
        return null;
      foreach (Product.Item item in list.items)
      {
        // Codes are compared without regard to case, and the first match wins.
        if (item.code.Equals(productCode, StringComparison.OrdinalIgnoreCase))
        {
          // Hands back a Clone of the entry rather than the list's own item.
          return item.Clone();
        }
      }
      return null;
    }

    public ProductSettings.Item SettingsListGet(string productCode)
    {
      return this.SettingsListGet(context.serviceCode, productCode);
    }

    public ProductSettings.Item SettingsListGet(string serviceCode, string productCode)
    {

      ProductSettings.Item item = null;
      if (!context.gateway.server.siteSetup.ProductSettingsGet(context.userSessionID, serviceCode, out item, productCode, "", ""))
        return null;
      return item;
    }

    public Object SettingsFind(string productCode, string codeOrName)
    {
      return this.SettingsFind(context.serviceCode, productCode, codeOrName);
    }

    public Object SettingsFind(string serviceCode, string productCode, string codeOrName)
    {
      Object result = null;
      // The request is trimmed first, so " Max Rows " is compared as "Max Rows" in both lookups
      // below.
      codeOrName = codeOrName.Trim();
      ProductSettings.Item item = this.SettingsListGet(serviceCode, productCode);
      if (item == null    &&     !context.gateway.server.siteSetup.ProductSettingsGet(context.userSessionID, serviceCode, out item, productCode, "", ""))
        return false;

      // An exact lookup through FindValue is tried first, with null as the default when nothing is
      // found.
      result = item.property.FindValue(codeOrName, null);
      if (result != null)
        return result;

      // In this fallback scan a property matches when its code equals the request ignoring case,
      // or when its code or description text equals the request after both pass through
      // CodeGroomForInvalidChars. The first match's value is returned.
      foreach (Property.Item propertyItem in item.property.items)
      {
        if (
              propertyItem.code.Equals(codeOrName, StringComparison.OrdinalIgnoreCase)
              || Library.Strings.CodeGroomForInvalidChars(propertyItem.code).Equals(Library.Strings.CodeGroomForInvalidChars(codeOrName), StringComparison.OrdinalIgnoreCase)
              || Library.Strings.CodeGroomForInvalidChars(propertyItem.description.getText()).Equals(Library.Strings.CodeGroomForInvalidChars(codeOrName), StringComparison.OrdinalIgnoreCase)
          )
          return propertyItem.value;
      }
      return null;
    }

  }
}
