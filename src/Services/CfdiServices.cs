/*
 * Reads invoices from files through an ILectorCfdi and stores, updates, lists and deletes them per
 * period through an ICfdiRepository. getFromPaths only parses files, so a caller passes its
 * results to save, which picks insert or update by asking the repository whether the invoice
 * already exists for that period. The constructor is private, so instances come only from
 * getInstance.
 */
using Model.Abstract;
using Model.Concrete;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model.Services
{
    public class CfdiServices
    {
        ILectorCfdi lectorCfdi;
        ICfdiRepository repository;

        CfdiServices(ILectorCfdi lectorCfdi, ICfdiRepository repository)
        {
            this.lectorCfdi = lectorCfdi;
            this.repository = repository;
        }

        /// <summary>
        /// Retorna los comprobantes fiscales existentes en la base de datos
        /// </summary>
        /// <param name="periodo"></param>
        /// <returns></returns>
        public IEnumerable<Cfdi> getSavedFrom(DateTime periodo)
        {
            IEnumerable<Cfdi> items = repository.GetCfdis(periodo);

            return items;
        }

        /// <summary>
        /// Obtiene los datos del archivo cfdi en las rutas seleccionadas
        /// </summary>
        /// <param name="paths"></param>
        /// <returns></returns>
        public IEnumerable<Cfdi> getFromPaths(IEnumerable<string> paths)
        {
            List<Cfdi> items = new List<Cfdi>();

            // A null or empty path list returns an empty list rather than null; otherwise there is
            // one result per path, in path order.
            if (paths != null && paths.Count() > 0)
            {
                foreach (var item in paths)
                {
                    Cfdi cfdi = lectorCfdi.getByPath(item);
                    items.Add(cfdi);
                }
            }
            
            return items;
        }

        public bool save(Cfdi cfdi, DateTime periodo)
        {
            bool res = false;
            // Existence is checked per period, so the same invoice under another period goes
            // through save rather than update.
            bool exist = repository.exist(cfdi, periodo);
            if (exist == false)
                res = repository.save(cfdi, periodo);
            else
                res = repository.update(cfdi, periodo);

            return res;
        }

        public bool delete(Cfdi cfdi, DateTime periodo)
        {
            bool res = repository.delete(cfdi, periodo);

            return res;
        }

        public static CfdiServices getInstance() {
            CfdiServices service = new CfdiServices(new LectorCfdi(), new SqlCfdiRepository(null));

            return service;
        }
    }
}
