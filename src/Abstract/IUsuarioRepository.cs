/*
 * Contract for checking whether a Usuario's credentials are valid.
 */
using Model.Entities;

namespace Model.Abstract
{
    public interface IUsuarioRepository
    {
        bool isValid(Usuario usuario);
    }
}
