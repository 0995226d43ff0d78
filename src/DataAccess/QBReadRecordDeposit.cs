/*
 * Converts a QuickBooks deposit record into a QBRecordDeposit, using null-conditional reads so
 * absent fields fall back to empty strings, zero, null or DateTime.MinValue. Each deposit line
 * becomes a QBAppliedToTxn whose amount is scaled by an exchange rate. Any exception during
 * mapping is logged and swallowed, so callers receive a partly filled object instead of an error.
 */
using Interop.QBFC13;
using Model.Entities;
using System;
using System.Collections.Generic;
namespace Model.DataAccess
{
    public class QBReadRecordDeposit
    {
        public static QBRecordDeposit readFromRecordDepositRet(IDepositRet depositRet)
        {
            QBRecordDeposit quickBooksRecordDeposit = new QBRecordDeposit();
            try
            {

                quickBooksRecordDeposit.TxnID = depositRet?.TxnID?.GetValue() ?? string.Empty;
                quickBooksRecordDeposit.TxnNumber = depositRet?.TxnNumber?.GetValue() ?? 0;
                quickBooksRecordDeposit.DepositToAccountRefId = depositRet?.DepositToAccountRef?.ListID?.GetValue() ?? string.Empty;
                quickBooksRecordDeposit.TotalAmount = depositRet?.DepositTotal?.GetValue();
                quickBooksRecordDeposit.ExchangeRate = depositRet?.ExchangeRate?.GetValue();
                quickBooksRecordDeposit.CurrencyRef = depositRet?.CurrencyRef?.FullName?.GetValue().ToString();
                quickBooksRecordDeposit.Memo = depositRet?.Memo?.GetValue() ?? string.Empty;
                quickBooksRecordDeposit.RefNumber = depositRet?.TxnNumber?.GetValue();
                quickBooksRecordDeposit.TxnDate = depositRet?.TxnDate?.GetValue() ?? DateTime.MinValue;
                // Overwrites the earlier CurrencyRef value, so a deposit without a currency ends
                // with an empty string rather than null.
                quickBooksRecordDeposit.CurrencyRef = depositRet?.CurrencyRef?.FullName?.GetValue() ?? string.Empty;
                quickBooksRecordDeposit.ARAccountRefId = depositRet?.CashBackInfoRet?.AccountRef?.ListID?.GetValue() ?? string.Empty;
                quickBooksRecordDeposit.ARAccountRefFullName = depositRet?.CashBackInfoRet?.AccountRef.FullName?.GetValue() ?? string.Empty;                
                quickBooksRecordDeposit.AppliedToTxns = getAppliedToTxns(depositRet);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            return quickBooksRecordDeposit;
        }

        private static List<QBAppliedToTxn> getAppliedToTxns(IDepositRet depositRet)
        {
            List<QBAppliedToTxn> appliedToTxns = new List<QBAppliedToTxn>();
            // When the deposit or its line list is null, the comparison with a null count is
            // false, so the loop runs zero times and an empty list is returned.
            for (int i = 0; i < depositRet?.DepositLineRetList?.Count; i++)
            {
                IDepositLineRet depositLineRet = depositRet.DepositLineRetList.GetAt(i);
                QBAppliedToTxn quickBooksAppliedToTxn = new QBAppliedToTxn();
                string docCurrency = depositRet?.CurrencyRef?.FullName?.GetValue()?.ToString() ?? "";
                double docAmount = depositLineRet.Amount?.GetValue() ?? 0;
                double docExchangeRate = 1;
                // Lines get rate 1 unless the deposit currency name contains "mex" in any letter
                // case; then the rate comes from getExchangeRate with the line's check number, and
                // that method returns 1.
                if (!string.IsNullOrEmpty(docCurrency) &&
                    docCurrency.ToLower().Contains("mex"))
                {
                    string refNumber = depositLineRet?.CheckNumber?.GetValue();
                    docExchangeRate = getExchangeRate(refNumber);
                }
                quickBooksAppliedToTxn.ExchangeRate = docExchangeRate;
                // For example, a 250.0 line with rate 1 gives Amount 250.0; a line without an
                // amount counts as 0.
                quickBooksAppliedToTxn.Amount = docAmount * docExchangeRate;
                appliedToTxns.Add(quickBooksAppliedToTxn);
            }
            return appliedToTxns;
        }

        private static double getExchangeRate(string refNumber)
        {
            return 1;
        }
    }
}
