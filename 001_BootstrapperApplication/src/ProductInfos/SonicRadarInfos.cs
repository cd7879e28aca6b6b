namespace ProductInfos
{
    /// <summary>
    /// Sonic radar信息
    /// </summary>
    internal static class SonicRadarInfos
    {
        /// <summary>
        /// Sonic radar的Theme值
        /// </summary>
        public const string g_sSonicRadarTheme = "BriveriaNBTheme";
    }
}
