/*
 * Holds the amount and exchange rate for one entry of a transaction's AppliedToTxns list.
 */
namespace Model.Entities
{
    public class QBAppliedToTxn
    {
        public QBAppliedToTxn()
        {

        }

        public double Amount { get; set; }

        public double ExchangeRate { get; set; }
    }
}
