namespace QuaneFen.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the tray's pictures.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuaneFen.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap Upload {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Upload", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Disable {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Disable", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Enable {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Enable", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Preferences {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Preferences", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Update {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Update", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Info {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Info", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Quit {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Quit", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Service {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Service", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Neutral {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Neutral", resourceCulture)));
            }
        }
        
        internal static global::System.Drawing.Bitmap Process {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Process", resourceCulture)));
            }
        }
    }
}
