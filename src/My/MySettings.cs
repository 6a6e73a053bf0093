using System.ComponentModel;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace MODPOPORUPDT.My
{
    /// <summary>
    /// The project's settings. It has none yet; only Default is read, through My.Settings.
    /// </summary>
    [CompilerGenerated, EditorBrowsable(EditorBrowsableState.Advanced)]
    internal sealed partial class MySettings : ApplicationSettingsBase
    {
        private static MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
