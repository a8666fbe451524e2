/*
 * Tests recommendation, result ranking, category-weighted relevance and writing a hits matrix to a
 * file and reading it back. Each test instance gets its own temporary folder and sets the sk-SK
 * culture in the constructor. Otvorenia fills a new database with document openings through DB and
 * passes the connection string to Recommender.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace Calvenix.Tests
{
    public class RecommenderTests
    {
        /// <summary>
        /// The field initializer runs for each test instance, so each test writes into its own
        /// folder.
        /// </summary>
        private readonly string priecinok = Pomocnik.NovyPriecinok();

        public RecommenderTests()
        {
            Pomocnik.Slovensky();
        }

        private string Otvorenia()
        {
            string subor = Pomocnik.NovaDatabaza(Path.Combine(priecinok, "calvenix.db"));
            DB db = new DB();
            db.pripojSa("localhost", subor, "sa", "heslo");
            // pouzivatel 1: dokumenty 10 (2x) a 20; pouzivatel 2: 10 (3x), 20 a 30 (2x); pouzivatel 3: 40
            foreach (int[] o in new[] { new[] { 10, 1 }, new[] { 10, 1 }, new[] { 20, 1 }, new[] { 10, 2 }, new[] { 10, 2 }, new[] { 10, 2 },
                                       new[] { 20, 2 }, new[] { 30, 2 }, new[] { 30, 2 }, new[] { 40, 3 } })
                db.pridajDokumentPouzivatelovi(o[0], o[1]);
            return Pomocnik.ConnectionString(subor);
        }

        [Fact]
        public void OdporuciDokumentyPodobnehoPouzivatela()
        {
            string spojenie = Otvorenia();

            // User 1 shares documents 10 and 20 with user 2, so of user 2's documents only 30 is
            // left to recommend, and it is expected with relevance 1.
            VysledokModulu[] odporucane = new Recommender(1, spojenie).RecommendDocs(5, 2);
            Assert.Single(odporucane);
            Assert.Equal(30, odporucane[0].id);
            Assert.Equal(1f, odporucane[0].relevancia, 5);

            // A user with no openings gets an empty array.
            Assert.Empty(new Recommender(99, spojenie).RecommendDocs(5, 2));
            // pouzivatel 3 nema susedov so spolocnym dokumentom
            Assert.Empty(new Recommender(3, spojenie).RecommendDocs(5, 2));
        }

        [Fact]
        public void FindFirstNZoradiVysledkyAVratiIchPoziciu()
        {
            Recommender recommender = new Recommender(1, Otvorenia());
            Vysledok[] vysledky = { new Vysledok { id = 20, relevancia = 0.2f }, new Vysledok { id = 30, relevancia = 0.9f }, new Vysledok { id = 77, relevancia = 0.5f } };

            int[] pozicie = recommender.findFirstN(vysledky, 5);

            // findFirstN sorts the array in place by descending relevance: 0.9, 0.5, 0.2.
            Assert.Equal(new[] { 30, 77, 20 }, new[] { vysledky[0].id, vysledky[1].id, vysledky[2].id });
            // Document 77 was never opened, so its expected position is -1; the other two are
            // looked up in docIds.
            Assert.Equal(new[] { recommender.getIndex(30, recommender.docIds), -1, recommender.getIndex(20, recommender.docIds) }, pozicie);
        }

        [Fact]
        public void RelevanciaPodlaVahKategorii()
        {
            Vysledok[] dokumenty = { new Vysledok { kategoria = "Analýza", relevancia = 0.8f }, new Vysledok { kategoria = "Architektúra", relevancia = 0.8f } };

            Kategorie kategorie = new Kategorie();
            kategorie.vypocetRelevancie("Architektúra", new ZozKategorii().vratDefaultVahy(), dokumenty);

            // The weights for Architektúra leave its own document at 0.8 and scale Analýza by
            // 0.65, giving 0.52.
            Assert.Equal(0.52, dokumenty[0].relevancia, 5);
            Assert.Equal(0.8, dokumenty[1].relevancia, 5);

            // Druhe volanie na tej istej instancii, v kulture s desatinnou bodkou.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            kategorie.vypocetRelevancie("Architektúra", new ZozKategorii().vratDefaultVahy(), dokumenty);
            // The second call scales the already changed value again, 0.52 × 0.65 = 0.338, so
            // under en-US the factor is the same as under sk-SK.
            Assert.Equal(0.338, dokumenty[0].relevancia, 5);
            Assert.Equal(9, kategorie.vratNazvyKategorii().Count);
        }

        [Fact]
        public void UserDocHitsZapisACitanieZoSuboru()
        {
            string subor = Path.Combine(priecinok, "udh.bin");
            int[][] matica = { new[] { 1, 2, 3 }, new int[0], new[] { 7 } };
            UserDocHits precitane = null;

            UserDocHits.WriteUDHtoFile(new UserDocHits(matica), subor);
            UserDocHits.ReadUDHfromFile(ref precitane, subor);
            // The empty middle row also survives the round trip.
            Assert.Equal(matica, precitane.hits);

            // A null matrix is read back as null, and ReadUDHfromFile replaces the object held in
            // the ref variable.
            UserDocHits.WriteUDHtoFile(new UserDocHits(null), subor);
            UserDocHits.ReadUDHfromFile(ref precitane, subor);
            Assert.Null(precitane.hits);
        }
    }
}
