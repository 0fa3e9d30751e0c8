using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in holds one scene for the whole process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty scene and runs frames as the host does.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        SceneManager.LoadScene("Test", LoadSceneMode.Single);
    }

    protected static void Frames(int n, float h = 0, float v = 0, bool pressI = false)
    {
        for (int frame = 0; frame < n; frame++)
        {
            Input.SetAxis("Horizontal", h);
            Input.SetAxis("Vertical", v);
            if (pressI && frame == 0)
            {
                Input.PressKey(KeyCode.I);
            }
            Engine.Step();
        }
    }

    protected static GameObject Player(float x, float y)
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(x, y, 0);
        return player;
    }
}
