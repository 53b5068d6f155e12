namespace Ixberex
{
    /// <summary>
    /// Addresses of the reward server and the remote-config server (settings creditServerUrl and
    /// remoteConfUrl), and the agreement, FAQ and share pages, which the reward server serves.
    /// </summary>
    public static class CreditHttpConfig
    {
        public const string remoteConfAppName = "mergeball";
        public const string wxAppid = "wx_local_app";

        public static string creditServerUrl => CustomExtensions.GetSetting("creditServerUrl");
        public static string remoteConfUrl => CustomExtensions.GetSetting("remoteConfUrl");

        public static string userAgreement => creditServerUrl + "/pages/user";
        public static string privacyAgreement => creditServerUrl + "/pages/privacy";
        public static string logoutAgreement => creditServerUrl + "/pages/logout";
        public static string cooperAgreement => creditServerUrl + "/pages/cooper";
        public static string FAQ => creditServerUrl + "/pages/faq";
        public static string shareLink => creditServerUrl + "/pages/share";
    }
}
