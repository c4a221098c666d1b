/*
 * Lets callers look up a ClientFilters object's selections, pages and active counts by database
 * name, and merges several layout responses into one client/server filter pair. The two private
 * Contains overloads are the shared guard. A database counts as present only if its name is
 * non-empty, the table has that key and the stored value is not null. The Get methods use that
 * guard to return an empty list or null instead of throwing. GetUserSelectionHash chains
 * GetUserSelectionElements, GetSelectionFilter and GetSelection in turn. Only PackFilters and
 * ClearActiveCounts write to filter tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures
{
    public static class ClientFiltersExtension
    {
        /// <summary>
        /// Checks the key before indexing, so a missing or null entry reports false instead of
        /// throwing.
        /// </summary>
        private static bool Contains(BoardUtilities.GenericSerializableHashtable<string, List<UserSelection>> filtersDictionary, string database)
        {
            return !string.IsNullOrEmpty(database) && filtersDictionary.Contains(database) &&
                   filtersDictionary[database] != null;
        }

        private static bool Contains(BoardUtilities.GenericSerializableHashtable<string, BoardUtilities.GenericSerializableHashtable<int, int>> filtersDictionary, string database)
        {
            return !string.IsNullOrEmpty(database) && filtersDictionary.Contains(database) &&
                   filtersDictionary[database] != null;
        }

        /// <summary>
        /// These extension methods can run on a null receiver, and a null ClientFilters reports
        /// false. That is why every Get method below also works on null.
        /// </summary>
        public static bool ContainsPage(this ClientFilters self, string database)
        {
            return self != null && Contains(self.Pages, database);
        }

        public static bool ContainsSelection(this ClientFilters self, string database)
        {
            return self != null && Contains(self.Selections, database);
        }

        public static bool ContainsActiveCountSelection(this ClientFilters self, string database)
        {
            return self != null && Contains(self.ActiveCountSelection, database);
        }

        public static bool ContainsActiveCountPages(this ClientFilters self, string database)
        {
            return self != null && Contains(self.ActiveCountPages, database);
        }

        /// <summary>
        /// When present, returns the stored list itself, so changes the caller makes show up in the
        /// filters. When absent, returns a new empty list that is not stored anywhere.
        /// </summary>
        public static List<UserSelection> GetPage(this ClientFilters self, string database)
        {
            if (!self.ContainsPage(database))
            {
                return new List<UserSelection>();
            }
            return self.Pages[database];
        }

        public static List<UserSelection> GetSelection(this ClientFilters self, string database)
        {
            if (!self.ContainsSelection(database))
            {
                return new List<UserSelection>();
            }
            return self.Selections[database];
        }

        /// <summary>
        /// Returns the first entry whose EntityIdx matches, or null when none does, including when
        /// the database is absent.
        /// </summary>
        public static UserSelection GetPageFilter(this ClientFilters self, string database, int entityIdx)
        {
            return self.GetPage(database).FirstOrDefault(flt => flt.EntityIdx == entityIdx);
        }

        public static UserSelection GetSelectionFilter(this ClientFilters self, string database, int entityIdx)
        {
            return self.GetSelection(database).FirstOrDefault(flt => flt.EntityIdx == entityIdx);
        }

        /// <summary>
        /// Returns null when the database or the entity has no count. A stored count of 0 comes
        /// back as 0, not null.
        /// </summary>
        public static int? GetActiveCountSelection(this ClientFilters clientFilters, string database, int entityIdx)
        {
            if (!clientFilters.ContainsActiveCountSelection(database))
                return null;

            // The database's table is known to be non-null here, so only the entity key needs
            // checking before indexing.
            if (clientFilters.ActiveCountSelection[database].ContainsKey(entityIdx))
                return clientFilters.ActiveCountSelection[database][entityIdx];
            else
            {
                return null;
            }
        }        

        public static int? GetActiveCountPages(this ClientFilters clientFilters, string database, int entityIdx)
        {
            if (!clientFilters.ContainsActiveCountPages(database))
                return null;

            if (clientFilters.ActiveCountPages[database].ContainsKey(entityIdx))
                return clientFilters.ActiveCountPages[database][entityIdx];
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Never returns null: a missing filters object, database or entity gives an empty list,
        /// and ElementsList itself creates a list on first read.
        /// </summary>
        public static List<UserSelectionElement> GetUserSelectionElements(this ClientFilters clientFilters, string databaseName, int entityIdx)
        {
            var uSelection = clientFilters.GetSelectionFilter(databaseName, entityIdx);
            if (uSelection == null) return new List<UserSelectionElement>();

            return uSelection.ElementsList;
        }
        public static HashSet<int> GetUserSelectionHash(this ClientFilters clientFilters, string databaseName, int entityIdx)
        {
            var usList = clientFilters.GetUserSelectionElements(databaseName, entityIdx);
            // Repeated element indexes collapse into one: elements 3, 5, 3 give the set {3, 5}.
            return new HashSet<int>(usList.Select(e => e.ElementIdx));
        }

        /// <summary>
        /// Responses are walked in order and each key goes through AddOrReplace on a new container.
        /// With no responses, the pair holds the freshly constructed objects with nothing added.
        /// </summary>
        public static Tuple<ClientFilters, ServerFilters> PackFilters(this IEnumerable<LayoutResponse> responses)
        {
            var clt = new ClientFilters();
            var srv = new ServerFilters();
            foreach (var rsp in responses)
            {

                // The server tables are copied only under the client filters' IsInitialized flag.
                // A response whose client filters are not initialized adds nothing at all.
                if (rsp.ClientFilters.IsInitialized)
                {
                    foreach (var key in rsp.ClientFilters.Selections.Keys)
                    {
                        clt.Selections.AddOrReplace(key, rsp.ClientFilters.Selections[key]);
                    }
                    foreach (var key in rsp.ClientFilters.Pages.Keys)
                    {
                        clt.Pages.AddOrReplace(key, rsp.ClientFilters.Pages[key]);
                    }
                    foreach (var key in rsp.ClientFilters.ActiveCountSelection.Keys)
                    {
                        clt.ActiveCountSelection.AddOrReplace(key, rsp.ClientFilters.ActiveCountSelection[key]);
                    }
                    foreach (var key in rsp.ClientFilters.ActiveCountPages.Keys)
                    {
                        clt.ActiveCountPages.AddOrReplace(key, rsp.ClientFilters.ActiveCountPages[key]);
                    }
                    foreach (var key in rsp.ServerFilters.Selections.Keys)
                    {
                        srv.Selections.AddOrReplace(key, rsp.ServerFilters.Selections[key]);
                    }
                    foreach (var key in rsp.ServerFilters.Pages.Keys)
                    {
                        srv.Pages.AddOrReplace(key, rsp.ServerFilters.Pages[key]);
                    }
                }
            }
            return new Tuple<ClientFilters, ServerFilters>(clt, srv);
        }

        /// <summary>
        /// A null argument is ignored. Selections and pages stay, but afterwards
        /// GetActiveCountSelection and GetActiveCountPages return null for every entity.
        /// </summary>
        public static void ClearActiveCounts(this ClientFilters filters)
        {
            if(filters != null)
            {
                filters.ActiveCountSelection.Clear();
                filters.ActiveCountPages.Clear();
            }
        }
    }
}
