using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.Quabenor.Common.Controls.Objects
{
    /// <summary>
    /// Orders objects by the values of the named properties (dot notation reaches into child objects).
    /// </summary>
    public class PropertyComparer<T> : IComparer<T>
    {
        private readonly List<string> _fieldNames;
        private readonly bool _descending;
        private readonly CultureInfo _cultureInfo;

        public PropertyComparer(IEnumerable<string> fieldNames, bool descending, CultureInfo cultureInfo)
        {
            _fieldNames = new List<string>(fieldNames);
            _descending = descending;
            _cultureInfo = cultureInfo;
        }

        public int Compare(T x, T y)
        {
            foreach (string fieldName in _fieldNames)
            {
                int result = CompareValues(GetValue(x, fieldName), GetValue(y, fieldName));
                if (result != 0)
                {
                    return _descending ? -result : result;
                }
            }
            return 0;
        }

        private int CompareValues(object x, object y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }
            if (x is string)
            {
                return _cultureInfo.CompareInfo.Compare((string)x, (string)y);
            }
            return ((IComparable)x).CompareTo(y);
        }

        private static object GetValue(object item, string fieldName)
        {
            foreach (string name in fieldName.Split('.'))
            {
                if (item == null)
                {
                    return null;
                }
                item = item.GetType().GetProperty(name).GetValue(item, null);
            }
            return item;
        }
    }
}
