/*
 * Looks up methods tagged with JSMethodAttribute by reflection and matches them by area and name;
 * GetMethod returns the first declared match, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Gartetro.Core
{
    public static class JSInterfaceReflection
    {
        public static IEnumerable<MethodInfo> GetMethods(Type t, Type attr = null)
        {
            if (attr == null)
            {
                attr = typeof(JSMethodAttribute);
            }

            // DeclaredMethods lists only methods declared on the type itself, public or not, with
            // inherited ones excluded.
            return t.GetTypeInfo().DeclaredMethods.Where(memberInfo => memberInfo.GetCustomAttributes(attr, false).Any());
        }

        public static MethodInfo GetMethod(Type t, string methodName, string area)
        {
            return GetMethods(t).FirstOrDefault(x => IsMethod(x, methodName, area));
        }

        public static bool IsMethod(MethodInfo method, string methodName, string area)
        {
            // The method must carry JSMethodAttribute, which every method returned by GetMethods
            // with the default filter does.
            JSMethodAttribute attr = method.GetCustomAttribute<JSMethodAttribute>();

            bool isMethod = true;

            // A blank area matches any area. Only the argument is lower-cased, so "Basic" finds an
            // attribute area "basic" but never one written "Basic"; method names are compared
            // ignoring case on both sides.
            if (!string.IsNullOrWhiteSpace(area))
            {
                isMethod = area.ToLower() == attr.Area;
            }

            return isMethod && attr.MethodName.ToLower() == methodName.ToLower();
        }

        public static T GetAttribute<T>(MethodInfo method) where T : Attribute
        {
            return (T)method.GetCustomAttribute(typeof(T));
        }

        /// <summary>
        /// Returns every attribute of type T on the method, such as each repeated
        /// JSParameterAttribute, or an empty list.
        /// </summary>
        public static List<T> GetAttributes<T>(MethodInfo method) where T : Attribute
        {
            IEnumerable<Attribute> attributes = method.GetCustomAttributes(typeof(T)).ToList();
            List<T> parameters = new List<T>();
            foreach (Attribute attribute in attributes)
            {
                parameters.Add((T)attribute);
            }
            return parameters;
        }
    }
}
