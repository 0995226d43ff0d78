/*
 * Maps one QBFC check record to a QBCheck, with defaults in place of missing fields.
 * readFromCheckRet copies the header fields and then calls getAppliedToTxns, which builds an entry
 * for each linked transaction. That entry's amount is scaled by a rate chosen from the check's
 * currency name.
 */
using Interop.QBFC13;
using Model.Entities;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBReadCheck
    {
        public static QBCheck readFromCheckRet(ICheckRet checkRet)
        {
            var pago = new QBCheck();
            // A missing record or field yields an empty string, 0 or DateTime.MinValue, but
            // TotalAmount and ExchangeRate are left null.
            pago.TxnID = checkRet?.TxnID?.GetValue() ?? string.Empty;
            pago.TxnNumber = checkRet?.TxnNumber?.GetValue() ?? 0;
            pago.PayeeRefId = checkRet?.PayeeEntityRef?.ListID?.GetValue() ?? string.Empty;
            pago.TotalAmount = checkRet?.Amount?.GetValue();
            pago.ExchangeRate = checkRet?.ExchangeRate?.GetValue();
            pago.CurrencyRef = checkRet?.CurrencyRef?.FullName?.GetValue().ToString();
            pago.Memo = checkRet?.Memo?.GetValue() ?? string.Empty;
            pago.RefNumber = checkRet?.RefNumber?.GetValue() ?? string.Empty;
            pago.TxnDate = checkRet?.TxnDate?.GetValue() ?? System.DateTime.MinValue;
            // This second CurrencyRef assignment, with an empty-string fallback, overwrites the
            // value set above.
            pago.CurrencyRef = checkRet?.CurrencyRef?.FullName?.GetValue() ?? string.Empty;
            // The check's AccountRef fills the ARAccountRef fields.
            pago.ARAccountRefId = checkRet?.AccountRef?.ListID?.GetValue() ?? string.Empty;
            pago.ARAccountRefFullName = checkRet?.AccountRef?.FullName?.GetValue() ?? string.Empty;
            pago.AppliedToTxns = getAppliedToTxns(checkRet);

            return pago;
        }
        private static List<QBAppliedToTxn> getAppliedToTxns(ICheckRet checkRet)
        {
            var appliedToTxns = new List<QBAppliedToTxn>();
            // Entries come from LinkedTxnList; a null list makes the comparison false, so no
            // entries are produced.
            for (int i = 0; i < checkRet.LinkedTxnList?.Count; i++)
            {
                ILinkedTxn paymentLinkedTxnRet = checkRet.LinkedTxnList.GetAt(i);
                var appliedToTxn = new QBAppliedToTxn();
                // Read from the parent check, so the currency test gives the same result for every
                // linked transaction.
                string currency = checkRet?.CurrencyRef?.FullName?.GetValue()?.ToString() ?? "";

                double amount = paymentLinkedTxnRet.Amount?.GetValue() ?? 0;
                double exchangeRate = 1;
                // The substring test on "mex" is case-insensitive because the name is lowercased
                // first.
                if (!string.IsNullOrEmpty(currency) && currency.ToLower().Contains("mex"))
                {
                    string refNumber = paymentLinkedTxnRet?.RefNumber?.GetValue();
                    exchangeRate = getExchangeRate(refNumber);
                }
                appliedToTxn.ExchangeRate = exchangeRate;
                // Example: a linked amount of 80 with a rate of 1 stores 80.
                appliedToTxn.Amount = amount * exchangeRate;

                appliedToTxns.Add(appliedToTxn);
            }
            return appliedToTxns;
        }
        /// <summary>
        /// Returns 1 for any refNumber, so the currency branch leaves amounts unchanged.
        /// </summary>
        private static double getExchangeRate(string refNumber)
        {
            return 1;
        }
    }
   
}
