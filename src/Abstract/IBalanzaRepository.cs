/*
 * Contract for storing, checking, reading and deleting RegistroBalanza rows chosen by a
 * ParametrosBusqueda.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IBalanzaRepository
    {
        bool save(RegistroBalanza itemBalanza, ParametrosBusqueda parametrosBusqueda);

        bool exist(ParametrosBusqueda parametrosBusqueda);

        List<RegistroBalanza> getBy(ParametrosBusqueda parametrosBusqueda);

        bool delete(ParametrosBusqueda parametrosBusqueda);
    }
}
