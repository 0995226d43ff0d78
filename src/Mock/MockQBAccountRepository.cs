/*
 * Test repository holding 999 generated ledger accounts, named "Cuenta QB-1" through "Cuenta
 * QB-999" and built once in the constructor.
 */
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model.Mock
{
    public class MockQBAccountRepository : IQBAccountRepository
    {
        List<QBAccount> accounts;

        public MockQBAccountRepository()
        {
            accounts = new List<QBAccount>();
            this.setRadomData();
        }

        private void setRadomData() 
        {
            accounts.Clear();
            for (int i = 1; i < 1000; i ++) {
                accounts.Add(new QBAccount() { AccountQB = String.Format("Cuenta QB-{0}", i), 
                    Nombre = String.Format("Descripción {0}", i) });
            }
        }

        /// <summary>
        /// The rfc argument does no filtering; every caller gets the whole list.
        /// </summary>
        public IEnumerable<QBAccount> getAccounts(string rfc)
        {
            return accounts;
        }


        public QBAccount getAccountBy(CuentaAgrupada cuentaAgrupada)
        {
            // Ignores the mapping passed in and returns the first generated account, which is null
            // only if the list is empty.
            QBAccount account = accounts.FirstOrDefault();
            return account;
        }
    }
}
