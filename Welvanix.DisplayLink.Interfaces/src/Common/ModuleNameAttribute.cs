using System;

// In the namespace that encloses both the input and the output plug-ins, so both find it
// without an import.
namespace Welvanix.DisplayLink
{
    /// <summary>
    /// The name under which a plug-in is registered. A licensed module loads only when the
    /// licence features hold its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ModuleNameAttribute : Attribute
    {
        public ModuleNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsLicensed { get; set; }
    }
}
