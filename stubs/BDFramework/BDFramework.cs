// Stand-in for BDFramework: the platform name that names the hot-fix folder, and the namespaces
// the game imports (BDFramework, BDFramework.Event).
namespace BDFramework.Helper
{
    public static class BDUtils
    {
        /// <summary>The build's platform folder name; this stand-in builds for Android.</summary>
        public static string GetPlatformName() => "Android";
    }
}

namespace BDFramework.Event
{
    /// <summary>UIAdvPanel and UIGamePanelData import this namespace and use nothing in it.</summary>
    public interface IEventListener { }
}
