/*
 * Declares generic add, update, remove and lookup operations over any class implementing
 * IEntidade, with results as a list, an IQueryable or an Entity Framework DbSet; being
 * IDisposable, callers should dispose it when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace DataAcces.Interface
{
    public interface IRepositorio : IDisposable
    {
        void Adicionar<E>(E entidade) where E : class, IEntidade;
        void Atualizar<E>(E entidade) where E : class, IEntidade;
        void Remover<E>(E entidade) where E : class, IEntidade;
        E BuscaPorCodigo<E>(int codigo) where E : class, IEntidade;
        List<E> BuscaTodos<E>() where E : class, IEntidade;
        IQueryable<E> Consulta<E>() where E : class, IEntidade;
        DbSet<E> BuscaDbSet<E>() where E : class, IEntidade;
        void Save();
    }
}
