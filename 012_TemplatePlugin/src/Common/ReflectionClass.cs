/*
 * Turns each DataTable row into a new T by copying every column into the writable public property
 * of the same name, and returns the objects in row order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;

namespace TemplatePlugin.Common
{
    public class ReflectionClass<T> where T:new()
    {
        /// <summary>
        /// 将DataTable 装换成 model
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static IList<T> ConverToModel(DataTable dt)
        {
            // 定义集合
            IList<T> ts = new List<T>();

            string tempName = "";
            foreach (DataRow dr in dt.Rows)
            {
                T obj= new T(); //对象
                PropertyInfo[] propertys = obj.GetType().GetProperties();
                foreach (PropertyInfo pi in propertys)
                {
                    tempName = pi.Name;
                    // Properties with no matching column, and read-only ones, keep whatever the
                    // parameterless constructor gave them.
                    if (dt.Columns.Contains(tempName))
                    {
                        if (pi.CanWrite)
                        {
                            object value = dr[tempName];
                            // A column value of type Int64 is narrowed with Convert.ToInt32 unless
                            // the property itself is Int64 or Int64?; for example 42L becomes 42
                            // for an int property, while a value above Int32.MaxValue throws
                            // OverflowException.
                            if (value.GetType() == typeof(Int64) && pi.PropertyType != typeof(Int64) && pi.PropertyType != typeof(Int64?))
                            {
                                value = Convert.ToInt32(value);
                            }
                            // DBNull cells are skipped, so the property stays at its default
                            // instead of failing on assignment.
                            if (value != DBNull.Value)
                            {
                                try
                                {
                                    pi.SetValue(obj, value, null);
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                                
                            }
                        }
                    }
                }
                ts.Add(obj);
            }
            return ts;
        }
    }
}
