/*
 * Inputs for the account-mapping report: the company, its Rfc, the month as text, the numeric
 * year, the output path and the mapped accounts.
 */
using System.Collections.Generic;

namespace Model.Entities
{
    public class ParametrosReporteCuentas
    {
        public string Rfc { get; set; }

        public string Month { get; set; }

        public int Year { get; set; }

        public string PathFileName { get; set; }

        public List<CuentaAgrupada> Cuentas { get; set; }

        public Empresa Empresa { get; set; }
    }
}
