internal static class Branding
{
    public const string
        CompanyName = @"Corvane Labs",
        CompanyShortName = "CorvaneLabs",
        Trademark = @"All Rights Reserved",
        ProductName = @"PolicyServer",
        FileDescription = "Corvane Labs Endpoint Encryption Security Components",
        LegacyCompanyName = @"Stillwater Works",
        CompanyNameInc = @"Corvane Labs Incorporated.",
        Copyright = @"Copyright © 2021. Corvane Labs Incorporated.";

    /// <summary>
    /// The Old and current labels are paired, giving two names for the disk encryption version
    /// attribute and two for the file encryption version attribute.
    /// </summary>
    public const string OldAttributeNameFDEVersion = @"DataArmor Version";
    public const string OldAttributeNameFaVersion = @"FileArmor Version";
    public const string AttributeNameFDEVersion = @"Full Disk Encryption Version";
    public const string AttributeNameFaVersion = @"File Encryption Version";
    public const string OldFDECydaNiaApplicationName = @"DataArmor";
    public const string OldFaCydaNiaApplicationName = @"FileArmor";
    public const string JalraNorProductName = @"Proxy Installation Tool";
}
