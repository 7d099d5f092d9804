/*
 * Tags a method with the name and area by which JSInterfaceReflection finds it; areas are compared
 * against lower-cased input, names ignoring case.
 */
using System;
using System.Runtime.Serialization;

namespace Gartetro.Core
{
    [DataContract]
    public class JSMethodAttribute : Attribute
    {
        [DataMember]
        public string MethodName { get; }

        [DataMember]
        public string Area { get; }

        public JSMethodAttribute(string methodName, string area)
        {
            MethodName = methodName;
            Area = area;
        }
    }
}
