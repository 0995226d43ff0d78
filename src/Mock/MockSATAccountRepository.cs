/*
 * Test repository of 999 generated SAT accounts, numbered 1 to 999 by the loop's bounds. The list
 * is built in the constructor and every getAccounts call returns that same instance.
 */
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Mock
{
    public class MockSATAccountRepository : ISATAccountRepository
    {
        private List<SATAccount> accounts;

        public MockSATAccountRepository() {
            accounts = new List<SATAccount>();
            setRadomData();
        }

        private void setRadomData() {
            // Clear makes a repeated call rebuild the list rather than append to it.
            accounts.Clear();
            for (int i = 1; i < 1000; i++)
            {
                accounts.Add(new SATAccount() { AccountSat = String.Format("Cuenta QB-{0}", i), 
                    Nombre = String.Format("Descripción {0}", i) });
            }
        }

        public IEnumerable<SATAccount> getAccounts()
        {
            return accounts;
        }
    }
}
