namespace BoardSharedStructures.Properties
{


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://login.salesforce.com/services/Soap/u/32.0")]
        public string BoardSharedStructures_sforce_SforceService
        {
            get
            {
                return ((string)(this["BoardSharedStructures_sforce_SforceService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Board\\\\DataSet\\\\Log\\\\BoardConnector.log")]
        public string LogPath
        {
            get
            {
                return ((string)(this["LogPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"OData is a standard data access protocol commonly used by on-premise and cloud data
stores to expose data. Several no-SQL databases as well as cloud and on-premise ERPs,
CRM solutions, Financial Accounting solutions and Internet data providers expose an OData
webservice.")]
        public string ODataAdapterDescription
        {
            get
            {
                return ((string)(this["ODataAdapterDescription"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"REST APIs are commonly used by websites and web applications to expose data as live data 
services. For example webservices from Google, Bloomberg, Dun&Bradstreet, Amazon, Twitter, 
Linked-in and many more. Note that such data services be limited or require a subscription.
")]
        public string RESTAdapterDescription
        {
            get
            {
                return ((string)(this["RESTAdapterDescription"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Allows to connect to the following Yahoo data services: 
 - Yahoo Finance : currency exchange rates, stock quotes, market data and more.
 - Yahoo Weather : access weather forecasts and alerts for cities throughout the world. 
 - Yahoo Places : access Longitude and Latitude for cities through the world.")]
        public string YahooAdapterDescription
        {
            get
            {
                return ((string)(this["YahooAdapterDescription"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Connects you to your SalesForce.com data. To define a connection you must have 
a SalesForce.com user account.")]
        public string SalesforceAdapterDescription
        {
            get
            {
                return ((string)(this["SalesforceAdapterDescription"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Allows to access to the Google BigQuery service.

Retrieve data using super-fast, SQL-like queries against append-only tables, using 
the Google's infrastructure. Note that Google BigQuery service requires a user account.")]
        public string GoogleBigQueryAdapterDescription
        {
            get
            {
                return ((string)(this["GoogleBigQueryAdapterDescription"]));
            }
        }
    }
}
