/*
 * Holds one ledger account as listed for a company Rfc: identifiers, number, name, level, nature,
 * bank details, type and parent.
 */
using System;

namespace Model.Entities
{
    public class QBAccount
    {
        /// <summary>
        /// ListId, together with Rfc, is the key used to look up the account's existing mapping.
        /// </summary>
        public string ListId { get; set; }
        
        public string AccountQB { get; set; }

        public string Nombre { get; set; }

        public string Descripcion { get; set; }

        public string Nivel { get; set; }

        public DateTime Fecha { get; set; }

        public string Naturaleza { get; set; }

        public string CtaBanco { get; set; }

        public string Banco { get; set; }

        public string Tipo { get; set; }

        public string SpecialAccount { get; set; }

        public string Rfc { get; set; }

        public string Padre { get; set; }
    }
}
