/*
 * Contract whose one member lists ItemEnvioBalanzaSat records.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IItemEnvioBalanzaSatRepository
    {
        IEnumerable<ItemEnvioBalanzaSat> getAll();
    }
}
