using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVEREN.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the host's part: registers the scenes, loads them by name and runs frames, giving the
/// touches, contacts and application events a device would.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();

        Console.WriteLine("== Main menu");
        SceneManager.LoadScene("MainMenu");
        Scenes.Play(91f);
        var promo = SceneManager.GetActiveScene().GetRootGameObjects().First(go => go.name == "GetURL").GetComponent<GetURL>();
        if (promo.prefab_CrossPromotion.activeSelf)
            Console.WriteLine("Promo shown: \"{0}\", picture {1}x{2}", promo.promoText.text,
                promo.promoPic.sprite.texture.width, promo.promoPic.sprite.texture.height);

        Console.WriteLine("== Level 1");
        SceneManager.LoadScene("Level1");
        Scenes.Play(0.5f);
        Console.WriteLine("Ball {0} at {1}", GameLevel.Ball.parent.name, GameLevel.Ball.position);
        foreach (var scene in new[] { 1, 2 })
        {
            var island = SceneManager.GetSceneAt(scene).GetRootGameObjects()[0].GetComponent<IslandLength>();
            Console.WriteLine("Island {0} placed at z {1} to {2}", SceneManager.GetSceneAt(scene).name,
                island.transform.position.z - island.PivotOffset, island.transform.position.z - island.PivotOffset + island.Length);
        }
        GameLevel.I.StartGame();
        Steer();
        GameLevel.VerticalJump.PerformJump(-0.5f, 2f);
        for (int i = 0; i < 4; ++i)
        {
            Scenes.Play(0.25f);
            Console.WriteLine("Jumping: ball at {0}", GameLevel.Ball.position);
        }
        while (GameLevel.Ball.position.z < Scenes.EndZ)
            Scenes.Play(Scenes.FrameLength);
        GameLevel.I.EndGame(true);
        Scenes.Play(1f);

        Console.WriteLine("== Level 2");
        SceneManager.LoadScene("Level2");
        Scenes.Play(0.5f);
        GameLevel.I.StartGame();
        Scenes.Play(2f);
        GameLevel.I.EndGame(false);
        Scenes.Play(1f);
        Console.WriteLine("Ball scale after the loss: {0}", GameLevel.Ball.localScale);

        Host.Quit();
        Console.WriteLine("== Saved records");
        Console.WriteLine("Gold: {0}, big coins: {1}, current ball: {2}", ObscuredPrefs.GetInt(SaveData.GOLD_KEY),
            ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY), SaveData.GetCurrentBallID());
        foreach (var level in new[] { 1, 2 })
            Console.WriteLine("Level {0}: big coins {1}, gold highscore {2}, progress highscore {3}", level,
                PlayerProperties.GetBigCoinRecord(level), ObscuredPrefs.GetInt(SaveData.GOLD_HIGHSCORE_KEY(level)),
                ObscuredPrefs.GetInt(SaveData.PROGRESS_HIGHSCORE_KEY(level)));
    }

    /// <summary>A finger dragged from the left of the screen to the right, as the device reports it.</summary>
    static void Steer()
    {
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(200, 600) } };
        Scenes.Play(Scenes.FrameLength);
        for (float x = 240; x <= 760; x += 40)
        {
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(x, 600), deltaPosition = new Vector2(40, 0) } };
            Scenes.Play(Scenes.FrameLength);
            Console.WriteLine("Steering: finger at {0}, ball x {1:F2}, target x {2:F2}", x, GameLevel.Ball.position.x, GameLevel.HorizontalMove.TargetX);
        }
        Input.touches = new Touch[0];
    }
}
