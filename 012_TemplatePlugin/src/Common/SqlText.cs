/*
 * Doubles every single quote so text can sit inside a single-quoted SQL literal; for example it's
 * becomes it''s, and null stays null.
 */
using System;

namespace TemplatePlugin.Common
{
    public static class SqlText
    {
        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
