/*
 * Configuration model for the mod, implementing IConfiguration. It holds a console switch, a
 * config-visibility flag, a background flag, an update period in milliseconds, and a list of
 * favorite resource names. The setter keeps the update period inside a fixed range.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using LorriTia.FirstPass;
using UnityEngine;

namespace LorriTia.FavoriteResources
{
    public class Settings : IConfiguration
    {
        /// <summary>
        /// period of update(in milliseconds)
        /// </summary>
        private int _updateRate;

        /// <summary>
        /// Read by ModInfo.ConsoleEnabled once settings exist.
        /// </summary>
        public bool ConsoleEnabled { get; set; } = true;

        /// <summary>
        /// Getter-only, so nothing outside the initializer sets it. ModScreenManager.ShowConfig
        /// reads it to decide whether the mods screen gets a settings button.
        /// </summary>
        public bool ShowConfig { get; } = true;

        public bool ShowBackground { get; set; }

        public int UpdateRate
        {
            get { return _updateRate; }
            // Clamps to 50–5000; for example, 20 is stored as 50 and 9000 as 5000.
            set
            {
                if (value < 50)
                    value = 50;
                else if (value > 5000)
                    value = 5000;

                _updateRate = value;
            }
        }

        public List<string> FavoriteResources { get; set; } = new List<string>();

        public void InitializeDefaultValues()
        {
            UpdateRate = 1000;
            ShowBackground = false;
        }

        public void Apply()
        {
        }
    }
}
