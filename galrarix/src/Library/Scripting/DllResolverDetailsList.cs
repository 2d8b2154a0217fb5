using System.Collections.Generic;

namespace galrarix.Library.Scripting
{
    /// <summary>
    /// A DLL that DomainAssembly resolves by its original file name from the path it was loaded
    /// or compiled to.
    /// </summary>
    public class DllResolverDetailsItem
    {
        public string path = "";
        public string orginalFilename = "";

        public DllResolverDetailsItem(string path, string orginalFilename)
        {
            this.path = path;
            // Callers pass a bare file name or a full path (either separator); the resolver matches file names.
            this.orginalFilename = orginalFilename.Substring(orginalFilename.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }
    }

    public class DllResolverDetailsList
    {
        public List<DllResolverDetailsItem> items = new List<DllResolverDetailsItem>();

        /// <summary>
        /// A later registration of the same file name replaces the earlier one.
        /// </summary>
        public void Add(DllResolverDetailsItem xitem)
        {
            lock (items)
            {
                items.RemoveAll(i => string.Equals(i.orginalFilename, xitem.orginalFilename, System.StringComparison.OrdinalIgnoreCase));
                items.Add(xitem);
            }
        }
    }
}
