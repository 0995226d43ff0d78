/*
 * Carries the inputs for a trial-balance or balances report: the rows, the company, the date range
 * and the display options.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    public class ParametrosReporteBalanza
    {
        public List<RegistroBalanza> Balanza { get; set; }

        public Empresa Empresa { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public DateTime FechaModificacion { get; set; }

        public bool MostrarCuentasEnCero { get; set; }

        public bool IsTipoReporteBalanza { get; set; }

        public string TituloReporte { get { return IsTipoReporteBalanza ? "Balanza de Comprobación" : "Reporte de Saldos"; } }

        /// <summary>
        /// Month and Year come from From only; the "0#" format pads the month, so month 3 gives
        /// "03" and month 11 gives "11".
        /// </summary>
        public string Month { get { return From.Month.ToString("0#"); } }

        public ItemEnvioBalanzaSat TipoEnvio { get; set; }

        public string Year { get { return From.Year.ToString(); } }

        public string PathFileName { get; set; }
    }
}
