/*
 * BigQuery field record whose own Name and Type, backed by private fields, hide the base Type. A
 * BoardConnectorField reference therefore reads the base value.
 */
using System;
using System.Xml.Serialization;

namespace BoardSharedStructures.GoogleBigQuery.Model
{
    [Serializable]
    public class BigQueryField : BoardConnectorField
    {
        string _name;
        string _type;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
