/*
 * Holds one tax invoice's header data, parsed from its file or read back from storage, with the
 * raw document kept in ContentXml.
 */
using System;

namespace Model.Entities
{
    public class Cfdi
    {
        /// <summary>
        /// Every string starts empty, dates start at DateTime.MinValue and amounts at 0, so a
        /// partly read invoice has no null fields. MinValue is also what parseToDate returns for
        /// unreadable dates.
        /// </summary>
        public Cfdi() {
            Periodo = DateTime.MinValue;
            UUID = "";
            RfcReceptor = "";
            RfcEmisor = "";
            Fecha = DateTime.MinValue;
            Total = 0;
            ContentXml = "";
            Folio = "";
            LugarExpedicion = "";
            FechaCertificacion = "";
            FechaExpedicion = "";
            TipoComprobante = "";
            Descripcion = "";
            NombreEmisor = "";
            NombreReceptor = "";
            Iva = 0;
        }

        public DateTime Periodo { get; set; }

        public string UUID { get; set; }

        public string RfcReceptor { get; set; }

        public string RfcEmisor { get; set; }

        public DateTime Fecha { get; set; }

        public double Total { get; set; }

        public string ContentXml { get; set; }

        public string Folio { get; set; }

        public string LugarExpedicion { get; set; }

        /// <summary>
        /// The certification and issue dates are kept as text, while Fecha is a DateTime.
        /// </summary>
        public string FechaCertificacion { get; set; }

        public string FechaExpedicion { get; set; }

        public string TipoComprobante { get; set; }

        public string Descripcion { get; set; }

        public string NombreEmisor { get; set; }

        public string NombreReceptor { get; set; }

        public double Iva { get; set; }
    }
}
