/*
 * Stores custom field definitions as XML text in server settings, one entry per field, under a
 * dotted key that starts with "CusF". Update and Remove first write or delete that setting, then
 * find the product and table by code and pass the item to the table's CustomFieldSync. ListGet
 * reads every setting that matches a key pattern back into a list. All work goes through the Core
 * given to the constructor, whose server settings and product catalog are the shared state.
 */
using System;
using System.Reflection;
using galrarix.Server.Settings;
using System.ComponentModel;

namespace galrarix.Schema.CustomField
{
    public class Main
    {
        private galrarix.Core _core;

        public Main(galrarix.Core core)
        {
            _core = core;
        }

        /// <summary>
        /// Builds the exact key for one field from the product code, the table code and the field
        /// ID's string form with hyphens removed. For example, product "P1", table "T1" and ID
        /// "a-b" give "CusF.P1.T1.ab".
        /// </summary>
        public string GetPropertyKey(galrarix.Schema.CustomField.Item customFieldItem)
        {
            return ("CusF" + "." + customFieldItem.productCode + "." + customFieldItem.tableCode + "." + customFieldItem.fieldItem.ID.ToString().Replace("-", ""));
        }

        /// <summary>
        /// Builds a pattern ending in "%" that narrows only as far as the given codes allow. An
        /// empty product gives "CusF.%", product "P1" with an empty table gives "CusF.P1.%", and
        /// both codes give "CusF.P1.T1.%". A null code throws here because Length is read.
        /// </summary>
        public string GetPropertyKey(string productCode, string tableCode)
        {
            if (productCode.Length == 0)
            {
                return ("CusF" + ".%");
            }
            else if (tableCode.Length == 0)
            {
                return ("CusF" + "." + productCode + ".%");
            }
            else
            {
                return ("CusF" + "." + productCode + "." + tableCode + ".%");
            }
        }

        /// <summary>
        /// Returns true when at least one setting matches the product-wide pattern. Any exception,
        /// including one from a null product code, yields false instead of propagating.
        /// </summary>
        public bool ProductIsActive(string productCode)
        {
            try
            {
                return (_core.server.settings.FindLikeCount(GetPropertyKey(productCode, "")) > 0);
            }
            catch
            {
                return (false);
            }
        }

        public bool ListGet(string productCode, string tableCode, out galrarix.Schema.CustomField.List list, out string errorMessage)
        {
            // The prefix stays in place so that each failure path appends its reason, and the
            // message is cleared to empty only on success.
            errorMessage = "Custom Field ListGet error: ";
            // The list is created before any work, so callers receive a non-null list even when
            // false is returned.
            list = new galrarix.Schema.CustomField.List();
            try
            {
                galrarix.Server.Settings.List srcSettingsList = _core.server.settings.FindLike(GetPropertyKey(productCode, tableCode));
                if (srcSettingsList == null)
                {                    
                    errorMessage += "database FindLike failed " + productCode + "." + tableCode;
                    return (false);
                }

                galrarix.Schema.CustomField.Item tmpCustomField;
                foreach (galrarix.Server.Settings.Item srcSettingsItem in srcSettingsList.items)
                {
                    tmpCustomField = new galrarix.Schema.CustomField.Item();
                    // A setting whose value fails to deserialize is skipped, so one bad entry does
                    // not fail the whole read. No matches gives true with an empty list.
                    try
                    {
                        tmpCustomField = tmpCustomField.SerializeStringRead(srcSettingsItem.value.ToString());
                        // Each item read gets the same ordinal value that Update writes before
                        // saving.
                        tmpCustomField.fieldItem.sql.orginal.ordinal = 8888;
                        list.Add(tmpCustomField);
                    }
                    catch
                    { }
                }

                errorMessage = "";
                return (true);

            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                return (false);
            }
        }

        public bool Update(galrarix.Schema.CustomField.Item customFieldItem)
        {
            try
            {
                // Both branches set the wrapper's category to Field and set fieldCode to the field
                // code with "CusF_" removed, so "CusF_Weight" becomes "Weight". The else branch
                // also forces the inner field's category to Field.
                if (customFieldItem.fieldItem.category == galrarix.Schema.Field.Category.Field)
                {
                    customFieldItem.category = galrarix.Schema.Field.Category.Field;
                    customFieldItem.fieldCode = customFieldItem.fieldItem.code.Replace("CusF_", "");
                }
                else
                {
                    customFieldItem.category = galrarix.Schema.Field.Category.Field;
                    customFieldItem.fieldItem.category = galrarix.Schema.Field.Category.Field;
                    customFieldItem.fieldCode = customFieldItem.fieldItem.code.Replace("CusF_", "");
                }
                customFieldItem.fieldItem.sql.orginal.ordinal = 8888;

                // Serialization happens after the category, code and ordinal changes so that the
                // stored XML includes them.
                string txtValue = galrarix.Library.Serialize.XmlStringWrite(customFieldItem);

                galrarix.Server.Settings.Item customFieldSetting = new galrarix.Server.Settings.Item(GetPropertyKey(customFieldItem), txtValue);
                // The setting is written before the product and table lookups, so if either lookup
                // throws, the setting stays saved but the method returns false.
                bool setOk = _core.server.settings.Update(customFieldSetting, true);

                galrarix.Schema.Product.Item customFieldProductItem;
                if (!_core.product.FindCodeFuzzy(customFieldItem.productCode, out customFieldProductItem))
                {
                    throw (new Exception("Custom Field Cannot find product " + customFieldItem.productCode));
                }
                if (!customFieldProductItem.table.FindCode(customFieldItem.tableCode, out customFieldItem.tableItem))
                {
                    throw (new Exception("Custom Field Cannot find table code " + customFieldItem.tableCode));
                }

                // The field is linked to the table found by code before being handed to
                // CustomFieldSync with false; Remove passes true instead.
                customFieldItem.fieldItem.parent = customFieldItem.tableItem;
                customFieldItem.tableItem.CustomFieldSync(customFieldItem, false);                

                // The result reflects only the settings write; CustomFieldSync's outcome affects
                // the return value only by throwing.
                return (setOk);
            }
            catch (Exception ex)
            {
                // Any exception is logged under the class and method name, and false is returned.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        public bool Remove(galrarix.Schema.CustomField.Item customFieldItem)
        {
            try
            {
                // The setting is removed under the same key Update writes, before any lookup, so a
                // later lookup failure leaves it removed and returns false.
                bool updateOk = _core.server.settings.Remove(GetPropertyKey(customFieldItem));

                galrarix.Schema.Product.Item customFieldProductItem;
                if (!_core.product.FindCodeFuzzy(customFieldItem.productCode, out customFieldProductItem))
                {
                    throw (new Exception("Custom Field Cannot find product " + customFieldItem.productCode));
                }
                if (!customFieldProductItem.table.FindCode(customFieldItem.tableCode, out customFieldItem.tableItem))
                {
                    throw (new Exception("Custom Field Cannot find table code " + customFieldItem.tableCode));
                }

                customFieldItem.tableItem.CustomFieldSync(customFieldItem, true);

                return (updateOk);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }
    }
}
