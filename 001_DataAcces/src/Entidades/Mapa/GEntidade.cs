/*
 * Builds a map entity from a row of entity data and tests whether a point lies inside it. The
 * constructor turns each linked shape into a GForma. When the control-point flag is "T", it
 * appends one more GForma of type 3 built from the row's control-point latitude, longitude and
 * radius. Contem checks the point against that list and reports two things: whether any shape
 * holds it, and whether a type 3 shape does.
 */
using DataAcces.Entidades.RegraNegocio;
using System.Collections.Generic;

namespace DataAcces.Entidades.Mapa
{
    public class GEntidade
    {
        private List<GForma> fFormas;

        private int fCodigo = 0;

        /// <summary>
        /// The constructor does not fill this, so it stays empty until Descricao is set.
        /// </summary>
        private string fDescricao = string.Empty;

        private string fPossuiPontoControle = string.Empty;

        private int? fTipo = 0;

        public GEntidade(LinhasEntidades LinhasEnt)
        {

            fFormas = new List<GForma>();
            fCodigo = LinhasEnt.Entidade.CODIGO_GRUPO;
            fTipo = LinhasEnt.TIPO;
            fPossuiPontoControle = LinhasEnt.POSSUI_PONTO_CONTROLE;

            for (int i = 0; i < LinhasEnt.Entidade.EntidadesFormas.Count; i++)
            {
                // Links whose Forma is null are skipped, so the list may hold fewer shapes than
                // EntidadesFormas, or none.
                if (LinhasEnt.Entidade.EntidadesFormas[i].Forma != null)
                {
                    GForma f = new GForma(LinhasEnt.Entidade.EntidadesFormas[i].Forma);
                    this.fFormas.Add(f);
                }
            }

            if (LinhasEnt.POSSUI_PONTO_CONTROLE == "T")
            {
                // A missing latitude, longitude or radius becomes 0 through GetValueOrDefault, and
                // the shape is still added.
                GForma f = new GForma(3, LinhasEnt.PC_LATITUDE.GetValueOrDefault(),
                    LinhasEnt.PC_LONGITUDE.GetValueOrDefault(), LinhasEnt.PC_RAIO.GetValueOrDefault(),
                    true);
                this.fFormas.Add(f);
            }

        }

        public TPontoDentro Contem(GLatLng Point)
        {
            TPontoDentro pontoDentro;
            pontoDentro.PontoControle = false;
            pontoDentro.Entidade = false;

            // The control-point shape is also in fFormas, so a point inside it sets Entidade as
            // well. With an empty list, both flags stay false.
            for (int i = 0; i < fFormas.Count; i++)
            {
                if (fFormas[i].Contem(Point))
                {
                    pontoDentro.Entidade = true;
                }
                // Only the exact string "T" enables this check; any other value leaves
                // PontoControle false.
                if (fPossuiPontoControle == "T")
                {
                    for (int j = 0; j < fFormas.Count; j++)
                    {
                        if (fFormas[j].Tipo == 3)
                        {
                            if (fFormas[j].Contem(Point))
                            {
                                pontoDentro.PontoControle = true;
                            }
                        }
                    }
                }
            }
            return pontoDentro;
        }

        public int Codigo
        {
            get
            {
                return fCodigo;
            }
            set
            {
                fCodigo = value;
            }
        }

        public string Descricao
        {
            get
            {
                return fDescricao;
            }
            set
            {
                fDescricao = value;
            }
        }

        public int? Tipo
        {
            get
            {
                return fTipo;
            }
            set
            {
                fTipo = value;
            }
        }

        public string PossuiPontoControle
        {
            get
            {
                return fPossuiPontoControle;
            }
            set
            {
                fPossuiPontoControle = value;
            }
        }

        public List<GForma> Formas
        {
            get
            {
                return fFormas;
            }
            set
            {
                // Contem tests whatever list is set here, and no control-point shape is added to
                // it again.
                fFormas = value;
            }
        }
    }
}
