using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;

namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// Helpers that flatten OData entries into a DataTable, plus checks for numeric text boxes.
    /// </summary>
    public class ODataUtils
    {
        /// <summary>
        ///  Validate string as number
        /// </summary>
        /// <param name="text">The input data</param>
        /// <returns>The value of Validity</returns>
        public static bool ValidateStringAsNumber(string text)
        {
            // Only the Int32 range passes. Null, empty text, decimals and out-of-range values give
            // false.
            int numData = 0;
            return int.TryParse(text, out numData);
        }

        /// <summary>
        /// Restore the previous data if the text is not valid.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Text change event</param>
        public static void isTextPasteValid(object sender, TextChangedEventArgs e)
        {
            // The sender must be a TextBox. If the whole text does not parse as an int, the
            // characters inserted by the first change are removed. Setting Text raises TextChanged
            // again, so this runs once more on the result.
            TextBox txt = sender as TextBox;
            int number = -1;
            if (!int.TryParse(txt.Text, out number))
            {
                // A pure deletion has AddedLength 0, so nothing is removed. An empty box also
                // fails to parse and stays empty.
                TextChange change = e.Changes.ElementAt(0);
                int count = change.AddedLength;
                int offset = change.Offset;
                txt.Text = txt.Text.Remove(offset, count);
            }
        }

        /// <summary>
        /// Creats columns
        /// </summary>
        /// <param name="entries">List of data to expand</param>
        /// <param name="output">The result output</param>
        /// <param name="columnExpanded">Columns that are expanded</param>
        public static void CreateColumns(IEnumerable<IDictionary<string, object>> entries, ref DataTable output, ref ArrayList columnExpanded)
        {
            // Adds a column for each new key across all entries. A key that already exists but now
            // holds a value whose type declares nested types is dropped and re-added through
            // AddColumn so it can expand. Exceptions are swallowed, and columns added before the
            // failure stay.
            try
            {
                foreach (var item in entries)
                {
                    foreach (var key in item.Keys)
                    {
                        if (output.Columns.Contains(key) == false)
                        {
                            AddColumn(ref output, item, key, key, ref columnExpanded);
                        }
                        else if (item[key] != null && item[key].GetType().GetNestedTypes().Count() > 0)
                        {
                            output.Columns.Remove(key);
                            AddColumn(ref output, item, key, key, ref columnExpanded);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Adds the columns to the outputdatatable provided.
        /// </summary>
        /// <param name="output">The result which the all data will be added</param>
        /// <param name="item">The ODATA data to add</param>
        /// <param name="key">The key used to access the item data</param>
        /// <param name="columnName">The columnName to be added</param>
        /// <param name="columnExpanded">The ArrayList containing the columns that are expanded</param>
        private static void AddColumn(ref DataTable output, IDictionary<string, object> item, string key, string columnName, ref ArrayList columnExpanded)
        {
            // Flattens values whose runtime type declares nested types into columns named with " -
            // " between levels. For example, key "Address" holding "City" gives the column
            // "Address - City" with OriginalName "Address" and NewColumn "City". Expanded keys go
            // into columnExpanded so their plain column is not added later. Errors are swallowed.
            try
            {
                if (item[key] != null && item[key].GetType().GetNestedTypes().Count() > 0)
                {
                    if (columnExpanded.Contains(key) == false)
                    {
                        columnExpanded.Add(key);
                    }

                    // An expandable value must enumerate as key/value pairs or as dictionaries.
                    // Any other item fails on the cast below.
                    foreach (var prop in (IEnumerable)item[key])
                    {
                        if (prop is KeyValuePair<string, object>)
                        {
                            KeyValuePair<string, object> kvPair = (KeyValuePair<string, object>)prop;

                            if (output.Columns.Contains(key + " - " + kvPair.Key) == false)
                            {
                                // A pair whose own value is expandable recurses with three-part
                                // names, and no column is added for the pair itself.
                                if (kvPair.Value != null && kvPair.Value.GetType().GetNestedTypes().Count() > 0)
                                {
                                    foreach (var kvProp in (IDictionary<string, object>)kvPair.Value)
                                    {
                                        AddColumn(ref output, (IDictionary<string, object>)kvPair.Value, kvProp.Key, key + " - " + kvPair.Key + " - " + kvProp.Key, ref columnExpanded);
                                    }
                                    continue;
                                }
                                output.Columns.Add(key + " - " + kvPair.Key);
                                output.Columns[output.Columns.Count - 1].ExtendedProperties.Add("OriginalName", key.ToString());
                                output.Columns[output.Columns.Count - 1].ExtendedProperties.Add("NewColumn", kvPair.Key.ToString());
                            }
                        }
                        else
                        {
                            var nestedDict = prop as IDictionary<string, object>;
                            foreach (var p in nestedDict.Keys)
                            {
                                AddColumn(ref output, nestedDict, p, key + " - " + p, ref columnExpanded);
                            }
                        }
                    }
                }
                else
                {
                    if (output.Columns.Contains(columnName) == false)
                    {
                        // key differs from columnName only in nested calls. In that case the
                        // metadata is taken back out of the joined name.
                        if (key != columnName)
                        {
                            output.Columns.Add(columnName);
                            // Splits on every '-', so the parts keep their spaces and a hyphen
                            // inside a name adds extra parts. Example: "Address - City" gives
                            // OriginalName "Address " and NewColumn " City".
                            string[] splittedColumns = columnName.Split('-');
                            string OrigName = "";
                            for (int i = 0; i < splittedColumns.Length - 2; i++)
                            {
                                OrigName += splittedColumns[i] + " - ";
                            }
                            OrigName += splittedColumns[splittedColumns.Length - 2];
                            output.Columns[output.Columns.Count - 1].ExtendedProperties.Add("OriginalName", OrigName);
                            output.Columns[output.Columns.Count - 1].ExtendedProperties.Add("NewColumn", splittedColumns[splittedColumns.Length - 1]);
                        }
                        else if (!columnExpanded.Contains(columnName))
                        {
                            output.Columns.Add(columnName);
                        }
                    }


                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the row values.
        /// </summary>
        /// <param name="columnsNameHierarchy">Array of strings containing the value hierarchy to search on dictionary</param>
        /// <param name="valueName">Name of value to be retrieved</param>
        /// <param name="item">Dictionary being searched</param>
        /// <param name="index">Current index on the columnsNameHierarchy array</param>
        /// <returns>The value</returns>
        public static string GetRowValues(string[] columnsNameHierarchy, string valueName, IDictionary<string, object> item, int index)
        {
            // Follows columnsNameHierarchy from index, treating each trimmed entry as a key to a
            // nested dictionary, then returns the trimmed valueName entry of the last level as
            // text. Example: ["Address"] with "City" reads item["Address"]["City"]. A null item,
            // missing key or null value gives "".
            string toReturn = "";
            try
            {
                if (item != null)
                {
                    var dictionaryValue = item[columnsNameHierarchy[index].Trim()] as IDictionary<string, object>;
                    if (index == (columnsNameHierarchy.Length - 1))
                    {
                        toReturn = dictionaryValue[valueName.Trim()].ToString();
                    }
                    else
                    {
                        index = index + 1;
                        toReturn = GetRowValues(columnsNameHierarchy, valueName, dictionaryValue, index);
                    }
                }
            }
            catch (Exception)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Adds the rows to the output
        /// </summary>
        /// <param name="duplicateRows">True if the method should duplicate the row</param>
        /// <param name="numberRowsDuplicate">The number of rows to duplicate</param>
        /// <param name="rowValues">An ArrayList containing the values of the rows to be added</param>
        /// <param name="output">A Datatable containing the result</param>
        public static void AddRows(bool duplicateRows, int numberRowsDuplicate, ArrayList rowValues, ref DataTable output)
        {
            // With duplicateRows set, adds numberRowsDuplicate rows. Each ArrayList entry supplies
            // its j-th element (null becomes ""), and every other entry repeats in each row.
            // Example: [1, [a, b]] with 2 gives rows (1, a) and (1, b). A sub-list shorter than
            // the count throws, ending the loop while the rows already added stay.
            try
            {

                if (duplicateRows)
                {
                    for (int j = 0; j < numberRowsDuplicate; j++)
                    {
                        ArrayList localArraylist = new ArrayList();
                        foreach (var item in rowValues)
                        {
                            if (item is ArrayList)
                            {
                                ArrayList subArray = item as ArrayList;
                                if (subArray.ToArray()[j] != null)
                                {
                                    localArraylist.Add(subArray.ToArray()[j].ToString());
                                }
                                else
                                {
                                    localArraylist.Add("");
                                }
                            }
                            else
                            {
                                localArraylist.Add(item);
                            }
                        }
                        // Values are placed in column order. More values than columns throws, and
                        // the exception is swallowed.
                        output.Rows.Add(localArraylist.ToArray());
                    }
                }
                else
                {
                    output.Rows.Add(rowValues.ToArray());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the table name from the OData Query
        /// </summary>
        /// <param name="query">The query to get the table name</param>
        /// <returns>The table name</returns>
        public static string GetTableName(string query)
        {
            // Returns the part before '?', or null for null or empty input. Example:
            // "Orders?$top=5" gives "Orders". A '?' at index 0 returns the whole query.
            return !string.IsNullOrEmpty(query) ? query.IndexOf('?') > 0 ? query.Substring(0, query.IndexOf('?')) : query : null;
        }
    }
}
