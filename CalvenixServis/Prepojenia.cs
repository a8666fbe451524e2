/*
 * Builds and reads links between documents. najdiPrepojenia searches for documents matching a
 * given document's title, each of its comma-separated authors, and its file value. For each match
 * it stores a link in both directions, tagged with a type code (1, 2 or 3) and the found
 * document's relevance. vratDokumenty reads the stored links for up to the first ten starting
 * documents and weights each link's relevance by its type. The two methods share only the
 * database, so links must be stored before they can be returned.
 */
using System;
using System.Collections.Generic;

namespace Calvenix
{
    public class Prepojenia
    {

        /// <summary>
        /// Per-type weights used in vratDokumenty: title links (type 1) count most, author links
        /// (type 2) less, file links (type 3) least.
        /// </summary>
        float vaha_nazov = 0.9f;
        float vaha_autor = 0.5f;
        float vaha_subor = 0.3f;
        /// <summary>
        /// Cap on how many of the starting documents have their links expanded.
        /// </summary>
        int pocet_zaciatocnych = 10;

        /// <summary>
        /// najde dokumenty, nemusia to byt hned zaciatocne a naplni medzi nimi prepojenie, v ktorom bude ulozena informacia, preco ich povazuje za prepojene(nazov suboru, autor...)
        /// </summary>
        public void najdiPrepojenia(Dokument dokument, CalvenixSystem calvenixSystem, DB databaza)
        {
            Dokument[] najdene_dokumenty;


            // podla nazvu
            najdene_dokumenty = calvenixSystem.vyhladajDokPodlaDotazu(dokument.VratNazov());
            if (najdene_dokumenty == null)
            {
                // A null title result ends the method here, so no author or file links are added
                // either.
                return;
            }

            int pocet_dok = najdene_dokumenty.Length;
            for (int j = 0; j < pocet_dok; j++)
            {
                // The document itself can appear among the matches and is skipped.
                if (dokument.VratID() != najdene_dokumenty[j].VratID())
                {
                    // Links are stored in both directions so either document finds the other. Both
                    // directions carry the found document's relevance.
                    databaza.pridajPrepojenie(dokument.VratID(), najdene_dokumenty[j].VratID() , 1, najdene_dokumenty[j].VratRelevanciu());
                    databaza.pridajPrepojenie(najdene_dokumenty[j].VratID() , dokument.VratID(), 1, najdene_dokumenty[j].VratRelevanciu());
                }
            }
            // podla autora
            
            string [] autori = dokument.VratAutora().Split(',');
            for (int r = 0; r < autori.Length; r++)
            {
                // Each author is trimmed and wrapped in double quotes. For example, "A, B" runs
                // two searches, one for "A" and one for "B".
                najdene_dokumenty = calvenixSystem.vyhladajDokPodlaDotazu("\"" + autori[r].Trim() + "\"");


                    // An author that cannot be parsed as a query gives null and adds no links.
                    pocet_dok = najdene_dokumenty == null ? 0 : najdene_dokumenty.Length;
                    for (int i = 0; i < pocet_dok; i++)
                    {
                        if (dokument.VratID() != najdene_dokumenty[i].VratID())
                        {
                            databaza.pridajPrepojenie(dokument.VratID(), najdene_dokumenty[i].VratID(), 2, najdene_dokumenty[i].VratRelevanciu());
                            databaza.pridajPrepojenie(najdene_dokumenty[i].VratID(), dokument.VratID(), 2, najdene_dokumenty[i].VratRelevanciu());
                        }
                    }

            }

            // podla suboru
            najdene_dokumenty = calvenixSystem.vyhladajDokPodlaDotazu(dokument.VratSubor());
            pocet_dok = najdene_dokumenty == null ? 0 : najdene_dokumenty.Length;
            for (int i = 0; i < pocet_dok; i++)
            {
                if (dokument.VratID() != najdene_dokumenty[i].VratID())
                {
                    databaza.pridajPrepojenie(dokument.VratID(), najdene_dokumenty[i].VratID(), 3, najdene_dokumenty[i].VratRelevanciu());
                    databaza.pridajPrepojenie(najdene_dokumenty[i].VratID(), dokument.VratID(), 3, najdene_dokumenty[i].VratRelevanciu());
                }

            }

        }

   
        public VysledokModulu[] vratDokumenty(Dokument[] zaciatocne_dokumenty, DB databaza)
        {
            VysledokModulu[] vysledok = null;
            int i;
            int max = 0;
            // max is the smaller of the cap and the array length. For example, 25 starting
            // documents give 10, and 4 give 4.
            if (pocet_zaciatocnych < zaciatocne_dokumenty.Length)
            {
                max = pocet_zaciatocnych;
            }
            else
            {
                max = zaciatocne_dokumenty.Length;
            }

            LinkedList<VysledokModulu> najdene_dokumenty = new LinkedList<VysledokModulu>();
            for(i = 0; i < max; i ++)
            {
                VysledokModulu vym;
                Prepojenie[] prepojenia = databaza.vratPrepojenia(zaciatocne_dokumenty[i].VratID());
                for (int j = 0; j < prepojenia.Length; j++)
                {
                    vym = new VysledokModulu();
                    vym.id = prepojenia[j].dokument_ID;
                    // A type other than 1–3 leaves relevancia as the new VysledokModulu sets it.
                    switch (prepojenia[j].typ)
                    {
                        case 1:
                            // For example, a title link stored with relevance 0.8 yields 0.8 × 0.9
                            // = 0.72.
                            vym.relevancia = prepojenia[j].relevancia * vaha_nazov;
                            break;
                        case 2:
                            vym.relevancia = prepojenia[j].relevancia * vaha_autor;
                            break;
                        case 3:
                            vym.relevancia = prepojenia[j].relevancia * vaha_subor;
                            break;
                    }

                    // Results are not merged. A document reached from several starting documents
                    // or by several link types appears once per link.
                    najdene_dokumenty.AddLast(vym);
                }
               
            }

            // If no links were found, this gives a zero-length array, not null.
            vysledok = new VysledokModulu[najdene_dokumenty.Count];
            najdene_dokumenty.CopyTo(vysledok, 0);

            return vysledok;




        }

    }
}
