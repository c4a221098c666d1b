/*
 * Rewrites a statement so that the table after FROM is qualified as [project:dataset.table],
 * keeping any trailing LIMIT clause.
 */
using System;
using System.Windows.Controls;

namespace BoardSharedStructures.GoogleBigQuery
{
    public class GoogleBigQueryUtils
    {
        public static string GetBigQueryStatement(string statement, string projectId, string datasetId)
        {
            string statementToReturn = "";
            string limitPart = "";
            int limitIndex = statement.LastIndexOf(" LIMIT");
            if (limitIndex > 0)
            {
                limitPart = statement.Substring(limitIndex);
                statement = statement.Substring(0, limitIndex);
            }
            int fromIndex = statement.IndexOf("FROM");
            int tableEnd = statement.IndexOfAny(new[] { ' ', '\t', '\r', '\n' }, fromIndex + 5);
            if (tableEnd < 0)
                tableEnd = statement.Length;
            // Example: "SELECT a FROM t WHERE x LIMIT 5" with p and d gives "SELECT a FROM [p:d.t]
            // WHERE x LIMIT 5". The table name is taken to start five characters after the first
            // uppercase FROM.
            statementToReturn = statement.Substring(0, fromIndex + 5) + "[" + projectId + ":" + datasetId + "." + statement.Substring(fromIndex + 5, tableEnd - (fromIndex + 5)) + "]" + statement.Substring(tableEnd);
            if (limitIndex > 0)
                statementToReturn += limitPart;
            return statementToReturn;
        }
    }
}
