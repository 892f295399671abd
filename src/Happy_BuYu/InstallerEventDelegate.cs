namespace Happy_BuYu
{
    /// <summary>
    /// Callbacks of the installer: the alert answer, download progress, completion and failure.
    /// </summary>
    public class InstallerEventDelegate
    {
        public delegate void AlertCallBack(int type);
        public delegate void LoadProgress(float percent, string tips);
        public delegate void LoadCompeted();
        public delegate void LoadError(string msg);
    }

    /// <summary>
    /// Launch states of the installer.
    /// </summary>
    public enum LaunchState
    {
        Verify,
        ResUpdate,
    }
}
