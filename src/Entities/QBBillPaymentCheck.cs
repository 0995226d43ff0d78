/*
 * Holds one bill-payment check transaction: identifiers, payee, amounts, currency,
 * accounts-receivable and customer references, and the transactions it applies to.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    public class QBBillPaymentCheck
    {
        public QBBillPaymentCheck()
        {
            // Starts with an empty list so entries can be added without a null check.
            this.AppliedToTxns = new List<QBAppliedToTxn>();
        }

        public string TxnID { get; set; }

        public int TxnNumber { get; set; }

        public string PayeeRefId { get; set; }

        public double? TotalAmount { get; set; }

        public float? ExchangeRate { get; set; }

        public string Memo { get; set; }

        public string RefNumber { get; set; }

        public DateTime TxnDate { get; set; }

        public string CurrencyRef { get; set; }

        public string ARAccountRefId { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can fill it.
        /// </summary>
        public string ARAccountRefFullName { get; internal set; }

        public string CustomerRefId { get; set; }

        public string CustomerRefFullName { get; set; }

        public List<QBAppliedToTxn> AppliedToTxns { get; set; }
    }
}
