using SOLLEVO.InfoCollection.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SOLLEVO.InfoCollection.Extensions
{
    public class ConfigManager
    {
        private const string DefaultFridayAddress = "http://analytics.example/friday/agent/api/app/v2/report";

        private const string DefaultSundayAddress = "https://bugs.example/bugly/api/v3/{0}/bug";

        private const string UserExperienceRegPath = @"SOFTWARE\Common\UserExperience";

        private const string CenterUrl = "http://config.example/buz/strategy/all?appcode=ifp-pc-client";

        private static ReportAddressInfo _addressCache;
        /// <summary>
        /// 获取用户体验计划开关（true：开启）
        /// </summary>
        /// <returns></returns>
        public static bool GetCanReport()
        {
            var enabled = RegistryUtility.Read(UserExperienceRegPath, "Enabled", "1");
            return "1".Equals(enabled);
        }

        /// <summary>
        /// 获取友声协议上传地址
        /// </summary>
        /// <returns></returns>
        public static string GetFridayReportAddress()
        {
            try
            {
                var address = GetReportAddress().FridayAddress;
                return string.IsNullOrWhiteSpace(address) ? DefaultFridayAddress : address;
            }
            catch (Exception)
            {
                return DefaultFridayAddress;
            }
        }

        /// <summary>
        /// 获取周日Bug平台上传地址
        /// </summary>
        /// <param name="accessId"></param>
        /// <returns></returns>
        public static string GetSundayReportAddress(string accessId)
        {
            if (string.IsNullOrEmpty(accessId))
            {
                throw new ArgumentException("accessId");
            }
            try
            {
                var address = GetReportAddress().SundayAddress;
                return string.IsNullOrWhiteSpace(address) ? string.Format(DefaultSundayAddress, accessId) : address + "/" + accessId + "/bug";
            }
            catch (Exception)
            {
                return string.Format(DefaultSundayAddress, accessId);
            }
        }

        /// <summary>
        /// 获取上报地址（优先本机，本机获取不到去获取数据中心）
        /// </summary>
        /// <returns></returns>
        private static ReportAddressInfo GetReportAddress()
        {
            if (!RegistryUtility.CheckKeyIsExist(UserExperienceRegPath, "UrlList"))
            {
                return GetCenterReportAddress();
            }
            var addressJson = RegistryUtility.Read(UserExperienceRegPath, "UrlList", string.Empty);
            if (string.IsNullOrWhiteSpace(addressJson))
            {
                return new ReportAddressInfo();
            }
            return addressJson.ToObject<ReportAddressInfo>();
        }

        /// <summary>
        /// 获取数据中心地址
        /// </summary>
        /// <returns></returns>
        private static ReportAddressInfo GetCenterReportAddress()
        {
            if (_addressCache != null)
            {
                return _addressCache;
            }
            var request = new HttpCollectionRequest(CenterUrl, "application/json");
            var response = new ReportAddressInfo();

            var res = request.GetCommit().ToObject<GetStrategyResponse>();
            if (res == null || res.Code != 200)
            {
                Console.WriteLine("请求数据中心返回异常");
                return response;
            }
            foreach (var addr in res.Data)
            {
                if ("friday".Equals(addr.FuncType))
                {
                    response.FridayAddress = addr.StrategyContent;
                }
                else if ("sunday".Equals(addr.FuncType))
                {
                    response.SundayAddress = addr.StrategyContent;
                }
            }
            _addressCache = response;
            return response;
        }
    }

    class ReportAddressInfo
    {
        [JsonProperty("friday")]
        public string FridayAddress { get; set; }

        [JsonProperty("sunday")]
        public string SundayAddress { get; set; }
    }

    class GetStrategyResponse
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("data")]
        public List<StrategyData> Data { get; set; }
    }

    class StrategyData
    {
        [JsonProperty("functype")]
        public string FuncType { get; set; }

        [JsonProperty("strategyContent")]
        public string StrategyContent { get; set; }
    }
}
