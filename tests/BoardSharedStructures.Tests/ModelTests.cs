/*
 * Unit tests that build small in-memory entities, cubes, element lists, data dictionaries and
 * client filters, then check the model's lookup, aggregation, comparison, version and filter
 * logic. The E and C helpers create entities and cubes with only the fields the checks read.
 * FixedElements gives the element-list base class a known list, so its lookups run without a
 * database. Pager reports a pager on entity 12 of database "db". Each test builds its own objects,
 * so no state is shared between tests.
 */
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures.DBManagement;
using BoardUtilities;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Every entity built here is enabled and caching. Tree and level are passed through as
        /// given, and the aggregation tests rely on those values.
        /// </summary>
        static Entity E(int idx, string name, int tree, short level)
        {
            return new Entity { Idx = idx, Extended = name, Tree = tree, Level = level, Enabled = true, Caching = true };
        }

        /// <summary>
        /// Each params array becomes one version, numbered from 1 in argument order, whose
        /// dimensions point at the given entity indexes. For example, C(1, "Sales", {11, 2}, {12})
        /// gives version 1 with dimensions 11 and 2, and version 2 with dimension 12.
        /// </summary>
        static Cube C(int idx, string name, params int[][] versions)
        {
            var cube = new Cube { Idx = idx, Name = name };
            for (short v = 0; v < versions.Length; v++)
                cube.Version.Add(new CubeVersion((short)(v + 1)) { Dimensions = versions[v].Select(i => new Dimension { EntityIdx = i }).ToList() });
            return cube;
        }

        /// <summary>
        /// Overrides GetElements so that the base class's code, description, index and filter
        /// lookups all run over a fixed list. The "db" name and SearchOption.Code go to the base
        /// constructor unchanged.
        /// </summary>
        class FixedElements : BaseEntityElementsList
        {
            readonly List<Element> _elements;
            public FixedElements(Entity entity, List<Element> elements) : base(entity, "db", null, SearchOption.Code) { _elements = elements; }
            protected override List<Element> GetElements() { return _elements; }
        }

        /// <summary>
        /// Reports database "db" and entity 12. CopySelectionKeepingPagersAndTunersWhenPossible
        /// uses this to decide which page selection stays on the page.
        /// </summary>
        class Pager : IPagerControlBase
        {
            public bool PagerNoAll { get { return true; } }
            public DynabarPeriodOptionsEnum PagerPeriod { get { return DynabarPeriodOptionsEnum.None; } }
            public string GetDatabase() { return "db"; }
            public int GetEntityIdx() { return 12; }
        }

        [Fact]
        public void EntityAggregationLinksTreeAndOrdering()
        {
            // Product, Brand and Division share tree 2 at levels 0, 1 and 2. Month is alone in
            // tree 1.
            Entity product = E(11, "Product", 2, 0), brand = E(12, "Brand", 2, 1), division = E(13, "Division", 2, 2), month = E(2, "Month", 1, 0);
            // Links are set only downward, through LessAggregate. The next assertion expects
            // product to report brand (12) as more aggregate, so the upward view is derived from
            // these lists.
            brand.LessAggregate.Add(product);
            division.LessAggregate.Add(brand);
            Assert.Equal(new[] { 12 }, product.GetMoreAggregateIdxs());
            // Ancestry is expected to hold across two hops (division to brand to product) but not
            // in reverse.
            Assert.True(division.IsAncestor(product));
            Assert.False(product.IsAncestor(division));

            // Starting from product, the tree is expected to nest product, then brand, then
            // division, each node built by the given delegate.
            var tree = EntityTree.GetTree(new[] { product }, (e, children) => new EntityTreeBaseItem { Entity = e, Children = children });
            Assert.Equal(brand, tree.Single().Children.Single().Entity);
            Assert.Equal(division, tree.Single().Children.Single().Children.Single().Entity);
            // Twin has the same tree and level as item. Even though twin aggregates item, the tree
            // for item is expected to have null Children rather than an empty list.
            Entity item = E(15, "Item", 3, 0), twin = E(16, "Twin", 3, 0);
            twin.LessAggregate.Add(item);
            Assert.Null(EntityTree.GetTree(new[] { item }, (e, children) => new EntityTreeBaseItem { Entity = e, Children = children }).Single().Children);

            var list = new List<Entity> { product, division, month };
            // The comparator gets the group order 13, 11. The expected result 2, 13, 11 puts
            // month, which is not in the list, first, then the listed indexes in the given order.
            list.Sort(new EntityGroupsOrderComparator(new List<int> { 13, 11 }));
            Assert.Equal(new[] { 2, 13, 11 }, list.Select(e => e.Idx));

            // For these three entities, EntityComparer is expected to give ascending Idx order.
            list.Sort(new EntityComparer());
            Assert.Equal(new[] { 2, 11, 13 }, list.Select(e => e.Idx));

            // With SortBy set to Desc on product's core entity, the comparer from the factory is
            // expected to put idx 2 (code "A", "Alpha") before idx 1 (code "B", "Zeta").
            product.CoreEntity.SortBy = SortByEnum.Desc;
            var elements = new List<Element> { new Element(1, "B", "Zeta"), new Element(2, "A", "Alpha") };
            elements.Sort(ElementComparerFactory.Create(product));
            Assert.Equal(new[] { 2, 1 }, elements.Select(e => e.Idx));
        }

        [Fact]
        public void EntityElementsListLooksUpElements()
        {
            var list = new FixedElements(E(11, "Product", 2, 0), new List<Element> { new Element(1, "P1", "Pen"), new Element(2, "P2", "Ink"), new Element(3, "P3", "Pad") });
            Assert.Equal(2, list.GetElementByCode("P2").Idx);
            Assert.Equal(3, list.GetElementByDescription("Pad").Idx);
            Assert.Equal("Pen", list.GetElement(1).Description);
            // An unknown index returns null instead of throwing.
            Assert.Null(list.GetElement(9));
            // The result follows the order of the requested indexes and skips 9, which has no
            // element.
            Assert.Equal(new[] { "P3", "P1" }, list.GetElements(new List<int> { 3, 9, 1 }).Select(e => e.Code));
            // An exclude filter on index 2 keeps elements 1 and 3 in list order.
            var filter = new FilterParams { FilterMode = FiltersTypeEnum.ElementsIdxListExclude, ElementIdxList = new[] { 2 } };
            Assert.Equal(new[] { 1, 3 }, list.GetActiveElements(filter).Select(e => e.Idx));
        }

        [Fact]
        public void CubeStructureAndVersions()
        {
            var cube = C(1, "Sales", new[] { 11, 2 }, new[] { 12 });
            // Indexes are gathered from every version, version by version, then in dimension
            // order.
            Assert.Equal(new[] { 11, 2, 12 }, cube.GetCubeEntityIdxs());
            Assert.True(cube.ContainsEntity(12));
            Assert.False(cube.ContainsEntity(13));
            // A cube with a single version {2, 11} counts as the same structure even though the
            // dimension order differs and Sales has a second version. A cube with {12} does not.
            Assert.True(cube.HasSameStructure(C(2, "Budget", new[] { 2, 11 })));
            Assert.False(cube.HasSameStructure(C(3, "Stock", new[] { 12 })));

            // GetVersion(2) is expected to return a cube that holds only version 2. The assertion
            // on the count below shows the original cube still keeps both versions.
            var v2 = cube.GetVersion(2);
            Assert.Equal(new short[] { 2 }, v2.Version.Select(v => v.VersionNumber));
            // Asking for a version number the cube lacks throws.
            Assert.Throws<System.Exception>(() => cube.GetVersion(3));
            Assert.Equal(2, cube.Version.Count);
            // Version is indexed by the short version number. Version equality ignores the cube
            // and the dimension order: {11, 2} equals {2, 11}.
            Assert.True(cube.Version[(short)1].Equals(C(4, "X", new[] { 2, 11 }).Version[(short)1]));
            Assert.False(cube.Version[(short)1].Equals(cube.Version[(short)2]));

            // Works in place and leaves only version number 1.
            cube.LimitVersionsTo1();
            Assert.Equal(new short[] { 1 }, cube.Version.Select(v => v.VersionNumber));
        }

        [Fact]
        public void DataDictionaryQueries()
        {
            // Entities are keyed by their Idx, which GetEntity and the cube lookups use.
            var dd = new DataDictionary();
            foreach (var e in new[] { E(11, "Product", 2, 0), E(12, "Brand", 2, 1), E(2, "Month", 1, 0) })
                dd.Entities.Add(e.Idx, e);
            dd.Cubes.Add(C(1, "Sales", new[] { 11, 2 }));
            Assert.Equal("Brand", dd.GetEntity(12).Extended);
            Assert.Equal(1, dd.GetCube("Sales").Idx);
            Assert.Null(dd.GetCube("Nope"));
            Assert.Equal("Sales", dd.GetCube(1).Name);
            // Month (2) is a dimension of Sales. Brand (12) is used by no cube, since no
            // aggregation link is set here.
            Assert.True(dd.IsEntityUsedByCubes(2));
            Assert.False(dd.IsEntityUsedByCubes(12));
            // The entities' Extended names are joined with ", " in dimension order.
            Assert.Equal("Product, Month", dd.CubeDimensionsToString(dd.GetCube(1).Version[(short)1]));
            // Of the Sales dimensions 11 and 2, Month (2) is the expected result.
            Assert.Equal(2, dd.GetCube(1).GetLessAggregateTemporalEntity(dd).Idx);
        }

        [Fact]
        public void EntityRelationsRebuildLinksAndRejectUnknownEntities()
        {
            // Source and target hold separate entity objects with the same indexes. The target
            // copies start with no links.
            var source = new DataDictionary();
            var target = new DataDictionary();
            foreach (var e in new[] { E(11, "Product", 2, 0), E(12, "Brand", 2, 1) })
            {
                source.Entities.Add(e.Idx, e);
                target.Entities.Add(e.Idx, E(e.Idx, e.Extended, 2, e.Level));
            }
            source.GetEntity(12).LessAggregate.Add(source.GetEntity(11));
            // Reading relations from source and assigning them to target rebuilds the
            // brand-to-product link on target's own objects.
            target.EntityRelationsSerialize = source.EntityRelationsSerialize;
            Assert.Equal(new[] { 12 }, target.GetEntity(11).GetMoreAggregateIdxs());

            // Division (13) is added to source only. Its relation then names an index that target
            // lacks, so the assignment below throws.
            source.Entities.Add(13, E(13, "Division", 2, 2));
            source.GetEntity(13).LessAggregate.Add(source.GetEntity(12));
            Assert.Throws<System.Exception>(() => target.EntityRelationsSerialize = source.EntityRelationsSerialize);
        }

        [Fact]
        public void ClientFiltersMergeUpdateAndCopy()
        {
            var context = new ClientFilters();
            context.Selections.Add("db", new List<UserSelection> { UserSelection.Create(11, UserSelectionMode.Keep, new[] { 1, 2 }) });
            var action = new ClientFilters();
            action.Selections.Add("db", new List<UserSelection> { UserSelection.Create(11, UserSelectionMode.Keep, new[] { 5 }), UserSelection.Create(2, UserSelectionMode.Keep, new[] { 7 }) });
            // The action's selection on entity 11 replaces the context's selection: the result is
            // {5}, not the union with {1, 2}. The action's selection on entity 2 is added.
            ClientFilters.MergeFilters(context, action, "db");
            Assert.Equal(new[] { 5 }, context.GetUserSelectionHash("db", 11));
            Assert.Equal(new[] { 7 }, context.GetUserSelectionHash("db", 2));

            // The map goes from entity index to element indexes. It overwrites entity 2's
            // selection, and an empty DataDictionary is enough for this case.
            ClientFilters.UpdateFilters("db", context, new SortedDictionary<int, List<int>> { { 2, new List<int> { 8, 9 } } }, new DataDictionary());
            Assert.Equal(new[] { 8, 9 }, context.GetUserSelectionHash("db", 2));

            context.Pages.Add("db", new List<UserSelection> { UserSelection.Create(12, UserSelectionMode.Keep, new[] { 3 }), UserSelection.Create(13, UserSelectionMode.Keep, new[] { 4 }) });
            // Only entity 12 matches the pager, so the copy keeps 12 on the page. Entity 13's page
            // selection becomes a regular selection in the copy. The source context keeps no
            // selection filter for 13, so this move happens only in the copy.
            var copy = ClientFilters.CopySelectionKeepingPagersAndTunersWhenPossible(context, new[] { new Pager() }, null);
            Assert.Equal(new[] { 12 }, copy.GetPage("db").Select(s => s.EntityIdx));
            Assert.Equal(new[] { 4 }, copy.GetUserSelectionHash("db", 13));
            Assert.Null(context.GetSelectionFilter("db", 13));
        }

        [Fact]
        public void NewSelectionDropsDynamicSelectionsOfTheSameTreeOnly()
        {
            var dd = new DataDictionary();
            foreach (var e in new[] { E(11, "Product", 2, 0), E(12, "Brand", 2, 1), E(21, "Customer", 3, 0) })
                dd.Entities.Add(e.Idx, e);
            var filters = new ClientFilters();
            // Brand (12) is in tree 2, like Product. Customer (21) is in tree 3.
            filters.Selections.Add("db", new List<UserSelection> { new DynamicUserSelection { EntityIdx = 12 }, new DynamicUserSelection { EntityIdx = 21 } });
            // The new selection on Product is expected to drop the dynamic Brand selection of the
            // same tree, keep Customer, and append 11 after it.
            ClientFilters.UpdateFilters("db", filters, new SortedDictionary<int, List<int>> { { 11, new List<int> { 1 } } }, dd);
            Assert.Equal(new[] { 21, 11 }, filters.GetSelection("db").Select(s => s.EntityIdx));
        }

        [Fact]
        public void ServerFiltersToElementSets()
        {
            // Ten elements with Idx 0 to 9, codes "C0" to "C9" and descriptions "D0" to "D9".
            var all = Enumerable.Range(0, 10).Select(i => new Element(i, "C" + i, "D" + i)).ToList();
            var bytes = new FilterParams { FilterMode = FiltersTypeEnum.BytePosition, BytePosition = new byte[] { 0x05, 0x02 } };
            Assert.Equal(new[] { 0, 2, 9 }, bytes.GetActiveElements(all).Select(e => e.Idx));
            // Zero mode selects no elements at all.
            Assert.Empty(new FilterParams { FilterMode = FiltersTypeEnum.Zero }.GetActiveElements(all));

            // Index 42 matches none of the ten elements, so the server filter for entity 11 is
            // expected to resolve only to 3 and 4.
            var response = SelectResponse.Create(UserSelection.Create(11, UserSelectionMode.Keep, new[] { 3, 4, 42 }), "db", 11);
            Assert.Equal(new[] { 3, 4 }, response.ServerFilters.GetActiveSelectionElementsHash("db", 11, all));
            Assert.Equal(11, response.ClientFilters.GetSelectionFilter("db", 11).EntityIdx);
        }

        [Fact]
        public void DatabaseSettingsChecks()
        {
            var time = new DBManager_TimeProperties { YearFrom = 1800, YearTo = 2020 };
            // The start value is expected to be out of range while the end value is not.
            Assert.True(time.IsStartValueOutOfRange());
            Assert.False(time.IsEndValueOutOfRange());
            // A start after the end makes the range invalid.
            time.UpdateRange(2030, 2020);
            Assert.True(time.IsRangeInvalid());
            Assert.Equal(1990, time.GetAvailableYearsFrom(true).First());

            var groups = new List<DB_Group> { new DB_Group("A") { Items = { 1, 2 } } };
            // NeedsSaving compares items in order: the same items in the same order need no
            // saving, and reversed items do.
            Assert.False(DB_Group.NeedsSaving(groups, new List<DB_Group> { new DB_Group("A") { Items = { 1, 2 } } }));
            Assert.True(DB_Group.NeedsSaving(groups, new List<DB_Group> { new DB_Group("A") { Items = { 2, 1 } } }));

            var rule = new RecordRule { Title = "R", RuleElement = new[] { new RuleElementType { ElementIdx = 1, Formula = "a" } } };
            // Rule equality covers the title and each rule element's index and formula. A
            // different formula alone makes the rules unequal.
            Assert.True(rule.Equals(new RecordRule { Title = "R", RuleElement = new[] { new RuleElementType { ElementIdx = 1, Formula = "a" } } }));
            Assert.False(rule.Equals(new RecordRule { Title = "R", RuleElement = new[] { new RuleElementType { ElementIdx = 1, Formula = "b" } } }));
        }
    }
}
