/*
 * Builds document recommendations for one user from a table of how many times each user opened
 * each document. The Recommender constructor loads that table into the UDH matrix, with documents
 * as rows and users as columns, and stores the current user's column and average. RecommendDocs
 * then calls sortDocs, which calls getRelatedUser to score every other user with PearsonCorel.
 * sortDocs ranks those users with insertionSort and sums the top users' open counts over documents
 * the current user has not opened. RecommendDocs selection-sorts the resulting relatedDocs scores
 * and returns document ids with their relevance; UserDocHits wraps a jagged count matrix and
 * writes or reads it as a flat binary stream.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Calvenix
{
    // klasa pre funkcionalitu Recommender modulu
    public class Recommender
    {
        //atributy
        public int userIndex;                   //pozicia uzivatela v userIds
        /// <summary>
        /// Average open count of the current user, as computed by priemerneHodnotenie. It stays 0
        /// when the user is not in userIds, and PearsonCorel treats 0 as having no data.
        /// </summary>
        public double priemUserId;                //priemerne hodnotenie
        /// <summary>
        /// Correlation of each user column with the current user. Once sortDocs runs insertionSort
        /// on it, this array is left in descending order and no longer follows column order.
        /// </summary>
        public double[] relatedUser;            //relevancia uzivatela
        public int[] docIds;                    //pole id dokumentov
        public int[] userIds;                   //pole id uzivatelov
        public int[] kategorie;                 //kategorie dokumentov
        public double[] relatedDocs;            //relevancia dokumentov
        public int[][] UDH;                     //UserDocHist
        /// <summary>
        /// Open counts indexed as UDH[document position][user position], with positions matching
        /// docIds and userIds; 0 means the document was never opened.
        /// </summary>
        public Vysledok[] vysledky;             //vysledky hladania dokumentov

        /// <summary>
        /// Leaves every array null, so priemerneHodnotenie returns -1 and getRelatedUser does
        /// nothing.
        /// </summary>
        public Recommender()
        {//defaultny konstruktor

        }

        // konstruktor - nacitanie databazy, naplnenie info o idciach pouzivatelov, dokumentov
        // vypocet priemerneho hodnotenia
        public Recommender(int userId, string connectionString)
        {
            // Each query opens and closes the same connection. The counts from the first two
            // queries size all the arrays, so the distinct-id queries after them must return
            // exactly that many rows.
            int userCnt, docCnt, i;

            SqlDataReader dr;
            SqlCommand cmdRead;
            SqlConnection conn = new SqlConnection(connectionString);

            //calculate number of users
            conn.Open();
            cmdRead = conn.CreateCommand();
            cmdRead.CommandText = "Select COUNT(distinct ID_pouzivatel) from pocetnostOtvoreni";
            dr = cmdRead.ExecuteReader();
            dr.Read();
            userCnt = (int)dr[0];
            conn.Close();

            //calculate number of docs
            conn.Open();
            cmdRead = conn.CreateCommand();
            cmdRead.CommandText = "Select COUNT(distinct ID_dokument) from pocetnostOtvoreni";
            dr = cmdRead.ExecuteReader();
            dr.Read();
            docCnt = (int)dr[0];
            conn.Close();

            //inicializacia poli
            userIds = new int[userCnt];
            docIds = new int[docCnt];
            kategorie = new int[docCnt];
            relatedDocs = new double[docCnt];
            relatedUser = new double[userCnt];
            UDH = new int[docCnt][];
            for (i = 0; i < docCnt; i++)
            {
                UDH[i] = new int[userCnt];
            }

            //vyplnenie pola id uzivatelov
            conn.Open();
            cmdRead = conn.CreateCommand();
            cmdRead.CommandText = "Select distinct ID_pouzivatel from pocetnostOtvoreni";
            dr = cmdRead.ExecuteReader();
            i = 0;
            while (dr.Read())
            {
                userIds[i++] = (int)dr[0];
            }
            conn.Close();

            //vyplnenie pola id dokumentov
            conn.Open();
            cmdRead = conn.CreateCommand();
            cmdRead.CommandText = "Select distinct ID_dokument from pocetnostOtvoreni";
            dr = cmdRead.ExecuteReader();
            i = 0;
            while (dr.Read())
            {
                docIds[i++] = (int)dr[0];
            }
            conn.Close();

            //vyplnenie pola UserDocHits
            conn.Open();
            cmdRead = conn.CreateCommand();
            cmdRead.CommandText = "Select * from pocetnostOtvoreni";
            dr = cmdRead.ExecuteReader();
            while (dr.Read())
            {
                // Columns are read by position: 0 is the user id, 1 the document id and 2 the open
                // count. getIndex maps each id to the position filled above.
                UDH[getIndex((int)dr[1], docIds)][getIndex((int)dr[0], userIds)] = (int)dr[2];
            }
            conn.Close();

            //nastavenie userid a a vypocet priemernej hodnoty aktualneho uzivatela
            this.userIndex = getIndex(userId, userIds);
            if (this.userIndex != -1)
            {
                priemUserId = priemerneHodnotenie(this.userIndex);
            }
        }


        //Pearson corellation coefficient
        public double PearsonCorel(int druhyIndex)
        {
            //vlastna korelacia so seboou
            if (userIndex == druhyIndex)
            {
                // Comparing the user with themselves yields 0, so the current user never ranks
                // among the similar users.
                return 0;
            }
            double priemDruhyId = priemerneHodnotenie(druhyIndex);
            double sumxy = 0, sumx = 0, sumy = 0;
            double pomX, pomY;

            //ak nemam zadne otvorenia, alebo niekto druhy nema
            if (priemUserId == 0 || priemDruhyId == 0)
            {
                // An average of 0 means that user opened nothing, so there is no overlap to
                // correlate.
                return 0;
            }
            
            //prepocet korelacie
            for (int i=0; i < UDH.Length; i++)
            {
                // Only documents opened by both users enter the sums, although both means come
                // from priemerneHodnotenie over all documents.
                if (UDH[i][userIndex] != 0 && UDH[i][druhyIndex] != 0)
                {
                    pomX = UDH[i][userIndex] - priemUserId;
                    pomY = UDH[i][druhyIndex] - priemDruhyId;
                    sumxy += pomX * pomY;
                    sumx += pomX * pomX;
                    sumy += pomY * pomY;
                }
            }
            //vypocet
            if (sumxy < 0 )
            {
                // The sign is dropped, so strongly opposite users score as high as similar ones.
                // For example, sumxy = -6, sumx = 4 and sumy = 9 give 6 / sqrt(36) = 1.
                sumxy = (-1) * sumxy;
            }
            // Zero spread on either side would divide by zero, so 0 is returned instead.
            if (sumx == 0 || sumy == 0)
            {
                return 0;
            }

            return sumxy / Math.Sqrt(sumx * sumy);
        }

        // metoda na vypocet priemerneho hodnotenia pouzivatela
        public double priemerneHodnotenie(int uzivatel)
        {
            // findCnt grows for every document, not only for opened ones, so the result is total
            // opens divided by the number of documents. Counts 3, 0 and 1 over three documents
            // give 4 / 3 ≈ 1.33.
            int findCnt = 0;
            double priem = 0, number = 0;
            if ( UDH == null )
            {
                // -1 signals that no matrix was loaded.
                return -1;
            }
            for (int i=0; i < UDH.Length; i++)
            {
                if (UDH[i][uzivatel] != 0)
                {
                    number += UDH[i][uzivatel];
                }
                findCnt++;
            }
            if (findCnt > 0)
            {
                return number / findCnt;
            }
            return 0;
        }
        
        //metoda na vypocet relevancii pouzivatelov
        public void getRelatedUser()
        {
            if (relatedUser == null)
            {
                return;
            }
            // Fills one entry per user column, so userIndex must already have been set by the
            // constructor.
            for (int i = 0; i < relatedUser.Length; i++)
                {
                    if (i != userIndex)
                    {
                        relatedUser[i] = PearsonCorel(i);
                    }
                    else
                    {
                        relatedUser[i] = 0;
                    }
                }

        }

        // metoda na prepocet relevancie dokumentov pre najpodobnejsie uMAX uzivatelov
        public void sortDocs(int uMAX, Int32[] vysledky)
        {
            // Caps uMAX at one less than the number of users, since the current user's own column
            // is one of them.
            if (uMAX > userIds.Length - 1)
            {
                uMAX = userIds.Length - 1;
            }
            getRelatedUser();
             // indexy[k] is the column of the k-th most related user, and relatedUser itself is
             // reordered in place.
             int[] indexy = insertionSort(relatedUser);
        
            for (int i=0; i < UDH.Length; i++)
            {
                relatedDocs[i] = 0;
                for (int j = 0; j < vysledky.Length; j++)
                {
                    double relDocs = 0;
                    // i is a document position and j is a position in vysledky; pairs where the
                    // two are equal add nothing.
                    if (i != j)
                        {
                            for (int k = 0; k < uMAX; k++)
                            {
                                if (UDH[i][indexy[k]] != 0)
                                {
                                    relDocs += UDH[i][indexy[k]];
                                    // The running sum is multiplied by getDocRelation after each
                                    // added count. Because that factor is 1, relDocs is simply the
                                    // sum of the top uMAX users' counts for document i.
                                    relDocs *= getDocRelation(i, j);
                                }
                            }
                        }
                        relatedDocs[i] += relDocs;
                }
            }
        }

        // metoda na prepocet relevancie dokumentov pre najpodobnejsie uMAX uzivatelov
        public void sortDocs(int uMAX)
        {
            if (uMAX > userIds.Length - 1)
            {
                uMAX = userIds.Length - 1;
            }
            double suma = 0;
            getRelatedUser();
            // Because insertionSort sorted relatedUser in place, relatedUser[j] below is the j-th
            // highest correlation and indexy[j] is that user's column, so the two stay paired.
            int[] indexy = insertionSort(relatedUser);

            for (int i = 0; i < UDH.Length; i++)
            {
                relatedDocs[i] = 0;
                // Documents the current user already opened keep a score of 0 and are later
                // trimmed from the result if they fall at the end.
                if (UDH[i][userIndex] <= 0)
                {
                    for (int j = 0; j < uMAX; j++)
                    {
                        // Each of the top uMAX users contributes correlation times open count. For
                        // example, correlations 0.9 and 0.5 with counts 2 and 4 give 1.8 + 2.0 =
                        // 3.8.
                        double relDocs = relatedUser[j] * UDH[i][indexy[j]];
                        relatedDocs[i] += relDocs;
                        // suma collects every contribution across all documents for the
                        // normalization below.
                        suma += relDocs;
                    }
                }
            }
            for (int i = 0; i < UDH.Length; i++)
            {
                // Divides every score by the total of all added contributions, so the scores share
                // a common scale; a zero total leaves every score at 0.
                if (suma != 0)
                    relatedDocs[i] /= suma;
            }
            
        }

        // metoda na vypocet vztahu medzi dokumentmi i a j
        public double getDocRelation(int i, int j)
        {

            // Treats every pair of documents as equally related.
            return 1;
        }


        // metoda na vratenie najpodobnejsich dokumentov po prepocitani odporucaca
        public VysledokModulu[] RecommendDocs(int MAX, int uMax)
        {
            // -1 means the constructor did not find the user in the table.
            if (userIndex == -1)
            {
                return new VysledokModulu[0];
            }
            int indexMax;
            // indexy tracks which document each relatedDocs slot holds while the selection sort
            // swaps the values.
            int[] indexy = new int[relatedDocs.Length];
            for (int index = 0; index < indexy.Length; index++)
            {
                indexy[index] = index;
            }
            if (MAX > relatedDocs.Length)
            {
                MAX = relatedDocs.Length;
            }
            VysledokModulu[] vysledky = new VysledokModulu[MAX];
            // Recomputes relatedDocs before ranking; the sort below then reorders relatedDocs in
            // place.
            sortDocs(uMax);
            for (int i = 0; i < MAX; i++)
            {
                indexMax = i;
                // Partial selection sort: each pass moves the largest remaining score into slot i,
                // so only the first MAX slots end up ordered.
                for (int j = relatedDocs.Length - 1; j > i; j--)
                {
                    if (relatedDocs[j] > relatedDocs[indexMax])
                    {
                        indexMax = j;
                    }
                }
                if (indexMax != i)
                {
                    double tempD = relatedDocs[indexMax];
                    relatedDocs[indexMax] = relatedDocs[i];
                    relatedDocs[i] = tempD;
                    int temp = indexy[indexMax];
                    indexy[indexMax] = indexy[i];
                    indexy[i] = temp;
                }
                vysledky[i] = new VysledokModulu();
                vysledky[i].id = docIds[indexy[i]];
                vysledky[i].relevancia = (float)relatedDocs[i];
            }
            int cnt = 0;
            // Counts the trailing zero scores. Since the slots are sorted in descending order,
            // only zero-score documents are dropped, and if every score is 0 the result is empty.
            for (int i = vysledky.Length-1; i >= 0; i--)
            {
                if (vysledky[i].relevancia != 0)
                {
                    break;
                }
                else
                {
                    cnt++;
                }
            }
            // Copies only the leading entries that have nonzero relevance.
            VysledokModulu[] vysledky2 = new VysledokModulu[vysledky.Length - cnt];
            for (int i = 0; i < vysledky2.Length; i++)
            {
                vysledky2[i] = vysledky[i];
            }
            return vysledky2;
        }


        // metoda na najdenie prvych N dokumentov
        public int[] findFirstN(Vysledok[] vysledky, int N)
        {
            // Uses the same partial selection sort as RecommendDocs, but reorders the caller's
            // Vysledok array in place.
            if (N > vysledky.Length)
            {
                N = vysledky.Length;
            }
            int indexMax;
            int[] indexy = new int[N];
            for (int i = 0; i < N; i++)
            {
                indexMax = i;
                for (int j = vysledky.Length - 1; j > i; j--)
                {
                    if (vysledky[j].relevancia > vysledky[indexMax].relevancia)
                    {
                        indexMax = j;
                    }
                }
                if (indexMax != i) 
                {
                    Vysledok temp = vysledky[indexMax];
                    vysledky[indexMax] = vysledky[i];
                    vysledky[i] = temp;
                }
                // Stores the document's position in docIds, or -1 for an id that was not loaded.
                indexy[i] = getIndex(vysledky[i].id, this.docIds);

            }
            return indexy;
        }

        //insertion sort
        public static int[] insertionSort(double[] numbers)
        {
            // Sorts numbers in place in descending order and returns the original positions in
            // that order. For example, [0.2, 0.9, 0.5] becomes [0.9, 0.5, 0.2] with positions [1,
            // 2, 0]. The strict < keeps equal values in their original order.
            int j;                          // the number of items sorted so far
            int i;
            double key;
            int keyId;
            int[] idS = new int[numbers.Length];
            for (i = 0; i < numbers.Length; i++)
            {
                idS[i] = i;
            }
            
            for (j = 1; j < numbers.Length; j++)    // Start with 1 (not 0)
            {
                key = numbers[j];
                keyId = idS[j];
                for (i = j; ((i > 0) && (numbers[i-1] < key)); i--)   // Smaller values are moving up
                {
                    numbers[i] = numbers[i - 1];
                    idS[i] = idS[i - 1];

                }
                numbers[i] = key;
                idS[i] = keyId;
            }
            return idS;
        }
       
        // ziska index ciela v poli
        public int getIndex(int value, int[] pole)
        {
            // Linear search that returns the first match or -1. The constructor calls it twice per
            // table row, and each call can scan the whole id array.
            for (int i = 0; i < pole.Length; i++)
            {
                if (pole[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }  
    }

    // trieda na ulozenie vypoctov Recommenderu
    [Serializable]
    public class UserDocHits : ISerializable
    {
        /// <summary>
        /// Rows of the jagged array may differ in length, which is why the file format stores each
        /// row's length.
        /// </summary>
        public volatile int[][] hits;

        public UserDocHits(int[][] _hits)
        {
            hits = _hits;
        }

        /// <summary>
        /// Deserialization constructor; the "HitId" key must match the one used in GetObjectData.
        /// </summary>
        public UserDocHits(SerializationInfo info, StreamingContext ctxt)
        {
            hits = (int[][])info.GetValue("HitId", typeof(int[][]));
        }
        
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("HitId", hits);
        }
        /// <summary>
        /// File layout: an Int32 row count, or -1 for a null matrix, then for each row its Int32
        /// length followed by its Int32 values, all written by BinaryWriter.
        /// </summary>
        public static void WriteUDHtoFile(UserDocHits UDH, string fileName)
        {
            Stream stream = null;
            try
            {
                stream = File.Open(fileName, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(stream);
                Console.WriteLine("Writing UserDocHits info to file {0}", fileName);
                int[][] data = UDH.hits;
                if (data == null)
                {
                    writer.Write(-1);
                }
                else
                {
                    writer.Write(data.Length);
                    foreach (int[] row in data)
                    {
                        writer.Write(row.Length);
                        foreach (int value in row)
                        {
                            writer.Write(value);
                        }
                    }
                }
                writer.Flush();
                stream.Close();
            }
            catch (Exception e)
            {
                // Errors are printed and passed on, so the caller learns that writing failed.
                Console.WriteLine("Nastala chyba: {0}", e.Message);
                throw;
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Reads the layout that WriteUDHtoFile produces. UDH is set to null first and only
        /// replaced after the whole matrix has been read, so on any error it stays null and the
        /// error is printed rather than thrown.
        /// </summary>
        public static void ReadUDHfromFile(ref UserDocHits UDH, string fileName)
        {
            UDH = null;
            Stream stream = null;
            try
            {
                stream = File.Open(fileName, FileMode.Open);
                BinaryReader reader = new BinaryReader(stream);
                Console.WriteLine("Reading UserDocHits from file {0}", fileName);
                int rows = reader.ReadInt32();
                int[][] data = null;
                // A negative row count restores a null matrix inside a new UserDocHits.
                if (rows >= 0)
                {
                    data = new int[rows][];
                    for (int r = 0; r < rows; r++)
                    {
                        int len = reader.ReadInt32();
                        data[r] = new int[len];
                        for (int k = 0; k < len; k++)
                        {
                            data[r][k] = reader.ReadInt32();
                        }
                    }
                }
                UDH = new UserDocHits(data);
                stream.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Nastala chyba: {0}", e.Message);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }
    }
}
