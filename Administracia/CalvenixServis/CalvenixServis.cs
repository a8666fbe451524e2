/*
 * Client-side SOAP proxy the administration program uses to call the web service. Each public
 * method packs its arguments into an object array and hands them to SoapHttpClientProtocol.Invoke
 * under the operation name and SOAP action given in its attribute. It then casts the first element
 * of the returned array to the declared result type. The endpoint URL is read from the program's
 * own config file when the proxy is built, and the settings window can change it later by writing
 * Url. Search results come back as Vysledok arrays, whose public fields the XML serializer fills
 * by element name.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Calvenix.CalvenixServis
{
    /// <summary>
    /// Proxy webovej sluzby CalvenixServis (SOAP, document/literal). URL je nastavenie
    /// CalvenixServisUrl v Administracia.exe.config.
    /// </summary>
    [WebServiceBinding(Name = "CalvenixServisSoap", Namespace = "http://tempuri.org/")]
    public class CalvenixServis : SoapHttpClientProtocol
    {
        /// <summary>
        /// The appSettings key that holds the endpoint URL. The settings window writes the same key
        /// through this constant, so both sides stay in step.
        /// </summary>
        public const string KlucUrl = "CalvenixServisUrl";

        /// <summary>
        /// The key must exist in the config file. The settings indexer gives null for an absent
        /// key, so reading Value would throw and the proxy could not be built.
        /// </summary>
        public CalvenixServis()
        {
            // Nova konfiguracia sa cita zakazdym, aby bola vidno URL ulozena v tom istom behu.
            this.Url = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[KlucUrl].Value;
        }

        /// <summary>
        /// Invoke returns the response values in an object array, and element 0 is the return
        /// value. It is true when the user was added; a login that already exists gives false, as
        /// the service tests show.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/pridajPouzivatela", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool pridajPouzivatela(string login, string heslo)
        {
            return (bool)this.Invoke("pridajPouzivatela", new object[] { login, heslo })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/odstranPouzivatela", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool odstranPouzivatela(string login)
        {
            return (bool)this.Invoke("odstranPouzivatela", new object[] { login })[0];
        }

        /// <summary>
        /// hash must be the MD5 of obsah, and both arrays travel as base64 text. The service
        /// returns 0 on success, -2 when the hash differs, and -1, -3 or -4 when saving, indexing
        /// or storing in the database fails.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/pridajDokument", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int pridajDokument(string nazov, string autor, string subor, string kategoria, [XmlElement(DataType = "base64Binary")] byte[] obsah, [XmlElement(DataType = "base64Binary")] byte[] hash)
        {
            return (int)this.Invoke("pridajDokument", new object[] { nazov, autor, subor, kategoria, obsah, hash })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/odstranDokId", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void odstranDokId(int id)
        {
            this.Invoke("odstranDokId", new object[] { id });
        }

        [SoapDocumentMethod("http://tempuri.org/vyhladajDokPodlaDotazu", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Vysledok[] vyhladajDokPodlaDotazu(string dotaz)
        {
            // The service returns null for a query it cannot parse, such as "strechy [v2" in the
            // tests. Check for null before using the array; an empty array means no hits.
            return (Vysledok[])this.Invoke("vyhladajDokPodlaDotazu", new object[] { dotaz })[0];
        }
    }

    /// <summary>
    /// Vysledok vyhladavania, ako ho vracia webova sluzba.
    /// </summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public class Vysledok
    {
        /// <summary>
        /// Id that the index gave the document; pass it to odstranDokId to delete the document.
        /// </summary>
        public int id;
        public string nazov;
        public string autor;
        public string subor;
        public string kategoria;
    }
}
