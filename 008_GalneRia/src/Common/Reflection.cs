using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalneRia.Common
{
    public class Reflection<T> where T : new()
    {
        /// <summary>
        /// Properties are matched to columns by name; an empty table gives an empty list.
        /// </summary>
        public static IList<T> ConverToModel(DataTable dt)
        {
            IList<T> list = new List<T>();
            string text = "";
            foreach (DataRow dataRow in dt.Rows)
            {
                T val = (default(T) == null) ? Activator.CreateInstance<T>() : default(T);
                T val2 = val;
                System.Reflection.PropertyInfo[] properties = ((object)val2).GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo propertyInfo in properties)
                {
                    text = propertyInfo.Name;
                    if (dt.Columns.Contains(text) && propertyInfo.CanWrite)
                    {
                        object obj = dataRow[text];
                        // long is narrowed to int unless the property is long; values outside the int
                        // range throw OverflowException.
                        if (obj.GetType() == typeof(long) && propertyInfo.PropertyType != typeof(long) && propertyInfo.PropertyType != typeof(long?))
                        {
                            obj = Convert.ToInt32(obj);
                        }
                        // DBNull also takes this branch for string properties and becomes an empty
                        // string.
                        if (obj.GetType() != typeof(string) && propertyInfo.PropertyType == typeof(string))
                        {
                            obj = obj.ToString();
                        }
                        else if (obj.GetType() == typeof(string) && propertyInfo.PropertyType == typeof(bool))
                        {
                            // Only the exact, case-sensitive "1", "true" or "on" give true; any
                            // other string gives false.
                            obj = ((string)obj == "1" || (string)obj == "true" || (string)obj == "on");
                        }
                        // Null cells leave non-string properties at their defaults.
                        if (obj != DBNull.Value)
                        {
                            try
                            {
                                propertyInfo.SetValue((object)val2, obj, null);
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                }
                list.Add(val2);
            }
            return list;
        }
    }
}
