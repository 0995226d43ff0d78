/*
 * TotalBalanza accumulates starting balance, debit, credit and final balance totals, either from
 * paired account balance objects or from text rows of a balance report. SATAccount pairs an
 * account code with a name, and Usuario holds login fields.
 */
using System;

namespace Model.Entities
{
    public class TotalBalanza
    {
        public TotalBalanza()
        {
            this.SaldoInicial = decimal.Zero;
            this.Credito = decimal.Zero;
            this.Debito = decimal.Zero;
            this.SaldoFinal = decimal.Zero;
        }
        /// <summary>
        /// Balances are added as absolute values, while debit and credit are added with their
        /// signs.
        /// </summary>
        public void add(SaldoInicialCuenta saldoInicial, SaldoFinalCuentas saldoFinal)
        {
            this.SaldoInicial += Math.Abs(saldoInicial.SaldoInicial);
            this.Debito += saldoFinal.Debito;
            this.Credito += saldoFinal.Credito;
            this.SaldoFinal += Math.Abs(saldoFinal.SaldoFinal);
        }
        public void add(RegistroBalanza registro)
        {
            // The minus sign is removed before parsing, so "-150.00" adds 150.00. decimal.Parse
            // throws on text it cannot read, such as an empty string.
            var inicial    = decimal.Parse(registro.Inicial.Replace("-", ""));
            var final      = decimal.Parse(registro.Final.Replace("-", ""));
            var debito     = decimal.Parse(registro.Debito);
            var credito    = decimal.Parse(registro.Credito);

            // Only rows whose Naturaleza is "D" or "A" count toward the starting and final totals;
            // other rows still add debit and credit.
            if (registro.Naturaleza.Equals("D") || registro.Naturaleza.Equals("A"))
            {
                this.SaldoInicial += inicial;
                this.SaldoFinal += final;
            }
            
            this.Debito += debito;
            this.Credito += credito;

        }
        public Decimal SaldoInicial { get; set; }
        public Decimal Credito { get; set; }
        public Decimal Debito { get; set; }
        public Decimal SaldoFinal { get; set; }
    }
    public class SATAccount
    {
        public String AccountSat { get; set; }
        public String Nombre { get; set; }
    }
    public class Usuario
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
