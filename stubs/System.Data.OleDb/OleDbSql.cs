// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. This turns the Access SQL the code sends
// into SQLite SQL: parameter markers, #date# literals, TOP n, ALTER COLUMN.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class OleDbSql
    {
        // Rewrites each ? or @name marker outside quotes/brackets to @p0, @p1, ... in order
        // (OLE DB binds by position), each #date# to 'yyyy-MM-dd HH:mm:ss' (the text
        // Mono.Data.Sqlite stores for a DateTime), and a leading SELECT TOP n to LIMIT n.
        internal static string Translate(string sql, out int markers)
        {
            var sb = new StringBuilder(sql.Length + 16);
            markers = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[' || c == '`')
                {
                    char close = c == '[' ? ']' : c;
                    int j = i + 1;
                    while (j < sql.Length)
                    {
                        if (sql[j] == close)
                        {
                            if (close != ']' && j + 1 < sql.Length && sql[j + 1] == close) { j += 2; continue; }
                            break;
                        }
                        j++;
                    }
                    j = Math.Min(j, sql.Length - 1);
                    sb.Append(sql, i, j - i + 1);
                    i = j;
                }
                else if (c == '?')
                {
                    sb.Append("@p").Append(markers++);
                }
                else if (c == '@' && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
                {
                    i++;
                    while (i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_')) i++;
                    sb.Append("@p").Append(markers++);
                }
                else if (c == '#')
                {
                    int j = sql.IndexOf('#', i + 1);
                    DateTime d;
                    if (j < 0 || !DateTime.TryParse(sql.Substring(i + 1, j - i - 1), CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                        throw new OleDbException("Syntax error in date in query expression '" + sql + "'.");
                    sb.Append('\'').Append(d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append('\'');
                    i = j;
                }
                else
                {
                    sb.Append(c);
                }
            }
            string text = sb.ToString();
            Match top = Regex.Match(text, @"^\s*select\s+(distinct\s+)?(top\s+(\d+)\s+)", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                Group g = top.Groups[2];
                text = text.Remove(g.Index, g.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[3].Value;
            }
            return text;
        }

        private static readonly Regex alterColumn = new Regex(
            @"^\s*alter\s+table\s+(\w+)\s+alter\s+column\s+(\w+)\s+(\w+(\(\d+\))?)\s*$", RegexOptions.IgnoreCase);

        // Access DDL "ALTER TABLE t ALTER COLUMN c Type" (IosUpdate's "... upload Memo"): SQLite
        // can't alter a column, so the table is rebuilt from its stored CREATE text with the new
        // declared type. Returns -1 when sql is not such a statement, 0 when the column already
        // had that type, 1 when it was changed.
        internal static int AlterColumn(SqliteConnection cnn, SqliteTransaction outer, string sql)
        {
            Match m = alterColumn.Match(sql);
            if (!m.Success) return -1;
            string table = m.Groups[1].Value;
            string newType = m.Groups[3].Value.ToUpperInvariant() == "MEMO" ? "TEXT" : m.Groups[3].Value;

            SqliteTransaction tx = outer ?? cnn.BeginTransaction();
            try
            {
                Func<string, SqliteCommand> cmd = text =>
                {
                    var c = cnn.CreateCommand();
                    c.CommandText = text;
                    c.Transaction = tx;
                    return c;
                };
                string create;
                using (var c = cmd("SELECT sql FROM sqlite_master WHERE type='table' AND name=@t"))
                {
                    c.Parameters.Add(new SqliteParameter("@t", table));
                    create = c.ExecuteScalar() as string;
                }
                if (create == null) throw new OleDbException("Cannot find table '" + table + "'.");
                // The column's line of the CREATE text: its name, then its declared type.
                Group type = Regex.Match(create, @"(?m)^\s*" + m.Groups[2].Value + @"\s+(\w+(\(\d+\))?)", RegexOptions.IgnoreCase).Groups[1];
                if (!type.Success) throw new OleDbException("Cannot find column '" + m.Groups[2].Value + "' in table '" + table + "'.");
                int changed = type.Value.Equals(newType, StringComparison.OrdinalIgnoreCase) ? 0 : 1;
                if (changed == 1)
                {
                    string rebuilt = create.Remove(type.Index, type.Length).Insert(type.Index, newType);
                    rebuilt = Regex.Replace(rebuilt, @"^CREATE TABLE\s+""?\w+""?", "CREATE TABLE " + table + "__oledb_new", RegexOptions.IgnoreCase);
                    foreach (string step in new[] { rebuilt, "INSERT INTO " + table + "__oledb_new SELECT * FROM " + table,
                        "DROP TABLE " + table, "ALTER TABLE " + table + "__oledb_new RENAME TO " + table })
                        using (var c = cmd(step)) c.ExecuteNonQuery();
                }
                if (outer == null) tx.Commit();
                return changed;
            }
            catch
            {
                if (outer == null) tx.Rollback();
                throw;
            }
        }
    }
}
