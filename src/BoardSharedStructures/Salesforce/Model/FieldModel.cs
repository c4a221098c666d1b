/*
 * Holds one Salesforce field description as a BoardConnectorField, copied member by member from an
 * sforce Field so the rest of the connector can handle it through the shared base type. The single
 * constructor reads every member from the source in one pass and derives nothing.
 * SalesforceUtils.GenerateDataTable later casts a table's fields back to FieldModel, finds each
 * result column by Name and turns Type into a .NET column type through ToFrameworkType. ToString
 * renders the same members as one "Label: value" line each, for display.
 */
using BoardSharedStructures.sforce;
using System;

namespace BoardSharedStructures.Salesforce.Model
{
    /// <summary>
    /// Field model object
    /// </summary>
    [Serializable]
    public class FieldModel : BoardConnectorField
    {
        /// <summary>
        /// Plain auto-properties, all set once by the constructor; nothing here validates or
        /// converts a value, so each one holds exactly what the source Field held.
        /// </summary>
        public bool AutoNumber { get; set; }
        public int ByteLength { get; set; }
        public bool Calculated { get; set; }
        public string CalculatedFormula { get; set; }
        public bool CascadeDelete { get; set; }
        /// <summary>
        /// Each ...Specified flag here and below is copied next to the value it names, so the two
        /// halves of every pair stay exactly as the source had them and should be read together.
        /// </summary>
        public bool CascadeDeleteSpecified { get; set; }
        public bool CaseSensitive { get; set; }
        public string ControllerName { get; set; }
        public bool Createable { get; set; }
        public bool Custom { get; set; }
        public bool DefaultedOnCreate { get; set; }
        public string DefaultValueFormula { get; set; }
        public bool DependentPicklist { get; set; }
        public bool DependentPicklistSpecified { get; set; }
        public bool DeprecatedAndHidden { get; set; }
        public int Digits { get; set; }
        public bool DisplayLocationInDecimal { get; set; }
        public bool DisplayLocationInDecimalSpecified { get; set; }
        public bool ExternalId { get; set; }
        public bool ExternalIdSpecified { get; set; }
        public bool Filterable { get; set; }
        public bool Groupable { get; set; }
        public bool HtmlFormatted { get; set; }
        public bool HtmlFormattedSpecified { get; set; }
        public bool IdLookup { get; set; }
        public string InlineHelpText { get; set; }
        public string Label { get; set; }
        public int Length { get; set; }
        /// <summary>
        /// Match key for GenerateDataTable, which compares each result column's XML local name to
        /// this with case-sensitive Equals; First throws if no field in the table detail has a
        /// matching Name.
        /// </summary>
        public string Name { get; set; }
        public bool NameField { get; set; }
        public bool NamePointing { get; set; }
        public bool NamePointingSpecified { get; set; }
        public bool Nillable { get; set; }
        public bool Permissionable { get; set; }
        /// <summary>
        /// Assigned from the source array reference, not a copy, so this model and the source Field
        /// share the same PicklistEntry array and its entries.
        /// </summary>
        public PicklistEntry[] PicklistValues { get; set; }
        public int Precision { get; set; }
        /// <summary>
        /// Also shares the source array reference; ToString formats it through the FriendyToString
        /// extension.
        /// </summary>
        public string[] ReferenceTo { get; set; }
        public string RelationshipName { get; set; }
        public int RelationshipOrder { get; set; }
        public bool RelationshipOrderSpecified { get; set; }
        public bool RestrictedDelete { get; set; }
        public bool RestrictedDeleteSpecified { get; set; }
        public bool RestrictedPicklist { get; set; }
        public int Scale { get; set; }
        /// <summary>
        /// Not read by GenerateDataTable; only Type below decides the DataTable column type.
        /// </summary>
        public soapType SoapType { get; set; }
        public bool Sortable { get; set; }
        public bool SortableSpecified { get; set; }
        /// <summary>
        /// GenerateDataTable maps this through ToFrameworkType: for example double becomes Double,
        /// int becomes Int32, boolean becomes Boolean, date, datetime and time become DateTime, and
        /// string, id, picklist and any value not listed fall back to String.
        /// </summary>
        public fieldType Type { get; set; }
        public bool Unique { get; set; }
        public bool Updateable { get; set; }
        public bool WriteRequiresMasterRead { get; set; }
        public bool WriteRequiresMasterReadSpecified { get; set; }

        /// <summary>
        /// Cast object constructor
        /// </summary>
        /// <param name="field"></param>
        public FieldModel(Field field)
        {
            // Copies in declaration order; strings and arrays take the source references as they
            // are, so nulls pass through unchanged, and a null field throws NullReferenceException
            // at this first read before any member is set.
            this.AutoNumber = field.autoNumber;
            this.ByteLength = field.byteLength;
            this.Calculated = field.calculated;
            this.CalculatedFormula = field.calculatedFormula;
            this.CascadeDelete = field.cascadeDelete;
            this.CascadeDeleteSpecified = field.cascadeDeleteSpecified;
            this.CaseSensitive = field.caseSensitive;
            this.ControllerName = field.controllerName;
            this.Createable = field.createable;
            this.Custom = field.custom;
            this.DefaultedOnCreate = field.defaultedOnCreate;
            this.DefaultValueFormula = field.defaultValueFormula;
            this.DependentPicklist = field.dependentPicklist;
            this.DependentPicklistSpecified = field.dependentPicklistSpecified;
            this.DeprecatedAndHidden = field.deprecatedAndHidden;
            this.Digits = field.digits;
            this.DisplayLocationInDecimal = field.displayLocationInDecimal;
            this.DisplayLocationInDecimalSpecified = field.displayLocationInDecimalSpecified;
            this.ExternalId = field.externalId;
            this.ExternalIdSpecified = field.externalIdSpecified;
            this.Filterable = field.filterable;
            this.Groupable = field.groupable;
            this.HtmlFormatted = field.htmlFormatted;
            this.HtmlFormattedSpecified = field.htmlFormattedSpecified;
            this.IdLookup = field.idLookup;
            this.InlineHelpText = field.inlineHelpText;
            this.Label = field.label;
            this.Length = field.length;
            this.Name = field.name;
            this.NameField = field.nameField;
            this.NamePointing = field.namePointing;
            this.NamePointingSpecified = field.namePointingSpecified;
            this.Nillable = field.nillable;
            this.Permissionable = field.permissionable;
            this.PicklistValues = field.picklistValues;
            this.Precision = field.precision;
            this.ReferenceTo = field.referenceTo;
            this.RelationshipName = field.relationshipName;
            this.RelationshipOrder = field.relationshipOrder;
            this.RelationshipOrderSpecified = field.relationshipOrderSpecified;
            this.RestrictedDelete = field.restrictedDelete;
            this.RestrictedDeleteSpecified = field.restrictedDeleteSpecified;
            this.RestrictedPicklist = field.restrictedPicklist;
            this.Scale = field.scale;
            this.SoapType = field.soapType;
            this.Sortable = field.sortable;
            this.SortableSpecified = field.sortableSpecified;
            this.Type = field.type;
            this.Unique = field.unique;
            this.Updateable = field.updateable;
            this.WriteRequiresMasterRead = field.writeRequiresMasterRead;
            this.WriteRequiresMasterReadSpecified = field.writeRequiresMasterReadSpecified;
        }

        public override string ToString()
        {
            // Builds a header, a blank line, then one "Name: value" line per member in declaration
            // order; bools print as True or False, enums by their member name, and a null string
            // leaves nothing after the colon.
            var str = new System.Text.StringBuilder();

            // The header shows Name, which appears again among the member lines below.
            str.AppendLine($"Field' {Name}' details");
            str.AppendLine();
            str.AppendLine("AutoNumber: " + AutoNumber);
            str.AppendLine("ByteLength: " + ByteLength);
            str.AppendLine("Calculated: " + Calculated);
            str.AppendLine("CalculatedFormula: " + CalculatedFormula);
            str.AppendLine("CascadeDelete: " + CascadeDelete);
            str.AppendLine("CascadeDeleteSpecified: " + CascadeDeleteSpecified);
            str.AppendLine("CaseSensitive: " + CaseSensitive);
            str.AppendLine("ControllerName: " + ControllerName);
            str.AppendLine("Createable: " + Createable);
            str.AppendLine("Custom: " + Custom);
            str.AppendLine("DefaultedOnCreate: " + DefaultedOnCreate);
            str.AppendLine("DefaultValueFormula: " + DefaultValueFormula);
            str.AppendLine("DependentPicklist: " + DependentPicklist);
            str.AppendLine("DependentPicklistSpecified: " + DependentPicklistSpecified);
            str.AppendLine("DeprecatedAndHidden: " + DeprecatedAndHidden);
            str.AppendLine("Digits: " + Digits);
            str.AppendLine("DisplayLocationInDecimal: " + DisplayLocationInDecimal);
            str.AppendLine("DisplayLocationInDecimalSpecified: " + DisplayLocationInDecimalSpecified);
            str.AppendLine("ExternalId: " + ExternalId);
            str.AppendLine("ExternalIdSpecified: " + ExternalIdSpecified);
            str.AppendLine("Filterable: " + Filterable);
            str.AppendLine("Groupable: " + Groupable);
            str.AppendLine("HtmlFormatted: " + HtmlFormatted);
            str.AppendLine("HtmlFormattedSpecified: " + HtmlFormattedSpecified);
            str.AppendLine("IdLookup: " + IdLookup);
            str.AppendLine("InlineHelpText: " + InlineHelpText);
            str.AppendLine("Label: " + Label);
            str.AppendLine("Length: " + Length);
            str.AppendLine("Name: " + Name);
            str.AppendLine("NameField: " + NameField);
            str.AppendLine("NamePointing: " + NamePointing);
            str.AppendLine("NamePointingSpecified: " + NamePointingSpecified);
            str.AppendLine("Nillable: " + Nillable);
            str.AppendLine("Permissionable: " + Permissionable);
            str.AppendLine("PicklistValues: " + PicklistValues);
            str.AppendLine("Precision: " + Precision);
            str.AppendLine("ReferenceTo: " + ReferenceTo.FriendyToString());
            str.AppendLine("RelationshipName: " + RelationshipName);
            str.AppendLine("RelationshipOrder: " + RelationshipOrder);
            str.AppendLine("RelationshipOrderSpecified: " + RelationshipOrderSpecified);
            str.AppendLine("RestrictedDelete: " + RestrictedDelete);
            str.AppendLine("RestrictedDeleteSpecified: " + RestrictedDeleteSpecified);
            str.AppendLine("RestrictedPicklist: " + RestrictedPicklist);
            str.AppendLine("Scale: " + Scale);
            str.AppendLine("SoapType: " + SoapType);
            str.AppendLine("Sortable: " + Sortable);
            str.AppendLine("SortableSpecified: " + SortableSpecified);
            str.AppendLine("Type: " + Type);
            str.AppendLine("Unique: " + Unique);
            str.AppendLine("Updateable: " + Updateable);
            str.AppendLine("WriteRequiresMasterRead: " + WriteRequiresMasterRead);
            str.AppendLine("WriteRequiresMasterReadSpecified: " + WriteRequiresMasterReadSpecified);

            // Every line, including the last, was added with AppendLine, so the returned text ends
            // with a newline.
            return str.ToString();
        }
    }
}
