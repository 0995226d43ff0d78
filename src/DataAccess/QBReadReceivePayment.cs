/*
 * Maps one QBFC received-payment record to a QBReceivePayment, with defaults in place of missing
 * fields. readFromReceivePaymentRet copies the transaction header, the deposit, receivables and
 * customer references, and then calls getAppliedToTxns. That method creates one QBAppliedToTxn for
 * each transaction the payment was applied to. The payment's currency name decides whether
 * getExchangeRate sets the rate used to scale each entry's amount.
 */
using Interop.QBFC13;
using Model.Entities;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBReadReceivePayment
    {
        public static QBReceivePayment readFromReceivePaymentRet(IReceivePaymentRet receivePaymentRet)
        {
            var pago = new QBReceivePayment();
            // Null-conditional chains give empty strings, 0 or DateTime.MinValue for missing
            // fields, while TotalAmount and ExchangeRate stay null.
            pago.TxnID = receivePaymentRet?.TxnID?.GetValue() ?? string.Empty;
            pago.TxnNumber = receivePaymentRet?.TxnNumber?.GetValue() ?? 0;
            pago.DepositToAccountRefId = receivePaymentRet?.DepositToAccountRef?.ListID?.GetValue() ?? string.Empty;
            pago.TotalAmount = receivePaymentRet?.TotalAmount?.GetValue();
            pago.ExchangeRate = receivePaymentRet?.ExchangeRate?.GetValue();
            pago.CurrencyRef = receivePaymentRet?.CurrencyRef?.FullName?.GetValue().ToString();
            pago.Memo = receivePaymentRet?.Memo?.GetValue() ?? string.Empty;
            pago.RefNumber = receivePaymentRet?.RefNumber?.GetValue() ?? string.Empty;
            pago.TxnDate = receivePaymentRet?.TxnDate?.GetValue() ?? System.DateTime.MinValue;
            // CurrencyRef is set again here with an empty-string fallback, and this later value is
            // the one kept.
            pago.CurrencyRef = receivePaymentRet?.CurrencyRef?.FullName?.GetValue() ?? string.Empty;
            pago.ARAccountRefId = receivePaymentRet?.ARAccountRef?.ListID?.GetValue() ?? string.Empty;
            pago.ARAccountRefFullName = receivePaymentRet?.ARAccountRef?.FullName?.GetValue() ?? string.Empty;
            // The customer's ListID and full name are copied with empty-string fallbacks like the
            // other references.
            pago.CustomerRefId = receivePaymentRet?.CustomerRef?.ListID?.GetValue() ?? string.Empty;
            pago.CustomerRefFullName = receivePaymentRet?.CustomerRef?.FullName?.GetValue() ?? string.Empty;
            pago.AppliedToTxns = getAppliedToTxns(receivePaymentRet);

            return pago;
        }
        private static List<QBAppliedToTxn> getAppliedToTxns(IReceivePaymentRet receivePaymentRet)
        {
            var appliedToTxns = new List<QBAppliedToTxn>();
            // The null-conditional on receivePaymentRet as well as on the list means a null record
            // or list compares as false and returns an empty list.
            for (int i = 0; i < receivePaymentRet?.AppliedToTxnRetList?.Count; i++)
            {
                IAppliedToTxnRet appliedToTxnRet = receivePaymentRet.AppliedToTxnRetList.GetAt(i);
                var appliedToTxn = new QBAppliedToTxn();
                // The currency is taken from the payment, not from the applied transaction, so it
                // is the same on each pass.
                string currency = receivePaymentRet?.CurrencyRef?.FullName?.GetValue()?.ToString() ?? "";

                double amount    = appliedToTxnRet.Amount?.GetValue() ?? 0;
                double exchangeRate = 1;
                // The name is lowercased and matched on the substring "mex"; when it is empty or
                // does not match, the rate stays 1.
                if (!string.IsNullOrEmpty(currency) && currency.ToLower().Contains("mex"))
                {
                    string refNumber = appliedToTxnRet?.RefNumber?.GetValue();
                    exchangeRate = getExchangeRate(refNumber);
                }
                appliedToTxn.ExchangeRate = exchangeRate;
                // Example: an applied amount of 1200 with a rate of 1 gives an Amount of 1200.
                appliedToTxn.Amount 	  = amount * exchangeRate;

                appliedToTxns.Add(appliedToTxn);
            }
            return appliedToTxns;
        }
        /// <summary>
        /// Returns 1 whatever refNumber is, so no amount is changed by this rate.
        /// </summary>
        private static double getExchangeRate(string refNumber)
        {
            return 1;
        }
    }
   
}
