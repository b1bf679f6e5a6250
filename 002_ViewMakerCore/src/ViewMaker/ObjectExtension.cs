/*
 * Returns the name of the member that a lambda accesses.
 */
using System;
using System.Linq.Expressions;

namespace ViewMaker
{
    public static class ObjectExtension
    {
        public static string ToSymbol<TObj, TProp>(
            this TObj @this,
            Expression<Func<TObj, TProp>> expression)
        {
            // Throws InvalidCastException when the lambda body is not a direct member access.
            return ((MemberExpression)expression.Body).Member.Name;

        }
    }
}
