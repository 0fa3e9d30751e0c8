/*
 * Exercises one ghost at a time on the game track, and the husband, by placing the player, moving
 * objects by hand between frames and reading fields back. Ghost spawns the track with one ghost
 * and runs a frame, so tests can find it by its tag. The ghost tests check its wall rays, chasing,
 * checkpoint bookkeeping, hand-in of samples to the AIController, death on walls and retirement
 * when stuck. The later tests check lap counting, the husband's choice of target and speed, and
 * the sprites' counter-rotation.
 */
using System;
using UnityEngine;
using Xunit;

public class GhostTests : SceneTest
{
    /// <summary>
    /// The track of the game scene with one ghost just spawned; it starts on the next frame.
    /// </summary>
    static EnemyController1 Ghost(out AIController ai)
    {
        ai = Scene2.Track(1);
        Frames(1);
        return GameObject.FindGameObjectWithTag("Ghost").GetComponent<EnemyController1>();
    }

    [Fact]
    public void RaysReadTheWallsAheadAndAtPlusAndMinus35Degrees()
    {
        Player(0, 0);
        EnemyController1 ghost = Ghost(out _);
        ghost.transform.position = new Vector3(17.5f, -5, 0);
        // At rest the velocity equals this limit: the step still stores a thrust sample.
        ghost.pod[0] = 0;
        Frames(1);
        // From 0.1 ahead of (17.5, -5): the top wall is 14.9 up, the left wall 2.5 and the block 4.5 aside.
        float sin35 = (float)Math.Sin(35 * Math.PI / 180);
        // A side ray at 35 degrees off forward meets a wall 2.5 away after 2.5 / sin 35 ≈ 4.36,
        // and the block 4.5 away after about 7.85.
        Assert.Equal(14.9f, ghost.sensorFront, 3);
        Assert.Equal(2.5f / sin35, ghost.sensorLeft, 3);
        Assert.Equal(4.5f / sin35, ghost.sensorRight, 3);

        // Far from every box, the rays hit nothing and each reads distance 0, so the three sum to
        // 0.
        ghost.transform.position = new Vector3(200, 200, 0);
        Frames(1);
        Assert.Equal(0, ghost.sensorLeft + ghost.sensorFront + ghost.sensorRight);
        Assert.True(ghost.backToCheckPoints);
        Assert.Equal(3, ghost.dataSizeTh);
    }

    [Fact]
    public void AGhostChasesThePlayerWithin5ThenHandsInAtTheNearestCheckpoint()
    {
        // The player stands 4 straight above the ghost's spawn point, (18.5, -5), so the chase is
        // upward with no sideways part.
        GameObject player = Player(18.5f, -1);
        EnemyController1 ghost = Ghost(out AIController ai);
        Frames(1);
        Assert.True(ghost.stalker);
        // 4.6 less the drag of one physics step.
        Assert.InRange(ghost.GetComponent<Rigidbody2D>().velocity.y, 4.5f, 4.6f);
        Assert.Equal(0, ghost.GetComponent<Rigidbody2D>().velocity.x, 3);

        player.transform.position = new Vector3(0, 0, 0);
        Frames(1);
        Assert.False(ghost.stalker || ghost.backToCheckPoints);
        // The seed row and the samples of the ghost's two physics steps.
        Assert.Equal(1, ghost.dataSizeTh);
        Assert.Equal(3, ai.dataSizeTh);

        // Once the player is destroyed, the ghost stops chasing.
        player.transform.position = ghost.transform.position;
        Frames(1);
        Assert.True(ghost.stalker);
        UnityEngine.Object.Destroy(player);
        Frames(2);
        Assert.False(ghost.stalker);
    }

    [Fact]
    public void EnteringADifferentCheckpointMovesCurrentToPrevious()
    {
        Player(0, 0);
        EnemyController1 ghost = Ghost(out _);
        // A trigger box of default size 1 × 1 on the spawn point overlaps the ghost on its first
        // frame.
        GameObject checkpoint = new GameObject("Checkpoint") { tag = "Checkpoint" };
        checkpoint.AddComponent<BoxCollider2D>().isTrigger = true;
        checkpoint.AddComponent<CheckPointsController>().cPID = 3;
        checkpoint.transform.position = new Vector3(18.5f, -5, 0);
        Frames(1);
        Assert.Equal(3, ghost.currentCheckpoint);
        Assert.Equal(1, ghost.previewCheckpoint);

        // Moving the box away and back makes the ghost enter checkpoint 3 again. Re-entering the
        // current checkpoint leaves both fields as they were.
        checkpoint.transform.position = new Vector3(100, 0, 0);
        Frames(1);
        checkpoint.transform.position = ghost.transform.position;
        Frames(1);
        Assert.Equal(3, ghost.currentCheckpoint);
        Assert.Equal(1, ghost.previewCheckpoint);
    }

    [Fact]
    public void AGeneration0GhostTouchingAWallHandsInAndIsDestroyed()
    {
        Player(0, 0);
        EnemyController1 ghost = Ghost(out AIController ai);
        Frames(2);
        ghost.transform.position = new Vector3(14.5f, 0, 0);
        Frames(1);
        // A destroyed Unity object tests false as a bool.
        Assert.False(ghost.gameObject);
        Assert.Equal(4, ai.dataSizeTh);
    }

    [Fact]
    public void ALaterGenerationGhostDrivesByTheModelsAndRetiresWhenStuck()
    {
        Player(0, 0);
        Ghost(out AIController ai);
        while (ai.GetTimesRessurect() == 0)
        {
            Frames(1);
        }
        Frames(1);
        EnemyController1 ghost = GameObject.FindGameObjectWithTag("Ghost").GetComponent<EnemyController1>();
        Assert.NotNull(ghost.answerThrust);
        Assert.NotNull(ghost.answerSteer);
        Assert.True(ghost.GetComponent<Rigidbody2D>().velocity.magnitude > 0);

        // With mass 1e9, the force term of the step, force × dt / mass, is next to nothing, so the
        // ghost's thrust and torque no longer move it.
        ghost.GetComponent<Rigidbody2D>().mass = 1e9f;
        Frames(490);
        Assert.True(ghost.gameObject);
        // Retirement must fall after 490 frames and by 510, that is 9.8 to 10.2 s at 0.02 s a
        // frame, and the resurrect count then reaches 2.
        Frames(20);
        Assert.False(ghost.gameObject);
        Assert.Equal(2, ai.GetTimesRessurect());
    }

    [Fact]
    public void TheFirstLapCountedIs0AndTheLapTimeGrowsWithTheFrames()
    {
        Player(0, 0);
        AIController ai = Scene2.Track(1);
        Frames(10);
        ai.SetNLaps();
        Assert.Equal(0, ai.GetNLaps());
        ai.SetNLaps();
        Assert.Equal(1, ai.GetNLaps());
        // Ten frames of 0.02 s give 0.2 s.
        Assert.Equal(0.2f, ai.GetTimeLap(), 4);
    }

    [Theory]
    [InlineData(-2, -2, 20, -2, 20, 0, 0)]
    [InlineData(5, -5, 5, -3, 7, 9, -5)]
    [InlineData(-2, -2, 0, 0, 4, 1.5f, 1.5f)]
    public void TheHusbandRushesFarSeeksANearGoalElseTrailsThePlayer(float x, float y, float playerX, float playerY, float speed, float targetX, float targetY)
    {
        GameObject player = Player(playerX, playerY);
        GameObject husband = Scene2.Husband();
        husband.transform.position = new Vector3(x, y, 0);
        Frames(12);
        // The target is the goal, else the player (plus 1.5, 1.5 when trailing).
        Vector3 target = speed == 7 ? new Vector3(targetX, targetY, 0) : player.transform.position + new Vector3(targetX, targetY, 0);
        Vector2 toTarget = (target - husband.transform.position);
        Vector2 velocity = husband.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(speed, velocity.magnitude, 3);
        // A cosine above 0.99 keeps the velocity within about 8 degrees of the target.
        Assert.True((velocity.x * toTarget.x + velocity.y * toTarget.y) / speed / toTarget.magnitude > 0.99f);
    }

    [Fact]
    public void SpritesTurnAgainstTheirObjectsAngle()
    {
        EnemyController1 ghost = Ghost(out _);
        Player(0, 0);
        GameObject husband = Scene2.Husband();
        ghost.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        husband.transform.rotation = Quaternion.AngleAxis(-60, Vector3.forward);
        Frames(1);
        foreach (Transform parent in new[] { ghost.transform, husband.transform })
        {
            // The sprite turns by minus its object's angle, so the two together make no turn.
            Assert.Equal(1, Math.Abs((parent.rotation * parent.GetChild(0).rotation).w), 4);
        }
    }
}
