using System;
using System.Collections.Generic;
using System.Windows;
using BoardSharedStructures;
using System.Collections;
using BoardUtilities.Globalization;
using BoardBaseClasses;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.ComponentModel;

namespace BoardUtilities
{
    /// <summary>
    /// Orders elements by Code. A null element or a null Code sorts first.
    /// </summary>
    public class ElementCodeComparer : IComparer<Element>
    {
        public int Compare(BoardSharedStructures.Element x, BoardSharedStructures.Element y)
        {
            if (ReferenceEquals(x, y)) { return 0; };
            if ((x == null) || x.Code == null) { return -1; };
            if ((y == null) || y.Code == null) { return 1; };

            return x.Code.CompareTo(y.Code);
        }
    }

    /// <summary>
    /// Orders elements by Description. A null element or a null Description sorts first.
    /// </summary>
    public class ElementDescriptionComparer : IComparer<Element>
    {
        public int Compare(BoardSharedStructures.Element x, BoardSharedStructures.Element y)
        {
            if (ReferenceEquals(x, y)) { return 0; };
            if ((x == null) || x.Description == null) { return -1; };
            if ((y == null) || y.Description == null) { return 1; };

            return x.Description.CompareTo(y.Description);
        }
    }

    /// <summary>
    /// Orders elements by Idx. An Idx of 0 is treated like a missing value and sorts first.
    /// </summary>
    public class ElementIdxComparer : IComparer<Element>
    {
        public int Compare(BoardSharedStructures.Element x, BoardSharedStructures.Element y)
        {
            if (ReferenceEquals(x, y)) { return 0; };
            if ((x == null) || x.Idx == 0) { return -1; };
            if ((y == null) || y.Idx == 0) { return 1; };

            return x.Idx.CompareTo(y.Idx);
        }
    }

    public static class ElementComparerFactory
    {
        /// <summary>
        /// Picks the element order from the entity's SortBy. Any value other than Code, Desc or
        /// None throws.
        /// </summary>
        public static IComparer<Element> Create(Entity entity)
        {
            switch (entity.CoreEntity.SortBy)
            {
                case SortByEnum.Code: return new ElementCodeComparer();
                case SortByEnum.Desc: return new ElementDescriptionComparer();
                case SortByEnum.None: return new ElementIdxComparer();
            }
            throw new BoardClientException(Localize.Me("(debug) Comparer not implemented."));
        }
    }

    public class EntityComparer : IComparer<Entity>
    {
        /// <summary>
        /// The overall order is: temporal entities (Idx 1 to 10) first, then normal entities (Tree
        /// != 0) grouped by Tree, then standalone entities (Tree == 0). Nulls sort first.
        /// </summary>
        public int Compare(BoardSharedStructures.Entity x, BoardSharedStructures.Entity y)
        {
            // Se i due soggetti puntano alla stessa istanza... ovviamente sono uguali
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            // se uno dei soggetti è null, ritorna quello non null
            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // so what's the story...

            // connected element entities
            // and temporal entities are entities with idx <= 10)
            if (x.Idx <= 10) // 1 - 10
            {
                // both x and y are temporal entities
                if (y.Idx <= 10)
                {
                    return CompareTemporalEntities(x, y);
                }
                // only x is temporal, so entities position will be decided by their Idx.
                // this guarantee that temporal entities are showned in the listbox where they must be!
                else
                {
                    // in this case list position of temporal is choosen by Idx only
                    return x.Idx.CompareTo(y.Idx); // at the moment, this will only force x below y   
                }
            }
            else // x is not a temporal entity
            {
                if (y.Idx <= 10)
                {
                    // however, i want that non temporal entities are showned in the listbox always after temporal entities!
                    return 1;
                }

                // x is a standalone entity
                if (x.Tree == 0)
                {
                    // A standalone x is compared against either a standalone or a normal y; the
                    // helper handles both cases.
                    return CompareStandaloneToEntity(x, y);
                }

                // x is a normal entity: y can either be a standalone or a normal entity
                else
                {
                    if (y.Tree == 0)
                    {
                        // put the standalone entity after x
                        return -1;
                    }
                    else
                    {
                        // Both of them are normal entities: let the work begin!
                        return CompareNormalEntities(x, y);
                    } // y normal entity
                } // x normal entity
            }

        }

        // x cannot normal entity here
        private int CompareStandaloneToEntity(BoardSharedStructures.Entity standalone, BoardSharedStructures.Entity other)
        {
            // Only two standalones are compared by description. Against a normal entity, the
            // standalone always goes after.
            if (other.Tree == 0)
            {
                // sort by description
                if (standalone.Description == null) { return -1; }
                if (other.Description == null) { return 0; }

                return standalone.Description.CompareTo(other.Description);
            }

            // or first normal entities, then standalones
            return +1;
        }

        // x and y at this point are normal entities
        private int CompareNormalEntities(BoardSharedStructures.Entity normal, BoardSharedStructures.Entity other)
        {
            // the easy case - the same tree (aggregate or members of an aggregate)
            // compare by description
            if (normal.Tree == other.Tree)
            {
                if (!normal.HasLessAggregate && other.HasLessAggregate)
                    {
                        // entity1 has less aggregate -> it has at least one lower agregate because it's visible
                        // so he's upper than I
                        // the upper one is always before, so set position to -1 and exit
                        return -1;
                    }

                    if (! other.HasLessAggregate && normal.HasLessAggregate)
                    {
                        return +1;
                    }

                    if (normal.Description == null) { return -1; }
                    if (other.Description == null) { return 0; }

                    return normal.Description.CompareTo(other.Description);
                
            }


            int ret = normal.Tree.CompareTo(other.Tree);
            return ret;
        }

        /// <summary>
        /// Temporal entities for which IsLeastAggregate_OrLessAggregatesAreDisabled() is true go
        /// first; ties are broken by description, and a null description goes first.
        /// </summary>
        private int CompareTemporalEntities(Entity t1, Entity t2)
        {
            // IsLeastAggregate_OrLessAggregatesAreDisabled - v. o i miei entity conoscono il loro numero di aggregati minore: se sono < 2 o sono disabilitati.
            if ((t1.IsLeastAggregate_OrLessAggregatesAreDisabled() && !t2.IsLeastAggregate_OrLessAggregatesAreDisabled()))
            {
                return -1;
            }
            else if ((!t1.IsLeastAggregate_OrLessAggregatesAreDisabled() && t2.IsLeastAggregate_OrLessAggregatesAreDisabled()))
            {
                return +1;
            }
            else
            {
                if (t1.Description == null) { return -1; }
                if (t2.Description == null) { return 0; }

                return t1.Description.CompareTo(t2.Description);
            }
        }
    }
}
