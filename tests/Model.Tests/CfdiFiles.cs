/*
 * Builds each invoice from one string with a fixed issuer, receiver, concept and dates, so tests
 * can assert those known values. Only the uuid, the total, the stamp's prefix, the namespace and
 * whether the taxes element is present vary.
 */
using System;
using System.IO;

namespace Model.Tests
{
    // Writes CFDI files (3.3, with taxes, unless told otherwise) into a folder of their own for the
    // tests that read them.
    public static class CfdiFiles
    {
        /// <summary>
        /// Set once when the class is first used, so all files of a run share one folder; Write
        /// creates it on first use.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "model-tests-" + Guid.NewGuid().ToString("N"));

        public static string Write(string uuid, string total = "1160.00", string timbrePrefix = "tfd", string cfdiNamespace = "http://www.sat.gob.mx/cfd/3", bool taxes = true)
        {
            Directory.CreateDirectory(Folder);
            // Every file gets a random name, so writing the same uuid twice makes two files.
            string path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".xml");
            // Folio is F- plus the uuid's first four characters, so 11111111-… gives F-1111. A
            // uuid shorter than four characters throws here.
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<cfdi:Comprobante xmlns:cfdi=\"" + cfdiNamespace + "\" xmlns:" + timbrePrefix + "=\"http://www.sat.gob.mx/TimbreFiscalDigital\"" +
                " Version=\"3.3\" Folio=\"F-" + uuid.Substring(0, 4) + "\" Fecha=\"2026-03-04T10:20:30\" Total=\"" + total + "\" TipoDeComprobante=\"I\"" +
                " LugarExpedicion=\"64000\" Certificado=\"MIIcert\">" +
                "<cfdi:Emisor Rfc=\"EMI010101AAA\" Nombre=\"Proveedor SA\"/>" +
                "<cfdi:Receptor Rfc=\"REC020202BBB\" Nombre=\"Cliente SA\"/>" +
                "<cfdi:Conceptos><cfdi:Concepto Descripcion=\"Servicio contable\" Importe=\"1000.00\"/></cfdi:Conceptos>" +
                (taxes ? "<cfdi:Impuestos TotalImpuestosTrasladados=\"160.00\"/>" : "") +
                "<cfdi:Complemento><" + timbrePrefix + ":TimbreFiscalDigital UUID=\"" + uuid + "\" FechaTimbrado=\"2026-03-04T10:25:00\"/></cfdi:Complemento>" +
                "</cfdi:Comprobante>");
            return path;
        }
    }
}
