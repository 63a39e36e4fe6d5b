using System;
using System.Linq.Expressions;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    public static class PropertyChangedExtension
    {
        /// <summary>
        /// Raises PropertyChanged for the property the expression names: this.OnPropertyChanged(p => p.View)
        /// </summary>
        public static void OnPropertyChanged<T, TProperty>(this T source, Expression<Func<T, TProperty>> property)
            where T : PropertyNotifierBase
        {
            source.OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
