/*
 * Checks a user name and password pair against two in-memory users for tests.
 */
using Model.Abstract;
using Model.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Model.Mock
{
    public class MockUsuarioRepository : IUsuarioRepository
    {
        private List<Usuario> usuarios;

        public MockUsuarioRepository() {
            usuarios = new List<Usuario>();
            usuarios.Add(new Usuario() { UserName = "admin", Password = "123" });
            usuarios.Add(new Usuario() { UserName = "system", Password = "123" });
        }

        public bool isValid(Usuario usuario)
        {
            // Both fields must match exactly, including case, on the same entry; a null usuario
            // throws.
            return usuarios.Where(u => u.UserName == usuario.UserName && u.Password == usuario.Password).Any();
        }
    }
}
