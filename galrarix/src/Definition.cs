/*
 * Holds process-wide application state as static fields on App, including the Instance that the
 * settings code consults for folder layout, service code and placeholder values. An Instance
 * counts as active only when both its code and idNo are non-empty, so a fresh Instance is
 * inactive. WritebackHistoryLineNext hands out increasing line numbers from a shared counter that
 * wraps back to its starting value.
 */
using System;

namespace galrarix
{
    public class App
    {
        /// <summary>
        /// Values run 0 to 18 in order, then WebApp is fixed at 21, leaving 19 and 20 unassigned.
        /// </summary>
        public enum AppID {Unknown, Excel, ReportingServices, SiteSetup, DataProvider, Explorer, QueryBuilder, Solutions, PerformanceTester, Studio, Process, Service, Cache, CacheDataProvider, QueryPublisher, JavaService, Rest, Scheduler, FormDesigner, WebApp = 21 };
        public static bool devWebCacheDebugInitialized = false;
        public static bool devWebCacheDebug = false;
        public static AppID ID = AppID.Unknown;
        public static string version = "";
        public static string versionBuild = ""; // build
        public static Guid systemDatabaseID = Guid.Empty;
        public static bool crcCheck = true;
        public static bool windowsAuth = false;
        public static bool allowUserPasswordChange = false;
        public static bool allowUserPasswordReset = false;
        public static bool allowUserCreation = false;
        public static bool allowUserCreationAnyone = false;
        public static bool allowUserDelete = false;
        public static string extensionCompileProductCode = "";

		public static Instance instance = new Instance();
        public static bool windowsService = false;
        public static Guid processID = Guid.NewGuid();
		public static bool siteSetupAllowRemote = false;
        public static bool allowTwoFactorAuth = true;

        public static bool foundrySupportUserStateValueErrors = false;
        public static int threadPoolWaitMaxSeconds = 28800; // 8-4 hr work day plus lunch
        public static int threadPoolWaitMaxShortSeconds = 3600; // 1-hr max wait for UI like user maintenance form etc

        public static galrarix.DriverList driverCache = new galrarix.DriverList();
        public static string allowServerSideFolder = "";
        public static string allowServerSideSecureFolder = "";
        public static bool allowServerSideObjectAccess = true;
        public static bool allowServerSideCommandLine = false;
        public static bool allowServerSideJavaScript = true;
        public static bool restrictServerSideServiceTimersOnly = false;
        public static int restrictServerSideTimersIntervalSeconds = 0;
        public static string allowSqlAccessToProducts = "";

        public static string serviceCode = "";
        public static string googleApiKey = "";
        public static string msApiGraphClientId = "";
        public static string msApiGraphTenantId = "";
        public static string msApiGraphClientSecret = "";
        public static string msApiGraphUserName = "";
        public static string msApiGraphUserPwd = "";
        public static string msApiGraphScope = "";
        public static int webSecurityLevel = 0;
        public static string activeDirectoryDomainDefault = "";
        public static string activeDirectoryAliasDefaults = "";
        public static string webAccessControlAllowOrigin = "";
        public static string publisherThemeDefault = "";
        public static string publisherThemeColorGeneral = "";
        public static string publisherThemeColorChart = "";
        public static bool extensionImageMode = false;
        /// <summary>
        /// Starting value and wrap target of the counter used by WritebackHistoryLineNext.
        /// </summary>
        public static int _writebackHistoryLine = 100000000;
        public static galrarix.Schema.Cache.UrlRegisterList _webHookList = new galrarix.Schema.Cache.UrlRegisterList();

        /// <summary>
        /// Returns the current value, then advances the counter. Once a returned value exceeds
        /// 2147483000 the counter is reset, so returning 2147483001 makes the next call return
        /// 100000000; this keeps the increment well short of int.MaxValue, 2147483647.
        /// </summary>
        public static int WritebackHistoryLineNext()
        {
            int line = _writebackHistoryLine;
            _writebackHistoryLine += 1;
            if (line > 2147483000)
            {
                _writebackHistoryLine = 100000000;
            }
            return line;
        }
	}

	public class Instance
	{
		public string idNo = "";
		public string code = "";
		public string description = "";
        public bool clientSetupOverride = false;
        public string clientSetupDirectory = "";
        public bool webChannelUseInstanceCode = true;
        public bool webChannelUseInstanceDesc = true;
        public bool webChannelEnableApiService = true;
        public bool webChannelEnableRestService = true;
        public string webChannelProxy = "";

        /// <summary>
        /// Both fields are needed: a code without an idNo, or an idNo without a code, counts as
        /// inactive.
        /// </summary>
        public bool Active()
        {
            if (code.Length > 0 && idNo.Length > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a suffix starting with " - ", or "" when inactive, so the result can be appended
		/// to a window title directly.
		/// </summary>
		public string GetTitle()
		{
			if (Active() == true)
			{
				return " - Instance " + code + " " + description;
			}
			return "";
		}

		/// <summary>
		/// Built from idNo alone, whether or not the instance is active, so separate instances need
		/// separate idNo values to get distinct service names.
		/// </summary>
		public string WindowsServiceNameGet()
		{
			return "JalraNex Instance:" + idNo;
		}
	}
}
