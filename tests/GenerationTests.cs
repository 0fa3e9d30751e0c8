/*
 * Drives the ghost track through whole generations. The first test follows three generation-0
 * ghosts until all are gone, then checks the pooled sample count and the respawn. The second feeds
 * hand-made rows to the two training calls and checks their decisions.
 */
using System.Linq;
using Accord.Statistics.Models.Regression;
using UnityEngine;
using Xunit;

public class GenerationTests : SceneTest
{
    [Fact]
    public void Generation0GhostsHandInTheirSamplesAndTheNextGenerationSpawns()
    {
        Player(0, 0);
        AIController ai = Scene2.Track(3);
        Frames(1);
        int frames = 1;
        while (GameObject.FindGameObjectsWithTag("Ghost").Length > 0 && frames < 100)
        {
            Frames(1);
            frames++;
        }
        // At 0.02 s a frame, this window allows 25 to 30 frames.
        Assert.InRange(frames * Time.deltaTime, 0.5f, 0.6f);
        // Each of the 3 ghosts handed in one sample a physics step it lived, bar the last.
        Assert.Equal(1 + 3 * (frames - 2), ai.dataSizeTh);

        Frames(1);
        GameObject[] ghosts = GameObject.FindGameObjectsWithTag("Ghost");
        Assert.Equal(1, ai.GetTimesRessurect());
        Assert.Equal(3, ghosts.Length);
        Assert.All(ghosts, g => Assert.Equal(new Vector3(18.5f, -5, 0), g.transform.position));
        Assert.Equal(1, ai.dataSizeTh);
    }

    [Fact]
    public void TrainingDecidesNewRowsByTheRuleThatSeparatesTheOldOnes()
    {
        AIController ai = new GameObject("AIController").AddComponent<AIController>();
        double[][] rows = Enumerable.Range(0, 20).Select(i => new double[] { i % 3, i, 2, i % 5 }).ToArray();
        // Rows 10 to 19 have a second column above 9.5 and are labelled 1. The new rows' second
        // columns, 14, 3 and 11, are therefore expected to give true, false, true.
        LogisticRegression model = ai.DecisionThrust(rows, rows.Select(r => r[1] > 9.5 ? 1 : 0).ToArray());
        double[][] newRows = { new double[] { 0, 14, 2, 1 }, new double[] { 2, 3, 2, 4 }, new double[] { 1, 11, 2, 0 } };
        Assert.Equal(new[] { true, false, true }, model.Decide(newRows));

        // A pool whose labels are all alike, as generation 0 hands in, gives that label everywhere.
        LogisticRegression alike = ai.DecisionSteer(rows.Select(r => r.Append(1.0).ToArray()).ToArray(), new int[20]);
        Assert.All(alike.Decide(newRows.Select(r => r.Append(1.0).ToArray()).ToArray()), Assert.False);
    }
}
