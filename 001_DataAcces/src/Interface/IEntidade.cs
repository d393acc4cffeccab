/*
 * Exposes a settable integer Codigo; IRepositorio's generic methods constrain their types to it.
 */
namespace DataAcces.Interface
{
    public interface IEntidade
    {
        int Codigo { get; set; }
    }
}
