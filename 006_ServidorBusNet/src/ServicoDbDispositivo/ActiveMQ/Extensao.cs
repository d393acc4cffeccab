/*
 * Extension helpers that read an enum member's Description attribute text and turn JSON strings
 * into objects.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ServidorBusNet.ServicoDbDispositivo.ActiveMQ
{
    public static class Extensao
    {
        /// <summary>
        /// Finds the enum member's field by its name and falls back to that name when the member
        /// has no Description attribute.
        /// </summary>
        public static string Descricao(this Enum enumerador)
        {
            var retorno = enumerador.GetType().GetField(enumerador.ToString());

            var atributos = (DescriptionAttribute[])retorno.GetCustomAttributes(typeof(DescriptionAttribute), false);

            return atributos.Length > 0 ? atributos[0].Description : enumerador.ToString();
        }

        public static T JsonToObject<T>(this string jsonString) where T : class
        {
            var retorno = default(T);

            // Null or empty input skips parsing and returns null; the converter lets KeyValuePair
            // values be read from the JSON.
            if (!string.IsNullOrEmpty(jsonString))
            {
                retorno = JsonConvert.DeserializeObject<T>(jsonString,new KeyValuePairConverter());
            }

            return retorno;
        }
    }
}
