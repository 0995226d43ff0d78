/*
 * Links a journal entry's TxnId to an invoice UUID for a period; Cfdi starts as an empty invoice,
 * so it is not null after construction.
 */
using System;

namespace Model.Entities
{
    public class RelacionPolizaCfdi
    {
        public RelacionPolizaCfdi() {
            this.Cfdi = new Cfdi();
        }

        public string TxnId { get; internal set; }

        public string UUID { get; internal set; }

        public DateTime Periodo { get; internal set; }

        public Cfdi Cfdi { get; set; }

    }
}
