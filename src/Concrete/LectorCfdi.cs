/*
 * Loads a CFDI XML file from disk and copies selected attributes into a Cfdi entity, together with
 * the full XML text. The attributes come from the voucher, issuer, receiver, first concept, fiscal
 * stamp and top-level taxes. Elements are found by their literal prefixed tag names, so a file
 * that uses other prefixes gives empty fields rather than an error. Numeric and date text is
 * parsed leniently, while I/O and XML load errors are logged and rethrown.
 */
using Model.Abstract;
using Model.Entities;
using System;
using System.IO;
using System.Xml;
namespace Model.Concrete
{
    public class LectorCfdi : ILectorCfdi
    {

        public Cfdi getByPath(string path)
        {
            Cfdi cfdi = new Cfdi();
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the loader from fetching external resources, such as DTDs,
                // that the file references.
                doc.XmlResolver = null;
                XmlNodeList nodosComprobante = null;
                XmlNodeList nodosEmitidos = null;
                XmlNodeList nodosRecibidos = null;
                XmlNodeList nodosConceptos = null;
                XmlNodeList nodosComplementos = null;
                XmlNodeList nodosTraslados = null; 
               
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
                    doc.Load(file);
                
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);
                // Binds the "cfdi" prefix to whatever namespace the root element uses, which the
                // XPath query for the top-level taxes depends on.
                xmlNamespaceManager.AddNamespace("cfdi", doc.DocumentElement.NamespaceURI);

                if(doc.GetElementsByTagName("cfdi:Comprobante") !=null)
                {
                    nodosComprobante = doc.GetElementsByTagName("cfdi:Comprobante");
                }
                if (doc.GetElementsByTagName("cfdi:Emisor") != null)
                {
                    nodosEmitidos = doc.GetElementsByTagName("cfdi:Emisor");
                }
                if (doc.GetElementsByTagName("cfdi:Receptor") != null)
                {
                    nodosRecibidos = doc.GetElementsByTagName("cfdi:Receptor");
                }
                if (doc.GetElementsByTagName("cfdi:Concepto") != null)
                {
                    nodosConceptos = doc.GetElementsByTagName("cfdi:Concepto");
                }
                if (doc.GetElementsByTagName("ns2:TimbreFiscalDigital") != null)
                {
                    nodosComplementos = doc.GetElementsByTagName("ns2:TimbreFiscalDigital");
                }
                // Stamps written with the "ns2" prefix are tried first; when none exist, the "tfd"
                // prefix is used instead.
                if(nodosComplementos.Count.Equals(0))
                {
                   nodosComplementos = doc.GetElementsByTagName("tfd:TimbreFiscalDigital");
                }
                if (doc.GetElementsByTagName("cfdi:Impuestos") != null)
                {
                    nodosTraslados = doc.GetElementsByTagName("cfdi:Impuestos");
                }
                // The absolute path selects only the Impuestos element directly under Comprobante,
                // not the per-concept taxes that GetElementsByTagName would also match.
                XmlNode nodoImpuestos = doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Impuestos", xmlNamespaceManager);

                // Indexing past the end of an XmlNodeList yields null, so a missing element or
                // attribute falls through to an empty string here and in the assignments below.
                string total = nodosComprobante[0]?.Attributes["Total"]?.Value ?? "";
                string fechaTimbrado = nodosComplementos[0]?.Attributes["FechaTimbrado"]?.Value ?? "";
                string iva = nodoImpuestos?.Attributes["TotalImpuestosTrasladados"]?.Value ?? "";
                double rTotal = 0;
                double rIva = 0;
                DateTime rFechaTimbrado = DateTime.MinValue;
                // A failed parse leaves zero, or DateTime.MinValue for the date; for example Total
                // "1160.00" gives 1160.0 while an empty Total gives 0. Parsing follows the current
                // culture.
                double.TryParse(total, out rTotal);
                double.TryParse(iva, out rIva);
                DateTime.TryParse(fechaTimbrado, out rFechaTimbrado);
                cfdi.Folio                = nodosComprobante[0]?.Attributes["Folio"]?.Value ?? "";
                cfdi.LugarExpedicion      = nodosComprobante[0]?.Attributes["LugarExpedicion"]?.Value ?? "";
                cfdi.FechaCertificacion   = fechaTimbrado;
                cfdi.FechaExpedicion      = nodosComprobante[0]?.Attributes["Fecha"]?.Value ?? "";
                cfdi.TipoComprobante      = nodosComprobante[0]?.Attributes["TipoDeComprobante"]?.Value ?? "";
                // Only the first concept's description is kept; any further concepts are not read.
                cfdi.Descripcion          = nodosConceptos[0]?.Attributes["Descripcion"]?.Value ?? "";
                cfdi.RfcEmisor            = nodosEmitidos[0]?.Attributes["Rfc"]?.Value ?? "";
                cfdi.NombreEmisor         = nodosEmitidos[0]?.Attributes["Nombre"]?.Value ?? "";
                cfdi.RfcReceptor          = nodosRecibidos[0]?.Attributes["Rfc"]?.Value ?? "";
                cfdi.NombreReceptor       = nodosRecibidos[0]?.Attributes["Nombre"]?.Value ?? "";
                cfdi.UUID                 = nodosComplementos[0]?.Attributes["UUID"]?.Value ?? "";
                cfdi.Total                = rTotal;
                cfdi.Fecha                = rFechaTimbrado;
                cfdi.Iva                  = rIva;
                // Stores the document as reserialized from the DOM, not the raw bytes of the file.
                cfdi.ContentXml           = doc.OuterXml;

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            return cfdi;
        }
    }
}
