/*
 * Extension methods: one returns an enum value's DescriptionAttribute text, falling back to the
 * value's name; the other deserializes JSON into a class and gives null for null or empty input.
 */
using System;
using System.ComponentModel;

namespace Dalnolia.Core.ConnectionMQ.DbDisp
{
   public static class Extensao
    {
        public static string Descricao(this Enum enumerador)
        {
            // An undefined number or a combined flags value has no field of that name, so GetField
            // gives null and the name text is returned.
            System.Reflection.FieldInfo fi = enumerador.GetType().GetField(enumerador.ToString());
            if (fi == null) return enumerador.ToString();
            DescriptionAttribute[] atributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (atributes != null && atributes.Length > 0) return atributes[0].Description;
            else return enumerador.ToString();
        }


        public static T JsonToObject<T>(this string jsonString)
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
