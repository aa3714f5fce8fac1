using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection;

namespace NishikiBracken
{
    public class ModConfig
    {
        public ConfigEntry<bool> configEnableMajima;

        // read config file and define settings name and description as well as default value
        public ModConfig(ConfigFile cfg)
        {
            // Turns off automatic saving while entries are bound, so the file is written only
            // once, by the Save call below.
            cfg.SaveOnConfigSet = false;

            configEnableMajima = cfg.Bind("General", "UseMajimaSong", true, "Replace Jester sounds with Majima's 24 Hour Cinderella");

            // Clears keys that are in the file but not bound here before saving, so settings that
            // no longer exist are removed from the file.
            ClearOrphanedEntries(cfg);
            cfg.Save();

            cfg.SaveOnConfigSet = true;
        }

        // Make config remove values not in use.
        static void ClearOrphanedEntries(ConfigFile cfg)
        {
            // OrphanedEntries is not public, so it is reached through reflection; this fails if
            // ConfigFile stops having that property.
            PropertyInfo orphanedEntriesProp = AccessTools.Property(typeof(ConfigFile), "OrphanedEntries");
            Dictionary<ConfigDefinition, string> orphanedEntries = (Dictionary<ConfigDefinition, string>)orphanedEntriesProp.GetValue(cfg); //Get orphaned values
            orphanedEntries.Clear(); //Clear orphaned values
        }
    }
}
