using System;

namespace Calvenix
{
    /// <summary>
    /// object class for loading existed categories
    /// </summary>
    class ZozKategorii
    {
        // zoznam kategorii
        private String[] zoznam = new String[9];

        /// <summary>
        /// constructor which call method for filling array
        /// </summary>
        public ZozKategorii()
        {
            napln();
        }

        /// <summary>
        /// filling array with category names
        /// </summary>
        private void napln()
        {
            // The position of each name is its index in the weight text, so reordering these
            // breaks the meaning of stored weights.
            zoznam[0] = "Nešpecifikovaná";
            zoznam[1] = "Analýza";
            zoznam[2] = "Architektúra";
            zoznam[3] = "Používateľská príručka";
            zoznam[4] = "Smernice organizácie";
            zoznam[5] = "Technická dokumentácia";
            zoznam[6] = "Zdrojový kód Java";
            zoznam[7] = "Zdrojový kód C#";
            zoznam[8] = "Inštalačná príručka";
        }

        /// <summary>
        /// return array with category names
        /// </summary>
        /// <returns>category names</returns>
        public String[] vratZoznam()
        {
            return zoznam;
        }

        /// <summary>
        /// return default value of weights
        /// </summary>
        /// <returns>default value of weights</returns>
        public String vratDefaultVahy() {
            // Only pairs with x >= y are listed, because loading mirrors each pair; the diagonal
            // is 1 and every category pairs with 0 at 0,5. Numbers use a decimal comma.
            return "0 0 0,5 1 0 0,5 1 1 1 2 0 0,5 2 1 0,65 2 2 1 3 0 0,5 3 1 0,1 3 2 0,1 3 3 1 4 0 0,5 4 1 0,1 4 2 0,1 4 3 0,2 4 4 1 5 0 0,5 5 1 0,3 5 2 0,8 5 3 0,1 5 4 0,3 5 5 1 6 0 0,5 6 1 0,1 6 2 0,65 6 3 0,05 6 4 0,3 6 5 0,75 6 6 1 7 0 0,5 7 1 0,1 7 2 0,65 7 3 0,05 7 4 0,3 7 5 0,75 7 6 0,75 7 7 1 8 0 0,5 8 1 0,1 8 2 0,1 8 3 0,75 8 4 0,2 8 5 0,05 8 6 0,05 8 7 0,05 8 8 1";
        }
    }
}
