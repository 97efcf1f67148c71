// Stand-in for SQL Server: listens where the program's SqlConnections point (127.0.0.1, ports 1433
// and 2433) and serves each connection on its own thread against PostgreSQL.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        private static void Main()
        {
            foreach (int port in new[] { 1433, 2433 })
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                new Thread(() => Accept(listener)).Start();
            }
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433 and 127.0.0.1:2433");
        }

        private static void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
