/*
 * Wraps one Salesforce object from a global describe result as a BoardConnectorTable, copying its
 * capability flags and names and carrying a list of FieldModel entries. The constructor fills only
 * the table-level members and starts Fields as an empty list, so FieldsCount is 0 until entries
 * are added. ToString renders the table-level members for display, one line each.
 */
using BoardSharedStructures.sforce;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures.Salesforce.Model
{
    /// <summary>
    /// Table model object
    /// </summary>
    [Serializable]
    public class TableModel : BoardConnectorTable
    {
        public bool Activateable { get; set; }

        public bool Createable { get; set; }

        public bool Custom { get; set; }

        public bool CustomSetting { get; set; }

        public bool Deletable { get; set; }

        public bool DeprecatedAndHidden { get; set; }

        public bool FeedEnabled { get; set; }

        public string KeyPrefix { get; set; }

        public string Label { get; set; }

        public string LabelPlural { get; set; }

        public bool Layoutable { get; set; }

        public bool Mergeable { get; set; }

        public string Name { get; set; }

        public bool Queryable { get; set; }

        public bool Replicateable { get; set; }

        public bool Retrieveable { get; set; }

        public bool Searchable { get; set; }

        public bool Triggerable { get; set; }

        public bool Undeletable { get; set; }

        public bool Updateable { get; set; }

        /// <summary>
        /// Replaceable through its public setter; FieldsCount counts whatever list is current, and
        /// a null list makes FieldsCount throw ArgumentNullException from Enumerable.Count.
        /// </summary>
        public List<FieldModel> Fields { get; set; }

        public int FieldsCount
        {
            // On a List this returns the list's Count, so with three FieldModel entries added it
            // gives 3.
            get { return Fields.Count(); }
        }

        /// <summary>
        /// cast object constructor
        /// </summary>
        /// <param name="table">table returner from service call</param>
        public TableModel(DescribeGlobalSObjectResult table)
        {
            // Copies only table-level values, one to one from DescribeGlobalSObjectResult; a null
            // table throws NullReferenceException here before anything is set.
            this.Activateable = table.activateable;
            this.Createable = table.createable;
            this.Custom = table.custom;
            this.CustomSetting = table.customSetting;
            this.Deletable = table.deletable;
            this.DeprecatedAndHidden = table.deprecatedAndHidden;
            this.FeedEnabled = table.feedEnabled;
            this.KeyPrefix = table.keyPrefix;
            this.Label = table.label;
            this.LabelPlural = table.labelPlural;
            this.Layoutable = table.layoutable;
            this.Mergeable = table.mergeable;
            this.Name = table.name;
            this.Queryable = table.queryable;
            this.Replicateable = table.replicateable;
            this.Retrieveable = table.retrieveable;
            this.Searchable = table.searchable;
            this.Triggerable = table.triggerable;
            this.Undeletable = table.undeletable;
            this.Updateable = table.updateable;
            // An empty list keeps FieldsCount at 0 for a freshly built model instead of failing.
            this.Fields = new List<FieldModel>();
        }

        /// <summary>
        /// Header, blank line, then one "Name: value" line per table member in declaration order;
        /// CustomSetting and the Fields list are not part of the text, and the result ends with a
        /// newline.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();

            str.AppendLine($"Table' {Name}' details");
            str.AppendLine();
            str.AppendLine("Activateable: " + Activateable);
            str.AppendLine("Createable: " + Createable);
            str.AppendLine("Custom: " + Custom);
            str.AppendLine("Deletable: " + Deletable);
            str.AppendLine("DeprecatedAndHidden: " + DeprecatedAndHidden);
            str.AppendLine("FeedEnabled: " + FeedEnabled);
            str.AppendLine("KeyPrefix: " + KeyPrefix);
            str.AppendLine("Label: " + Label);
            str.AppendLine("LabelPlural: " + LabelPlural);
            str.AppendLine("Layoutable: " + Layoutable);
            str.AppendLine("Mergeable: " + Mergeable);
            str.AppendLine("Name: " + Name);
            str.AppendLine("Queryable: " + Queryable);
            str.AppendLine("Replicateable: " + Replicateable);
            str.AppendLine("Retrieveable: " + Retrieveable);
            str.AppendLine("Searchable: " + Searchable);
            str.AppendLine("Triggerable: " + Triggerable);
            str.AppendLine("Undeletable: " + Undeletable);
            str.AppendLine("Updateable: " + Updateable);

            return str.ToString();
        }
    }
}
