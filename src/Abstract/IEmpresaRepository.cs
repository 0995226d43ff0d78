/*
 * Contract for listing, saving, updating and deleting Empresa records.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IEmpresaRepository
    {
        IEnumerable<Empresa> getEmpresas();

        bool save(Empresa empresa);

        bool update(Empresa empresa);

        bool delete(Empresa empresa);
    }
}
