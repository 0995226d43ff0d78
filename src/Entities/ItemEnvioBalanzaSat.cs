/*
 * Code and label pair for a send type, such as "N" and "Normal".
 */
namespace Model.Entities
{
    public class ItemEnvioBalanzaSat
    {
        public string Codigo { get; set; }

        public string TipoEnvio { get; set; }
    }
}
