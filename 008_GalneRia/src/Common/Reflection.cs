/*
 * Maps each row of a DataTable to a new T by matching public property names to column names,
 * converting a few value types on the way. Properties with no matching column or no setter keep
 * the value T's constructor gave them. Rows are added to the list in table order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalneRia.Common
{
    public class Reflection<T> where T : new()
    {
        public static IList<T> ConverToModel(DataTable dt)
        {
            IList<T> list = new List<T>();
            string columnName = "";
            foreach (DataRow dataRow in dt.Rows)
            {
                T model = new T();
                // The properties are read again for every row, although T is fixed, so the set is
                // the same each time.
                System.Reflection.PropertyInfo[] properties = model.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo propertyInfo in properties)
                {
                    columnName = propertyInfo.Name;
                    if (dt.Columns.Contains(columnName) && propertyInfo.CanWrite)
                    {
                        object obj = dataRow[columnName];
                        // long is narrowed to int unless the property is long; values outside the int
                        // range throw OverflowException.
                        if (obj.GetType() == typeof(long) && propertyInfo.PropertyType != typeof(long) && propertyInfo.PropertyType != typeof(long?))
                        {
                            obj = Convert.ToInt32(obj);
                        }
                        // Any non-string value becomes text for string properties; for example, an
                        // int 5 becomes "5". DBNull is converted too, so a null cell reaches the
                        // setter as text instead of being skipped.
                        if (obj.GetType() != typeof(string) && propertyInfo.PropertyType == typeof(string))
                        {
                            obj = obj.ToString();
                        }
                        else if (obj.GetType() == typeof(string) && propertyInfo.PropertyType == typeof(bool))
                        {
                            // Only the exact lowercase strings "1", "true" and "on" map to true;
                            // anything else, such as "True" or "yes", becomes false.
                            obj = ((string)obj == "1" || (string)obj == "true" || (string)obj == "on");
                        }
                        // DBNull cells are not assigned, so the property keeps its constructor
                        // default.
                        if (obj != DBNull.Value)
                        {
                            try
                            {
                                // Any exception from SetValue propagates unchanged and aborts the
                                // whole conversion; no partial list is returned.
                                propertyInfo.SetValue(model, obj, null);
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                }
                list.Add(model);
            }
            return list;
        }
    }
}
