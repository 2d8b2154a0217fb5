/*
 * Keeps loaded cubes in a static, process-wide list and answers pass-through queries against them.
 * ExecuteQuery finds the cube whose name equals the query's table code. It maps each output item
 * to a dimension by the same unique code Cube.Initialise builds, and turns the where filters into
 * a Tuple of members. Cube.GetValue then sums the measure. The getValues and getAxisLabels entry
 * points return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace galrarix.Cube.Server
{
    /// <summary>
    /// Pairs a cube with the name queries use to find it, plus a user id; ExecuteQuery matches on
    /// Name alone.
    /// </summary>
    public class CacheInstance
    {
        public Guid UserID;
        public string Name;
        public Cube Cube;
        public CacheInstance(string name, Cube cube, Guid userID)
        {
            Name = name;
            Cube = cube;
            UserID = userID;
        }
    }

    public class CubeServer
    {
        static List<CacheInstance> _cubes;

        /// <summary>
        /// The list is created on first read, and every caller shares that one list.
        /// </summary>
        public static List<CacheInstance> Cubes
        {
            get
            {
                if (_cubes == null)
                {
                    _cubes = new List<CacheInstance>();
                }
                return _cubes;
            }
        }



        public static object[,] getValues(string cubeName, string viewName, int RowAxisIndex, int RowsRequired, int ColAxisIndex, int ColsRequired)
        {
            return null;
        }
        public static object[,] getValues(string cubename, int RowAxisIndex, int RowsRequired, int ColAxisIndex, int ColsRequired)
        {
            return null;
        }
        public static object[,] getAxisLabels(string cubename, int AxisIndex, int numRequired)
        {
            return null;
        }
        /// <summary>
        /// Answers a pass-through query from the cached cube whose name equals the query's table
        /// code. The result is one row holding one summed decimal. The column summed is the Sum
        /// item's dimension, or without one the first grouping item, Dimensions[0]. With neither,
        /// Dimensions[0] throws.
        /// </summary>
        public static bool ExecuteQuery(galrarix.Query.PassThrough PassThrough, out List<Dimension> Dimensions, out galrarix.Query.Data.Results dataResults)
        {
            Dimensions = new List<Dimension>();
            dataResults = new galrarix.Query.Data.Results();
            dataResults.row = new galrarix.Query.Data.RowList();
            Cube cube = null;
            Dimension measure = null;
            foreach (CacheInstance lCube in Cubes)
            {
                // String.Equals is an ordinal, case-sensitive match, and the first match wins;
                // with no match the method throws below.
                if (lCube.Name.Equals(PassThrough.queryItem.tableCode))
                {
                    cube = lCube.Cube;
                    break;
                }
            }
            if (cube != null)
            {
                foreach (galrarix.Query.Command.OutputItem item in PassThrough.queryItem.output.items)
                {
                    // Built the same way as in Cube.Initialise, with '#' replaced by '_', so the
                    // codes line up with the dimension keys.
                    string code = galrarix.Query.Library.Output.GetUniqueCode(item, PassThrough.queryItem.output, true).Replace('#', '_');
                    switch (item.function)
                    {
                        case galrarix.Query.Command.OutputFunction.None:
                            {
                                Dimension dim = null;
                                // A grouping item must exist in the cube, or the query fails with
                                // the item's code path.
                                if (cube.Dimensions.TryGetValue(code, out dim))
                                {
                                    Dimensions.Add(dim);
                                }
                                else
                                {
                                    throw new InvalidOperationException("Field not found : " + item.codePath);
                                }
                            }
                            break;
                        case galrarix.Query.Command.OutputFunction.Sum:
                            // TryGetValue sets measure to null when the code is absent, so the
                            // last Sum item decides the measure, and a missing one leaves no
                            // measure.
                            cube.Dimensions.TryGetValue(code, out measure);
                            break;
                        // These functions are accepted but play no part in the result.
                        case galrarix.Query.Command.OutputFunction.Average:
                            break;
                        case galrarix.Query.Command.OutputFunction.Maximum:
                            break;
                        case galrarix.Query.Command.OutputFunction.Minimum:
                            break;
                        case galrarix.Query.Command.OutputFunction.Count:
                            break;
                        case galrarix.Query.Command.OutputFunction.CountDistinct:
                            break;
                    }
                }
                Tuple QueryTuple = new Tuple();
                int numberOfWhereFilters = 0;
                // Only filters without a Having attribute are counted; with none, the total comes
                // from the first dimension's members.
                foreach (galrarix.Query.Command.FilterItem item in PassThrough.queryItem.filter.items)
                {
                    if (item.attributes.having == galrarix.Query.Command.FilterHaving.None)
                    {
                        numberOfWhereFilters++;
                    }
                }
                decimal result = 0;
                if (numberOfWhereFilters == 0)
                {
                    // Each loaded record holds one member of the first dimension, so summing over
                    // its members covers every record once. For example, member A with amounts 10
                    // and 20 and member B with 5 give 30 + 5 = 35.
                    foreach (Member m in cube.DimensionList[0].Members.Values)
                    {
                        result += (decimal)cube.GetValue((measure ?? Dimensions[0]).Index, new Member[] { m }, false);
                    }
                }
                else
                {

                    Dimension d;
                    bool found = true;

                    foreach (galrarix.Query.Command.FilterItem item in PassThrough.queryItem.filter.items)
                    {
                        // The dimension is looked up by the filter's code path before any skip. So
                        // any filter that names no dimension, Having filters included, stops the
                        // loop and leaves the result at 0.
                        if (cube.Dimensions.TryGetValue(item.codePath, out d))
                        {
                            // Filters on "<ALL>" and Having filters leave the tuple unconstrained.
                            // A second value is looked at only when the filter has one.
                            if (item.items[0].value == "<ALL>" || (item.items.Count > 1 && item.items[1].value == "<ALL>") || item.attributes.having != galrarix.Query.Command.FilterHaving.None)
                            {
                                continue;
                            }
                            else
                            {
                                Member m;
                                // Only the first value is looked up, through the dimension's key
                                // comparer. An unknown value leaves the result at 0 instead of
                                // throwing.
                                if (d.Members.TryGetValue(item.items[0].value, out m))
                                {
                                    // Filters on one dimension share a bit in GetValue, so their
                                    // members act as alternatives, while filters on different
                                    // dimensions must all match.
                                    QueryTuple.Members.Add(m);
                                    continue;
                                }
                                else
                                {
                                    found = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            found = false;
                            break;
                        }
                    }
                    if (found)
                    {
                        // If every filter was skipped, the tuple is empty and GetValue falls back
                        // to all records. A null result, meaning no match, adds nothing.
                        object value = cube.GetValue((measure ?? Dimensions[0]).Index, QueryTuple.Members.ToArray(), false);
                        if (value != null)
                        {
                            result += (decimal)value;
                        }
                    }
                }
                // The reply is a single row holding the decimal total.
                galrarix.Query.Data.RowItem row = new galrarix.Query.Data.RowItem();
                row.Add(result);
                dataResults.row.Add(row);

            }
            else
            {
                throw new InvalidOperationException("Table does not exist : " + PassThrough.queryItem.tableCode);
            }
            return true;
        }
    }
}
