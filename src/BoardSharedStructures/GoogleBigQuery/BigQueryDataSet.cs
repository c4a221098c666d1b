/*
 * Serializable BigQuery dataset node that pairs a name with an observable collection of its
 * tables. Neither field is initialized, so Tables is null until a caller assigns it.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace BoardSharedStructures.GoogleBigQuery.Model
{
    [Serializable]
    public class BigQueryDataSet
    {
        string _name;
        ObservableCollection<BigQueryTable> _tables;

        public ObservableCollection<BigQueryTable> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
