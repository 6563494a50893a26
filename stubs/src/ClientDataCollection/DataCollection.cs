// Stand-in for the client telemetry library (ClientDataCollectionLibrary), which no registry
// serves. It uploads nothing: it records each user-behaviour call by appending it to the file
// named by the environment variable CLIENTDATACOLLECTION_FILE when that is set.
using System;
using System.IO;

namespace ClientDataCollectionLibrary
{
    public enum OperationType
    {
        Click,
        Visit,
        用户登录,
        点击信息详情
    }

    public enum BusinessType
    {
        Popular,
        Activity,
        UserBuyLog,
        JumpCommodityBuyEnvironment,
        正常用户,
        信息中心,
        消息列表,
        广告支持
    }

    public class DataCollection
    {
        private static readonly DataCollection instance = new DataCollection();
        public static DataCollection Instance { get { return instance; } }

        public void GetClientUserBehaviorData(string userName, OperationType operationType, BusinessType businessType, int objId, params string[] extra)
        {
            string record = string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userName, operationType, businessType, objId, string.Join(",", extra ?? new string[0]));
            string file = Environment.GetEnvironmentVariable("CLIENTDATACOLLECTION_FILE");
            if (!string.IsNullOrEmpty(file)) File.AppendAllText(file, record + Environment.NewLine);
        }
    }
}
