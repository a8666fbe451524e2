/*
 * Plain user record that DB fills from one pouzivatel row, stored hash included.
 */
namespace Calvenix
{
    public class Pouzivatel
    {
        public int ID;
        public string login;
        public string heslo;
        public float vaha1;
        public float vaha2;
        public float vaha3;
        public float vaha4;
        public string vahyKategorii;
    }
}
