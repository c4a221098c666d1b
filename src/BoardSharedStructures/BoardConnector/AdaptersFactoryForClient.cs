/*
 * Creates client-side adapters, either from an adapter type value or from the runtime type of a
 * query. Every call builds a fresh adapter paired with a new DefaultSerializeService and a new
 * service of the matching kind. No adapter or service state is shared between calls.
 */
using BoardBaseClasses;
using BoardSharedStructures.BoardConnector.Services;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.Odata;
using BoardSharedStructures.REST;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Yahoo;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    public static class AdaptersFactoryForClient
    {
		/// <summary>
		/// Maps each handled type value to its generator; any other value throws
		/// AdapterNotFoundException naming the value.
		/// </summary>
		public static BoardConnectorAdapter GetAdapter(BoardConnectorExtractionType adapter)
		{
			switch (adapter)
			{
				case BoardConnectorExtractionType.OData:
					return GenerateODataAdapter();
				case BoardConnectorExtractionType.Salesforce:
					return GenerateSalesforceAdapter();
				case BoardConnectorExtractionType.REST:
					return GenerateRESTAdapter();
				case BoardConnectorExtractionType.Yahoo:
					return GenerateYahooAdapter();
				case BoardConnectorExtractionType.GoogleBigQuery:
					return GenerateGoogleBigQueryAdapter();
				default:
					throw new AdapterNotFoundException(Localize.Me("Adapter ") + adapter + " not implemented");
			}
		}

		/// <summary>
		/// Tests the query's runtime type in the order shown and returns on the first match. A null
		/// query matches no check and ends in AdapterNotFoundException, as does a query of any
		/// other type.
		/// </summary>
		public static BoardConnectorAdapter GetAdapter(BoardConnectorQuery query)
		{
			if (query is ODataQuery)
				return GenerateODataAdapter();
			if (query is SalesforceQuery)
				return GenerateSalesforceAdapter();
			if (query is RESTQuery)
				return GenerateRESTAdapter();
			if (query is YahooQuery)
				return GenerateYahooAdapter();
			if (query is GoogleBigQueryQuery)
				return GenerateGoogleBigQueryAdapter();
            throw new AdapterNotFoundException(Localize.Me("Adapter not implemented"));
		}

		/// <summary>
		/// Each generator passes a new service into the adapter constructor, which then sets the
		/// service's DBName and Adapter.
		/// </summary>
		private static ODataAdapter GenerateODataAdapter()
		{
			return new ODataAdapter(new DefaultSerializeService(), new ODataService());
		}

		private static SalesforceAdapter GenerateSalesforceAdapter()
		{
			return new SalesforceAdapter(new DefaultSerializeService(), new SalesforceService());
		}

		private static RESTAdapter GenerateRESTAdapter()
		{
			return new RESTAdapter(new DefaultSerializeService(), new RESTService());
		}

		private static YahooAdapter GenerateYahooAdapter()
		{
			return new YahooAdapter(new DefaultSerializeService(), new YahooService());
		}

		private static GoogleBigQueryAdapter GenerateGoogleBigQueryAdapter()
		{
			return new GoogleBigQueryAdapter(new DefaultSerializeService(), new GoogleBigQueryService());
		}
	}
}
