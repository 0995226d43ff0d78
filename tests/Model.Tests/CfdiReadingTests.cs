/*
 * xUnit tests of CfdiServices.getFromPaths. Each test writes invoice files with CfdiFiles and
 * checks the Cfdi values read back, including a stamp under another prefix, the version 4
 * namespace, an invoice without taxes and a missing file.
 */
using Model.Services;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Model.Tests
{
    public class CfdiReadingTests
    {
        [Fact]
        public void getFromPaths_reads_one_invoice_per_file_with_its_fields()
        {
            string first = CfdiFiles.Write("11111111-AAAA-4000-8000-000000000001");
            string second = CfdiFiles.Write("22222222-AAAA-4000-8000-000000000002", "580.50");

            // Results come back in the order of the paths, so cfdis[0] belongs to the first file.
            var cfdis = CfdiServices.getInstance().getFromPaths(new[] { first, second }).ToList();

            Assert.Equal(2, cfdis.Count);
            var cfdi = cfdis[0];
            Assert.Equal("11111111-AAAA-4000-8000-000000000001", cfdi.UUID);
            Assert.Equal("F-1111", cfdi.Folio);
            Assert.Equal("EMI010101AAA", cfdi.RfcEmisor);
            Assert.Equal("Proveedor SA", cfdi.NombreEmisor);
            Assert.Equal("REC020202BBB", cfdi.RfcReceptor);
            Assert.Equal("Cliente SA", cfdi.NombreReceptor);
            Assert.Equal("Servicio contable", cfdi.Descripcion);
            Assert.Equal("I", cfdi.TipoComprobante);
            Assert.Equal("64000", cfdi.LugarExpedicion);
            Assert.Equal("2026-03-04T10:20:30", cfdi.FechaExpedicion);
            Assert.Equal("2026-03-04T10:25:00", cfdi.FechaCertificacion);
            // Fecha takes the stamp's FechaTimbrado (10:25:00), not the invoice's Fecha attribute
            // (10:20:30), which stays as text in FechaExpedicion.
            Assert.Equal(new DateTime(2026, 3, 4, 10, 25, 0), cfdi.Fecha);
            Assert.Equal(1160.0, cfdi.Total);
            Assert.Equal(160.0, cfdi.Iva);
            // Both sides are parsed and printed again, so only the XML content has to match, not
            // the declaration or the whitespace.
            Assert.Equal(XDocument.Load(first).ToString(), XDocument.Parse(cfdi.ContentXml).ToString());
            Assert.Equal(580.5, cfdis[1].Total);
            File.WriteAllText(first, "");
        }

        [Fact]
        public void the_ns2_prefix_of_the_stamp_is_read_too()
        {
            string path = CfdiFiles.Write("33333333-AAAA-4000-8000-000000000003", timbrePrefix: "ns2");

            var cfdi = CfdiServices.getInstance().getFromPaths(new[] { path }).Single();

            Assert.Equal("33333333-AAAA-4000-8000-000000000003", cfdi.UUID);
            Assert.Equal(new DateTime(2026, 3, 4, 10, 25, 0), cfdi.Fecha);
        }

        [Fact]
        public void an_invoice_of_version_4_or_with_no_taxes_keeps_its_fields()
        {
            string version4 = CfdiFiles.Write("44444444-AAAA-4000-8000-000000000004", cfdiNamespace: "http://www.sat.gob.mx/cfd/4");
            string untaxed = CfdiFiles.Write("55555555-AAAA-4000-8000-000000000005", taxes: false);

            var cfdis = CfdiServices.getInstance().getFromPaths(new[] { version4, untaxed }).ToList();

            Assert.Equal("44444444-AAAA-4000-8000-000000000004", cfdis[0].UUID);
            // The cfd/4 namespace must still yield Iva 160 from TotalImpuestosTrasladados.
            Assert.Equal(160.0, cfdis[0].Iva);
            Assert.Equal("55555555-AAAA-4000-8000-000000000005", cfdis[1].UUID);
            Assert.Equal(1160.0, cfdis[1].Total);
            // Without an Impuestos element, Iva must come out as 0 rather than fail.
            Assert.Equal(0, cfdis[1].Iva);
        }

        [Fact]
        public void a_file_that_cannot_be_read_fails_and_no_paths_give_none()
        {
            var service = CfdiServices.getInstance();

            // Assert.Throws only calls getFromPaths and never enumerates its result, so the
            // missing file has to be opened during the call itself. A null path list must give an
            // empty result.
            Assert.Throws<FileNotFoundException>(() => service.getFromPaths(new[] { Path.Combine(CfdiFiles.Folder, "missing.xml") }));
            Assert.Empty(service.getFromPaths(null));
        }
    }
}
