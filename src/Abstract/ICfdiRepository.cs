/*
 * Contract for Cfdi records kept per periodo: checking, listing, looking one up by uuid, and
 * saving, updating and deleting.
 */
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface ICfdiRepository
    {
        bool exist(Cfdi cfdi, DateTime periodo);

        IEnumerable<Cfdi> GetCfdis(DateTime periodo);

        Cfdi GetCfdi(string uuid, DateTime periodo);

        bool save(Cfdi cfdi, DateTime periodo);

        bool update(Cfdi cfdi, DateTime periodo);

        bool delete(Cfdi cfdi, DateTime periodo);
    }
}
