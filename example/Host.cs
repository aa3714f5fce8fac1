// The host's part: loads the plug-in as the loader does, then starts a round as the game does.
using System;
using System.Linq;
using LCSoundTool;
using UnityEngine;

namespace Example
{
    public static class Host
    {
        /// <summary>
        /// Creates the plug-in on a GameObject, so that its Awake runs.
        /// </summary>
        public static void LoadPlugin()
        {
            // AddComponent calls the plug-in's Awake straight away through PlayerLoop.Add, so the
            // plug-in has loaded by the time this line returns; its Start waits for the next
            // PlayerLoop.RunFrame.
            new GameObject("BepInEx_Manager").AddComponent<NishikiBracken.NishikiBracken>();
        }

        /// <summary>
        /// Creates the round and its terminal; they start on the next frame.
        /// </summary>
        public static Terminal StartRound(int mapSeed)
        {
            // StartOfRound's Awake sets StartOfRound.Instance inside AddComponent, so the seed
            // goes onto the instance that is already registered, and that happens before any Start
            // runs.
            new GameObject("StartOfRound").AddComponent<StartOfRound>().randomMapSeed = mapSeed;

            Terminal terminal = new GameObject("Terminal").AddComponent<Terminal>();
            // The order matters: callers read enemyFiles[0] as the Bracken's file and
            // enemyFiles[1] as the Jester's, and allKeywords uses the same order.
            terminal.enemyFiles.Add(new TerminalNode { name = "BrackenFile", creatureName = "Bracken", displayText = "Bracken entry" });
            terminal.enemyFiles.Add(new TerminalNode { name = "JesterFile", creatureName = "Jester", displayText = "Jester entry" });
            terminal.terminalNodes.allKeywords = new[] { new TerminalKeyword { name = "Bracken", word = "bracken" }, new TerminalKeyword { name = "Jester", word = "jester" } };
            return terminal;
        }

        /// <summary>
        /// Builds a Bracken with a chase-voice AudioSource, a "FlowermanModel" child with a
        /// Renderer, and a "ScanNode" child. The tests check each of these after the first frame.
        /// </summary>
        public static FlowermanAI SpawnBracken()
        {
            GameObject bracken = new GameObject("Flowerman");
            FlowermanAI flowerman = bracken.AddComponent<FlowermanAI>();
            flowerman.creatureAngerVoice = bracken.AddComponent<AudioSource>();
            AddChild(bracken, "FlowermanModel").AddComponent<Renderer>();
            AddChild(bracken, "ScanNode").AddComponent<ScanNodeProperties>().headerText = "Bracken";
            return flowerman;
        }

        /// <summary>
        /// The Jester gets no AudioSource, because its sounds are plain clip fields. Its JesterAI
        /// is added after the scan node, so it is registered with the frame loop after that node.
        /// </summary>
        public static JesterAI SpawnJester()
        {
            GameObject jester = new GameObject("Jester");
            AddChild(jester, "ScanNode").AddComponent<ScanNodeProperties>().headerText = "Jester";
            return jester.AddComponent<JesterAI>();
        }

        /// <summary>
        /// Setting transform.parent also adds the child to the parent's children list, and that
        /// list is the only thing Transform.Find and GetComponentInChildren search.
        /// </summary>
        private static GameObject AddChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        /// <summary>
        /// Usage: dotnet run --project example -- MAP_SEED
        /// </summary>
        public static void Main(string[] args)
        {
            LoadPlugin();
            // The seed must be given as the first argument. With no argument this throws
            // IndexOutOfRangeException, and with text that is not an integer int.Parse throws
            // FormatException.
            Terminal terminal = StartRound(int.Parse(args[0]));
            FlowermanAI bracken = SpawnBracken();
            JesterAI jester = SpawnJester();
            // This one frame calls Start on every MonoBehaviour that does not have it yet, in the
            // order they were added (plug-in, round, terminal, Bracken, then Jester parts), and
            // then calls Update on all of them. The output below shows the state after that frame.
            PlayerLoop.RunFrame();

            foreach (TerminalNode file in terminal.enemyFiles)
                Console.WriteLine($"Terminal entry {file.name}: {file.creatureName}, video {file.displayVideo?.name}, text: {file.displayText.Split('\n')[0]}");
            foreach (TerminalKeyword keyword in terminal.terminalNodes.allKeywords)
                Console.WriteLine($"Terminal keyword {keyword.name}: {keyword.word}");

            // Find searches direct children only, so this gives null unless a "PS2 Nishiki" object
            // hangs directly under the Bracken; the ?. uses below rely on that.
            Transform nishiki = bracken.transform.Find("PS2 Nishiki");
            Console.WriteLine($"Bracken chase theme: {bracken.creatureAngerVoice.clip?.name}, death sound: {bracken.dieSFX?.name}");
            Console.WriteLine($"Bracken scan label: {bracken.GetComponentInChildren<ScanNodeProperties>().headerText}");
            Console.WriteLine($"Bracken model shown: {bracken.transform.Find("FlowermanModel").GetComponent<Renderer>().enabled}, new model: {nishiki?.gameObject.name}");
            // Prints one line for each original clip name, with its candidates in the order they
            // were registered.
            foreach (var (original, clips) in SoundTool.ReplacedClips)
                Console.WriteLine($"Sound tool candidates for {original}: {string.Join(", ", clips.Select(c => c.name))}");
            Console.WriteLine($"Jester scream: {jester.screamingSFX?.name}, pop-up: {jester.popUpSFX?.name}, theme: {jester.popGoesTheWeaselTheme?.name}");
            Console.WriteLine($"Jester scan label: {jester.GetComponentInChildren<ScanNodeProperties>().headerText}");

            // The Bracken is marked dead and then a second frame is run, so the death is handled
            // in Update; the tests expect the model's x angle to become -90.
            bracken.isEnemyDead = true;
            PlayerLoop.RunFrame();
            Console.WriteLine($"Dead Nishiki's rotation: {nishiki?.rotation.eulerAngles.x}, {nishiki?.rotation.eulerAngles.y}, {nishiki?.rotation.eulerAngles.z}");
        }
    }
}
