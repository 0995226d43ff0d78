/*
 * Pairs trial-balance rows with their total; the constructor stores the given list itself, so
 * later changes to that list show here.
 */
using System.Collections.Generic;

namespace Model.Entities
{
    public class BalanzaConTotal
    {
        public BalanzaConTotal(List<RegistroBalanza> registros, TotalBalanza total)
        {
            Registros = registros;
            Total = total;
        }

        public List<RegistroBalanza> Registros { get; set; }

        public TotalBalanza Total { get; set; }
    }
}
