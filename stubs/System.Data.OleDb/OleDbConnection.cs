// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. "Data Source=" names an SQLite file.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        private string connectionString = "";
        private SqliteConnection inner;

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { this.connectionString = connectionString ?? ""; }

        internal SqliteConnection Inner { get { return inner; } }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; }
        }
        public override string Database { get { return ""; } }
        public override string DataSource
        {
            get
            {
                var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
                object v;
                return b.TryGetValue("Data Source", out v) ? Convert.ToString(v).Trim() : "";
            }
        }
        /// <summary>
        /// ServerVersion here reports the SQLite library version, not the provider version that the
        /// real class returns.
        /// </summary>
        public override string ServerVersion { get { return SqliteConnection.SQLiteVersion; } }
        public override ConnectionState State
        {
            get { return inner != null ? ConnectionState.Open : ConnectionState.Closed; }
        }

        public override void Open()
        {
            if (inner != null) throw new InvalidOperationException("The connection is already open.");
            string path = DataSource;
            if (path == "" || !File.Exists(path))
                throw new OleDbException("Could not find file '" + path + "'.");
            // Mono.Data.Sqlite sets the journal mode on every open ("Delete" unless told), so
            // WAL goes in the connection string: then a reader the code never closes does not
            // block writers on other connections. The busy timeout makes them wait, not fail.
            var b = new SqliteConnectionStringBuilder { DataSource = path, FailIfMissing = true, DefaultTimeout = 5 };
            var c = new SqliteConnection(b.ConnectionString + ";Journal Mode=WAL");
            try
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA busy_timeout=5000";
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e) when (OleDbException.IsDbError(e))
            {
                c.Dispose();
                throw new OleDbException(e);
            }
            inner = c;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (inner == null) return;
            inner.Dispose();
            inner = null;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public new OleDbTransaction BeginTransaction()
        {
            return (OleDbTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        /// <summary>
        /// The isolation level is ignored in this stub, while the real class passes it to the
        /// provider.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (inner == null) throw new InvalidOperationException("BeginTransaction requires an open and available Connection.");
            try
            {
                return new OleDbTransaction(this, inner.BeginTransaction());
            }
            catch (Exception e) when (OleDbException.IsDbError(e))
            {
                throw new OleDbException(e);
            }
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        protected override DbCommand CreateDbCommand() { return new OleDbCommand("", this); }
    }
}
