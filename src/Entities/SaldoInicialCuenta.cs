/*
 * Opening balance of one named account, held as a decimal.
 */
namespace Model.Entities
{
    public class SaldoInicialCuenta
    {
        public string CuentaNombre { get; set; }

        public decimal SaldoInicial { get; set; }
    }
}
