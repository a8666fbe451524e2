/*
 * Wraps one index directory behind a single object: an Indexer writes and optimizes, and a
 * Vyhladavac searches, checks ids and deletes, both opened on the same path in the constructor.
 * Adding draws a random numeric id and redraws while the searcher finds it, then indexes the
 * converted file text and optimizes. Deleting goes through the searcher and, on success, optimizes
 * and refreshes it. Searches and counts pass straight to the searcher.
 */
using System;
using System.IO;
using Seekafile.Plugin.Default;
using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers;
using Lucene.Net.Documents;

namespace Calvenix
{
    public class LuceneModul  
    {
        /// <summary>
        /// Exclusive upper bound for the first random id, so it falls in 0 to 14999.
        /// </summary>
        private const int MAX = 15000; 
        private Indexer indexer;
        private Vyhladavac vyhladavac;
        private String cestaIndex = "";   

        public LuceneModul(String cesta)
        {
            cestaIndex = cesta;

            indexer = new Indexer(cestaIndex);
            vyhladavac = new Vyhladavac(cestaIndex);
        }

        public void zatvorModul()
        {
            indexer.zatvorZapisovacDoIndexu();
            vyhladavac.zatvor();
        }

        public int pridajDokument(String nazov, String autor, String kategoria, String subor, String cestaKsuboru) 
        {
            Random cislo = new Random();
            int ranCislo = cislo.Next(MAX);
            
            vyhladavac.obnovVyhladavac();
            while(vyhladavac.existujeId(ranCislo.ToString()))  //ak ID uz existuje znova random
            {
                // Each retry draws from the whole non-negative int range, not only below MAX.
                ranCislo = cislo.Next();
            }

            try
            {
                Console.WriteLine("Pridavam dokument...\n");
                // The id is stored as a decimal string, and searches parse it back with int.Parse.
                indexer.PridajDokument(ranCislo.ToString(), nazov, autor, kategoria, subor, cestaKsuboru);
                indexer.optimalizujIndex();
                Console.WriteLine("Dokument bol uspesne pridany\n");
                Console.WriteLine("*********************************************************\n");
            }          
            catch (Exception e)
            {
                Console.WriteLine("Neuspesne pridanie!!!\n" + e.ToString());
                // Generated ids are never negative, so -1 tells the caller the add failed.
                return -1;
            }
            return ranCislo;
        }
        
        public int odstranDokId(int id)
        {
            int vysledok = vyhladavac.odstranDokId(id.ToString());

            // 0 means deleted, 1 means not found and -1 means the delete flag did not take; only
            // on 0 is the index optimized and the searcher refreshed, so later searches miss the
            // removed document.
            if (vysledok == 0)
            {
                Console.WriteLine("Dokument s id " + id + " uspesne odstraneny.");
                indexer.optimalizujIndex();

                vyhladavac.obnovVyhladavac();
            }
            return vysledok;
        }

        public Dokument[] vyhladajDokPodlaDotazu(String dotaz)
        {
            return vyhladavac.vyhladajDokPodlaDotazu(dotaz);
        }

        public Dokument vyhladajDokPodlaId(int id)
        {
            return vyhladavac.vyhladajDokPodlaId(id.ToString());
        }

        public int vratPocetDokVindexe()
        {
            return vyhladavac.vratPocetDokVindexe();
        }

        public String vratCestuKindexu()
        {
            return cestaIndex;
        }

        public void optimalizujIndex()
        {
            indexer.optimalizujIndex();
        }

        /// <summary>
        /// Picks an extractor by extension: exactly ".rtf", compared case-sensitively so ".RTF"
        /// does not match, goes to RtfPlugin, and every other file goes to IFilterPlugin.Extract.
        /// </summary>
        public static string konvertujDoTextu(string cestaKsuboru)
        {
            FileInfo suborInfo = new FileInfo(cestaKsuboru);

            if (suborInfo.Extension == ".rtf")
            {
                RtfPlugin rt = new RtfPlugin();
                return rt.getBody(cestaKsuboru);
            }

            return IFilterPlugin.Extract(cestaKsuboru);
        }

    }
}
