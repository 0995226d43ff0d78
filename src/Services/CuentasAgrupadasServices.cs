/*
 * Maps a ledger account to a tax-authority account code and undoes that mapping, reporting each
 * outcome through a bool, the Log text and a callback from the caller. agrupar reads the account's
 * earlier mapping, builds a replacement from it, removes the old entry and saves the new one.
 * desagrupar asks the repository to drop the mapping and then fetches the ledger account. Both
 * clear Log first and call the callback only when no exception occurred.
 */
using Model.Abstract;
using Model.Concrete;
using Model.Entities;
using System;

namespace Model.Services
{
    public class CuentasAgrupadasServices
    {
        ICuentaAgrupadaRepository cuentaAgrupadaRepository;
        IQBAccountRepository qbRepository;
        public CuentasAgrupadasServices(ICuentaAgrupadaRepository cuentaAgrupadaRepository, IQBAccountRepository qbRepository)
        {
            this.cuentaAgrupadaRepository = cuentaAgrupadaRepository;
            this.qbRepository = qbRepository;
        }

        public string Rfc { get; set; }

        public string Log { get; set; }

        public static CuentasAgrupadasServices getInstance(string rfc) 
        {
            CuentasAgrupadasServices serv = new CuentasAgrupadasServices(new SqlCuentaAgrupadaRepository(null),
                new SqlQBAccountRepository(null));
            serv.Rfc = rfc;

            return serv;
        }
        /// <summary>
        /// Realiza la agrupacion de una cuenta sat con una cuenta QB
        /// </summary>
        /// <param name="qbAccount">Cuenta QB</param>
        /// <param name="satAccount">Cuenta Sat</param>
        /// <param name="setCuentaAgrupada"></param>
        /// <returns></returns>
        public bool agrupar(QBAccount qbAccount, SATAccount satAccount, Action<CuentaAgrupada> setCuentaAgrupada)
        {
            bool res = true;
            this.Log = "";
            CuentaAgrupada cuentaAgrupadaPorAgregar = null;



            // Order matters here: the earlier mapping supplies Padre, Activo and Rfc for the
            // replacement, and it is removed before the replacement is saved. Any exception lands
            // in Log and makes the result false.
            try
            {
                CuentaAgrupada cuentaAgrupadaAnterior = cuentaAgrupadaRepository.getCuentaBy(qbAccount.Rfc, qbAccount.ListId);
                cuentaAgrupadaPorAgregar = createCuentaAgrupada(cuentaAgrupadaAnterior, qbAccount, satAccount);
                cuentaAgrupadaRepository.remove(cuentaAgrupadaPorAgregar);
                res = res && cuentaAgrupadaRepository.save(cuentaAgrupadaPorAgregar);
            }
            catch (Exception exc)
            {
                this.Log = exc.ToString();
                res = false;
            }
            finally
            {
                // This runs in finally but only on success; an exception thrown by the callback
                // itself is outside the catch and propagates to the caller.
                if (res) setCuentaAgrupada(cuentaAgrupadaPorAgregar);
            }

            return res;
        }

        /// <summary>
        /// Elimina la agrupacion de una cuenta.
        /// </summary>
        /// <param name="cuentaAgrupada">Cuenta agrupada a eliminar</param>
        /// <param name="setCuentaQb">Accion a realizar</param>
        /// <returns></returns>
        public bool desagrupar(CuentaAgrupada cuentaAgrupada, Action<QBAccount> setCuentaQb)
        {
            this.Log = "";
            bool res = true;
            QBAccount cuentaQb = null;
            
            try
            {
                // When the repository reports false, cuentaQb stays null and the callback still
                // receives null, because res remains true.
                if (cuentaAgrupadaRepository.desagrupar(cuentaAgrupada))
                {
                    cuentaQb = qbRepository.getAccountBy(cuentaAgrupada);
                }
            }
            catch (Exception exc)
            {
                this.Log = exc.ToString();
                res = false;
            }
            finally
            {
                if (res) setCuentaQb(cuentaQb);
            }
            return res;
        }

        /// <summary>
        /// ListId and AccountNumber come from the ledger account and AccountSat from the SAT
        /// account; parent, active flag and Rfc are copied from the earlier mapping.
        /// </summary>
        private CuentaAgrupada createCuentaAgrupada(CuentaAgrupada cuentaAgrupadaAnterior, QBAccount qbAccount, SATAccount satAccount)
        {
            CuentaAgrupada cuentaAgrupada = new CuentaAgrupada();
            cuentaAgrupada.ListId = qbAccount.ListId;
            cuentaAgrupada.AccountSat = satAccount.AccountSat;
            cuentaAgrupada.AccountNumber = qbAccount.AccountQB;
            cuentaAgrupada.Activo = cuentaAgrupadaAnterior.Activo;
            cuentaAgrupada.Rfc = cuentaAgrupadaAnterior.Rfc;
            cuentaAgrupada.Padre = cuentaAgrupadaAnterior.Padre;
            return cuentaAgrupada;
        }
    }
}
