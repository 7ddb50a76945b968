namespace MelnoLia.Settings {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class DML : global::System.Configuration.ApplicationSettingsBase {
        
        private static DML defaultInstance = ((DML)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new DML())));
        
        public static DML Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.00:00:00")]
        public global::System.TimeSpan ParameterMaxAge {
            get {
                return ((global::System.TimeSpan)(this["ParameterMaxAge"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DoGetAfterSet {
            get {
                return ((bool)(this["DoGetAfterSet"]));
            }
        }

        /// <summary>
        /// Max value for profile version number.  
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9")]
        public int ProfileVersionMaxValue {
            get {
                return ((int)(this["ProfileVersionMaxValue"]));
            }
        }

        /// <summary>
        /// Max value for profile number.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("999")]
        public int ProfileNumberMaxValue {
            get {
                return ((int)(this["ProfileNumberMaxValue"]));
            }
        }

        /// <summary>
        /// The maximum length of a parameter name.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("255")]
        public int ParameterNameMaxLength {
            get {
                return ((int)(this["ParameterNameMaxLength"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"\\192.168.2.7\update\Packages")]
        [global::System.Configuration.SettingsDescriptionAttribute("A path to a folder where the packages should be stored.")]
        public string RepositoryPath {
            get {
                return ((string)(this["RepositoryPath"]));
            }
        }
    }
}
