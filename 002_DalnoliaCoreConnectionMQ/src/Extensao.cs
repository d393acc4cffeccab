/*
 * Deserializes a JSON string into the requested class with Newtonsoft.Json and its key-value pair
 * converter; null or empty input returns null without deserializing.
 */
namespace Dalnolia.Core.ConnectionMQ
{
    public static class Extensao
    {
        public static T JsonToObject_MQ<T>(this string jsonString)
          where T : class
        {
            T objNow = default(T);
            if (!string.IsNullOrEmpty(jsonString))
            {

                objNow = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonString, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.KeyValuePairConverter() });

            }
            return objNow;
        }

    }
}
