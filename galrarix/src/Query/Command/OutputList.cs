using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace galrarix.Query.Command
{
    /// <summary>
    /// OutputList defines an list of output to be generated for known fields
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Output", TypeName = "QueryOutputList")]
    public class OutputList
    {
        /// <summary>
        /// Collection of output items
        /// </summary>
        [System.Xml.Serialization.XmlElement("OutputItem")]
        public List<OutputItem> items = new List<OutputItem>();

        /// <summary>
        /// Output item by list index (0 based)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public OutputItem this[int index]
        {
            get { return (this.items[index]); }
            set { this.items[index] = value; }
        }

        /// <summary>
        /// Runtime details
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public object details = null;
        #region methods...

        /// <summary>
        /// Constructor: Initiaise this output list object
        /// </summary>
        public OutputList() { }

        /// <summary>
        /// Output list as xml text
        /// </summary>
        /// <returns>Xml text representation</returns>
        public override string ToString()
        {
            try
            {
                // Serialisation errors are returned as the message text, so this never throws.
                return (galrarix.Library.Serialize.XmlStringWrite(this));
            }
            catch (System.Exception Ex) { return (Ex.Message); }
        }

        /// <summary>
        /// Clear the collection
        /// </summary>
        public void Clear()
        {
            this.items.Clear();
        }

        /// <summary>
        /// Get the output item based on list index (0 based)
        /// </summary>
        /// <param name="index">Output item index</param>
        /// <returns>Output item</returns>
        public OutputItem Get(int index)
        {
            return (this.items[index]);
        }

        /// <summary>
        /// Set the output item based on list index (0 based)
        /// </summary>
        /// <param name="index">Output item index</param>
        /// <param name="item">Output item to be updated to list by index</param>
        public void Set(int index, OutputItem item)
        {
            this.items[index] = item;
        }

        /// <summary>
        /// Add an element to the list
        /// </summary>
        /// <param name="queryOutputItem">item to add</param>
        public void Add(OutputItem queryOutputItem)
        {
            this.items.Add(queryOutputItem);
        }

        /// <summary>
        /// Insert an element to the list at an index
        /// </summary>
        /// <param name="index">Index of list to insert item at</param>
        /// <param name="queryOutputItem">item to sadd to list</param>
        public void Insert(int index, OutputItem queryOutputItem)
        {
            this.items.Insert(index, queryOutputItem);
        }

        /// <summary>
        /// Remove an item from a list
        /// </summary>
        /// <param name="queryOutputItem">item to be removed</param>
        public void Remove(OutputItem queryOutputItem)
        {
            this.items.Remove(queryOutputItem);
        }

        /// <summary>
        /// Find a codePath in the list
        /// </summary>
        /// <param name="codePath">codePath to find</param>
        /// <returns>True if in list</returns>
        public bool FindCodePath(string codePath)
        {
            foreach (galrarix.Query.Command.OutputItem item in this.items)
            {
                // Matching is ordinal and case sensitive, and the first match wins when code paths
                // repeat.
                if (item.codePath.Equals(codePath) == true) { return (true); }
            }
            return (false);
        }

        /// <summary>
        /// Find a codePath in the list
        /// </summary>
        /// <param name="codePath">codePath to find</param>
        /// <param name="xitem">found item</param>
        /// <returns>True if found</returns>
        public bool FindCodePath(string codePath, out galrarix.Query.Command.OutputItem xitem)
        {
            foreach (galrarix.Query.Command.OutputItem item in this.items)
            {
                if (item.codePath.Equals(codePath) == true) { xitem = item; return (true); }
            }
            xitem = null;
            return (false);
        }

        /// <summary>
        /// Find a codePath in the list
        /// </summary>
        /// <param name="codePath">codePath to find</param>
        /// <param name="index">Index inside of codePath eg table,row,column would index=2</param>
        /// <param name="xitem">found item</param>
        /// <returns>True if found</returns>
        public bool FindCodePath(string codePath, int index, out galrarix.Query.Command.OutputItem xitem)
        {
            foreach (galrarix.Query.Command.OutputItem item in this.items)
            {
                // Both the code path and the runtime _index must match, so the same path can
                // appear once for each part index.
                if ((item.codePath.Equals(codePath) == true) && (item._index == index)) {xitem = item; return (true); }
            }
            xitem = null;
            return (false);
        }

        /// <summary>
        /// Find item by name (text) case sensitive
        /// </summary>
        /// <param name="name">item name to find</param>
        /// <returns>Found item or null</returns>
        public galrarix.Query.Command.OutputItem FindName(string name)
        {
            foreach (galrarix.Query.Command.OutputItem item in this.items)
            {
                if (item.name.Equals(name) == true) { return (item); }
            }
            return (null);
        }

        /// <summary>
        /// Find item by name (text) case insensitive
        /// </summary>
        /// <param name="name">item name to find</param>
        /// <returns>Found item or null</returns>
        public galrarix.Query.Command.OutputItem FindNameIgnoreCase(string name)
        {
            foreach (galrarix.Query.Command.OutputItem item in this.items)
            {
                if (item.name.Equals(name, System.StringComparison.OrdinalIgnoreCase) == true) { return (item); }
            }
            return (null);
        }

        /// <summary>
        /// Serilise the object to Xml format (string)
        /// </summary>
        /// <returns> Xml text representation of this object</returns>
        public string SerializeStringWrite()
        {
            try
            {
                return (galrarix.Library.Serialize.XmlStringWrite(this));
            }
            catch (System.Exception Ex) { throw (new System.Exception(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name + "\n" + Ex.Message)); }
        }

        /// <summary>
        /// Deserilise the object from Xml format (string)
        /// </summary>
        /// <returns> 'This' object</returns>
        public OutputList SerializeStringRead(string buffer)
        {
            // An empty buffer yields a new empty list; a null buffer throws.
            if (buffer.Length == 0) { return (new OutputList()); }
            return ((OutputList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType()));
        }

        /// <summary>
        /// Decide if custom total row formatting is to be applied to the output
        /// </summary>
        /// <returns></returns>
        public bool CustomTotalRowFormattingActive()
        {
            foreach (OutputItem o in this.items)
            {
                if (o.hidden == false)
                {
                    // Only visible columns count; format is not null-checked here, so a null
                    // format throws.
                    if ((o.attributes != null) && (o.attributes.format.Length > 0) && (o.attributes.format.Contains("totalR=") == true)) { return (true); }
                }
            }
            return (false);
        }

        /// <summary>
        /// Decide if custom total row format is to be applied to the try in columns
        /// </summary>
        /// <returns></returns>
        public bool CustomTotalRowFormattingIsSameForAllColumns()
        {
            // The first visible column sets the reference "totalR=<value>|"; every later visible
            // column must contain that exact entry.
            string bufActual = "";
            foreach (OutputItem o in this.items)
            {
                if (o.hidden == false)
                {
                    if (o.attributes == null) { o.attributes = new OutputAttributes(); }
                    // The trailing pipe on both sides prevents a value matching a longer value
                    // that merely starts with it.
                    if (bufActual.Length == 0) { bufActual = "totalR=" + o.attributes.GetTotalRowAsText() + "|"; }
                    else { if ((o.attributes.format + "|").Contains(bufActual) == false) { return (false); } }
                }
            }
            return (true);
        }

        /// <summary>
        /// Generate class for formatting 
        /// </summary>
        /// <returns></returns>
        public bool CustomTotalRowFormattingCatMetaSet(OutputFormatTotalRowItem.Level level, ref string cat)
        {
            try
            {
                // Nothing is emitted unless at least one visible column carries a "totalR=" format
                // entry.
                if (this.CustomTotalRowFormattingActive() == false) { return (false); } 
                //generate meta and set in category
                //_format:bcolor[0,0]=100,250,100
                int columnNo = 0;
                string buf = "";
                for (int loopA = 0; loopA < this.items.Count; loopA++)
                {
                    OutputItem xitem = this.items[loopA];
                    if (xitem.hidden == false)
                    {
                        columnNo++;//increment only visible columns
                        if (xitem.attributes == null) { xitem.attributes = new OutputAttributes(); }
                        // Passing true to GetTotalRow is relied on to always yield an entry for
                        // this level that Find can return.
                        OutputFormatTotalRowItem actual = xitem.attributes.GetTotalRow(level, true).Find(level);
                        if (actual.bColor != galrarix.Query.Publish.Color.Default)
                        {
                            //got it
                            int start=columnNo; int counter=columnNo;                            
                            // Adjacent visible columns with the same background colour merge into
                            // one range, e.g. columns 2 to 4 sharing a colour give "bcolor[2,4]".
                            for (int loopB=loopA+1;loopB<this.items.Count;loopB++)
                            {
                                OutputItem xitemNext = this.items[loopB];
                                if (xitemNext.hidden == false)
                                {
                                    if (xitemNext.attributes == null) { xitemNext.attributes = new OutputAttributes(); }
                                    OutputFormatTotalRowItem nextColumn = xitemNext.attributes.GetTotalRow(level, true).Find(level);
                                    if (actual.bColor != nextColumn.bColor) { break; }
                                    else 
                                    { 
                                        // Advancing the outer loop past merged columns stops them
                                        // being emitted again as ranges of their own.
                                        loopA = loopB; 
                                        counter++; columnNo = counter;  //increment only visible columns
                                    }
                                }
                            }

                            //output meta
                            if (buf.Length > 0) { buf += "|"; }
                            string bcolor, tcolor;
                            Publish.Item.GetColours(actual.bColor.ToString(), out bcolor, out tcolor);
                            // A single range from column 1 to the item count is written as [0,0],
                            // meaning the whole row; the count includes hidden items, so this form
                            // appears only when no column is hidden.
                            if ((start == 1) && (counter == this.items.Count)) { buf += "bcolor[0,0]=" + bcolor; }
                            else { buf += "bcolor[" + start.ToString() + "," + counter.ToString() + "]=" + bcolor; }
                        }
                    }
                }

                columnNo = 0;
                // The foreground pass repeats the background pass with column numbering reset,
                // appending fcolor ranges after the bcolor ranges.
                for (int loopA = 0; loopA < this.items.Count; loopA++)
                {
                    OutputItem xitem = this.items[loopA];
                    if (xitem.hidden == false)
                    {
                        columnNo++;//increment only visible columns

                        if (xitem.attributes == null) { xitem.attributes = new OutputAttributes(); }
                        OutputFormatTotalRowItem actual = xitem.attributes.GetTotalRow(level, true).Find(level);
                        if (actual.fColor != galrarix.Query.Publish.Color.Default)
                        {
                            //got it
                            int start = columnNo; int counter = columnNo;
                            for (int loopB = loopA + 1; loopB < this.items.Count; loopB++)
                            {
                                OutputItem xitemNext = this.items[loopB];
                                if (xitemNext.hidden == false)
                                {
                                    if (xitemNext.attributes == null) { xitemNext.attributes = new OutputAttributes(); }
                                    OutputFormatTotalRowItem nextColumn = xitemNext.attributes.GetTotalRow(level, true).Find(level);
                                    if (actual.fColor != nextColumn.fColor) { break; }
                                    else 
                                    { 
                                        loopA = loopB; 
                                        counter++; columnNo = counter;  //increment only visible columns
                                    }
                                }
                            }

                            //output meta
                            if (buf.Length > 0) { buf += "|"; }
                            string bcolor, tcolor;
                            // Only the first colour returned by GetColours is used for the
                            // foreground value.
                            Publish.Item.GetColours(actual.fColor.ToString(), out bcolor, out tcolor);
                            if ((start == 1) && (counter == this.items.Count)) { buf += "fcolor[0,0]=" + bcolor; }
                            else { buf += "fcolor[" + start.ToString() + "," + counter.ToString() + "]=" + bcolor; }
                        }
                    }
                }

                //set category buffer
                if (buf.Length > 0)
                {
                    // An empty category becomes a new "_format:" block, and an existing _format
                    // block gets the new entries appended after a pipe.
                    if (cat.Length == 0) { cat = "_format:" + buf; }
                    else
                    {
                        if (cat.Contains("_format") == true) { cat += "|" + buf; }
                        else
                        {
                            // A category with neither a _format block nor a trailing "}" is left
                            // unchanged, yet the method still returns true.
                            if (cat.EndsWith("}") == true) { cat += "_format:" + buf; }
                        }
                    }
                }
                return (buf.Length > 0);
            }
            catch { }//defensive
            return (false);
        }
        #endregion methods...
    }
}
