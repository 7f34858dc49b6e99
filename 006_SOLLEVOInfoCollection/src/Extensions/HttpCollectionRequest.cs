using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SOLLEVO.InfoCollection.Extensions
{
    class HttpCollectionRequest
    {
        public HttpCollectionRequest(string reportUrl, string contextType)
        {
            this.ReportURL = reportUrl;
            this.ContextType = contextType;
        }

        public string ContextType { get; private set; }

        public string ReportURL { get; private set; }

        public string PostCommit(string postedStrings, Dictionary<string, string> headers)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(ReportURL);
            webRequest.Method = "POST";
            webRequest.ContentType = ContextType;
            foreach (var kp in headers)
            {

                webRequest.Headers.Add(kp.Key, kp.Value);
            }

            var body = postedStrings;
            var requestBytes = Encoding.UTF8.GetBytes(body);
            webRequest.ContentLength = requestBytes.Length;
            Stream requestStream;

            try
            {
                requestStream = webRequest.GetRequestStream();
            }
            catch (Exception)
            {
                Console.Write("连接服务器失败!");
                return string.Empty;
            }
            try
            {
                requestStream.Write(requestBytes, 0, requestBytes.Length);
            }
            catch (Exception)
            {
                Console.Write("连接服务器失败!");
                return string.Empty;
            }
            finally
            {
                requestStream.Close();
            }

            try
            {
                return CommonResponse(webRequest);
            }
            catch (Exception)
            {
                Console.Write("获取服务器返回失败");
                return string.Empty;
            }
        }

        public string GetCommit()
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(ReportURL);
            webRequest.ContentType = ContextType;
            webRequest.Method = "GET";

            try
            {
                return CommonResponse(webRequest);
            }
            catch (Exception)
            {
                Console.Write("获取服务器返回失败");
                return string.Empty;
            }
        }

        private string CommonResponse(HttpWebRequest webRequest)
        {
            var res = string.Empty;
            using (var response = webRequest.GetResponse() as HttpWebResponse)
            {
                if (response != null)
                {
                    using (var streamReceive = response.GetResponseStream())
                    {
                        if (streamReceive != null)
                        {
                            using (var sr = new StreamReader(streamReceive))
                            {
                                res = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }
            return res;
        }
    }
}
