/*
 * Holds one trial-balance row for an account: identifiers, name, level, nature and mapped SAT
 * code, plus the opening, debit, credit and closing amounts, all kept as text.
 */
using System;

namespace Model.Entities
{
    public class RegistroBalanza
    {
        public string ListID { get; set; }
        public string Account { get; set; }
        public string FullName { get; set; }
        public string Inicial { get; set; }
        public string Debito { get; set; }
        public string Credito { get; set; }
        public string Final { get; set; }
        public string Level { get; set; }
        public string Naturaleza { get; set; }
        public string CuentaSat { get; set; }

        public bool IsZero
        {
            get {
                return Inicial.Equals("0.0") && Debito.Equals("0.0") && Credito.Equals("0.0") && Final.Equals("0.0");
            }
        }
    }
}
