/*
 * Year choice that wraps a single year number in Valor.
 */
namespace Model.Entities
{
    public class PeriodoYear
    {
        public PeriodoYear(int valor) 
        {
            this.Valor = valor;
        }

        public int Valor { get; set; }
    }
}
