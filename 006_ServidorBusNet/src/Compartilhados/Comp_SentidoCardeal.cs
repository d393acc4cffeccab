using System;
using DataAcces.DAO.Utils;
using DataAcces.Entidades.Mapa;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Rumo entre dois pontos GPS e o ponto cardeal de um rumo.
    /// </summary>
    public static class Comp_SentidoCardeal
    {
        /// <summary>Rumo inicial (graus, 0 a 360, 0 = norte) do arco de círculo máximo de "de" até "para".</summary>
        public static double Bearing(GLatLng de, GLatLng para)
        {
            double lat1 = de.Lat * Math.PI / 180, lat2 = para.Lat * Math.PI / 180;
            double dLng = (para.Lng - de.Lng) * Math.PI / 180;
            double y = Math.Sin(dLng) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLng);
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        private static readonly CardinalPoints[] Setores = { CardinalPoints.N, CardinalPoints.NE, CardinalPoints.E, CardinalPoints.SE,
            CardinalPoints.S, CardinalPoints.SW, CardinalPoints.W, CardinalPoints.NW };

        /// <summary>Ponto cardeal (setores de 45° centrados em N, NE, ...) do rumo em graus; Empty se o rumo não é válido.</summary>
        public static CardinalPoints ToCardinalMark(double graus)
        {
            if (double.IsNaN(graus) || graus < 0) return CardinalPoints.Empty;
            return Setores[(int)Math.Round(graus % 360 / 45) % 8];
        }
    }
}
