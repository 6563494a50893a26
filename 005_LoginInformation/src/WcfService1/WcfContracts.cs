/*
 * Declares the back-end service as a WCF contract. Each method marked OperationContract is one
 * remote operation, and a client channel built on this interface serializes the arguments and
 * reads the reply. Most operations return a string; the three Is...Registered checks return bool.
 * Several operations come in a plain form and in an Ex or _New form that takes an object array or
 * one parameter model instead of separate values.
 */
namespace LoginInformation.WcfService1 {
    using System.ServiceModel;
    
    
    /// <summary>
    /// 服务契约 of the back-end's WCF service, written from the operations of the generated client WcfContractsClient; every reply is a JSON string.
    /// </summary>
    [ServiceContract]
    public interface WcfContracts {
        
        /// <summary>
        /// Besides the name, the call also takes a DateTime.
        /// </summary>
        [OperationContract]
        string GetUserId(string userName, System.DateTime dt);
        
        [OperationContract]
        string RegistUser(DRASATRA.Common.Model.User user);
        
        [OperationContract]
        string Login(string userName, string password, string clientVersion);
        
        /// <summary>
        /// Items of the object array are serialized one by one, so each must be a type the WCF
        /// serializer can handle; an unknown type fails when the call is made.
        /// </summary>
        [OperationContract]
        string LoginEx(string userName, string password, object[] param);
        
        /// <summary>
        /// The machine number is an int here, while the registration-code operations below take it
        /// as a string.
        /// </summary>
        [OperationContract]
        string LoginByTax(string taxNo, string compnayName, string verify, int machineNo, string clientVersion);
        
        /// <summary>
        /// The same object-array rule as LoginEx applies.
        /// </summary>
        [OperationContract]
        string LoginByTaxEx(string taxNo, string companyName, string verify, int machineNo, object[] param);
        
        [OperationContract]
        string GetUser(string userName, string password);
        
        [OperationContract]
        string ModifyUserInfos(DRASATRA.Common.Model.User user);
        
        [OperationContract]
        string ModifyUserInfo(string userName, string columnName, string value);
        
        [OperationContract]
        string ModifyUserTypeInfos(DRASATRA.Common.Model.User user);
        
        [OperationContract]
        string ModifyPassword(string userName, string oldPassword, string newPassword);
        
        /// <summary>
        /// isCheck is passed as a string, not a bool.
        /// </summary>
        [OperationContract]
        string ModifyPasswordByClient(string username, string oldPassword, string newPassword, string isCheck);
        
        [OperationContract]
        string SetTempPassword(string userName, string newPassword);
        
        [OperationContract]
        string ModifyPasswordByTemp(string userName, string verifyCode, string newPassword);
        
        [OperationContract]
        string RebindEmail(string userName, string password, string email);
        
        [OperationContract]
        string RebindPhoneNo(string userName, string password, string phoneNo);
        
        [OperationContract]
        string ActiveEmail(string userName, string password);
        
        [OperationContract]
        string ActiveEmailTwo(string userName, string password, string field, string value, bool byPassword);
        
        [OperationContract]
        string GetEmail(string userName, string password);
        
        /// <summary>
        /// These three return bool directly, so the client reads them without parsing a string.
        /// </summary>
        [OperationContract]
        bool IsUserRegistered(string userName);
        
        [OperationContract]
        bool IsEmailRegistered(string email);
        
        [OperationContract]
        bool IsPhoneNoRegistered(string phoneNo);
        
        /// <summary>
        /// This operation takes a user id as well as the user name.
        /// </summary>
        [OperationContract]
        string GetServiceIdByUsername(string username, string userID);
        
        [OperationContract]
        string GetServiceIdByTaxCode(string taxCode);
        
        [OperationContract]
        string GetAppStoreByUsername(string username);
        
        /// <summary>
        /// The _New forms carry all their inputs in one model object from DRASATRA.Common.Model,
        /// which must be serializable by WCF.
        /// </summary>
        [OperationContract]
        string GetAppStoreByUsername_New(DRASATRA.Common.Model.GetAppstoreInfo_Param_In parameter);
        
        /// <summary>
        /// The service id travels as a string here, while most other operations below take
        /// serviceId as an int.
        /// </summary>
        [OperationContract]
        string UpdateCompanyServiceID(string taxCode, string serviceID);
        
        [OperationContract]
        string GetProvince();
        
        /// <summary>
        /// The reply of each lookup in this group depends only on the single code or name passed.
        /// </summary>
        [OperationContract]
        string GetCity(string provinceCode);
        
        [OperationContract]
        string GetCounty(string cityCode);
        
        [OperationContract]
        string GetProvinceCodeByProvinceName(string provinceName);
        
        [OperationContract]
        string GetCityCodeByCityName(string cityName);
        
        [OperationContract]
        string GetUserInstantMsg(System.DateTime sendTime, string receiverName);
        
        /// <summary>
        /// UserDataBLL calls this with sendTime DateTime.MinValue and the user's name as
        /// receiverName.
        /// </summary>
        [OperationContract]
        string GetSystemInstantMsg(System.DateTime sendTime, string receiverName);
        
        [OperationContract]
        string GetAllMsgCode(string userName, string password);
        
        /// <summary>
        /// UserDataBLL sends sendTime, receiverName and serviceId under exactly these names.
        /// </summary>
        [OperationContract]
        string GetNotifications(System.DateTime sendTime, string receiverName, int serviceId);
        
        /// <summary>
        /// UserDataBLL calls this with sendTime DateTime.MinValue and stores the reply as
        /// advertisement pages.
        /// </summary>
        [OperationContract]
        string GetAdvertisement(int serviceId, System.DateTime sendTime);
        
        /// <summary>
        /// UserDataBLL asks this operation for adCount 10.
        /// </summary>
        [OperationContract]
        string GetAdvertisementByServiceId(int serviceId, int adCount);
        
        /// <summary>
        /// The GetAll forms take no filter, while the ByServiceId forms below take an int service
        /// id; UserDataBLL calls only the ByServiceId ones.
        /// </summary>
        [OperationContract]
        string GetAllBusinessChannel();
        
        [OperationContract]
        string GetBusinessChannelByServiceId(int serviceId);
        
        [OperationContract]
        string GetAllDesktopIconCategory();
        
        [OperationContract]
        string GetDesktopIconCategoryByServiceId(int serviceId);
        
        [OperationContract]
        string GetAllIconPosition();
        
        [OperationContract]
        string GetIconPositionByServiceId(int serviceId);
        
        [OperationContract]
        string GetAllAppObj();
        
        [OperationContract]
        string GetAppObjByServiceId(int serviceId);
        
        [OperationContract]
        string GetPlugins(System.DateTime publishDate);
        
        /// <summary>
        /// Paged: the caller passes a page number and a page size.
        /// </summary>
        [OperationContract]
        string GetAppStore(int currentPage, int number);
        
        /// <summary>
        /// Takes no arguments; UserDataBLL sends an empty JObject.
        /// </summary>
        [OperationContract]
        string GetAllAppStoreCategory();
        
        [OperationContract]
        string GetRegisterCodeModels(string taxCode, string machineNo);
        
        [OperationContract]
        string GetRegCodeModelsByReader(string taxCode, string machineNo);
        
        [OperationContract]
        string GetSingleRegCodeMod(string taxCode, string machineNo, string appTypeCode, string appVer);
        
        [OperationContract]
        string GetAppName(string appTypeCode);
        
        /// <summary>
        /// All inputs arrive as one string.
        /// </summary>
        [OperationContract]
        string IsNeedToUpdate(string regCodeModList);
        
        [OperationContract]
        string UpdateRegCodeDownloadSign(string retMeg);
        
        [OperationContract]
        string GetHighPriorityInfoByUser(string userName, string password);
        
        [OperationContract]
        string GetHighPriorityInfoByUser_New(DRASATRA.Common.Model.GetHighPriorityInfoByUser_Param_In parameter);
        
        [OperationContract]
        string GetLowPriorityInfoByUser(string userName, string password);
        
        [OperationContract]
        string GetLowPriorityInfoByUser_New(DRASATRA.Common.Model.GetLowPriorityInfoByUser_Param_In parameter);
        
        [OperationContract]
        string GetServiceWebsite(string userName, string password);
        
        [OperationContract]
        string GetServiceWebsite_New(DRASATRA.Common.Model.GetServiceWebsite_Param_In parameter);
        
        [OperationContract]
        string GetUpdateInfo();
        
        [OperationContract]
        string GetOnlineServiceListByServiceID(string serviceID);
        
        [OperationContract]
        string GetEnterpriseCardByServiceID(string serviceID);
        
        /// <summary>
        /// serviceID is a string; UserDataBLL converts the user's ServiceId with ToString before
        /// calling.
        /// </summary>
        [OperationContract]
        string GetQQListByServiceID(string serviceID);
    }
}
