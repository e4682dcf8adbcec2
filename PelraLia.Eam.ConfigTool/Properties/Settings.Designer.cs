namespace PelraLia.Eam.ConfigTool.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files\PelraLia\Advanced Mobile for Infor EAM Server\")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMBaseDirectory32 {
            get {
                return ((string)(this["AMBaseDirectory32"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\PelraLia\Advanced Mobile for Infor EAM Server\")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMBaseDirectory64 {
            get {
                return ((string)(this["AMBaseDirectory64"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Releases")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMReleasesDirectoryName {
            get {
                return ((string)(this["AMReleasesDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Instances")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInstancesDirectoryName {
            get {
                return ((string)(this["AMInstancesDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("c:\\windows\\syswow64\\inetsrv\\iis.msc")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string InetMgrExe64 {
            get {
                return ((string)(this["InetMgrExe64"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AdvMobileEamAppPool")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMAppPoolName {
            get {
                return ((string)(this["AMAppPoolName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AdvMobileEam")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreWebApplicationName {
            get {
                return ((string)(this["AMCoreWebApplicationName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AdvMobileEamWork")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkWebApplicationName {
            get {
                return ((string)(this["AMWorkWebApplicationName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMCoreWeb")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreWebDirectoryName {
            get {
                return ((string)(this["AMCoreWebDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWorkWeb")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkWebDirectoryName {
            get {
                return ((string)(this["AMWorkWebDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("log.txt")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ConfigToolLogFileName {
            get {
                return ((string)(this["ConfigToolLogFileName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0}://{1}/{2}/Login.aspx")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCorePortalUrlFormat {
            get {
                return ((string)(this["AMCorePortalUrlFormat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELVAREX_AM_CORE")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreDatabaseName {
            get {
                return ((string)(this["AMCoreDatabaseName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DeployDatabase\\DeployDatabase.bat.template")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMDeployDatabaseBatTemplate {
            get {
                return ((string)(this["AMDeployDatabaseBatTemplate"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMCoreDatabase\\DeployCoreDatabase.bat")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreDeployDatabaseBat {
            get {
                return ((string)(this["AMCoreDeployDatabaseBat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PelraLia.Eam.ConfigTool.exe.config")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ConfigToolConfigFileName {
            get {
                return ((string)(this["ConfigToolConfigFileName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DeployDatabase\\GenerateDatabaseScript.bat.template")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMGenerateDatabaseScriptBatTemplate {
            get {
                return ((string)(this["AMGenerateDatabaseScriptBatTemplate"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMCoreDatabase\\GenerateCoreDatabaseScript.bat")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreGenerateDatabaseScriptBat {
            get {
                return ((string)(this["AMCoreGenerateDatabaseScriptBat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMCoreDatabase")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreDatabaseDirectoryName {
            get {
                return ((string)(this["AMCoreDatabaseDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Tools")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMToolsDirectoryName {
            get {
                return ((string)(this["AMToolsDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EamWorkDatabase")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string EamWorkDatabaseDirectoryName {
            get {
                return ((string)(this["EamWorkDatabaseDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELVAREX_AM_COREConnectionString")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMCoreCoreConnectionStringName {
            get {
                return ((string)(this["AMCoreCoreConnectionStringName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWOMIntegration")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkWorkConnectionStringName {
            get {
                return ((string)(this["AMWorkWorkConnectionStringName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWorkIntegrationRunner\\PelraLia.Eam.Work.Integration.Runner.exe")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkIntegrationRunnerExePath {
            get {
                return ((string)(this["AMWorkIntegrationRunnerExePath"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWorkIntegrationRunner_{0}")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkIntegrationRunnerNameFormat {
            get {
                return ((string)(this["AMWorkIntegrationRunnerNameFormat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0}://{1}/{2}/WebSyncService.asmx")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkIntegrationRunnerWebServiceUrlFormat {
            get {
                return ((string)(this["AMWorkIntegrationRunnerWebServiceUrlFormat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("This scheduled task is responsible for kicking off the EAM data retrieval integr" +
            "ations on a scheduled interval.")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkIntegrationRunnerDescription {
            get {
                return ((string)(this["AMWorkIntegrationRunnerDescription"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int IisMajorVersionFallback {
            get {
                return ((int)(this["IisMajorVersionFallback"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AdvMobileEamInventory")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryWebApplicationName {
            get {
                return ((string)(this["AMInventoryWebApplicationName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EamInventoryDatabase")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string EamInventoryDatabaseDirectoryName {
            get {
                return ((string)(this["EamInventoryDatabaseDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StoresMobileIntegration")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryInventoryConnectionStringName {
            get {
                return ((string)(this["AMInventoryInventoryConnectionStringName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMInventoryDatabase")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryDatabaseDirectoryName {
            get {
                return ((string)(this["AMInventoryDatabaseDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELVAREX_AM_INVENTORY")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryDatabaseName {
            get {
                return ((string)(this["AMInventoryDatabaseName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMInventoryDatabase\\DeployInventoryDatabase.bat")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryDeployDatabaseBat {
            get {
                return ((string)(this["AMInventoryDeployDatabaseBat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMInventoryDatabase\\GenerateInventoryDatabaseScript.bat")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryGenerateDatabaseScriptBat {
            get {
                return ((string)(this["AMInventoryGenerateDatabaseScriptBat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMInventoryWeb")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryWebDirectoryName {
            get {
                return ((string)(this["AMInventoryWebDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWorkDatabase")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkDatabaseDirectoryName {
            get {
                return ((string)(this["AMWorkDatabaseDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELVAREX_AM_WOM")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkDatabaseName {
            get {
                return ((string)(this["AMWorkDatabaseName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWorkDatabase\\DeployWorkDatabase.bat")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkDeployDatabaseBat {
            get {
                return ((string)(this["AMWorkDeployDatabaseBat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMWorkDatabase\\GenerateWorkDatabaseScript.bat")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkGenerateDatabaseScriptBat {
            get {
                return ((string)(this["AMWorkGenerateDatabaseScriptBat"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("wordpad.exe")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string TextEditorExe {
            get {
                return ((string)(this["TextEditorExe"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELVAREX_AM_COREConnectionString")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMWorkCoreConnectionStringName {
            get {
                return ((string)(this["AMWorkCoreConnectionStringName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PELVAREX_AM_COREConnectionString")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMInventoryCoreConnectionStringName {
            get {
                return ((string)(this["AMInventoryCoreConnectionStringName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("c:\\windows\\system32\\inetsrv\\iis.msc")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string InetMgrExe32 {
            get {
                return ((string)(this["InetMgrExe32"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default Web Site")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DefaultWebSiteName {
            get {
                return ((string)(this["DefaultWebSiteName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default Instance")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DefaultInstanceName {
            get {
                return ((string)(this["DefaultInstanceName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AdviOSMobileEamAppPool")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMiOSAppPoolName {
            get {
                return ((string)(this["AMiOSAppPoolName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMiOSWeb")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMiOSWebDirectoryName {
            get {
                return ((string)(this["AMiOSWebDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AdviOSWeb")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMiOSWebApplicationName {
            get {
                return ((string)(this["AMiOSWebApplicationName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AMiOSDatabase")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AMiOSDatabaseDirectoryName {
            get {
                return ((string)(this["AMiOSDatabaseDirectoryName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("metadata=res://PelraLia.Woml.Server.Data/Entities.Bonsai.csdl|res://PelraLia.Woml.Serv" +
            "er.Data/Entities.Bonsai.ssdl|res://PelraLia.Woml.Server.Data/Entities.Bonsai.msl;p" +
            "rovider=System.Data.SqlClient;provider connection string=\"{0}pooling=False;multi" +
            "pleactiveresultsets=True;App=EntityFramework\";")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string iOSBonzaiConnectionString {
            get {
                return ((string)(this["iOSBonzaiConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("metadata=res://PelraLia.Woml.Server.Common/Entities.Boris.csdl|res://PelraLia.Woml.Se" +
            "rver.Common/Entities.Boris.ssdl|res://PelraLia.Woml.Server.Common/Entities.Boris.m" +
            "sl;provider=System.Data.SqlClient;provider connection string=\"{0}pooling=False;mu" +
            "ltipleactiveresultsets=True;App=EntityFramework\";")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string iOSBorisContainerConnectionString {
            get {
                return ((string)(this["iOSBorisContainerConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0}://{1}/{2}/EntityProviderService.svc/")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WOMEndpointFormat {
            get {
                return ((string)(this["WOMEndpointFormat"]));
            }
        }
    }
}
