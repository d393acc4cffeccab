/*
 * Finds a map point for a line's terminal by scanning the line's entities that belong to the
 * requested group. The first entity in that group that yields a point decides the result. An
 * entity with a control point uses that point. Otherwise its shapes are checked in order: types 1
 * and 2 give their first coordinate, and type 3 gives its center. Stored integers are divided by
 * 1,000,000. A point of 0,0 comes back when nothing matches or any exception occurs.
 */
using System;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;

namespace Dalnolia.Core.Utils.Methods
{
    public static class LatLngTerminalLinha
    {
        /// <summary>
        /// Captura a LatLng de terminal da linha
        /// </summary>
        public static GLatLng GetLatLngTerminalLinha(Linha Linha, int codigoGrupoEntidade)
        {
            // Stays 0,0 when no entity of the group yields a point, which callers get back
            // unchanged.
            var latLng = new GLatLng { Lat = 0, Lng = 0 };
            try
            {
                for (var i = 0; i < Linha.LinhasEntidades.Count; i++)
                {
                    // The order of LinhasEntidades decides which matching entity wins. An entity
                    // of the group that yields nothing lets the scan continue to the next one.
                    if (Linha.LinhasEntidades[i].CODIGOGRUPOENTIDADE != codigoGrupoEntidade) continue;
                    // A control point flagged "T" takes precedence over the entity's shapes. A
                    // missing latitude or longitude becomes 0 through GetValueOrDefault.
                    if (Linha.LinhasEntidades[i].POSSUI_PONTO_CONTROLE == "T")
                    {
                        // The double literal avoids integer division, so 12345678 becomes
                        // 12.345678.
                        latLng.Lat = Linha.LinhasEntidades[i].PC_LATITUDE.GetValueOrDefault() / 1000000.0;
                        latLng.Lng = Linha.LinhasEntidades[i].PC_LONGITUDE.GetValueOrDefault() / 1000000.0;
                        return latLng;
                    }
                    else
                    {
                        for (var j = 0; j < Linha.LinhasEntidades[i].Entidade.EntidadesFormas.Count; j++)
                        {
                            if (Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma == null) continue;
                            if (Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.TIPO == 1 ||
                                    Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.TIPO == 2)
                            {
                                // A type 1 or 2 shape with no coordinates is skipped and the next
                                // shape is tried.
                                if (Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.FormasCoordenadas.Count > 0)
                                {
                                    latLng.Lat = Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.FormasCoordenadas[0].LATITUDE / 1000000.0;
                                    latLng.Lng = Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.FormasCoordenadas[0].LONGITUDE / 1000000.0;

                                    return latLng;
                                }
                            }
                            else
                            {
                                if (Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma != null)
                                {
                                    if (Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.TIPO == 3)
                                    {
                                        latLng.Lat = Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.CENTRO_LATITUDE.GetValueOrDefault() / 1000000.0;
                                        latLng.Lng = Linha.LinhasEntidades[i].Entidade.EntidadesFormas[j].Forma.CENTRO_LONGITUDE.GetValueOrDefault() / 1000000.0;

                                        return latLng;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Both values are reset because an exception can occur after Lat was already
                // assigned but before Lng.
                latLng.Lat = 0.0;
                latLng.Lng = 0.0;
            }
            return latLng;
        }
    }
}
