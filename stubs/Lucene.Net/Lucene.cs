// Stand-in for the Lucene.Net 2.0 API: only the members that Indexer.cs, Vyhladavac.cs and
// LuceneModul.cs call, handing the work on to Lucene.Net 4.8 (extern alias L48). The 4.8 index
// lives in the subfolder lucene48 of the index folder; the folder itself gets the non-empty file
// "segments" by which Indexer tells an existing index, as a 2.0 index has it.
extern alias L48;
using System;
using System.Collections.Generic;
using System.IO;
using L48Analysis = L48::Lucene.Net.Analysis;
using L48Documents = L48::Lucene.Net.Documents;
using L48Index = L48::Lucene.Net.Index;
using L48Search = L48::Lucene.Net.Search;
using L48Version = L48::Lucene.Net.Util.LuceneVersion;

namespace Lucene.Net.Analysis
{
    public abstract class Analyzer
    {
        internal abstract L48Analysis.Analyzer Analyzer48 { get; }
    }
}

namespace Lucene.Net.Analysis.Standard
{
    public class StandardAnalyzer : Lucene.Net.Analysis.Analyzer
    {
        private readonly L48Analysis.Analyzer analyzer = new L48::Lucene.Net.Analysis.Standard.StandardAnalyzer(L48Version.LUCENE_48);

        internal override L48Analysis.Analyzer Analyzer48 { get { return analyzer; } }
    }
}

namespace Lucene.Net.Documents
{
    public class Document
    {
        internal readonly L48Documents.Document dokument;

        public Document() : this(new L48Documents.Document()) { }

        internal Document(L48Documents.Document dokument)
        {
            this.dokument = dokument;
        }

        public void Add(Field field)
        {
            dokument.Add(field.pole);
        }

        public string Get(string name)
        {
            return dokument.Get(name);
        }
    }

    public class Field
    {
        internal readonly L48Documents.Field pole;

        public Field(string name, string value, Store store, Index index)
        {
            L48Documents.FieldType typ = new L48Documents.FieldType();
            typ.IsStored = store == Store.YES;
            typ.IsIndexed = index != Index.NO;
            typ.IsTokenized = index == Index.TOKENIZED;
            pole = new L48Documents.Field(name, value, typ);
        }

        /// <summary>
        /// Store has only YES and NO here, and Index below has only TOKENIZED and NO. Lucene.Net
        /// 2.0 also has Store.COMPRESS and Index.UN_TOKENIZED, and neither can be passed to this
        /// constructor.
        /// </summary>
        public sealed class Store
        {
            public static readonly Store YES = new Store();
            public static readonly Store NO = new Store();
        }

        public sealed class Index
        {
            public static readonly Index TOKENIZED = new Index();
            public static readonly Index NO = new Index();
        }
    }
}

namespace Lucene.Net.Index
{
    public class IndexWriter
    {
        private L48Index.IndexWriter zapisovac;

        // As in 2.0, the writer holds the folder's write lock from construction until Close.
        public IndexWriter(string path, Lucene.Net.Analysis.Analyzer a, bool create)
        {
            zapisovac = Otvor(path, a, create ? L48Index.OpenMode.CREATE : L48Index.OpenMode.APPEND);
            if (create)
            {
                zapisovac.Commit();
                File.WriteAllText(System.IO.Path.Combine(path, "segments"), "lucene48\n");
            }
        }

        internal static L48::Lucene.Net.Store.Directory Adresar(string path)
        {
            return L48::Lucene.Net.Store.FSDirectory.Open(System.IO.Path.Combine(path, "lucene48"));
        }

        internal static L48Index.IndexWriter Otvor(string path, Lucene.Net.Analysis.Analyzer a, L48Index.OpenMode mod)
        {
            L48Index.IndexWriterConfig nastavenie = new L48Index.IndexWriterConfig(L48Version.LUCENE_48, a.Analyzer48);
            nastavenie.OpenMode = mod;
            return new L48Index.IndexWriter(Adresar(path), nastavenie);
        }

        public void AddDocument(Lucene.Net.Documents.Document doc)
        {
            zapisovac.AddDocument(doc.dokument);
        }

        public void Optimize()
        {
            zapisovac.ForceMerge(1);
        }

        // Commits the changes and releases the write lock.
        public void Close()
        {
            if (zapisovac != null)
                zapisovac.Dispose();
            zapisovac = null;
        }
    }

    public class IndexReader
    {
        internal readonly L48Index.DirectoryReader citac;
        private readonly string cesta;
        private readonly HashSet<int> zmazane = new HashSet<int>();

        internal IndexReader(L48Index.DirectoryReader citac, string cesta)
        {
            this.citac = citac;
            this.cesta = cesta;
        }

        public static IndexReader Open(string path)
        {
            return new IndexReader(L48Index.DirectoryReader.Open(IndexWriter.Adresar(path)), path);
        }

        public bool IsCurrent()
        {
            return citac.IsCurrent();
        }

        public int NumDocs()
        {
            return citac.NumDocs - zmazane.Count;
        }

        /// <summary>
        /// Deleting here only records the number, and the write lock is taken when Close writes the
        /// deletions. In Lucene.Net 2.0, DeleteDocument takes the folder's write lock at once and
        /// fails while a writer holds it, or if the index changed since the reader was opened.
        /// </summary>
        public void DeleteDocument(int docNum)
        {
            if (!IsDeleted(docNum))
                zmazane.Add(docNum);
        }

        public bool IsDeleted(int n)
        {
            L48::Lucene.Net.Util.IBits zive = L48Index.MultiFields.GetLiveDocs(citac);
            return zmazane.Contains(n) || (zive != null && !zive.Get(n));
        }

        // As in 2.0, the deletions are written when the reader is closed. The document numbers
        // are those of this reader's commit, which a writer's reader opened on it shares.
        public void Close()
        {
            if (zmazane.Count > 0)
            {
                using (L48Index.IndexWriter zapisovac = IndexWriter.Otvor(cesta, new Lucene.Net.Analysis.Standard.StandardAnalyzer(), L48Index.OpenMode.APPEND))
                using (L48Index.DirectoryReader aktualny = L48Index.DirectoryReader.Open(zapisovac, true))
                {
                    foreach (int n in zmazane)
                        if (!zapisovac.TryDeleteDocument(aktualny, n))
                            throw new IOException("Dokument " + n + " sa nepodarilo vymazat.");
                    zapisovac.Commit();
                }
                zmazane.Clear();
            }
            citac.Dispose();
        }
    }
}

namespace Lucene.Net.QueryParsers
{
    public class ParseException : Exception
    {
        public ParseException(string message, Exception inner) : base(message, inner) { }
    }

    public class QueryParser
    {
        private readonly L48::Lucene.Net.QueryParsers.Classic.QueryParser parser;

        public QueryParser(string field, Lucene.Net.Analysis.Analyzer a)
        {
            parser = new L48::Lucene.Net.QueryParsers.Classic.QueryParser(L48Version.LUCENE_48, field, a.Analyzer48);
        }

        public Lucene.Net.Search.Query Parse(string query)
        {
            try
            {
                return new Lucene.Net.Search.Query(parser.Parse(query));
            }
            catch (L48::Lucene.Net.QueryParsers.Classic.ParseException e)
            {
                throw new ParseException(e.Message, e);
            }
        }
    }
}

namespace Lucene.Net.Search
{
    public class Query
    {
        internal readonly L48Search.Query dotaz;

        internal Query(L48Search.Query dotaz)
        {
            this.dotaz = dotaz;
        }
    }

    public class IndexSearcher
    {
        private readonly Lucene.Net.Index.IndexReader citac;
        private readonly L48Search.IndexSearcher vyhladavac;

        public IndexSearcher(string path)
        {
            citac = Lucene.Net.Index.IndexReader.Open(path);
            vyhladavac = new L48Search.IndexSearcher(citac.citac);
        }

        public Hits Search(Query query)
        {
            L48Search.TopDocs najdene = vyhladavac.Search(query.dotaz, Math.Max(1, citac.citac.MaxDoc));
            return new Hits(vyhladavac, najdene.ScoreDocs);
        }

        public Lucene.Net.Index.IndexReader GetIndexReader()
        {
            return citac;
        }

        public void Close()
        {
            citac.citac.Dispose();
        }
    }

    // All hits, best first; as in 2.0, scores are scaled so that the top one is at most 1.
    public class Hits
    {
        private readonly L48Search.IndexSearcher vyhladavac;
        private readonly L48Search.ScoreDoc[] vysledky;
        private readonly float nasobok = 1;

        internal Hits(L48Search.IndexSearcher vyhladavac, L48Search.ScoreDoc[] vysledky)
        {
            this.vyhladavac = vyhladavac;
            this.vysledky = vysledky;
            if (vysledky.Length > 0 && vysledky[0].Score > 1)
                nasobok = 1 / vysledky[0].Score;
        }

        public int Length()
        {
            return vysledky.Length;
        }

        public Lucene.Net.Documents.Document Doc(int n)
        {
            return new Lucene.Net.Documents.Document(vyhladavac.Doc(vysledky[n].Doc));
        }

        public float Score(int n)
        {
            return vysledky[n].Score * nasobok;
        }

        public int Id(int n)
        {
            return vysledky[n].Doc;
        }
    }
}
