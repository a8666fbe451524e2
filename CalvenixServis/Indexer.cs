using System;
using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Seekafile.Plugin.Default;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;

namespace Calvenix
{
    /// <summary>
    /// Owns the index writer; each add or optimize opens a fresh writer in append mode and closes
    /// it again, so the writer is only held open across one operation.
    /// </summary>
    class Indexer
    {
        private IndexWriter zapisovacDoIndexu;
        private String cestaIndex = "";

        public Indexer(String cesta)
        {
            cestaIndex = cesta;

            // The index counts as existing only when a non-empty segments file is in the folder;
            // otherwise the writer is created with create set to true, which starts a new, empty
            // index.
            if (File.Exists(cesta + "\\segments") && File.ReadAllText(cesta + "\\segments") != "")
                zapisovacDoIndexu = new IndexWriter(cestaIndex, new StandardAnalyzer(), false);  //vytvoreny nove uz sa nevytvara index
            else
                zapisovacDoIndexu = new IndexWriter(cestaIndex, new StandardAnalyzer(), true); //vytvori sa index pokial neexistuje inak sa prepise
            zapisovacDoIndexu.Close();  // uvolni zamok indexu pre dalsie zapisovace a mazanie
        }

        public void otvorZapisovacDoIndexu()
        {                                              
            zapisovacDoIndexu  = new IndexWriter(cestaIndex, new StandardAnalyzer(), false);
        }

        public void zatvorZapisovacDoIndexu()
        {
            zapisovacDoIndexu.Close();
        }

        /// <summary>
        /// Only the subor field is stored but not indexed, so it can be read back but never
        /// matched; text is indexed but not stored, so search results cannot return the document
        /// body.
        /// </summary>
        public Document VytvorDokument(String id, String nazov, String autor, String kategoria, String subor, String text)
        {
            Document document = new Document();

            // The id is tokenized by the same analyzer as queries, which is why lookups by id go
            // through the query parser rather than an exact term.
            document.Add(new Field("id", id,
                Field.Store.YES, Field.Index.TOKENIZED));               
            document.Add(new Field("nazov", nazov,
                Field.Store.YES, Field.Index.TOKENIZED));              
            document.Add(new Field("autor", autor,
                Field.Store.YES, Field.Index.TOKENIZED));             
            document.Add(new Field("kategoria", kategoria,
                Field.Store.YES, Field.Index.TOKENIZED));              
            document.Add(new Field("subor", subor,      //uklada sa iba kvoli zisteniu velkosti pomocou GetLength
                Field.Store.YES, Field.Index.NO));              
            document.Add(new Field("text", text,
                Field.Store.NO, Field.Index.TOKENIZED)); 

            return document;
        } 

        /// <summary>
        /// The writer is reopened here because the constructor's writer is closed once the index
        /// is opened or created.
        /// </summary>
        public void PridajDokument(String id, String nazov, String autor, String kategoria, String subor, String cestaKsuboru)
        {   
            otvorZapisovacDoIndexu();
            try
            {
                // Conversion happens while the writer is open, so a conversion failure still
                // closes the writer before the exception propagates.
                String textOsuboru = LuceneModul.konvertujDoTextu(cestaKsuboru + subor);  

                zapisovacDoIndexu.AddDocument(VytvorDokument(id, nazov, autor, kategoria, subor, textOsuboru));
            }
            finally
            {
                zatvorZapisovacDoIndexu();
            }
        }

        /// <summary>
        /// Optimize merges all segments into one; it runs with its own writer, so the caller must
        /// not hold another writer on the same folder.
        /// </summary>
        public void optimalizujIndex()
        {
            Console.WriteLine("Optimalizujem index...\n");
            otvorZapisovacDoIndexu();
            zapisovacDoIndexu.Optimize();
            zatvorZapisovacDoIndexu();
            Console.WriteLine("Index uspesne optimalizovany\n");
            Console.WriteLine("*********************************************************\n");
        }

    }
}
