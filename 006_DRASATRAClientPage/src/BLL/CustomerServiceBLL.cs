/*
 * Maps QQ customer service entries received from the server into CustomerServiceInfo records for
 * one user and saves them through CustomerServiceDAL, alongside pass-through reads of the user's
 * records.
 */
using System;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using System.Collections.Generic;
using DRASATRA.Common.Model;
namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供对客服业务功能。  
    /// </summary>
 public class CustomerServiceBLL
    {
     private CustomerServiceDAL customerServiceDAL = new CustomerServiceDAL();

     public List<CustomerServiceInfo> GetCustomerService(string userid)
        {
            return customerServiceDAL.GetCustomerService(userid);
        }

     /// <summary>
     /// 获取按业务分组的客服信息
     /// </summary>
     /// <param name="userid"></param>
     /// <returns></returns>
     public List<CustomerServiceInfo> GetCustomerServiceGroupby(string userid)
     {
         return customerServiceDAL.GetCustomerServiceGroupby(userid);
     }

  private bool AddCustomerService(string userId, List<CustomerServiceInfo> CustomerServiceList)
  {
      return customerServiceDAL.AddCustomerService(userId, CustomerServiceList);
  }

  /// <summary>
  /// 更新客服
  /// </summary>
  /// <param name="lstCustomerService">客服对象实体类</param>
  /// <returns></returns>
  public bool UpdateCustomerService(string userId, List<QQServiceModel> lstCustomerService)
  {
      bool result = true;
      try
      {
          List<CustomerServiceInfo> CustomerServiceinfolist = new List<CustomerServiceInfo>();
          // A null list skips the save and returns true; an empty list still saves an empty list.
          if (lstCustomerService != null)
          {
              foreach (QQServiceModel item in lstCustomerService)
              {
                  //设置没有分类是客服人员类型
                  if(string.IsNullOrEmpty(item.Type))
                  {
                      item.Type = "客服人员";
                  }
                  // Only name, QQ number and type are taken from each entry, with the user id
                  // added.
                  CustomerServiceinfolist.Add(new CustomerServiceInfo
                  {
                      UserId = userId,
                      Name = item.CustomerServiceName,
                      qqAccount = item.QQNumber,
                      BusinessType = item.Type
                  });
              }
              result = AddCustomerService(userId, CustomerServiceinfolist);
          }

      }
      catch (Exception ex)
      {
          // Any exception is logged and reported as false.
          LogHelper.ErrorLog(null, ex);
          result = false;
      }
      return result;
  }

    }
}
