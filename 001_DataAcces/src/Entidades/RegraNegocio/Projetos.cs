/*
 * Plain data holder for one row of the PROJETOS table, mapped by ProjetosMap; each property only
 * reads or writes its private field, with no checks. Values left unset keep their defaults: 0 for
 * the int codes, null for the strings and DateTime.MinValue for the creation time.
 */
using System;

namespace DataAcces.Entidades.RegraNegocio
{
    public class Projetos                               
    {
        int _codigo;
        public int CODIGO
        {
            get { return _codigo; }
            set { _codigo = value; }
        }

        string _identificadorLinha;
        public string IDENTIFICADOR_LINHA
        {
            get { return _identificadorLinha; }
            set { _identificadorLinha = value; }
        }

        string _identificadorTabela;
        public string IDENTIFICADOR_TABELA
        {
            get { return _identificadorTabela; }
            set { _identificadorTabela = value; }
        }

        string _identificadorJornada;
        public string IDENTIFICADOR_JORNADA
        {
            get { return _identificadorJornada; }
            set { _identificadorJornada = value; }
        }

        /// <summary>
        /// One-character flag that ProjetosMap marks as required, so leaving it null makes Entity
        /// Framework validation fail on save.
        /// </summary>
        string _apagado;
        public string APAGADO
        {
            get { return _apagado; }
            set { _apagado = value; }
        }

        DateTime _dataHoraCriacao;
        public DateTime DATA_HORA_CRIACAO
        {
            get{ return _dataHoraCriacao; }
            set { _dataHoraCriacao = value; }
        }

        int _codigoEmpresa;
        public int CODIGO_EMPRESA
        {
            get { return _codigoEmpresa; }
            set { _codigoEmpresa = value; }
        }

        /// <summary>
        /// Also a required one-character column in ProjetosMap, so it must be set before saving.
        /// </summary>
        string _atualizado;
        public string ATUALIZADO
        {
            get { return _atualizado; }
            set { _atualizado = value; }
        }
    }

}
