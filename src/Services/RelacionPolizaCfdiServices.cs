/*
 * Passes links between journal entries and invoices straight to an IRelacionPolizaCfdiRepository:
 * it lists the invoices linked to a RegistroPoliza for a period and saves a new link. No checks or
 * transformations happen here, so duplicates and failures are handled however the repository
 * handles them. getInstance wires in the SQL-backed repository.
 */
using Model.Abstract;
using Model.Entities;
using Model.Concrete;
using System;
using System.Collections.Generic;

namespace Model.Services
{
    public class RelacionPolizaCfdiServices
    {
        private IRelacionPolizaCfdiRepository repository;

        public RelacionPolizaCfdiServices(IRelacionPolizaCfdiRepository repository)
        {
            this.repository = repository;
        }

        public IEnumerable<RelacionPolizaCfdi> getCfdisRelacionadosBy(RegistroPoliza poliza, DateTime periodo)
        {
            IEnumerable<RelacionPolizaCfdi> relacionesPolizaCfdi = repository.getCfdisRelacionadosBy(poliza, periodo);

            return relacionesPolizaCfdi;
        }

        public bool saveRelacion(RegistroPoliza poliza, Cfdi cfdiARelacionar, DateTime periodo)
        {
            bool res = repository.save(poliza, cfdiARelacionar, periodo);

            return res;
        }

        public static RelacionPolizaCfdiServices getInstance() {
            RelacionPolizaCfdiServices service = new RelacionPolizaCfdiServices(new SqlRelacionPolizaCfdiRepository(null));

            return service;
        }
    }
}
