using System;

namespace DataAcces.Entidades.Mapa
{
    /// <summary>
    /// Fórmula para cálculo de distância entre dois pontos a partir de suas
    /// coordenadas no elipsóide.
    /// </summary>
    public static class DistanciaGPS
    {
        /// <summary>
        /// Ellipsoid constants for the iteration below: b is the axis that scales the final arc, F
        /// the flattening used for the reduced latitudes, and ep_Sqr feeds termA. epsilon is the
        /// convergence tolerance in radians and MaxI caps the loop.
        /// </summary>
        public const double a = 6378137;
        public const double b = 6356752.3142;
        public const double e_Sqr = 0.006694379991013;
        public const double ep_Sqr = 0.00673949674227;
        public const double F = 0.00335281066474;
        public const double epsilon = 1E-12;
        public const double MinNumber = 1E-50;
        public const int MaxI = 100;

        /// <summary>
        /// Método auxiliar para converter um ângulo de graus para radianos.
        /// </summary>
        /// <returns>Angle em radianos.</returns>
        /// <param name="angle">Ângulo.</param>
        private static double DegToRad(double angle)
        {
            // The factor is pi/180, so 180 degrees becomes pi and 1 degree becomes about 0.01745
            // radians.
            return (angle * 0.01745329251994329444);
        } // fim do método DegToRad

        /// <summary>
        /// Método que implementa a fórmula no formato de Latitude e Longitude
        /// (em graus) em metros
        /// </summary>
        /// <returns>Distancia em metros.</returns>
        /// <param name="Lon1">Longitude 1.</param>
        /// <param name="Lat1">Latitude 1.</param>
        /// <param name="Lon2">Longitude 2.</param>
        /// <param name="Lat2">Latitude 2.</param>
        public static double DistanciaPontosGPS(double Lon1, double Lat1, double Lon2, double Lat2)
        {
            double L;
            double U1;
            double U2;
            double sinU1;
            double cosU1;
            double sinU2;
            double cosU2;
            double SQ;
            double SP;
            double sigma;
            double cosSqalpha;
            double cos2sigma;
            double cos2sigmaSqr;
            double c;
            bool Flag;
            double result;
            double lambda;
            int iterator;
            double Lambda1;
            double termA;
            double M_epsilon;
            double M_delta;
            double delta_Sigma;
            double sinSigma;
            double cosSigma;
            // Identical inputs return 0 before any trigonometry, so the loop never has to converge
            // on a zero-length arc. Only exact equality takes this path.
            if ((Lon1 == Lon2) && (Lat1 == Lat2))
            {
                return 0;
            } // fim do if
            // Conversões de graus para radianos
            Lon1 = DegToRad(Lon1);
            Lon2 = DegToRad(Lon2);
            Lat1 = DegToRad(Lat1);
            Lat2 = DegToRad(Lat2);
            // Calcula - L: delta de Longitude
            L = (Lon2 - Lon1);
            // Calcula - U1: Latitude reduzida pela fórmula:
            // tan U1 = (1-f) * tan_p1
            U1 = Math.Atan((1.0 - F) * Math.Tan(Lat1));
            // Calcula - U2: Latitude reduzida pela fórmula:
            // tan U2 = (1-f) * tan_p2
            U2 = Math.Atan((1.0 - F) * Math.Tan(Lat2));
            // Calcula - Lambda1: antigo Lambda inicial
            Lambda1 = L;
            iterator = 1;
            // Calculo dos senos e cossenos de U1 e U2
            sinU1 = (Math.Sin(U1) + 1E-15);
            cosU1 = (Math.Cos(U1) + 1E-15);
            sinU2 = Math.Sin(U2);
            cosU2 = Math.Cos(U2);
            do
            {
                // Each pass keeps the previous lambda so the stop test can measure how much the
                // new estimate moved.
                lambda = Lambda1;
                sinSigma = Math.Sin(lambda);
                cosSigma = Math.Cos(lambda);
                // Calcula sin_sigma, onde sigma é o ângulo entre os pontos
                // p1, p2 e o equador
                SQ = (cosU2 * sinSigma);
                // SQ ends up as sin(sigma) and SP (next) as cos(sigma). Atan2 on the pair keeps
                // sigma in the right quadrant for arcs longer than a quarter circle.
                SQ = (SQ * SQ) + (cosU1 * sinU2 - (sinU1 * cosU2 * cosSigma)) * (cosU1 * sinU2 - (sinU1 * cosU2 * cosSigma));
                SQ = Math.Sqrt(SQ);
                SP = (sinU1 * sinU2) + (cosU1 * cosU2 * cosSigma);
                // Número corresponde a Segunda expressão do artigo, corresponde a:
                // sin U1 * sin U2 + cos U1 * cos U2 cos L
                sigma = Math.Atan2(SQ, SP);
                // Expressão do Ângulo
                c = (cosU1 * cosU2 * sinSigma) / SQ;
                M_epsilon = (1 + c);
                M_delta = M_epsilon * (1 - c);
                // When cos²(alpha) is below MinNumber, both points lie on the equator. cos2sigma
                // is then forced to 0 instead of dividing by almost nothing.
                if (Math.Abs(M_delta) < MinNumber)
                {
                    // Valores de Epsilon e Delta para fugir dos calculos se as distancias
                    // forem muito curtas
                    cos2sigma = 0.0;
                } // fim do if
                else
                {
                    cos2sigma = SP - (((2.0 * sinU1) * sinU2) / M_delta);
                } // fim do else
                // Calcula cos_2sigma_m, um ângulo médio no percurso
                cosSqalpha = F / 16.0 * M_delta * (4.0 + (F * (4.0 - (3.0 * M_delta))));
                cos2sigmaSqr = Math.Pow(cos2sigma, 2.0);
                // Número corresponde a:
                // cos2sigma * cos2sigma
                delta_Sigma = (1 - cosSqalpha) * F * c * (sigma + (cosSqalpha * SQ * (cos2sigma + (cosSqalpha * SP * (-1.0 + (2.0 * cos2sigmaSqr))))));
                // Calcula a nova aproximação de lamda
                // Lambda = L + (1 – C) * f * sin alpha * [sigma + C * sin sigma * (cos 2sigma + C * cos sigma (-1 + 2 cos sqr 2sigma))]
                Lambda1 = L + delta_Sigma;
                iterator++;
                // The loop stops when lambda moves by at most 1E-12 or when iterator reaches MaxI.
                // iterator starts at 1 and is incremented before the test, so there are at most 99
                // passes. If the limit is reached, the last lambda is used without any signal.
                Flag = ((iterator >= MaxI) || (Math.Abs(Lambda1 - lambda) <= epsilon));
            } // fim do do
            while (Flag != true);
            // Calcula as constantes auxiliares seguindo o artigo para luego
            // calcular a distância entre os pontos p1 e p2
            termA = (ep_Sqr * M_delta);
            // a equivalência desse número é:
            // ep_sqr * cos sqr alpha
            double termB;
            double termC;
            termB = 1.0 + (((termA / 16384.0) * (4096.0 + (termA * (-768.0 + (termA * (320.0 - (175.0 * termA))))))));
            // a equivalência desse número é:
            // 1+(termA/16384)* (4096+termA*(-768+termA* (320 - 175*termA)))
            termC = ((termA / 1024.0) * (256.0 + (termA * (-128.0 + (termA * (74.0 - (47.0 * termA)))))));
            // a equivalência desse número é:
            // termA / 1024 * (256+termA*(-128+termA* (74-47* termA)))
            double _dblDIST;
            // This is the sigma correction subtracted from sigma before scaling by b and termB.
            // The result is in metres.
            _dblDIST = (termC * SQ * (cos2sigma + (termC / 4.0 * ((-1.0 + ((2.0 * cos2sigmaSqr))) * SP - ((termC / 6.0 * (-3.0 + ((4.0 * Math.Pow(SQ, 2.0)))) * ((-3.0 + ((4.0 * cos2sigmaSqr)))) * cos2sigma))))));
            // a equivalência desse número é:
            // termC * SQ* ( cos_2sigma_m + termC/4* ((-1+2* cos_2sigma_m)* tan_sigma - termC/6* ( -3+4* SQ)* ( -3+4* cos_2sigma_m)* cos_2sigma_m))
            result = (b * termB * (sigma - _dblDIST));
            // b *termB * (sigma – DELTA_SIGMA)
            // metro valor em metros
            return result;
        } // fim do método DistanciaPontosGPS
    }
}
