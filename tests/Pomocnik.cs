/*
 * Builds the per-test environment: an sk-SK thread culture, a fresh temporary folder, an SQLite
 * file created from schema.sql, and the connection string the tested classes take for that file.
 * Test parallelization is off for the whole assembly, so tests that change the thread culture run
 * one at a time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calvenix.Tests
{
    /// <summary>
    /// Databaza zo schemy a priecinky pre jeden test; kultura sk-SK ako v Web.config.
    /// </summary>
    static class Pomocnik
    {
        public static void Slovensky()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sk-SK");
        }

        public static string NovyPriecinok()
        {
            // The Guid in N format is 32 hex digits without hyphens, so each call yields a new
            // folder name.
            string cesta = Path.Combine(Path.GetTempPath(), "calvenix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cesta);
            return cesta;
        }

        public static string NovaDatabaza(string subor)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(subor));
            using (SqliteConnection spojenie = new SqliteConnection("Data Source=" + subor + ";Version=3;"))
            {
                spojenie.Open();
                using (SqliteCommand prikaz = spojenie.CreateCommand())
                {
                    // The whole schema.sql next to the test assembly runs as one command batch on
                    // the newly opened file.
                    prikaz.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
                    prikaz.ExecuteNonQuery();
                }
            }
            return subor;
        }

        public static string ConnectionString(string subor)
        {
            return "Data Source = localhost; Initial Catalog =" + subor + "; user = sa; password=heslo;";
        }
    }
}
