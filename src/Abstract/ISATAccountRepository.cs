/*
 * Contract whose one member lists SATAccount records.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface ISATAccountRepository
    {
        IEnumerable<SATAccount> getAccounts();
    }
}
