using SOLLEVO.InfoCollection.Environments;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace SOLLEVO.InfoCollection
{
    public static class Info
    {
        private static readonly object LockObj = new object();
        private static IInfoCollection _info;

        public static void Init(CollectionInitInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.CheckValid();

            if (_info == null)
            {
                lock (LockObj)
                {
                    if (_info == null)
                    {
                        _info = new InfoCollection(info);

                        if (Application.Current != null)
                        {
                            Application.Current.DispatcherUnhandledException += (s, e) =>
                           {
                               _info.ReportError(new ExceptionReport
                               {
                                   Exception = e.Exception,
                                   Context = "DispatcherUnhandledException"
                               });
                           };
                        }

                        AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                          {
                              _info.ReportError(new ExceptionReport
                              {
                                  Exception = e.ExceptionObject as Exception,
                                  Context = "UnhandledException"
                              });
                          };
                    }
                }
            }
        }

        /// <summary>
        /// 收集功能是否可用
        /// </summary>
        public static bool IsEnable
        {
            get
            {
                if (_info == null)
                {
                    return false;
                }
                return _info.IsEnable;
            }
            set
            {
                if (_info == null)
                {
                    return;
                }
                _info.IsEnable = value;
            }
        }

        public static void ReportImmediate()
        {
            _info?.ReportDataImmediate();
        }

        public static void ReportEvent(string eventCode)
        {
            _info?.ReportEvent(new EventReport(eventCode));
        }

        public static void ReportEvent(string eventCode, Dictionary<string, string> eventproperties)
        {
            _info?.ReportEvent(new EventReport(eventCode, eventproperties));
        }

        public static void ReportError(ExceptionReport ex)
        {
            _info?.ReportError(ex);
        }

        public static void CacheData()
        {
            _info?.CacheData();
        }

        public static void FlushCacheData()
        {
            _info?.FlushCacheData();
        }
    }
}
