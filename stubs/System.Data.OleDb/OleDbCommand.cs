// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. Each execution translates the Access SQL,
// binds the parameters by position and runs it as a fresh SQLite command.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        private string commandText = "";
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { CommandType = CommandType.Text; CommandTimeout = 30; UpdatedRowSource = UpdateRowSource.None; }
        public OleDbCommand(string cmdText) : this() { CommandText = cmdText; }
        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText) { Connection = connection; }

        public override string CommandText { get { return commandText; } set { commandText = value ?? ""; } }
        // StoredProcedure runs the text as it is (the code passes SQL text either way).
        public override CommandType CommandType { get; set; }
        /// <summary>
        /// CommandTimeout is only stored in this stub and never given to the SQLite command; the
        /// real OleDbCommand passes it to the provider.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return parameters; } }

        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        /// <summary>
        /// Cancel does nothing in this stub; the real class asks the provider to stop the running
        /// command.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Prepare does nothing here; the real class prepares the statement on the provider and
        /// throws when the connection is not open.
        /// </summary>
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            try
            {
                int altered = OleDbSql.AlterColumn(OpenInner(), Transaction != null ? Transaction.Inner : null, commandText);
                if (altered >= 0) return altered;
                using (SqliteCommand cmd = Build()) return cmd.ExecuteNonQuery();
            }
            catch (Exception e) when (OleDbException.IsDbError(e))
            {
                throw new OleDbException(e);
            }
        }

        public override object ExecuteScalar()
        {
            try
            {
                using (SqliteCommand cmd = Build()) return cmd.ExecuteScalar();
            }
            catch (Exception e) when (OleDbException.IsDbError(e))
            {
                throw new OleDbException(e);
            }
        }

        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior) { return (OleDbDataReader)ExecuteDbDataReader(behavior); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            SqliteCommand cmd = null;
            try
            {
                cmd = Build();
                // CloseConnection is done by OleDbDataReader.Close on the OleDbConnection.
                SqliteDataReader r = cmd.ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
                return new OleDbDataReader(r, cmd, (behavior & CommandBehavior.CloseConnection) != 0 ? Connection : null);
            }
            catch (Exception e) when (OleDbException.IsDbError(e))
            {
                if (cmd != null) cmd.Dispose();
                throw new OleDbException(e);
            }
        }

        private SqliteConnection OpenInner()
        {
            if (Connection == null || Connection.Inner == null)
                throw new InvalidOperationException("The command requires an open and available Connection.");
            return Connection.Inner;
        }

        // The SQLite command for this one: SQL translated, the N-th parameter bound to the
        // N-th marker whatever its name.
        private SqliteCommand Build()
        {
            int markers;
            string sql = OleDbSql.Translate(commandText, out markers);
            if (markers > parameters.Count)
                throw new OleDbException("No value given for one or more required parameters.");
            SqliteCommand cmd = OpenInner().CreateCommand();
            try
            {
                cmd.CommandText = sql;
                if (Transaction != null) cmd.Transaction = Transaction.Inner;
                for (int i = 0; i < markers; i++)
                    cmd.Parameters.Add(((OleDbParameter)parameters[i]).ToSqlite("@p" + i));
                return cmd;
            }
            catch
            {
                cmd.Dispose();
                throw;
            }
        }
    }
}
