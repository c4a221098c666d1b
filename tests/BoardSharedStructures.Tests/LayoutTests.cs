/*
 * Exercises the layout side of the shared structures: a LayoutResponse grid round-tripped through
 * BinaryFormatter, the static array helpers on AbstractSpreadMetaData, spread metadata built from
 * a response and then edited and drilled into, block editing that rewrites algorithm letters,
 * grouped and flat XML output, the chart catalogue, BoardList and the tree-flattening models. Each
 * fact builds its own inputs, so none depends on another's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using BoardClientLibrary;
using BoardSharedStructures.Grouping;
using BoardUtilities;
using BoardUtilities.Globalization;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// An empty ITreeListViewItem, used as the leaf node in the tree-flattening checks.
        /// </summary>
        public class Leaf : ITreeListViewItem
        {
        }

        /// <summary>
        /// Column attribute helper; label columns pass Guid.Empty as the block.
        /// </summary>
        static SpreadColAttribute Col(LTVGenum type, Guid block, string element = null)
        {
            return new SpreadColAttribute { LTVGtype = type, BlockID = block, ElementDescription = element };
        }

        /// <summary>
        /// Row attribute helper; entity, element and ordinal default to zero.
        /// </summary>
        static SpreadRowAttribute Row(int pos, LTVGenum type, int entity = 0, int element = 0, short ordinal = 0)
        {
            return new SpreadRowAttribute { SpreadRow = pos, LTVGtype = type, EntityIdx = entity, ElementIdx = element, EntityOrdinalPosition = ordinal };
        }

        [Fact]
        public void LayoutResponseCompactsGridAndSurvivesBinaryRoundTrip()
        {
            // the grid arrives over the wire as ValuesSerialize and is then kept in binary form
            var rows = new object[12][];
            for (int i = 0; i < 12; i++)
            {
                rows[i] = new object[12];
                // Starting k at 1 and guarding on i > 0 leave row 0 and column 0 all null, like
                // slot 0 of the attribute arrays.
                for (int k = 1; k < 12 && i > 0; k++)
                    rows[i][k] = i == 1 || k == 1 ? (object)("h" + i + k) : (i + k) % 5 == 0 ? null : (object)(i * k);
            }
            var response = new LayoutResponse
            {
                ValuesSerialize = rows,
                SpreadRowAttributes = new[] { null, Row(1, LTVGenum.Label), Row(2, LTVGenum.GrandTotal, 5, 3) }
            };

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, response);
            stream.Position = 0;
            var copy = (LayoutResponse)new BinaryFormatter().Deserialize(stream);

            // Values enumerates row-major, so matching the concatenated jagged rows checks every
            // cell kept its place and the 12 by 12 shape survived.
            Assert.Equal(rows.SelectMany(r => r), copy.Values.Cast<object>());
            Assert.Equal(35, copy.ValuesSerialize[5][7]);
            Assert.Null(copy.SpreadRowAttributes[0]);
            Assert.Equal(LTVGenum.Label, copy.SpreadRowAttributes[1].LTVGtype);
            // The entity index given as 5 for this grand-total row is expected back as 0.
            Assert.Equal(0, copy.SpreadRowAttributes[2].EntityIdx);

            var blob = new BLOBType();
            blob.BLOBEntities.AddRange(new[] { new TypedPair<int, int>(1, 10), new TypedPair<int, int>(2, 20), new TypedPair<int, int>(3, 30) });
            var filters = new ClientFilters();
            filters.Pages["db"] = new List<UserSelection> { UserSelection.Create(2, UserSelectionMode.Keep, new[] { 20 }) };
            // With entity 1 in the list and page db keeping element 20 of entity 2, only the pair
            // whose First is 3 is expected to remain.
            var left = blob.GetFilteredBLOBEntities(new List<int> { 1 }, "db", filters);
            Assert.Equal(3, left.Single().First);
        }

        [Fact]
        public void SpreadMatrixMovesInsertsAndRemoves()
        {
            var grid = new object[,] { { 1, 2, 3 }, { 4, 5, 6 } };
            // Column 2 moves to the front of each row: {1,2,3} becomes {3,1,2}.
            Assert.Equal(new object[] { 3, 1, 2, 6, 4, 5 }, AbstractSpreadMetaData.ArrayMoveColumn(grid, 2, 0).Cast<object>());
            // Arguments 1 and 2 drop the second and third columns, leaving column 0.
            Assert.Equal(new object[] { 1, 4 }, AbstractSpreadMetaData.ArrayRemoveCol(grid, 1, 2).Cast<object>());
            // With 0 the new row lands after row 0, its missing cells padded with empty strings to
            // the width of 3.
            var inserted = AbstractSpreadMetaData.ArrayInsertRow(grid, new object[,] { { 7 } }, 0);
            Assert.Equal(new object[] { 1, 2, 3, 7, "", "", 4, 5, 6 }, inserted.Cast<object>());
            // Arguments 1 and 2 drop the inserted row and the old second row.
            Assert.Equal(new object[] { 1, 2, 3 }, AbstractSpreadMetaData.ArrayRemoveRow(inserted, 1, 2).Cast<object>());
            Assert.Equal(new object[] { 4, 5, 6 }, AbstractSpreadMetaData.ArrayRemoveFirstRow(grid).Cast<object>());
            // With arguments 1 and 0 the result is null, not a copy of the grid.
            Assert.Null(AbstractSpreadMetaData.ArrayRemoveRow(grid, 1, 0));
        }

        [Fact]
        public void LayoutResponseToGridWithEditsAndDrillDown()
        {
            var layout = new DataViewLayout();
            var block = new AlgorithmBlock { Position = 0, AllowChanges = true, Algorithm = "1" };
            layout.CoreLayout.AddBlock(block);
            layout.CoreLayout.AddEntityByRow(5);
            var response = new LayoutResponse
            {
                Values = new object[,] { { null, null, null }, { null, "", "Sales" }, { null, "Milan", 10.0 }, { null, "Rome", null } },
                SpreadColAttributes = new[] { null, Col(LTVGenum.Label, Guid.Empty), Col(LTVGenum.Value, block.ID) },
                SpreadRowAttributes = new[] { null, Row(1, LTVGenum.Label), Row(2, LTVGenum.Value, 5, 7, 1), Row(3, LTVGenum.Value, 6, 8, 2) }
            };
            var meta = new GenericSpreadMetaData { Layout = new GuidLayout(layout, 1) };

            meta.ExecuteLayout(Localize.Localizer, response, layout.CoreLayout, true, true, false, false, 1, 1);
            // Only columns 1 and 2 have attributes, so two types are listed: Text for the label
            // column, Number for the block's value column.
            Assert.Equal("Text,Number", string.Join(",", meta.ColumnTypes));
            Assert.IsType<ValueSpreadRowDescription>(meta.Rows[2]);
            // Values keeps the response's indexing; the null cell for Rome reads back as an empty
            // string.
            Assert.Equal("", meta.Values[3, 2]);

            // The cell addressed as (3, 3) takes its old value from Values[2, 2], which already
            // holds 10.0, so writing 10.0 records nothing.
            meta.FillChangedCells(Localize.Localizer, 3, 3, 10.0, true);
            Assert.Empty(meta.ChangedCells);
            meta.Values[2, 2] = 10.0;
            meta.FillChangedCells(Localize.Localizer, 3, 3, 12.5, true);
            // The change is recorded as Row 3, Col 2, with both the new and the old value.
            var changed = meta.ChangedCells.Single();
            Assert.Equal(new object[] { 3, 2, 12.5, 10.0 }, new[] { changed.Row, changed.Col, changed.NewValue, changed.OldValue });
            // Clearing the cell to null is recorded as a further change.
            meta.FillChangedCells(Localize.Localizer, 3, 3, null, true);
            Assert.Null(meta.ChangedCells.Last().NewValue);

            // Drill-down from row 3 lists its own element (8) first, then that of row 2 above it
            // (7).
            Assert.Equal(new[] { 8, 7 }, meta.CreateListDrillDownFrom(3).Select(e => e.CurrentElementIdx));
        }

        [Fact]
        public void LayoutEditingKeepsAlgorithmsAndChecksRules()
        {
            var core = new CoreLayout { Title = "Sales" };
            var a = new InfocubeBlock { Position = 0, Heading = "Revenue", AllowChanges = true };
            var b = new AlgorithmBlock { Position = 1, Algorithm = "a*2+c" };
            var c = new AlgorithmBlock { Position = 2, Algorithm = "if(a>0,b,\"a\")" };
            core.AddBlock(a);
            core.AddBlock(b);
            core.AddBlock(c);
            Assert.Throws<BoardClientException>(() => core.AddBlock(a));

            // Letters follow the blocks they name: after positions 0 and 2 swap, block a is
            // written c and block c is written a, while the quoted "a" stays text.
            core.SwapBlocks(0, 2, true);
            Assert.Equal("c*2+a", b.Algorithm);
            Assert.Equal("if(c>0,b,\"a\")", c.Algorithm);
            // Removing position 0 drops c; b takes letter a, and block a, now second, is written b
            // in b's algorithm.
            core.RemoveBlock(0, true);
            Assert.Equal(new[] { b.ID, a.ID }, core.BlocksDisplaySimple.Select(x => x.ID));
            Assert.Equal("b*2+a", b.Algorithm);
            Assert.Equal("a", b.Letter);

            var dataView = new DataViewLayout { CoreLayout = core };
            // Without inserted rows the layout passes with a single Ok result.
            Assert.Equal(LayoutStatus.Ok, dataView.CheckSpecificLayoutConsistencyList(null, Localize.Localizer).Single().Status);
            dataView.AllowInsertNewRows = true;
            // Allowing new rows makes the block lettered a, now the algorithm block b, fail the
            // cube and data-entry rule.
            Assert.Equal("Block 'a' must be a cube and 'Enable Data Entry' must be enabled.", dataView.CheckSpecificLayoutConsistencyList(null, Localize.Localizer).Single().Reason);

            core.Align = AlignDirection.Vertically;
            // A chart layout rejects vertical alignment; more results may follow, so only the
            // first is read.
            Assert.Equal("This component doesn't support vertical layouts.", new ChartLayout { CoreLayout = core }.CheckSpecificLayoutConsistencyList(null, Localize.Localizer).First().Reason);
            // The title joins the layout title and the block heading with a newline.
            Assert.Equal("Sales\nRevenue", ChartSharedLogics.GetChartTitle(core, false, a, true, () => 1, () => false, () => false, () => "", t => t));
        }

        [Fact]
        public void DrillDownListKeepsTheAncestorsOfTheSelectedRow()
        {
            var rows = new[] { null, Row(1, LTVGenum.Value, 5, 7), Row(2, LTVGenum.Value, 6, 8) };
            // From row 2 with entities 5 and 6, the list runs from the row's own entity back to
            // row 1's, each marked as drill-by.
            var list = SharedDrillDownUtilities.GetDrillDownList(rows[2], true, i => rows[i], new List<int> { 5, 6 });
            Assert.Equal(new[] { 6, 5 }, list.Select(e => e.EntityIdx));
            Assert.All(list, e => Assert.True(e.IsDrillBy));
            // With 6 as the cut, the entry for entity 5 is dropped.
            SharedDrillDownUtilities.RemoveIdx(list, new List<int> { 6, 5 }, 6);
            Assert.Equal(new[] { 6 }, list.Select(e => e.EntityIdx));
        }

        [Fact]
        public void LayoutResultAsXmlTreeAndSchema()
        {
            // Columns 3 to 5 lie beyond the column attributes; row 0 names columns 3 and 4 Region
            // and City.
            var response = new LayoutResponse
            {
                Values = new object[,]
                {
                    { null, null, null, "Region", "City", null },
                    { null, "", "Sales", null, null, null },
                    { null, "x", 10, "North", "Milan", 1 },
                    { null, "y", 20, "North", "Rome", 2 }
                },
                SpreadColAttributes = new[] { null, Col(LTVGenum.Label, Guid.Empty), Col(LTVGenum.Value, Guid.Empty, "Sales") },
                SpreadRowAttributes = new[] { null, Row(1, LTVGenum.Label), Row(2, LTVGenum.Value), Row(3, LTVGenum.Value) }
            };

            var tree = XMLSerializationUtilities.CreateGroupedStructure(response, null);
            // Both value rows share North, so the tree holds one Region group, split by City into
            // Milan and Rome.
            var north = tree.RowSets.Single();
            Assert.Equal("Region", north.Entiy);
            Assert.Equal(new[] { "Milan", "Rome" }, north.RowSets.Select(r => r.Name));
            Assert.Equal(20, north["Rome"].Rows.Single().Columns[1].Value);

            var flat = XMLSerializationUtilities.CreateFlatStructure(response, null);
            // A flat row keeps the value and the extra columns but not the label; column 2's
            // entity comes from the header in row 0.
            Assert.Equal(new object[] { 20, "North", "Rome", 2 }, flat.Rows[1].Columns.Select(col => col.Value));
            Assert.Equal("City", flat.Rows[1].Columns[2].Entity);
            var xml = new StringWriter();
            new XmlSerializer(typeof(RowSet)).Serialize(xml, tree);
            Assert.Contains("Rome", xml.ToString());

            var schemas = XMLSerializationUtilities.CreateXSD();
            Assert.NotNull(schemas.Find(new System.Xml.XmlQualifiedName("RowSet", "http://jalmenia.com/Schemas/"), typeof(System.Xml.Schema.XmlSchemaElement)));
        }

        [Fact]
        public void ChartCatalogueListXmlAndTreeFlattening()
        {
            // the WPF host has the pack: URI scheme registered; WindowsBase registers it here
            Assert.Equal("pack", System.IO.Packaging.PackUriHelper.UriSchemePack);
            var stackedBar = BoardTypesGrouped.GetBoardChartType("Stacked Bar");
            Assert.Equal(BoardChartTypeEnum.StackedBar, stackedBar.BoardChartType);
            Assert.Equal("Bar", stackedBar.Group.Name);
            Assert.Equal("Spline", BoardTypesGrouped.GetBoardChartTypeName(new BoardChartTypeGrouped { BoardChartType = BoardChartTypeEnum.Spline }));

            var list = new BoardList<int> { 3, 1 };
            // Inserting at 1 puts 2 between 3 and 1; the XML round trip and the Observable view
            // both keep that order.
            list.Insert(1, 2);
            var serializer = new XmlSerializer(typeof(BoardList<int>));
            var writer = new StringWriter();
            serializer.Serialize(writer, list);
            var read = (BoardList<int>)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(new[] { 3, 2, 1 }, read.ToArray());
            Assert.Equal(new[] { 3, 2, 1 }, read.Observable.ToArray());
            // the data-contract serializer goes through the same XML
            Assert.Equal(new[] { 3, 2, 1 }, UtilitiesTests.DataContractClone(list).ToArray());

            var group = new AdvancedObservableDataModel<Leaf>(new List<Leaf> { new Leaf(), new Leaf() });
            var tree = new AdvancedObservableDataModel<ITreeListViewItem>(new List<ITreeListViewItem> { new Leaf(), group });
            var flat = tree.ObservableFlatDataModel;
            // The first leaf and the group sit at level 0, then the group's two children at level
            // 1.
            Assert.Equal(new[] { 0, 0, 1, 1 }, flat.Select(c => c.Level).ToArray());
            Assert.Same(group[1], flat[3].Data);
            // Collapsing the group hides its two children, leaving 2 rows.
            flat[1].IsExpanded = false;
            Assert.Equal(2, flat.Count);
            group.ObservableDataModel.Add(new Leaf());
            // A leaf added while collapsed appears on expanding: 2 rows plus 3 children gives 5.
            flat[1].IsExpanded = true;
            Assert.Equal(5, flat.Count);

            // nested groups: a new row lands under its own group, a cleared or removed group leaves no rows behind
            var inner = new AdvancedObservableDataModel<Leaf>(new List<Leaf> { new Leaf() });
            var outer = new AdvancedObservableDataModel<ITreeListViewItem>(new List<ITreeListViewItem> { inner, new Leaf() });
            // Flat rows: outer, inner, inner's leaf, outer's leaf, 4 in all.
            var rows = new AdvancedObservableDataModel<ITreeListViewItem>(new List<ITreeListViewItem> { outer }).ObservableFlatDataModel;
            var added = new Leaf();
            // Inserting at 1 in outer puts the new leaf after inner's subtree, at flat index 3.
            outer.ObservableDataModel.Insert(1, added);
            Assert.Same(added, rows[3].Data);
            inner.ObservableDataModel.Add(new Leaf());
            // The inserted leaf made 5 rows; a second leaf under inner makes 6.
            Assert.Equal(6, rows.Count);
            inner.ObservableDataModel.Clear();
            // Clearing inner removes its two leaf rows but keeps inner itself: 4.
            Assert.Equal(4, rows.Count);
            outer.Remove(added);
            // Removing the inserted leaf from outer leaves outer, inner and the last leaf.
            Assert.Equal(3, rows.Count);
        }
    }
}
