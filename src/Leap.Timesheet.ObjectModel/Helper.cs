/*
 * Reflection and parsing helpers: a type's public properties come straight from GetProperties, and
 * a value counts as numeric when its invariant-culture text parses as a double under
 * NumberStyles.Any, so null, whose text is empty, does not.
 */
namespace Leap.Timesheet.ObjectModel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;

    public static class Helper
    {
        public static IList<PropertyInfo> GetPropertyInfo(Type type)
        {
            return type.GetProperties();
        }

        public static bool IsNumeric(object value)
        {
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out _);
        }
    }
}
