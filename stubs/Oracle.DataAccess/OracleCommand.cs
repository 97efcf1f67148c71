// Stand-in for Oracle's client (Oracle.DataAccess.Client): runs the command's text on PostgreSQL after
// rewriting the Oracle forms that PostgreSQL does not take.
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public class OracleCommand
    {
        public string CommandText { get; set; }

        public int CommandTimeout { get; set; }

        public OracleConnection Connection { get; set; }

        public int ExecuteNonQuery()
        {
            using (NpgsqlCommand command = CreateCommand())
            {
                return command.ExecuteNonQuery();
            }
        }

        internal NpgsqlCommand CreateCommand()
        {
            return new NpgsqlCommand(OracleRewriter.Rewrite(CommandText), Connection.Connection) { CommandTimeout = CommandTimeout };
        }
    }
}
