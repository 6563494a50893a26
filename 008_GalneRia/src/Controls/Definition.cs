/*
 * Keeps one shared instance, created by the static constructor. Its method walks a WPF visual tree
 * depth-first and collects every descendant whose exact runtime type equals the given Type.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;

namespace GalneRia.Controls
{
  public class Definition
  {

    #region 单例

    private static Definition _instance;

    static Definition()
    {
      _instance = new Definition();
    }

    public static Definition Instance
    {
      get
      {
        return _instance;
      }
    }
    #endregion

    #region 获取XAML控件对象列表

    /// <summary>
    /// 获取XAML控件对象列表
    /// </summary>
    /// <typeparam name="T">控件泛型</typeparam>
    /// <param name="obj">当前对象上下文</param>
    /// <param name="typename">控件类型</param>
    /// <returns></returns>
    public System.Collections.Generic.List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
    {
      DependencyObject child = null;
      System.Collections.Generic.List<T> childList = new System.Collections.Generic.List<T>();
      for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
      {
        child = VisualTreeHelper.GetChild(obj, i);
        // Both tests must pass: the child must be a T, and its exact type must equal typename.
        // Subclasses of typename are therefore skipped.
        if (child is T && (((T)child).GetType() == typename))
        {
          childList.Add((T)child);
        }
        // Recurses into every child, matched or not, so matches nested under other matches are
        // also found. Results come in pre-order.
        childList.AddRange(GetChildObjects<T>(child, typename));
      }
      return childList;
    }

    #endregion
  }
}
