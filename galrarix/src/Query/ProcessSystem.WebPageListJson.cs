/*
 * Turns JSON text taken from a web page into a table of columns and rows in a results object.
 * First the text is trimmed or wrapped so that it deserializes to a JSON array. A backslash- or
 * slash-separated path, up to four levels deep, can then choose which inner array or object
 * supplies the rows. A first pass over the rows collects column names, splitting selected objects,
 * arrays and embedded JSON strings into "key::sub" and "key[n]::sub" columns; a selection list
 * then filters, adds and orders them. A second pass matches each row's keys to the columns and
 * hands values to _SystemWebPageListExecuteJsonCellSetValue, turning a "[#]" array into one row
 * per element. Flags set in the first pass, such as expandAll and expandNames, steer the second,
 * and any exception empties the results and returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Web;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Data;

namespace galrarix.Query
{
   public partial class ProcessSystem
   {
      public bool _SystemWebPageListExecuteJSON(String htmlPageBuf, Command.Item queryItem, String filterStartPos, String startPart, String endPart, String fieldSelectionList, String expandFields, Data.Results rs, out String errorMessage)
      {
         System.Web.Script.Serialization.JavaScriptSerializer jsonData = new System.Web.Script.Serialization.JavaScriptSerializer();
         // Raises the serializer's length limit to the largest int so that a long page body is not
         // rejected while deserializing. The second serializer created further down gets the same
         // setting.
         jsonData.MaxJsonLength = int.MaxValue;

         String bufferString = htmlPageBuf;
         // An out parameter must be assigned on every path. It starts empty and is only filled in
         // the catch block at the end, so a successful call returns an empty string.
         errorMessage = "";

         int posStart;
         // State shared across the whole call. listNames collects "[name]" entries so an
         // array-expanded column is created only once across all rows. expandNames and expandAll
         // are set during column discovery when a "[#]" marker is met, and later steer filtering
         // and the row fan-out. indexInKey is set by a trailing "[]" on the path.
         String listNames = "";
         String expandNames = "";
         Boolean expandAll = false;
         Boolean indexInKey = false;

         // Manipulate

         if (filterStartPos.Length == 0 && startPart.Contains("\"@odata.context\"") && bufferString.Contains("\"value\":"))
         {
            // OData Service
            filterStartPos = "value";
         }

         // Rewrites the text so that it deserializes to an array, since rows are read from an
         // array. Example: a page that is a single object {...} becomes [{...}] and gives one row.
         // A page whose start already begins with '[' is passed on untouched.
         if (startPart.StartsWith("{") && endPart.EndsWith("}"))
         {
            // Part of List, but has been closed
            bufferString = "[" + bufferString + "]";
         }
         else if (!startPart.StartsWith("["))
         {
            // Looks for a wrapper call such as cb([...]). This branch runs only when a '(' exists
            // and comes before the first '['. When the text has no '[' at all, IndexOf returns -1
            // and the comparison fails, so the "[{" search below is used instead.
            posStart = bufferString.IndexOf("(");
            int posArrayStart = bufferString.IndexOf("[");
            if (posStart >= 0 && posStart < posArrayStart)
            {
               // OData Service
               bufferString = Strings.MidZ(bufferString, posStart + 1, bufferString.Length);

               // Remove ending ) if found
               if (endPart.EndsWith(")")) bufferString = Strings.MidZ(bufferString, 0, bufferString.LastIndexOf(")"));
            }
            else
            {
               // Tries three openings of an array of objects, in this order: "[{", then "["
               // followed by a newline and "{", then "[ {". The first one found wins.
               posStart = bufferString.IndexOf("[{");
               if (posStart < 0) posStart = bufferString.IndexOf("[\n{");
               if (posStart < 0) posStart = bufferString.IndexOf("[ {");
               // At position 0 there is nothing in front to cut. When no opening was found,
               // posStart stays -1 and the text goes to the deserializer unchanged.
               if (posStart > 0)
               {
                  // Remove the ( before the [
                  bufferString = Strings.MidZ(bufferString, posStart, bufferString.Length);
               }
            }
         }

         Array jsonDataList;

         try
         {
            // JavaScriptSerializer maps JSON objects to Dictionary<string, object> and JSON arrays
            // to object[], which is what every cast below expects. When the root is not an array,
            // the 'as' cast yields null. A later foreach over jsonDataList then throws, and the
            // outer catch turns that into the returned error.
            jsonDataList = jsonData.Deserialize<Object>(bufferString) as System.Array;

            // Applies only when no path was given and the page opening mentions kml. A default
            // path to the Placemark nodes is chosen, in plain or "kml:"-prefixed form, depending
            // on how startPart begins. Other kml openings keep an empty path and use the top-level
            // list.
            if (filterStartPos.Length == 0 && startPart.Contains("kml"))
            {
               // KML Data - Google Maps - opendatasoft
               if (startPart.StartsWith("{\"kml\":")) filterStartPos = "kml\\document\\Folder\\Placemark";
               else if (startPart.StartsWith("{\"kml:kml\"")) filterStartPos = "kml:kml\\kml:document\\kml:Folder\\kml:Placemark";
            }

            // Replaces the row source with the node found at the given path. Segments are compared
            // ignoring case, either separator may be used, and up to four levels are searched. An
            // exception inside is swallowed and the top-level list is kept, because jsonDataList
            // is only reassigned after the scan has finished.
            if (filterStartPos.Length > 0)
            {
               // Extract part based on filterStartPos (Windows File Path)

               try
               {
                  // A trailing "[]" means the node is an object whose values are arrays of
                  // objects, which are flattened into one list of rows. Example: "groups[]"
                  // becomes "groups" with indexInKey set.
                  if (filterStartPos.EndsWith("[]"))
                  {
                     // Node with Array as value
                     filterStartPos = filterStartPos.Replace("[]", "");
                     indexInKey = true;
                  }

                  // Holds the latest candidate recorded by the scan. If it is still null
                  // afterwards, the top-level list stays the row source.
                  Object resultObject = null;

                  #region" Validate each object at 1st Level"

                  // Every top-level element must be an object. Any other element makes dictFirst
                  // null, the inner foreach throws, and the catch further down abandons the whole
                  // path search.
                  foreach (Object item in jsonDataList)
                  {
                     System.Collections.Generic.Dictionary<String, Object> dictFirst = item as System.Collections.Generic.Dictionary<String, Object>;

                     // Set only when a full multi-segment path matches exactly, and then ends both
                     // the key loop and the element loop. All other matches just record
                     // resultObject and let the scan go on.
                     Boolean flagObjectFound = false;
                     foreach (System.Collections.Generic.KeyValuePair<string, object> dictFirstItem in dictFirst)
                     {
                        // Only a single-segment path can equal a key here. flagObjectFound stays
                        // false, so the scan moves on to the remaining top-level elements, and a
                        // later element holding the same key replaces resultObject.
                        if (dictFirstItem.Key.Equals(filterStartPos, StringComparison.OrdinalIgnoreCase))
                        {
                           resultObject = dictFirstItem.Value;

                           try
                           {
                              // Flattens an object of arrays into one array, tagging each inner
                              // object with the key it came from. Example:
                              // {"A":[{"n":1}],"B":[{"n":2},{"n":3}]} gives three rows whose
                              // "_key_" is A, B and B. The same block is repeated at every level
                              // below.
                              if (indexInKey)
                              {
                                 System.Collections.Generic.Dictionary<String, Object> dictFirstValue_ = dictFirstItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                 ArrayList listIndexInKey_ = new ArrayList();
                                 foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictFirstValue_)
                                 {
                                    foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                    {
                                       System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                       // Adds to the deserialized dictionary in place.
                                       // Dictionary.Add throws if "_key_" is already present, and
                                       // the cast above fails if a value is not an array. In
                                       // either case the catch leaves resultObject holding the
                                       // unflattened value assigned before the try.
                                       dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                       listIndexInKey_.Add(dictIndexInKey);
                                    }
                                 }
                                 resultObject = listIndexInKey_.ToArray();
                              }
                              break;
                           }
                           catch
                           {
                              break;
                           }
                        }
                        else
                        {
                           // Normalizes both separators to '+' and counts them. Example:
                           // "kml\document\Folder\Placemark" becomes
                           // "kml+document+Folder+Placemark" with slashCount 3. A path with no
                           // separator also leaves slashCount at 1. The rewritten filterStartPos
                           // is kept for all later comparisons, including the direct key test
                           // above for the following keys.
                           int slashCount = 1;
                           filterStartPos = filterStartPos.Replace("/", "+").Replace("\\", "+");
                           if (filterStartPos.Contains("+"))
                           {
                              slashCount = filterStartPos.Length - filterStartPos.Replace("+", "").Length;
                           }

                           // Descends only into the first-level key that equals the path's first
                           // segment, compared ignoring case.
                           if (filterStartPos.Contains("+") && filterStartPos.StartsWith(dictFirstItem.Key + "+", StringComparison.OrdinalIgnoreCase))
                           {
                              try
                              {
                                 // For a path with one separator, the first-level value is
                                 // recorded as a fallback candidate before the second level is
                                 // searched.
                                 if (slashCount == 1)
                                 {
                                    resultObject = dictFirstItem.Value;
                                    if (filterStartPos.Equals(dictFirstItem.Key, StringComparison.OrdinalIgnoreCase))
                                    {
                                       flagObjectFound = true;
                                       break;
                                    }
                                 }

                                 // An object value is searched key by key below. Any other value
                                 // is treated as an array of objects in the else branch.
                                 System.Collections.Generic.Dictionary<String, Object> dictSecondValue = dictFirstItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                 if (dictSecondValue != null)
                                 {
                                    #region" Validate each object at 2nd Level"

                                    foreach (System.Collections.Generic.KeyValuePair<string, object> dictSecondItem in dictSecondValue)
                                    {
                                       // A suffix test: any second-level key equal to the path's
                                       // last segment matches, even for deeper paths. It records
                                       // resultObject and leaves the second-level loop at once
                                       // without setting flagObjectFound. The scan therefore goes
                                       // on with the next first-level key, and deeper levels under
                                       // the remaining second-level keys are not visited.
                                       if (filterStartPos.EndsWith("+" + dictSecondItem.Key, StringComparison.OrdinalIgnoreCase))
                                       {
                                          resultObject = dictSecondItem.Value;

                                          try
                                          {
                                             if (indexInKey)
                                             {
                                                System.Collections.Generic.Dictionary<String, Object> dictThirdValue_ = dictSecondItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                ArrayList listIndexInKey_ = new ArrayList();
                                                foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictThirdValue_)
                                                {
                                                   foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                                   {
                                                      System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                                      dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                                      listIndexInKey_.Add(dictIndexInKey);
                                                   }
                                                }
                                                resultObject = listIndexInKey_.ToArray();
                                             }
                                             break;
                                          }
                                          catch
                                          {
                                             break;
                                          }
                                       }
                                       else if (filterStartPos.Equals(dictFirstItem.Key + "+" + dictSecondItem.Key, StringComparison.OrdinalIgnoreCase))
                                       {
                                          // Exact two-segment match, for example "data+items"
                                          // under first key data and second key items. It marks
                                          // the search as finished after any flattening.
                                          resultObject = dictSecondItem.Value;
                                          flagObjectFound = true;
                                          try
                                          {
                                             if (indexInKey)
                                             {
                                                System.Collections.Generic.Dictionary<String, Object> dictSecondValue_ = dictSecondItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                ArrayList listIndexInKey_ = new ArrayList();
                                                foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictSecondValue_)
                                                {
                                                   foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                                   {
                                                      System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                                      dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                                      listIndexInKey_.Add(dictIndexInKey);
                                                   }
                                                }
                                                resultObject = listIndexInKey_.ToArray();
                                             }
                                             break;
                                          }
                                          catch
                                          {
                                             break;
                                          }
                                       }
                                       #region" Validate each object at 3rd Level"

                                       // The third level is searched only for paths with at least
                                       // two separators whose first two segments equal the current
                                       // keys.
                                       if (slashCount >= 2 && filterStartPos.StartsWith(dictFirstItem.Key + "+" + dictSecondItem.Key, StringComparison.OrdinalIgnoreCase))
                                       {
                                          try
                                          {
                                             System.Collections.Generic.Dictionary<String, Object> dictThirdValue = dictSecondItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                             foreach (System.Collections.Generic.KeyValuePair<string, object> dictThirdItem in dictThirdValue)
                                             {
                                                // Suffix test at the third level. Unlike the second
                                                // level it does not break, so the exact
                                                // three-segment test just below still runs for the
                                                // same key.
                                                if (filterStartPos.EndsWith("+" + dictThirdItem.Key, StringComparison.OrdinalIgnoreCase))
                                                {
                                                   resultObject = dictThirdItem.Value;
                                                   try
                                                   {
                                                      if (indexInKey)
                                                      {
                                                         System.Collections.Generic.Dictionary<String, Object> dictThirdValue_ = dictThirdItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                         ArrayList listIndexInKey_ = new ArrayList();
                                                         foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictThirdValue_)
                                                         {
                                                            foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                                            {
                                                               System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                                               dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                                               listIndexInKey_.Add(dictIndexInKey);
                                                            }
                                                         }
                                                         resultObject = listIndexInKey_.ToArray();
                                                      }
                                                   }
                                                   catch
                                                   {
                                                      // ignore
                                                   }
                                                }
                                                // Exact three-segment match, which ends the whole
                                                // search.
                                                if (filterStartPos.Equals(dictFirstItem.Key + "+" + dictSecondItem.Key + "+" + dictThirdItem.Key, StringComparison.OrdinalIgnoreCase))
                                                {
                                                   resultObject = dictThirdItem.Value;
                                                   flagObjectFound = true;
                                                   try
                                                   {
                                                      if (indexInKey)
                                                      {
                                                         System.Collections.Generic.Dictionary<String, Object> dictThirdValue_ = dictThirdItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                         ArrayList listIndexInKey_ = new ArrayList();
                                                         foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictThirdValue_)
                                                         {
                                                            foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                                            {
                                                               System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                                               dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                                               listIndexInKey_.Add(dictIndexInKey);
                                                            }
                                                         }
                                                         resultObject = listIndexInKey_.ToArray();
                                                      }
                                                      break;
                                                   }
                                                   catch
                                                   {
                                                      break;
                                                   }
                                                }
                                                #region" Validate each object at 4th Level"

                                                // The fourth level is the deepest one searched. With
                                                // five or more segments, only the suffix tests can
                                                // record a value, and no exact match stops the scan.
                                                // The default kml path resolves exactly at this
                                                // level.
                                                if (slashCount >= 3 && filterStartPos.StartsWith(dictFirstItem.Key + "+" + dictSecondItem.Key + "+" + dictThirdItem.Key, StringComparison.OrdinalIgnoreCase))
                                                {
                                                   try
                                                   {
                                                      System.Collections.Generic.Dictionary<String, Object> dictFourthValue = dictThirdItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                      foreach (System.Collections.Generic.KeyValuePair<string, object> dictFourthItem in dictFourthValue)
                                                      {
                                                         if (filterStartPos.EndsWith("+" + dictFourthItem.Key, StringComparison.OrdinalIgnoreCase))
                                                         {
                                                            resultObject = dictFourthItem.Value;
                                                            try
                                                            {
                                                               if (indexInKey)
                                                               {
                                                                  System.Collections.Generic.Dictionary<String, Object> dictFourthValue_ = dictFourthItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                                  ArrayList listIndexInKey_ = new ArrayList();
                                                                  foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictFourthValue_)
                                                                  {
                                                                     foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                                                     {
                                                                        System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                                                        dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                                                        listIndexInKey_.Add(dictIndexInKey);
                                                                     }
                                                                  }
                                                                  resultObject = listIndexInKey_.ToArray();
                                                               }
                                                            }
                                                            catch
                                                            {
                                                               // ignore
                                                            }
                                                         }
                                                         if (filterStartPos.Equals(dictFirstItem.Key + "+" + dictSecondItem.Key + "+" + dictThirdItem.Key + "+" + dictFourthItem.Key, StringComparison.OrdinalIgnoreCase))
                                                         {
                                                            resultObject = dictFourthItem.Value;
                                                            flagObjectFound = true;
                                                            try
                                                            {
                                                               if (indexInKey)
                                                               {
                                                                  System.Collections.Generic.Dictionary<String, Object> dictFourthValue_ = dictFourthItem.Value as System.Collections.Generic.Dictionary<String, Object>;
                                                                  ArrayList listIndexInKey_ = new ArrayList();
                                                                  foreach (System.Collections.Generic.KeyValuePair<string, object> filterOptionItem in dictFourthValue_)
                                                                  {
                                                                     foreach (Object valueItem in (Object[])filterOptionItem.Value)
                                                                     {
                                                                        System.Collections.Generic.Dictionary<String, Object> dictIndexInKey = valueItem as System.Collections.Generic.Dictionary<String, Object>;
                                                                        dictIndexInKey.Add("_key_", filterOptionItem.Key);

                                                                        listIndexInKey_.Add(dictIndexInKey);
                                                                     }
                                                                  }
                                                                  resultObject = listIndexInKey_.ToArray();
                                                               }
                                                               break;
                                                            }
                                                            catch
                                                            {
                                                               break;
                                                            }
                                                         }
                                                      }
                                                   }
                                                   catch
                                                   {
                                                      // ignore
                                                   }
                                                }
                                                #endregion
                                                // Carries an exact match out of the third-level
                                                // loop; the same flag is tested again at each
                                                // enclosing loop.
                                                if (flagObjectFound)
                                                   break;
                                             }
                                          }
                                          catch
                                          {
                                          }
                                       }
                                       #endregion
                                       if (flagObjectFound)
                                       {
                                          break;
                                       }
                                    }
                                    #endregion
                                 }
                                 else
                                 {
                                    #region" Validate each sub object at 2nd Level"

                                    // Reached when the first-level value is not an object,
                                    // normally an array of objects. Only the second segment is
                                    // matched, against the keys of each element. The break leaves
                                    // only the inner loop, so a later element holding the same key
                                    // replaces resultObject. A value that is not an array makes
                                    // the foreach throw, and the empty catch ignores it.
                                    System.Array dictSecondValue2 = dictFirstItem.Value as System.Array;
                                    foreach (object dictSecondItem2 in dictSecondValue2)
                                    {
                                       foreach (System.Collections.Generic.KeyValuePair<string, object> dictSecondItem in dictSecondItem2 as System.Collections.Generic.Dictionary<String, Object>)
                                       {
                                          if (filterStartPos.Equals(dictFirstItem.Key + "+" + dictSecondItem.Key, StringComparison.OrdinalIgnoreCase))
                                          {
                                             resultObject = dictSecondItem.Value;
                                             flagObjectFound = true;
                                             break;
                                          }
                                       }
                                    }
                                    #endregion
                                 }
                              }
                              catch
                              {
                              }
                           }
                        }

                        // Leaves the first-level key loop; the next statement then leaves the
                        // element loop as well.
                        if (flagObjectFound) break;
                     }
                     if (flagObjectFound) break;
                  }

                  #endregion

                  // Applies the result. An array becomes the row list. An object is copied into a
                  // fresh dictionary and wrapped as a one-element array, giving a single row. A
                  // string, number or boolean leaves the top-level list in place.
                  if (resultObject != null)
                  {
                     Array jsonDataList2 = resultObject as System.Array;
                     if (jsonDataList2 != null)
                     {
                        // To pull next level of data out
                        jsonDataList = jsonDataList2 as System.Array;
                     }
                     else
                     {
                        // To pull next level of data out
                        try
                        {
                           System.Collections.Generic.Dictionary<String, Object> jsonDataList3 = resultObject as System.Collections.Generic.Dictionary<String, Object>;
                           System.Collections.Generic.Dictionary<String, Object> jsonDataList4 = new System.Collections.Generic.Dictionary<string, object>();
                           object[] resultObject_ = new object[] { jsonDataList4 };
                           if (jsonDataList3 != null)
                           {
                              foreach (System.Collections.Generic.KeyValuePair<string, object> item in jsonDataList3)
                              {
                                 jsonDataList4.Add(item.Key, item.Value);
                              }

                              jsonDataList = resultObject_;
                           }
                        }
                        catch
                        {
                        }
                     }
                  }
               }
               catch
               {
               }
            }


            // A fresh serializer with the same length limit. From here on it is only used to parse
            // JSON text stored inside string values.
            jsonData = new System.Web.Script.Serialization.JavaScriptSerializer();
            jsonData.MaxJsonLength = int.MaxValue;
            int rowCount = 0;

            // Column candidates. Each item keeps a code (the column name), other (the bracketed
            // names that come before it) and other2 (the names after it). The sort further down
            // orders by other, which puts columns in row order or in selection order.
            Schema.GeneralList.List structureList = new Schema.GeneralList.List();
            Boolean flagFoundField = false;
            String foundNestedField = "";
            String foundNestedField2 = "";
            Boolean alreadyFld = false;
            int cc = 0;

            // The selection list is rewritten into tab-delimited lowercase tokens so that a field
            // can be found with Contains("\t" + name + "\t"). Example: "Name, Items [*] :: Price"
            // becomes "\tname\titems\t[*]::price\t". An index suffix always becomes a token of its
            // own.
            Boolean selectionList = fieldSelectionList.Trim().Length > 0;
            if (selectionList)
            {
               fieldSelectionList = fieldSelectionList.Replace("  ", " ").Replace(" ::", "::").Replace(":: ", "::").Replace(" [", "[").Replace("[ ", "[").Replace("] ", "]").Replace(" ]", "]");
               fieldSelectionList = "\t" + fieldSelectionList.Replace("|", "\t").Replace(",", "\t").Replace("[", "\t[") + "\t";
               fieldSelectionList = fieldSelectionList.ToLower();
               fieldSelectionList = fieldSelectionList.Replace("|", "\t").Replace(" \t", "\t").Replace(" \t", "\t").Replace("\t ", "\t").Replace("\t ", "\t").Replace("\t\t", "\t").Replace("\t\t", "\t");
            }

            // The expansion list is rewritten the same way. After a name, "[*]" selects every
            // array element, "[n]" selects element n counted from 1, and "[#]" asks for one output
            // row per element. A name without a marker expands objects and only the first array
            // element. Because '[' starts a new token, "\titems\t" matches whether or not a marker
            // follows.
            Boolean expandSelection = expandFields.Trim().Length > 0;
            if (expandSelection)
            {
               expandFields = expandFields.Replace("  ", " ").Replace(" ::", "::").Replace(":: ", "::").Replace(" [", "[").Replace("[ ", "[").Replace("] ", "]").Replace(" ]", "]");
               expandFields = "\t" + expandFields.Replace("|", "\t").Replace(",", "\t").Replace("[", "\t[") + "\t";
               expandFields = expandFields.ToLower();
               expandFields = expandFields.Replace("|", "\t").Replace(" \t", "\t").Replace(" \t", "\t").Replace("\t ", "\t").Replace("\t ", "\t").Replace("\t\t", "\t").Replace("\t\t", "\t");
            }

            #region" Find data fields in list"

            // First pass over the rows, which only builds the column list. Values are read in the
            // second pass below, which turns each element into a dictionary the same way, so both
            // passes see the same keys.
            foreach (object jsonDataItem in jsonDataList)
            {
               // Anything on second level is ignored and what ever found from there is used on same level
               System.Collections.Generic.Dictionary<String, Object> dictFirstItem = jsonDataItem as System.Collections.Generic.Dictionary<String, Object>;
               // Elements that are not objects are turned into dictionaries. Example: an inner
               // array ["x", 5] gives keys C0 and C1 with values "x" and 5.
               if (dictFirstItem == null)
               {
                  dictFirstItem = new System.Collections.Generic.Dictionary<string, object>();

                  object[] dictFirstValue = jsonDataItem as object[];
                  if (dictFirstValue == null)
                  {
                     if (jsonDataItem is System.Collections.Generic.KeyValuePair<String, object>)
                     {
                        System.Collections.Generic.KeyValuePair<String, Object> dictFirstValueItem2 = (System.Collections.Generic.KeyValuePair<String, Object>)jsonDataItem;
                        if (dictFirstValueItem2.Value is String) // Is a single value with no Key
                        {
                           dictFirstItem.Add(dictFirstValueItem2.Key, dictFirstValueItem2.Value);
                        }
                        else
                        {
                           // A pair whose value is not a string is replaced by its object value. A
                           // value that is not an object leaves dictFirstItem null, and the
                           // foreach below then throws.
                           dictFirstItem = dictFirstValueItem2.Value as System.Collections.Generic.Dictionary<String, Object>;
                        }
                     }
                  }
                  else
                  {
                     for (int x1 = 0; x1 < dictFirstValue.Length; x1++)
                     {
                        dictFirstItem.Add("C" + x1, dictFirstValue[x1]);
                     }
                  }
               }

               foreach (System.Collections.Generic.KeyValuePair<string, object> dictFirstItem2 in dictFirstItem)
               {
                  flagFoundField = false;
                  foreach (Schema.GeneralList.Item structureItem in structureList.items)
                  {
                     // An existing column owns this key when its code equals the key, compared
                     // with case. When expansion is on, it also owns the key if it was already
                     // expanded into key::... or key[...] columns. Later rows therefore only
                     // refresh ordering for an expanded key and add no sub-columns of their own
                     // here.
                     if (structureItem.code.Equals(dictFirstItem2.Key) ||
                        (expandSelection && (structureItem.code.StartsWith(dictFirstItem2.Key + "::") || (structureItem.code.StartsWith(dictFirstItem2.Key + "[")))))
                     {
                        flagFoundField = true;

                        #region" Add both thisField and foundNestedField (First and Second after)"

                        // alreadyFld stays true until the current key is passed. Keys before it
                        // are merged into other and keys after it into other2, each name only
                        // once. Example: for key b in a row with keys a, b, c, other gains "[a]"
                        // and other2 gains "[c]".
                        alreadyFld = true;
                        foreach (System.Collections.Generic.KeyValuePair<string, object> dictFirstItem3 in dictFirstItem)
                        {
                           if (dictFirstItem3.Key.Equals(dictFirstItem2.Key))
                           {
                              alreadyFld = false;
                           }
                           else if (alreadyFld)
                           {
                              if (!structureItem.other.Contains("[" + dictFirstItem3.Key + "]"))
                              {
                                 structureItem.other = structureItem.other + "[" + dictFirstItem3.Key + "]";
                              }
                           }
                           else
                           {
                              if (!structureItem.other2.Contains("[" + dictFirstItem3.Key + "]"))
                              {
                                 structureItem.other2 = structureItem.other2 + "[" + dictFirstItem3.Key + "]";
                              }
                           }
                        }

                        #endregion

                        break;
                     }
                  }
                  if (!flagFoundField)
                  {
                     foundNestedField = "";
                     foundNestedField2 = "";
                     // A new column starts with the keys before and after it in this row as its
                     // ordering strings. foundNestedField is reused below as the growing ordering
                     // string for sub-columns.
                     Schema.GeneralList.Item item = new Schema.GeneralList.Item(dictFirstItem2.Key, "", "");

                     #region" Add both thisField and foundNestedField (First and Second after)"

                     alreadyFld = true;
                     foreach (System.Collections.Generic.KeyValuePair<string, object> dictFirstItem3 in dictFirstItem)
                     {
                        if (dictFirstItem3.Key.Equals(dictFirstItem2.Key))
                        {
                           alreadyFld = false;
                        }
                        else if (alreadyFld)
                        {
                           foundNestedField = foundNestedField + "[" + dictFirstItem3.Key + "]";
                        }
                        else
                        {
                           foundNestedField2 = foundNestedField2 + "[" + dictFirstItem3.Key + "]";
                        }
                     }
                     item.other = foundNestedField;
                     item.other2 = foundNestedField2;

                     #endregion

                     // Only keys named in the expansion list, compared in lowercase, are split
                     // into sub-columns; every other key becomes a single column.
                     if (expandSelection && expandFields.Contains("\t" + dictFirstItem2.Key.ToLower() + "\t"))
                     {
                        System.Collections.Generic.Dictionary<String, Object> dictSecondValue_ = dictFirstItem2.Value as System.Collections.Generic.Dictionary<String, Object>;
                        #region" Try to expand Data available"
                        try
                        {
                           if (dictSecondValue_ == null)
                           {
                              if (dictFirstItem2.Value is System.Array)
                              {
                                 #region" Data can be expanded using Index pointers - [n] or []"

                                 // The key wrapped in tabs, as it appears in the normalized
                                 // expansion list, so that a marker token can be appended to it
                                 // for the tests below.
                                 String expandNameToMatch = "\t" + dictFirstItem2.Key.ToLower() + "\t";

                                 System.Array nestedField = (System.Array)dictFirstItem2.Value;
                                 int nestedCC = 0;
                                 Boolean flagExpand = false;
                                 Boolean flagShowIndexOnly = false;

                                 // nestedCC counts elements from 1 to match the "[n]" markers.
                                 // Once one element has been selected, flagExpand stays set, but
                                 // unselected later elements are skipped by the continue below
                                 // before it is read.
                                 foreach (object nestedItem in nestedField)
                                 {
                                    nestedCC++;

                                    if (!expandFields.Contains(expandNameToMatch + "["))
                                    {
                                       // Expandname not in structure and not an array [ ]

                                       /* Normally only take First indexed [0] unless flags that we are dealing with multiple lines in Express - Records*/
                                       if (nestedCC > 1) break;
                                    }
                                    else if (expandFields.Contains(expandNameToMatch + "[*]"))
                                    {
                                       // "[*]": every element gets its own numbered columns, for
                                       // example items[1]::price and items[2]::price.
                                       flagExpand = true;
                                    }
                                    else if (expandFields.Contains(expandNameToMatch + "[#]"))
                                    {
                                       // "[#]": columns are named key[#]::sub and the row fan-out
                                       // is switched on for this key. Only one name is held, so
                                       // with several such keys the last one seen wins.
                                       expandNames = expandNameToMatch.Replace("\t", "").Trim();
                                       expandAll = true;

                                       flagShowIndexOnly = true;
                                    }
                                    else if (expandFields.Contains(expandNameToMatch + "[" + nestedCC.ToString() + "]"))
                                    {
                                       // "[n]": only the element whose 1-based position is n is
                                       // expanded, as key[n]::sub.
                                       flagExpand = true;
                                    }
                                    else
                                    {
                                       continue;
                                    }

                                    System.Collections.Generic.Dictionary<String, Object> dictSecondValue = nestedItem as System.Collections.Generic.Dictionary<String, Object>;
                                    String nestedFields = "";
                                    if (dictSecondValue == null)
                                    {
                                       #region" - Not nested items - Get only filds as name"

                                       // A scalar element yields a column whose name ends in "::"
                                       // with nothing after it, such as tags[2]:: for the second
                                       // element of a string array.
                                       if (flagExpand)
                                          nestedFields = dictFirstItem2.Key + "[" + nestedCC.ToString() + "]::";
                                       else if (flagShowIndexOnly)
                                       {
                                          nestedFields = dictFirstItem2.Key + "[#]::";
                                       }
                                       else
                                          nestedFields = dictFirstItem2.Key + "::";

                                       #region" Found - now try to add - CAN HAVE DUPLICATES"

                                       // Root is Not Found - Add it
                                       if (!listNames.Contains("[" + nestedFields + "]"))
                                       {
                                          // listNames keeps "[name]" for every array sub-column
                                          // created, so the same name met again in later elements
                                          // or rows is not added twice.
                                          listNames = listNames + "[" + nestedFields + "]";
                                          Schema.GeneralList.Item subColumn = new Schema.GeneralList.Item(nestedFields, "", "");
                                          subColumn.other = foundNestedField;
                                          subColumn.other2 = item.other2;
                                          structureList.Add(subColumn);

                                          // Each new sub-column takes the current ordering string
                                          // and then extends it with its own name. Sub-columns
                                          // therefore sort after the keys before the parent, and
                                          // among themselves in the order they were found.
                                          foundNestedField = foundNestedField + "[" + nestedFields + "]";
                                       }
                                       #endregion

                                       #endregion
                                    }
                                    else
                                    {
                                       #region" - All nested items - Scan through each and add"

                                       // An object element gives one column per sub-key, named
                                       // with the same index style as chosen above.
                                       foreach (System.Collections.Generic.KeyValuePair<string, object> dictSecondItem in dictSecondValue)
                                       {
                                          if (flagExpand)
                                             nestedFields = dictFirstItem2.Key + "[" + nestedCC.ToString() + "]::" + dictSecondItem.Key;
                                          else if (flagShowIndexOnly)
                                             nestedFields = dictFirstItem2.Key + "[#]::" + dictSecondItem.Key;
                                          else
                                             nestedFields = dictFirstItem2.Key + "::" + dictSecondItem.Key;
                                          #region" Found - now try to add - CAN HAVE DUPLICATES"

                                          // Root is Not Found - Add it
                                          if (!listNames.Contains("[" + nestedFields + "]"))
                                          {
                                             listNames = listNames + "[" + nestedFields + "]";
                                             Schema.GeneralList.Item subColumn = new Schema.GeneralList.Item(nestedFields, "", "");
                                             subColumn.other = foundNestedField;
                                             subColumn.other2 = item.other2;
                                             structureList.Add(subColumn);

                                             foundNestedField = foundNestedField + "[" + nestedFields + "]";
                                          }
                                          #endregion
                                       }
                                       #endregion
                                    }
                                 }
                                 // This continue moves on to the row's next key after the array
                                 // key has been expanded, so keys that come after it in the same
                                 // row still get columns.
                                 continue;
                                 #endregion
                              }
                              else if (dictFirstItem2.Value is System.String && dictFirstItem2.Value.ToString().Contains("{") && dictFirstItem2.Value.ToString().Contains(":") && dictFirstItem2.Value.ToString().Contains("\"") && dictFirstItem2.Value.ToString().Contains("{"))
                              {
                                 // Structure is stored as internal JSon structure
                                 #region" Found internal JSon structure"

                                 try
                                 {
                                    // A string value that looks like JSON is parsed again, and
                                    // each of its keys becomes key::sub. Example:
                                    // "meta":"{\"a\":1,\"b\":2}" gives meta::a and meta::b. If
                                    // parsing fails, the catch keeps the key as one plain column.
                                    System.Collections.Generic.Dictionary<String, Object> dictFirstItem2_Str = jsonData.Deserialize(dictFirstItem2.Value.ToString(), typeof(System.Collections.Generic.Dictionary<String, Object>)) as System.Collections.Generic.Dictionary<String, Object>;
                                    foreach (System.Collections.Generic.KeyValuePair<string, object> dictFirstItem2_Str2 in dictFirstItem2_Str)
                                    {
                                       string nestedFields = dictFirstItem2.Key + "::" + dictFirstItem2_Str2.Key;

                                       #region" Found - now try to add - CAN HAVE DUPLICATES"

                                       Schema.GeneralList.Item subColumn = new Schema.GeneralList.Item(nestedFields, "", "");
                                       subColumn.other = foundNestedField;
                                       subColumn.other2 = item.other2;
                                       structureList.Add(subColumn);

                                       foundNestedField = foundNestedField + "[" + nestedFields + "]";
                                       #endregion
                                    }
                                 }
                                 catch
                                 {
                                    structureList.Add(item);
                                 }
                                 #endregion
                              }
                              else
                              {
                                 // Scalars and nulls that are named for expansion. A "[#]" marker
                                 // only switches on the fan-out and adds no column; any other
                                 // entry keeps the key as a plain column.
                                 string expandNameToMatch = "\t" + dictFirstItem2.Key.ToLower() + "\t";

                                 if (expandFields.Contains(expandNameToMatch + "[#]"))
                                 {
                                    expandNames = expandNameToMatch.Replace("\t", "").Trim();
                                    expandAll = true;
                                 }
                                 else
                                 {
                                    #region" - Else Add Item"

                                    structureList.Add(item);
                                    #endregion
                                 }

                              }
                           }
                           else
                           {
                              #region" Data can be expanded using Keys"
                              // An object value gets one key::sub column per sub-key. A copy of
                              // the selection list is trimmed of each name added, so what remains
                              // shows which selected sub-fields this row lacks.
                              String fieldSelectionList2 = fieldSelectionList;
                              foreach (System.Collections.Generic.KeyValuePair<string, object> dictSecondItem in dictSecondValue_)
                              {
                                 String nestedFields = dictFirstItem2.Key + "::" + dictSecondItem.Key;

                                 #region" Found - now try to add - CAN HAVE DUPLICATES"

                                 Schema.GeneralList.Item subColumn = new Schema.GeneralList.Item(nestedFields, "", "");
                                 subColumn.other = foundNestedField;
                                 subColumn.other2 = item.other2;
                                 structureList.Add(subColumn);

                                 foundNestedField = foundNestedField + "[" + nestedFields + "]";

                                 fieldSelectionList2 = fieldSelectionList2.Replace(nestedFields.ToLower(), "");

                                 #endregion
                              }

                              // If the selection still lists key::something entries, columns are
                              // added for them too, so a selected sub-field gets a column even
                              // when this row has no such sub-key. Example: selection "addr::zip"
                              // adds addr::zip although this row's addr only holds city. The new
                              // name joins the key's own case with the lowercase text from the
                              // list.
                              String expandSelectionList2 = dictFirstItem2.Key.ToLower() + "::";
                              if (fieldSelectionList2.Contains("\t" + expandSelectionList2))
                              {
                                 // Insert all not listed expansions
                                 String[] fieldSelectionList2_Str = fieldSelectionList2.Split('\t');
                                 foreach (String fieldSelectionList2_Item in fieldSelectionList2_Str)
                                 {
                                    if (fieldSelectionList2_Item.Trim().Length > 0 && fieldSelectionList2_Item.StartsWith(dictFirstItem2.Key.ToLower() + "::"))
                                    {
                                       string nestedFields = dictFirstItem2.Key + "::" + fieldSelectionList2_Item.Replace(expandSelectionList2, "");
                                       Schema.GeneralList.Item subColumn = new Schema.GeneralList.Item(nestedFields, "", "");
                                       subColumn.other = foundNestedField;
                                       subColumn.other2 = item.other2;
                                       structureList.Add(subColumn);

                                       foundNestedField = foundNestedField + "[" + nestedFields + "]";

                                       fieldSelectionList2 = fieldSelectionList2.Replace(nestedFields.ToLower(), "");
                                    }
                                 }
                              }
                              #endregion
                           }
                        }
                        catch
                        {
                           // Any failure while expanding falls back to one plain column for the
                           // key.
                           structureList.Add(item);
                        }
                        #endregion
                     }
                     else
                     {
                        structureList.Add(item);
                     }
                  }
               }
            }

            #endregion

            // With "[#]" in use but no selection list, every discovered column becomes the
            // selection. The filter and ordering below then still run and keep the [#] columns.
            if (expandAll && !selectionList)
            {
               fieldSelectionList = "";
               for (int pos = 0; pos < structureList.items.Count; pos++)
               {
                  fieldSelectionList = fieldSelectionList + "\t" + structureList.items[pos].code.ToLower() + "\t";
               }
               selectionList = true;
            }

            /* STEP - 1 */
            if (selectionList)
            {
               // Walks backwards so that RemoveAt does not shift items not yet visited. A column
               // survives when the selection contains its exact lowercase name. It also survives
               // when it is a [#]:: sub-column of the fan-out key and the selection names that key
               // with [#] or names the column itself.
               for (int x1 = structureList.items.Count - 1; x1 >= 0; x1--)
               {
                  if (!fieldSelectionList.Contains("\t" + structureList.items[x1].code.ToLower() + "\t"))
                  {
                     if (!(expandAll && structureList.items[x1].code.ToLower().StartsWith(expandNames + "[#]::")
                        && (fieldSelectionList.Replace("\t[#]", "[#]").Contains("\t" + expandNames + "[#]\t") ||
                        fieldSelectionList.Replace("\t[#]", "[#]").Contains("\t" + structureList.items[x1].code.ToLower() + "\t"))))
                        structureList.items.RemoveAt(x1);
                  }
               }

               // Now sort
               String[] fieldSelectionList_Str = fieldSelectionList.Replace("\t[#]", "[#]").Split('\t');
               Boolean flagFound = false;
               // Joining "\t[#]" back together restores names such as items[#] that normalization
               // split apart. Every selected name without a column gets one, so a requested field
               // that no row holds still appears, empty; such a column carries the lowercase name
               // from the list.
               for (int fieldIndex = 0; fieldIndex < fieldSelectionList_Str.Length; fieldIndex++)
               {
                  string fieldNotFound = fieldSelectionList_Str[fieldIndex].Trim();
                  if (fieldNotFound.Length == 0) continue;

                  flagFound = false;
                  for (int structureIndex = 0; structureIndex < structureList.items.Count; structureIndex++)
                  {
                     if (structureList.items[structureIndex].code.Equals(fieldNotFound, StringComparison.OrdinalIgnoreCase))
                     {
                        flagFound = true;
                        break;
                     }
                  }
                  if (!flagFound)
                  {
                     Schema.GeneralList.Item item = new Schema.GeneralList.Item(fieldNotFound, "");
                     structureList.items.Add(item);
                  }
               }

               // Second pass over the selection. Each token's column gets all earlier tokens as
               // other and all later ones as other2, so sorting by other follows the order of the
               // list. Example: selection "b, a" gives b an empty other and a the other "[b]", so
               // b comes first.
               foundNestedField = "";
               foundNestedField2 = "";
               for (int fieldIndex = 0; fieldIndex < fieldSelectionList_Str.Length; fieldIndex++)
               {
                  string fieldNotFound = fieldSelectionList_Str[fieldIndex].Trim();
                  if (fieldNotFound.Length == 0) continue;

                  foreach (Schema.GeneralList.Item structureItem in structureList.items)
                  {
                     // A column also matches a token that is a prefix of its code, which lets a
                     // key[#] token reach all of its key[#]::sub columns. For codes without "[#]",
                     // only the first matching column in list order is assigned.
                     if (structureItem.code.Equals(fieldNotFound, StringComparison.OrdinalIgnoreCase)
                        || structureItem.code.StartsWith(fieldNotFound, StringComparison.OrdinalIgnoreCase))
                     {
                        foundNestedField2 = "";
                        for (int laterFieldIndex = fieldIndex + 1; laterFieldIndex < fieldSelectionList_Str.Length; laterFieldIndex++)
                        {
                           if (fieldSelectionList_Str[laterFieldIndex].Trim().Length == 0) continue;
                           foundNestedField2 = foundNestedField2 + "[" + fieldSelectionList_Str[laterFieldIndex].Trim() + "]";
                        }
                        structureItem.other = foundNestedField;
                        structureItem.other2 = foundNestedField2;

                        if (!structureItem.code.Contains("[#]"))
                        {
                           // Not possible to name all - so continue to next
                           break;
                        }
                     }
                  }

                  foundNestedField = foundNestedField + "[" + fieldNotFound + "]";
               }
            }

            #region" Sort by other"

            // Each pass compares every pair and swaps when the earlier item's other compares
            // greater. Passes repeat until one makes no swap or the pass limit is reached. A
            // shorter ordering string that is a prefix of a longer one sorts first, which keeps
            // the order built by the growing strings above.
            for (int sortPass = 0; sortPass < 100000; sortPass++)
            {
               Boolean flagFound = false;
               for (int i = 0; i < structureList.items.Count - 1; i++)
               {
                  for (int j = i + 1; j < structureList.items.Count; j++)
                  {
                     if (structureList.items[i].other.CompareTo(structureList.items[j].other) == 1)
                     {
                        // The swap puts a copy of item j at i and moves item i itself to j.
                        // Only code, other and other2 are carried over.
                        Schema.GeneralList.Item move = new Schema.GeneralList.Item(structureList.items[j].code, "", "");
                        move.other = structureList.items[j].other;
                        move.other2 = structureList.items[j].other2;

                        structureList.items[j] = structureList.items[i];

                        structureList.items[i] = move;
                        flagFound = true;
                     }
                  }
               }

               if (!flagFound) break;
            }

            #endregion

            // Adds one result column per remaining item, in sorted order, with a second value T1,
            // T2 and so on. Rows built below hold one cell per column of rs, matched by position.
            cc = 0;
            for (int i = 0; i < structureList.items.Count; i++)
            {
               rs.column.Add(new ColumnItem(structureList.items[i].code, "T" + (++cc)));
            }
            Boolean flagExpandFound = false;
            Boolean flagExpandFound3 = false;
            // keyDictionary carries the matched key and value from the match loop to the cell
            // setter. keyDictionaryExpand holds the first [#] key of the current row and is reset
            // at the start of each row.
            System.Collections.Generic.KeyValuePair<string, object> keyDictionary = new System.Collections.Generic.KeyValuePair<string, object>();
            System.Collections.Generic.KeyValuePair<string, object> keyDictionaryExpand = new System.Collections.Generic.KeyValuePair<string, object>();
            RowItem baseRow = null;
            Boolean flagNoData = false;
            // Second pass: one source element yields one row, or one row per array element when
            // [#] fan-out is on.
            foreach (Object item in jsonDataList)
            {
               rowCount++;
               flagNoData = false;
               keyDictionaryExpand = new System.Collections.Generic.KeyValuePair<string, object>();
               // Anything on second level is ignored and what ever found from there is used on same level

               System.Collections.Generic.Dictionary<string, object> dict1 = item as System.Collections.Generic.Dictionary<string, object>;
               if (dict1 == null)
               {
                  dict1 = new System.Collections.Generic.Dictionary<string, object>();

                  object[] dict2 = item as object[];
                  if (dict2 == null)
                  {
                     if (item is System.Collections.Generic.KeyValuePair<string, object>)
                     {
                        System.Collections.Generic.KeyValuePair<String, Object> dict2Item = (System.Collections.Generic.KeyValuePair<String, Object>)item;
                        if (dict2Item.Value is String) // Is a single value with no Key
                        {
                           dict1.Add(dict2Item.Key, dict2Item.Value);
                        }
                        else
                        {
                           dict1 = dict2Item.Value as System.Collections.Generic.Dictionary<String, Object>;
                        }
                     }
                  }
                  else
                  {
                     for (int x1 = 0; x1 < dict2.Length; x1++)
                     {
                        dict1.Add("C" + x1, dict2[x1]);
                     }
                  }
               }

               // Starts with one null cell per column, so that cells can be addressed by column
               // index.
               baseRow = new RowItem();
               foreach (galrarix.Query.Data.ColumnItem columnItem in rs.column.items)
               {
                  baseRow.Add(null);
               }

               cc = -1;
               foreach (galrarix.Query.Data.ColumnItem columnItem in rs.column.items)
               {
                  cc++;
                  flagExpandFound = false;
                  flagExpandFound3 = false;

                  foreach (System.Collections.Generic.KeyValuePair<string, object> dict1_item in dict1)
                  {
                     // A key is a candidate only if the column name starts with it, ignoring case.
                     // An exact match fills the column straight from that key.
                     if (columnItem.caption.StartsWith(dict1_item.Key, StringComparison.OrdinalIgnoreCase))
                     {
                        if (columnItem.caption.Equals(dict1_item.Key, StringComparison.OrdinalIgnoreCase))
                        {
                           // Hit on First Name - and no other data needs to be checked
                           keyDictionary = dict1_item;
                           flagExpandFound = true;
                           break;
                        }
                        else if (columnItem.caption.Contains("::"))
                        {
                           // An expanded column belongs to this key when the text before "::"
                           // equals the key with case, or when the text before '[' equals it
                           // ignoring case.
                           if (columnItem.caption.Substring(0, columnItem.caption.IndexOf("::")).Equals(dict1_item.Key) ||
                              (columnItem.caption.Contains("[") && columnItem.caption.Substring(0, columnItem.caption.IndexOf("[")).Equals(dict1_item.Key, StringComparison.OrdinalIgnoreCase)))
                           {
                              #region" Contains :: - so is expanded"

                              Int32 indexItem2 = -1;
                              if (columnItem.caption.Contains("]::"))
                              {
                                 // For an indexed name, the number between '[' and "]::" is read:
                                 // items[2]::price gives 2. indexItem2 stays -1 for names without
                                 // an index.
                                 int posIndex = columnItem.caption.IndexOf("[") + 1;

                                 // A [#] column gets its own name as placeholder text and no
                                 // value. The first such key of the row is kept for the fan-out
                                 // below, and flagExpandFound3 stops the normal cell setting.
                                 if (columnItem.caption.Contains("[#]"))
                                 {
                                    // Insert All Headers
                                    baseRow.cell[cc].value = columnItem.caption;

                                    if (!flagNoData)
                                    {
                                       flagNoData = true;
                                       keyDictionaryExpand = dict1_item;
                                    }
                                    flagExpandFound = true;
                                    flagExpandFound3 = true;

                                    break;
                                 }

                                 indexItem2 = galrarix.Library.Data.ValInt(Strings.MidZ(columnItem.caption, posIndex, columnItem.caption.IndexOf("]::") - posIndex));
                              }

                              // A plain object value is matched as key::sub further down.
                              // Otherwise the value is an array or a string.
                              System.Collections.Generic.Dictionary<String, Object> dictionaryValue = dict1_item.Value as System.Collections.Generic.Dictionary<String, Object>;
                              if (dictionaryValue == null)
                              {
                                 System.Array arrayValue = dict1_item.Value as System.Array;
                                 try
                                 {
                                    int cd = 0;
                                    if (arrayValue == null)
                                    {

                                       // A non-empty string is parsed as JSON again, as in the
                                       // discovery pass, to find key::sub. A string that is not
                                       // JSON throws, and the column stays empty.
                                       if (dict1_item.Value is string && dict1_item.Value.ToString().Length > 0)
                                       {
                                          System.Collections.Generic.Dictionary<String, Object> dictFirstItem2_Str = jsonData.Deserialize(dict1_item.Value.ToString(), typeof(System.Collections.Generic.Dictionary<String, Object>)) as System.Collections.Generic.Dictionary<String, Object>;
                                          foreach (System.Collections.Generic.KeyValuePair<string, object> dictFirstItem2_Str2 in dictFirstItem2_Str)
                                          {
                                             if (columnItem.caption.Equals(dict1_item.Key + "::" + dictFirstItem2_Str2.Key, StringComparison.OrdinalIgnoreCase))
                                             {
                                                keyDictionary = dictFirstItem2_Str2;
                                                flagExpandFound = true;
                                                break;
                                             }
                                          }
                                       }
                                    }
                                    else
                                    {
                                       // cd counts array elements from 1, in step with the index
                                       // used in column names.
                                       foreach (object arrayElement in arrayValue)
                                       {
                                          cd++;
                                          System.Collections.Generic.Dictionary<String, Object> dict4 = arrayElement as System.Collections.Generic.Dictionary<String, Object>;
                                          if (dict4 == null)
                                          {
                                             object[] dict2_ = arrayElement as object[];
                                             if (dict2_ == null)
                                             {
                                                // is also checked as is it not a normal value
                                                if (columnItem.caption.ToLower().Contains(dict1_item.Key.ToLower() + "[" + cd + "]::"))
                                                {
                                                   // A scalar element fills only the column key[cd]::
                                                   // for its own position. The pair handed on is named
                                                   // key::1 whatever the position.
                                                   keyDictionary = new System.Collections.Generic.KeyValuePair<string, object>(dict1_item.Key + "::1", arrayElement);
                                                   flagExpandFound = true;
                                                   break;
                                                }
                                             }
                                             else
                                             {
                                                // An element that is itself an array is matched by
                                                // position, either through the parsed index or
                                                // through a name such as key::2.
                                                int cd2 = 0;
                                                foreach (object subElement in dict2_)
                                                {
                                                   cd2++;
                                                   if (indexItem2 == cd2 || columnItem.caption.Equals(dict1_item.Key + "::" + cd2, StringComparison.OrdinalIgnoreCase))
                                                   {
                                                      keyDictionary = new System.Collections.Generic.KeyValuePair<string, object>(dict1_item.Key + "::" + cd2, subElement);
                                                      flagExpandFound = true;
                                                      break;
                                                   }
                                                }
                                             }
                                             // For an indexed name the search goes on to later
                                             // elements. An unindexed name stops at the first
                                             // element that is not an object.
                                             if (columnItem.caption.Contains("]::"))
                                             {
                                                continue;
                                             }
                                             else
                                             {
                                                break;
                                             }
                                          }
                                          foreach (System.Collections.Generic.KeyValuePair<string, object> dict3 in dict4)
                                          {
                                             // In fan-out mode the [#] columns are skipped here
                                             // and filled per element later.
                                             if (!(expandAll && columnItem.caption.Contains("[#]")))
                                             {
                                                // Indexed match: items[2]::price takes price from
                                                // the second element. Unindexed key::sub takes the
                                                // sub-key from the first element that has it.
                                                if (indexItem2 > 0 && columnItem.caption.Contains("[" + cd.ToString() + "]") && columnItem.caption.Equals(dict1_item.Key + "[" + cd.ToString() + "]::" + dict3.Key, StringComparison.OrdinalIgnoreCase))
                                                {
                                                   keyDictionary = dict3;
                                                   flagExpandFound = true;
                                                   break;
                                                }
                                                else if (columnItem.caption.Equals(dict1_item.Key + "::" + dict3.Key, StringComparison.OrdinalIgnoreCase))
                                                {
                                                   keyDictionary = dict3;
                                                   flagExpandFound = true;
                                                   break;
                                                }
                                             }
                                          }
                                          if (flagExpandFound) break;
                                       }
                                    }

                                 }
                                 catch
                                 {
                                    // Ignore
                                 }

                              }
                              else
                              {
                                 // For an object value, the column name must equal key::sub,
                                 // ignoring case.
                                 foreach (System.Collections.Generic.KeyValuePair<string, object> dict3 in dictionaryValue)
                                 {
                                    if (columnItem.caption.Equals(dict1_item.Key + "::" + dict3.Key, StringComparison.OrdinalIgnoreCase))
                                    {
                                       keyDictionary = dict3;
                                       flagExpandFound = true;
                                       break;
                                    }
                                 }
                              }
                              #endregion
                              if (flagExpandFound) break;

                           }
                        }
                     }
                  }
                  // Placeholder columns are left to the fan-out. Any other match hands the pair,
                  // the column index and the row being filled to
                  // _SystemWebPageListExecuteJsonCellSetValue.
                  if (!flagExpandFound3)
                  {
                     if (flagExpandFound)
                     {
                        _SystemWebPageListExecuteJsonCellSetValue(keyDictionary, cc, rs, baseRow, jsonData);
                     }
                  }
               }

               #region" Expanded Index <#> used - add many records"

               // With [#] fan-out on, baseRow itself is never added; each element of the
               // remembered array becomes a row instead. A source element whose [#] key is
               // missing, or holds something other than an array, adds no row at all.
               if (expandAll)
               {
                  if (keyDictionaryExpand.Value is object[])
                  {
                     object[] dictList2 = (object[])keyDictionaryExpand.Value;
                     for (int elementIndex = 0; elementIndex < dictList2.Length; elementIndex++)
                     {
                        RowItem expandedRow = new RowItem();
                        // Empty cells are added to expandedRow as nulls, so values keep their positions.
                        // Setting "[#]" values by columnIndex relies on the cell positions
                        // lining up.
                        foreach (CellItem cellItem in baseRow.cell)
                        {
                           if (cellItem.value != null)
                           {
                              // Placeholder texts are dropped from the copy, so the [#] columns
                              // start empty for each element.
                              if (cellItem.value.ToString().Contains("[#]"))
                              {
                                 expandedRow.Add(null);
                              }
                              else
                              {
                                 expandedRow.Add(cellItem.value);
                              }
                           }
                           else
                           {
                              expandedRow.Add(null);
                           }
                        }

                        for (int columnIndex = 0; columnIndex < rs.column.items.Count; columnIndex++)
                        {
                           // Only [#] columns are filled per element. An object element supplies
                           // the sub-key named after "[#]::", compared with case. A scalar element
                           // goes whole into the column, with the column name as key.
                           if (rs.column.items[columnIndex].caption.Contains("[#]"))
                           {
                              if (dictList2[elementIndex] is System.Collections.Generic.Dictionary<String, Object>)
                              {
                                 try
                                 {
                                    foreach (System.Collections.Generic.KeyValuePair<string, object> dictListItem in (System.Collections.Generic.Dictionary<String, Object>)dictList2[elementIndex])
                                    {
                                       if (rs.column.items[columnIndex].caption.EndsWith("[#]::" + dictListItem.Key))
                                       {
                                          keyDictionary = dictListItem;
                                          cc = columnIndex;
                                          _SystemWebPageListExecuteJsonCellSetValue(keyDictionary, cc, rs, expandedRow, jsonData);
                                          break;
                                       }
                                    }
                                 }
                                 catch
                                 {
                                    // NA
                                 }
                              }
                              else
                              {
                                 keyDictionary = new System.Collections.Generic.KeyValuePair<string, object>(rs.column.items[columnIndex].caption, dictList2[elementIndex]);
                                 cc = columnIndex;
                                 _SystemWebPageListExecuteJsonCellSetValue(keyDictionary, cc, rs, expandedRow, jsonData);
                              }
                           }
                        }
                        // Example: tags ["a","b"] with column tags[#]:: gives two rows that share
                        // all other cell values and hold a and b in that column.
                        rs.row.Add(expandedRow);
                     }
                  }
               }
               else
               {
                  // Without fan-out, each source element gives exactly one row.
                  rs.row.Add(baseRow);
               }

               #endregion
            }
            // Pads short rows with null cells up to the column count, so every row has one cell
            // per column of rs.
            foreach (RowItem rowItem in rs.row.items)
            {
               if (rowItem.cell.Count < rs.column.items.Count)
               {
                  for (int x1 = rowItem.cell.Count; x1 < rs.column.items.Count; x1++)
                  {
                     rowItem.cell.Add(new CellItem(null));
                  }
               }

               // Placeholder text is recognised by the "[#]::" it contains, so any string cell
               // holding that text is cleared.
               if (expandSelection)
               {
                  foreach (CellItem cellItem in rowItem.cell)
                  {
                     if (cellItem.value != null && cellItem.value is String && cellItem.value.ToString().Contains("[#]::"))
                     {
                        // Remove data not updated with a value
                        cellItem.value = null;
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // The message reports how many rows rs already held when the failure happened, and
            // adds the inner exception's message when there is one.
            errorMessage = ex.Message;
            if (rs.row != null && rs.row.items != null) errorMessage = errorMessage + "\r\nRead up to row " + rs.row.items.Count;
            if (ex.InnerException != null) errorMessage = errorMessage + "\r\n" + ex.InnerException.Message;
            // Columns and rows are emptied so the caller never sees a partial table. Whatever rs
            // held before the call is cleared as well.
            rs.column.items.Clear();
            rs.row.items.Clear();
            return false;
         }
         return true;
      }
   }
}
