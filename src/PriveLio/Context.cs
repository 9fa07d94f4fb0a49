using UnityEngine;
using PriveLio;

namespace PriveLio
{
    /// <summary>
    /// 플랫폼, 결제, 분석, 광고 등의 헬퍼를 모두 보관함(static)
    /// </summary>
    public static class Context
    {
        /// <summary>
        /// Static holders start as null until something assigns them, and they are shared across
        /// the whole app.
        /// </summary>
        public static PlatformContext BMPlatform;
        public static UncleBillContext UncleBill;
        public static FlurryHelper Flurry;
        public static DWATTHelper DWATT;
        public static AdManager AdManager;
        public static AppsFlyerManager AppsFlyerHelper;
    }
}
