// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. Every SQLite failure reaches the code as this.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    [Serializable]
    public sealed class OleDbException : DbException
    {
        internal OleDbException(string message) : base(message) { }
        internal OleDbException(Exception inner) : base(inner.Message, inner) { }

        // The failures that mean "the database said no": SQLite errors and values that
        // don't convert to their column or parameter type.
        internal static bool IsDbError(Exception e)
        {
            return e is SqliteException || e is FormatException || e is InvalidCastException || e is OverflowException;
        }
    }
}
