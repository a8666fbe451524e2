/*
 * Plain file record that DB.vyberSubor fills from one subor row.
 */
namespace Calvenix
{
    public class Zaznam
    {
        public int ID;
        public string nazov; // nazov suboru

        public string autor;
        public string kategoria;
        public byte[] subor; // obsah suboru
    }
}
