/*
 * Attribute carrying a description and an optional returns text, null when omitted; the
 * DataContract and DataMember markings let both properties be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Gartetro.Core
{
    [DataContract]
    public class JSDescriptionAttribute : Attribute
    {
        [DataMember]
        public string Description { get; }

        [DataMember]
        public string Returns { get; }

        public JSDescriptionAttribute(string description, string returns = null)
        {
            Description = description;
            Returns = returns;
        }
    }
}
