/*
 * Turns a lambda that calls one generic method into a source of delegates bound to chosen type
 * arguments. The constructor finds and checks the method once, and each Get call closes it over
 * concrete types.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace TeldeTor
{
    /// <summary>
    /// This class provides an abstraction for the delegate that can be bound to the generic method of the
    /// specific type.
    /// </summary>
    class GenericDelegate<TDelegate>
    {
        readonly MethodInfo methodInfo;

        public GenericDelegate(Expression<TDelegate> expression)
        {
            var mce = expression.Body as MethodCallExpression;
            if (mce == null)
                throw new ArgumentException(
                    string.Format("Expression should consist of a method call only but was: {0}.", expression.Body));

            methodInfo = mce.Method;
            if (!methodInfo.IsGenericMethod)
                throw new ArgumentException("Expression should consist of a generic method call.");
            // A call such as Foo<int>(x) yields a closed method, so it is reopened here to let Get
            // put in any type list.
            if (!methodInfo.IsGenericMethodDefinition)
                methodInfo = methodInfo.GetGenericMethodDefinition();

            // Rejecting bare type parameters in the parameters and the return type keeps the
            // TDelegate signature valid for every type list Get receives.
            foreach (var pi in methodInfo.GetParameters())
                if (pi.ParameterType.IsGenericParameter)
                    throw new ArgumentException("Generic parameters are not supported.");

            if (methodInfo.ReturnType.IsGenericParameter)
                throw new ArgumentException("The returned type cannot be a generic type.");
        }

        public TDelegate Get(params Type[] genericTypes)
        {
            var constructed = methodInfo.MakeGenericMethod(genericTypes);
            // CreateDelegate without a target binds a static method. The cast goes through object
            // because TDelegate has no Delegate constraint.
            return (TDelegate)(object)Delegate.CreateDelegate(typeof(TDelegate), constructed);
        }
    }
}
