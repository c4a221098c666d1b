/*
 * Turns a LayoutResponse grid into RowSet trees for XML output, and builds XML schemas for RowSet,
 * Column and Row. Both builders skip grid rows 0 and 1 and read entity names from row 0.
 * CreateGroupedStructure uses the recursive getRowSet to file each data row under a nested RowSet
 * path named by its grouping cells, then adds its described cells as Columns. CreateFlatStructure
 * puts every non-text row into one RowSet. Column names and types come from SpreadColAttributes,
 * and entity names come from the DataDictionary or header row 0.
 */
using BoardUtilities;
using System.Xml.Serialization;
using BoardSharedStructures;

namespace BoardClientLibrary
{
    public class XMLSerializationUtilities
    {
        /// <summary>
        /// Walks one row's cells from col up to but not including identifierPosition, going one
        /// RowSet level deeper per cell, and returns the innermost level; with col 4 and
        /// identifierPosition 6, cells 4 and 5 name two nested levels.
        /// </summary>
        private static RowSet getRowSet(RowSet rset, object[,] values, int row, int col, int identifierPosition)
        {
            // we reach the end of the line
            if (col == identifierPosition)
                return rset;

            // I need data since I have to create new rowsets to send. Without names, where am I?
            if (values[row, col] == null)
                return null;

            // Make sure empty rowsets are never created, must check for names.
            // Creating a new rowset for every cell is costly, so lets reuse rowsets when we can
            RowSet rset1;
            string name = values[row, col].ToString();
            // Rows that share leading values reuse the same child, so they land in one branch.
            if (rset.Contains(name))
                rset1 = rset[name];
            else
            {
                // The new level takes its entity name from header row 0 of the same column.
                rset1 = new RowSet { Name = name, Entiy = values[0, col].ToString() };
                rset.RowSets.Add(rset1);
            }
            return getRowSet(rset1, values, row, ++col, identifierPosition);
        }

        /// <summary>
        /// One importer and one exporter handle all three types, so their mappings go into a single
        /// schema set, which is compiled before it is returned.
        /// </summary>
        public static XmlSchemas CreateXSD()
        {
            XmlReflectionImporter importer = new XmlReflectionImporter();
            XmlSchemas schemas = new XmlSchemas();
            XmlSchemaExporter exporter = new XmlSchemaExporter(schemas);

            XmlTypeMapping mapping = importer.ImportTypeMapping(typeof(RowSet));
            exporter.ExportTypeMapping(mapping);

            mapping = importer.ImportTypeMapping(typeof(Column));
            exporter.ExportTypeMapping(mapping);

            mapping = importer.ImportTypeMapping(typeof(Row));
            exporter.ExportTypeMapping(mapping);

            schemas.Compile(null, false);
            return schemas;
        }

        public static RowSet CreateGroupedStructure(LayoutResponse layoutResponse, DataDictionary dd)
        {
            // Grouping cells follow the attribute-described columns: with 4 attributes and 7 grid
            // columns, getRowSet gets start 4 and stop 6, so cells 4 and 5 form the path.
            int identifierPosition = layoutResponse.SpreadColAttributes.GetLength(0);
            int colsCount = layoutResponse.Values.GetLength(1) - 1;
            RowSet rset = new RowSet();
            for (int r = 2; r < layoutResponse.Values.GetLength(0); r++)
            {
                // Null means a grouping cell was null, and the row is skipped.
                RowSet rows = getRowSet(rset, layoutResponse.Values, r, identifierPosition, colsCount);
                if (rows != null)
                {
                    Row row = new Row { RowType = layoutResponse.SpreadRowAttributes[r].LTVGtype };
                    // Only columns 1 up to the attribute count can become Columns; column 0 and
                    // the grouping columns are left out.
                    for (int c = 1; c < layoutResponse.SpreadColAttributes.GetLength(0); c++)
                    {
                        // Cells whose text equals the innermost group name are dropped, so the
                        // group value is not repeated inside its own rows.
                        if (layoutResponse.SpreadColAttributes[c] != null && layoutResponse.Values[r, c] != null && rows.Name != layoutResponse.Values[r, c].ToString())
                        {
                            Column column = new Column();

                            if (c < layoutResponse.SpreadColAttributes.GetLength(0))
                            {
                                SpreadColAttribute colAtt = layoutResponse.SpreadColAttributes[c];
                                if (colAtt != null)
                                {

                                    // Without a dictionary index, the entity comes from row 0 at
                                    // attribute count plus c; with 4 attributes and c 1, that is
                                    // Values[0,5].
                                    if (colAtt.EntityIdx != 0)
                                    {
                                        column.Entity = dd.GetEntity(colAtt.EntityIdx).Extended;
                                    }
                                    else if ((layoutResponse.SpreadColAttributes.GetLength(0) + c) < layoutResponse.Values.GetLength(1) && layoutResponse.Values[0,layoutResponse.SpreadColAttributes.GetLength(0) + c] != null)
                                    {
                                        column.Entity = layoutResponse.Values[0, layoutResponse.SpreadColAttributes.GetLength(0) + c].ToString();
                                    }

                                    column.Name = colAtt.ElementDescription;
                                    column.ColumnType = colAtt.LTVGtype;

                                }

                            }
                            column.Value = layoutResponse.Values[r, c];
                            row.Columns.Add(column);
                        }
                    }
                    // Rows with no Columns are not added, but the RowSet path made for them stays.
                    if (row.Columns.Count > 0)
                    {
                        rows.Rows.Add(row);
                    }
                }
            }
            return rset;
        }

        public static RowSet CreateFlatStructure(LayoutResponse layoutResponse, DataDictionary dd)
        {
            RowSet flatRowSet = new RowSet();
            // Here c indexes grid rows and r indexes grid columns.
            for (int c = 2; c < layoutResponse.Values.GetLength(0); c++)
            {
                Row row = new Row { RowType = layoutResponse.SpreadRowAttributes[c].LTVGtype };
                // Text rows are left out entirely rather than added empty.
                if (layoutResponse.SpreadRowAttributes[c].LTVGtype != LTVGenum.text)
                    {
                        // Every column from 2 on yields a Column, even when its value is null.
                        for (int r = 2; r < layoutResponse.Values.GetLength(1); r++)
                        {
                            Column column = new Column();

                            // Columns beyond the attribute array get no name or type.
                            if (r < layoutResponse.SpreadColAttributes.GetLength(0))
                            {
                                SpreadColAttribute colAtt = layoutResponse.SpreadColAttributes[r];
                                if (colAtt != null)
                                {
                                    if (colAtt.EntityIdx != 0)
                                    {
                                        column.Entity = dd.GetEntity(colAtt.EntityIdx).Extended;
                                    }
                                    // Joins description and heading with " - ", or uses the
                                    // heading alone when there is no description.
                                    column.Name = colAtt.ElementDescription + (string.IsNullOrEmpty(colAtt.ElementDescription) ? "" : " - ") + layoutResponse.SpreadColAttributes[r].ColHeading;
                                    column.ColumnType = colAtt.LTVGtype;
                                }
                            }
                            column.Value = layoutResponse.Values[c, r];
                        // Row 0 supplies the entity only for columns beyond the attribute array.
                        if (column.Entity == null && r >= layoutResponse.SpreadColAttributes.GetLength(0) && layoutResponse.Values[0, r] != null) {
                            column.Entity = layoutResponse.Values[0, r].ToString();
                        }

                            row.Columns.Add(column);
                        }
                        flatRowSet.Rows.Add(row);
                    }
            }
            return flatRowSet;
        }
    }
}
