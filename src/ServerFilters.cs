using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using System.Xml.Serialization;

using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Contains extension methods to help with processing of server filters
    /// </summary>
    public static class ServerFiltersExtension
    {
        /// <summary>
        /// Checks that filters dictionary contains given database and value
        /// </summary>
        /// <param name="filtersDictionary"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        private static bool Contains(GenericSerializableHashtable<string, System.Collections.Generic.List<FilterParams>> filtersDictionary, string database)
        {
            // A key mapped to a null list counts as absent. A null or empty database name is never
            // looked up.
            return !string.IsNullOrEmpty(database) && filtersDictionary.Contains(database) && filtersDictionary[database] != null;
        }

        /// <summary>
        /// Checks that server filters contains page for given database
        /// </summary>
        /// <param name="self"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        public static bool ContainsPage(this ServerFilters self, string database)
        {
            // A null receiver is accepted and reported as not containing the page.
            return self != null && Contains(self.Pages, database);
        }

        /// <summary>
        /// Checks that server filters contains selection for given database
        /// </summary>
        /// <param name="self"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        public static bool ContainsSelection(this ServerFilters self, string database)
        {
            return self != null && Contains(self.Selections, database);
        }

        /// <summary>
        /// Get all filter params for given database
        /// </summary>
        /// <param name="self">Server filters</param>
        /// <param name="database">Database name</param>
        /// <returns>Server page filters</returns>
        public static IEnumerable<FilterParams> GetPage(this ServerFilters self, string database)
        {
            // A missing page yields an empty list rather than null, so callers can enumerate
            // without checks.
            if (!ContainsPage(self, database))
            {
                return new List<FilterParams>();
            }
            return self.Pages[database];
        }

        /// <summary>
        /// Get all filter params for given database
        /// </summary>
        /// <param name="self">Server filters</param>
        /// <param name="database">Database name</param>
        /// <returns>Server selection filters</returns>
        public static IEnumerable<FilterParams> GetSelection(this ServerFilters self, string database)
        {
            if (!ContainsSelection(self, database))
            {
                return new List<FilterParams>();
            }
            return self.Selections[database];
        }

        /// <summary>
        /// Get page filter for given database and entity
        /// </summary>
        /// <param name="self"></param>
        /// <param name="database"></param>
        /// <param name="entityIdx"></param>
        /// <returns></returns>
        public static FilterParams GetPageFilter(this ServerFilters self, string database, int entityIdx)
        {
            // The first filter for the entity wins. Null when there is none, which
            // GetActiveElements treats as "all elements active".
            return GetPage(self, database).FirstOrDefault(flt => flt.EntityIdx == entityIdx);
        }

        /// <summary>
        /// Get selection filter for given database and entity
        /// </summary>
        /// <param name="self"></param>
        /// <param name="database"></param>
        /// <param name="entityIdx"></param>
        /// <returns></returns>
        public static FilterParams GetSelectionFilter(this ServerFilters self, string database, int entityIdx)
        {
            return GetSelection(self, database).FirstOrDefault(flt => flt.EntityIdx == entityIdx);
        }

        #region extensions for ServerFilters structures

        /// <summary>
        /// Get list of elements from server selection filter. AllElements need to be passed to the method because actions may potentially have "SameAs*" filters.
        /// </summary>
        public static List<Element> GetActiveElements(this FilterParams ServerSelection, List<Element> allElements)
        {
            // No filter means every element is active. A null element list is returned as is, so
            // the result can be null.
            if (ServerSelection == null || allElements == null)
                return allElements;

            switch (ServerSelection.FilterMode)
            {
                case FiltersTypeEnum.Zero:
                    return new List<Element>();
                case FiltersTypeEnum.All:
                    return allElements;
                // Resolved to the full list here; the caller's list itself is returned, not a
                // copy.
                case FiltersTypeEnum.SameAsActiveElements:
                    return allElements;
                case FiltersTypeEnum.BytePosition:
                    if (ServerSelection.BytePosition == null)
                        return new List<Element>();

                    // Bit n is bit (n % 8) of byte n / 8, lowest bit first. Example: {0x05} gives
                    // 8 bits, so elements with Idx 0 and 2 are active.
                    var bits = new BitArray(ServerSelection.BytePosition);
                    var length = bits.Length;

                    // Elements whose Idx is at or past the mask length are inactive. Result order
                    // follows allElements.
                    return allElements.Where(element => element.Idx < length && bits[element.Idx]).ToList();

                case FiltersTypeEnum.ElementsIdxList:
                    if (ServerSelection.ElementIdxList == null)
                        return new List<Element>();

                    // The set gives constant-time lookups, and duplicate indices in the list have
                    // no effect.
                    var elementIdxToInclude = new HashSet<int>(ServerSelection.ElementIdxList);
                    return allElements.Where(el => elementIdxToInclude.Contains(el.Idx)).ToList();

                case FiltersTypeEnum.ElementsIdxListExclude:
                    // A null exclusion list excludes nothing. A copy is returned, unlike the All
                    // case.
                    if (ServerSelection.ElementIdxList == null)
                        return new List<Element>(allElements);

                    var elementIdxToExclude = new HashSet<int>(ServerSelection.ElementIdxList);
                    return allElements.Where(element => !elementIdxToExclude.Contains(element.Idx)).ToList();

                // Unrecognised modes behave like All.
                default:
                    return allElements;
            }
        }

        /// <summary>
        /// Indices of the active selection elements. With no matching filter this is every element;
        /// with a null element list it is an empty set.
        /// </summary>
        public static HashSet<int> GetActiveSelectionElementsHash(this ServerFilters serverFilters, string database, int entityIdx, List<Element> allElements)
        {
            var flt = GetSelectionFilter(serverFilters, database, entityIdx);
            var elements = flt.GetActiveElements(allElements);
            // GetActiveElements returns null when allElements is null, so it is coalesced to an
            // empty set here.
            return new HashSet<int>((elements ?? new List<Element>()).Select(s => s.Idx));
        }

        public static HashSet<int> GetActivePagesElementsHash(this ServerFilters serverFilters, string database, int entityIdx, List<Element> allElements)
        {
            var flt = GetPageFilter(serverFilters, database, entityIdx);
            var elements = flt.GetActiveElements(allElements);
            return new HashSet<int>((elements ?? new List<Element>()).Select(s => s.Idx));
        }

        #endregion
    }
}
