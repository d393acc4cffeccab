/*
 * Per-DIA QUANTIDADE record sitting between a parent LinhasEnlacesPontosOnibusCriados reference
 * and its own list of position rows.
 */
using DataAcces.Entidades.Mapa;
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusCriadosQtd
    {
        public LinhasEnlacesPontosOnibusCriadosQtd()
        {
            ListaLinhasEnlacesPontosOnibusCriadosPosicao = new List<LinhasEnlacesPontosOnibusCriadosPosicao>();
        }

        public int CODIGO { get; set; }

        public int CODIGO_ENLACE_PTO_CRIADOS { get; set; }

        public DateTime DIA { get; set; }

        public int QUANTIDADE { get; set; }

        public LinhasEnlacesPontosOnibusCriados LinhasEnlacesPontosOnibusCriados { get; set; }

        /// <summary>
        /// Started empty by the constructor, so positions can be added without a null check.
        /// </summary>
        public List<LinhasEnlacesPontosOnibusCriadosPosicao> ListaLinhasEnlacesPontosOnibusCriadosPosicao { get; set; }

    }
}
