/*
 * After the terminal starts, rewrites its bestiary entries so the Bracken entry and, when enabled,
 * the Jester entry show new names, text and video clips and answer to new keywords. Entries and
 * keywords are found by object name and then edited in place through their indexes.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine.Video;

namespace NishikiBracken.Patches
{
    internal class NishikiPatches
    {
        [HarmonyPatch(typeof(Terminal), "Start")]
        [HarmonyPostfix]
        public static void EditTerminal(Terminal __instance)
        {
            // FindIndex returns -1 when no element matches, and the indexing below then throws, so
            // these entry names must exist in the terminal's lists.
            int enemyFileIndex = __instance.enemyFiles.FindIndex(e => e.name == "BrackenFile");
            // The keyword array is copied to a list only to search it; the edit below goes to the
            // array itself at the found index.
            int enemyKeywordIndex = __instance.terminalNodes.allKeywords.ToList().FindIndex(e => e.name == "Bracken");

            __instance.enemyFiles[enemyFileIndex].creatureName = "Akira Nishikiyama";
            __instance.enemyFiles[enemyFileIndex].displayText = "Ten years in the joint\nmade you a fucking\nPUSSY!\n\n";
            // Loaded from the Nishiki bundle, which Awake loads before patching.
            __instance.enemyFiles[enemyFileIndex].displayVideo = NishikiBracken.NishikiAssets.LoadAsset<VideoClip>("nishikismoke");
            // Only the keyword's word changes; the keyword object keeps its name, so a later
            // search for Bracken still finds it.
            __instance.terminalNodes.allKeywords[enemyKeywordIndex].word = "nishiki";

            // Gated on the same setting that decides whether Awake loads the Majima bundle, so the
            // video below is only requested when that setting is on.
            if (NishikiBracken.ModConfig.configEnableMajima.Value)
            {
                int enemyFileIndexJester = __instance.enemyFiles.FindIndex(e => e.name == "JesterFile");
                int enemyKeywordIndexJester = __instance.terminalNodes.allKeywords.ToList().FindIndex(e => e.name == "Jester");

                __instance.enemyFiles[enemyFileIndexJester].creatureName = "Goro Majima";
                // Each line ends in \n and a doubled \n leaves a blank line between verses, which
                // the terminal shows as written.
                __instance.enemyFiles[enemyFileIndexJester].displayText =
                    "Sunao ni I LOVE YOU! todokeyou\n" +
                    "kitto YOU LOVE ME! tsutawaru sa\n" +
                    "Kimi ni niau GLASS no kutsu wo sagasou\n\n" +
                    "Futari de STEP & GO! itsu made mo\n" +
                    "Shin'ya juuni-ji wo sugitatte\n" +
                    "bokura no LOVE MAGIC wa\n" +
                    "toke wa shinai\n\n" +
                    "Oide meshimase ohime-sama\n" +
                    "Doku no ringo wo tabete nemucchai sou na\n" +
                    "Sunao sugiru kimi ga totemo itoshii\n\n" +
                    "Atarimae ＝ (iko) takaramono sa\n" +
                    "Chikyuu wa mawari hi wa nobori\n" +
                    "Kimi wa hohoemu\n\n" +
                    "Sunao ni I LOVE YOU! todokeyou\n" +
                    "Kitto YOU LOVE ME! tsutawaru sa\n" +
                    "Kimi ni niau GLASS no kutsu wo sagasou\n" +
                    "The in-game version of \"24-hour Cinderella\" omits the following lyrics. The following are the lyrics to the full version of the song. They are unofficial, but are written to match the established style.\n\n" +
                    "Futari de STEP & GO! itsu made mo\n" +
                    "Shin'ya juuni-ji wo sugitatte\n" +
                    "Bokura no LOVE MAGIC wa\n" +
                    "Toke wa shinai\n\n" +
                    "Iji no warui mama haha ni mo\n" +
                    "Kyuu na ame ni mo samishii yoru ni mo\n" +
                    "Hekotarenai kimi ga yahari itoshii\n\n" +
                    "Tooku hanarete aenai hi wa\n" +
                    "Hoshi ni negatte yume de aou\n" +
                    "Asu wa HALLELUJAH\n\n" +
                    "Isshou I LOVE YOU! kawaranai\n" +
                    "Sou sa YOU LOVE ME! eien sa\n" +
                    "Kimi ni niau daiya no RING watasou\n\n" +
                    "Kore kara nanzenkai tsumazuite\n" +
                    "Sara ni nanmankai koronde mo\n" +
                    "Kimi no GLASS no kutsu wa nuge wa shinai\n\n" +
                    "\"Minna! notteru?\n" +
                    "konkai no Goro, nanka aidoru!\n" +
                    "sou! GROUP de wa... Majima JINGI!!\"\n\n" +
                    "Atarimae ＝ (iko) takaramono sa\n" +
                    "Chikyuu wa mawari hi wa nobori\n" +
                    "Kimi wa hohoemu\n\n" +
                    "Sunao ni I LOVE YOU! todokeyou\n" +
                    "Kitto YOU LOVE ME! tsutawaru sa\n" +
                    "Kimi ni niau GLASS no kutsu wo sagasou\n\n";
                // This video comes from the Majima bundle, not the Nishiki one.
                __instance.enemyFiles[enemyFileIndexJester].displayVideo = NishikiBracken.MajimaAssets.LoadAsset<VideoClip>("cinderellaVideo");
                // Same rule as the Bracken entry: a missing Jester keyword gives -1 and this line
                // throws.
                __instance.terminalNodes.allKeywords[enemyKeywordIndexJester].word = "majima";
            }
        }
    }
}
