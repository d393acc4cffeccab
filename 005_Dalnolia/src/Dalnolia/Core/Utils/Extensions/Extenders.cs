namespace Dalnolia.Core.Utils.Extensions
{
    public static class Extenders
    {
        public static string ToBString(this bool valor)
        {
            return valor == true ? "T" : "F";
        }

        public static bool ToSBool(this string valor)
        {
            return (valor == "T") ? true : false;
        }

        public static double ToLatLng(this int latLng)
        {
            return latLng / 1000000.0;
        }
    }
}
