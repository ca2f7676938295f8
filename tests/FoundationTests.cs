/*
 * Tests the foundation helpers: typed Dbase queries and their JSON round trip, Log routing to
 * OnLog subscribers and to the console through the LogListener object, quadratic math, Unix time,
 * weighted random picks, named configs and counter events. Tests run one at a time because they
 * share static state such as Log.OnLog, the loaded scenes and the counter registry.
 */
using System;
using System.Collections.Generic;
using TELVEREN.Foundation;
using TELVEREN.Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FoundationTests
{
    [Fact]
    public void DbaseTypedQueriesFromPairs()
    {
        var db = new Dbase("count", 3, "ratio", 0.5, "method", "MethodOne", "items", new object[] { 1, 2 },
            "flag", true, "letter", 'x', 7, "skipped");
        // The pair whose key is the int 7 is not stored, so only the six string-keyed pairs count.
        Assert.Equal(6, db.Count);
        Assert.Equal(3f, db.QueryFloat("count"));
        Assert.Equal(3.0, db.QueryDouble("count"));
        Assert.Equal(0.5f, db.QueryFloat("ratio"));
        Assert.Equal(PlayerControl.ControlMethods.MethodOne, db.QueryEnum<PlayerControl.ControlMethods>("method"));
        Assert.Equal(2, db.QueryArray("items").Length);
        // The array holds ints, so asking for it as strings throws instead of converting.
        Assert.Throws<Exception>(() => db.QueryArray<string>("items"));
        Assert.True(db.QueryBoolean("flag"));
        Assert.Equal('x', db.QueryChar("letter"));
        // A missing key gives the type's default: 0 for an int query and null for a Dbase query.
        Assert.Equal(0, db.QueryInt("missing"));
        Assert.Null(db.QueryDbase("missing"));
        // ToString writes JSON that JsonFx reads back into a Dbase, so values survive a round
        // trip.
        Dbase parsed = JsonFx.Json.JsonReader.Deserialize<Dbase>(db.ToString());
        Assert.Equal(3, parsed.QueryInt("count"));
        Assert.Equal("MethodOne", parsed.QueryString("method"));
    }

    [Fact]
    public void LogReachesOnLogAndConsoleThroughLogListener()
    {
        var logged = new List<string>();
        Action<Log.LogType, string> handler = (type, message) => logged.Add(type + ": " + message);
        Log.OnLog += handler;
        Log.Trace("t {0}", 1);
        Log.Warning("w");
        Log.Error("e");
        Log.Assert(true, "not logged");
        // An assert that fails without a message is reported as "Assert Fail.", and a passing one
        // logs nothing.
        Log.Assert(false);
        Log.OnLog -= handler;
        Assert.Equal(new[] { "Trace: t 1", "Warning: w", "Error: e", "Assert: Assert Fail." }, logged);

        // The LogListener root object of MainMenu echoes trace text bare, warnings and errors with
        // the Debug prefixes, and no assert entry.
        Play.Load("MainMenu");
        string output = Play.Output(() => { Log.Trace("trace"); Log.Warning("warn"); Log.Error("error"); Log.Assert(false, "assert"); });
        Assert.Equal("trace\nWarning: warn\nError: error\n", output.Replace("\r", ""));
        // After the listener is destroyed and a frame has passed, nothing more reaches the
        // console.
        UnityEngine.Object.Destroy(Play.Root<LogListener>("LogListener").gameObject);
        Host.Frame(Scenes.FrameLength);
        Assert.Equal("", Play.Output(() => Log.Trace("after")));
    }

    [Fact]
    public void QuadraticValueAndRoots()
    {
        // CalcY takes a, b, c and x of a*x*x + b*x + c: -0.5*4 + 0 + 2 = 0, and 1 + 2 + 3 = 6.
        Assert.Equal(0f, QuadraticUtils.CalcY(-0.5f, 0, 2, 2));
        Assert.Equal(6f, QuadraticUtils.CalcY(1, 2, 3, 1));
        float x1, x2;
        // x*x - 3x + 2 has the roots 2 and 1; here the larger root comes back in x1.
        QuadraticUtils.Formula(1, -3, 2, out x1, out x2);
        Assert.Equal(2f, x1);
        Assert.Equal(1f, x2);
    }

    [Fact]
    public void UnixTimeRoundTrip()
    {
        var date = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // 2020-01-01 UTC is 1577836800 seconds after the epoch; the result of FromUnixTime is
        // turned back into UTC before comparing.
        Assert.Equal(1577836800, Utils.ToUnixTime(date));
        Assert.Equal(date, Utils.FromUnixTime(1577836800).ToUniversalTime());
    }

    [Fact]
    public void RandomPicksFollowWeightsAndChances()
    {
        // Weights become cumulative bounds out of 1000000: weights 1 and 3 give 250000 then
        // 1000000.
        Assert.Equal(new[] { 250000, 1000000 }, Utils.ConvertWeightToPercentile(new object[] { 1, 3 }));
        Assert.Equal(new[] { 500000, 1000000 }, Utils.ConvertWeightToPercentile(new object[] { 5000, 5000 }));
        // Zero weights give empty ranges, so only the middle index can be picked.
        int[] onlyMiddle = Utils.ConvertWeightToPercentile(new object[] { 0, 5, 0 });
        for (int i = 0; i < 50; ++i)
            Assert.Equal(1, Utils.SelectRandomIdxFromPercentile(onlyMiddle));
        Assert.True(Utils.Proc(1.0));
        Assert.False(Utils.Proc(0f));
        // The upper bound is exclusive, so Range(3, 4) can only give 3.
        Assert.Equal(3, Utils.Range(3, 4));
        var list = new[] { 1, 2, 3, 4 };
        // Shuffle only reorders: sorting again gives back the same four values.
        Utils.Shuffle(list);
        Array.Sort(list);
        Assert.Equal(new[] { 1, 2, 3, 4 }, list);
    }

    [Fact]
    public void ConfigManagerGivesNamedConfigAsDbase()
    {
        Dbase levels = ConfigManager.I.GetConfig("GameLevels");
        Dbase level = levels.QueryDbase("1");
        // Whole numbers in the config come back as int, and the same Dbase object is returned on
        // every call.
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
        // The handler fires once the counter has reached some threshold from 3 to 5, and later
        // additions do not run it again.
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

        var logged = new List<string>();
        Action<Log.LogType, string> handler = (type, message) => logged.Add(message);
        Log.OnLog += handler;
        // Adding to a counter with no registered event logs a message instead of failing.
        CounterEventSystem.AddToCounter("nothing_registered", 1);
        Log.OnLog -= handler;
        Assert.Equal(new[] { "No event registered for counter nothing_registered." }, logged);
    }
}
