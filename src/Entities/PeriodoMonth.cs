/*
 * Month choice that pairs a display name in Valor with month number text, such as "Marzo" and
 * "03".
 */
namespace Model.Entities
{
    public class PeriodoMonth
    {
        public PeriodoMonth(string valor, string numberMes) 
        {
            this.Valor = valor;
            this.NumberMes = numberMes;
        }

        public string Valor { get; set; }

        public string NumberMes { get; set; }
    }
}
