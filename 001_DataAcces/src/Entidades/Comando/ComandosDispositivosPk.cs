/*
 * Wraps a single long CODIGO key value with public get and set.
 */
namespace DataAcces.Entidades.Comando
{
    public class ComandosDispositivosPk
    {

        public long CODIGO { get; set; } // CODIGO (Primary key)

        public ComandosDispositivosPk()
        {
        }
    }
}
