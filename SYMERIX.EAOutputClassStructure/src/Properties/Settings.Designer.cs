namespace SYMERIX.EAOutputClassStructure.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_UNLOADPACKAGE_ENABLE {
            get {
                return ((bool)(this["ENV_SETTING_UNLOADPACKAGE_ENABLE"]));
            }
            set {
                this["ENV_SETTING_UNLOADPACKAGE_ENABLE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("T-UNLOADPKG")]
        public string ENV_SETTING_UNLOADPACKAGE_TAG {
            get {
                return ((string)(this["ENV_SETTING_UNLOADPACKAGE_TAG"]));
            }
            set {
                this["ENV_SETTING_UNLOADPACKAGE_TAG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_UNLOADSUBPACKAGE_ENABLE {
            get {
                return ((bool)(this["ENV_SETTING_UNLOADSUBPACKAGE_ENABLE"]));
            }
            set {
                this["ENV_SETTING_UNLOADSUBPACKAGE_ENABLE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("T-UNLOADSUBPACKAGE")]
        public string ENV_SETTING_UNLOADSUBPACKAGE_TAG {
            get {
                return ((string)(this["ENV_SETTING_UNLOADSUBPACKAGE_TAG"]));
            }
            set {
                this["ENV_SETTING_UNLOADSUBPACKAGE_TAG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_NONNAMESUBPACKAGE_ENABLE {
            get {
                return ((bool)(this["ENV_SETTING_NONNAMESUBPACKAGE_ENABLE"]));
            }
            set {
                this["ENV_SETTING_NONNAMESUBPACKAGE_ENABLE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("T-NONNAMESUBPKG")]
        public string ENV_SETTING_NONNAMESUBPACKAGE_TAG {
            get {
                return ((string)(this["ENV_SETTING_NONNAMESUBPACKAGE_TAG"]));
            }
            set {
                this["ENV_SETTING_NONNAMESUBPACKAGE_TAG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_UNLOADPACKAGEELEMENT_ENABLE {
            get {
                return ((bool)(this["ENV_SETTING_UNLOADPACKAGEELEMENT_ENABLE"]));
            }
            set {
                this["ENV_SETTING_UNLOADPACKAGEELEMENT_ENABLE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("T-UNLOADPKGELEMENT")]
        public string ENV_SETTING_UNLOADPACKAGEELEMENT_TAG {
            get {
                return ((string)(this["ENV_SETTING_UNLOADPACKAGEELEMENT_TAG"]));
            }
            set {
                this["ENV_SETTING_UNLOADPACKAGEELEMENT_TAG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTGUID_PACKAGE {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTGUID_PACKAGE"]));
            }
            set {
                this["ENV_SETTING_OUTPUTGUID_PACKAGE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTGUID_CLASS {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTGUID_CLASS"]));
            }
            set {
                this["ENV_SETTING_OUTPUTGUID_CLASS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTGUID_ATTRIBUTE {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTGUID_ATTRIBUTE"]));
            }
            set {
                this["ENV_SETTING_OUTPUTGUID_ATTRIBUTE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTGUID_METHOD {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTGUID_METHOD"]));
            }
            set {
                this["ENV_SETTING_OUTPUTGUID_METHOD"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTGUID_DIAGRAM {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTGUID_DIAGRAM"]));
            }
            set {
                this["ENV_SETTING_OUTPUTGUID_DIAGRAM"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTGUID_DIAGRAMPKG {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTGUID_DIAGRAMPKG"]));
            }
            set {
                this["ENV_SETTING_OUTPUTGUID_DIAGRAMPKG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTSRCFILENAME {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTSRCFILENAME"]));
            }
            set {
                this["ENV_SETTING_OUTPUTSRCFILENAME"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ENV_SETTING_OUTPUTSRCFILENAME_LOCALPATH {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTSRCFILENAME_LOCALPATH"]));
            }
            set {
                this["ENV_SETTING_OUTPUTSRCFILENAME_LOCALPATH"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_OUTPUTDIAGRAMTYPE {
            get {
                return ((bool)(this["ENV_SETTING_OUTPUTDIAGRAMTYPE"]));
            }
            set {
                this["ENV_SETTING_OUTPUTDIAGRAMTYPE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_DIAGRAMNAMEINCLUDEELEMNT {
            get {
                return ((bool)(this["ENV_SETTING_DIAGRAMNAMEINCLUDEELEMNT"]));
            }
            set {
                this["ENV_SETTING_DIAGRAMNAMEINCLUDEELEMNT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".")]
        public string ENV_SETTING_DIAGRAM_PKGDELIMITER {
            get {
                return ((string)(this["ENV_SETTING_DIAGRAM_PKGDELIMITER"]));
            }
            set {
                this["ENV_SETTING_DIAGRAM_PKGDELIMITER"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".")]
        public string ENV_SETTING_DIAGRAM_ELMENTDELIMITER {
            get {
                return ((string)(this["ENV_SETTING_DIAGRAM_ELMENTDELIMITER"]));
            }
            set {
                this["ENV_SETTING_DIAGRAM_ELMENTDELIMITER"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{1}{0}")]
        public string ENV_SETTING_CLIPBOARD_GUID_FORMAT {
            get {
                return ((string)(this["ENV_SETTING_CLIPBOARD_GUID_FORMAT"]));
            }
            set {
                this["ENV_SETTING_CLIPBOARD_GUID_FORMAT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE {
            get {
                return ((bool)(this["ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE"]));
            }
            set {
                this["ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE_TAILE {
            get {
                return ((bool)(this["ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE_TAILE"]));
            }
            set {
                this["ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE_TAILE"] = value;
            }
        }
    }
}
