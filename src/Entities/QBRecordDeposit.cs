/*
 * Holds one recorded deposit with the same shape as QBReceivePayment, except that RefNumber is a
 * nullable int rather than text.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    public class QBRecordDeposit
    {
        public QBRecordDeposit() {
            // Starts with an empty list of applied transactions, so adding to it needs no null
            // check.
            this.AppliedToTxns = new List<QBAppliedToTxn>();
        }

        public string TxnID { get; set; }

        public int TxnNumber { get; set; }

        public string DepositToAccountRefId { get; set; }

        public double? TotalAmount { get; set; }

        public float? ExchangeRate { get; set; }

        public string Memo { get; set; }

        public int? RefNumber { get; set; }

        public DateTime TxnDate { get; set; }

        public string CurrencyRef { get; set; }

        public string ARAccountRefId { get; set; }

        /// <summary>
        /// Assignable only from code inside this assembly.
        /// </summary>
        public string ARAccountRefFullName { get; internal set; }

        public string CustomerRefId { get; set; }

        public string CustomerRefFullName { get; set; }

        public List<QBAppliedToTxn> AppliedToTxns { get; set; }
    }
}
