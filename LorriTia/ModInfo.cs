/*
 * Static registry filled once at load by Initialize. It holds the mod's name and id taken from
 * assembly attributes, the configuration instance and the screen manager that the Harmony patches
 * use.
 */
using System;
using System.Reflection;
using LorriTia.FirstPass;

namespace LorriTia
{
    public class ModInfo
    {
        public static string Name { get; private set; }
        public static string Id { get; private set; }
        public static IModScreenManager ScreenManager { get; private set; }
        public static IConfiguration Settings { get; private set; }
        /// <summary>
        /// Defaults to true while Settings is still null, that is, before Initialize runs.
        /// </summary>
        public static bool ConsoleEnabled => Settings?.ConsoleEnabled ?? true;

        public static string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static void Initialize<T>(Action configButtons) where T : IConfiguration, new()
        {
            Name = ((AssemblyTitleAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title;
            // The id comes from the assembly's configuration attribute. The mods-screen postfix
            // compares it with each mod's label id.
            Id = ((AssemblyConfigurationAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyConfigurationAttribute), false)).Configuration;
            Settings = Configuration<T>.Instance;
            ScreenManager = new ModScreenManager<T>(configButtons);
            Logger.Start($"Version: {Version} initialized");
        }

        /// <summary>
        /// Needs Initialize to have run first; until then Settings is null.
        /// </summary>
        public static void ApplyConfiguration()
        {
            Settings.Apply();
        }
    }
}
