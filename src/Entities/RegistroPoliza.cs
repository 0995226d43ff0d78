/*
 * Holds one journal entry with its transaction id, amounts, account, currency, memo, reference,
 * customer and project, plus its expense lines; RelacionPolizaCfdiServices links it to invoices.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    /// <summary>
    /// Registro de una poliza, puede ser un cheque o deposito
    /// </summary>
    public class RegistroPoliza
    {
        public RegistroPoliza() {
            // Expenses starts empty, so lines can be appended straight away.
            this.Expenses = new List<Expense>();
        }

        public string TxnId { get; set; }

        public string Tipo { get; set; }

        public string TipoPoliza { get; set; }

        /// <summary>
        /// The total and the exchange rate are nullable, so an absent value differs from zero.
        /// </summary>
        public double? TotalAmount { get; set; }

        public string ListId { get; set; }

        public string NumeroCuenta { get; set; }

        public string NombreCuenta { get; set; }

        public float? ExchangeRate { get; set; }

        public string CurrencyRef { get; set; }

        public string Memo { get; set; }

        public string Referencia { get; set; }

        public string TipoDocumento { get; set; }

        public DateTime TxnDate { get; set; }

        public string CustomerRefId { get; set; }

        public string Cliente { get; set; }

        public string Proyecto { get; set; }

        public List<Expense> Expenses { get; set; }
    }
}
