/*
 * Holds the mapping between one ledger account, identified by ListId and AccountNumber, and the
 * tax authority's account code in AccountSat. It also keeps the mapping's parent, level, nature
 * and owning Rfc.
 */
using System;

namespace Model.Entities
{
    public class CuentaAgrupada
    {
        public string AccountNumber { get; set; }

        public string AccountSat { get; set; }

        public bool Activo { get; set; }

        public string Descripcion { get; set; }

        public DateTime Fecha { get; set; }

        public string FullName { get; set; }

        public string FullNameSat { get; set; }

        public string Level { get; set; }

        public string ListId { get; set; }

        public string Naturaleza { get; set; }

        public string Padre { get; set; }

        public string Tipo { get; set; }

        public string Rfc { get; set; }

        public string FullAccountQB
        {
            get
            {
                // Joins the number and the name with a spaced dash: "1100" and "Caja" give "1100 -
                // Caja".
                string result = String.Format("{0} - {1}", AccountNumber, FullName);
                return result;
            }
        }
        public string FullAccountSat
        {
            get
            {
                string result = String.Format("{0} - {1}", AccountSat, FullNameSat);
                return result;
            }
        }
    }
}
