/*
 * Unit tests for helper classes of the game: the CSV field splitter, the deep copier, byte
 * encryption, the table loaders and the test counters. The table test rewrites the text files
 * under Resources/Table next to the test binary and restores them in a finally block. Log output
 * is caught through Application.logMessageReceived, which the Debug stub raises for every Log and
 * LogError call. Several of these tests share static state, such as the loaded tables and the
 * TestScript counters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Subscribes a handler only for the duration of run. The handler is removed even if run
    /// throws, so a failing test does not leak it into later tests. Only the message text is kept;
    /// the type and stack are dropped.
    /// </summary>
    internal static List<string> Logs(Action run)
    {
        var logs = new List<string>();
        Application.LogCallback log = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += log;
        try { run(); }
        finally { Application.logMessageReceived -= log; }
        return logs;
    }

    [Fact]
    public void CsvParserSplitsFieldsAndKeepsQuotedCommas()
    {
        // The quoted field keeps its comma and loses its quotes. A trailing comma gives no empty
        // last field: "x,y," yields two fields.
        Assert.Equal(new[] { "a", "b, c", "d" }, new CsvParser("a,\"b, c\",d").ToArray());
        Assert.Equal(new[] { "x", "y" }, new CsvParser(new MemoryStream(Encoding.UTF8.GetBytes("x,y,"))).ToArray());
        Assert.Equal(new[] { "last" }, new CsvParser("last").ToArray());
    }

    class Node
    {
        public string label = "made by the constructor";
        public Node child;
        public Node parent;
        public int Depth { get; set; }
        public List<Node> list = new List<Node>();
        public int[] numbers;
    }

    class Leaf : Node { }

    [Fact]
    public void DeepCopyCopiesTheWholeGraphAndKeepsNulls()
    {
        // label is set to null to check that the copy keeps null rather than the constructor's
        // default. The child points back at the root, so the copy must map that cycle onto itself
        // (asserted below) instead of recursing forever.
        var original = new Node { label = null, child = new Leaf { Depth = 2 }, numbers = new[] { 1, 2 } };
        original.child.parent = original;
        original.list.Add(new Node { label = "in list" });

        Node copy = Cloner.DeepCopy(original);
        Assert.Null(copy.label);
        Assert.Null(copy.child.child);
        Assert.NotSame(original.child, copy.child);
        Assert.Same(copy, copy.child.parent);
        Assert.Equal(2, copy.child.Depth);
        Assert.NotSame(original.list, copy.list);
        Assert.NotSame(original.list[0], copy.list[0]);
        Assert.Equal("in list", copy.list[0].label);
        Assert.NotSame(original.numbers, copy.numbers);
        Assert.Equal(new[] { 1, 2 }, copy.numbers);
        // A null source is expected to throw ArgumentNullException rather than return null.
        Assert.Throws<ArgumentNullException>(() => Cloner.DeepCopy<Node>(null));
    }

    [Fact]
    public void EncryptRoundTripsBytesAndRefusesEmptyArrays()
    {
        byte[] data = Encoding.UTF8.GetBytes("{\"MyGold\":12345,\"StageStar\":[3,3,2,1]}");
        byte[] sealedData = Encrypt.EncryptByteArray(data);
        Assert.NotEqual(data, sealedData);
        Assert.Equal(data, Encrypt.DecryptByteArray(sealedData));
        // An empty input gives null from both directions rather than an empty array.
        Assert.Null(Encrypt.EncryptByteArray(new byte[0]));
        Assert.Null(Encrypt.DecryptByteArray(new byte[0]));
    }

    [Fact]
    public void TablesStopAtAnEmptyLineAndABadRowLogsItsOwnLoader()
    {
        // Destroys every root GameObject left by earlier tests before the table manager is
        // fetched.
        PlayerLoop.Clear();
        TableDataManager table = Singleton<TableDataManager>.Instance;
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Table");
        var files = new[] { "2_goldbox", "6_foodcar", "7_mission", "11_freecoin", "12_specialitem" };
        Dictionary<string, string> kept = files.ToDictionary(f => f, f => File.ReadAllText(Path.Combine(folder, f + ".txt")));
        List<string> logs;
        try
        {
            // The blank second line must end loading, so the row starting with 2 is never read and
            // exactly one gold box entry is expected.
            File.WriteAllText(Path.Combine(folder, "2_goldbox.txt"), "1|1|200\n\n2|3|300\n");
            foreach (string f in files.Skip(1))
                File.WriteAllText(Path.Combine(folder, f + ".txt"), kept[f].Replace("\n2|", "\nbad|"));
            logs = Logs(() =>
            {
                table.Load_GoldBox();
                table.Load_FoodTruck();
                table.Load_MissionGold();
                table.Load_FreeCoinReward();
                table.Load_PackageItem();
            });
        }
        finally
        {
            // Restores every table file even when a loader throws, so other tests still read the
            // original data.
            foreach (var file in kept)
                File.WriteAllText(Path.Combine(folder, file.Key + ".txt"), file.Value);
        }

        Assert.Single(table.m_GoldBoxStage);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { table.m_Foodtruck.Count, table.m_missiongold.Count, table.m_FreeRewardlist.Count, table.m_packageitem.Count });
        // The expected log texts differ by loader: two log only their name, and two add " error".
        Assert.Equal(new[] { "Load_FoodTruck", "Load_MissionGold", "Load_FreeCoinReward error", "Load_PackageItem error" }, logs);

        table.Load_LocalizingTable();
        // An id missing from the localizing table is expected to give the text "NULL Data".
        Assert.Equal("NULL Data", table.GetLocalizeText(999));
    }

    [Fact]
    public void TestScriptCountsAndASecondInitStartsAgain()
    {
        TestScript.Init();
        TestScript.LoopCnt = 25000;
        TestScript.WorkCnt = 40;
        TestScript.SetColorCnt = 7;
        List<string> first = Logs(TestScript.ShowTestLog);
        Assert.Contains("총루프반복횟수 : 25000", first);
        Assert.Contains("블럭단위작업횟수 : 40", first);
        Assert.Contains("총타입바꾼횟수 : 7", first);
        Assert.Contains("1회당루프횟수 : 2.5", first);

        // A second Init must reset all three counters to zero, as the following asserts check.
        TestScript.Init();
        List<string> second = Logs(TestScript.ShowTestLog);
        Assert.Contains("총루프반복횟수 : 0", second);
        Assert.Contains("블럭단위작업횟수 : 0", second);
        Assert.Contains("총타입바꾼횟수 : 0", second);
    }
}
