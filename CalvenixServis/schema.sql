-- Schema databazy Calvenix (SQLite, pre stand-in SQL Servera v stubs/SqlClient).
-- Stlpce su v poradi, v akom ich DB.cs a Recommender.cs citaju.
CREATE TABLE pouzivatel (ID INTEGER PRIMARY KEY AUTOINCREMENT, login TEXT, heslo TEXT, vaha1 REAL, vaha2 REAL, vaha3 REAL, vaha4 REAL, vahyKategorii TEXT);
CREATE TABLE subor (ID INTEGER PRIMARY KEY AUTOINCREMENT, ID_lucene INT, nazov TEXT, autor TEXT, subor BLOB, kategoria TEXT);
CREATE TABLE prepojeniaDokumentov (dok1 INT, dok2 INT, typ INT, relevancia REAL);
CREATE TABLE pocetnostOtvoreni (ID_pouzivatel INT, ID_dokument INT, pocetnost INT);
