/*
 * Contract for building a Cfdi from a file path.
 */
using Model.Entities;

namespace Model.Abstract
{
    public interface ILectorCfdi
    {
        Cfdi getByPath(string path);
    }
}
