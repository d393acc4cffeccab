using System;
using System.Reflection;
using System.Collections.Generic;

namespace DataAcces.Mapping.Cache
{
    /// <summary>
    /// Classe que index e constrói objetos para destino correto
    /// na tabela em resposta a classe digitada do objeto
    /// </summary>
    internal class MappingCache
    {
        //Construtor da classe que destino
        private ConstructorInfo m_Constructor;
        //Tipo da classe de origem
        private Type m_SourceType;
        //Tipo da classe de destino
        private Type m_DestType;

        //Propriedades de origem (campos da tabela e coluna)
        private List<PropertyInfo> m_SourceProps;
        //Propriedades de destino (campos da tabela e coluna)
        private List<PropertyInfo> m_DestProps;
        //Nomes em resposta as propriedades de destino
        private List<string> m_Names;

        /// <summary>
        /// Classe inicia os dados para criar as linknamentos das classes de resposta e destino
        /// </summary>
        private MappingCache(Type from, Type dest)
        {
            m_SourceType = from;
            m_DestType = dest;
            // Only a public parameterless constructor is taken. Without one this stays null, and
            // Build fails when it invokes it.
            m_Constructor = m_DestType.GetConstructor(new Type[]{});
            m_SourceProps = new List<PropertyInfo>();
            m_DestProps = new List<PropertyInfo>();
            m_Names = new List<string>();

            PropertyInfo[] propriedadesOrigem = from.GetProperties();
            PropertyInfo[] propriedadesDestino = dest.GetProperties();
            //Linka propriedades de origem com as de destino       
            foreach (PropertyInfo p in propriedadesOrigem)
            {
                // Names are compared in upper case, so "nome" on the source pairs with "Nome" on
                // the destination. The first destination match wins.
                string name = p.Name.ToUpper();
                bool found = false;

                foreach (PropertyInfo pr in propriedadesDestino)
                {
                    if (pr.Name.ToUpper() == name)
                    {
                        // The three lists grow together, so index i in each describes the same
                        // pair.
                        m_SourceProps.Add(p);
                        m_DestProps.Add(pr);
                        m_Names.Add(pr.Name);
                        found = true;
                        break;
                    }
                }

                // Every source property needs a counterpart. Extra destination properties are
                // allowed and are never copied.
                if (!found)
                        throw new ArgumentException(
                        "A propriedade " + p.Name +
                        " não tem correspondente na classe " +
                        m_DestType.FullName);
            }

        }

        private static Dictionary<string, MappingCache> Cache =
            new Dictionary<string, MappingCache>();

        /// <summary>
        /// Constrói um objeto de destino com base no objeto de origem
        /// </summary>
        /// <param name="source">Objeto fonte para extrair dados</param>
        /// <param name="output">Objeto de destino, construido</param>
        /// <param name="names">Nome das propriedades atribuidas</param>
        public void Build(object source, out object output, out string[] names)
        {
            output = m_Constructor.Invoke(null);
            for (int i = 0; i < m_SourceProps.Count; i++)
            {
                PropertyInfo from = m_SourceProps[i];
                PropertyInfo to = m_DestProps[i];
                object o = from.GetValue(source, null);
                to.SetValue(output, o, null);
            }
            // Names keep the destination spelling and come back as a new array on each call.
            names = m_Names.ToArray();
        }

        /// <summary>
        /// Carrega linknament de resposta para os objetos
        /// </summary>
        /// <param name="source">Objeto fonte</param>
        /// <param name="dest">Objeto de destino</param>
        public static MappingCache Get(Type source, Type dest)
        {
            Type from = source;
            Type to = dest;
            // The key joins both full names, e.g. App.Dto$App.Entity, so each source and
            // destination pair is built once and reused.
            string key = from.FullName + "$" + to.FullName;
            MappingCache m;

            if (!Cache.TryGetValue(key, out m))
            {
                // If construction throws, nothing is cached and the next call tries again.
                m = new MappingCache(from, to);
                Cache[key] = m;
            }

            return m;
        }
    }
}
