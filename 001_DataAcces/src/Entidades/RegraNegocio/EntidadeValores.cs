/*
 * Unmapped TabVertRepositorio row that reduces its typed value properties to one string, Valor;
 * calcularValor must run before Valor or codigoEntidadeGrupo are read, since it is what fills
 * both.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    [NotMapped]
    public  class EntidadeValores : TabVertRepositorio
    {
        public EntidadeValores()
        {
          

        }

        public void calcularValor()
        {
            codigoEntidadeGrupo = CODIGO_CAMPO;

            // Precedence is string, then integer, float, date; e.g. an empty VALOR_STRING with
            // VALOR_INTEIRO 5 gives Valor "5". When none is set, Valor keeps its previous value.
            if (!String.IsNullOrEmpty((VALOR_STRING)))
            {
                Valor = VALOR_STRING;

            }
            else if (VALOR_INTEIRO.HasValue)
            {
                Valor = VALOR_INTEIRO.ToString();
            }
            else if (VALOR_FLOAT.HasValue)
            {
                Valor = VALOR_FLOAT.ToString();
            }
            else if (VALOR_DATETIME.HasValue)
            {
                Valor = VALOR_DATETIME.ToString();
            }
        }

        public int? codigoEntidadeGrupo { get; set; }

        public string Valor { get; set; }
    }
}
