/*
 * Maps the rows of an open data reader onto new objects of a type by matching each column name to
 * a property of the same name. FillCollection reads row after row, has CreateObject build one
 * object per row, and closes the reader when the rows run out. Property metadata comes from
 * Helper.GetPropertyInfo. Columns that match no property are ignored.
 */
namespace Leap.Timesheet.SqlCeDataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using Leap.Timesheet.ObjectModel;

    public static class Cbo
    {
        public static List<T> FillCollection<T>(IDataReader dr)
        {
            List<T> lst = new List<T>();
            while (dr.Read()) {
                T obj = CreateObject<T>(dr);
                lst.Add(obj);
            }
            dr.Close();
            return lst;
        }

        private static T CreateObject<T>(IDataReader dr)
        {
            // Activator.CreateInstance<T> needs T to have a public parameterless constructor, or
            // it throws.
            T obj = Activator.CreateInstance<T>();
            IList<PropertyInfo> propertyInfo = Helper.GetPropertyInfo(typeof(T));
            for (int i = 0; i < dr.FieldCount; i++) {
                string columnName = dr.GetName(i);
                // Matching is exact and case-sensitive, so a column "name" does not fill a
                // property "Name".
                PropertyInfo p = propertyInfo.FirstOrDefault(pi => pi.Name == columnName);
                if (p != null) {
                    object value = dr.GetValue(i);
                    if (Convert.IsDBNull(value)) {
                        // A DBNull column gets whatever Null.GetNull returns for this property,
                        // not DBNull itself.
                        p.SetValue(obj, Null.GetNull(p), null);
                    }
                    else {
                        try {
                            // Direct assignment is tried first. When the reader's value type
                            // differs from the property type, SetValue throws and the conversion
                            // below runs.
                            p.SetValue(obj, value, null);
                        }
                        catch {
                            Type pType = p.PropertyType;
                            try {
                                // An enum property takes a number by its value. For example, a
                                // column holding 2 becomes the enum member whose value is 2.
                                if (pType.BaseType.Equals(typeof(Enum))) {
                                    if (Helper.IsNumeric(value)) {
                                        p.SetValue(obj, Enum.ToObject(pType, Convert.ToInt32(value)), null);
                                    }
                                    else {
                                        p.SetValue(obj, Enum.ToObject(pType, value), null);
                                    }
                                }
                                else {
                                    // Other mismatches go through Convert.ChangeType, so an Int64
                                    // column can fill an Int32 property.
                                    p.SetValue(obj, Convert.ChangeType(value, pType), null);
                                }
                            }
                            catch {
                                p.SetValue(obj, Convert.ChangeType(value, pType), null);
                            }
                        }
                    }
                }
            }
            return obj;
        }
    }
}
