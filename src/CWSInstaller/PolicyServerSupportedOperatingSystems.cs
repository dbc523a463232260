/*
 * Lists operating system levels: Unsupported is 0, then Win2000 is 1, rising to Win7 at 4.
 */
namespace CWSInstaller
{
    #region PolicyServerSupportedOperatingSystems enum

    public enum PolicyServerSupportedOperatingSystems
    {
        Unsupported = 0,
        Win2000,
        Win2003,
        Win2008,
        Win7,
    }

    #endregion
}
