/*
 * Tests of the search-index system on its own. Each test gets a fresh folder, writes one
 * plain-text and one RTF document into it, indexes both and keeps their ids. The tests then check
 * word, phrase and field searches, lookup by id, counts, removal, switching the index folder,
 * reopening the index and the log. The RTF uses code-page and Unicode escapes, so the
 * accented-word searches also test its text extraction.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Calvenix.Tests
{
    public class CalvenixSystemTests
    {
        /// <summary>
        /// Field initialisers run before the constructor, so this folder is already chosen when the
        /// index and log paths are built from it.
        /// </summary>
        private readonly string priecinok = Pomocnik.NovyPriecinok();
        private readonly string index;
        private readonly string log;
        private readonly CalvenixSystem system;
        private readonly int idTxt;
        private readonly int idRtf;

        public CalvenixSystemTests()
        {
            index = Path.Combine(priecinok, "index");
            log = Path.Combine(priecinok, "log.txt");
            // The folder path ends with a separator, matching how the service passes its upload
            // path with the file name joined by concatenation.
            string dokumenty = Path.Combine(priecinok, "dokumenty") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dokumenty);
            File.WriteAllText(dokumenty + "zmluva.txt", "Zmluva o dielo uzavretá medzi objednávateľom a zhotoviteľom.");
            File.WriteAllText(dokumenty + "navrh.rtf", @"{\rtf1\ansi\ansicpg1250\deff0{\fonttbl{\f0 Arial;}}\f0 Technick\'e1 \'9atrukt\'fara syst\'e9mu\par \u268?as\'9d druh\'e1: architekt\'fara.}");

            system = new CalvenixSystem(index, log);
            // Argument order here is name, author, category, file, folder. The service's
            // pridajDokument instead takes the file before the category.
            idTxt = system.pridajDokDoIndexu("Zmluva o dielo", "Peter Novak", "Analýza", "zmluva.txt", dokumenty);
            idRtf = system.pridajDokDoIndexu("Návrh systému", "Eva Malá", "Architektúra", "navrh.rtf", dokumenty);
        }

        private int[] Najdi(string dotaz)
        {
            return system.vyhladajDokPodlaDotazu(dotaz).Select(d => d.VratID()).ToArray();
        }

        [Fact]
        public void PridanieTxtARtfDavaRozneId()
        {
            Assert.True(idTxt >= 0);
            Assert.True(idRtf >= 0);
            Assert.NotEqual(idTxt, idRtf);

            // Subor, ktory nejde skonvertovat, neblokuje dalsie pridavanie.
            string dokumenty = Path.Combine(priecinok, "dokumenty") + Path.DirectorySeparatorChar;
            // A file that cannot be read gives -1. Adding a readable file right after must still
            // give a valid id.
            Assert.Equal(-1, system.pridajDokDoIndexu("Chyba", "Eva Malá", "Analýza", "neexistuje.txt", dokumenty));
            Assert.True(system.pridajDokDoIndexu("Zmluva o dielo", "Peter Novak", "Analýza", "zmluva.txt", dokumenty) >= 0);

            // Vyhladavanie po kazdom pridani nenechava otvorene subory indexu.
            int otvorene = Directory.GetFileSystemEntries("/proc/self/fd").Length;
            for (int i = 0; i < 5; i++)
            {
                system.pridajDokDoIndexu("Zmluva o dielo", "Peter Novak", "Analýza", "zmluva.txt", dokumenty);
                Najdi("dielo");
            }
            Assert.InRange(Directory.GetFileSystemEntries("/proc/self/fd").Length, 0, otvorene + 3);
        }

        [Fact]
        public void VyhladanieSlovamiFrazouAPolami()
        {
            Assert.Equal(new[] { idTxt }, Najdi("zhotoviteľom"));
            Assert.Equal(new[] { idRtf }, Najdi("štruktúra"));
            // A quoted phrase must match in order. "časť druhá" occurs in the RTF, but the
            // reversed phrase does not.
            Assert.Equal(new[] { idRtf }, Najdi("\"časť druhá\""));
            Assert.Empty(Najdi("\"druhá časť\""));
            // Field queries: author matches the lowercase surname without its capital, and
            // category matches regardless of case.
            Assert.Equal(new[] { idTxt }, Najdi("autor:novak"));
            Assert.Equal(new[] { idRtf }, Najdi("kategoria:architektúra"));
            Assert.Empty(Najdi("nenajdeneslovo"));
            // An unclosed bracket makes the query unparsable, and the system then returns null
            // instead of an array.
            Assert.Null(system.vyhladajDokPodlaDotazu("zmluva [v2"));

            Dokument dokument = system.vyhladajDokPodlaDotazu("dielo")[0];
            Assert.Equal("Zmluva o dielo", dokument.VratNazov());
            Assert.Equal("zmluva.txt", dokument.VratSubor());
            Assert.Equal("Peter Novak", dokument.VratAutora());
            Assert.Equal("Analýza", dokument.VratKategoriu());
            // A real hit has relevance in the range 0.0001 to 1.
            Assert.InRange(dokument.VratRelevanciu(), 0.0001f, 1f);
        }

        [Fact]
        public void VyhladaniePodlaIdAPocetDokumentov()
        {
            Assert.Equal("Návrh systému", system.vyhladajDokPodlaId(idRtf).VratNazov());
            // Both ids are non-negative, so their sum plus 1 is larger than either and matches
            // neither. For example, ids 0 and 1 give 2.
            Assert.Null(system.vyhladajDokPodlaId(idTxt + idRtf + 1));
            Assert.Equal(2, system.vratPocetDokVIndexe());
        }

        [Fact]
        public void OdstranenieDokumentu()
        {
            Assert.Equal(0, system.odstranDokId(idTxt));
            // Removing the same id a second time returns 1 instead of 0.
            Assert.Equal(1, system.odstranDokId(idTxt));
            Assert.Empty(Najdi("zhotoviteľom"));
            Assert.Null(system.vyhladajDokPodlaId(idTxt));
            Assert.Equal(new[] { idRtf }, Najdi("štruktúra"));
            Assert.Equal(1, system.vratPocetDokVIndexe());
        }

        [Fact]
        public void ZmenaCestyKIndexu()
        {
            string iny = Path.Combine(priecinok, "iny");

            // Switching to an empty folder gives an empty index. Switching back finds the old
            // document, so the switch leaves the old index intact.
            Assert.Equal(0, system.zmenCestuKindexu(iny));
            Assert.Empty(Najdi("zhotoviteľom"));
            Assert.Equal(0, system.vratPocetDokVIndexe());

            Assert.Equal(0, system.zmenCestuKindexu(index));
            Assert.Equal(new[] { idTxt }, Najdi("zhotoviteľom"));
        }

        [Fact]
        public void NovySystemNaTomIstomIndexeNajdeStareDokumenty()
        {
            // A second system over the same folder sees both documents, so the first system's adds
            // are already on disk.
            CalvenixSystem novy = new CalvenixSystem(index, log);

            Assert.Equal(2, novy.vratPocetDokVIndexe());
            Assert.Equal(new[] { idTxt }, novy.vyhladajDokPodlaDotazu("zhotoviteľom").Select(d => d.VratID()));
        }

        [Fact]
        public void KazdeVolanieZapiseDoLogu()
        {
            string predtym = File.ReadAllText(log);
            // Each add logs the id it assigned, ending with \n.
            Assert.Contains("pridelene id: " + idRtf + "\n", predtym);

            system.vyhladajDokPodlaId(idTxt);
            system.vratPocetDokVIndexe();
            system.odstranDokId(idTxt);
            system.vyhladajDokPodlaDotazu("dielo");

            // Only the text appended after predtym is checked, so lines written by the
            // constructor's adds are not counted.
            string pridane = File.ReadAllText(log).Substring(predtym.Length);
            Assert.Contains("vratPocetDokVIndexe -> 2", pridane);
            Assert.Contains("vyhladajDokPodlaId(" + idTxt + ") -> najdeny", pridane);
            Assert.Contains("odstranDokId " + idTxt + " -> ok", pridane);
            // vratPocetDokVIndexe ran before the removal and so logs 2. The search for "dielo"
            // runs after idTxt was removed, so it finds 0, with the query and result on
            // consecutive lines.
            Assert.Contains("dotaz: dielo\n-> najdenych 0 dokumentov", pridane);
        }
    }
}
