/*
 * Holds one received-payment transaction, with a deposit account reference instead of a payee, a
 * nullable total and exchange rate, and the transactions it is applied to.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    public class QBReceivePayment
    {
        public QBReceivePayment() {
            // Initialized empty, so AppliedToTxns is not null after construction.
            this.AppliedToTxns = new List<QBAppliedToTxn>();
        }

        public string TxnID { get; set; }

        public int TxnNumber { get; set; }

        public string DepositToAccountRefId { get; set; }

        public double? TotalAmount { get; set; }

        public float? ExchangeRate { get; set; }

        public string Memo { get; set; }

        public string RefNumber { get; set; }

        public DateTime TxnDate { get; set; }

        public string CurrencyRef { get; set; }

        public string ARAccountRefId { get; set; }

        /// <summary>
        /// Internal setter: only this assembly can assign it.
        /// </summary>
        public string ARAccountRefFullName { get; internal set; }

        public string CustomerRefId { get; set; }

        public string CustomerRefFullName { get; set; }

        public List<QBAppliedToTxn> AppliedToTxns { get; set; }
    }
}
