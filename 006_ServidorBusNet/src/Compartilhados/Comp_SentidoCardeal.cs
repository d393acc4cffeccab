using System;
using DataAcces.Entidades.Mapa;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Rumo entre dois pontos GPS.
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
    }
}
