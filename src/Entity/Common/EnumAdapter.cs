using System;
using System.Reflection;

namespace MitaLix.Common.Client.Blazor.Entity.Common
{
    public static class EnumAdapter
    {
        /// <summary>
        /// The attribute of type T on the enum member, or null.
        /// </summary>
        public static T GetAttribute<T>(Enum value) where T : Attribute
        {
            return value.GetType().GetField(value.ToString())?.GetCustomAttribute<T>();
        }
    }
}
