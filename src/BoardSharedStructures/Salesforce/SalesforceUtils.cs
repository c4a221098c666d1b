using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BoardSharedStructures.Salesforce.Model;
using BoardSharedStructures.sforce;

namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// Utils for Salesforce service
    /// </summary>
    public static class SalesforceUtils
    {
        #region QueryResult

        /// <summary>
        /// Extracts the table from the statement. Called in REST Core Service
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FindTableName(this string str)
        {
            // The search for "FROM " is case-insensitive only because of this invariant
            // upper-casing, so the returned name is always upper-case.
            str = str.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            var index = str.IndexOf("FROM ");
            // "select Id from Account where x" gives "ACCOUNT": the first whitespace-separated
            // word after "FROM ". An empty string is returned when there is no "FROM " or nothing
            // follows it.
            return (index < 0 || str.Length <= index + 5 ? string.Empty : str.Substring(index + 5).Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty);
        }

        /// <summary>
        /// Get table name from query result
        /// </summary>
        /// <param name="qr"></param>
        /// <returns></returns>
        public static string GetTableName(this QueryResult qr) {
            // The name is taken from the first record; an empty result gives an empty string.
            return (qr.size <= 0 ? string.Empty : qr.records[0].type);
        }

        /// <summary>
        /// Get string array of fields name from query result
        /// </summary>
        /// <param name="qr"></param>
        /// <returns></returns>
        public static string[] GetFieldsName(this QueryResult qr) {
            // No records gives null, not an empty array, so callers must check for null before
            // iterating.
            if (qr.size <= 0) {
                return null;
            }

            // Column names come from the first record only, so every record is expected to carry
            // the same elements in the same order.
            var arrFields = new string[qr.records[0].Any.Length];
            for (var i = 0; i < qr.records[0].Any.Length; i++) {
                arrFields[i] = qr.records[0].Any[i].LocalName;
            }

            return arrFields;
        }

        /// <summary>
        /// Generate datatable from result of service query
        /// </summary>
        /// <param name="qr">result of service query</param>
        /// <param name="tableDetail">list of table fields information</param>
        /// <returns></returns>
        public static DataTable GenerateDataTable(this QueryResult qr, ObservableCollection<BoardConnectorField> tableDetail)
        {
            //query result is empty
            var dataTable = new DataTable(qr.GetTableName());
            // An empty result gives a table with an empty name and no columns.
            if (qr.size <= 0) {
                return dataTable;
            }

            //convert object collection to field model list
            var allFields = new ObservableCollection<FieldModel>();
            // Every entry of tableDetail is expected to be a FieldModel; any other entry becomes
            // null here.
            tableDetail.ToList().ForEach(f => { allFields.Add(f as FieldModel); });

            //generating datatable data
            var fields = qr.GetFieldsName();
            foreach (var field in fields)
            {
                // First throws when no entry matches, so tableDetail must describe every returned
                // field, matched by case-sensitive name.
                var type = allFields.First(t => t.Name.Equals(field)).Type.ToFrameworkType();
                var column = new DataColumn(field, type);
                dataTable.Columns.Add(column);
            }

            for (var i = 0; i < qr.records.Count(); i++) {
                // A record with more elements than the table has columns makes Rows.Add throw.
                var values = new object[qr.records[i].Any.Length];
                for (var j = 0; j < qr.records[i].Any.Length; j++) {
                    // An empty element is passed as null, not as empty text. Other values stay
                    // text until the row is added, where they are converted to the column type, so
                    // text that does not convert makes Rows.Add throw.
                    values[j] = qr.records[i].Any[j].IsEmpty ? null : qr.records[i].Any[j].InnerText;
                }
                dataTable.Rows.Add(values);
            }

            return dataTable;
        }

        /// <summary>
        /// Soap type to framework type
        /// </summary>
        /// <param name="sfType"></param>
        /// <returns></returns>
        public static System.Type ToFrameworkType(this fieldType sfType)
        {
            switch (sfType)
            {
                // currency and percent are listed with the text types below, so they keep their
                // text instead of becoming Double.
                case fieldType.@double:
                    return typeof(System.Double);
                case fieldType.@int:
                    return typeof(System.Int32);
                case fieldType.@string:
                case fieldType.address:
                case fieldType.anyType:
                case fieldType.base64:
                case fieldType.combobox:
                case fieldType.currency:
                case fieldType.datacategorygroupreference:
                case fieldType.email:
                case fieldType.encryptedstring:
                case fieldType.id:
                case fieldType.location:
                case fieldType.multipicklist:
                case fieldType.percent:
                case fieldType.phone:
                case fieldType.picklist:
                case fieldType.reference:
                case fieldType.textarea:
                case fieldType.url:
                    return typeof(System.String);
                case fieldType.boolean:
                    return typeof(System.Boolean);
                case fieldType.date:
                // date, datetime and time all become DateTime.
                case fieldType.datetime:
                case fieldType.time:
                    return typeof(System.DateTime);
            }

            // Types not listed fall back to String.
            return typeof (System.String);
        }
        #endregion
    }
}
