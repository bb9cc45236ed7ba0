/*
 * Gives database tests a session factory for the MySQL tracing database and a helper that saves
 * one entity per transaction. SchemaExport.Create(false, true) drops and recreates every mapped
 * table when the fixture is built, so a test run starts from an empty schema. xUnit builds the
 * fixture once for the Database collection and passes it to each test class in it.
 */
using System;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Driver.MySqlConnector;
using NHibernate.Tool.hbm2ddl;
using TracingDB.Entities;
using Xunit;

namespace TracingDB.Tests
{
    /// <summary>
    /// The tracing database of scripts/start-db.sh, its schema made anew from the library's mappings.
    /// </summary>
    public class DatabaseFixture
    {
        public ISessionFactory Factory { get; }

        public DatabaseFixture()
        {
            var connection = Environment.GetEnvironmentVariable("TRACINGDB_CONNECTION")
                ?? "Server=localhost;Database=tracing;User ID=tracing;Password=tracing";
            Factory = Fluently.Configure()
                .Database(MySQLConfiguration.Standard.ConnectionString(connection).Driver<MySqlConnectorDriver>())
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<Part>())
                .ExposeConfiguration(c => new SchemaExport(c).Create(false, true))
                .BuildSessionFactory();
        }

        /// <summary>
        /// Returns the same entity, whose Id the save has set, so a test can save it and keep using
        /// it in one expression.
        /// </summary>
        public T Save<T>(T entity)
        {
            using (var session = Factory.OpenSession())
            using (var tx = session.BeginTransaction())
            {
                session.Save(entity);
                tx.Commit();
            }
            return entity;
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture> { }
}
