/*
 * BigQuery table with a field list and its own Name, which hides the base Name, so a
 * BoardConnectorTable reference sees a separate, unset value. Fields starts null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace BoardSharedStructures.GoogleBigQuery.Model
{
    [Serializable]
    public class BigQueryTable : BoardConnectorTable
    {
        List<BoardConnectorField> _fields;
        public List<BoardConnectorField> Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
