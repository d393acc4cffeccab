// Substituto do provedor EF6 "EntityFramework6.Npgsql": geração de SQL do PostgreSQL a partir das árvores de
// comando do EF6 (código próprio). Cada expressão relacional vira um SELECT com colunas de apelidos únicos; a
// "forma" de cada relação diz em que coluna está cada propriedade (registros aninhados de joins inclusive).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Npgsql
{
    internal class GeradorSql
    {
        /// <summary>Onde estão os valores de um registro: folhas são colunas (ou expressões SQL), nós são registros.</summary>
        private class Forma
        {
            public string Folha;
            public List<KeyValuePair<string, Forma>> Membros;

            public static Forma Registro() { return new Forma { Membros = new List<KeyValuePair<string, Forma>>() }; }

            public Forma Membro(string nome)
            {
                if (Membros == null) throw new NotSupportedException("Propriedade " + nome + " de um valor simples");
                return Membros.First(m => m.Key == nome).Value;
            }

            public IEnumerable<string> Folhas()
            {
                if (Membros == null) return new[] { Folha };
                return Membros.SelectMany(m => m.Value.Folhas());
            }

            public Forma Trocar(Func<string, string> troca)
            {
                if (Membros == null) return new Forma { Folha = troca(Folha) };
                var nova = Registro();
                foreach (var membro in Membros) nova.Membros.Add(new KeyValuePair<string, Forma>(membro.Key, membro.Value.Trocar(troca)));
                return nova;
            }
        }

        /// <summary>Uma expressão relacional já em SQL: um SELECT e a forma das suas colunas.</summary>
        private class Relacao
        {
            public string Sql;
            public Forma Forma;
        }

        private readonly DbProviderManifest manifesto;
        private readonly Dictionary<string, KeyValuePair<string, Forma>> variaveis = new Dictionary<string, KeyValuePair<string, Forma>>();
        private int apelidos;
        internal readonly List<NpgsqlParameter> Parametros = new List<NpgsqlParameter>();

        public GeradorSql(DbProviderManifest manifesto)
        {
            this.manifesto = manifesto;
        }

        public string Gerar(DbCommandTree arvore)
        {
            if (arvore is DbQueryCommandTree) return Relacional(((DbQueryCommandTree)arvore).Query).Sql;
            if (arvore is DbInsertCommandTree) return Inserir((DbInsertCommandTree)arvore);
            if (arvore is DbUpdateCommandTree) return Atualizar((DbUpdateCommandTree)arvore);
            if (arvore is DbDeleteCommandTree) return Apagar((DbDeleteCommandTree)arvore);
            throw new NotSupportedException("Árvore de comando não suportada: " + arvore.GetType().Name);
        }

        #region Gravações
        private string Inserir(DbInsertCommandTree arvore)
        {
            string tabela = Tabela(((DbScanExpression)arvore.Target.Expression).Target);
            Ligar(arvore.Target.VariableName, null, Colunas(arvore.Target.VariableType));
            var colunas = new List<string>();
            var valores = new List<string>();
            foreach (DbSetClause clausula in arvore.SetClauses.Cast<DbSetClause>())
            {
                colunas.Add(Q(((DbPropertyExpression)clausula.Property).Property.Name));
                valores.Add(Escalar(clausula.Value));
            }
            return "INSERT INTO " + tabela + " (" + string.Join(", ", colunas) + ") VALUES (" + string.Join(", ", valores) + ")" + Retornando(arvore.Returning);
        }

        private string Atualizar(DbUpdateCommandTree arvore)
        {
            string tabela = Tabela(((DbScanExpression)arvore.Target.Expression).Target);
            Ligar(arvore.Target.VariableName, null, Colunas(arvore.Target.VariableType));
            var sets = arvore.SetClauses.Cast<DbSetClause>()
                .Select(c => Q(((DbPropertyExpression)c.Property).Property.Name) + " = " + Escalar(c.Value)).ToList();
            return "UPDATE " + tabela + " SET " + string.Join(", ", sets) + " WHERE " + Escalar(arvore.Predicate) + Retornando(arvore.Returning);
        }

        private string Apagar(DbDeleteCommandTree arvore)
        {
            string tabela = Tabela(((DbScanExpression)arvore.Target.Expression).Target);
            Ligar(arvore.Target.VariableName, null, Colunas(arvore.Target.VariableType));
            return "DELETE FROM " + tabela + " WHERE " + Escalar(arvore.Predicate);
        }

        private string Retornando(DbExpression retorno)
        {
            if (retorno == null) return "";
            return " RETURNING " + string.Join(", ", Valor(retorno).Folhas());
        }
        #endregion

        #region Expressões relacionais
        private Relacao Relacional(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    var scan = (DbScanExpression)e;
                    Forma colunas = Colunas(TypeUsage.CreateDefaultTypeUsage(scan.Target.ElementType));
                    return new Relacao
                    {
                        Sql = "SELECT " + string.Join(", ", colunas.Folhas().Select(Q)) + " FROM " + Tabela(scan.Target),
                        Forma = colunas
                    };
                }
                case DbExpressionKind.Filter:
                {
                    var filtro = (DbFilterExpression)e;
                    Relacao entrada = De(filtro.Input);
                    return new Relacao { Sql = "SELECT * FROM " + entrada.Sql + " WHERE " + Escalar(filtro.Predicate), Forma = entrada.Forma };
                }
                case DbExpressionKind.Project:
                {
                    var projecao = (DbProjectExpression)e;
                    string ordem = "";
                    Relacao entrada;
                    if (projecao.Input.Expression.ExpressionKind == DbExpressionKind.Sort)
                    {
                        // a ordenação fica no mesmo SELECT da projeção
                        var ordenacao = (DbSortExpression)projecao.Input.Expression;
                        entrada = De(ordenacao.Input);
                        Ligar(projecao.Input.VariableName, ordenacao.Input.VariableName, entrada.Forma);
                        ordem = OrdenarPor(ordenacao.SortOrder);
                    }
                    else entrada = De(projecao.Input);
                    var colunas = new List<string>();
                    Forma forma = Valor(projecao.Projection).Trocar(sql =>
                    {
                        string apelido = "k" + (++apelidos);
                        colunas.Add(sql + " AS " + Q(apelido));
                        return apelido;
                    });
                    return new Relacao { Sql = "SELECT " + string.Join(", ", colunas) + " FROM " + entrada.Sql + ordem, Forma = forma };
                }
                case DbExpressionKind.Sort:
                {
                    var ordenacao = (DbSortExpression)e;
                    Relacao entrada = De(ordenacao.Input);
                    return new Relacao { Sql = "SELECT * FROM " + entrada.Sql + OrdenarPor(ordenacao.SortOrder), Forma = entrada.Forma };
                }
                case DbExpressionKind.Limit:
                {
                    var limite = (DbLimitExpression)e;
                    if (limite.Argument.ExpressionKind == DbExpressionKind.Sort)
                    {
                        // LIMIT no mesmo SELECT que ordena
                        Relacao ordenada = Relacional(limite.Argument);
                        return new Relacao { Sql = ordenada.Sql + " LIMIT " + Escalar(limite.Limit), Forma = ordenada.Forma };
                    }
                    Relacao entrada = Subconsulta(limite.Argument);
                    return new Relacao { Sql = "SELECT * FROM " + entrada.Sql + " LIMIT " + Escalar(limite.Limit), Forma = entrada.Forma };
                }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                {
                    var juncao = (DbJoinExpression)e;
                    string tipo = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
                    Relacao esquerda = De(juncao.Left), direita = De(juncao.Right);
                    return Juntar(esquerda.Sql + tipo + direita.Sql + " ON " + Escalar(juncao.JoinCondition),
                        new[] { juncao.Left.VariableName, juncao.Right.VariableName });
                }
                case DbExpressionKind.NewInstance:
                {
                    // coleção de valores simples (ex.: lista.Contains(coluna))
                    var colecao = (DbNewInstanceExpression)e;
                    string apelido = "k" + (++apelidos);
                    var linhas = colecao.Arguments.Select(a => "SELECT " + Escalar(a) + " AS " + Q(apelido)).ToList();
                    return new Relacao { Sql = string.Join(" UNION ALL ", linhas), Forma = new Forma { Folha = apelido } };
                }
                default:
                    // Relational kinds other than scan, filter, project, sort, limit, inner and
                    // left outer join, and a collection of simple values throw
                    // NotSupportedException in this stub. That includes Skip, GroupBy, Distinct,
                    // cross joins and set operations, which the real EntityFramework6.Npgsql
                    // provider translates into SQL.
                    throw new NotSupportedException("Expressão relacional não suportada: " + e.ExpressionKind);
            }
        }

        /// <summary>A entrada ligada à sua variável: "(SELECT ...) AS "var"".</summary>
        private Relacao De(DbExpressionBinding ligacao)
        {
            Relacao entrada = Relacional(ligacao.Expression);
            Ligar(ligacao.VariableName, ligacao.VariableName, entrada.Forma);
            return new Relacao { Sql = "(" + entrada.Sql + ") AS " + Q(ligacao.VariableName), Forma = entrada.Forma };
        }

        private Relacao Subconsulta(DbExpression e)
        {
            Relacao entrada = Relacional(e);
            return new Relacao { Sql = "(" + entrada.Sql + ") AS " + Q("s" + (++apelidos)), Forma = entrada.Forma };
        }

        /// <summary>SELECT das colunas de todas as entradas de uma junção, com apelidos únicos; a forma é um registro por variável.</summary>
        private Relacao Juntar(string de, IEnumerable<string> nomes)
        {
            var colunas = new List<string>();
            var forma = Forma.Registro();
            foreach (string nome in nomes)
            {
                KeyValuePair<string, Forma> variavel = variaveis[nome];
                forma.Membros.Add(new KeyValuePair<string, Forma>(nome, variavel.Value.Trocar(coluna =>
                {
                    string apelido = "k" + (++apelidos);
                    colunas.Add(Q(variavel.Key) + "." + Q(coluna) + " AS " + Q(apelido));
                    return apelido;
                })));
            }
            return new Relacao { Sql = "SELECT " + string.Join(", ", colunas) + " FROM " + de, Forma = forma };
        }

        private void Ligar(string variavel, string apelido, Forma forma)
        {
            variaveis[variavel] = new KeyValuePair<string, Forma>(apelido, forma);
        }

        private string OrdenarPor(IEnumerable<DbSortClause> chaves)
        {
            return " ORDER BY " + string.Join(", ", chaves.Select(c => Escalar(c.Expression) + (c.Ascending ? " ASC" : " DESC")));
        }
        #endregion

        #region Expressões de valor
        /// <summary>O valor de uma expressão: uma folha SQL, ou um registro delas (entidades, linhas de junção, projeções).</summary>
        private Forma Valor(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                {
                    KeyValuePair<string, Forma> variavel = variaveis[((DbVariableReferenceExpression)e).VariableName];
                    string prefixo = variavel.Key == null ? "" : Q(variavel.Key) + ".";
                    return variavel.Value.Trocar(coluna => prefixo + Q(coluna));
                }
                case DbExpressionKind.Property:
                {
                    var propriedade = (DbPropertyExpression)e;
                    return Valor(propriedade.Instance).Membro(propriedade.Property.Name);
                }
                case DbExpressionKind.NewInstance:
                    if (e.ResultType.EdmType is StructuralType)
                    {
                        var nova = (DbNewInstanceExpression)e;
                        var membros = ((StructuralType)e.ResultType.EdmType).Members;
                        var forma = Forma.Registro();
                        for (int i = 0; i < nova.Arguments.Count; i++)
                            forma.Membros.Add(new KeyValuePair<string, Forma>(membros[i].Name, Valor(nova.Arguments[i])));
                        return forma;
                    }
                    break;
            }
            return new Forma { Folha = Escalar(e) };
        }

        private static readonly Dictionary<DbExpressionKind, string> Operadores = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, " = " }, { DbExpressionKind.NotEquals, " <> " },
            { DbExpressionKind.LessThan, " < " }, { DbExpressionKind.LessThanOrEquals, " <= " },
            { DbExpressionKind.GreaterThan, " > " }, { DbExpressionKind.GreaterThanOrEquals, " >= " },
            { DbExpressionKind.And, " AND " }, { DbExpressionKind.Or, " OR " },
        };

        private string Escalar(DbExpression e)
        {
            string operador;
            if (Operadores.TryGetValue(e.ExpressionKind, out operador))
            {
                var binaria = (DbBinaryExpression)e;
                return "(" + Escalar(binaria.Left) + operador + Escalar(binaria.Right) + ")";
            }
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Property:
                case DbExpressionKind.VariableReference:
                    Forma valor = Valor(e);
                    if (valor.Membros != null) throw new NotSupportedException("Registro usado como valor simples: " + e.ExpressionKind);
                    return valor.Folha;
                case DbExpressionKind.Constant:
                    return Constante((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + TipoSql(e.ResultType) + ")";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Not: return "(NOT " + Escalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                {
                    // um registro (lado vazio de uma junção) é nulo quando todas as suas colunas são
                    var folhas = Valor(((DbIsNullExpression)e).Argument).Folhas().Select(f => f + " IS NULL");
                    return "(" + string.Join(" AND ", folhas) + ")";
                }
                case DbExpressionKind.Cast:
                    return "CAST(" + Escalar(((DbCastExpression)e).Argument) + " AS " + TipoSql(e.ResultType) + ")";
                case DbExpressionKind.Case:
                {
                    var caso = (DbCaseExpression)e;
                    var sql = new StringBuilder("CASE");
                    for (int i = 0; i < caso.When.Count; i++)
                        sql.Append(" WHEN ").Append(Escalar(caso.When[i])).Append(" THEN ").Append(Escalar(caso.Then[i]));
                    return sql.Append(" ELSE ").Append(Escalar(caso.Else)).Append(" END").ToString();
                }
            }
            // Value kinds not handled above throw NotSupportedException in this stub. That
            // includes arithmetic such as Plus and Minus, Like, and function calls such as the EF
            // canonical string and date functions, all of which the real EntityFramework6.Npgsql
            // provider turns into PostgreSQL SQL.
            throw new NotSupportedException("Expressão não suportada: " + e.ExpressionKind);
        }

        /// <summary>Constantes viram parâmetros (o Npgsql manda o tipo junto).</summary>
        private string Constante(DbConstantExpression e)
        {
            var parametro = new NpgsqlParameter { ParameterName = "c" + Parametros.Count, DbType = TipoDb(e.ResultType), Value = e.Value };
            Parametros.Add(parametro);
            return "@" + parametro.ParameterName;
        }
        #endregion

        #region Nomes e tipos
        private static string Q(string nome)
        {
            return "\"" + nome.Replace("\"", "\"\"") + "\"";
        }

        private static string Tabela(EntitySetBase conjunto)
        {
            return (conjunto.Schema == null ? "" : Q(conjunto.Schema) + ".") + Q(conjunto.Table ?? conjunto.Name);
        }

        /// <summary>Forma de uma entidade ou registro com as colunas pelos nomes das propriedades.</summary>
        private static Forma Colunas(TypeUsage tipo)
        {
            var forma = Forma.Registro();
            foreach (EdmMember membro in ((StructuralType)tipo.EdmType).Members.Where(m => m is EdmProperty))
            {
                bool registro = membro.TypeUsage.EdmType is StructuralType;
                forma.Membros.Add(new KeyValuePair<string, Forma>(membro.Name, registro ? Colunas(membro.TypeUsage) : new Forma { Folha = membro.Name }));
            }
            return forma;
        }

        private string TipoSql(TypeUsage tipo)
        {
            var primitivo = tipo.EdmType as PrimitiveType;
            if (primitivo == null) throw new NotSupportedException("Tipo não primitivo: " + tipo.EdmType.Name);
            return primitivo.NamespaceName == "Edm" ? NpgsqlProviderManifest.NomeLoja(tipo) : primitivo.Name;
        }

        internal static DbType TipoDb(TypeUsage tipo)
        {
            var primitivo = tipo.EdmType as PrimitiveType;
            switch (primitivo == null ? PrimitiveTypeKind.String : primitivo.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Time: return DbType.Time;
                // Only binary, DateTime, Double, Single, Int32, Int64 and Time get their own
                // DbType here. Every other primitive kind, and any non-primitive type, gives
                // DbType.String, so a Boolean, Decimal, Guid, Int16, Byte or DateTimeOffset
                // constant goes out as a string parameter. The real provider gives each of these
                // its own matching type.
                default: return DbType.String;
            }
        }
        #endregion
    }
}
