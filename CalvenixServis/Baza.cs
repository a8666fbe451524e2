/*
 * Plain data holders for documents and search results. Dokument keeps its values in private fields
 * behind getters, and relevance is the only one that can change after construction. Prepojenie
 * ties a document id to a type and a relevance. Vysledok is the full result record, and
 * VysledokModulu keeps just an id and a relevance.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.SqlClient;

/// <summary>
/// Document
/// </summary>

namespace Calvenix
{
    public class Dokument
    {
        private int dokumentID;
        private string nazov;
        private string subor;
        private string autor;
        private string kategoria;
        private float relevancia;

        /// <summary>
        /// Arguments map by position: nd goes to nazov and ns goes to subor.
        /// </summary>
        public Dokument(int id, string nd, string ns, string aut, string kat, float r)
        {
            dokumentID = id;
            nazov = nd;
            subor = ns;
            autor = aut;
            kategoria = kat;
            relevancia = r;
        }

        public int VratID()
        {
            return dokumentID;
        }

        public string VratNazov()
        {
            return nazov;
        }

        public string VratSubor()
        {
            return subor;
        }

        public string VratAutora()
        {
            return autor;
        }

        public string VratKategoriu()
        {
            return kategoria;
        }

        public float VratRelevanciu()
        {
            return relevancia;
        }

        /// <summary>
        /// Any float is stored as given, including negative values or NaN, since there is no range
        /// check.
        /// </summary>
        public void NastavRelevanciu(float rel)
        {
            relevancia = rel;
        }
    }

    public class Prepojenie
    {
        public int dokument_ID;
        public int typ;
        public float relevancia;

        /// <summary>
        /// Because dokument_ID is public, this returns the same value as reading the field
        /// directly.
        /// </summary>
        public int vratDokument()
        {
            return dokument_ID;
        }
    }

    /* Structures */
    public struct Vysledok
    {
        public int id;
        public string nazov;
        public string autor;
        public string subor;
        public string kategoria;
        public float relevancia;
        public string sposobVyhladania; // hovori o tom, ci sa nasiel kniha alebo clanok
        public string ukazka;
    }

    /// <summary>
    /// As with Vysledok, assigning or passing this struct copies it, so changing a copy leaves the
    /// original untouched.
    /// </summary>
    public struct VysledokModulu
    {
        public int id;
        public float relevancia;
    }
}
