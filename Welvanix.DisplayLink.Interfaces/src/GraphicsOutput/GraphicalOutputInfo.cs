using System.Collections.Generic;

namespace Welvanix.DisplayLink.Interfaces.GraphicsOutput
{
    /// <summary>
    /// What the core knows of an output plug-in: where it is (ModuleName, a part of its assembly's
    /// module name, and ModuleTypeName, its class name) and the static facts it declares.
    /// </summary>
    public class GraphicalOutputInfo
    {
        public string ModuleName { get; set; }
        public string ModuleTypeName { get; set; }
        public Dictionary<string, OutputColor> SupportedOutputColors { get; set; } = new Dictionary<string, OutputColor>();
        public bool CanBePositioned { get; set; }
        public string DuplicationRestriction { get; set; }
    }
}
