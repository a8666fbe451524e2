/*
 * Tests of the web service called in process. A static constructor wipes the servis folder and
 * creates a fresh database file once for the class. Each test then builds a new service object,
 * which reuses the static database and index set up by the first one. Documents are added with a
 * correct MD5, so a 0 result tests saving, indexing and storing. Results are checked through
 * searches and through a separate DB connection to the same file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Calvenix.Tests
{
    /// <summary>
    /// Sluzba volana priamo, ako ju vola hostitel; nastavenia su v App.config testov (priecinok servis).
    /// </summary>
    public class CalvenixServisTests
    {
        /// <summary>
        /// Runs once before any test in this class. Because the service's state is static, all
        /// tests share one database and index, and each search uses a word that only its own test
        /// adds.
        /// </summary>
        static CalvenixServisTests()
        {
            string servis = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "servis");
            if (Directory.Exists(servis))
                Directory.Delete(servis, true);
            Pomocnik.NovaDatabaza(Path.Combine(servis, "calvenix.db"));
        }

        private readonly CalvenixServis servis;

        public CalvenixServisTests()
        {
            Pomocnik.Slovensky();
            servis = new CalvenixServis();
        }

        /// <summary>
        /// The category is fixed, and the hash is the real MD5 of the UTF-8 bytes, so only the
        /// server-side steps can make the result non-zero.
        /// </summary>
        private int Pridaj(string nazov, string autor, string subor, string text)
        {
            byte[] obsah = Encoding.UTF8.GetBytes(text);
            return servis.pridajDokument(nazov, autor, subor, "Analýza", obsah, MD5.Create().ComputeHash(obsah));
        }

        private static DB Databaza()
        {
            DB db = new DB();
            // Opens the same file the static constructor created, given relative to the base
            // directory, independently of the service's own connection.
            db.pripojSa("localhost", "servis/calvenix.db", "calvenix", "calvenix");
            return db;
        }

        [Fact]
        public void PridanieAOdstraneniePouzivatela()
        {
            Assert.True(servis.pridajPouzivatela("jana", "heslo"));
            // Adding an existing login gives false even with another password, and removing a
            // login already removed also gives false.
            Assert.False(servis.pridajPouzivatela("jana", "ine"));
            Assert.True(servis.odstranPouzivatela("jana"));
            Assert.False(servis.odstranPouzivatela("jana"));
        }

        [Fact]
        public void PridanieVyhladanieAOdstranenieDokumentu()
        {
            Assert.Equal(0, Pridaj("Faktúra", "Ján Horák", "faktura.txt", "Faktúra za opravu strechy."));
            byte[] obsah = Encoding.UTF8.GetBytes("iny obsah");
            // Sixteen zero bytes are not the MD5 of this content, so the service returns -2 and
            // nothing is written or indexed.
            Assert.Equal(-2, servis.pridajDokument("Iná", "Ján Horák", "ina.txt", "Analýza", obsah, new byte[16]));

            Vysledok vysledok = Assert.Single(servis.vyhladajDokPodlaDotazu("strechy"));
            Assert.Equal(new[] { "Faktúra", "Ján Horák", "faktura.txt", "Analýza" }, new[] { vysledok.nazov, vysledok.autor, vysledok.subor, vysledok.kategoria });
            Assert.True(Databaza().existujeDokument(vysledok.id));
            // An unclosed bracket makes the query unparsable, which gives null rather than an
            // empty array.
            Assert.Null(servis.vyhladajDokPodlaDotazu("strechy [v2"));

            servis.odstranDokId(vysledok.id);
            Assert.Empty(servis.vyhladajDokPodlaDotazu("strechy"));
            Assert.False(Databaza().existujeDokument(vysledok.id));
        }

        [Fact]
        public void DokumentyRovnakehoAutoraSuPrepojene()
        {
            Assert.Equal(0, Pridaj("Prvý", "Karol Kováč", "prvy.txt", "Napísal Karol Kováč o mostoch."));
            Assert.Equal(0, Pridaj("Druhý", "Karol Kováč", "druhy.txt", "Napísal Karol Kováč o tuneloch."));
            int prvy = servis.vyhladajDokPodlaDotazu("mostoch")[0].id;
            int druhy = servis.vyhladajDokPodlaDotazu("tuneloch")[0].id;
            DB db = Databaza();

            // Exactly one type-2 link is expected from the first document, and it must point to
            // the second document by the same author.
            Prepojenie prepojenie = db.vratPrepojenia(prvy).Single(p => p.typ == 2);
            Assert.Equal(druhy, prepojenie.dokument_ID);
            VysledokModulu[] vysledky = new Prepojenia().vratDokumenty(new[] { new Dokument(prvy, "Prvý", "prvy.txt", "Karol Kováč", "Analýza", 1) }, db);
            // For an input document with relevance 1, the linked document comes back with half the
            // stored link relevance.
            Assert.Contains(vysledky, v => v.id == druhy && v.relevancia == prepojenie.relevancia * 0.5f);

            // Autor a subor, ktore nejdu ako dotaz, nebrania prepojeniu podla dalsieho autora.
            Assert.Equal(0, Pridaj("Tretí", "Ján \"Horák, Karol Kováč", "treti[1].txt", "Napísal Karol Kováč o cestách."));
            int treti = servis.vyhladajDokPodlaDotazu("cestách")[0].id;
            // The third document's author field lists two names, and it must still get a type-2
            // link to the first document.
            Assert.Contains(db.vratPrepojenia(treti), p => p.typ == 2 && p.dokument_ID == prvy);
        }
    }
}
