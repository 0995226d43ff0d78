/*
 * Closing balance of a named account, with its debit and credit totals, held as decimals.
 */
namespace Model.Entities
{
    public class SaldoFinalCuentas
    {
        public decimal Credito { get; set; }

        public decimal Debito { get; set; }

        public string NombreCuenta { get; set; }

        public decimal SaldoFinal { get; set; }
    }
}
