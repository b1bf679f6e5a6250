/*
 * Attribute that stores one method name, passed to its constructor and exposed as MethodName.
 */
using System;

namespace ViewMaker.Core
{
    public class ViewLayoutGeneratorProviderAttribute : Attribute
    {
        public string MethodName { get; set; }
        public ViewLayoutGeneratorProviderAttribute(string methodName)
        {
            this.MethodName = methodName;
        }
    }
}
