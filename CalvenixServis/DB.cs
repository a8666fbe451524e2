/*
 * Wraps SQL Server access for users, stored files, links between documents and per-user open
 * counts. pripojSa must run first: it opens a test connection and stores the connection string
 * only if that connection reaches the Open state, and every other method builds its connections
 * from that string. Each other method creates its own SqlConnection, runs one or more commands and
 * closes it in a finally block, so no connection is kept between calls. Passwords go through
 * hashHesla: pridajPouzivatela stores a fresh "salt:hash" and overLogin recomputes it with the
 * stored salt. Deleting a file or a user also deletes the rows in the link and open-count tables
 * that carry its ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Calvenix
{
    public class DB
    {
        /// <summary>
        /// Server settings are filled in by pripojSa only after a successful test connection; the
        /// queries build their connections from conn_string.
        /// </summary>
        string server;
        string databaza;
        string login;
        string heslo;
        /// <summary>
        /// Null until pripojSa succeeds, so calling any query method before that leaves its
        /// connection without a connection string and Open fails.
        /// </summary>
        string conn_string;

        /// <summary>
        /// Gates console output only in existujeDokument, pridajDokumentPouzivatelovi,
        /// pridajPrepojenie and vratPrepojenia; the other methods write to the console
        /// unconditionally.
        /// </summary>
        private bool debug = true;

        /// <summary>
        /// Tests the given settings by opening and closing one connection and keeps them only when
        /// the connection is open.
        /// </summary>
        public void pripojSa(string server, string databaza, string login, string heslo)
        {
            // This local shadows the field of the same name; it is copied into the field only in
            // the success branch below.
            String conn_string = "Data Source = " + server + "; Initial Catalog =" + databaza + "; user = " + login + "; password=" + heslo + ";";

            SqlConnection pripojeni = new SqlConnection(conn_string);

            Console.WriteLine(pripojeni.State);
            // Echoes the target without the password part.
            Console.WriteLine("Data Source = " + server + "; Initial Catalog =" + databaza + "; user = " + login + ";");

            try
            {
                pripojeni.Open();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // Rethrows after logging, so the caller sees the failure and the stored settings
                // keep their previous values.
                throw;
            }
            // Only the Open state commits the new settings; otherwise the message is printed and
            // an earlier successful setup stays in effect.
            if (pripojeni.State == System.Data.ConnectionState.Open)
            {
                Console.WriteLine("Pripojenie uspesne");

                this.server = server;
                this.databaza = databaza;
                this.login = login;
                this.heslo = heslo;
                this.conn_string = conn_string;
            }
            else
            {
                Console.WriteLine("Nepodarilo sa propojit na server: " + server + " databazu: " + databaza + " s pouzivatelskym menom: " + login);
            }
            // The connection is only a test and is closed in both branches.
            pripojeni.Close();
        }

        /// <summary>
        /// Open is outside the try, so a connection that cannot open throws instead of returning
        /// false.
        /// </summary>
        public bool otestujSpojenie()
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                if (pripojeni.State == System.Data.ConnectionState.Open)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                pripojeni.Close();
            }
        }

        /// <summary>
        /// Returns false for an unknown login or a wrong password and true only when the recomputed
        /// hash string equals the stored one.
        /// </summary>
        public Boolean overLogin(string login, string heslo)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);
            
            try
            {
                pripojeni.Open();
                Console.WriteLine("Overujem login a heslo");

                String query = "SELECT login,heslo FROM pouzivatel WHERE login = @login";

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                // A null login is sent as an empty string, which matches only a user whose login
                // is empty.
                command.Parameters.AddWithValue("@login", login ?? "");


                SqlDataReader dr = command.ExecuteReader();
                if (!dr.HasRows)
                {
                    Console.WriteLine("login neexistuje");
                    return false;
                }
                // Only the first matching row is checked.
                dr.Read();
                string ulozene = dr["heslo"].ToString();
                // The part before ':' is the Base64 salt; hashHesla returns salt + ":" + hash, so
                // the whole stored string is compared, not just the hash. A stored value that is
                // not valid Base64 before the colon makes FromBase64String throw, and the
                // exception leaves the method after the finally closes the connection.
                if (hashHesla(heslo, Convert.FromBase64String(ulozene.Split(':')[0])) != ulozene)
                {
                    Console.WriteLine("zle heslo");
                    return false;
                }

                Console.WriteLine("ok");
                return true;


            }
            finally
            {
                pripojeni.Close();
            }
        }

        /// <summary>
        /// Heslo sa uklada ako sol a PBKDF2 hash hesla ("sol:hash" v Base64); bez soli sa vytvori nova.
        /// </summary>
        private static string hashHesla(string heslo, byte[] sol)
        {
            // A null salt means a new password: 16 random bytes are drawn, as pridajPouzivatela
            // does through hashHesla(heslo, null).
            if (sol == null)
            {
                sol = new byte[16];
                using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                    generator.GetBytes(sol);
            }
            // PBKDF2 with SHA-256 and 100000 iterations yields 32 bytes; Base64 of the 16-byte
            // salt is 24 characters and of the hash 44, so the result is 69 characters including
            // the colon. A null password is hashed as an empty string.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(heslo ?? "", sol, 100000, HashAlgorithmName.SHA256))
                return Convert.ToBase64String(sol) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
        }

        /// <summary>
        /// Adds one row to subor; the int ID goes into the text as a quoted literal while the other
        /// values are parameters, with null strings stored as empty.
        /// </summary>
        public void vlozSubor(int ID, String nazov, String autor, string kategoria, Byte[] subor)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                string query = "INSERT INTO subor(ID_lucene, nazov, autor, subor, kategoria) values('" + ID + "', @nazov, @autor, @obsahDokumentu, @kategoria)";
                SqlCommand insert = new SqlCommand(query, pripojeni);
                // Typed as Image so the byte array is sent as binary data.
                SqlParameter param = new SqlParameter("@obsahDokumentu", System.Data.SqlDbType.Image);
                param.Value = subor;
                insert.Parameters.Add(param);
                insert.Parameters.AddWithValue("@nazov", nazov ?? "");
                insert.Parameters.AddWithValue("@autor", autor ?? "");
                insert.Parameters.AddWithValue("@kategoria", kategoria ?? "");
                insert.ExecuteNonQuery();
                Console.WriteLine("Zaznam pridany");
            }
            finally
            {
                pripojeni.Close();
            }
        }

        /// <summary>
        /// Returns a new Zaznam even when no row matches, with ID 0 and null fields; if several
        /// rows match, the last one read wins.
        /// </summary>
        public Zaznam vyberSubor(int ID)
        {
            Zaznam dokument = new Zaznam();

            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                String query = "SELECT * FROM subor WHERE ID_lucene='" + ID + "'";
                Console.WriteLine(query);


                SqlCommand command = new SqlCommand(query, pripojeni);
                Console.WriteLine("vykonavam query");
                SqlDataReader dr = command.ExecuteReader();
                Console.WriteLine("query vykonane");

                while (dr.Read())
                {
                    // Columns are read by position 1 to 5, so the table's column order must match;
                    // position 0 is not read.
                    dokument.ID = (int)dr[1];
                    dokument.nazov = dr[2].ToString();
                    dokument.autor = dr[3].ToString();
                    // The cast needs a non-null binary value; a DBNull in that column throws
                    // InvalidCastException.
                    dokument.subor = (Byte[])dr[4];
                    dokument.kategoria = dr[5].ToString();
                    Console.WriteLine(dr[1] + " " + dr[2] + " " + dr[3] + " " + dr[4] + " " + dr[5]);
                }

            }
            finally
            {
                pripojeni.Close();
            }
            return dokument;
        }

        /// <summary>
        /// Deletes the file row, then links where it is dok1, links where it is dok2, then its open
        /// counts, all on one connection and without a transaction, so a failure part way leaves
        /// the earlier deletes in place.
        /// </summary>
        public void odstranSubor(int ID)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                String query = "DELETE FROM subor WHERE ID_lucene='" + ID + "'";
                Console.WriteLine(query);


                SqlCommand command = new SqlCommand(query, pripojeni);
                Console.WriteLine("vykonavam query");
                SqlDataReader dr = command.ExecuteReader();
                Console.WriteLine("query vykonane");

                // Each reader is closed before the next command, because a SqlConnection without
                // multiple active result sets allows only one open reader.
                dr.Close();

                query = "DELETE FROM prepojeniaDokumentov WHERE dok1='" + ID + "'";
                command = new SqlCommand(query, pripojeni);
                dr = command.ExecuteReader();

                dr.Close();

                query = "DELETE FROM prepojeniaDokumentov WHERE dok2='" + ID + "'";
                command = new SqlCommand(query, pripojeni);
                dr = command.ExecuteReader();

                dr.Close();

                query = "DELETE FROM pocetnostOtvoreni WHERE ID_dokument='" + ID + "'";
                command = new SqlCommand(query, pripojeni);
                dr = command.ExecuteReader();
                dr.Close();

            }
            finally
            {
                pripojeni.Close();
            }
        }

        /// <summary>
        /// True when COUNT(*) for the login is above zero; a missing row or zero count gives false.
        /// </summary>
        public Boolean existujePouzivatel(string login)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);
            pripojeni.Open();
            try
            {
                String query = "SELECT COUNT(*) FROM pouzivatel WHERE login=@login";

                Console.WriteLine(query);



                    SqlCommand command = new SqlCommand(query, pripojeni);
                    command.Parameters.AddWithValue("@login", login ?? "");
                    SqlDataReader dr = command.ExecuteReader();
                    if (dr.Read() && Convert.ToInt32(dr[0]) > 0)
                    {
                        return true;
                    }

               

                return false;
            }
            finally
            {
                pripojeni.Close();
            }

        }

        /// <summary>
        /// Returns false without writing when vratPouzivatelaPodlaLoginu finds the login; that
        /// check uses its own connection, opened and closed before this one.
        /// </summary>
        public Boolean pridajPouzivatela(string login, string heslo)
        {
            Boolean vysledok = true;

            if (this.vratPouzivatelaPodlaLoginu(login) != null)
            {
                Console.WriteLine("Pouzivatela nemozno pridat, pouzivatelske meno uz uz existuje");
                vysledok = false;
                return vysledok;
            }
            SqlConnection pripojeni = new SqlConnection(this.conn_string);
            pripojeni.Open();
            try
            {
                Console.WriteLine("Pridavam pouzivatela");

                // A new user starts with module weights 0.3333333, 1, 0.3333333, 0.3333333 and a
                // fixed default string of category weights, stored as literal text.
                string query = "INSERT INTO pouzivatel(login, heslo, vaha1, vaha2, vaha3, vaha4, vahyKategorii) values(@login, @heslo, 0.3333333, 1,0.3333333, 0.3333333, '0 0 0,5 1 0 0,5 1 1 1 2 0 0,5 2 1 0,65 2 2 1 3 0 0,5 3 1 0,1 3 2 0,1 3 3 1 4 0 0,5 4 1 0,1 4 2 0,1 4 3 0,2 4 4 1 5 0 0,5 5 1 0,3 5 2 0,8 5 3 0,1 5 4 0,3 5 5 1 6 0 0,5 6 1 0,1 6 2 0,65 6 3 0,05 6 4 0,3 6 5 0,75 6 6 1 7 0 0,5 7 1 0,1 7 2 0,65 7 3 0,05 7 4 0,3 7 5 0,75 7 6 0,75 7 7 1 8 0 0,5 8 1 0,1 8 2 0,1 8 3 0,75 8 4 0,2 8 5 0,05 8 6 0,05 8 7 0,05 8 8 1')";

                Console.WriteLine(query);


                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@login", login ?? "");
                // Each new user gets a freshly generated salt, so equal passwords produce
                // different stored strings.
                command.Parameters.AddWithValue("@heslo", hashHesla(heslo, null));
                command.ExecuteNonQuery();
                Console.WriteLine("Pouzivatel pridany");
            }
            finally
            {
                pripojeni.Close();
            }
            return vysledok;
        }

        /// <summary>
        /// Returns false when the login has no ID; otherwise deletes the user row and then that
        /// user's open counts, and returns true.
        /// </summary>
        public Boolean odstranPouzivatela(string login)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();

            // vratIdPouzivatela opens its own connection; the one opened above stays idle until
            // the deletes.
            int ID = this.vratIdPouzivatela(login);
            // -1 is the not-found value from vratIdPouzivatela; the already opened connection is
            // closed before returning.
            if (ID == -1)
            {
                pripojeni.Close();
                return false;
            }
            try
            {
                String query = "DELETE FROM pouzivatel WHERE ID='" + ID + "'";
                Console.WriteLine(query);



                SqlCommand command = new SqlCommand(query, pripojeni);

                SqlDataReader dr = command.ExecuteReader();

                dr.Close();


                query = "DELETE FROM pocetnostOtvoreni WHERE ID_pouzivatel='" + ID + "'";


                command = new SqlCommand(query, pripojeni);
                dr = command.ExecuteReader();

                dr.Close();

            }
            finally
            {
                pripojeni.Close();
            }
            return true;
        }

        /// <summary>
        /// Returns the four module weights of the login in order vaha1 to vaha4; an unknown login
        /// gives an array of zeros.
        /// </summary>
        public float[] vratVahyModulov(string login)
        {
            float[] vahy = new float[4];
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("vraciam vahy modulov");

                String query = "SELECT login,vaha1,vaha2,vaha3,vaha4 FROM pouzivatel WHERE login = @login";


                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@login", login ?? "");


                SqlDataReader dr = command.ExecuteReader();
                while(dr.Read())
                {
                        // Each value is turned to text and parsed back with the current culture,
                        // so both steps use the same decimal separator.
                        vahy[0] = Convert.ToSingle(dr["vaha1"].ToString());                       
                        vahy[1] = Convert.ToSingle(dr["vaha2"].ToString());                       
                        vahy[2] = Convert.ToSingle(dr["vaha3"].ToString());                      
                        vahy[3] = Convert.ToSingle(dr["vaha4"].ToString());
                }
                Console.WriteLine("ok");

            }
            finally
            {
                pripojeni.Close();
            }
            return vahy;
        }

        /// <summary>
        /// Returns the category-weight string of the first matching row, or an empty string when
        /// the login is not found.
        /// </summary>
        public String vratVahyKategorii(string login)
        {
           
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("vraciam vahy kategorii");

  
                String query = "SELECT login,vahyKategorii FROM pouzivatel WHERE login = @login";
        

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@login", login ?? "");


                SqlDataReader dr = command.ExecuteReader();
                while (dr.Read())
                {
                    // Returning inside the loop ends after the first row; the finally block still
                    // closes the connection.
                    return dr["vahyKategorii"].ToString();
                }

            }
            finally
            {
                pripojeni.Close();
            }
            return "";
        }

        /// <summary>
        /// Weights arrive as strings and are sent as string parameters, leaving the conversion to
        /// the column type to the server; a value it cannot convert makes ExecuteNonQuery throw.
        /// </summary>
        public Boolean zmenVahyModulov(string pouzivatel, string nova_vaha1, string nova_vaha2, string nova_vaha3, string nova_vaha4)
        {
            Boolean vysledok = false;
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("Menim vahy pouzivatela");

                String query = "UPDATE pouzivatel SET vaha1 = @vaha1, vaha2= @vaha2, vaha3= @vaha3, vaha4 = @vaha4 WHERE login=@login";

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@vaha1", nova_vaha1 ?? "");
                command.Parameters.AddWithValue("@vaha2", nova_vaha2 ?? "");
                command.Parameters.AddWithValue("@vaha3", nova_vaha3 ?? "");
                command.Parameters.AddWithValue("@vaha4", nova_vaha4 ?? "");
                command.Parameters.AddWithValue("@login", pouzivatel ?? "");
                command.ExecuteNonQuery();
                Console.WriteLine("Vahy zmenene");
                // Set only after the command ran; true does not mean a row matched, because the
                // affected-row count is not checked.
                vysledok = true;
            }
            finally
            {
                pripojeni.Close();
            }
            return vysledok;
        }

        /// <summary>
        /// Replaces the whole category-weight string of the login; like zmenVahyModulov, true means
        /// only that the update ran.
        /// </summary>
        public Boolean zmenVahyKategorii(string pouzivatel, string noveVahy)
        {
            Boolean vysledok = false;
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("Menim vahy kategorii pre pouzivatela");

                String query = "UPDATE pouzivatel SET vahyKategorii = @vahy WHERE login=@login";

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@vahy", noveVahy ?? "");
                command.Parameters.AddWithValue("@login", pouzivatel ?? "");
                command.ExecuteNonQuery();
                Console.WriteLine("Vahy kategorii zmenene");
                vysledok = true;
            }
            finally
            {
                pripojeni.Close();
            }
            return vysledok;
        }

        /// <summary>
        /// Returns null when no row has the ID; with several rows the last one read wins.
        /// </summary>
        public Pouzivatel vratPouzivatelaPodlaID(int ID_pouzivatela)
        {
            Pouzivatel pouzivatel = null;
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("Vyhladavam pouzivatela");

                String query = "SELECT * FROM pouzivatel WHERE ID = " + ID_pouzivatela + "";

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);


                SqlDataReader dr = command.ExecuteReader();

                while (dr.Read())
                {
                    pouzivatel = new Pouzivatel();
                    pouzivatel.ID = (int)dr["ID"];
                    pouzivatel.login = dr["login"].ToString();
                    // Holds the stored "salt:hash" string, not the plain password.
                    pouzivatel.heslo = dr["heslo"].ToString();
                    pouzivatel.vaha1 = Convert.ToSingle(dr["vaha1"].ToString());
                    pouzivatel.vaha2 = Convert.ToSingle(dr["vaha2"].ToString());
                    pouzivatel.vaha3 = Convert.ToSingle(dr["vaha3"].ToString());
                    pouzivatel.vaha4 = Convert.ToSingle(dr["vaha4"].ToString());
                    pouzivatel.vahyKategorii = dr["vahyKategorii"].ToString();
                    Console.WriteLine(pouzivatel.ID + " " + pouzivatel.login + " " + pouzivatel.vaha1 + " " + pouzivatel.vaha2 + " " + pouzivatel.vaha3 + " " + pouzivatel.vaha4 + " " + pouzivatel.vahyKategorii);
                }
                Console.WriteLine("Vyhladavanie ukoncene");

            }
            finally
            {
                pripojeni.Close();
            }

            return pouzivatel;
        }


        /// <summary>
        /// Same mapping as vratPouzivatelaPodlaID but matched on login; the null result for a
        /// missing login is what pridajPouzivatela checks.
        /// </summary>
        public Pouzivatel vratPouzivatelaPodlaLoginu(string login_pouzivatela)
        {
            Pouzivatel pouzivatel = null;
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("Vyhladavam pouzivatela");

                String query = "SELECT * FROM pouzivatel WHERE login = @login";

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@login", login_pouzivatela ?? "");


                SqlDataReader dr = command.ExecuteReader();

                while (dr.Read())
                {
                    pouzivatel = new Pouzivatel();
                    pouzivatel.ID = (int)dr["ID"];
                    pouzivatel.login = dr["login"].ToString();
                    pouzivatel.heslo = dr["heslo"].ToString();
                    pouzivatel.vaha1 = Convert.ToSingle(dr["vaha1"].ToString());
                    pouzivatel.vaha2 = Convert.ToSingle(dr["vaha2"].ToString());
                    pouzivatel.vaha3 = Convert.ToSingle(dr["vaha3"].ToString());
                    pouzivatel.vaha4 = Convert.ToSingle(dr["vaha4"].ToString());
                    pouzivatel.vahyKategorii = dr["vahyKategorii"].ToString();
                    Console.WriteLine(pouzivatel.ID + " " + pouzivatel.login + " " + pouzivatel.vaha1 + " " + pouzivatel.vaha2 + " " + pouzivatel.vaha3 + " " + pouzivatel.vaha4 + " " + pouzivatel.vahyKategorii);
                }
                Console.WriteLine("Vyhladavanie ukoncene");

            }
            finally
            {
                pripojeni.Close();
            }

            return pouzivatel;
        }

        /// <summary>
        /// Returns -1 when the login is not found, the value odstranPouzivatela tests for.
        /// </summary>
        public int vratIdPouzivatela(string login)
        {
            int vratene_id = -1;
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                Console.WriteLine("Vyhladavam pouzivatela");

                String query = "SELECT ID FROM pouzivatel WHERE login= @login";

                Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.Parameters.AddWithValue("@login", login ?? "");


                SqlDataReader dr = command.ExecuteReader();

                while (dr.Read())
                {
                    vratene_id = (int)dr["ID"];
                    Console.WriteLine(vratene_id);
                }
                Console.WriteLine("Vyhladavanie ukoncene");

            }
            finally
            {
                pripojeni.Close();
            }

            return vratene_id;
        }

        /// <summary>
        /// Checks whether subor has a row with this ID_lucene.
        /// </summary>
        public bool existujeDokument(int ID)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                String query = "SELECT ID_lucene FROM subor WHERE ID_lucene = '" + ID + "'";

                SqlCommand command = new SqlCommand(query, pripojeni);
                SqlDataReader dr = command.ExecuteReader();

                if (debug) Console.WriteLine(query);
                if (debug) Console.WriteLine(dr.HasRows);

                if (dr.HasRows)
                {
                    if (debug) Console.WriteLine("subor existuje");
                    return true;
                }
                else
                {
                    if (debug) Console.WriteLine("subor Neexistuje");
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception, including a failed query, is reported as a missing document.
                return false;
            }
            finally
            {
                pripojeni.Close();
            }
        }
        /// <summary>
        /// Counts how often a user opened a document: an existing row has its pocetnost raised by
        /// one, for example 3 becomes 4, and a missing pair is inserted with 1.
        /// </summary>
        public void pridajDokumentPouzivatelovi(int dokument, int pouzivatel)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);
            pripojeni.Open();
            try
            {
                if (debug) Console.WriteLine("Zvysujem pocet otvoreni dokumentu");

                String query = "SELECT * FROM pocetnostOtvoreni WHERE ID_pouzivatel = " + pouzivatel + " AND ID_dokument = " + dokument + "";
                if (debug) Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);


                SqlDataReader dr = command.ExecuteReader();
                int pocet;
                if (dr.HasRows)
                {
                    if (debug) Console.WriteLine("Updatujem hodnoty");
                    dr.Read();
                    pocet = (int)dr["pocetnost"];
                    pocet++;
                    // The reader is still open on this connection, so it is closed and replaced by
                    // a new one before the UPDATE; closing the connection also ends the reader.
                    pripojeni.Close();
                    pripojeni = new SqlConnection(this.conn_string);
                    pripojeni.Open();
                    query = "UPDATE pocetnostOtvoreni SET pocetnost =" + pocet + " WHERE ID_pouzivatel = '" + pouzivatel + "' AND ID_dokument = '" + dokument + "'";
                    if (debug) Console.WriteLine(query);

                    command = new SqlCommand(query, pripojeni);
                    command.ExecuteNonQuery();
                }
                else
                {
                    // Same replacement as above, because the reader from the SELECT is still open
                    // when the INSERT runs.
                    pripojeni.Close();
                    pripojeni = new SqlConnection(this.conn_string);
                    pripojeni.Open();
                    if (debug) Console.WriteLine("Pridavam hodnoty");
                    query = "INSERT INTO pocetnostOtvoreni (ID_pouzivatel, ID_dokument, pocetnost) values( " + pouzivatel + " , " + dokument + " , 1)";
                    if (debug) Console.WriteLine(query);

                    command = new SqlCommand(query, pripojeni);
                    command.ExecuteNonQuery();
                }
                if (debug) Console.WriteLine("Pocet otvoreni zvyseny");
            }
            finally
            {
                // Closes whichever connection is current, the original or its replacement.
                pripojeni.Close();
            }
        }

        public void pridajPrepojenie(int dokument1, int dokument2, int typ_prepojenia, float relevancia)
        {
            SqlConnection pripojeni = new SqlConnection(this.conn_string);
            pripojeni.Open();
            try
            {
                if (debug) Console.WriteLine("Pridavam prepojenie");
                // The float is formatted with the current culture and any comma is replaced by a
                // dot so the SQL literal is numeric, for example 0,75 becomes 0.75.
                String query = "INSERT INTO prepojeniaDokumentov(dok1, dok2, typ, relevancia) VALUES(" + dokument1 + ", " + dokument2 + ", " + typ_prepojenia + ", " + relevancia.ToString().Replace(',', '.') + ")";
                if (debug) Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                command.ExecuteNonQuery();
                if (debug) Console.WriteLine("Prepojenie pridane");
            }
            finally
            {
                pripojeni.Close();
            }
        }

        /// <summary>
        /// Returns the outgoing links of a document, those whose dok1 equals the ID, with the
        /// linked dok2, type and relevance; no links give an empty array.
        /// </summary>
        public Prepojenie[] vratPrepojenia(int ID_dokumentu)
        {
            Prepojenie[] pole;
            SqlConnection pripojeni = new SqlConnection(this.conn_string);

            pripojeni.Open();
            try
            {
                if (debug) Console.WriteLine("Vyhladavam prepojenia");

                String query = "SELECT * FROM prepojeniaDokumentov WHERE dok1 = " + ID_dokumentu;

                if (debug) Console.WriteLine(query);
                SqlCommand command = new SqlCommand(query, pripojeni);
                SqlDataReader dr = command.ExecuteReader();
                LinkedList<Prepojenie> linked_list = new LinkedList<Prepojenie>();
                int i = 0;
                while (dr.Read())
                {
                    Prepojenie nove_prepojenie = new Prepojenie();
                    nove_prepojenie.dokument_ID = (int)dr["dok2"];
                    nove_prepojenie.typ = (int)dr["typ"];
                    nove_prepojenie.relevancia = Convert.ToSingle(dr["relevancia"].ToString());
                    // On an empty list AddFirst and AddLast place the item the same way, so the
                    // list keeps the order the reader returns.
                    if (i == 0)
                    {
                        linked_list.AddFirst(nove_prepojenie);
                    }
                    else
                    {
                        linked_list.AddLast(nove_prepojenie);
                    }
                    i++;
                }
                int velkost_pola = linked_list.Count;
                pole = new Prepojenie[velkost_pola];
                // Copies the list into an array sized from its count, so the array length equals
                // the number of rows read.
                linked_list.CopyTo(pole, 0);
                i = 0;
                for (; i < velkost_pola; i++)
                {
                    if (debug) Console.WriteLine(pole[i].dokument_ID + " " + pole[i].typ + " " + pole[i].relevancia);
                }

            }
            finally
            {
                pripojeni.Close();
            }
            return pole;
        }

    }
}
