/*
 * Gives a property type's default: Activator-made zero for value types (0, false, enum 0, null for
 * Nullable<T>), otherwise null.
 */
namespace Leap.Timesheet.ObjectModel
{
    using System;
    using System.Reflection;

    public static class Null
    {
        public static object GetNull(PropertyInfo property)
        {
            Type type = property.PropertyType;
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
