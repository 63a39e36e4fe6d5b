/*
 * NHibernate type that stores enum T as a description string: values written go through
 * DescribedEnum<T>.GetDescriptionOf, and strings read back go through DescribedEnum<T>.From.
 */
using System;
using System.Data;
using NHibernate;
using NHibernate.SqlTypes;
using NHibernate.Type;

namespace Almevo.DiabetesCare.DomainModel.Infrastructure
{
    public class DescribedEnumType<T> : EnumStringType
            where T : struct
    {
        public DescribedEnumType() : base(typeof(T))
        {
        }

        public override object GetInstance(object code)
        {
            try
            {
                // A non-string code is passed on as null; an ArgumentOutOfRangeException from
                // parsing is rethrown as HibernateException naming the text and T.
                return FromString(code as string);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new HibernateException(string.Format("Can't Parse {0} as [{1}]", code, typeof(T)), e);
            }
        }

        public override object GetValue(object code)
        {
            return GetDescriptionOf((T)code);
        }

        /// <summary>
        /// Null is written as DBNull; any other value must be a T, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public override void Set(IDbCommand cmd, object value, int index)
        {

            IDataParameter par = (IDataParameter)cmd.Parameters[index];
            if (value == null)
            {
                par.Value = DBNull.Value;
            }
            else
            {
                par.Value = GetDescriptionOf((T)value);
            }
        }

        
        private static object FromString(string value)
        {
            return DescribedEnum<T>.From(value);
        }

        private static string GetDescriptionOf(T value)
        {
            return DescribedEnum<T>.GetDescriptionOf(value);
        }
    }
} 
