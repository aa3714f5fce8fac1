/*
 * Tests the plug-in end to end. Each test reloads it through Load, which removes the previous
 * patches, clears the sound-tool candidates and rewrites the config file, and then builds a round
 * through the example host and runs one frame. Load has to come before StartRound so that the
 * patches are in place when each Start runs. The assertions then read the game objects,
 * SoundTool.ReplacedClips and the config file on disk. The Harmony instance, the candidate
 * registry, the PlayerLoop list and the config path are all shared static state, which is why the
 * tests must not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using LCSoundTool;
using UnityEngine;
using Xunit;

namespace NishikiBracken.Tests
{
    /// <summary>
    /// Each test loads the plug-in afresh, as the loader does, and starts a round through the example host.
    /// One class, so the tests run one at a time in the one process.
    /// </summary>
    public class JobTests
    {
        private const string ConfigPath = "BepInEx/config/NishikiBracken.cfg";
        /// <summary>
        /// This is the folder that holds the plug-in's assembly, and it is where Load looks for the
        /// bundle files it hides.
        /// </summary>
        private static readonly string PluginDir = Path.GetDirectoryName(typeof(NishikiBracken).Assembly.Location)!;

        /// <summary>
        /// Undoes the last load's patches, writes the config file (or none), hides a bundle if asked,
        /// then loads the plug-in and gives what it logged.
        /// </summary>
        private static string Load(string? config = null, string? missingBundle = null)
        {
            // Only unpatches when an earlier Load in this process left a Harmony instance; before
            // the first load it is null.
            if (NishikiBracken.Harmony != null)
                NishikiBracken.Unpatch();
            // ReplaceAudioClip appends to any list already there, so without this clear, later
            // loads would pile up candidates and the exact list assertions would fail.
            SoundTool.ReplacedClips.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
            // File.Delete does nothing when the file is absent. Deleting it means a load with
            // config null starts from the defaults.
            File.Delete(ConfigPath);
            if (config != null)
                File.WriteAllText(ConfigPath, config);
            // Nothing is moved unless a bundle name is given, so the "none" path is never touched.
            string bundle = Path.Combine(PluginDir, missingBundle ?? "none");
            if (missingBundle != null)
                File.Move(bundle, bundle + ".hidden");
            // ManualLogSource writes to Console, so standard output is redirected during the load
            // to capture the plug-in's log.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Host.LoadPlugin();
            }
            finally
            {
                // The finally restores the console and puts the hidden bundle back even if loading
                // throws, so the next test still finds the bundle.
                Console.SetOut(console);
                if (missingBundle != null)
                    File.Move(bundle + ".hidden", bundle);
            }
            return log.ToString();
        }

        /// <summary>
        /// The default seed of 1234 is the one the Bracken clip assertions below are written for.
        /// </summary>
        private static (Terminal Terminal, FlowermanAI Bracken, JesterAI Jester) StartRound(int mapSeed = 1234)
        {
            Terminal terminal = Host.StartRound(mapSeed);
            FlowermanAI bracken = Host.SpawnBracken();
            JesterAI jester = Host.SpawnJester();
            PlayerLoop.RunFrame();
            return (terminal, bracken, jester);
        }

        [Fact]
        public void Loading_PatchesAndLogsThatItHasLoaded()
        {
            string log = Load();

            Assert.Contains("[Info   :NishikiBracken] NishikiBracken v1.0.0 has loaded!", log);
            // The names are sorted so the check does not depend on the order in which Harmony
            // reports the patched methods.
            Assert.Equal(new[] { "FlowermanAI.Start", "JesterAI.Start", "Terminal.Start" },
                NishikiBracken.Harmony!.GetPatchedMethods().Select(m => $"{m.DeclaringType!.Name}.{m.Name}").OrderBy(n => n));
        }

        [Theory]
        [InlineData("nishikibracken", "Failed to load nishiki")]
        [InlineData("majimajester", "Failed to load majima")]
        public void Loading_MissingBundle_LogsAndPatchesNothing(string bundle, string error)
        {
            string log = Load(missingBundle: bundle);
            // A round is still started, to show that the Bracken, the Jester and the terminal stay
            // as the host made them.
            var (terminal, bracken, jester) = StartRound();

            Assert.Contains($"[Error  :NishikiBracken] {error}", log);
            Assert.DoesNotContain("has loaded", log);
            Assert.Null(bracken.GetComponent<NishikiController>());
            Assert.Null(jester.GetComponent<MajimaController>());
            Assert.Equal("Bracken", terminal.enemyFiles[0].creatureName);
        }

        [Fact]
        public void Setting_DefaultsToOnAndIsWrittenToTheFile()
        {
            Load();

            Assert.True(NishikiBracken.ModConfig.configEnableMajima.Value);
            Assert.Contains("[General]", File.ReadAllText(ConfigPath));
            Assert.Contains("UseMajimaSong = True", File.ReadAllText(ConfigPath));
        }

        [Fact]
        public void Setting_OffInTheFile_LeavesTheJesterAndDropsUnboundKeys()
        {
            // The file holds the setting turned off, a key nothing binds, a comment line and a
            // whole section nothing binds. After loading, only the bound key may remain.
            Load("[General]\nUseMajimaSong = false\nOldSetting = 1\n# comment\n[Old]\nGone = x\n");
            var (terminal, _, jester) = StartRound();

            Assert.Null(jester.GetComponent<MajimaController>());
            Assert.Equal(("Jester", "Jester entry", "jester"), (terminal.enemyFiles[1].creatureName, terminal.enemyFiles[1].displayText, terminal.terminalNodes.allKeywords[1].word));
            string file = File.ReadAllText(ConfigPath);
            // "False" in the rewritten file shows that "false" was parsed from the file, not
            // replaced by the default, and then saved again.
            Assert.Contains("UseMajimaSong = False", file);
            Assert.DoesNotContain("OldSetting", file);
            Assert.DoesNotContain("Gone", file);
        }

        [Fact]
        public void Bracken_BecomesNishiki()
        {
            Load();
            var (_, bracken, _) = StartRound(1234);

            Assert.NotNull(bracken.GetComponent<NishikiController>());
            Assert.False(bracken.transform.Find("FlowermanModel").GetComponent<Renderer>().enabled);
            Assert.NotNull(bracken.transform.Find("PS2 Nishiki"));
            Assert.Equal("NishikiChase1", bracken.creatureAngerVoice.clip.name);
            Assert.Equal("NotYet", bracken.dieSFX.name);
            Assert.Equal(new[] { "BetterThanMe", "PrisonBitch" }, SoundTool.ReplacedClips["Found1"].Select(c => c.name));
            Assert.Equal(new[] { "TENYEARSINTHEJOINT", "EvilLaugh", "StayDown", "HowYouLikeThis" }, SoundTool.ReplacedClips["CrackNeck"].Select(c => c.name));
            Assert.Equal("Akira Nishikiyama", bracken.GetComponentInChildren<ScanNodeProperties>().headerText);
        }

        [Fact]
        public void Bracken_VariantFollowsTheRoundTimeInTensOfSeconds()
        {
            Load();
            Host.StartRound(1234);
            // Instance was set by StartOfRound's Awake inside Host.StartRound. Setting the time
            // before the frame means the Bracken's Start sees 14 seconds.
            StartOfRound.Instance.timeSinceRoundStarted = 14;
            FlowermanAI bracken = Host.SpawnBracken();
            PlayerLoop.RunFrame();

            // 14 s rounds to 10, so the variant is seed 1244's, not seed 1234's.
            Assert.Equal(("NishikiChase2", "NishikiHurt"), (bracken.creatureAngerVoice.clip.name, bracken.dieSFX.name));
        }

        [Fact]
        public void Death_LaysTheModelDownOnce()
        {
            Load();
            var (_, bracken, _) = StartRound();
            Transform nishiki = bracken.transform.Find("PS2 Nishiki");
            // An extra frame while the Bracken is alive checks that Update leaves the model
            // upright.
            PlayerLoop.RunFrame();
            Assert.Equal(0f, nishiki.rotation.eulerAngles.x);

            bracken.isEnemyDead = true;
            PlayerLoop.RunFrame();
            Assert.Equal(-90f, nishiki.rotation.eulerAngles.x);

            // Stands the model back up and runs another frame, to check that the death is handled
            // only once and is not reapplied on every frame.
            nishiki.rotation = Quaternion.Euler(0f, 0f, 0f);
            PlayerLoop.RunFrame();
            Assert.Equal(0f, nishiki.rotation.eulerAngles.x);
        }

        [Fact]
        public void Jester_BecomesMajima()
        {
            Load();
            var (_, _, jester) = StartRound();

            Assert.NotNull(jester.GetComponent<MajimaController>());
            Assert.Equal(("cinderellaVocals", "majimaLaugh", "cinderellaVocalless"), (jester.screamingSFX.name, jester.popUpSFX.name, jester.popGoesTheWeaselTheme.name));
            Assert.Equal("Goro Majima", jester.GetComponentInChildren<ScanNodeProperties>().headerText);
        }

        [Fact]
        public void Terminal_ShowsNishikiAndMajima()
        {
            Load();
            var (terminal, _, _) = StartRound();
            // The indexes follow the order in which Host.StartRound adds the files: the Bracken
            // first, then the Jester.
            TerminalNode bracken = terminal.enemyFiles[0];
            TerminalNode jester = terminal.enemyFiles[1];

            Assert.Equal(("Akira Nishikiyama", "nishikismoke", "nishiki"), (bracken.creatureName, bracken.displayVideo.name, terminal.terminalNodes.allKeywords[0].word));
            Assert.StartsWith("Ten years in the joint", bracken.displayText);
            Assert.Equal(("Goro Majima", "cinderellaVideo", "majima"), (jester.creatureName, jester.displayVideo.name, terminal.terminalNodes.allKeywords[1].word));
            Assert.StartsWith("Sunao ni I LOVE YOU!", jester.displayText);
        }
    }
}
