/*
 * Compile-time constants for the plugin: a license module id, a PIN key, Sentry and ELK endpoints,
 * and release and naming strings.
 */
namespace Plugin.Extension
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string IikoUserPin = "USER_PIN";
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/49";
        public const string ElkUrl = "https://crm4rest.elk.example";

        /// <summary>
        /// Being const, these values are copied into each referencing assembly at compile time, so
        /// a change needs those assemblies rebuilt.
        /// </summary>
        public const string ReleaseVersion = "0.5.44";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-ixtano";
        public const string SourceName = "plugin";
        public const string PluginName = "IxtanoPlugin";
    }
}
