/*
 * Contract for a company rfc's CuentaAgrupada records: listing them, listing a listId's children,
 * finding one, and desagrupar, remove and save.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface ICuentaAgrupadaRepository
    {
        IEnumerable<CuentaAgrupada> getCuentas(string rfc);

        IEnumerable<CuentaAgrupada> getCuentasHijas(string rfc, string listId);

        CuentaAgrupada getCuentaBy(object rfc, string listId);

        bool desagrupar(CuentaAgrupada cuentaAgrupada);

        bool remove(CuentaAgrupada cuentaAgrupada);

        bool save(CuentaAgrupada cuentaAgrupada);
    }
}
