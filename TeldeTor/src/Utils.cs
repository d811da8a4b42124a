/*
 * Builds compiled factory delegates for instance constructors with no, one or two arguments, found
 * by reflection, with CtorFlags widening the search. Every GetConstructor overload passes its
 * flags through getBindingFlags and returns null when no constructor matches. Each call compiles a
 * new expression tree, so callers gain by caching the result.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace TeldeTor
{
    static class Utils
    {
        /// <summary>
        /// The CtorFlags members share the numbers of BindingFlags.NonPublic (32) and
        /// BindingFlags.ExactBinding (65536), so the cast passes them through unchanged, and any
        /// other bit throws. For example, NonPublic gives Instance | Public | NonPublic, which lets
        /// private constructors match.
        /// </summary>
        static BindingFlags getBindingFlags(CtorFlags flags)
        {
            if ((flags & ~(CtorFlags.NonPublic | CtorFlags.ExactMatch)) != 0)
                throw new ArgumentOutOfRangeException("flags");

            return BindingFlags.Instance | BindingFlags.Public | (BindingFlags)flags;
        }

        public static Func<TResult> GetConstructor<TResult>()
        {
            return GetConstructor<TResult>(CtorFlags.Default);
        }

        public static Func<TResult> GetConstructor<TResult>(CtorFlags flags)
        {
            var ctorInfo = typeof(TResult).GetConstructor(getBindingFlags(flags), null, Type.EmptyTypes, null);

            if (ctorInfo == null)
                return null;

            // The compiled lambda calls the constructor directly, so each instance is made without
            // the reflection cost of ConstructorInfo.Invoke.
            var resultExpr = Expression.New(ctorInfo);
            var lambdaExpr = Expression.Lambda<Func<TResult>>(resultExpr);
            return lambdaExpr.Compile();
        }

        public static Func<T1, TResult> GetConstructor<T1, TResult>()
        {
            return GetConstructor<T1, TResult>(CtorFlags.Default);
        }

        public static Func<T1, TResult> GetConstructor<T1, TResult>(CtorFlags flags)
        {
            var ctorInfo = typeof(TResult).GetConstructor(
                getBindingFlags(flags), null, new[] { typeof(T1) }, null);

            if (ctorInfo == null)
                return null;

            var param1Expr = Expression.Parameter(typeof(T1), "param1");
            var resultExpr = Expression.New(ctorInfo, param1Expr);
            var lambdaExpr = Expression.Lambda<Func<T1, TResult>>(resultExpr, param1Expr);
            return lambdaExpr.Compile();
        }

        public static Func<T1, T2, TResult> GetConstructor<T1, T2, TResult>()
        {
            return GetConstructor<T1, T2, TResult>(CtorFlags.Default);
        }

        public static Func<T1, T2, TResult> GetConstructor<T1, T2, TResult>(CtorFlags flags)
        {
            var ctorInfo = typeof(TResult).GetConstructor(
                getBindingFlags(flags), null, new[] { typeof(T1), typeof(T2) }, null);

            if (ctorInfo == null)
                return null;

            var param1Expr = Expression.Parameter(typeof(T1), "param1");
            var param2Expr = Expression.Parameter(typeof(T2), "param2");
            var resultExpr = Expression.New(ctorInfo, param1Expr, param2Expr);
            var lambdaExpr = Expression.Lambda<Func<T1, T2, TResult>>(resultExpr, param1Expr, param2Expr);
            return lambdaExpr.Compile();
        }
    }

    [Flags]
    enum CtorFlags
    {
        /// <summary>
        /// Default adds no bits, so the search covers only public instance constructors.
        /// </summary>
        Default = 0,
        NonPublic = 32,
        ExactMatch = 65536,
    }
}
