using System;
using System.Collections;
using System.Globalization;

namespace Calvenix
{
    /// <summary>
    /// category selection class
    /// </summary>
    public class Kategorie
    {
        /// <summary>
        /// Names are loaded anew on every load, so the matrix is sized by the nine categories.
        /// </summary>
        private ArrayList nazvyKategorii = new ArrayList();
        private float[,] matica;
        private String vahy;

        /// <summary>
        /// loading string with weight of category by Object ZozKategorii 
        /// and save as matrix
        /// </summary>
        public void NacitanieVah()
        {
            String[] nazvyKategorii;
            String[] pom;            
            char[] delimiter = { ' ' };
            ZozKategorii polkategorii = new ZozKategorii();
            nazvyKategorii = polkategorii.vratZoznam();
            int i;

            try
            {
                this.nazvyKategorii.Clear();
                for (i = 0; i < nazvyKategorii.Length; i++)
                {
                    this.nazvyKategorii.Add(nazvyKategorii[i]);
                }
                // Matrix rows and columns follow the order of the category names, so an index in
                // the weight text must match a position in that list.
                matica = new float[this.nazvyKategorii.Count,
                                   this.nazvyKategorii.Count];
                // The weight text is read as triples "x y weight"; a count not divisible by three
                // makes pom[i + 1] or pom[i + 2] throw.
                vahy = vahy.Trim();
                // Empty tokens, e.g. from two spaces in a row, are skipped.
                pom = vahy.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                i = 0;
                while (i < pom.Length)
                {
                    int x = int.Parse(pom[i]);
                    int y = int.Parse(pom[i + 1]);
                    // Weights use a decimal comma, so "0,5" reads as one half in any culture.
                    float hodnota = float.Parse(pom[i + 2].Replace(',', '.'), CultureInfo.InvariantCulture);
                    matica[x, y] = hodnota;
                    // Each pair is written both ways, making the matrix symmetric; pairs never
                    // listed keep weight 0.
                    matica[y, x] = hodnota;
                    i = i + 3;
                }
            }
            catch (Exception ex)
            {
                // Any parse or index error lands here, and pairs read before it stay in the
                // matrix.
                Console.WriteLine(ex.ToString() + "Súbor je prázdny.");
            }
        }

        private float[,] vratMaticu()
        {
            return matica;
        }

        /// <summary>
        /// find position on array
        /// </summary>
        /// <param name="kat1">name category1</param>
        /// <param name="kat2">name category2</param>
        /// <returns>weight between kat1 and kat2</returns>
        private float vratVahu(String kat1, String kat2)
        {
            // An unknown name gives -1, and indexing the matrix with it throws.
            int userka = this.nazvyKategorii.IndexOf(kat1);
            int dokumentka = this.nazvyKategorii.IndexOf(kat2);
            return matica[userka, dokumentka];
        }

        /// <summary>
        /// return aray of category names
        /// </summary>
        /// <returns>array with category names</returns>
        public ArrayList vratNazvyKategorii()
        {
            return nazvyKategorii;
        }

        /// <summary>
        /// calculation relevance depending categories
        /// </summary>
        /// <param name="kategoria">category of the user</param>
        /// <param name="vahyKategorii">string with weights</param>
        /// <param name="dokumenty">array with founded documents</param>
        /// <returns>recalculated array with relevance</returns>
        public Vysledok[] vypocetRelevancie(String kategoria, String vahyKategorii, Vysledok[] dokumenty)
        {
            this.vahy = vahyKategorii;
            NacitanieVah();
            float vaha;
            for (int i = 0; i < dokumenty.Length; i++)
            {
                vaha = vratVahu(kategoria,
                   dokumenty[i].kategoria);
                // Relevance is multiplied, so weight 0 removes a document's score and 0,5 halves
                // it, e.g. 0,8 becomes 0,4.
                dokumenty[i].relevancia = vaha * dokumenty[i].relevancia;
            }
            return dokumenty;
        }
    }
}
