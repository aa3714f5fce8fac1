// Plain stand-in for the game's own types, in the global namespace as the game has them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

// A namespace shows in another assembly only while it holds a type; nothing uses this one.
namespace GameNetcodeStuff
{
    internal class NamespaceMarker
    {
    }
}

public class FlowermanAI : MonoBehaviour
{
    public bool isEnemyDead;
    public AudioClip dieSFX;
    public AudioSource creatureAngerVoice;

    public void Start()
    {
    }
}

public class JesterAI : MonoBehaviour
{
    public AudioClip screamingSFX;
    public AudioClip popUpSFX;
    public AudioClip popGoesTheWeaselTheme;

    public void Start()
    {
    }
}

public class StartOfRound : MonoBehaviour
{
    public static StartOfRound Instance { get; private set; }
    public int randomMapSeed;
    public float timeSinceRoundStarted;

    private void Awake()
    {
        Instance = this;
    }
}

public class ScanNodeProperties : MonoBehaviour
{
    public string headerText;
}

public class Terminal : MonoBehaviour
{
    public List<TerminalNode> enemyFiles = new List<TerminalNode>();
    public TerminalNodesList terminalNodes = new TerminalNodesList();

    public void Start()
    {
    }
}

public class TerminalNodesList : Object
{
    public TerminalKeyword[] allKeywords = new TerminalKeyword[0];
}

public class TerminalNode : Object
{
    public string creatureName;
    public string displayText;
    public VideoClip displayVideo;
}

public class TerminalKeyword : Object
{
    public string word;
}
