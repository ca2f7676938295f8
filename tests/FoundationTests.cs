using System.Collections.Generic;
using TELVEREN.Foundation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FoundationTests
{
    [Fact]
    public void ConfigManagerGivesNamedConfigAsDbase()
    {
        Dbase levels = ConfigManager.I.GetConfig("GameLevels");
        Dbase level = levels.QueryDbase("1");
        Assert.IsType<int>(level.Query("gold_count"));
        Assert.Equal("Meadow", level.QueryString("bgm"));
        Assert.Same(levels, ConfigManager.I.GetConfig("GameLevels"));
        Dbase parsed = JsonFx.Json.JsonReader.Deserialize<Dbase>(levels.ToString());
        Assert.Equal(level.QueryInt("base_gold"), parsed.QueryDbase("1").QueryInt("base_gold"));
    }

    [Fact]
    public void CounterEventRunsOnceThresholdReached()
    {
        int runs = 0;
        CounterEventSystem.RegisterEvent("test_counter", 3, 5, () => runs++);
        int count = 0;
        while (runs == 0)
        {
            CounterEventSystem.AddToCounter("test_counter", 1);
            count++;
        }
        Assert.InRange(count, 3, 5);
        CounterEventSystem.AddToCounter("test_counter", 2);
        Assert.Equal(1, runs);
    }
}
