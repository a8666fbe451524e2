// Stand-in for SQL Server's System.Data.SqlClient: only the members that DB.cs and Recommender.cs
// call, handing the work on to SQLite through Mono.Data.Sqlite. Initial Catalog of the SQL Server
// connection string names the SQLite file, relative to the application's base directory.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    internal class SqlConnection
    {
        internal SqliteConnection spojenie;
        private readonly string subor;
        private readonly List<IDisposable> otvorene = new List<IDisposable>();

        public SqlConnection(string connectionString)
        {
            foreach (string cast in (connectionString ?? "").Split(';'))
            {
                string[] kv = cast.Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0].Trim().Equals("Initial Catalog", StringComparison.OrdinalIgnoreCase))
                    subor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, kv[1].Trim());
            }
        }

        public ConnectionState State
        {
            get { return spojenie == null ? ConnectionState.Closed : spojenie.State; }
        }

        public void Open()
        {
            // A catalog that does not exist can't be opened, as on SQL Server.
            if (subor == null || !File.Exists(subor))
                throw new InvalidOperationException("Cannot open database \"" + subor + "\" requested by the login.");
            // A missing file throws InvalidOperationException in this stub, whereas SqlClient
            // reports a failed open as a SqlException.
            spojenie = new SqliteConnection("Data Source=" + subor + ";Version=3;");
            spojenie.Open();
        }

        public void Close()
        {
            foreach (IDisposable o in otvorene)
                o.Dispose();
            otvorene.Clear();
            if (spojenie != null)
                spojenie.Dispose();
            spojenie = null;
        }

        public SqlCommand CreateCommand()
        {
            return new SqlCommand(null, this);
        }

        internal T Sleduj<T>(T o) where T : IDisposable
        {
            otvorene.Add(o);
            return o;
        }
    }

    internal class SqlCommand
    {
        private readonly SqlConnection pripojenie;
        public string CommandText;
        public readonly SqlParameterCollection Parameters = new SqlParameterCollection();

        public SqlCommand(string commandText, SqlConnection connection)
        {
            CommandText = commandText;
            pripojenie = connection;
        }

        private SqliteCommand Priprav()
        {
            SqliteCommand prikaz = pripojenie.Sleduj(pripojenie.spojenie.CreateCommand());
            prikaz.CommandText = CommandText;
            foreach (SqlParameter p in Parameters.zoznam)
                prikaz.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
            return prikaz;
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(pripojenie.Sleduj(Priprav().ExecuteReader()));
        }

        public int ExecuteNonQuery()
        {
            return Priprav().ExecuteNonQuery();
        }
    }

    internal class SqlParameter
    {
        public string ParameterName;
        public object Value;

        /// <summary>
        /// This stub ignores dbType, unlike SqlClient, which sets SqlDbType from it; SQLite binds
        /// each value by its own runtime type.
        /// </summary>
        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
        }
    }

    internal class SqlParameterCollection
    {
        internal readonly List<SqlParameter> zoznam = new List<SqlParameter>();

        public SqlParameter Add(SqlParameter value)
        {
            zoznam.Add(value);
            return value;
        }

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqlParameter(parameterName, SqlDbType.Variant) { Value = value });
        }
    }

    internal class SqlDataReader
    {
        private readonly SqliteDataReader citac;

        internal SqlDataReader(SqliteDataReader citac)
        {
            this.citac = citac;
        }

        public bool HasRows { get { return citac.HasRows; } }

        public bool Read() { return citac.Read(); }

        public void Close() { citac.Close(); }

        public object this[int i] { get { return AkoSqlServer(citac.GetValue(i)); } }

        public object this[string name] { get { return AkoSqlServer(citac[name]); } }

        // SQLite gives whole numbers as Int64; SQL Server gives this code int columns as Int32.
        private static object AkoSqlServer(object hodnota)
        {
            // This stub turns every Int64 in Int32 range into int, whereas SqlClient still returns
            // Int64 for bigint columns.
            if (hodnota is long && (long)hodnota >= int.MinValue && (long)hodnota <= int.MaxValue)
                return (int)(long)hodnota;
            return hodnota;
        }
    }
}
