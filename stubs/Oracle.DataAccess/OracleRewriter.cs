// Stand-in for Oracle's client (Oracle.DataAccess.Client): the two Oracle forms in the program's
// statements that PostgreSQL does not take. Oracle's functions (To_Date with one argument, nvl) are
// PostgreSQL functions in the stand-in's SQL.
using System.Linq;
using System.Text.RegularExpressions;

namespace Oracle.DataAccess.Client
{
    internal static class OracleRewriter
    {
        private static readonly string[] NotAnAlias = { "union", "where", "group", "order", "having", "minus", "intersect" };

        public static string Rewrite(string sql)
        {
            return AliasSubqueries(OuterJoins(sql));
        }

        // "a.x(+) = b.y" over a comma FROM list becomes a LEFT JOIN of a, placed after the other
        // tables of that list so that b is in scope.
        private static string OuterJoins(string sql)
        {
            Match join;
            while ((join = Regex.Match(sql, @"(\w+)\.(\w+)\s*\(\+\)\s*=\s*([\w.]+)")).Success)
            {
                string alias = join.Groups[1].Value;
                sql = sql.Remove(join.Index, join.Length).Insert(join.Index, "1=1");
                Match from = Regex.Matches(sql.Substring(0, join.Index), @"\bFROM\s+(\w+\s+\w+(?:\s*,\s*\w+\s+\w+)+)", RegexOptions.IgnoreCase)
                    .Cast<Match>()
                    .Last(m => m.Groups[1].Value.Split(',').Any(t => Alias(t) == alias.ToLowerInvariant()));
                string[] tables = from.Groups[1].Value.Split(',').Select(t => t.Trim()).ToArray();
                string joined = tables.First(t => Alias(t) == alias.ToLowerInvariant());
                string list = string.Join(" CROSS JOIN ", tables.Where(t => t != joined))
                    + " LEFT JOIN " + joined + " ON " + alias + "." + join.Groups[2].Value + " = " + join.Groups[3].Value;
                sql = sql.Remove(from.Groups[1].Index, from.Groups[1].Length).Insert(from.Groups[1].Index, list);
            }
            return sql;
        }

        private static string Alias(string table)
        {
            return table.Trim().Split().Last().ToLowerInvariant();
        }

        // PostgreSQL wants an alias on every subquery in FROM; Oracle does not.
        private static string AliasSubqueries(string sql)
        {
            MatchCollection froms = Regex.Matches(sql, @"\bfrom\s*\(", RegexOptions.IgnoreCase);
            for (int i = froms.Count - 1; i >= 0; i--)
            {
                int close = ClosingParenthesis(sql, froms[i].Index + froms[i].Length - 1);
                Match next = Regex.Match(sql.Substring(close + 1), @"^\s*(\w*)");
                string word = next.Groups[1].Value.ToLowerInvariant();
                if (word.Length == 0 || NotAnAlias.Contains(word))
                {
                    sql = sql.Insert(close + 1, " subquery" + i);
                }
            }
            return sql;
        }

        private static int ClosingParenthesis(string sql, int open)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = open; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && c == '(')
                {
                    depth++;
                }
                else if (!quoted && c == ')' && --depth == 0)
                {
                    return i;
                }
            }
            return sql.Length - 1;
        }
    }
}
