/*
 * Membership test for an int list, using a linear IndexOf scan.
 */
using System.Collections.Generic;

namespace Velterel.View
{
    public static class ArrayUtil
    {
        public static bool Contains(List<int> list, int value)
        {
            return list.IndexOf(value) >= 0;
        }
    }
}
