// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. Wraps an SQLite transaction.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbTransaction : DbTransaction
    {
        private OleDbConnection connection;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; private set; }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit() { End(true); }
        public override void Rollback() { End(false); }

        private void End(bool commit)
        {
            try
            {
                if (commit) Inner.Commit(); else Inner.Rollback();
            }
            catch (Exception e) when (OleDbException.IsDbError(e))
            {
                throw new OleDbException(e);
            }
        }
    }
}
