/*
 * Search filter made of a date range and a company Rfc.
 */
using System;

namespace Model.Entities
{
    public class ParametrosBusqueda
    {
        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public string Rfc { get; set; }
    }
}
