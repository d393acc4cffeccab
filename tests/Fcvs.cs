/*
 * Builds a LinhaTabela entirely in memory for tests that need an FCV without the database. The
 * line, the itinerary link, the vehicle and the times are fixed, and only the FCV code varies per
 * call.
 */
using System;
using DataAcces.Entidades.RegraNegocio;

namespace ServidorBusNet.Tests
{
    /// <summary>FCV em memória como a carga a monta: linha 31, dois terminais no enlace 41, um ponto de ônibus registrado.</summary>
    public static class Fcvs
    {
        public static LinhaTabela Nova(int codigo)
        {
            var linha = new Linha { CODIGO = 31, DESCRICAO = "Linha 31", IDENTIFICADOR = "L31" };
            var enlace = new LinhasEnlaceItinerarios { CODIGO = 41, CODIGOLINHA = 31, CodigoTerminalInicio = 1, CodigoTerminalFim = 2, DistanciaTotalMetros = 1500 };
            enlace.LINHAS_ENLACES_PONTOS_ONIBUS.Add(new LinhasEnlacesPontosOnibus { CODIGO = 61, CODIGOENLACE = 41, DISTANCIA_PERCENTUAL = 40, entidade = new Entidade { VALOR_STRING = "Ponto 61" } });
            var fcv = new LinhaTabela
            {
                CODIGO = codigo, CODIGO_LINHA = 31, CodigoVeiculo = 7, IdentificadorVeiculo = "V7", LinhaTabelaGuid = Guid.NewGuid(),
                DATA_EXECUCAO = DateTime.Today, DATA_HORA_INICIO = DateTime.Today.AddHours(8), DATA_HORA_FIM_PREVISTO = DateTime.Today.AddHours(9),
            };
            // Both terminals share the same Linha and enlace objects, so a change made through one
            // terminal is seen through the other. Terminal codes are 50 plus the loop index,
            // giving 51 and 52.
            for (int i = 1; i <= 2; i++)
                fcv.LinhasTerminais.Add(new LinhaTerminal { CODIGO = 50 + i, CODIGO_LINHAS_TABELAS = codigo, IDENTIFICADOR_TERMINAL = "T" + i, LINHA = linha, LinhasEnlaceItinerarios = enlace });
            // The bus-stop record hangs only on the first terminal (code 51, matching
            // CODIGO_LINHA_TERMINAL) and points at the link's stop 61. Its realized passage is 8.2
            // hours into today, which is 08:12.
            fcv.LinhasTerminais[0].ListaLinhasTerminaisPontoOnibus.Add(new LinhaTerminalPontoOnibus
            {
                CODIGO = 71, CODIGO_LINHA_TERMINAL = 51, CODIGO_LINHA_ENL_PONTO_ONIBUS = 61, HORA_REALIZADA_PASSAGEM = DateTime.Today.AddHours(8.2)
            });
            // The realized operation is registered for vehicle 7, the same CodigoVeiculo set on
            // the FCV above.
            fcv.ControladorLinha.ListaVeiculosOperacaoRealizada.Add(new VeiculosOperacaoRealizada { CODIGO_VEICULO = 7, CODIGO_OPERACAO = 3 });
            return fcv;
        }
    }
}
