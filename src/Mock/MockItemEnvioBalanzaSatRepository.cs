/*
 * Serves a fixed in-memory list of the two send types, code "N" for Normal and "C" for
 * Complementaria, for tests. getAll returns the same list instance on every call, built once in
 * the constructor.
 */
using Model.Abstract;
using Model.Entities;
using System.Collections.Generic;

namespace Model.Mock
{
    public class MockItemEnvioBalanzaSatRepository : IItemEnvioBalanzaSatRepository
    {
        private List<ItemEnvioBalanzaSat> items;

        public MockItemEnvioBalanzaSatRepository() {
            items = new List<ItemEnvioBalanzaSat>();
            items.Add(new ItemEnvioBalanzaSat() { Codigo = "N", TipoEnvio = "Normal" });
            items.Add(new ItemEnvioBalanzaSat() { Codigo = "C", TipoEnvio = "Complementaria" });
        }

        public IEnumerable<ItemEnvioBalanzaSat> getAll()
        {
            return items;
        }
    }
}
