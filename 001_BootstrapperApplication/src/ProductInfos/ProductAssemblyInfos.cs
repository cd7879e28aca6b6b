namespace ProductInfos
{
    /// <summary>
    /// 产品信息类
    /// </summary>
    internal static class ProductAssemblyInfos
    {
        /// <summary>
        /// 产品代号
        /// </summary>
        public const string g_sAssemblyProduct = "SS2";

        /// <summary>
        /// 产品名称
        /// </summary>
        public const string g_sAssemblyDisplayProductName = "Sonic Suite 2";

        /// <summary>
        /// 技术名称
        /// </summary>
        public const string g_sAssemblyTechno = "Sonic Studio";

        /// <summary>
        /// 产品类型
        /// </summary>
        public const string g_sAssemblyProductType = "APO";

        /// <summary>
        /// 公司名
        /// </summary>
        public const string g_sAssemblyCompany = "ObroDorcomputer.Inc";

        /// <summary>
        /// 在该公司/厂商维护的网站
        /// </summary>
        public const string g_sAssemblyWebSite = "www.vendor.example";

        /// <summary>
        /// 产品版本号
        /// </summary>
        public const string g_sAssemblyVersionMajor = "2";
        /// <summary>
        /// 产品小版本
        /// </summary>
        public const string g_sAssemblyVersionMinor = "4";
        /// <summary>
        /// 产品补丁版本号
        /// </summary>
        public const string g_sAssemblyVersionPatch = "17";
        /// <summary>
        /// 产品完整版本号
        /// </summary>
        public const string g_sAssemblyVersion = g_sAssemblyVersionMajor + "." + g_sAssemblyVersionMinor + "." + g_sAssemblyVersionPatch;
        /// <summary>
        /// 短版本号（不包含第四段号码）
        /// </summary>
        public const string g_sAssemblyShortVersion = g_sAssemblyVersionMajor + "." + g_sAssemblyVersionMinor + "." + g_sAssemblyVersionPatch;

        /// <summary>
        /// 商标
        /// </summary>
        public const string g_sAssemblyTrademark = g_sAssemblyTechno;

        /// <summary>
        /// 版权信息
        /// </summary>
        public const string g_sAssemblyCopyright = "Copyright " + g_sAssemblyCompany + "© 2013";

        /// <summary>
        /// 文件版本号
        /// </summary>
        public const string g_sAssemblyFileVersion = g_sAssemblyShortVersion + ".63339";

        /// <summary>
        /// Windows Taskbar应用的ApplicaitonUserModelID的基本值
        /// </summary>
        public const string g_sAssemblyAppUserModelID = g_sAssemblyCompany + "." + g_sAssemblyProduct;

        /// <summary>
        /// AWS心跳序列号
        /// </summary>
        public const string g_sAWSSequenceID = "YOUR_AWS_SEQUENCE_ID";

        /// <summary>
        /// AWS心跳密码
        /// </summary>
        public const string g_sAWSProgKey = "YOUR_AWS_PROG_KEY";

        /// <summary>
        /// 优先使用英文作为安装语言
        /// </summary>
        public const bool g_bUseEnglishAsInstallationLanguage = true;
    }
}
