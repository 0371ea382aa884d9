namespace BatteryStatus {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BatteryStatus.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        internal static string AboutLine1 {
            get {
                return ResourceManager.GetString("AboutLine1", resourceCulture);
            }
        }
        
        internal static string AboutLine2 {
            get {
                return ResourceManager.GetString("AboutLine2", resourceCulture);
            }
        }
        
        internal static string AboutLine3 {
            get {
                return ResourceManager.GetString("AboutLine3", resourceCulture);
            }
        }
        
        internal static string AdditionalPart1 {
            get {
                return ResourceManager.GetString("AdditionalPart1", resourceCulture);
            }
        }
        
        internal static string AdditionalPart2 {
            get {
                return ResourceManager.GetString("AdditionalPart2", resourceCulture);
            }
        }
        
        internal static string AppBarButtonText {
            get {
                return ResourceManager.GetString("AppBarButtonText", resourceCulture);
            }
        }
        
        internal static string AppBarMenuItemText {
            get {
                return ResourceManager.GetString("AppBarMenuItemText", resourceCulture);
            }
        }
        
        internal static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }
        
        internal static string BackgroundAgentsError {
            get {
                return ResourceManager.GetString("BackgroundAgentsError", resourceCulture);
            }
        }

        internal static string BatteryLongMessage {
            get {
                return ResourceManager.GetString("BatteryLongMessage", resourceCulture);
            }
        }

        internal static string BatteryShortMessage {
            get {
                return ResourceManager.GetString("BatteryShortMessage", resourceCulture);
            }
        }

        internal static string BatteryStatus {
            get {
                return ResourceManager.GetString("BatteryStatus", resourceCulture);
            }
        }
        
        internal static string BtnLockScreenSettings {
            get {
                return ResourceManager.GetString("BtnLockScreenSettings", resourceCulture);
            }
        }
        
        internal static string PhoneIsCharging {
            get {
                return ResourceManager.GetString("PhoneIsCharging", resourceCulture);
            }
        }

        internal static string PhoneIsOnBattery {
            get {
                return ResourceManager.GetString("PhoneIsOnBattery", resourceCulture);
            }
        }

        internal static string ResourceFlowDirection {
            get {
                return ResourceManager.GetString("ResourceFlowDirection", resourceCulture);
            }
        }
        
        internal static string ResourceLanguage {
            get {
                return ResourceManager.GetString("ResourceLanguage", resourceCulture);
            }
        }
        
        internal static string SampleProperty {
            get {
                return ResourceManager.GetString("SampleProperty", resourceCulture);
            }
        }
        
        internal static string UpdatedAt {
            get {
                return ResourceManager.GetString("UpdatedAt", resourceCulture);
            }
        }
    }
}
