using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.Decklink;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;
using Welvanix.DisplayLink.Interfaces.Matrox;
using Welvanix.DisplayLink.Interfaces.NdiVirtual;

namespace Welvanix.DisplayLink.CentralCore
{
    /// <summary>
    /// Finds the plug-ins among the assemblies beside the program: those that build on the
    /// Interfaces library. Each plug-in class carries a ModuleName, under which it is registered.
    /// </summary>
    public static class PluginLoader
    {
        /// <summary>
        /// Creates and adds each input module. A licensed module is added only when the licence
        /// features hold its name; one that cannot be created is left out.
        /// </summary>
        public static void GetAllInputs(Dictionary<string, IDataInput> inputs, IEnumerable<string> licenseFeatures)
        {
            foreach (Type type in PluginTypes(typeof(IDataInput)))
            {
                var moduleName = type.GetCustomAttribute<ModuleNameAttribute>();
                if (moduleName == null)
                    continue;
                if (moduleName.IsLicensed && (licenseFeatures == null || !licenseFeatures.Contains(moduleName.Name)))
                    continue;
                var input = Create<IDataInput>(type);
                if (input != null)
                    inputs.Add(moduleName.Name, input);
            }
        }

        /// <summary>
        /// Reads each output module's static facts into the table. A licensed output is left out
        /// in demo mode. Its assembly stays loaded, so ActivateGraphicsOutput finds it.
        /// </summary>
        public static void GetAllOutputs(Dictionary<string, GraphicalOutputInfo> outputs, bool demoMode)
        {
            foreach (Type type in PluginTypes(typeof(IGraphicsOutput)))
            {
                var moduleName = type.GetCustomAttribute<ModuleNameAttribute>();
                if (moduleName == null || (moduleName.IsLicensed && demoMode))
                    continue;
                outputs[moduleName.Name] = new GraphicalOutputInfo
                {
                    ModuleName = type.Assembly.ManifestModule.Name,
                    ModuleTypeName = type.Name,
                    SupportedOutputColors = StaticValue(type, "SupportedOutputColors", new Dictionary<string, OutputColor>()),
                    CanBePositioned = StaticValue(type, "CanBePositioned", false),
                    DuplicationRestriction = StaticValue<string>(type, "DuplicationRestriction", null),
                };
            }
        }

        public static IMatrox GetMatrox()
        {
            return PluginTypes(typeof(IMatrox)).Select(Create<IMatrox>).FirstOrDefault(p => p != null);
        }

        public static IDeckLinkVideo GetDeckLink()
        {
            return PluginTypes(typeof(IDeckLinkVideo)).Select(Create<IDeckLinkVideo>).FirstOrDefault(p => p != null);
        }

        public static INdiVirtual GetNdiVideo()
        {
            return PluginTypes(typeof(INdiVirtual)).Select(Create<INdiVirtual>).FirstOrDefault(p => p != null);
        }

        private static T Create<T>(Type type) where T : class
        {
            try
            {
                // A class whose static constructor refuses is left out before any instance exists,
                // so no finalizer runs on a half-made module.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                return Activator.CreateInstance(type, true) as T;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static T StaticValue<T>(Type type, string name, T defaultValue)
        {
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
            return property != null && property.GetValue(null) is T value ? value : defaultValue;
        }

        /// <summary>
        /// The concrete classes of the plug-in assemblies that implement the interface.
        /// </summary>
        private static IEnumerable<Type> PluginTypes(Type pluginInterface)
        {
            string interfacesName = pluginInterface.Assembly.GetName().Name;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    if (AssemblyName.GetAssemblyName(file).Name == interfacesName)
                        continue;
                    assembly = Assembly.LoadFrom(file);
                    if (!assembly.GetReferencedAssemblies().Any(a => a.Name == interfacesName))
                        continue;
                }
                catch (Exception)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                    if (type.IsClass && !type.IsAbstract && pluginInterface.IsAssignableFrom(type))
                        yield return type;
            }
        }
    }
}
