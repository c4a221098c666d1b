// Stands in for the Salesforce partner SOAP API proxy (BoardSharedStructures.sforce), generated from the partner
// WSDL with wsdl.exe in the original project and not served by any registry. Only the types and members the project
// reads are here: the query result and its records, the field and global object describes, and the result types
// named by the generated *CompletedEventArgs tail kept in src/BoardSharedStructures.cs. No SOAP client: the
// Salesforce service itself is outside and is reached through the delegates handed to SalesforceService.
using System.Xml;

namespace BoardSharedStructures.sforce
{
    /// <summary>A record returned by a SOQL query: its object type and its field elements.</summary>
    public class sObject
    {
        public string type { get; set; }

        public XmlElement[] Any { get; set; }
    }

    /// <summary>Result of a SOQL query.</summary>
    public class QueryResult
    {
        public int size { get; set; }

        public sObject[] records { get; set; }
    }

    /// <summary>Data type of a describe field.</summary>
    public enum fieldType
    {
        @string,
        picklist,
        multipicklist,
        combobox,
        reference,
        base64,
        boolean,
        currency,
        textarea,
        @int,
        @double,
        percent,
        phone,
        id,
        date,
        datetime,
        time,
        url,
        email,
        encryptedstring,
        datacategorygroupreference,
        location,
        address,
        anyType,
    }

    /// <summary>SOAP (xsd) type of a describe field.</summary>
    public enum soapType
    {
    }

    /// <summary>A value of a picklist field.</summary>
    public class PicklistEntry
    {
    }

    /// <summary>Describe of a field of an object.</summary>
    public class Field
    {
        public bool autoNumber { get; set; }
        public int byteLength { get; set; }
        public bool calculated { get; set; }
        public string calculatedFormula { get; set; }
        public bool cascadeDelete { get; set; }
        public bool cascadeDeleteSpecified { get; set; }
        public bool caseSensitive { get; set; }
        public string controllerName { get; set; }
        public bool createable { get; set; }
        public bool custom { get; set; }
        public string defaultValueFormula { get; set; }
        public bool defaultedOnCreate { get; set; }
        public bool dependentPicklist { get; set; }
        public bool dependentPicklistSpecified { get; set; }
        public bool deprecatedAndHidden { get; set; }
        public int digits { get; set; }
        public bool displayLocationInDecimal { get; set; }
        public bool displayLocationInDecimalSpecified { get; set; }
        public bool externalId { get; set; }
        public bool externalIdSpecified { get; set; }
        public bool filterable { get; set; }
        public bool groupable { get; set; }
        public bool htmlFormatted { get; set; }
        public bool htmlFormattedSpecified { get; set; }
        public bool idLookup { get; set; }
        public string inlineHelpText { get; set; }
        public string label { get; set; }
        public int length { get; set; }
        public string name { get; set; }
        public bool nameField { get; set; }
        public bool namePointing { get; set; }
        public bool namePointingSpecified { get; set; }
        public bool nillable { get; set; }
        public bool permissionable { get; set; }
        public PicklistEntry[] picklistValues { get; set; }
        public int precision { get; set; }
        public string[] referenceTo { get; set; }
        public string relationshipName { get; set; }
        public int relationshipOrder { get; set; }
        public bool relationshipOrderSpecified { get; set; }
        public bool restrictedDelete { get; set; }
        public bool restrictedDeleteSpecified { get; set; }
        public bool restrictedPicklist { get; set; }
        public int scale { get; set; }
        public soapType soapType { get; set; }
        public bool sortable { get; set; }
        public bool sortableSpecified { get; set; }
        public fieldType type { get; set; }
        public bool unique { get; set; }
        public bool updateable { get; set; }
        public bool writeRequiresMasterRead { get; set; }
        public bool writeRequiresMasterReadSpecified { get; set; }
    }

    /// <summary>Describe of an object in the global describe.</summary>
    public class DescribeGlobalSObjectResult
    {
        public bool activateable { get; set; }
        public bool createable { get; set; }
        public bool custom { get; set; }
        public bool customSetting { get; set; }
        public bool deletable { get; set; }
        public bool deprecatedAndHidden { get; set; }
        public bool feedEnabled { get; set; }
        public string keyPrefix { get; set; }
        public string label { get; set; }
        public string labelPlural { get; set; }
        public bool layoutable { get; set; }
        public bool mergeable { get; set; }
        public string name { get; set; }
        public bool queryable { get; set; }
        public bool replicateable { get; set; }
        public bool retrieveable { get; set; }
        public bool searchable { get; set; }
        public bool triggerable { get; set; }
        public bool undeletable { get; set; }
        public bool updateable { get; set; }
    }

    public class UndeleteResult
    {
    }

    public class EmptyRecycleBinResult
    {
    }

    public class LeadConvertResult
    {
    }

    public class SendEmailResult
    {
    }

    public class PerformQuickActionResult
    {
    }

    public class DescribeQuickActionResult
    {
    }

    public class DescribeAvailableQuickActionResult
    {
    }

    public class QuickActionTemplateResult
    {
    }
}
