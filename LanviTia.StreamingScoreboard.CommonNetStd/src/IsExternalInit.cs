namespace System.Runtime.CompilerServices
{
    /// <summary>Lets the compiler emit init accessors (records) on net48.</summary>
    internal static class IsExternalInit
    {
    }
}
