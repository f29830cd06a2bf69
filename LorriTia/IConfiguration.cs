/*
 * Contract for a mod settings object that can reset its defaults and apply itself.
 */
namespace LorriTia
{
    public interface IConfiguration
    {
        bool ConsoleEnabled { get; set; }
        bool ShowConfig { get; }

        void InitializeDefaultValues();
        void Apply();
    }
}
