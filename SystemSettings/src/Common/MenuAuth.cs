/*
 * Composes every MEF part in the program directory, with the given config exported as
 * SystemConfig, then takes the IMenu export; with none IMenu is null, and with more than one MEF
 * throws.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using ComponentParts;

namespace SystemSettings.Common
{
    /// <summary>
    /// 菜单权限：由程序目录下的宿主登录组件提供
    /// </summary>
    public class MenuAuth
    {
        /// <summary>
        /// 登录组件，没有时为 null
        /// </summary>
        public IMenu IMenu { get; private set; }

        public void LoadMenuAuth(Dictionary<string, string> config)
        {
            CompositionContainer container = new CompositionContainer(new DirectoryCatalog(Mtd.AssemblyDirectory));
            container.ComposeExportedValue("SystemConfig", config);
            IMenu = container.GetExportedValueOrDefault<IMenu>();
        }
    }
}
