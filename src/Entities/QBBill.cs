/*
 * An empty type with only a parameterless constructor and no data.
 */
namespace Model.Entities
{
    public class QBBill
    {
        public QBBill() { }
    }
}
