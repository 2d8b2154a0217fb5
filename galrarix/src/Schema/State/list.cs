/*
 * Keeps state items in a list whose first _sortedDoneAtCount entries are sorted by code, while
 * later entries are items added since the last sort. Lookups parse a code with an optional
 * trailing ! or ?, an optional ::subcode and an optional [[...]] parameter block. They may sort
 * the whole list first, then try the last hit, a binary search of the sorted front and a backward
 * scan of the tail, falling back to linear scans. The list is written to and read back from
 * States.xml in a given directory.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using galrarix.Library;

namespace galrarix.Schema.State
{
	[Serializable()]
	[XmlTypeAttribute(Namespace="Schema.State", TypeName="StateList")]
	public class List
	{
		/// <summary>
		/// Each new instance gets a fresh Guid, and it is written as an XML attribute.
		/// </summary>
		[XmlAttribute] public Guid ID = Guid.NewGuid();
		[XmlElement("StateItem")] public List<Item> items = new List<Item>();
		/// <summary>
		/// Not written to XML, so it reads back as false.
		/// </summary>
		[XmlIgnore] public bool connectionOverridePresent = false;

		/// <summary>
		/// Positions change whenever a lookup triggers a sort, so an index stays valid only until
		/// the next sort.
		/// </summary>
		[XmlIgnore]
		public Item this[int index] 
		{
			get{return items[index]; }
			set{items[index] = value; }
		}

		/// <summary>
		/// Index of the most recent hit, tried first on the next lookup; it is only a hint, always
		/// confirmed by comparing the code before use, and -1 means none.
		/// </summary>
		int _findCodeLastIndex = - 1;
		/// <summary>
		/// Number of leading items known to be sorted; -1 means never sorted, and items at or past
		/// this index are searched linearly.
		/// </summary>
		int _sortedDoneAtCount = -1;

		public void Reset()
        {
			// Both caches are reset with the contents so they cannot point past the emptied list.
			_findCodeLastIndex = -1;
			_sortedDoneAtCount = -1;
			items.Clear();
		}
		
		/// <summary>
		/// Appends to the unsorted tail; the item is reached by the tail scan until the next sort
		/// brings it into the binary-searched front.
		/// </summary>
		public void Add(Item xitem)
        {
			items.Add(xitem);
		}
		
		/// <summary>
		/// Replaces the first item whose code matches ignoring case and returns true; otherwise
		/// appends and returns false. An in-place replacement keeps the same code up to case, so a
		/// sorted front stays in order.
		/// </summary>
		public bool Update(Item xitem)
        {
			for (int c=0; c<items.Count; c++)
            {
				if (items[c].code.Equals(xitem.code, StringComparison.OrdinalIgnoreCase))
                {
					items[c] = xitem;
					return true;
				}
			}
			
			items.Add(xitem);
			return false;
		}
		
		/// <summary>
		/// Only the first case-insensitive match is removed.
		/// </summary>
		public bool Remove(string code)
        {
			for (int c=0; c<items.Count; c++)
            {
				if (items[c].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
					RemoveAt(c);
					return true;
				}
			}
			return false;
		}

		public void RemoveAt(int index)
        {
			items.RemoveAt(index);
			// Keeps the sorted boundary aligned: removing index 2 from a sorted front of 10 leaves
			// 9 sorted items, while a removal in the tail leaves the boundary as is. With -1, no
			// index is below it.
			if (index < _sortedDoneAtCount) _sortedDoneAtCount--;
		}

        /// <summary>
        /// Returns null both when the code is absent and when the stored value is null.
        /// </summary>
        public object FindValue(string codeBuffer)
        {
			object value;
			if (FindCode(codeBuffer, out value))
            {
				return value;
			}
			return null;
		}

        /// <summary>
        /// Matches items whose code starts with the given prefix; a null or empty subCode accepts
        /// the first such item, otherwise some column's subcode must start with subCode.
        /// </summary>
        public bool FindIsPresentStartsWith(string code, string subCode)
        {
			for (int c=0; c<items.Count; c++)
            {
				if (items[c].code.StartsWith(code, StringComparison.OrdinalIgnoreCase))
                {
					// The hint is set before the subcode check, so it ends on the last prefix
					// match examined; _FindCode only uses it when the full code matches.
					_findCodeLastIndex = c;
					if (subCode == null) return true;
					if (subCode.Length == 0) return true;
					for (int d=0; d<items[c].itemColumn.Count; d++)
                    {
						if (items[c].itemColumn[d].subCode.StartsWith(subCode, StringComparison.OrdinalIgnoreCase))
                        {
							return true;
						}
					}
				}
			}
			return false;
		}

        /// <summary>
        /// Same lookup, but the hit is turned into text by FormatObject, and a miss gives "".
        /// </summary>
        public bool FindCode(string codeBuffer, out string value)
        {
			object xvalue;
			if (this.FindCode(codeBuffer, out xvalue))
            {
				value = galrarix.Library.Strings.FormatObject(xvalue);
				return true;
			}
            else
            {
				value = "";
				return false;
			}
		}

        /// <summary>
        /// Matches the exact code only, ignoring case, with no ::, !, ? or [[ ]] parsing. It
        /// binary-searches the sorted front, then scans the tail.
        /// </summary>
        public bool FindExistingGet(string codePrimary, out Item stateItem)
        {
            try 
            {
                if (_sortedDoneAtCount != -1)
                {
                    Item find = new Item(codePrimary.ToLower());
                    // A null comparer makes BinarySearch use Item.CompareTo; with duplicate codes
                    // any one of them may be returned.
                    int pos = items.BinarySearch(0, _sortedDoneAtCount, find, null);
                    // something was found
                    if (pos >= 0)
                    {
                        stateItem = items[pos];
                        return true;
                    }
                    // not found, check new items
                    pos = items.Count - 1;
                    // Scanning back from the end returns the most recently added match in the tail
                    // first.
                    for (; pos >= _sortedDoneAtCount; pos--)
                    {
                        Item item = items[pos];
                        if (item.code.Equals(codePrimary, StringComparison.OrdinalIgnoreCase))
                        {
                            stateItem = items[pos];
                            return true;
                        }
                    }
                    stateItem = null;
                    return false;
                }
                // not sorting, iterate through all items
                for (int c = 0; c < items.Count; c++)
                {
                    if (items[c].code.Equals(codePrimary, StringComparison.OrdinalIgnoreCase))
                    {
                        stateItem = items[c];
                        return true;
                    }
                }
            }
            catch
            {
                // sorting may throw errors
                for (int c = 0; c < items.Count; c++)
                {
                    // Any exception from the sorted path, such as BinarySearch rejecting a range
                    // when _sortedDoneAtCount exceeds the current count, falls back to a plain
                    // scan where the first match wins.
                    if (items[c].code.Equals(codePrimary, StringComparison.OrdinalIgnoreCase))
                    {
                        stateItem = items[c];
                        return true;
                    }
                }
            }
            stateItem = null;
            return false;
        }

        /// <summary>
        /// Without a [[ block this is a plain _FindCode. With one, the text FindBlock returns as
        /// part is removed before the lookup. The formatted result then has each %%n placeholder
        /// replaced by the n-th '|'-separated entry of parameters, where %%1 is the first entry.
        /// </summary>
        public bool FindCode(string codeBuffer, out object value)
        {
            string part;
            string parameters;

            if (codeBuffer.Contains("[[") && galrarix.Library.Strings.FindBlock("[[", "]]", ref codeBuffer, out part, out parameters))
            {
                // parameterize 
                string newCodeBuffer = codeBuffer.Replace(part, "");
                // If the base lookup misses, value stays as _FindCode left it and no substitution
                // happens.
                if (!_FindCode(newCodeBuffer, out value)) return false;

                string buffer = galrarix.Library.Strings.FormatObject(value);
                // sort from most complex to simple or we may lose out block!
                String[] arr = parameters.Split('|');
                // The loop runs from the highest number down, so with twelve parameters %%12 is
                // replaced before %%1; in the other order, replacing %%1 would also eat the front
                // of %%12.
                for (int c = arr.Length-1; c >= 0; c--)
                {
                    buffer = buffer.Replace("%%" + string.Format("{0:0}", c + 1), galrarix.Library.Strings.FormatObject(arr[c]));
                }
                value = buffer;
                return true;
            }

            return _FindCode(codeBuffer, out value);
		}

        /// <summary>
        /// Builds a new list of every item whose code matches ignoring case, in list order; it is
        /// empty when none match. The local name shadows the field, hence this.items.
        /// </summary>
        public System.Collections.Generic.List<Item> FindCodeCollection(string code)
        {
            System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
            for (int c = 0; c < this.items.Count; c++)
            {
                if (this.items[c].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    items.Add(this.items[c]);
                }
            }
            return items;
        }

		/// <summary>
		/// Sorts the whole list once more than blockSize items lie past the sorted front. When the
		/// list has never been sorted, 500 items give 500 - (-1) = 501 &gt; 500, and the sorted
		/// count becomes 500; the next sort waits for 1001 items.
		/// </summary>
		public void SortIfRequired(int blockSize)
        {
			if (items.Count - _sortedDoneAtCount > blockSize)
            {
				// The lock only serializes code that also locks on items; the other members here
				// read and write the list without it.
				lock(items)
                {
					// List.Sort is not stable, so items with equal codes may swap places, and the
					// last-hit index may now point at a different item.
					items.Sort();
					_sortedDoneAtCount = items.Count;
				}
			}	
		}

		/// <summary>
		/// Core lookup. A trailing ! makes a miss return "" with true, and a trailing ? turns the
		/// call into an existence test that returns 1 or 0 with true. Only one suffix is stripped,
		/// and ! is checked first.
		/// </summary>
		public bool _FindCode(string codeBuffer, out object value)
        {
            try
            {
                // An empty buffer is a miss even for the ! and ? forms, because the suffix has not
                // been parsed yet.
                if (codeBuffer.Length == 0)
                {
                    value = null;
                    return false;
                }

                // remove any escape - flag this to return something, if only a result code
                string code = codeBuffer;
                string subCode = "";
                bool returnEmpty = false;
                bool returnCode = false;
                if (code.EndsWith("!"))
                {
                    returnEmpty = true;
                    code = code.Substring(0, code.Length - 1);
                }
                else if (code.EndsWith("?"))
                {
                    returnCode = true;
                    code = code.Substring(0, code.Length - 1);
                }

                // check for sub code
                if (code.Contains("::"))
                {
                    // For "total::net" the code becomes "total" and the subcode the text after the
                    // ::. A leading :: is logged, and the lookup continues with the whole string
                    // as the code and no subcode.
                    int pos = code.IndexOf("::");
                    if (pos <= 0)
                    {
                        galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                            "State code can not start with '::'  eg valid format is {=code::subcode} \r\n\r\n" + codeBuffer);
                    }
                    else
                    {
                        subCode = galrarix.Library.Strings.MidZ(code, pos + "::".Length, 1000);
                        code = code.Substring(0, pos);
                    }
                }

                int c = 0;
                // Every lookup may reorder the list here, once more than 500 items have piled up
                // past the sorted front.
                SortIfRequired(500);

                if (_sortedDoneAtCount != -1)
                {
                    try
                    {
                        // try last position first
                        c = _findCodeLastIndex;
                        // The cached index is tried first and trusted only when its code matches.
                        // If the subcode is not found there, the search goes on to the binary
                        // search.
                        if (c >= 0 && c < items.Count)
                        {
                            if (items[c].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                            {
                                if (subCode == null )
                                {
                                    // Without a subcode the first column is returned, so an item
                                    // with no columns throws here; that is caught below and the
                                    // slower paths are tried.
                                    value = items[c].itemColumn[0].value;
                                    return true;
                                }
                                else if (subCode.Length == 0)
                                {
                                    if (returnCode)
                                    {
                                        value = 1;
                                        return true;
                                    }
                                    value = items[c].itemColumn[0].value;
                                    return true;
                                }
                                else
                                {
                                    for (int d = 0; d < items[c].itemColumn.Count; d++)
                                    {
                                        if (items[c].itemColumn[d].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (returnCode)
                                            {
                                                value = 1;
                                                return true;
                                            }
                                            value = items[c].itemColumn[d].value;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }

                        // The probe's code is lowercased, and CompareTo lowercases both sides
                        // anyway.
                        Item find = new Item(code.ToLower());
                        // Only the sorted front is searched. With duplicate codes one match is
                        // picked, and if it lacks the subcode the other duplicates in the front
                        // are not tried.
                        c = items.BinarySearch(0, _sortedDoneAtCount, find, null);
                        if (c >= 0)
                        {
                            _findCodeLastIndex = c;
                            if (subCode == null)
                            {
                                value = items[c].itemColumn[0].value;
                                return true;
                            }
                            else if (subCode.Length == 0)
                            {
                                if (returnCode)
                                {
                                    value = 1;
                                    return true;
                                }
                                value = items[c].itemColumn[0].value;
                                return true;
                            }
                            else
                            {
                                for (int d = 0; d < items[c].itemColumn.Count; d++)
                                {
                                    if (items[c].itemColumn[d].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (returnCode)
                                        {
                                            value = 1;
                                            return true;
                                        }
                                        value = items[c].itemColumn[d].value;
                                        return true;
                                    }
                                }
                            }
                        }

                        // not found in front end list - run through new back end list
                        if (items.Count == _sortedDoneAtCount)
                        {
                            // When there is no tail to scan, a miss ends here: ? gives 0, ! gives
                            // "", and otherwise null with false.
                            if (returnCode)
                            {
                                value = 0;
                                return true;
                            }
                            else if (returnEmpty)
                            {
                                value = "";
                                return true;
                            }
                            value = null;
                            return false;
                        }

                        // just run back to sorted block - more recent items at the end
                        c = items.Count - 1;
                        // The tail is scanned newest first, so a later duplicate wins over an
                        // earlier one.
                        for (; c >= _sortedDoneAtCount; c--)
                        {
                            Item item = items[c];
                            if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                            {
                                _findCodeLastIndex = c;
                                if (subCode == null)
                                {
                                    value = items[c].itemColumn[0].value;
                                    return true;
                                }
                                else if (subCode.Length == 0)
                                {
                                    if (returnCode)
                                    {
                                        value = 1;
                                        return true;
                                    }
                                    value = items[c].itemColumn[0].value;
                                    return true;
                                }
                                else
                                {
                                    for (int d = 0; d < items[c].itemColumn.Count; d++)
                                    {
                                        if (items[c].itemColumn[d].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (returnCode)
                                            {
                                                value = 1;
                                                return true;
                                            }
                                            value = items[c].itemColumn[d].value;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        // The same miss results apply after the tail scan.
                        if (returnCode)
                        {
                            value = 0;
                            return true;
                        }
                        else if (returnEmpty)
                        {
                            value = "";
                            return true;
                        }
                        value = null;
                        return false;
                    }
                    catch
                    {
                        // still not found, or something went wrong
                    }
                }

                // nothing sorted yet - need to just seek the state
                c = _findCodeLastIndex;
                // Reached when the list was never sorted or the sorted path threw; the cached
                // index is again tried first.
                if (c >= 0 && c < items.Count)
                {
                    if (items[c].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                    {
                        if (subCode == null)
                        {
                            value = items[c].itemColumn[0].value;
                            return true;
                        }
                        else if (subCode.Length == 0)
                        {
                            if (returnCode)
                            {
                                value = 1;
                                return true;
                            }
                            value = items[c].itemColumn[0].value;
                            return true;
                        }
                        else
                        {
                            for (int d = 0; d < items[c].itemColumn.Count; d++)
                            {
                                if (items[c].itemColumn[d].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (returnCode)
                                    {
                                        value = 1;
                                        return true;
                                    }
                                    value = items[c].itemColumn[d].value;
                                    return true;
                                }
                            }
                        }
                    }
                    // not found in front end list - if not near start, lets run thru some back end lists
                    if (c > 6)
                    {
                        // Looks around a cached index above 6. For a cached index of 10 in a list
                        // of 20 items, clow is 7 and chigh 16, so indexes 7 to 15 are checked. In
                        // a list of 12, chigh is clamped to 11, so only 7 to 10 are checked.
                        int clow = c - 3;
                        int chigh = c + 6;
                        if (clow < 0) clow = 0;
                        if (chigh >= items.Count) chigh = items.Count - 1;
                        c = clow;
                        for (; c < chigh && c < items.Count; c++)
                        {
                            Item item = items[c];
                            if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                            {
                                if (subCode == null)
                                {
                                    value = items[c].itemColumn[0].value;
                                    _findCodeLastIndex = c;
                                    return true;
                                }
                                else if (subCode.Length == 0)
                                {
                                    if (returnCode)
                                    {
                                        value = 1;
                                        _findCodeLastIndex = c;
                                        return true;
                                    }
                                    value = items[c].itemColumn[0].value;
                                    return true;
                                }
                                else
                                {
                                    for (int d = 0; d < items[c].itemColumn.Count; d++)
                                    {
                                        if (items[c].itemColumn[d].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (returnCode)
                                            {
                                                _findCodeLastIndex = c; 
                                                value = 1;
                                                return true;
                                            }
                                            value = items[c].itemColumn[d].value;
                                            _findCodeLastIndex = c;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // still not found - just scan them all
                c = 0;
                // The final scan runs from the front, so the oldest matching item wins. An item
                // whose code matches but lacks the subcode is passed over for a later one.
                for (; c < items.Count; c++)
                {
                    Item item = items[c];
                    if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                    {
                        if (subCode == null)
                        {
                            value = items[c].itemColumn[0].value;
                            _findCodeLastIndex = c;
                            return true;
                        }
                        else if (subCode.Length == 0)
                        {
                            _findCodeLastIndex = c; 
                            if (returnCode)
                            {
                                value = 1;
                                return true;
                            }
                            value = items[c].itemColumn[0].value;
                            return true;
                        }
                        else
                        {
                            for (int d = 0; d < items[c].itemColumn.Count; d++)
                            {
                                if (items[c].itemColumn[d].subCode.Equals(subCode, StringComparison.OrdinalIgnoreCase))
                                {
                                    _findCodeLastIndex = c; 
                                    if (returnCode)
                                    {
                                        value = 1;
                                        return true;
                                    }
                                    value = items[c].itemColumn[d].value;
                                    return true;
                                }
                            }
                        }
                    }
                }
                // A miss after the full scan gives the same results: 0 for ?, "" for !, and
                // otherwise null with false.
                if (returnCode)
                {
                    value = 0;
                    return true;
                }
                else if (returnEmpty)
                {
                    value = "";
                    return true;
                }
                value = null;
                return false;
            }
            catch (Exception e)
            {
                // this shouldnt happen - but if it does, at least catch and return false!
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
            // Reached only after the catch, since every path inside the try returns, so a thrown
            // error is a miss even for ? and ! codes.
            value = null;
            return false;
        }

        /// <summary>
        /// The directory goes through FolderGroomWithSlash by reference, then States.xml is
        /// appended; every instance uses that same file name.
        /// </summary>
        public string fileName(string directory)
        {
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return directory + "States.xml";
        }

		/// <summary>
		/// Errors are logged and not rethrown, so the caller cannot tell whether the write
		/// succeeded. Fields marked XmlIgnore and the private caches are not written.
		/// </summary>
		public void SerializeWrite(string directory)
        {
			try
            {
				galrarix.Library.Serialize.XmlFileWrite(fileName(directory), this);
			}
            catch (Exception e)
            {
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
			}
		}

		/// <summary>
		/// Returns a new instance instead of filling this one, or null after a logged error. Its
		/// private fields start at their initializers, so the first lookups treat the list as
		/// unsorted.
		/// </summary>
		public List SerializeRead(string directory)
        {
			try
            {
				return (List)galrarix.Library.Serialize.XmlFileRead(fileName(directory), GetType());
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
            return null;
		}
	}
}
