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
                doc.XmlResolver = null;
                XmlNodeList nodossComprobante = null;
                XmlNodeList nodossEmitidos = null;
                XmlNodeList nodossRecibidos = null;
                XmlNodeList nodossConceptos = null;
                XmlNodeList nodossComplementos = null;
                XmlNodeList nodossTraslados = null; 
               
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
                    doc.Load(file);
                
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);
                xmlNamespaceManager.AddNamespace("cfdi", doc.DocumentElement.NamespaceURI);

                if(doc.GetElementsByTagName("cfdi:Comprobante") !=null)
                {
                    nodossComprobante = doc.GetElementsByTagName("cfdi:Comprobante");
                }
                if (doc.GetElementsByTagName("cfdi:Emisor") != null)
                {
                    nodossEmitidos = doc.GetElementsByTagName("cfdi:Emisor");
                }
                if (doc.GetElementsByTagName("cfdi:Receptor") != null)
                {
                    nodossRecibidos = doc.GetElementsByTagName("cfdi:Receptor");
                }
                if (doc.GetElementsByTagName("cfdi:Concepto") != null)
                {
                    nodossConceptos = doc.GetElementsByTagName("cfdi:Concepto");
                }
                if (doc.GetElementsByTagName("ns2:TimbreFiscalDigital") != null)
                {
                    nodossComplementos = doc.GetElementsByTagName("ns2:TimbreFiscalDigital");
                }
                if(nodossComplementos.Count.Equals(0))
                {
                   nodossComplementos = doc.GetElementsByTagName("tfd:TimbreFiscalDigital");
                }
                if (doc.GetElementsByTagName("cfdi:Impuestos") != null)
                {
                    nodossTraslados = doc.GetElementsByTagName("cfdi:Impuestos");
                }
                XmlNode nodossImpuestos = doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Impuestos", xmlNamespaceManager);

                string total = nodossComprobante[0]?.Attributes["Total"]?.Value ?? "";
                string fechaTimbrado = nodossComplementos[0]?.Attributes["FechaTimbrado"]?.Value ?? "";
                string iva = nodossImpuestos?.Attributes["TotalImpuestosTrasladados"]?.Value ?? "";
                double rTotal = 0;
                double rIva = 0;
                DateTime rFechaTimbrado = DateTime.MinValue;
                double.TryParse(total, out rTotal);
                double.TryParse(iva, out rIva);
                DateTime.TryParse(fechaTimbrado, out rFechaTimbrado);
                cfdi.Folio                = nodossComprobante[0]?.Attributes["Folio"]?.Value ?? "";
                cfdi.LugarExpedicion      = nodossComprobante[0]?.Attributes["LugarExpedicion"]?.Value ?? "";
                cfdi.FechaCertificacion   = fechaTimbrado;
                cfdi.FechaExpedicion      = nodossComprobante[0]?.Attributes["Fecha"]?.Value ?? "";
                cfdi.TipoComprobante      = nodossComprobante[0]?.Attributes["TipoDeComprobante"]?.Value ?? "";
                cfdi.Descripcion          = nodossConceptos[0]?.Attributes["Descripcion"]?.Value ?? "";
                cfdi.RfcEmisor            = nodossEmitidos[0]?.Attributes["Rfc"]?.Value ?? "";
                cfdi.NombreEmisor         = nodossEmitidos[0]?.Attributes["Nombre"]?.Value ?? "";
                cfdi.RfcReceptor          = nodossRecibidos[0]?.Attributes["Rfc"]?.Value ?? "";
                cfdi.NombreReceptor       = nodossRecibidos[0]?.Attributes["Nombre"]?.Value ?? "";
                cfdi.UUID                 = nodossComplementos[0]?.Attributes["UUID"]?.Value ?? "";
                cfdi.Total                = rTotal;
                cfdi.Fecha                = rFechaTimbrado;
                cfdi.Iva                  = rIva;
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
