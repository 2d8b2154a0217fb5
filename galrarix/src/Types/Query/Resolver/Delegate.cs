/*
 * Bundles a resolver callback with three prefix strings so they travel together to query
 * resolution code. The callback receives a Sender describing where the value comes from and the
 * value itself by ref, so it can rewrite the value, and it returns a bool.
 */
using System;

namespace galrarix.Types.Query.Resolver
{
    /// <summary>   _(Delegate|TypesQueryResolver)    
    /// A delegate to pass query properties   
    /// </summary>
    public class Delegate
    {
        
        #region Fields

        public ValueDelegate valueDelegate;        
        public string tagfilterPrefix = "";
        public string tagfilterLiteralPrefix = "";
        public string tagEmbededPrefix = "";
        
        #endregion

        #region constructor methods

        public Delegate(ValueDelegate valueDelegate, string tagfilterPrefix, string tagfilterLiteralPrefix, string tagEmbededPrefix)
        {
            this.valueDelegate = valueDelegate;
            this.tagfilterPrefix = tagfilterPrefix;
            this.tagfilterLiteralPrefix = tagfilterLiteralPrefix;
            this.tagEmbededPrefix = tagEmbededPrefix;
        }
        #endregion

        #region My Delegate
        
        /// <summary>
        /// resolveThisValue is passed by ref, so an assignment inside the callback replaces the
        /// caller's string.
        /// </summary>
        public delegate bool ValueDelegate(Sender sender, ref string resolveThisValue); 
        #endregion 
    }
}
