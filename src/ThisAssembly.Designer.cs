/// <summary>
/// Provides access to the assembly information.
/// </summary>
internal sealed class ThisAssembly
{
    private ThisAssembly()
    {

    }

    internal const string AssemblyName = "Ralsatra.ApplicationFramework";
    internal const string AssemblyVersion = "1.1.1.0";
    internal const string BuildVersion = "1.1.1.354";
    internal const string RevisionVersion = "1.1.1.605";
    internal const string AssemblyCompany = "RALSATRA GmbH, Example City";
    internal const string AssemblyProduct = "RALSATRA Application Framework for RGAM 2.0";
    internal const string AssemblyCopyright = "Copyright © 2012 RALSATRA GmbH, Example City";
    internal const string AssemblyTrademark = "";
    internal const string AssemblyCulture = "";
    internal const string AssemblyConfiguration = "";
    internal const string AssemblyDescription = "";
    internal const string BuildDate = "Tue Nov 15 14:53:37 CET 2011";
    internal const string BuildNumber = "354";
    internal const string BuildTimestamp = "2011/11/15 14:08:11";
    internal const string RevisionNumber = "605";
}
