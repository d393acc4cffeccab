/*
 * Holds two independent boolean flags, PontoControle and Entidade, with no behaviour.
 */
namespace DataAcces.Entidades.Mapa
{
    public struct TPontoDentro
    {
        public bool PontoControle;
        public bool Entidade;
    };
}
