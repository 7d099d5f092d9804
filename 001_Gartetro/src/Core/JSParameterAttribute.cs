/*
 * Describes a parameter of a method by name, type text and a required flag. It applies only to
 * methods and may be repeated, and JSInterfaceReflection.GetAttributes reads all of them back.
 */
using System;
using System.Runtime.Serialization;

namespace Gartetro.Core
{
    [DataContract]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class JSParameterAttribute : Attribute
    {
        [DataMember]
        public string Name { get; }

        [DataMember]
        public string Type { get; }

        [DataMember]
        public bool Required { get; }

        public JSParameterAttribute(string name, string type, bool required)
        {
            Name = name;
            Type = type;
            Required = required;
        }
    }
}
