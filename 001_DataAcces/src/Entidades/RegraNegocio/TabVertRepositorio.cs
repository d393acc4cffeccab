/*
 * Generic value row identified by group, table, field, control and parent-key codes. Any of
 * VALOR_STRING, VALOR_INTEIRO, VALOR_FLOAT or VALOR_DATETIME can hold the value, and the caller
 * decides which one to read.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class TabVertRepositorio
    {
        public TabVertRepositorio()
        {
        }
        public int CODIGO { get; set; }
        public Nullable<int> CODIGO_CONTROLE { get; set; }
        public int CODIGO_GRUPO { get; set; }
        public Nullable<int> CODIGO_TABELA { get; set; }
        public Nullable<int> CODIGO_CAMPO { get; set; }
        public string VALOR_STRING { get; set; }
        public Nullable<int> VALOR_INTEIRO { get; set; }
        public Nullable<double> VALOR_FLOAT { get; set; }
        public Nullable<System.DateTime> VALOR_DATETIME { get; set; }
        public string APAGADO { get; set; }
        public Nullable<int> CODIGO_PK_PAI { get; set; }
        /// <summary>
        /// Not persisted; it stays null until a caller assigns it.
        /// </summary>
        [NotMapped]
        public TabelasVerticais TABELAS_VERTICAIS { get; set; }

    }
}
