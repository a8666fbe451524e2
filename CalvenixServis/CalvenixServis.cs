/*
 * Server side of the SOAP service. One database connection, one upload folder and one index system
 * live in static fields; the first instance builds them from Web.config, and all later requests
 * share them. Adding a document checks the content's MD5, writes the file, indexes it, stores it
 * in the database and then links it to related documents. It returns a negative code at the first
 * step that fails. One static lock covers initialisation, adds, deletes and index searches, while
 * user management calls the database without it.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Services;

namespace Calvenix
{
    /// <summary>
    /// Webova sluzba systemu Calvenix, ktoru vola administracia.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    public class CalvenixServis : WebService
    {
        /// <summary>
        /// Guards the one-time setup and every use of the index. A search holds it only while
        /// querying, so building the Vysledok array happens outside the lock.
        /// </summary>
        private static readonly object zamok = new object();
        private static DB databaza;
        private static CalvenixSystem calvenixSystem;
        private static string cestaUpload;

        /// <summary>
        /// Databaza a index sa vytvoria raz pre cely beh aplikacie, podla nastaveni z Web.config.
        /// </summary>
        public CalvenixServis()
        {
            lock (zamok)
            {
                // calvenixSystem is assigned last, so it acts as the "already initialised" check.
                // If connecting or building the index throws, it stays null and the next instance
                // retries the whole setup.
                if (calvenixSystem != null)
                    return;
                databaza = new DB();
                databaza.pripojSa(Nastavenie("server"), Nastavenie("databaza"), Nastavenie("login"), Nastavenie("heslo"));
                // The separator is appended because pridajDokument builds file paths by plain
                // concatenation, for example base/upload/ plus faktura.txt.
                cestaUpload = Cesta("cestaUpload") + Path.DirectorySeparatorChar;
                calvenixSystem = new CalvenixSystem(Cesta("cestaIndex"), Cesta("cestaLog"));
            }
        }

        private static string Nastavenie(string kluc)
        {
            return ConfigurationManager.AppSettings[kluc];
        }

        private static string Cesta(string kluc)
        {
            // Relative settings are resolved against the application base directory. If the
            // setting is already an absolute path, Path.Combine returns it unchanged.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Nastavenie(kluc));
        }

        [WebMethod]
        public bool pridajPouzivatela(string login, string heslo)
        {
            return databaza.pridajPouzivatela(login, heslo);
        }

        [WebMethod]
        public bool odstranPouzivatela(string login)
        {
            return databaza.odstranPouzivatela(login);
        }

        /// <summary>
        /// Ulozi, zaindexuje a do databazy vlozi dokument.
        /// </summary>
        /// <returns>0 ak je dokument pridany; -1 subor sa nepodarilo ulozit, -2 obsah nezodpoveda
        /// hashu, -3 dokument sa nepodarilo zaindexovat, -4 dokument sa nepodarilo vlozit do
        /// databazy.</returns>
        [WebMethod]
        public int pridajDokument(string nazov, string autor, string subor, string kategoria, byte[] obsah, byte[] hash)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The hash is checked before the lock is taken. A mismatch, such as 16 zero bytes
                // in the tests, returns -2 without touching disk, index or database.
                if (!md5.ComputeHash(obsah).SequenceEqual(hash))
                    return -2;
            }
            lock (zamok)
            {
                try
                {
                    Directory.CreateDirectory(cestaUpload);
                    // The client's file name is appended as given, and an existing file with that
                    // name is overwritten.
                    File.WriteAllBytes(cestaUpload + subor, obsah);
                }
                catch (Exception)
                {
                    return -1;
                }
                // The index reads the file back from cestaUpload and returns the new id, or -1 on
                // failure. The written file stays on disk when this step or the database step
                // fails.
                int id = calvenixSystem.pridajDokDoIndexu(nazov, autor, kategoria, subor, cestaUpload);
                if (id == -1)
                    return -3;
                try
                {
                    databaza.vlozSubor(id, nazov, autor, kategoria, obsah);
                }
                catch (Exception)
                {
                    return -4;
                }
                try
                {
                    // Linking runs only after the document is in both the index and the database.
                    // A failure here is only printed to the console, and the method still returns
                    // 0.
                    new Prepojenia().najdiPrepojenia(new Dokument(id, nazov, subor, autor, kategoria, 0), calvenixSystem, databaza);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
                return 0;
            }
        }

        [WebMethod]
        public void odstranDokId(int id)
        {
            lock (zamok)
            {
                // The document is removed from the index first, then from the database. The
                // outcome of neither call is checked or returned.
                calvenixSystem.odstranDokId(id);
                databaza.odstranSubor(id);
            }
        }

        [WebMethod]
        public Vysledok[] vyhladajDokPodlaDotazu(string dotaz)
        {
            Dokument[] dokumenty;
            lock (zamok)
            {
                dokumenty = calvenixSystem.vyhladajDokPodlaDotazu(dotaz);
            }
            // null from the index means an unparsable query and is passed on as null. This keeps
            // it distinct from an empty array, which means no hits.
            if (dokumenty == null)
                return null;
            return dokumenty.Select(d => new Vysledok
            {
                id = d.VratID(),
                nazov = d.VratNazov(),
                autor = d.VratAutora(),
                subor = d.VratSubor(),
                kategoria = d.VratKategoriu(),
                relevancia = d.VratRelevanciu()
            }).ToArray();
        }
    }
}
