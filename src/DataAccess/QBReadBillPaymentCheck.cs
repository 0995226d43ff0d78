/*
 * Converts one QBFC bill payment check record into a QBBillPaymentCheck, with defaults in place of
 * missing fields. readFromBillPaymentCheckRet copies the header fields, then getAppliedToTxns
 * builds one QBAppliedToTxn per transaction the payment was applied to. The currency name of the
 * check decides whether getExchangeRate is consulted for each entry, and the rate it returns
 * scales that entry's amount.
 */
using Interop.QBFC13;
using Model.Entities;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBReadBillPaymentCheck
    {
        public static QBBillPaymentCheck readFromBillPaymentCheckRet(IBillPaymentCheckRet checkRet)
        {
            var pago = new QBBillPaymentCheck();
            // Null-conditional chains mean that a missing record or field gives an empty string, 0
            // or DateTime.MinValue, while TotalAmount and ExchangeRate stay null.
            pago.TxnID          = checkRet?.TxnID?.GetValue() ?? string.Empty;
            pago.TxnNumber      = checkRet?.TxnNumber?.GetValue()   ?? 0;
            pago.PayeeRefId     = checkRet?.PayeeEntityRef?.ListID?.GetValue()?? string.Empty;
            pago.TotalAmount    = checkRet?.Amount?.GetValue();
            pago.ExchangeRate   = checkRet?.ExchangeRate?.GetValue();
            pago.CurrencyRef    = checkRet?.CurrencyRef?.FullName?.GetValue().ToString();
            pago.Memo           = checkRet?.Memo?.GetValue()          ?? string.Empty;
            pago.RefNumber      = checkRet?.RefNumber?.GetValue()     ?? string.Empty;
            pago.TxnDate        = checkRet?.TxnDate?.GetValue()       ?? System.DateTime.MinValue;
            // CurrencyRef is assigned again here with an empty-string fallback; this later value
            // is the one the object keeps.
            pago.CurrencyRef    = checkRet?.CurrencyRef?.FullName?.GetValue()   ?? string.Empty;
            // The bank account reference is stored in the ARAccountRef fields.
            pago.ARAccountRefId = checkRet?.BankAccountRef?.ListID?.GetValue() ?? string.Empty;
            pago.ARAccountRefFullName = checkRet?.BankAccountRef?.FullName?.GetValue() ?? string.Empty;
            pago.AppliedToTxns = getAppliedToTxns(checkRet);

            return pago;
        }
        private static List<QBAppliedToTxn> getAppliedToTxns(IBillPaymentCheckRet checkRet)
        {
            var appliedToTxns = new List<QBAppliedToTxn>();
            // When AppliedToTxnRetList is null, comparing i with a null count is false, so the
            // loop is skipped and an empty list is returned.
            for (int i = 0; i < checkRet.AppliedToTxnRetList?.Count; i++)
            {
                IAppliedToTxnRet appliedToTxnRet = checkRet.AppliedToTxnRetList.GetAt(i);
                var appliedToTxn = new QBAppliedToTxn();
                // The currency comes from the parent check, so every entry in the loop gets the
                // same test result.
                string currency = checkRet?.CurrencyRef?.FullName?.GetValue()?.ToString() ?? "";

                double amount = appliedToTxnRet.Amount?.GetValue() ?? 0;
                double exchangeRate = 1;
                // The currency name is lowercased and searched for the substring "mex"; any other
                // currency keeps a rate of 1.
                if (!string.IsNullOrEmpty(currency) && currency.ToLower().Contains("mex"))
                {
                    string refNumber = appliedToTxnRet?.RefNumber?.GetValue();
                    exchangeRate = getExchangeRate(refNumber);
                }
                appliedToTxn.ExchangeRate = exchangeRate;
                // Example: an applied amount of 250 with a rate of 1 gives an Amount of 250.
                appliedToTxn.Amount = amount * exchangeRate;

                appliedToTxns.Add(appliedToTxn);
            }
            return appliedToTxns;
        }
        /// <summary>
        /// Ignores refNumber and returns 1, so a converted Amount equals the reported amount.
        /// </summary>
        private static double getExchangeRate(string refNumber)
        {
            return 1;
        }
    }
}
