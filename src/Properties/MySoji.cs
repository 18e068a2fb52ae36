/*
 * Holds application settings backed by the .NET configuration system, reached through the shared
 * Default instance, which ApplicationSettingsBase.Synchronized wraps for thread-safe access. Its
 * one setting, PrtgServer, is user-scoped, so stored values are kept per user, and it falls back
 * to the value in its DefaultSettingValue attribute when nothing is stored.
 */
namespace solvaRel.VoiceAssistant.Soji.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    internal sealed class MySoji : global::System.Configuration.ApplicationSettingsBase {
        
        private static MySoji defaultInstance = ((MySoji)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySoji())));
        
        public static MySoji Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8765/")]
        public string PrtgServer {
            get {
                return ((string)(this["PrtgServer"]));
            }
            set {
                // Assigning changes the value in memory only; it is written to the user's
                // configuration when Save is called on the instance.
                this["PrtgServer"] = value;
            }
        }
    }
}
