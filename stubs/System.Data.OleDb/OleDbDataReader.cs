// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. Wraps an SQLite data reader; INTEGER
// columns come back as Int64, GetInt32 converts.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly SqliteDataReader inner;
        private readonly SqliteCommand command;
        private readonly OleDbConnection closeWith;

        internal OleDbDataReader(SqliteDataReader inner, SqliteCommand command, OleDbConnection closeWith)
        {
            this.inner = inner;
            this.command = command;
            this.closeWith = closeWith;
        }

        public override bool Read()
        {
            try { return inner.Read(); }
            catch (Exception e) when (OleDbException.IsDbError(e)) { throw new OleDbException(e); }
        }

        public override bool NextResult()
        {
            try { return inner.NextResult(); }
            catch (Exception e) when (OleDbException.IsDbError(e)) { throw new OleDbException(e); }
        }

        public override object GetValue(int ordinal)
        {
            try { return inner.GetValue(ordinal); }
            catch (Exception e) when (OleDbException.IsDbError(e)) { throw new OleDbException(e); }
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override void Close()
        {
            if (inner.IsClosed) return;
            inner.Close();
            command.Dispose();
            if (closeWith != null) closeWith.Close();
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override int Depth { get { return 0; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }

        // Typed getters convert the stored value the way OLE DB would hand it over.
        public override int GetInt32(int ordinal) { return Convert.ToInt32(Get(ordinal), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Because Convert is used, GetString on a number or GetInt32 on numeric text returns a
        /// value here, where the real OleDbDataReader throws InvalidCastException unless the column
        /// already has that type.
        /// </summary>
        public override string GetString(int ordinal) { return Convert.ToString(Get(ordinal), CultureInfo.InvariantCulture); }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(Get(ordinal), CultureInfo.InvariantCulture); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(Get(ordinal), CultureInfo.InvariantCulture); }
        public override char GetChar(int ordinal) { return Convert.ToChar(Get(ordinal), CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(Get(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Get(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(Get(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(Get(ordinal), CultureInfo.InvariantCulture); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(Get(ordinal), CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(Get(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }

        // A NULL can't be read as a typed value (as with OLE DB).
        private object Get(int ordinal)
        {
            object v = GetValue(ordinal);
            if (v is DBNull) throw new InvalidCastException("Column " + ordinal + " is NULL.");
            return v;
        }
    }
}
