// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. This turns the Access SQL the code sends
// into SQLite SQL: parameter markers, #date# literals, TOP n, ALTER COLUMN.
using System.Collections.Generic;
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
            @"^\s*alter\s+table\s+(\[[^\]]+\]|\w+)\s+alter\s+column\s+(\[[^\]]+\]|\w+)\s+(\w+(\s*\(\s*\d+\s*\))?)\s*;?\s*$",
            RegexOptions.IgnoreCase);

        // Access DDL "ALTER TABLE t ALTER COLUMN c Type": SQLite can't alter a column, so the
        // table is rebuilt with the new declared type. Returns -1 when sql is not such a
        // statement, 0 when the column already had that type, 1 when it was changed.
        internal static int AlterColumn(SqliteConnection cnn, SqliteTransaction outer, string sql)
        {
            Match m = alterColumn.Match(sql);
            if (!m.Success) return -1;
            string table = m.Groups[1].Value.Trim('[', ']');
            string column = m.Groups[2].Value.Trim('[', ']');
            string newType = Regex.Replace(m.Groups[3].Value, @"\s+", "").ToUpperInvariant();
            if (newType == "MEMO" || newType == "LONGTEXT" || newType == "LONGCHAR" || newType == "NOTE") newType = "TEXT";

            SqliteTransaction tx = outer ?? cnn.BeginTransaction();
            try
            {
                Func<string, SqliteCommand> cmd = text =>
                {
                    var c = cnn.CreateCommand();
                    c.CommandText = text;
                    c.Transaction = tx;
                    c.Parameters.Add(new SqliteParameter("@t", table));
                    return c;
                };
                string create;
                using (var c = cmd("SELECT name, sql FROM sqlite_master WHERE type='table' AND name=@t COLLATE NOCASE"))
                using (var r = c.ExecuteReader())
                {
                    if (!r.Read()) throw new OleDbException("Cannot find table '" + table + "'.");
                    table = r.GetString(0);
                    // The stored CREATE text keeps its comments; drop them (not inside quotes) so
                    // they are not read as part of a column definition.
                    create = Regex.Replace(r.GetString(1), @"('[^']*'|""[^""]*""|\[[^\]]*\])|--[^\n]*|/\*[\s\S]*?\*/", "$1");
                }
                var others = new List<string>();
                using (var c = cmd("SELECT sql FROM sqlite_master WHERE type IN ('index','trigger') AND tbl_name=@t AND sql IS NOT NULL"))
                using (var r = c.ExecuteReader())
                    while (r.Read()) others.Add(r.GetString(0));

                int open = create.IndexOf('('), close = create.LastIndexOf(')');
                List<string> defs = SplitTopLevel(create.Substring(open + 1, close - open - 1));
                int changed = -1;
                for (int k = 0; k < defs.Count && changed < 0; k++)
                {
                    string def = defs[k].Trim();
                    int nameEnd = def[0] == '[' ? def.IndexOf(']') + 1
                                : def[0] == '"' || def[0] == '`' ? def.IndexOf(def[0], 1) + 1
                                : Regex.Match(def, @"^\S+").Length;
                    if (!string.Equals(def.Substring(0, nameEnd).Trim('[', ']', '"', '`'), column, StringComparison.OrdinalIgnoreCase))
                        continue;
                    string rest = def.Substring(nameEnd);
                    // The declared type runs up to the first column-constraint keyword.
                    Match type = Regex.Match(rest, @"^(\s*(\(\s*[^)]*\)|(?!(constraint|primary|not|null|unique|check|default|collate|references|generated|as)\b)\w+))*", RegexOptions.IgnoreCase);
                    if (Regex.Replace(type.Value, @"\s+", "").Equals(newType, StringComparison.OrdinalIgnoreCase))
                        changed = 0;
                    else
                    {
                        defs[k] = defs[k].Substring(0, defs[k].Length - defs[k].TrimStart().Length) + def.Substring(0, nameEnd) + " " + newType + rest.Substring(type.Length);
                        changed = 1;
                    }
                }
                if (changed < 0) throw new OleDbException("Cannot find column '" + column + "' in table '" + table + "'.");
                if (changed == 1)
                {
                    string q = "\"" + table.Replace("\"", "\"\"") + "\"";
                    string tmp = "\"" + (table + "__oledb_new").Replace("\"", "\"\"") + "\"";
                    var steps = new List<string>
                    {
                        "CREATE TABLE " + tmp + " (" + string.Join(",", defs) + ")",
                        "INSERT INTO " + tmp + " SELECT * FROM " + q,
                        "DROP TABLE " + q,
                        "PRAGMA legacy_alter_table=ON",
                        "ALTER TABLE " + tmp + " RENAME TO " + q,
                        "PRAGMA legacy_alter_table=OFF"
                    };
                    steps.AddRange(others);
                    foreach (string step in steps)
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

        // Splits a column-definition list at the commas outside parentheses and quotes.
        private static List<string> SplitTopLevel(string s)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"' || c == '`') quote = c;
                else if (c == '[') quote = ']';
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }
    }
}
