/*
 * Builds, keys and saves product licence objects. Create fills a new Licence from category and
 * product strings and gives it a seven-day expiry. Gen then issues and keys that licence, but only
 * when a date-stamped access string matches and a marker file exists. The getters return the key,
 * the XML text or a file name, and the writers serialise the licence as XML to disk.
 */
using System;
using System.IO;

using galrarix.Library;

namespace galrarix.Gateway.JavaScript
{
    public class License
    {
        #region PRIVATE CLASS PROPERTIES FOR INTERNAL USE ONLY

        /// <summary>Class property/variable for engine context and ui</summary> 
        private AppContext context;

        #endregion

        #region CONSTRUCTOR

        /// <summary>Class constructor to set up private variables</summary>
        /// <param name="context">AppContext object for engine context</param>
        public License(AppContext context)
        {
            //Set all required private class properties            
            this.context = context;
        }

        #endregion

        #region PUBLIC METHODS FOR CREATING OBJECTS

        public galrarix.Schema.Product.Licence Create(string category, string productCode, string productId)
        {
            galrarix.Schema.Product.Licence lic = new galrarix.Schema.Product.Licence();

            // Category matching ignores case; an unrecognised category leaves lic.category at its
            // default value, and a null category throws because Equals is called on it.
            if (category.Equals("Concurrent_Users", StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Concurrent", StringComparison.OrdinalIgnoreCase))
            {
                lic.category = galrarix.Schema.Product.Licence.Category.Concurrent_Users;
            }
            else if (category.Equals("Named_Users", StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Named", StringComparison.OrdinalIgnoreCase))
            {
                lic.category = galrarix.Schema.Product.Licence.Category.Named_Users;
            }
            else if (category.Equals("Other", StringComparison.OrdinalIgnoreCase))
            {
                lic.category = galrarix.Schema.Product.Licence.Category.Other;
            }


            // A null or empty productId leaves productID unset, and a matching product code below
            // overwrites any ID set here.
            if (productId != null && productId.Length > 0)
            {
                lic.productID = Data.ValGuid(productId);
            }

            if (productCode != null && productCode.Length > 0)
            {
                lic.productCode = productCode;
                // "Custom" is matched ignoring case, but "APP" and "SITE" need exact case, so
                // "app" keeps the given code and productID.
                if (lic.productCode.Equals("Custom", StringComparison.OrdinalIgnoreCase))
                {
                    lic.productID = Data.ValGuid("c41c74fb-7cc7-43d4-ab3e-e736b381156b");
                    lic.productCode = "System";
                    lic.productDescription = "System";
                }
                else if(productCode.Equals("APP"))
                {
                    // The ID is read from the new licence's own appLicID (siteLicID below), so it
                    // depends only on what the Licence object holds after construction.
                    lic.productID = Data.ValGuid(lic.appLicID);
                    lic.productCode = "APP";
                    lic.productDescription = "Application License";
                }
                else if (productCode.Equals("SITE"))
                {
                    lic.productID = Data.ValGuid(lic.siteLicID);
                    lic.productCode = "APP";
                    lic.productDescription = "Application Site License";
                }
            }

            //Default expiry to 7 days
            lic.expiryDate = Data.ValDate(DateTime.Now.AddDays(7));

            // Every created licence gets a fresh, empty parent Item.
            lic.parent = new galrarix.Schema.Product.Item();

            return lic;
        }

        #endregion

        #region PUBLIC METODS FOR GENERATING KEY

        public bool Gen(string access, galrarix.Schema.Product.Licence lic)
        {
            if (lic == null)
            {
                return false;
            }

            // The access string must be "SL-LIC-" followed by yesterday's, today's or tomorrow's
            // local date in yyyy-MM-dd form, so a string stays valid across a three-day window; a
            // null access throws.
            if (access.Equals("SL-LIC-" + string.Format("{0:yyyy-MM-dd}", DateTime.Now)) ||
                access.Equals("SL-LIC-" + string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(1))) ||
                access.Equals("SL-LIC-" + string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-1))))
            {
                //Specific file in meta data directory you have to manually put in to make this work
                if (!File.Exists(galrarix.Core.environment.directory.metaData + @"\LicenseSystem.txt"))
                {
                    return false;
                }
                
                // IssueSet runs before the key is generated, and the new key replaces any key the
                // licence already had.
                lic.IssueSet();

                lic.key = lic.Gen(1618, false);
                
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region PUBLIC METHODS FOR GETTERS

        /// <summary>
        /// Returns the display form when formated is true and the raw key otherwise; a null licence
        /// throws.
        /// </summary>
        public string KeyGet(galrarix.Schema.Product.Licence lic, bool formated)
        {
            if (formated)
            {
                return lic.keyDisplay;
            }
            else
            {
                return lic.key;
            }
        }

        public string XmlGet(galrarix.Schema.Product.Licence lic)
        {
            return galrarix.Library.Serialize.XmlStringWrite(lic);
        }

        /// <summary>
        /// Reverses Create's "Custom" to "System" rename, giving names such as
        /// License-siteCode-Custom-expiry.lic with the expiry date in yyyy-MM-dd form; a null
        /// productCode throws.
        /// </summary>
        public string FileNameGet(galrarix.Schema.Product.Licence lic)
        {
            string custom = lic.productCode;
            if (custom.Equals("System", StringComparison.OrdinalIgnoreCase))
            {
                custom = "Custom";
            }
            
            return "License-" + lic.siteCode + "-" + custom + "-" +
                   string.Format("{0:yyyy-MM-dd}", lic.expiryDate) + ".lic";
        }

        #endregion

        #region PUBLIC METHODS FOR WRITERS

        /// <summary>
        /// Writes the XML to the exact path the caller gives, with no folder check and no name
        /// derived from the licence.
        /// </summary>
        public void FileNameWrite(galrarix.Schema.Product.Licence lic, string path)
        {
            galrarix.Library.Serialize.XmlFileWrite(path, lic);
        }

        /// <summary>
        /// Writes into a Licenses folder under the resources directory, creates that folder if it
        /// is missing, and takes the file name from FileNameGet.
        /// </summary>
        public void FileNameWrite(galrarix.Schema.Product.Licence lic)
        {
            string dir = Core.environment.directory.resources + @"\Licenses\";
            string filename = FileNameGet(lic); //Must be called before Licence is changed
            Files.FolderEnsureExists(dir);
            galrarix.Library.Serialize.XmlFileWrite(dir + filename, lic);
        }

        #endregion
    }
}
