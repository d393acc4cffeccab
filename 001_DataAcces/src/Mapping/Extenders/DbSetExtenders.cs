/*
 * Extension methods for Entity Framework sets. Update builds a new T from a value of any type
 * through the cached property mapping, attaches it, marks only the mapped property names as
 * modified and saves. Clone copies each public property of T into an instance made with the
 * parameterless constructor.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Entity;
using System.Reflection;
using DataAcces.Mapping.Cache;

namespace DataAcces.Mapping.Extenders
{
    public static class DbSetExtenders
    {
        public static void Update<T>(
            this DbSet<T> set, DbContext context, object val)
            where T: class
        {
            Type dest = typeof(T);
            Type from = val.GetType();
            context.Configuration.ValidateOnSaveEnabled = false;

            object x;
            string[] names;

            //calls construtor to build object
            MappingCache
                .Get(from, dest)
                .Build(val, out x, out names);

            set.Attach((T)x);

            // Only names the mapping matched are flagged, so properties of T that val lacks are
            // left out of the update.
            foreach (string name in names)
            {
                context.Entry(x).Property(name).IsModified = true;
            }

            context.SaveChanges();
        }

        public static T Clone<T>(this T src)
            where T: class
        {
            Type t = typeof(T);
            object clone = t.GetConstructor(Type.EmptyTypes).Invoke(null);
            foreach (PropertyInfo field in t.GetProperties())
            {
                field.SetValue(clone, field.GetValue(src, null), null);
            }
            return (T)clone;
        }
    }
}
