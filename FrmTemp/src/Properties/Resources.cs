/*
 * Gives strongly typed access to the assembly's embedded resources and to its application
 * settings.
 */
namespace FrmTemp.Properties
{
	/// <summary>
	/// A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
	    /// <summary>
	    /// Created on the first read of ResourceManager and reused afterwards.
	    /// </summary>
	    private static global::System.Resources.ResourceManager resourceMan;

	    /// <summary>
	    /// Null until Culture is assigned; within this class only the Culture property reads or
	    /// writes it.
	    /// </summary>
	    private static global::System.Globalization.CultureInfo resourceCulture;

	    internal Resources()
	    {
	    }

	    /// <summary>
	    /// Returns the cached ResourceManager instance used by this class.
	    /// </summary>
	    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	    internal static global::System.Resources.ResourceManager ResourceManager
	    {
	        get
	        {
	            if (object.ReferenceEquals(resourceMan, null))
	            {
	                // The base name must match the embedded resource name, otherwise lookups
	                // through this manager cannot find the resources.
	                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FrmTemp.Properties.Resources", typeof(Resources).Assembly);
	                resourceMan = temp;
	            }
	            return resourceMan;
	        }
	    }

	    /// <summary>
	    /// Overrides the current thread's CurrentUICulture property for all
	    /// resource lookups using this strongly typed resource class.
	    /// </summary>
	    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	    internal static global::System.Globalization.CultureInfo Culture
	    {
	        get
	        {
	            return resourceCulture;
	        }
	        set
	        {
	            resourceCulture = value;
	        }
	    }
	}
}
namespace FrmTemp.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
        /// <summary>
        /// Synchronized wraps the instance so the settings can be used from several threads; this
        /// one shared instance serves the whole process.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Returns the single instance created when the class is first used.
        /// </summary>
        public static Settings Default
        {
			get
			{
				return defaultInstance;
			}
		}

        public Settings()
        {
        }
    }
}
