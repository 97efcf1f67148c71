// Stand-in for Oracle's client (Oracle.DataAccess.Client): the Oracle server cannot be had here, so
// the connection opens the PostgreSQL database named by SERVICE_NAME on the descriptor's HOST.
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection
    {
        private readonly string connectionString;

        public OracleConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        internal NpgsqlConnection Connection { get; private set; }

        public void Open()
        {
            string host = Regex.Match(connectionString, @"\(HOST=([^)]+)\)", RegexOptions.IgnoreCase).Groups[1].Value;
            string service = Regex.Match(connectionString, @"\(SERVICE_NAME=([^)]+)\)", RegexOptions.IgnoreCase).Groups[1].Value;
            Connection = new NpgsqlConnection("Host=" + host + ";Port=5432;Username=postgres;Database=" + service.ToLowerInvariant() + ";Pooling=false");
            Connection.Open();
        }
    }
}
