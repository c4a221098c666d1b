/*
 * The connector services for OData, REST, Salesforce, Yahoo and Google BigQuery get their
 * connections, queries, tables and results from delegates passed in by the caller. These tests
 * pass lambdas that return prepared objects. Other tests check that the adapter factory rejects an
 * unknown type, that a SOQL result and OData entries become typed DataTables, and that an EDM
 * model is copied into connector entity sets. The last test covers how query texts are rewritten
 * for each source and for the data reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Xml;
using BoardSharedStructures.BoardConnector.Services;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.Odata;
using BoardSharedStructures.Odata.Model;
using BoardSharedStructures.REST;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Salesforce.Model;
using BoardSharedStructures.sforce;
using BoardSharedStructures.Yahoo;
using Microsoft.OData.Edm;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class ConnectorTests
    {
        [Fact]
        public void ConnectorServicesRunThroughTheDelegatesTheirCallerHandsIn()
        {
            // Connections and queries are in the same order as the services, so item i of each
            // list belongs to service i.
            var connections = new List<BoardConnectorConnection>
            {
                new ODataConnection { ConnectionName = "o" }, new RESTConnection("r"), new SalesforceConnection { ConnectionName = "s" },
                new YahooConnection("y"), new GoogleBigQueryConnection("g"),
            };
            var queries = new List<BoardConnectorQuery>
            {
                new ODataQuery(connections[0], "q", "Products"), new RESTQuery(connections[1], "q", "items"),
                new SalesforceQuery(connections[2], "q", "SELECT Id FROM Account"), new YahooQuery(connections[3], "q", "quotes"),
                new GoogleBigQueryQuery(connections[4], "q", "SELECT a FROM t"),
            };
            var services = new IBoardConnectorCommunicator[] { new ODataService(), new RESTService(), new SalesforceService(), new YahooService(), new GoogleBigQueryService() };
            for (int i = 0; i < services.Length; i++)
            {
                // DBName is the name the delegates receive. The connection delegate returns the
                // list only for "db", so a service that passed any other name would get null.
                services[i].DBName = "db";
                // Each service is handed all five connections and all five queries but keeps only
                // the one of its own kind.
                Assert.Same(connections[i], Assert.Single(services[i].getConnections(db => db == "db" ? connections : null)));
                Assert.Same(queries[i], Assert.Single(services[i].getQueries(db => queries)));
            }

            var odata = (ODataService)services[0];
            var table = new DataTable();
            var done = new ManualResetEvent(false);
            // The delegate returns the table only when it gets this exact query and connection.
            // The service must store the table in TableResult and set the event before
            // ExecuteQuery returns, because WaitOne(0) does not wait.
            odata.ExecuteQuery((ODataConnection)connections[0], (ODataQuery)queries[0], done, (db, a, q, c) => q == queries[0] && c == connections[0] ? table : null);
            Assert.Same(table, odata.TableResult);
            Assert.True(done.WaitOne(0));
            // Login returns the delegate's answer, which is true only if the service passes its
            // DBName and this connection.
            Assert.True(((SalesforceService)services[2]).Login((SalesforceConnection)connections[2], (db, a, c) => db == "db" && c == connections[2]));
        }

        /// <summary>
        /// This query reports adapter type 99, for which no adapter exists, so it exercises the
        /// factory's error path. Its other members only satisfy the abstract base.
        /// </summary>
        private class UnknownQuery : BoardConnectorQuery
        {
            public override BoardConnectorConnection Connection { get; set; }
            public override string Statement { get; set; }
            public override bool IsValid { get { return true; } }
            public override bool IsUsed { get; set; }
            public override string Created { get; set; }
            public override string LastChange { get; set; }
            public override string LastRun { get; set; }
            public override BoardConnectorExtractionType GetAdapterType() { return (BoardConnectorExtractionType)99; }
            public override void StatementForDataReader() { }
        }

        [Fact]
        public void UnknownAdapterTypeOrQueryIsRejected()
        {
            // The factory throws AdapterNotFoundException both for the bare type and for a query
            // reporting that type.
            Assert.Throws<AdapterNotFoundException>(() => AdaptersFactoryForClient.GetAdapter((BoardConnectorExtractionType)99));
            Assert.Throws<AdapterNotFoundException>(() => AdaptersFactoryForClient.GetAdapter(new UnknownQuery()));
        }

        [Fact]
        public void SoqlResultBecomesTypedDataTableAndSelectStarIsExpanded()
        {
            var service = new SalesforceService();
            var connection = new SalesforceConnection { ConnectionName = "sf" };
            // The delegate returns a collection of base tables, and GetAllTables gives it back as
            // TableModel objects, built here from a queryable global describe of Account.
            List<TableModel> tables = service.GetAllTables(connection, (db, a, c) => new ObservableCollection<BoardConnectorTable>
            {
                new TableModel(new DescribeGlobalSObjectResult { name = "Account", queryable = true }),
            });
            Assert.Equal("Account", Assert.Single(tables).Name);

            List<FieldModel> fields = service.GetTableDetails(tables[0], connection, (db, a, t, c) => new ObservableCollection<BoardConnectorField>
            {
                new FieldModel(new Field { name = "Name", type = fieldType.@string }),
                new FieldModel(new Field { name = "Amount", type = fieldType.@double }),
                new FieldModel(new Field { name = "Closed", type = fieldType.boolean }),
            });
            // SELECT * is expanded into the field names in describe order, joined by a comma and a
            // space. A query without * is left as it is, and a blank query becomes empty.
            Assert.Equal("SELECT Name, Amount, Closed FROM Account", service.ExplodeQuery("SELECT * FROM Account", fields));
            Assert.Equal("SELECT Name FROM Account", service.ExplodeQuery("SELECT Name FROM Account", fields));
            Assert.Equal("", service.ExplodeQuery(" ", fields));

            // The second record has no Amount text, which must come out as DBNull rather than as
            // zero.
            var result = new QueryResult
            {
                size = 2,
                records = new[] { Record("Name", "Acme", "Amount", "1500", "Closed", "true"), Record("Name", "Beta", "Amount", null, "Closed", "false") },
            };
            // The table name comes from the records' object type. Each column type follows the
            // describe type (string to string, double to double, boolean to bool), and values are
            // parsed from the element text, so "1500" becomes 1500d.
            DataTable table = result.GenerateDataTable(new ObservableCollection<BoardConnectorField>(fields));

            Assert.Equal("Account", table.TableName);
            Assert.Equal(new[] { typeof(string), typeof(double), typeof(bool) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
            Assert.Equal(new object[] { "Acme", 1500d, true }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Beta", DBNull.Value, false }, table.Rows[1].ItemArray);
            // A default QueryResult, whose records array is null, gives a table with no columns
            // when there are no fields.
            Assert.Equal(0, new QueryResult().GenerateDataTable(new ObservableCollection<BoardConnectorField>()).Columns.Count);
        }

        /// <summary>
        /// The arguments alternate name and value, so the count must be even. A null value leaves
        /// the element empty, which stands for a missing field value.
        /// </summary>
        private static sObject Record(params string[] nameValues)
        {
            var doc = new XmlDocument();
            var elements = new List<XmlElement>();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                XmlElement e = doc.CreateElement(nameValues[i]);
                if (nameValues[i + 1] != null)
                    e.InnerText = nameValues[i + 1];
                elements.Add(e);
            }
            return new sObject { type = "Account", Any = elements.ToArray() };
        }

        [Fact]
        public void ODataEntriesFillADataTableAndAnEdmModelBecomesConnectorTables()
        {
            var entries = new List<IDictionary<string, object>>
            {
                new Dictionary<string, object> { { "Id", 1 }, { "Address", new Dictionary<string, object> { { "City", "Rome" } } } },
                new Dictionary<string, object> { { "Id", 2 }, { "Address", new Dictionary<string, object> { { "City", "Milan" } } } },
            };
            var output = new DataTable();
            var expanded = new ArrayList();
            // The nested Address dictionary is flattened into one column per inner key, named
            // outer - inner, and Address is added to the expanded list.
            ODataUtils.CreateColumns(entries, ref output, ref expanded);

            Assert.Equal(new[] { "Id", "Address - City" }, output.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("Address", Assert.Single(expanded));
            DataColumn city = output.Columns[1];
            foreach (var entry in entries)
            {
                // The flattened column keeps OriginalName and NewColumn in its extended
                // properties, and GetRowValues uses them to read City out of each entry's Address
                // dictionary.
                string value = ODataUtils.GetRowValues(new[] { (string)city.ExtendedProperties["OriginalName"] }, (string)city.ExtendedProperties["NewColumn"], entry, 0);
                // AddRows appends the values as a row in column order. Getting Milan in the second
                // row shows that each row took its own entry's value.
                ODataUtils.AddRows(false, 0, new ArrayList { entry["Id"].ToString(), value }, ref output);
            }
            Assert.Equal("Milan", output.Rows[1]["Address - City"]);

            // This builds a v4 EDM model: Product has an Int32 key, a nullable String property and
            // a navigation to Category. The properties are added to the copied set one by one
            // below.
            var category = new EdmEntityType("NS", "Category");
            category.AddKeys(category.AddStructuralProperty("Id", EdmPrimitiveTypeKind.Int32, false));
            var product = new EdmEntityType("NS", "Product");
            product.AddKeys(product.AddStructuralProperty("Id", EdmPrimitiveTypeKind.Int32, false));
            product.AddStructuralProperty("Name", EdmPrimitiveTypeKind.String, true);
            product.AddUnidirectionalNavigation(new EdmNavigationPropertyInfo { Name = "Category", Target = category, TargetMultiplicity = EdmMultiplicity.One });
            IEdmEntitySet products = new EdmEntityContainer("NS", "Container").AddEntitySet("Products", product);

            EntitySet set = EntitySet.Create(products);
            foreach (IEdmStructuralProperty p in product.DeclaredStructuralProperties())
                set.EntityType.StructuralProperties.Add(EntityTypeStructuralProperty.Create(p));
            foreach (IEdmNavigationProperty p in product.DeclaredNavigationProperties())
                set.EntityType.NavigationProperties.Add(EntityTypeNavigationProperty.Create(p));

            // LoadData places the tables returned by the delegate into the EntitySets of an
            // EntityContainer.
            EntityContainer container = new ODataService().LoadData(new ODataConnection(), (db, a, c) => new ObservableCollection<BoardConnectorTable> { set });
            EntitySet loaded = (EntitySet)Assert.Single(container.EntitySets);
            Assert.Equal("Products", loaded.Name);
            // The copied type name includes the namespace. Each structural property carries its
            // EDM type name and its nullability, so the key shows as Edm.Int32 and not nullable.
            Assert.Equal("NS.Product", loaded.EntityType.Name);
            Assert.Equal(new[] { "Id:Edm.Int32:False", "Name:Edm.String:True" },
                loaded.EntityType.StructuralProperties.Select(p => p.Name + ":" + p.Type + ":" + p.Nullable));
            Assert.All(loaded.EntityType.StructuralProperties, p => Assert.True(p.IsPrimitive));
            // AllProperties lists the structural properties first and then the navigation ones.
            Assert.Equal(new[] { "Id", "Name", "Category" }, loaded.EntityType.AllProperties.Select(p => p.Name));
            Assert.Equal("NS.Category", loaded.EntityType.NavigationProperties[0].Type);
        }

        [Fact]
        public void QueryTextsAreRewrittenForTheSourceAndTheDataReader()
        {
            // The table after FROM is qualified as [project:dataset.table], and a LIMIT clause is
            // kept.
            Assert.Equal("SELECT a FROM [proj:ds.sales] LIMIT 10", GoogleBigQueryUtils.GetBigQueryStatement("SELECT a FROM sales LIMIT 10", "proj", "ds"));
            Assert.Equal("SELECT a FROM [proj:ds.sales]", GoogleBigQueryUtils.GetBigQueryStatement("SELECT a FROM sales", "proj", "ds"));

            var bigQuery = new GoogleBigQueryQuery(null, "q", "SELECT a FROM sales LIMIT 10");
            // For the data reader, the LIMIT clause is removed from the statement.
            bigQuery.StatementForDataReader();
            Assert.Equal("SELECT a FROM sales", bigQuery.Statement);

            var odata = new ODataQuery(null, "q", "Products?$filter=Price gt 5&$top=20");
            // $top is removed together with the & that joins it, whether it comes after or before
            // the other option. GetTableName returns the part before the ?.
            odata.StatementForDataReader();
            Assert.Equal("Products?$filter=Price gt 5", odata.Statement);
            Assert.Equal("Products", ODataUtils.GetTableName(odata.Statement));
            odata = new ODataQuery(null, "q", "Products?$top=20&$select=Name");
            odata.StatementForDataReader();
            Assert.Equal("Products?$select=Name", odata.Statement);

            var soql = new SalesforceQuery(null, "q", "SELECT Id FROM Account LIMIT 5");
            // The LIMIT clause is cut, but the space before it stays in the statement.
            soql.StatementForDataReader();
            Assert.Equal("SELECT Id FROM Account ", soql.Statement);
            // FindTableName returns the word after FROM in upper case and stops before a WHERE
            // clause.
            Assert.Equal("ACCOUNT", soql.Statement.FindTableName());
            Assert.Equal("ACCOUNT", "SELECT Id FROM Account WHERE Name = 'x'".FindTableName());
        }
    }
}
