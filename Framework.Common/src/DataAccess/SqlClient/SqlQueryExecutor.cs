/*
 * Registers a QueryExecutor backed by SqlQueryClientFactory under both query executor interfaces.
 * SetStorageConfiguration rejects null and hands the configuration to that factory, which then
 * skips its lazy ObjectFactory lookup. If Factory is not a SqlQueryClientFactory, the call does
 * nothing.
 */
using System;
using Framework.Common.Factory;

namespace Framework.Common.DataAccess.SqlClient
{
    [FactoryProductionTarget(typeof(IQueryExecutor))]
    [FactoryProductionTarget(typeof(IConfigurableQueryExecutor))]
    public class SqlQueryExecutor : QueryExecutor
    {
        public SqlQueryExecutor()
            : base(new SqlQueryClientFactory())
        {
        }

        public override void SetStorageConfiguration(IStorageConfiguration storageConfiguration)
        {
            if (storageConfiguration == null)
            {
                throw new ArgumentNullException("storageConfiguration");
            }

            var factory = Factory as SqlQueryClientFactory;
            if (factory != null)
            {
                factory.StorageConfiguration = storageConfiguration;
            }
        }
    }
}
