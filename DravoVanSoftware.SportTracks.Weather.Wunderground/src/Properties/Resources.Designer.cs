namespace DravoVanSoftware.SportTracks.Weather.Wunderground.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DravoVanSoftware.SportTracks.Weather.Wunderground.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string LocationResolver_Message_LocationNotFound_Text {
            get {
                return ResourceManager.GetString("LocationResolver_Message_LocationNotFound_Text", resourceCulture);
            }
        }
        internal static string LocationResolver_Message_ServerError_Text {
            get {
                return ResourceManager.GetString("LocationResolver_Message_ServerError_Text", resourceCulture);
            }
        }
        internal static string UI_ResolveMultipleLocationsForm_labelExplanation_Text {
            get {
                return ResourceManager.GetString("UI_ResolveMultipleLocationsForm_labelExplanation_Text", resourceCulture);
            }
        }
        internal static string UI_ResolveMultipleLocationsForm_Title {
            get {
                return ResourceManager.GetString("UI_ResolveMultipleLocationsForm_Title", resourceCulture);
            }
        }
    }
}
