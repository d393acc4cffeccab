/*
 * Geographic helpers for GLatLng points: formatting coordinates as invariant-culture text,
 * flagging unusable points, and measuring distances between points and from a point to a line or
 * segment. Every distance is delegated to DistanciaGPS.DistanciaPontosGPS, which takes longitude
 * before latitude, so each caller swaps the order. The segment methods project the point in flat
 * degree space and measure the real distance only after choosing the nearest spot.
 */
using System;
using System.Globalization;


namespace DataAcces.Entidades.Mapa
{
    public static class Utils
    {
        /// <summary>
        /// Returns the zero-based Parte-th field of Str split on Separador, for example ("a;b;c",
        /// 1, ";") gives "b", part 2 gives "c" and part 3 gives "".
        /// </summary>
        public static string SubString(string Str, int Parte, string Separador)
        {
            string Tmp;
            int i, n;
            string R = "";

            // An empty Separador also lands here, because IndexOf of an empty string is 0, so the
            // method returns "" instead of looping forever.
            if (Str.IndexOf(Separador) == 0 || Parte < 0)
                return R;


            Tmp = Str;
            i = 0;
            n = Separador.Length;

            while (Tmp.IndexOf(Separador) >= 0)
            {
                R = Tmp.Substring(0, Tmp.IndexOf(Separador));
                if (Parte == i)
                    return R;

                Tmp = Tmp.Substring(Tmp.IndexOf(Separador) + n);
                i = i + 1;
            }
            // After the loop Tmp holds the last field, which only part i can claim; a higher part
            // has no field and yields "".
            R = Tmp;
            if (Parte > i)
                R = "";
            return R;
        }


        public static string GLatLngToString(GLatLng Pt)
        {
            // The invariant culture keeps the decimal point a dot so the comma can separate
            // latitude from longitude.
            string R = Pt.Lat.ToString("0.000000", CultureInfo.InvariantCulture) + "," + Pt.Lng.ToString("0.000000", CultureInfo.InvariantCulture);
            return R;
        }

        public static string GLatLngToJSON(GLatLng Pt)
        {
            string R = GLatLngToJSON(Pt.Lat, Pt.Lng);

            return R;
        }

        public static string GLatLngToJSON(double Lat, double Lng)
        {
            string R = "new GLatLng(" + Lat.ToString("0.000000", CultureInfo.InvariantCulture) + "," + Lng.ToString("0.000000", CultureInfo.InvariantCulture) + ")";
            return R;
        }

        /// <summary>
        /// Treats (0,0) as "no position" as well as any coordinate outside ±90 latitude or ±180
        /// longitude.
        /// </summary>
        public static bool GLatLngIsNull(GLatLng Pt)
        {
            bool Result = false;
            if (Pt.Lat == 0.0 && Pt.Lng == 0.0) Result = true;
            else if (Pt.Lat > 90.0 || Pt.Lat < -90.0) Result = true;
            else if (Pt.Lng > 180.0 || Pt.Lng < -180.0) Result = true;
            return Result;
        }

        public static double DistanciaLatLng(GLatLng P1, GLatLng P2)
        {
            double Result = DistanciaGPS.DistanciaPontosGPS(P1.Lng, P1.Lat, P2.Lng, P2.Lat);
            return Result;
        }

        public static double DistanciaLatLng(double Lat1, double Lng1, double Lat2, double Lng2)
        {
            double Result = DistanciaGPS.DistanciaPontosGPS(Lng1, Lat1, Lng2, Lat2);
            return Result;
        }

        /// <summary>
        /// Inputs are integers in millionths of a degree, so -23550000 becomes -23.55 before the
        /// distance call.
        /// </summary>
        public static double DistanciaLatLng_Int(int Lat1, int Lng1, int Lat2, int Lng2)
        {
            double Result = DistanciaGPS.DistanciaPontosGPS(Lng1 / 1000000.0, Lat1 / 1000000.0, Lng2 / 1000000.0, Lat2 / 1000000.0);
            return Result;
        }

        public static double DistanciaRetaPonto(GLatLng ptr1, GLatLng ptr2, GLatLng Point)
        {

            // Builds line coefficients from the two points in degree space; the last steps turn
            // the resulting degree value into kilometres.
            double? c = ((ptr2.Lat - ptr2.Lng * ptr1.Lat / ptr1.Lng) / (1 - ptr2.Lng / ptr1.Lng));

            double x = ptr1.Lat / ptr1.Lng;
            var y = c / ptr1.Lng;
            double? a = x - y;
            var b = a * Point.Lng;
            x = Point.Lat;
            y = b - x;

            var ct = y + c;

            x = 0;
            // Takes the absolute value so the distance does not depend on which side of the line
            // the point lies.
            if (ct < x)
            {
                x = -1;
                ct = x * ct;
            }
            y = (a * a);
            x = 1;
            var d = y + x;
            var n = Math.Sqrt((double)d);

            a = ct;
            d = n;

            var alfa = a / d;
            d = alfa;
            x = 180;
            // Degrees to radians, then times 6371 km, the mean Earth radius, giving an arc length.
            a = d / x;
            a = a * Math.PI;
            double Result = (double)a * 6371.0;
            return Result;
        }

        /// <summary>
        /// i and j are the positions of ptr1 and ptr2 in the caller's itinerary; PosicaoPerto gets
        /// whichever of them lies closer to the nearest point.
        /// </summary>
        public static TDistanciaItinerario DistanciaRetaTrechoPosicao(GLatLng ptr1, GLatLng ptr2, int i, int j, GLatLng Point)
        {
            TDistanciaItinerario Result = DistanciaRetaTrecho(ptr1, ptr2, Point);
            Result.PosicaoIni = i;
            Result.PosicaoFim = j;
            if (Result.PontoProximoITI == ETipoPontoProximoITI.PontoIni)
            {
                Result.PosicaoPerto = i;
            }
            else if (Result.PontoProximoITI == ETipoPontoProximoITI.PontoFim)
            {
                Result.PosicaoPerto = j;
            }
            else if (Result.PontoProximoITI == ETipoPontoProximoITI.Intersec)
            {
                double vI = DistanciaGPS.DistanciaPontosGPS(ptr1.Lng, ptr1.Lat, Result.PontoIntersecao.Lng, Result.PontoIntersecao.Lat);
                double fI = DistanciaGPS.DistanciaPontosGPS(ptr2.Lng, ptr2.Lat, Result.PontoIntersecao.Lng, Result.PontoIntersecao.Lat);
                // On a tie the end position j wins.
                Result.PosicaoPerto = (vI < fI ? i : j);
            }
            return Result;
        }

        public static TDistanciaItinerario DistanciaRetaTrecho(GLatLng ptr1, GLatLng ptr2, GLatLng Point)
        {
            double xDelta, yDelta, U;
            GLatLng pIntersec = default(GLatLng);
            TDistanciaItinerario Result = default(TDistanciaItinerario);
            xDelta = ptr2.Lng - ptr1.Lng;
            yDelta = ptr2.Lat - ptr1.Lat;
            U = (Point.Lng - ptr1.Lng) * xDelta;
            U += ((Point.Lat - ptr1.Lat) * yDelta);
            // U is the projection of Point onto the segment as a fraction of its length; a
            // zero-length segment forces -1 so the start point is used. Example: ptr1 (lat 0, lng
            // 0), ptr2 (lat 0, lng 2), Point (lat 1, lng 1) gives U = 2/4 = 0.5.
            U = (xDelta * xDelta + yDelta * yDelta) > 0.0 ? U / (xDelta * xDelta + yDelta * yDelta) : -1.0;
            if (U < 0.0)
            {
                Result.Distancia = DistanciaGPS.DistanciaPontosGPS(ptr1.Lng, ptr1.Lat, Point.Lng, Point.Lat);
                Result.PontoProximoITI = ETipoPontoProximoITI.PontoIni; //inicio do trecho
            }
            else if (U > 1.0)
            {
                Result.Distancia = DistanciaGPS.DistanciaPontosGPS(ptr2.Lng, ptr2.Lat, Point.Lng, Point.Lat);
                Result.PontoProximoITI = ETipoPontoProximoITI.PontoFim; //fim do trecho
            }
            else
           {
                // The foot of the perpendicular, in the example lng 1, lat 0; the distance itself
                // is measured by the GPS formula, not in degrees.
                pIntersec.Lng = ptr1.Lng + U * xDelta;
                pIntersec.Lat = ptr1.Lat + U * yDelta;
                Result.Distancia = DistanciaGPS.DistanciaPontosGPS(pIntersec.Lng, pIntersec.Lat, Point.Lng, Point.Lat);
                Result.PontoIntersecao = pIntersec;
                Result.PontoProximoITI = ETipoPontoProximoITI.Intersec; //intersecao
            }

            return Result;
        }

        /// <summary>
        /// Same projection and cases as DistanciaRetaTrecho, but returns only the distance, without
        /// the nearest-point kind or the intersection point.
        /// </summary>
        public static double DistanciaRetaPontoNew(GLatLng ptr1, GLatLng ptr2, GLatLng Point)
        {
            double xDelta, yDelta, U;
            GLatLng pIntersec = default(GLatLng);
            double Result;
            xDelta = ptr2.Lng - ptr1.Lng;
            yDelta = ptr2.Lat - ptr1.Lat;
            U = (Point.Lng - ptr1.Lng) * xDelta;
            U += ((Point.Lat - ptr1.Lat) * yDelta);
            U = (xDelta * xDelta + yDelta * yDelta) > 0.0 ? U / (xDelta * xDelta + yDelta * yDelta) : -1.0;
            if (U < 0.0)
            {
                Result = DistanciaGPS.DistanciaPontosGPS(ptr1.Lng, ptr1.Lat, Point.Lng, Point.Lat);
            }
            else if (U > 1.0)
            {
                Result = DistanciaGPS.DistanciaPontosGPS(ptr2.Lng, ptr2.Lat, Point.Lng, Point.Lat);
            }
            else
            {
                pIntersec.Lng = ptr1.Lng + U * xDelta;
                pIntersec.Lat = ptr1.Lat + U * yDelta;
                Result = DistanciaGPS.DistanciaPontosGPS(pIntersec.Lng, pIntersec.Lat, Point.Lng, Point.Lat);
            }

            return Result;
        }   
    }

}
