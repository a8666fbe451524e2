/*
 * Reads and edits the index through a Lucene IndexSearcher that stays open and is reopened only
 * when the index on disk has changed. Each id-based method parses the id as a query on the "id"
 * field with StandardAnalyzer and reads the resulting Hits, and reports more than one hit on the
 * console as a duplicate id. Deletion opens a separate IndexReader on the same path. Free-text
 * search runs against the unstored "text" field and returns stored metadata as Dokument objects.
 */
using System;
using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.QueryParsers;
using Lucene.Net.Documents;

namespace Calvenix
{
    class Vyhladavac
    {
        private String cestaIndex;
        private IndexSearcher vyhladavacVindexe;
        /// <summary>
        /// Shared field that each lookup reassigns for the field it targets; no state carries
        /// between calls.
        /// </summary>
        private QueryParser parser; 

        public Vyhladavac(String cesta)
        {
            cestaIndex = cesta;
            try
            {
                // If the index cannot be opened, the exception is printed and this field stays
                // null.
                vyhladavacVindexe = new IndexSearcher(cestaIndex);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Reopens the searcher only when the index changed since it was opened, so repeated
        /// searches without writes reuse one reader; the old searcher and its reader are closed.
        /// </summary>
        public void obnovVyhladavac()   //ak nastane zmena v indexe znova sa citaju subory a urobi sa novy vyhladavac
        { 
            if (!vyhladavacVindexe.GetIndexReader().IsCurrent())
            {  
                // The new searcher is assigned before the old one closes, so the field never holds
                // a closed searcher.
                IndexSearcher staryVyhladavac = vyhladavacVindexe;
                vyhladavacVindexe = new IndexSearcher(cestaIndex); 
                staryVyhladavac.Close();
            } 
        }

        public void zatvor()
        {
            try
            {
                vyhladavacVindexe.Close();
            }
            catch (System.IO.IOException) { }  //ignorujem    
        }

        public Boolean existujeId(String id)  //kontroluje to ci sa id uz v indexe nenachadza
        {                                        //vyhlada presne zhodu aj pri textoch s medzerou
            // A null id prints a message and reports the id as absent instead of throwing.
            if (id == null)
            {
                Console.WriteLine("Nekorektne ID\n");
                return false;
            }

            obnovVyhladavac();

            parser = new QueryParser("id", new StandardAnalyzer());
            Query zadanyDotaz = parser.Parse(id);
            Hits vysledky = vyhladavacVindexe.Search(zadanyDotaz);

            // Exactly one hit means the id is taken and zero means it is free; two or more print a
            // reindex warning and also return false.
            if (vysledky.Length() == 0)
            {
                return false;
            }
            else if (vysledky.Length() == 1)
            {
                return true;
            }

            Console.WriteLine("*******************************************************");
            Console.WriteLine("* Dva rovnake ID v indexe!!! - potreba preindexovania *");
            Console.WriteLine("*******************************************************");
            return false;
        }

        public Dokument vyhladajDokPodlaId(String id)
        {
                obnovVyhladavac();

                parser = new QueryParser("id", new StandardAnalyzer());
                Query zadanyDotaz = parser.Parse(id);
                Hits vysledky = vyhladavacVindexe.Search(zadanyDotaz);

                // Zero hits return null; with duplicates the warning is printed, but the first,
                // highest-scoring hit is still returned.
                if (vysledky.Length() == 0)
                {
                    return null; 
                }
                else if (vysledky.Length() > 1)
                {
                    Console.WriteLine("*******************************************************");
                    Console.WriteLine("* Dva rovnake ID v indexe!!! - potreba preindexovania *");
                    Console.WriteLine("*******************************************************");
                }
 
                // Builds the result from stored fields only, because "text" is indexed without
                // being stored; the "id" value must be a decimal integer for int.Parse.
                Dokument nasliDokument = new Dokument(int.Parse(vysledky.Doc(0).Get("id").ToString()), vysledky.Doc(0).Get("nazov").ToString(),
                                                        vysledky.Doc(0).Get("subor").ToString(), vysledky.Doc(0).Get("autor").ToString(), vysledky.Doc(0).Get("kategoria").ToString(),
                                                        vysledky.Score(0));       

                return nasliDokument;
        }

        public int odstranDokId(String id)  //odstrani dokument z indexu podla jeho id, pouzite je luceneID z indexu nie moje id
        {                                   
            obnovVyhladavac();

            parser = new QueryParser("id", new StandardAnalyzer());
            Query zadanyDotaz = parser.Parse(id);
            Hits vysledky = vyhladavacVindexe.Search(zadanyDotaz);

            if (vysledky.Length() == 0)  //neexistuje zaznam v indexe
            {
                Console.WriteLine("Dokument s ID " + id + " nie je v indexe\n");
                return 1;
            }
            
            // Id(0) is Lucene's internal document number in this searcher, not the stored "id"
            // value; only the first hit is deleted.
            int luceneId = vysledky.Id(0);  //ID v indexe
            // A separate reader does the deletion; Indexer closes its writer after every
            // operation, so the index lock is free for this reader.
            IndexReader citac = IndexReader.Open(cestaIndex);
            citac.DeleteDocument(luceneId);     //v uz existujucom indexe sa znici dokument
            Console.WriteLine("Dokument s LuceneID " + luceneId + " vymazany: " + citac.IsDeleted(luceneId));

            if (citac.IsDeleted(luceneId))  //ci je dokument uspesne vymazany
            {
                try
                {
                    // Closing the reader writes the pending deletion to the index; an
                    // UnauthorizedAccessException here is swallowed, and 0 is still returned.
                    citac.Close();    //aktualizuje zmeny v indexe, lebo sa nastavil falg pre vymazanie 
                }
                catch(System.UnauthorizedAccessException) {}          
                return 0;
            }
            
            citac.Close();
            // Reached when the delete flag did not take, reported as -1.
            return -1;
        }

        public Dokument[] vyhladajDokPodlaDotazu(String dotaz)
        {
            obnovVyhladavac();

            // Free-text queries target "text", which holds the content converted from the file.
            parser = new QueryParser("text", new StandardAnalyzer());

            try
            {

                Query zadanyDotaz = parser.Parse(dotaz);
                Hits vysledky = vyhladavacVindexe.Search(zadanyDotaz);

                // Hits come in score order, so the array is ranked best first; no matches give an
                // empty array.
                Dokument[] nasliDokument = new Dokument[vysledky.Length()];
                Document dokument;

                for (int i = 0; i < vysledky.Length(); i++)
                {
                    dokument = vysledky.Doc(i);
                    nasliDokument[i] = new Dokument(int.Parse(dokument.Get("id").ToString()), dokument.Get("nazov").ToString(),
                                                    dokument.Get("subor").ToString(), dokument.Get("autor").ToString(), dokument.Get("kategoria").ToString(),
                                                    vysledky.Score(i));
                }
                return nasliDokument;
            }
            catch(ParseException)  //skonvertovany text nie je v pouzitom tvare retazca
            {
                Console.WriteLine("Nekorektny dotaz!\n");
                // A query that fails to parse returns null, unlike the empty array for no matches.
                return null;
            }
        }

        public int vratPocetDokVindexe()
        {
            // NumDocs leaves out deleted documents and counts the searcher as last refreshed,
            // since nothing refreshes it here.
            return vyhladavacVindexe.GetIndexReader().NumDocs(); 
        }
    }
}
