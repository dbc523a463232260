namespace CWSInstaller
{

    public enum AllowedOperation
    {
        /// <summary>
        /// Zero is None, so an unset value permits no operation.
        /// </summary>
        None = 0,
        Install = 1,
        Upgrade = 2,
        Reinstall = 3,
        /// <summary>
        /// The installed version is newer than the bundled one: nothing is offered.
        /// </summary>
        FailNewerVersion = 4
    }


    public enum enm_Firewall_Protocol
    {
        TCP = 1,
        UDP = 2,
        ALL = 3
    }

}
