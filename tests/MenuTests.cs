/*
 * Checks what loading the "MainMenu" scene leaves behind: the chosen locale, the time scale, which
 * canvas is active, the background color along the scroll position, and the confirm window. Each
 * test loads the scene through Play.Load and then reads scene objects or static state. Tests that
 * change process-wide values, such as the system language or the screen size, put them back in
 * finally so later tests start from the same defaults.
 */
using TELVEREN.Game;
using TELVEREN.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LocaleFollowsSystemLanguage()
    {
        try
        {
            // Plain Chinese maps to the simplified locale, and French, which has no locale of its
            // own here, falls back to English.
            foreach (var (language, locale) in new[] { (SystemLanguage.Chinese, LocaleLoader.CN_SIMPLIFIED),
                (SystemLanguage.ChineseSimplified, LocaleLoader.CN_SIMPLIFIED), (SystemLanguage.ChineseTraditional, LocaleLoader.CN_TRADITIONAL),
                (SystemLanguage.French, LocaleLoader.ENGLISH) })
            {
                Application.systemLanguage = language;
                // Console output is captured only around this load, so the message proves the
                // locale file was read during this load and not left over from an earlier one.
                Assert.Contains("Loaded locale file for " + locale + ".", Play.Output(() => Play.Load("MainMenu")));
                Assert.Equal(locale, LocaleLoader.CurrentLocale);
            }
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
    }

    [Fact]
    public void ClientInitRunsTimeAtNormalSpeed()
    {
        // Zero is set first so that the 1 checked afterwards can only have come from the menu's
        // startup.
        Time.timeScale = 0;
        Play.Load("MainMenu");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void CanvasSwitcherPicksPhoneOrTablet()
    {
        try
        {
            // A 1080x1920 phone at 400 dpi and a 1536x2048 tablet at 264 dpi; in each case exactly
            // one of the two canvases must be active.
            foreach (var (width, height, dpi, tablet) in new[] { (1080, 1920, 400f, false), (1536, 2048, 264f, true) })
            {
                Screen.width = width;
                Screen.height = height;
                Screen.dpi = dpi;
                Play.Load("MainMenu");
                Assert.Equal(tablet, Play.Root<Transform>("CanvasTablet").gameObject.activeSelf);
                Assert.Equal(!tablet, Play.Root<Transform>("CanvasPhone").gameObject.activeSelf);
            }
        }
        finally
        {
            // Restores the phone values used by the other tests.
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.dpi = 400;
        }
    }

    [Fact]
    public void ColorLerpBlendsAlongScrollPosition()
    {
        Play.Load("MainMenu");
        var lerp = Play.Root<ColorLerp>("Background");
        var image = Play.Root<Image>("Background");
        // At scroll position zero the background shows the start color.
        Assert.Equal(new Color(0.2f, 0.6f, 1f), image.color);
        lerp.LerpColor(new Vector2(1, 0));
        Assert.Equal(new Color(0.4f, 0.2f, 0.6f), image.color);
        lerp.LerpColor(new Vector2(0.25f, 0));
        // A straight blend of the two end colors would give (0.25, 0.5, 0.9) at x = 0.25, so this
        // result shows the blend passes through other colors. Comparing the rounded string avoids
        // failing on float error.
        Assert.Equal("RGBA(0.600, 0.700, 0.700, 1.000)", image.color.ToString());
        lerp.LerpColor(new Vector2(0.75f, 0));
        Assert.Equal("RGBA(0.700, 0.500, 0.500, 1.000)", image.color.ToString());
        // Positions beyond either end clamp to that end's color.
        lerp.LerpColor(new Vector2(2, 0));
        Assert.Equal(new Color(0.4f, 0.2f, 0.6f), image.color);
        lerp.LerpColor(new Vector2(-1, 0));
        Assert.Equal(new Color(0.2f, 0.6f, 1f), image.color);
    }

    [Fact]
    public void ConfirmWindowShowsInMenuOrLevel()
    {
        Play.Load("MainMenu");
        // StartConfirm is static and uses the confirm window of whichever scene is loaded:
        // MainMenuUI's in the menu, InGameCanvas's in a level.
        ConfirmWindow.StartConfirm("Quit the game?");
        Assert.True(MainMenuUI.ConfirmWindow.gameObject.activeSelf);
        Assert.Equal("Quit the game?", MainMenuUI.ConfirmWindow.GetComponentInChildren<Text>().text);
        Play.Load("Level1");
        // The level's window starts hidden and appears only once StartConfirm is called.
        Assert.False(InGameCanvas.ConfirmWindow.gameObject.activeSelf);
        ConfirmWindow.StartConfirm("Leave the level?");
        Assert.True(InGameCanvas.ConfirmWindow.gameObject.activeSelf);
        Assert.Equal("Leave the level?", InGameCanvas.ConfirmWindow.GetComponentInChildren<Text>().text);
    }
}
