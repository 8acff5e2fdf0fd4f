using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is one scene for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scene for each test and keeps what it prints.</summary>
public abstract class SceneTest {

    private readonly StringWriter _printed = new StringWriter();

    protected SceneTest() {
        System.Console.SetOut(_printed);
        UnityEngine.Random.seed = 5;
        Example.LoadScene();
        Host.Frame(0.02f);
    }

    protected static MapManager Map { get { return MapManager.Instance; } }
    protected static SanityManager Sanity { get { return SanityManager.Instance; } }
    protected static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
    protected static AI Creature { get { return GameObject.FindGameObjectWithTag("Creature").GetComponent<AI>(); } }

    /// <summary>Runs frames of 0.02 s for that many seconds.</summary>
    protected static void Run(float seconds) {
        for (int i = 0; i < System.Math.Round(seconds / 0.02f); i++)
            Host.Frame(0.02f);
    }

    /// <summary>How many printed lines hold the text.</summary>
    protected int Printed(string text) {
        return _printed.ToString().Split('\n').Count(line => line.Contains(text));
    }

    protected static void Scare(SanityManager.ScareType scare, int times = 1) {
        for (int i = 0; i < times; i++)
            Sanity.ScareCharacter(scare);
    }

    protected static GameObject Place(string block, Vector3 position) {
        GameObject prefab = Map.normalBlocks.Single(b => b.name == block);
        GameObject placed = Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
        placed.name = block;
        return placed;
    }

    /// <summary>Draws blocks for normal anchors, removing each as the maze does, and tells if the block came.</summary>
    protected static bool Offers(string block, int draws) {
        bool offered = false;
        for (int i = 0; i < draws; i++) {
            string name = Map.GetRandomPrefab(TriggerManager.BlockAnchorType.Normal).name;
            offered |= name == block;
            Map.RemoveBlock(name);
        }
        return offered;
    }

    protected static string GlowsticksRoom { get { return Map.KeysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom"; } }
}
