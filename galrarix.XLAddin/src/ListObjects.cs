/*
 * Two comparers for GetAllTables' row-plus-column double keys: LastFirst sorts them descending,
 * while FirstLast sorts them ascending.
 */
using System;
using System.Collections.Generic;

namespace galrarix.XLAddin
{
    class ListObjectBelowComparerLastFirst :IComparer<double>
    {
        int IComparer<double>.Compare(double x, double y)
        {
            return y.CompareTo(x);
        }
    }

    class ListObjectBelowComparerFirstLast : IComparer<double>
    {
        int IComparer<double>.Compare(double x, double y)
        {
            return x.CompareTo(y);
        }
    }
}
