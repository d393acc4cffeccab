/*
 * Keeps a list of Entidade objects and answers whether a point falls inside any of their shapes.
 * The list starts empty, so PontoDentro returns false until entities are added.
 */
using System.Collections.Generic;
using DataAcces.Entidades.Mapa;

namespace DataAcces.Entidades.RegraNegocio.Vinculacoes
{
    public class VinculacaoListaExclusaoCriarPontoBus
    {
        public VinculacaoListaExclusaoCriarPontoBus()
        {
            ListaExclusaoCriarPontosOnibus = new List<Entidade>();
        }

        public List<Entidade> ListaExclusaoCriarPontosOnibus { get; set; }

        /// <summary>
        /// Tests each entity's shapes in order and returns true at the first containing shape.
        /// Every EntidadeForma and its GForma must be non-null.
        /// </summary>
        public bool PontoDentro(DataAcces.Entidades.Mapa.GLatLng latlng)
        {
            bool PontoDentro = false;

            foreach (Entidade item in this.ListaExclusaoCriarPontosOnibus)
            {
                foreach (EntidadeForma formas in item.EntidadesFormas)
                {
                    if (formas.GForma.Contem(latlng))
                    {
                        PontoDentro = true;
                        break;
                    }
                }

                // The inner break only leaves the shape loop; this one stops the entity loop too.
                if (PontoDentro)
                    break;
            }

            return PontoDentro;
        }
    }
}
