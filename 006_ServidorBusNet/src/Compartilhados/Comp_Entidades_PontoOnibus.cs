/*
 * Creates bus stop records in a table-per-field repository and attaches them to a route's
 * itinerary and line. InserirPontoNotavel writes the stop's description and identifier rows under
 * one shared group code, then a circular map shape linked to that group, and returns an Entidade
 * built from those rows. GetDistanciaInserirPontoOnibus places a stop's coordinates on an
 * itinerary to get its distance in meters and as a percentage along the route.
 * MontaInsereLinhaEnlacePontoOnibus stores that position for the entity, and
 * MontaInsereLinhaEntidadePontoOnibus links the entity to a line. The Cria/Criar methods only
 * build objects, while the Monta methods also persist them.
 */
using LogBusNet.log;
using System;
using System.Collections.Generic;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Comp_Entidades_PontoOnibus.
    /// </summary>
    public static class Comp_Entidades_PontoOnibus
    {
        /// <summary>
        /// Returns null in two cases: when a required code is not positive, in which case nothing
        /// is written, and when any step throws. This method does not undo inserts made before an
        /// exception.
        /// </summary>
        public static DataAcces.Entidades.RegraNegocio.Entidade InserirPontoNotavel(int CodigoEmpresa, int CodigoTabelaCriaPontoOnibus,
            int CodigoCampoDescricaoPontoOnibus, string Descricao, int CodigoCampoIdentificador, string Identificador, int CodigoLinha,
            int Latitude, int Longitude, int Raio, Logger Log, 
            string Sentido, double SentidoGraus)
        {
            DataAcces.Entidades.RegraNegocio.Entidade NovoPontoOnibus = null;
            try
            {

                //capturando próximo código disponível para a tabela de estrutura da rede do projeto corrente
                int CodigoVertRepGrupo = Convert.ToInt32(Comp_DaoCarregamento.daoCarregamento.GetProximoPkTabVertRepositorio().CODIGO);
                int CodigoVertRepDescricao = Convert.ToInt32(Comp_DaoCarregamento.daoCarregamento.GetProximoPkTabVertRepositorio().CODIGO);
                //validando dados obrigatórios

                if ((CodigoVertRepGrupo > 0) && (CodigoVertRepDescricao > 0) &&
                    (CodigoTabelaCriaPontoOnibus > 0) && (CodigoCampoDescricaoPontoOnibus > 0))
                {
                    // An empty identifier is replaced by the next number from the stop identifier
                    // sequence, so the default description "Pto. Embarque - " always has an
                    // identifier to append.
                    if (string.IsNullOrEmpty(Identificador))
                        Identificador = Convert.ToInt32(Comp_DaoCarregamento.daoCarregamento.GetProximoIdentificadorPtoBus().CODIGO).ToString();

                    //inserindo a linha do campo descrição do ponto de embarque
                    DataAcces.Entidades.RegraNegocio.TabVertRepositorio TVRCodigoEntDescricao =
                        new DataAcces.Entidades.RegraNegocio.TabVertRepositorio();
                    TVRCodigoEntDescricao.CODIGO = CodigoVertRepGrupo;
                    TVRCodigoEntDescricao.CODIGO_GRUPO = CodigoVertRepGrupo;
                    TVRCodigoEntDescricao.CODIGO_TABELA = CodigoTabelaCriaPontoOnibus;
                    TVRCodigoEntDescricao.CODIGO_CAMPO = CodigoCampoDescricaoPontoOnibus;
                    if (string.IsNullOrEmpty(Descricao))
                        TVRCodigoEntDescricao.VALOR_STRING = "Pto. Embarque - " + Identificador;
                    else
                        TVRCodigoEntDescricao.VALOR_STRING = Descricao;
                    TVRCodigoEntDescricao.APAGADO = "F";
                    DataAcces.DAO.DAOProcessamento.InserirEntidadePontoOnibus(TVRCodigoEntDescricao, true);



                    //inserindo a linha do campo identificador do ponto de embarque
                    DataAcces.Entidades.RegraNegocio.TabVertRepositorio TVRCodigoEntIdentificador = new DataAcces.Entidades.RegraNegocio.TabVertRepositorio();
                    TVRCodigoEntIdentificador.CODIGO = CodigoVertRepDescricao;
                    // The identifier row joins the description row's group rather than using its
                    // own code, which is what ties both fields to one entity.
                    TVRCodigoEntIdentificador.CODIGO_GRUPO = CodigoVertRepGrupo;
                    TVRCodigoEntIdentificador.CODIGO_TABELA = CodigoTabelaCriaPontoOnibus;
                    TVRCodigoEntIdentificador.CODIGO_CAMPO = CodigoCampoIdentificador;
                    TVRCodigoEntIdentificador.VALOR_STRING = Identificador;
                    TVRCodigoEntIdentificador.APAGADO = "F";
                    DataAcces.DAO.DAOProcessamento.InserirEntidadePontoOnibus(TVRCodigoEntIdentificador, true);


                    // The entity is mapped from the description row, so its codes come from that
                    // row and not from the identifier row.
                    NovoPontoOnibus = new DataAcces.Entidades.RegraNegocio.Entidade();
                    AutoMapper.Mapper.Map<DataAcces.Entidades.RegraNegocio.TabVertRepositorio,
                        DataAcces.Entidades.RegraNegocio.Entidade>
                        (TVRCodigoEntDescricao, NovoPontoOnibus);

                    // inserindo a Forma para o Ponto de Embarque
                    DataAcces.Entidades.RegraNegocio.Forma FormaPontoOnibus = new DataAcces.Entidades.RegraNegocio.Forma();
                    FormaPontoOnibus.CODIGOEMPRESA = CodigoEmpresa;
                    if (string.IsNullOrEmpty(Descricao))
                        FormaPontoOnibus.DESCRICAO = "Pto. Embarque - " + Identificador;
                    else
                        FormaPontoOnibus.DESCRICAO = Descricao;
                    FormaPontoOnibus.IDENTIFICADOR = Identificador;
                    FormaPontoOnibus.COR = "#000000";
                    FormaPontoOnibus.CENTRO_LATITUDE = Latitude;
                    FormaPontoOnibus.CENTRO_LONGITUDE = Longitude;
                    FormaPontoOnibus.RAIO = Raio;
                    FormaPontoOnibus.TIPO = 3;
                    FormaPontoOnibus.APAGADO = "F";
                    // Direction in degrees is set only when positive, and direction text only when
                    // non-empty; otherwise the Forma keeps its defaults.
                    if (SentidoGraus > 0)
                        FormaPontoOnibus.PTO_ONIBUS_SENTIDO_GRAUS = SentidoGraus;
                    if (!string.IsNullOrEmpty(Sentido))
                        FormaPontoOnibus.PTO_ONIBUS_SENTIDO = Sentido;
                    DataAcces.DAO.DAOProcessamento.InserirForma(FormaPontoOnibus, true);

                    DataAcces.Entidades.RegraNegocio.EntidadeForma EntidadePontoOnibusForma = new DataAcces.Entidades.RegraNegocio.EntidadeForma();
                    EntidadePontoOnibusForma.CODIGO_GRUPO = CodigoVertRepGrupo;
                    // The link reads FormaPontoOnibus.CODIGO only after InserirForma has run; this
                    // method never assigns CODIGO itself.
                    EntidadePontoOnibusForma.CODIGO_FORMA = FormaPontoOnibus.CODIGO;
                    EntidadePontoOnibusForma.APAGADO = "F";

                    DataAcces.DAO.DAOProcessamento.InserirEntidadeForma(EntidadePontoOnibusForma, true);

                    // The Forma is attached after the link row is stored. CriarGForma is then
                    // called and the link is added to the returned entity, so the caller gets the
                    // shape without reloading it.
                    EntidadePontoOnibusForma.Forma = FormaPontoOnibus;
                    EntidadePontoOnibusForma.CriarGForma();
                    NovoPontoOnibus.EntidadesFormas.Add(EntidadePontoOnibusForma);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into a null result, so callers must check for
                // null before passing the entity on.
                Log.Error(ex, "Erro InserirPontoNotavel");
                NovoPontoOnibus = null;
            }

            return NovoPontoOnibus;
        }

        /// <summary>
        /// Latitude and longitude arrive as integers in millionths of a degree. Both out values are
        /// assigned on every path, and they are read from the DISTANCIA and DISTANCIAPERCENTUAL
        /// values that ListaIti holds for each vertex.
        /// </summary>
        public static void GetDistanciaInserirPontoOnibus(List<DataAcces.Entidades.RegraNegocio.LinhasEnlaceItinerariosCoordenadas> ListaIti,
            int Latitude_EntidadePtoOnibus, int Longitude_EntidadePtoOnibus,
            int PosicaoItinerarioAnterior, out int Distancia, out float DistanciaPercentual, Logger Log)
        {
            DataAcces.Entidades.Mapa.GArrayLatLng GArrayLatLng = new DataAcces.Entidades.Mapa.GArrayLatLng(ListaIti);
            // Dividing by 1000000.0 converts to degrees as a double, e.g. -23550000 becomes
            // -23.55; the .0 keeps this from being integer division.
            DataAcces.Entidades.Mapa.GLatLng PontoOnibusGLatLng = new DataAcces.Entidades.Mapa.GLatLng()
            {
                Lat = (Latitude_EntidadePtoOnibus / 1000000.0),
                Lng = (Longitude_EntidadePtoOnibus / 1000000.0)
            };
            int PosicaoProxItinerario = 0;
            DataAcces.Entidades.Mapa.TDistanciaItinerario DistanciaIT = new DataAcces.Entidades.Mapa.TDistanciaItinerario();
            // ContemItinerario fills DistanciaIT and may update PosicaoProxItinerario through its
            // ref parameters; PosicaoItinerarioAnterior is passed on unchanged.
            GArrayLatLng.ContemItinerario(PontoOnibusGLatLng, 100, ref PosicaoProxItinerario, PosicaoItinerarioAnterior, ref DistanciaIT);

            Log.Log("PontoOnibusGLatLng.Lat = " + PontoOnibusGLatLng.Lat.ToString());
            Log.Log("PontoOnibusGLatLng.Lng = " + PontoOnibusGLatLng.Lng.ToString());

            // When the nearest point lies on a segment, the stop's values are interpolated between
            // that segment's two vertices. Otherwise the values of the vertex at
            // PosicaoProxItinerario are used unchanged.
            if (DistanciaIT.PontoProximoITI == DataAcces.Entidades.Mapa.ETipoPontoProximoITI.NaReta)
            {
                double DistanciaPontoIni = DataAcces.Entidades.Mapa.Utils.DistanciaLatLng(DistanciaIT.PontoIntersecao.Lat, DistanciaIT.PontoIntersecao.Lng,
                    (ListaIti[DistanciaIT.PosicaoIni].LATITUDE / 1000000.0), (ListaIti[DistanciaIT.PosicaoIni].LONGITUDE / 1000000.0));
                Log.Log("DistanciaPontoIni = " + DistanciaPontoIni.ToString());

                // DistanciaPontoFim is only logged; the interpolation uses only the distance from
                // the start vertex.
                double DistanciaPontoFim = DataAcces.Entidades.Mapa.Utils.DistanciaLatLng(DistanciaIT.PontoIntersecao.Lat, DistanciaIT.PontoIntersecao.Lng,
                    (ListaIti[DistanciaIT.PosicaoFim].LATITUDE / 1000000.0), (ListaIti[DistanciaIT.PosicaoFim].LONGITUDE / 1000000.0));
                Log.Log("DistanciaPontoFim = " + DistanciaPontoFim.ToString());

                // The segment length is computed from the integer coordinates through
                // DistanciaLatLng_Int, while the two distances above use degrees.
                double DistanciaReta = DataAcces.Entidades.Mapa.Utils.DistanciaLatLng_Int(ListaIti[DistanciaIT.PosicaoIni].LATITUDE, ListaIti[DistanciaIT.PosicaoIni].LONGITUDE,
                    ListaIti[DistanciaIT.PosicaoFim].LATITUDE, ListaIti[DistanciaIT.PosicaoFim].LONGITUDE);
                Log.Log("DistanciaReta = " + DistanciaReta.ToString());

                // This is the intersection's position along the segment, in percent from the start
                // vertex. A zero-length segment divides by zero and yields NaN or infinity instead
                // of throwing, because the operands are doubles.
                double PercentualPontoIni = (DistanciaPontoIni / DistanciaReta) * 100;
                Log.Log("PercentualPontoIni = " + PercentualPontoIni.ToString());

                double DifPercentualIti = Math.Abs(ListaIti[DistanciaIT.PosicaoIni].DISTANCIAPERCENTUAL - ListaIti[DistanciaIT.PosicaoFim].DISTANCIAPERCENTUAL);
                Log.Log("ListaIti[DistanciaIT.PosicaoIni].DISTANCIAPERCENTUAL = " + ListaIti[DistanciaIT.PosicaoIni].DISTANCIAPERCENTUAL.ToString());
                Log.Log("ListaIti[DistanciaIT.PosicaoFim].DISTANCIAPERCENTUAL = " + ListaIti[DistanciaIT.PosicaoFim].DISTANCIAPERCENTUAL.ToString());
                Log.Log("DifPercentualIti = " + DifPercentualIti.ToString());

                // Example: start vertex at 50 percent, end vertex at 40, intersection 30 percent
                // along the segment. The absolute difference is 10, so the result is 50 - (10 * 30
                // / 100) = 47. The difference is always subtracted from the start vertex's value.
                DistanciaPercentual = ListaIti[DistanciaIT.PosicaoIni].DISTANCIAPERCENTUAL - (float)((DifPercentualIti * PercentualPontoIni) / 100);
                Log.Log("DistanciaPercentual = " + DistanciaPercentual.ToString());

                double DifKmIti = Math.Abs(ListaIti[DistanciaIT.PosicaoIni].DISTANCIA - ListaIti[DistanciaIT.PosicaoFim].DISTANCIA);
                Log.Log("ListaIti[DistanciaIT.PosicaoIni].DISTANCIA = " + ListaIti[DistanciaIT.PosicaoIni].DISTANCIA.ToString());
                Log.Log("ListaIti[DistanciaIT.PosicaoFim].DISTANCIA = " + ListaIti[DistanciaIT.PosicaoFim].DISTANCIA.ToString());
                Log.Log("DifKmIti = " + DifKmIti.ToString());

                // The same interpolation in meters: start 1200, end 1000, 25 percent along gives
                // 1200 - (200 * 25 / 100) = 1150.
                double DistanciaCalculoMetros = ListaIti[DistanciaIT.PosicaoIni].DISTANCIA - ((DifKmIti * PercentualPontoIni) / 100);

                // The cast truncates toward zero, so 1150.8 becomes 1150.
                Distancia = (int)DistanciaCalculoMetros;
                Log.Log("Distancia = " + Distancia.ToString());
            }
            else
            {
                // PosicaoProxItinerario starts at 0, so if ContemItinerario leaves it unchanged,
                // the first vertex's values are returned.
                Distancia = ListaIti[PosicaoProxItinerario].DISTANCIA;
                DistanciaPercentual = ListaIti[PosicaoProxItinerario].DISTANCIAPERCENTUAL;
            }
        }

        /// <summary>
        /// Builds the link row through CriaLinhaEnlacePontoOnibus, inserts it, and returns the same
        /// object. A float percentage from GetDistanciaInserirPontoOnibus widens implicitly to this
        /// double parameter.
        /// </summary>
        public static DataAcces.Entidades.RegraNegocio.LinhasEnlacesPontosOnibus MontaInsereLinhaEnlacePontoOnibus(int CodigoEnlace, int DistanciaMetros,
            double DistanciaPercentual, DataAcces.Entidades.RegraNegocio.Entidade EntidadeCriada)
        {

            DataAcces.Entidades.RegraNegocio.LinhasEnlacesPontosOnibus LinhaPontoOnibus = CriaLinhaEnlacePontoOnibus(DistanciaMetros, DistanciaPercentual, CodigoEnlace, EntidadeCriada);

            //Salva LinhasEnlacesPontosOnibus
            DataAcces.DAO.DAOProcessamento.InserirLinhasEnlacesPontosOnibus(LinhaPontoOnibus, true);

            return LinhaPontoOnibus;

        }

        public static DataAcces.Entidades.RegraNegocio.LinhasEnlacesPontosOnibus CriaLinhaEnlacePontoOnibus(int Distancia, double Distancia_Percentual,
            int CodigoEnlace, DataAcces.Entidades.RegraNegocio.Entidade EntidadePontoOnibusBaseDados)
        {
            DataAcces.Entidades.RegraNegocio.LinhasEnlacesPontosOnibus LinhasEnlacesPontosOnibus = new DataAcces.Entidades.RegraNegocio.LinhasEnlacesPontosOnibus();
            LinhasEnlacesPontosOnibus.CODIGOENLACE = CodigoEnlace;
            // Reads CODIGO_GRUPO from the entity, so a null entity, such as InserirPontoNotavel
            // returns on failure, throws NullReferenceException here.
            LinhasEnlacesPontosOnibus.CODIGOGRUPOENTIDADE = EntidadePontoOnibusBaseDados.CODIGO_GRUPO;
            LinhasEnlacesPontosOnibus.DISTANCIA = Distancia;
            LinhasEnlacesPontosOnibus.DISTANCIA_PERCENTUAL = Distancia_Percentual;
            LinhasEnlacesPontosOnibus.entidade = EntidadePontoOnibusBaseDados;
            return LinhasEnlacesPontosOnibus;
        }

        /// <summary>
        /// Links the entity's group to a line with the given Tipo and inserts the link. The
        /// Entidade is attached only after the insert, so the object handed to InserirLinhaEntidade
        /// does not yet carry it.
        /// </summary>
        public static DataAcces.Entidades.RegraNegocio.LinhasEntidades MontaInsereLinhaEntidadePontoOnibus(int CodigoLinha, int Tipo,
            DataAcces.Entidades.RegraNegocio.Entidade EntidadeCriada)
        {

            DataAcces.Entidades.RegraNegocio.LinhasEntidades LinhasEntidade = CriarLinhasEntidades(CodigoLinha, EntidadeCriada.CODIGO_GRUPO, Tipo);

            //inserindo o grupo na tabela de linhas x entidades
            if (LinhasEntidade != null)
            {
                DataAcces.DAO.DAOProcessamento.InserirLinhaEntidade(LinhasEntidade, true);
                LinhasEntidade.Entidade = EntidadeCriada;
            }

            return LinhasEntidade;

        }

        /// <summary>
        /// Builds an unsaved line-entity link with APAGADO, POSSUI_PONTO_CONTROLE and
        /// POSSUI_REGRA_SENTIDO all set to "F".
        /// </summary>
        public static DataAcces.Entidades.RegraNegocio.LinhasEntidades CriarLinhasEntidades(int CodigoLinha, int CodigoGrupoEntidade, int Tipo)
        {
            DataAcces.Entidades.RegraNegocio.LinhasEntidades LinhasEntidades = new DataAcces.Entidades.RegraNegocio.LinhasEntidades();

            LinhasEntidades.CODIGOLINHA = CodigoLinha;
            LinhasEntidades.CODIGOGRUPOENTIDADE = CodigoGrupoEntidade;
            LinhasEntidades.TIPO = Tipo;
            LinhasEntidades.APAGADO = "F";
            LinhasEntidades.POSSUI_PONTO_CONTROLE = "F";
            LinhasEntidades.POSSUI_REGRA_SENTIDO = "F";
            // DateTime.Now is the server's local time, not UTC, so validity starts at the moment
            // the link is built.
            LinhasEntidades.VIGENCIA_DE = DateTime.Now;

            return LinhasEntidades;
        }

    }

}
