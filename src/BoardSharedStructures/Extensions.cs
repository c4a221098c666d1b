/*
 * Merges two lists according to their sizes, and supplies a comparer under which CoreProcedure
 * items with the same Name count as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Procedures;

namespace BoardSharedStructures
{
    /// <summary>
    /// Provides extension methods for types.
    /// </summary>
    public static class Extensions
    {

        public static List<T> MergeChanges<T>(this List<T> list1, List<T> list2, 
                                            IEqualityComparer<T> comparer=null)
        {
            // A shorter list2 keeps only items found in both lists, and equal or longer counts
            // take the union: [a,b,c] with [a,b] gives [a,b], and with [a,b,c,d] gives [a,b,c,d].
            // Both paths drop duplicates.
            if (list2.Count < list1.Count)
            {
                return list1.Intersect(list2,comparer).ToList();
            }
            else
            {
                return list1.Union(list2,comparer).ToList();
            }
        }

    }

    public class CoreProceduresComparer : IEqualityComparer<CoreProcedure>
    {
        public bool Equals(CoreProcedure x, CoreProcedure y)
        {
            return x.Name.Equals(y.Name);
        }

        public int  GetHashCode(CoreProcedure obj)
        {
 	        return obj.Name.GetHashCode();
        }
    }


}
