/*
 * Holds one check transaction with the same fields as QBBillPaymentCheck: identifiers, payee, a
 * nullable total and exchange rate, and currency and customer references.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    public class QBCheck
    {

        public QBCheck(){
            // An empty list from the start lets callers add applied transactions directly.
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
        /// Assignable only inside this assembly.
        /// </summary>
        public string ARAccountRefFullName { get;  internal set; }

        public string CustomerRefId { get; set; }

        public string CustomerRefFullName { get; set; }

        public List<QBAppliedToTxn> AppliedToTxns { get; set; }
    }
}
