/*
 * Plays level scenes through the host helpers and checks what a player sees: the paused start and
 * its single StartGame, swapping the ball, forward movement and spin, touch steering, jumps, the
 * camera following the ball, island scenes loading one after another, and level config, progress
 * and music. Most tests begin from a fresh save and a newly loaded scene. Touch sets one finger in
 * Input.touches and advances a single frame; the touch stays in place for later frames until it is
 * replaced.
 */
using System.Collections.Generic;
using System.Linq;
using TELVEREN.Foundation;
using TELVEREN.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Levels load paused, with timeScale 0, until StartGame runs.
    /// </summary>
    static void StartLevel(string scene = "Level1")
    {
        Play.FreshSave();
        Play.Load(scene);
        GameLevel.I.StartGame();
    }

    static void Touch(TouchPhase phase, float x, float deltaX = 0f)
    {
        // Every touch is at screen height 600; only x and the horizontal delta vary.
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, 600), deltaPosition = new Vector2(deltaX, 0) } };
        Host.Frame(Scenes.FrameLength);
    }

    [Fact]
    public void LevelStartLoadsSavedBallAndStartsOnce()
    {
        Play.FreshSave();
        SaveData.SetCurrentBallID("golden");
        Play.Load("Level1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("BallGolden", GameLevel.Ball.parent.name);
        // Gold gathered before the start is dropped by StartGame, while a second StartGame is
        // refused and keeps the gold.
        PlayerProperties.AddToGoldCache(4, true);
        GameLevel.I.StartGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, PlayerProperties.GoldCache);
        Assert.Empty(PlayerProperties.CoinIdxCache);
        PlayerProperties.AddToGoldCache(3, true);
        Assert.Contains("Game has already started.", Play.Output(GameLevel.I.StartGame));
        Assert.Equal(3, PlayerProperties.GoldCache);
    }

    [Fact]
    public void LoadBallSwapsBallUnderPlayerKeepingOffset()
    {
        StartLevel();
        var old = GameLevel.Ball;
        // The new ball is under the player at once, but the old one is only detached after the
        // next frame; the new ball's parent sits 0.5 above the player.
        GameLevel.I.LoadBall("BallFlame");
        Assert.Equal("BallFlame", GameLevel.Player.GetComponentInChildren<BallProperties>().name);
        Host.Frame(Scenes.FrameLength);
        Assert.Null(old.parent);
        Assert.Same(GameLevel.Player, GameLevel.Ball.parent.parent);
        Assert.Equal(0.5f, GameLevel.Ball.parent.localPosition.y);
    }

    [Fact]
    public void AutoMoveOnlyAfterStartAndAutoRotateSpins()
    {
        Play.FreshSave();
        Play.Load("Level1");
        // timeScale is set by hand so frames pass time before StartGame; the player stays at z 0
        // until the game starts.
        Time.timeScale = 1;
        Scenes.Play(0.5f);
        Assert.Equal(0f, GameLevel.Player.position.z);
        float angle = GameLevel.Ball.eulerAngles.x;
        GameLevel.I.StartGame();
        Scenes.Play(0.5f);
        // Over 0.5 s the player moves 3 units forward, which is 6 units per second, and the ball
        // turns 180 degrees, which is 360 degrees per second.
        Assert.Equal(3f, GameLevel.Player.position.z, 3);
        Assert.Equal(180f, GameLevel.Ball.eulerAngles.x - angle, 3);
    }

    [Fact]
    public void SteeringRelativeThenAbsoluteAndSnapsFromEitherSide()
    {
        StartLevel();
        var move = GameLevel.HorizontalMove;
        var camera = Play.Root<Camera>("MainCamera");
        // A Began touch leaves the target where it was; the Moved deltas at x 100 then shift it,
        // to 0.4 after two +40 steps and back to 0 after a -40 step.
        Touch(TouchPhase.Began, 100);
        Assert.Equal(0f, move.TargetX);
        Touch(TouchPhase.Moved, 100, 40);
        Touch(TouchPhase.Moved, 100, 40);
        Assert.Equal(0.4f, move.TargetX, 3);
        Touch(TouchPhase.Moved, 100, -40);
        Assert.Equal(0f, move.TargetX, 3);
        Touch(TouchPhase.Moved, 540, 40);
        // With the finger at x 900 the target is the world x under it at depth 10 as the stub
        // camera maps it: (900 - 540) * tan 30 degrees * 10 / 960 is about 2.17, plus the camera's
        // x.
        float expected = camera.ScreenToWorldPoint(new Vector3(900, 600, 10)).x;
        Touch(TouchPhase.Moved, 900, 40);
        Assert.Equal(expected, move.TargetX, 3);
        // With no touch, the ball reaches the target within a second and stops moving; MoveToX
        // sets a target directly.
        Input.touches = new Touch[0];
        Scenes.Play(1f);
        Assert.Equal(move.TargetX, GameLevel.Ball.position.x);
        Assert.False(move.IsMoving);
        move.MoveToX(-1f);
        Scenes.Play(1f);
        Assert.Equal(-1f, GameLevel.Ball.position.x);
    }

    [Fact]
    public void JumpFollowsParabolaAndDrivesSidekick()
    {
        StartLevel();
        float startY = GameLevel.Ball.position.y;
        string output = Play.Output(() =>
        {
            // The second jump comes 0.35 s into the first and is refused, while the ball is within
            // 0.01 of the 2-unit peak.
            GameLevel.VerticalJump.PerformJump(-0.5f, 2f);
            Scenes.Play(0.35f);
            GameLevel.VerticalJump.PerformJump(-0.5f, 2f);
        });
        Assert.InRange(GameLevel.Ball.position.y - startY, 1.99f, 2f);
        // During the jump the rigidbody is kinematic; after landing the ball is back at its start
        // height, gravity is on and the sidekick switches back to Move.
        Assert.True(GameLevel.BallRigidbody.isKinematic);
        Assert.Contains("Animator Sidekick plays Jump", output);
        Assert.Contains("The ball is already jumping.", output);
        output = Play.Output(() => Scenes.Play(0.4f));
        Assert.Equal(startY, GameLevel.Ball.position.y);
        Assert.False(GameLevel.VerticalJump.IsJumping);
        Assert.True(GameLevel.BallRigidbody.useGravity);
        Assert.Contains("Animator Sidekick plays Move", output);
    }

    [Fact]
    public void CameraFollowsBallClampedAndKeepsDistance()
    {
        StartLevel();
        var camera = Play.Root<Transform>("MainCamera");
        var ball = GameLevel.Ball;
        // Ball x 2 puts the camera at local x 1, and ball x 2.04 leaves it there; ball x 10 puts
        // it at 2, the largest offset seen here.
        ball.position = new Vector3(2, ball.position.y, ball.position.z);
        Scenes.Play(0.5f);
        Assert.Equal(1f, camera.localPosition.x);
        ball.position = new Vector3(2.04f, ball.position.y, ball.position.z);
        Scenes.Play(0.5f);
        Assert.Equal(1f, camera.localPosition.x);
        ball.position = new Vector3(10, ball.position.y, ball.position.z);
        Scenes.Play(0.5f);
        Assert.Equal(2f, camera.localPosition.x);
        // The camera stays 8 units behind the ball in z and at height 4.
        Assert.Equal(ball.position.z - 8f, camera.position.z, 3);
        Assert.Equal(4f, camera.position.y);
    }

    [Fact]
    public void IslandsLoadEndToEnd()
    {
        Play.Load("Level2", 5);
        var loader = Play.Root<IslandLoader>("IslandLoader");
        Assert.True(loader.Finished);
        // The level scene plus three island scenes are loaded, each island in the order of the
        // loader's Islands list.
        Assert.Equal(4, SceneManager.sceneCount);
        float z = loader.StartZ;
        for (int i = 1; i < 4; ++i)
        {
            var island = SceneManager.GetSceneAt(i).GetRootGameObjects()[0].GetComponent<IslandLength>();
            Assert.Equal(loader.Islands[i - 1], SceneManager.GetSceneAt(i).name);
            // Each island's start, its z less PivotOffset, is where the previous island ended, so
            // the lengths chain from StartZ up to CurrentZ.
            Assert.Equal(z, island.transform.position.z - island.PivotOffset);
            z += island.Length;
        }
        Assert.Equal(z, loader.CurrentZ);
        // With an empty island list the loader still reports Finished only after the next frame.
        loader.SetIslands(new List<string>());
        loader.StartLoading();
        Assert.False(loader.Finished);
        Host.Frame(Scenes.FrameLength);
        Assert.True(loader.Finished);
    }

    [Fact]
    public void LevelInfoConfigProgressAndBgm()
    {
        Play.FreshSave();
        Assert.Contains("AudioSource plays Meadow", Play.Output(() => Play.Load("Level1")));
        // Without a level number the value comes from the current level; with one, from that
        // level's entry.
        Assert.Equal(3, LevelInfo.GetConfigValue<int>("big_coin_count"));
        Assert.Equal(8, LevelInfo.GetConfigValue<int>(2, "base_gold"));
        var ball = GameLevel.Ball;
        // A ball at a quarter of EndZ gives 25 percent; positions before the start and past the
        // end give 0 and 100.
        foreach (var (z, percent) in new[] { (Scenes.EndZ / 4, 25), (-5f, 0), (Scenes.EndZ + 10, 100) })
        {
            ball.position = new Vector3(0, 0.5f, z);
            Assert.Equal(percent, LevelInfo.CalcLevelProgress());
        }

        // This is the same Dbase the game reads, so removing bgm affects the next load and is
        // restored in finally for the other tests.
        var level = ConfigManager.I.GetConfig("GameLevels").QueryDbase("2");
        var bgm = level.Query("bgm");
        level.Remove("bgm");
        try
        {
            string output = Play.Output(() => Play.Load("Level2"));
            Assert.Contains("Error: Bgm not set for level 2.", output);
            Assert.DoesNotContain("AudioSource plays", output);
        }
        finally
        {
            level.Set("bgm", bgm);
        }
    }
}
