namespace BRASATRA.Focus.Properties {
    using System;
    
    
    /// <summary>
    ///   The program's resources (Resources.resx): ffrv, the mark of a source whose plug-in is disabled (a blank
    ///   placeholder); ffrw, the XML schema of plug-in metadata (config.xml).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("BRASATRA.Focus.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap ffrv {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ffrv");
            }
        }
        
        internal static string ffrw {
            get {
                return ResourceManager.GetString("ffrw");
            }
        }
    }
}
