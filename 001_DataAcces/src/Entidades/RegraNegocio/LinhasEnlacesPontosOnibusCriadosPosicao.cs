/*
 * Position record with integer coordinates, a timestamp and a vehicle code, tied to a parent
 * LinhasEnlacesPontosOnibusCriadosQtd. CodigoEmpresa, PontoCardeal, PontoCardealGraus and
 * ListaHistorico are unmapped working values, and ListaHistorico starts as an empty list.
 */
using DataAcces.DAO.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusCriadosPosicao
    {
        public LinhasEnlacesPontosOnibusCriadosPosicao()
        {
            ListaHistorico = new List<RastreamentoHistorico>();
        }

        public int CODIGO { get; set; }

        public int CODIGO_ENLACE_PTO_CRIADOS_QT { get; set; }

        public int LATITUDE { get; set; }

        public int LONGITUDE { get; set; }

        public DateTime DATA_HORA { get; set; }

        public int CODIGO_VEICULO { get; set; }

        /// <summary>
        /// Parent reference, whose ListaLinhasEnlacesPontosOnibusCriadosPosicao holds items of this
        /// type; the constructor does not set it.
        /// </summary>
        public LinhasEnlacesPontosOnibusCriadosQtd LinhasEnlacesPontosOnibusCriadosQtd { get; set; }

        [NotMapped]
        public int CodigoEmpresa { get; set; }

        [NotMapped]
        public CardinalPoints PontoCardeal { get; set; }

        [NotMapped]
        public double PontoCardealGraus { get; set; }

        [NotMapped]
        public List<RastreamentoHistorico> ListaHistorico { get; set; }
    }
}
