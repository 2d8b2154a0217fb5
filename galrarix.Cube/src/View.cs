using System;
using System.Collections.Generic;
using System.Linq;

namespace galrarix.Cube
{
    public class View
    {
        private List<Dimension> _slicers;
        private List<Dimension> _rows;
        private List<Dimension> _columns;
        private List<Dimension> _measures;

        private Cube _cube;

        public View(Cube cube, List<Dimension> slicers, List<Dimension> rows, List<Dimension> columns, List<Dimension> measures)
        {
            this._slicers = slicers;
            this._rows = rows;
            this._columns = columns;
            this._measures = measures;
            this._cube = cube;
        }
        /// <summary>
        /// Gets the slicing dimensions that have been set for this view
        /// </summary>
        public List<Dimension> Slicers
        {
            get { return this._slicers; }
        }
        /// <summary>
        /// Gets the row axis dimensions that have been set for this view
        /// </summary>
        public List<Dimension> Rows
        {
            get { return this._rows; }
        }
        /// <summary>
        /// Gets the column axis dimensions that have been set for this view
        /// </summary>
        public List<Dimension> Columns
        {
            get { return this._columns; }
        }
        /// <summary>
        /// Gets the measure dimensions that have been set for this view
        /// </summary>
        public List<Dimension> Measures
        {
            get { return this._measures; }
        }
        /// <summary>
        /// Each axis is a '|'-separated list of dimension names. Unknown names are skipped
        /// silently.
        /// </summary>
        public View(Cube cube, string slicers, string rows, string columns, string measures)
        {
            this._slicers = getListFromString(cube, slicers);
            this._rows = getListFromString(cube, rows);
            this._columns = getListFromString(cube, columns);
            this._measures = getListFromString(cube, measures);
            this._cube = cube;
        }
        private List<Dimension> getListFromString(Cube cube, string axisList)
        {
            List<Dimension> result=new List<Dimension>();
            Dimension dimension;
            foreach (string dimensionName in axisList.Split('|'))
            {
                if (cube.Dimensions.TryGetValue(dimensionName, out dimension))
                {
                    result.Add(dimension);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the explcitly defined column dimension members within a range. If there is no column axis defined then just return the dimension measures
        /// </summary>
        /// <param name="start">The index of the first member in the range</param>
        /// <param name="count">The number of members to return</param>
        /// <returns></returns>
        public List<Tuple> getColumnMembers(int start, int count)
        {

            List<Tuple> result =new List<Tuple>();

            if (this._columns.Count > 0)
            {

                foreach (Dimension measureDim in this._measures)
                {
                    Member[] currentTuple = new Member[this._columns.Count+1];
                    // Set measure at the beginning of the tuple
                    currentTuple[0] = new Member(measureDim.Caption, measureDim);
                    // Not Auto: Cube.GetValue filters by the Auto members and sums the measure's dimension.
                    currentTuple[0].AggregationType = AggregationType.Sum;
                    currentTuple[0].MemberValue = measureDim.Caption;
                    
                    List<Dimension> fullAxis = new List<Dimension>();
                    fullAxis.AddRange(new Dimension[]{measureDim});
                    fullAxis.AddRange(this._columns);

                    getAxisLabels(ref result, ref currentTuple, fullAxis, 1, start,start+count);
                }
            }
            else
            {
                
                foreach (Dimension measureDim in this._measures)
                {
                    Tuple tuple = new Tuple(new Member[1]);

                    // Set measure at the beginning of the tuple

                    tuple.Members[0] = new Member(measureDim.Caption, measureDim);
                    tuple.Members[0].AggregationType = AggregationType.Sum;
                    result.Add(tuple);
                }
            }
            // If count exceeds the total, everything is returned. If start is past the end, the
            // last count tuples are returned instead of none.
            if (count > result.Count)
            {
                return result;
            }
            else
            {
                if (start >= result.Count)
                {
                    return result.GetRange(result.Count - count, count);
                }
                if ((start + count) > result.Count)
                {
                    return result.GetRange(start, result.Count - start);
                }
                return result.GetRange(start, count);
            }
        }
       
        /// <summary>
        /// Returns the explcitly defined row dimension members within a range. If there is no row axis defined then return a default tuple at 0
        /// </summary>
        /// <param name="start">The index of the first member in the range</param>
        /// <param name="count">The number of members to return</param>
        /// <returns></returns>
        public List<Tuple> getRowMembers(int start, int count)
        {
            List<Tuple> result = new List<Tuple>();
            if (this._rows.Count > 0)
            {

                Member[] currentTuple = new Member[this._rows.Count];
                getAxisLabels(ref result, ref currentTuple, this._rows, 0, start, start + count);
            }
            else
            {
                result.Add(new Tuple(new Member[1]));
            }

            if (count > result.Count)
            {
                return result;
            }
            else
            {
                if (start >= result.Count)
                {
                    return result.GetRange(result.Count - count, count);
                }
                if ((start + count) > result.Count)
                {
                    return result.GetRange(start, result.Count - start);
                }
                return result.GetRange(start, count);
            }
        }
        /// <summary>
        /// Depth-first walk over the axis dimensions from AxisDimensionIndex. A label is kept only
        /// when GetValue's hit test finds a record for the partial tuple, so empty combinations are
        /// pruned.
        /// </summary>
        private void getAxisLabels(ref List<Tuple> AxisTuples,ref Member[] CurrentTuple, List<Dimension> Axis, int AxisDimensionIndex,int start, int end)
        {
            // In the event that a recursive call throws an empty Dimension, then just return
            if (AxisDimensionIndex > Axis.Count)
            {
                return;
            }

            int membersWithData = 0;

            foreach (KeyValuePair<object, Member> member in Axis[AxisDimensionIndex].Members)
            {
                // If we have reached the end of the range required then exit

                if (AxisTuples.Count >= end)
                {
                    return;
                }
                
                CurrentTuple[AxisDimensionIndex] = member.Value;
                
                
                if ((bool)this._cube.GetValue(0, CurrentTuple,true))
                {

                    membersWithData++;
                    if (AxisDimensionIndex == Axis.Count - 1)
                    {
                        AxisTuples.Add(new Tuple(CurrentTuple));

                    }
                    else
                    {
                        getAxisLabels(ref AxisTuples, ref CurrentTuple, Axis, AxisDimensionIndex + 1, start, end);
                        
                    }
                }
                // The slot is cleared so siblings and the subtotal tuple below see no member at
                // this level.
                CurrentTuple[AxisDimensionIndex] = null;
            }
            // After the children, a tuple with this level cleared is added, standing for the
            // subtotal of the parent level.
            if (membersWithData > 0)
            {
                AxisTuples.Add(new Tuple(CurrentTuple));
            }
        }
       
    }
  
}
