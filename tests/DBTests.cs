/*
 * Tests of the database layer against a fresh SQLite file for each test. The constructor creates
 * the file and connects to it. The tests then cover connecting, user accounts, module and category
 * weights, stored files with their links and openings, open counts read through Recommender, and
 * link retrieval.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Calvenix.Tests
{
    public class DBTests
    {
        private readonly string subor;
        private readonly DB db = new DB();

        public DBTests()
        {
            Pomocnik.Slovensky();
            subor = Pomocnik.NovaDatabaza(Path.Combine(Pomocnik.NovyPriecinok(), "calvenix.db"));
            db.pripojSa("localhost", subor, "sa", "heslo");
        }

        [Fact]
        public void PripojenieKExistujucejDatabazeAleNieKNeexistujucej()
        {
            Assert.True(db.otestujSpojenie());

            DB zla = new DB();
            // Connecting to a file that does not exist throws, and a DB whose connect failed also
            // throws from otestujSpojenie.
            Assert.ThrowsAny<Exception>(() => zla.pripojSa("localhost", subor + ".nie", "sa", "heslo"));
            Assert.ThrowsAny<Exception>(() => zla.otestujSpojenie());
        }

        [Fact]
        public void PouzivateliaPridanieOverenieVyhladanieOdstranenie()
        {
            Assert.True(db.pridajPouzivatela("jan", "tajne"));
            Assert.False(db.pridajPouzivatela("jan", "ine"));
            Assert.True(db.existujePouzivatel("jan"));
            Assert.False(db.existujePouzivatel("eva"));

            // The stored password must not contain the plain text, yet overLogin still accepts it.
            // A wrong password and an unknown login both give false.
            Assert.DoesNotContain("tajne", db.vratPouzivatelaPodlaLoginu("jan").heslo);
            Assert.True(db.overLogin("jan", "tajne"));
            Assert.False(db.overLogin("jan", "zle"));
            Assert.False(db.overLogin("eva", "tajne"));

            int id = db.vratIdPouzivatela("jan");
            Assert.True(id > 0);
            // -1 stands for an unknown login, while a real id is positive.
            Assert.Equal(-1, db.vratIdPouzivatela("eva"));
            Assert.Equal("jan", db.vratPouzivatelaPodlaID(id).login);
            Assert.Equal(id, db.vratPouzivatelaPodlaLoginu("jan").ID);
            Assert.Null(db.vratPouzivatelaPodlaLoginu("eva"));

            Assert.True(db.odstranPouzivatela("jan"));
            Assert.False(db.odstranPouzivatela("jan"));
            Assert.False(db.existujePouzivatel("jan"));
        }

        [Fact]
        public void VahyModulovAKategorii()
        {
            db.pridajPouzivatela("jan", "tajne");
            // A new user gets default module weights, one third each except the second at 1, and
            // the category defaults from ZozKategorii.
            Assert.Equal(new[] { 0.3333333f, 1f, 0.3333333f, 0.3333333f }, db.vratVahyModulov("jan"));
            Assert.Equal(new ZozKategorii().vratDefaultVahy(), db.vratVahyKategorii("jan"));

            // Module weights are passed as strings, and "0" is accepted. Category weights are one
            // space-separated string that is read back unchanged.
            Assert.True(db.zmenVahyModulov("jan", "0.5", "0.25", "1", "0"));
            Assert.Equal(new[] { 0.5f, 0.25f, 1f, 0f }, db.vratVahyModulov("jan"));
            Assert.True(db.zmenVahyKategorii("jan", "0 0 1"));
            Assert.Equal("0 0 1", db.vratVahyKategorii("jan"));
        }

        [Fact]
        public void SuborUlozenieVyberAOdstranenieSPrepojeniamiAOtvoreniami()
        {
            byte[] obsah = { 0, 1, 2, 250, 255 };
            db.vlozSubor(1234, "Zmluva", "Ján Novák", "Analýza", obsah);
            db.pridajPrepojenie(1234, 99, 2, 0.5f);
            db.pridajPrepojenie(99, 1234, 2, 0.5f);
            db.pridajDokumentPouzivatelovi(1234, 7);

            Zaznam zaznam = db.vyberSubor(1234);
            Assert.Equal(1234, zaznam.ID);
            Assert.Equal("Zmluva", zaznam.nazov);
            Assert.Equal("Ján Novák", zaznam.autor);
            Assert.Equal("Analýza", zaznam.kategoria);
            Assert.Equal(obsah, zaznam.subor);
            Assert.True(db.existujeDokument(1234));

            // Removing the file must also remove its links in both directions and the user's
            // opening record, so Recommender for user 7 then sees no documents.
            db.odstranSubor(1234);
            Assert.False(db.existujeDokument(1234));
            Assert.Empty(db.vratPrepojenia(1234));
            Assert.Empty(db.vratPrepojenia(99));
            Assert.Empty(new Recommender(7, Pomocnik.ConnectionString(subor)).docIds);
        }

        [Fact]
        public void PocetOtvoreniDokumentuRastie()
        {
            db.pridajDokumentPouzivatelovi(10, 1);
            // Each further opening by the same user raises the count at the first entry of UDH:
            // first 1, then 2.
            Assert.Equal(1, new Recommender(1, Pomocnik.ConnectionString(subor)).UDH[0][0]);
            db.pridajDokumentPouzivatelovi(10, 1);
            Assert.Equal(2, new Recommender(1, Pomocnik.ConnectionString(subor)).UDH[0][0]);
        }

        [Fact]
        public void PrepojeniaDokumentu()
        {
            db.pridajPrepojenie(1, 2, 1, 0.8f);
            db.pridajPrepojenie(1, 3, 3, 0.25f);
            db.pridajPrepojenie(2, 1, 1, 0.8f);

            // Only links whose source is document 1 are returned, in the order added: 2, then 3.
            // The reverse link from 2 to 1 is excluded.
            Prepojenie[] prepojenia = db.vratPrepojenia(1);
            Assert.Equal(new[] { 2, 3 }, prepojenia.Select(p => p.vratDokument()));
            Assert.Equal(new[] { 1, 3 }, prepojenia.Select(p => p.typ));
            Assert.Equal(new[] { 0.8f, 0.25f }, prepojenia.Select(p => p.relevancia));
        }
    }
}
