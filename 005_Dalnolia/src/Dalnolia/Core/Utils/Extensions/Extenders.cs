/*
 * Extension helpers turn a bool into "T"/"F" and back, where any other string, null included,
 * reads as false, and divide integer coordinates by 1,000,000.
 */
namespace Dalnolia.Core.Utils.Extensions
{
    public static class Extenders
    {
        public static string ToBString(this bool valor)
        {
            return valor ? "T" : "F";
        }

        public static bool ToSBool(this string valor)
        {
            return valor == "T";
        }

        public static double ToLatLng(this int latLng)
        {
            return latLng / 1000000.0;
        }
    }
}
