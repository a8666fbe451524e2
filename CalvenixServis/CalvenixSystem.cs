using System;
using System.IO;


namespace Calvenix
{
    /// <summary>
    /// Poskytuje kompletnu funkcionalitu systemu Calvenix.
    /// </summary>
    public class CalvenixSystem
    {
        /// <summary>
        /// Odkaz na instanciu rozhrania vyhladavacieho nastroja.
        /// </summary>
        private LuceneModul luceneModul;

        /// <summary>
        /// Relativna cesta adresara, v ktorom sa nachadza subor logu.
        /// Resp. cesta k suboru logu.
        /// </summary>
        private string cestaLogSuboru = "App_Data"+"\\"+"logCalvenix.txt";

        /// <summary>
        /// Relativna cesta adresara, v ktorom sa nachadza index.
        /// </summary>
        private string cestaKindexu = "App_Data" + "\\" + "index";


        /// <summary>
        /// Konstruktor.
        /// </summary>
        public CalvenixSystem(string cestaIndex, string cestaLog)
        {
            // Both paths are assigned before the module is built, because vytvorLuceneModul reads
            // cestaKindexu and logs to cestaLogSuboru on failure.
            this.cestaLogSuboru = cestaLog;
            this.cestaKindexu = cestaIndex;
            this.vytvorLuceneModul();
        }


        /// <summary>
        /// Zo zadaneho adresara indexu pripravi vyhladavaci nastroj.
        /// </summary> 
        /// <returns>Ak je vyhladavaci nastroj uspesne pripraveny vrati 0 inak -1.</returns>
        private int vytvorLuceneModul()
        {
            try
            {
                // Ak adresar indexu neexistuje, vytvori sa.
                if (System.IO.Directory.Exists(this.cestaKindexu) == false)
                {
                    System.IO.Directory.CreateDirectory(this.cestaKindexu);
                }
                this.luceneModul = new LuceneModul(this.cestaKindexu);
            }
            catch (Exception e)
            {
                // A failure leaves luceneModul unset (null on first construction), so public
                // methods called afterwards throw; the constructor does not check the -1.
                zapisDoLogu("chyba pri vytvarani lucene modulu\n" + e.ToString() + "\n");
                return -1;
            }
            return 0;
        }


        /// <summary>
        /// Pre instanciu luceneModul zmeni cestu adresara, v ktorom je uchovavany index.
        /// </summary>
        /// <param name="novaCestaKindexu"> Cesta, kde je uhloveny existujuici index. </param>
        /// <returns>Ak je cesta uspesne nastavena vrati 0 inak -1.</returns>
        public int zmenCestuKindexu(string novaCestaKindexu)
        {
            // This log entry has no line break; the result of vytvorLuceneModul is not appended,
            // so only a failure message (from its catch) completes the line.
            zapisDoLogu("*** " + DateTime.Now + " *** zmena adresara indexu na " + novaCestaKindexu + " -> ");
            this.cestaKindexu = novaCestaKindexu;
            // The old module is closed before the new one is built; if building fails, luceneModul
            // still refers to the closed module and later calls go to it.
            this.luceneModul.zatvorModul();
            return this.vytvorLuceneModul();
        }


        /// <summary>
        /// Vrati pocet dokumentov uchovavanych v indexe.
        /// </summary>
        /// <returns>Pocet dokumentov v indexe, ktory vrati vyhladavaci nastroj.</returns>
        public int vratPocetDokVIndexe()
        {
            // This call is outside any try block, so an exception from the module reaches the
            // caller without a log entry.
            int pocet = this.luceneModul.vratPocetDokVindexe();
            zapisDoLogu("*** " + DateTime.Now + " *** : vratPocetDokVIndexe -> " + pocet + "\n");
            return pocet;
        }


        /// <summary>
        /// Zo zadaneho retazca, vytvori vyhladavaci dotaz, ktorym prehlada index.
        /// </summary>
        /// <param name="dotaz">Retazec, z ktoreho je vytvoreny dotaz.</param>
        /// <returns>
        /// Ak je pri vytvarani dotazu chyba vrati null. Inak vrati pole dokumentov,
        /// ktore splnuju poziadavu zadaneho dotazu.
        /// </returns>
        public Dokument[] vyhladajDokPodlaDotazu(string dotaz)
        {
            zapisDoLogu("*** " + DateTime.Now + " *** : vyhladajDokPodlaDotazu\ndotaz: " + dotaz + "\n");
            Dokument[] najdeneDok = this.luceneModul.vyhladajDokPodlaDotazu(dotaz);
            // null from the module means the query string could not be parsed; an empty array
            // means a valid query with no hits, and both are passed through unchanged.
            if (najdeneDok == null)
            {
                zapisDoLogu("-> nekorektny dotaz\n");
            }
            else
            {
                zapisDoLogu("-> najdenych " + najdeneDok.Length + " dokumentov\n");
            }

            return najdeneDok;
        }


        /// <summary>
        /// Pokusi sa najst dokument, ktorý ma zhodu pridelenu id.
        /// </summary>
        /// <param name="id">Identifikacne cislo dokumentu.</param>
        /// <returns>Ak je dokumet najdeny vrati dany dokument inak vrati null.</returns>
        public Dokument vyhladajDokPodlaId(int id)
        {
            zapisDoLogu("*** " + DateTime.Now + " *** : vyhladajDokPodlaId(" + id + ") -> ");
            // null means no document with this id; it is logged and returned without raising an
            // error.
            Dokument dok = this.luceneModul.vyhladajDokPodlaId(id);
            if (dok == null)
            {
                zapisDoLogu("nenajdeny\n");
            }
            else
            {
                zapisDoLogu("najdeny\n");
            }
            return dok;
        }


        /// <summary>
        /// Ulozi novy dokument do indexu.
        /// </summary>
        /// <param name="nazov">Nazov dokumentu.</param>
        /// <param name="autor">Autor dokumentu.</param>
        /// <param name="kategoria">Kategoria dokumentu.</param>
        /// <param name="subor">Kompletny nazov suboru v ktorom je ulozeny dokument</param>
        /// <param name="cestaKsuboru">Cesta k suboru.</param>
        /// <returns>
        /// Ak dojde k chybe alebo dokument nejde ulozit do indexu, metoda vrati -1. Inak je dany
        /// dokument do indexu ulozeny a metoda vrati id priradene tomuto dokumentu.
        /// </returns>
        public int pridajDokDoIndexu(string nazov, string autor, string kategoria, string subor, string cestaKsuboru)
        {
            zapisDoLogu("*** " + DateTime.Now + " *** : pridanieDokDoIndexu ... indexovanie -> ");
            // Starts at -1 so the method returns -1 whenever the module does not supply an id.
            int id = -1;
            try
            {
                id = this.luceneModul.pridajDokument(nazov, autor, kategoria, subor, cestaKsuboru);
                // The module signals failure with -1 instead of an exception; both paths return -1
                // to the caller.
                if (id == -1)
                {
                    zapisDoLogu("chyba vo volani metody luceneModul.pridajDokument(...)\n" +
                        "\nnazov: " + nazov + "\nautor: " + autor + "\nkategoria: " + kategoria
                        + "\nsubor: " + subor + "\n\n");
                }
                else
                {
                    zapisDoLogu("ok\npridelene id: " + id + "\nnazov: " + nazov + "\nautor: " + autor + "\nkategoria: " + kategoria
                        + "\nsubor: " + subor + "\n\n");
                }
            }
            catch (Exception e)
            {
                zapisDoLogu("chyba Lucene\n" + e.ToString() + "\n\n");
                return -1;
            }
            return id;
        }


        /// <summary>
        /// Odstrani dokument z indexu na zaklade zadaneho identifikatora.
        /// </summary>
        /// <param name="id">Identifikacny kod dokumentu.</param>
        /// <returns>
        /// Ak kedykolvek dojde k chybe metoda vrati -1. Ak vsetko prebehlo korektne metoda vrati 0 
        /// alebo 1 v zavislosti od toho ci sa dokument nachadza v indexe alebo nie.
        /// </returns>
        public int odstranDokId(int id)
        {
            zapisDoLogu("*** " + DateTime.Now + " *** : odstranDokId " + id + " -> ");
            try
            {
                int vysledok = this.luceneModul.odstranDokId(id);
                // Result codes: 0 removed, 1 no document with this id, any other value is a module
                // error and is returned as is.
                if (vysledok == 0)
                {
                    zapisDoLogu("ok\n");
                }
                else if (vysledok == 1)
                {
                    zapisDoLogu("dokument s danym id neexistuje\n");
                }
                else
                {
                    zapisDoLogu("chyba pri odstranovani dokumentu\n");
                }
                return vysledok;
            }
            catch (Exception e)
            {
                // Exceptions are turned into -1, so callers cannot tell a thrown error from a
                // module error code other than 0 or 1.
                zapisDoLogu("chyba\n" + e.ToString() + "\n\n");
                return -1;
            }
        }


        /// <summary>
        /// Do suboru logu zapise zadany retazec.
        /// </summary>
        /// <param name="text">Retazec, ktory je zapisany do suboru.</param>
        private void zapisDoLogu(String text)
        {
            // Each entry opens, appends and closes the file; exceptions from writing the log are
            // not caught here and propagate to the caller, even from inside the catch blocks of
            // other methods.
            File.AppendAllText(this.cestaLogSuboru, text);
        }
    }
}
