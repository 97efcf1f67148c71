// Stand-in for Oracle's client (Oracle.DataAccess.Client): fills a DataSet from the command's rows.
using System.Data;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public class OracleDataAdapter
    {
        private readonly OracleCommand selectCommand;

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet)
        {
            // The select runs on PostgreSQL through Npgsql's adapter, not on Oracle.
            using (NpgsqlCommand command = selectCommand.CreateCommand())
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                return adapter.Fill(dataSet);
            }
        }
    }
}
