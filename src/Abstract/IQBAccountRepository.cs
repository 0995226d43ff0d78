/*
 * Contract for listing an rfc's QBAccount records and finding one through a CuentaAgrupada.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IQBAccountRepository
    {
        IEnumerable<QBAccount> getAccounts(string rfc);

        QBAccount getAccountBy(CuentaAgrupada cuentaAgrupada);
    }
}
