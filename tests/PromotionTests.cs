/*
 * Drives the cross-promotion shown by GetURL against a local PromoServer, routing HTTP through it
 * by setting HttpClient.DefaultProxy. One test loads the menu three times: the first load only
 * counts a game, the second shows the promo fetched from the server and resets the count, and the
 * third, with the server stopped, logs an error and leaves the count as it was.
 */
using System.Net;
using System.Net.Http;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVEREN.Game;
using Xunit;

public class PromotionTests
{
    /// <summary>
    /// Loads with three frames, and the checks that follow rely on the promo request having settled
    /// within them.
    /// </summary>
    static GetURL LoadMenu()
    {
        Play.Load("MainMenu", 3);
        return Play.Root<GetURL>("GetURL");
    }

    [Fact]
    public void GetURLCountsGamesThenShowsPromoFromHost()
    {
        // The default proxy is process-wide, so it is saved and restored in finally.
        var proxy = HttpClient.DefaultProxy;
        var server = PromoServer.Start(0);
        try
        {
            HttpClient.DefaultProxy = new WebProxy("http://" + server.LocalEndpoint);
            Play.FreshSave();
            // Starting from 3, one load raises the count to 4 and the promo stays hidden.
            ObscuredPrefs.SetInt("gamecount", 3);
            var promo = LoadMenu();
            Assert.Equal(4, ObscuredPrefs.GetInt("gamecount"));
            Assert.False(promo.prefab_CrossPromotion.activeSelf);

            // From 4, the next load shows the promo with the server's 16x8 image and text and sets
            // the count back to 0.
            promo = LoadMenu();
            Assert.True(promo.prefab_CrossPromotion.activeSelf);
            Assert.Equal(16, promo.promoPic.sprite.texture.width);
            Assert.Equal(8, promo.promoPic.sprite.texture.height);
            Assert.Equal("Hop from cloud to cloud in Sky Hopper!", promo.promoText.text);
            Assert.Equal(0, ObscuredPrefs.GetInt("gamecount"));
            Assert.Contains("Open URL: https://play.example/store/sky-hopper", Play.Output(promo.OpenWeb));

            // With the server gone the request fails; the count of 9 is then neither raised nor
            // reset.
            server.Stop();
            ObscuredPrefs.SetInt("gamecount", 9);
            string output = Play.Output(() => promo = LoadMenu());
            Assert.Contains("WWW Error", output);
            Assert.False(promo.prefab_CrossPromotion.activeSelf);
            Assert.Equal(9, ObscuredPrefs.GetInt("gamecount"));
        }
        finally
        {
            // Stop may run a second time here, after the one in the try block.
            server.Stop();
            HttpClient.DefaultProxy = proxy;
        }
    }
}
