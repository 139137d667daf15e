// Part of the SQL Server stand-in (see TdsServer.cs): started alone, it listens on the port of its first argument
// (default 1433) and hands on to the PostgreSQL of its second argument (or RALVATIX_PG_SUPERUSER, or the local
// postgres user) until it is stopped.
using System;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public const string DefaultPostgres = "Host=localhost;Username=postgres;Password=postgres";

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            string postgres = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER") ?? DefaultPostgres;
            using (var server = new TdsServer(port, postgres))
            {
                Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}", server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
