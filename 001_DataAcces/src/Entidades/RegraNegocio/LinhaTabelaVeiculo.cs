/*
 * Links a vehicle, by CODIGO_VEICULO and IDENTIFICADOR_VEICULO, to a LinhaTabela for an optional
 * start and end time. The mapped LINHAS_TABELAS navigation leads back to the table, while VEICULO
 * and DISPOSITIVO are NotMapped and are filled only by callers.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaTabelaVeiculo
    {
        public int CODIGO { get; set; }
        public int CODIGO_VEICULO { get; set; }
        public string IDENTIFICADOR_VEICULO { get; set; }
        public int CODIGO_LINHA_TABELA { get; set; }
        public DateTime? DATA_HORA_INICIO { get; set; }
        public DateTime? DATA_HORA_FIM { get; set; }

        public virtual LinhaTabela LINHAS_TABELAS { get; set; }

        [NotMapped]
        public virtual Veiculo VEICULO { get; set; }
        [NotMapped]
        public virtual Dispositivo DISPOSITIVO { get; set; }
    }
}
