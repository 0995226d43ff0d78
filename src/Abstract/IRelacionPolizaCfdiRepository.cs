/*
 * Contract for links between a RegistroPoliza and Cfdi records in a periodo: listing a poliza's
 * links and saving one.
 */
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IRelacionPolizaCfdiRepository
    {
        IEnumerable<RelacionPolizaCfdi> getCfdisRelacionadosBy(RegistroPoliza poliza, DateTime periodo);

        bool save(RegistroPoliza poliza, Cfdi cfdiARelacionar, DateTime periodo);
    }
}
