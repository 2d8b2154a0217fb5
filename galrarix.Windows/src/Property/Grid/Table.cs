/*
 * Keeps property values by name in a hashtable for a Bag-based grid. The string indexer reads and
 * writes the table directly. The get and set overrides copy values between the table and the
 * SpecEventArgs of each request before handing it to the base handler.
 */
using System;
using System.Collections;

namespace galrarix.Windows.Property.Grid {

    public class SpecEventArgs : EventArgs {

        private Spec property;
        private object val;

        public SpecEventArgs(Spec property, object val) {
            this.property = property;
            this.val = val;
        }

        public Spec Property 
        {
            get { return property; }
        }

        public object Value 
        {
            get { return val; }
            set { val = value; }
        }
    }

    /// <summary>
    /// Table Class
    /// </summary>
    public class Table : Bag {
        private Hashtable propValues;

        public Table() : base() {
            this.propValues = new Hashtable();
        }

        public object this[string key] {
            get {
                return propValues[key];
            }
            set {
                this.propValues[key] = value;
            }
        }

        protected override void OnGetValue(SpecEventArgs e) {
            // A name that was never stored gives null, because Hashtable's indexer returns null
            // for a missing key.
            e.Value = propValues[e.Property.Name];

            base.OnGetValue(e);
        }

        protected override void OnSetValue(SpecEventArgs e) {
            propValues[e.Property.Name] = e.Value;

            base.OnSetValue(e);
        }
    }
}
