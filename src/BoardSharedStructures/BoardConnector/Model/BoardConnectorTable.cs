/*
 * Serializable base for a connector table that holds just a name in a backing field.
 */
using System;
using System.Xml.Serialization;


namespace BoardSharedStructures
{
    [Serializable]
    public class BoardConnectorTable
    {
        string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
