namespace VelreLia {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the images of MLMessageBox.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MLMessageBoxIcons {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VelreLia.MLMessageBoxIcons", typeof(MLMessageBoxIcons).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap error {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("error")));
            }
        }
        
        internal static global::System.Drawing.Bitmap info {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("info")));
            }
        }
        
        internal static global::System.Drawing.Bitmap question {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("question")));
            }
        }
        
        internal static global::System.Drawing.Bitmap update {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("update")));
            }
        }
        
        internal static global::System.Drawing.Bitmap warning {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("warning")));
            }
        }
    }
}
