using Common.Util;

namespace Happy_BuYu
{
    public class FilesUseable : MonoSingleton<FilesUseable>
    {
        public void StartVerify(InstallerEventDelegate.LoadProgress progress, InstallerEventDelegate.LoadCompeted completed, InstallerEventDelegate.LoadError error)
        {
        }
    }
}
