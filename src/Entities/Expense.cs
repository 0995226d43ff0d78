/*
 * Holds one expense line of a RegistroPoliza: its amount, the account reference and name it is
 * charged to, a memo and a flag named IsCuentaNacional.
 */
namespace Model.Entities
{
    /// <summary>
    /// https://developer.intuit.com/v2/apiexplorer?apiname=V2QBO#?id=QuickBooks%252520Online
    /// </summary>
    public class Expense
    {
        public Expense()
        {
        }

        public double Amount { get; set; }

        public string ListID { get; set; }

        public string AccountRef { get; set; }

        public string AccountName { get; set; }

        public string Memo { get; set; }

        public bool IsCuentaNacional { get; set; }



    }
}
