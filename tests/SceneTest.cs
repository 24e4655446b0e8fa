using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test starts on a new scene with no PlayerPrefs, as the example builds it
public abstract class SceneTest
{
    /// <summary>
    /// Deleting prefs before building makes every test begin as a first launch.
    /// </summary>
    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Scene.build();
    }

    // runs the example's commands and returns what they printed
    protected static string run(params string[] commands)
    {
        // The old writer is restored even if a command throws, so later tests keep printing to the
        // real console.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands) Scene.run(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static bool visible(string name) => Resources.FindObjectsOfTypeAll<GameObject>().Any(go => go.name == name && go.activeInHierarchy);

    /// <summary>
    /// The '@' cells and the newline match the text Render gives before "@ ball".
    /// </summary>
    protected static string unpaintedBoard(int level) => LevelManager.instance.levelList[level].Trim().Replace('o', '@') + "\n";

    protected static string board => TextView.Render().Split("@ ball")[0];
}
