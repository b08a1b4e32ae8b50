/*
 * Resolves a display string for a key by trying a resource lookup first and a database lookup
 * second, both supplied by subclasses through the two abstract methods. The class is a SqlStore,
 * so a subclass's database lookup can use the Connection and Transaction exposed here. The
 * parameterless constructor builds on the "SystemConfiguration" connection string.
 */
using System;
using System.Data.SqlClient;
using System.Threading;

using ValreNex.Utilities;

namespace ValreNex.Internationalization.Database
{
    /// <summary>
    /// Summary description for DisplayStringAccessor.
    /// </summary>
    public abstract class DisplayStringAccessor : SqlStore
    {
        private static string DefaultConnectionString
        {
            get { return Configurator.GetConnectionString("SystemConfiguration"); }
        }

        public SqlConnection Connection
        {
            get { return base.Connection; }
        }

        public SqlTransaction Transaction
        {
            get { return base.Transaction; }
        }

        public DisplayStringAccessor(SqlTransaction transaction)
            : base(transaction) { }
        public DisplayStringAccessor(SqlConnection connection)
            : base(connection) { }
        public DisplayStringAccessor(string connectionString)
            : base(connectionString) { }
        public DisplayStringAccessor() : this(DefaultConnectionString) { }

        /// <summary>
        /// Sets the thread's UI culture from RegionalizationManager before the resource lookup, and
        /// that culture stays on the thread afterwards. Any failure in that step is swallowed. A
        /// null or empty result falls through to GetDisplayTextFromDatabase, and any exception from
        /// that call is replaced by an ApplicationException. A null returned by the database lookup
        /// is passed back as is.
        /// </summary>
        public string GetDisplayText(string key, object[] db_args)
        {
            string result = null;
            try
            {
                Thread.CurrentThread.CurrentUICulture = RegionalizationManager.Instance.UICulture;
                result = GetDisplayTextFromResources(key);
            }
            catch
            {
                // Don't worry about it.  
            }

            if (result == null || result == String.Empty)
            {
                try
                {
                    result = GetDisplayTextFromDatabase(db_args);
                }
                catch
                {
                    throw new ApplicationException(
                        String.Format("Can't find display text in resources or database. key={0}, db_args={1}",
                                      key, db_args));
                }
            }
            return result;
        }

        protected abstract string GetDisplayTextFromResources(string key);
        protected abstract string GetDisplayTextFromDatabase(object[] db_args);
    }
}
