// Stand-in for SQL Server: rewrites the T-SQL forms of the program's statements that PostgreSQL does
// not take. isnull, CONVERT's targets, "+" on text, "=" between text and an integer, cert_id and
// decryptbykeyautocert are PostgreSQL functions and operators in the stand-in's SQL.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn
{
    internal static class TSqlRewriter
    {
        public static string Rewrite(string sql, List<NpgsqlParameter> parameters)
        {
            // String literals are set aside, so that nothing below rewrites or counts inside them.
            List<string> literals = new List<string>();
            sql = Regex.Replace(sql, @"'(?:[^']|'')*'", m =>
            {
                literals.Add(m.Value);
                return "\u0001" + (literals.Count - 1) + "\u0001";
            });
            sql = Regex.Replace(sql, @"\[SBPReporting\]\.\[dbo\]\.|\bVoyager\.\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(\w?)\[(\w+)\]", m => m.Groups[1].Value.Length > 0 ? m.Groups[1].Value + " " + m.Groups[2].Value : m.Groups[2].Value);
            sql = Regex.Replace(sql, @"\bCONVERT\s*\(\s*DateTime\s*,", "convert_datetime(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bCONVERT\s*\(\s*VARCHAR\s*\(\s*(\d+)\s*\)\s*,", "convert_varchar($1,", RegexOptions.IgnoreCase);
            sql = Top(sql);
            // Parameter names are matched without regard to case, as SQL Server does.
            sql = Regex.Replace(sql, @"@(\w+)", m => "@p_" + m.Groups[1].Value.ToLowerInvariant());
            foreach (NpgsqlParameter parameter in parameters)
            {
                parameter.ParameterName = "p_" + parameter.ParameterName.TrimStart('@').ToLowerInvariant();
            }
            return Regex.Replace(sql, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        // "select top n ..." becomes "select ... limit n", the limit closing the same (sub)query.
        private static string Top(string sql)
        {
            MatchCollection tops = Regex.Matches(sql, @"\bselect\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);
            for (int i = tops.Count - 1; i >= 0; i--)
            {
                int end = tops[i].Index + tops[i].Length;
                int depth = 0;
                while (end < sql.Length && (depth > 0 || sql[end] != ')'))
                {
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                    end++;
                }
                sql = sql.Insert(end, " limit " + tops[i].Groups[1].Value + " ");
                sql = sql.Remove(tops[i].Index, tops[i].Length).Insert(tops[i].Index, "select ");
            }
            return sql;
        }
    }
}
