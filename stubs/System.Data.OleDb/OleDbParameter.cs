// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. Parameters bind by position; the name is
// ignored, and the value is converted to its OleDbType when the command runs.
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbParameter : DbParameter
    {
        private string name = "";
        private string sourceColumn = "";

        public OleDbParameter() { OleDbType = OleDbType.VarChar; Direction = ParameterDirection.Input; SourceVersion = DataRowVersion.Current; }
        public OleDbParameter(string name, OleDbType dbType) : this() { ParameterName = name; OleDbType = dbType; }
        public OleDbParameter(string name, OleDbType dbType, int size) : this(name, dbType) { Size = size; }

        public OleDbType OleDbType { get; set; }
        public override object Value { get; set; }
        public override string ParameterName { get { return name; } set { name = value ?? ""; } }
        public override int Size { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string SourceColumn { get { return sourceColumn; } set { sourceColumn = value ?? ""; } }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }

        public override DbType DbType
        {
            get
            {
                switch (OleDbType)
                {
                    case OleDbType.Integer: return DbType.Int32;
                    case OleDbType.Date: return DbType.DateTime;
                    case OleDbType.Currency: return DbType.Decimal;
                    default: return DbType.String;
                }
            }
            set
            {
                switch (value)
                {
                    case DbType.Int32: OleDbType = OleDbType.Integer; break;
                    case DbType.Date: case DbType.DateTime: OleDbType = OleDbType.Date; break;
                    case DbType.Currency: case DbType.Decimal: OleDbType = OleDbType.Currency; break;
                    default: OleDbType = OleDbType.VarChar; break;
                }
            }
        }

        public override void ResetDbType() { OleDbType = OleDbType.VarChar; }

        // The SQLite parameter for this one, with the value converted to its OleDbType.
        // Throws FormatException/InvalidCastException/OverflowException for a value that
        // doesn't convert (the command turns those into OleDbException).
        internal SqliteParameter ToSqlite(string sqliteName)
        {
            DbType type = DbType;
            object v = Value;
            if (v == null || v is DBNull)
                return new SqliteParameter(sqliteName, type) { Value = DBNull.Value };
            var inv = CultureInfo.InvariantCulture;
            string s = v as string;
            switch (type)
            {
                case DbType.Int32:
                    v = s != null ? int.Parse(s.Trim(), NumberStyles.Integer, inv) : Convert.ToInt32(v, inv);
                    break;
                case DbType.DateTime:
                    v = s != null ? ParseDate(s) : Convert.ToDateTime(v, inv);
                    break;
                case DbType.Decimal:
                    // Kept as a REAL so SQLite compares it as a number.
                    type = DbType.Double;
                    v = s != null ? double.Parse(s.Trim(), NumberStyles.Float, inv) : Convert.ToDouble(v, inv);
                    break;
                default:
                    v = Convert.ToString(v, inv);
                    break;
            }
            return new SqliteParameter(sqliteName, type) { Value = v };
        }

        // DateTime.Parse, and the compact yyyyMMddHHmmss form payment gateways send.
        internal static DateTime ParseDate(string s)
        {
            DateTime d;
            s = s.Trim();
            if (DateTime.TryParseExact(s, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d;
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
