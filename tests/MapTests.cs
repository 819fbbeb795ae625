/*
 * Checks the stage map: how StageItemManager.Init lays out stages from the saved star list, which
 * stages StageSelect lets the player open, and how new stars and the gold box appear as simulated
 * time passes. Each test rebuilds the scene with Scene.Build before it touches the GameManager or
 * StageItemManager singletons. Results are read either from singleton fields or from the text of
 * ScreenPrint.Take, which Block cuts down to one object's lines and Count searches, while Sounds
 * reads the clip names that the sound manager's AudioSource has recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    // The lines of one object in the screen print, its children included.
    static string Block(string screen, string name)
    {
        string[] lines = screen.Split('\n');
        // Matches a line that starts with the name and a space, or that holds only the name, so
        // "Stage1 " does not match a line for Stage10; if nothing matches, FindIndex gives -1 and
        // the next line throws.
        int start = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name + " ") || l.Trim() == name);
        int indent = lines[start].Length - lines[start].TrimStart().Length;
        // Keeps the start line and each following line indented deeper than it, so the first
        // sibling or blank line ends the block; with the start at indent 2, children at 4 are kept
        // and the next line at 2 stops it.
        var block = lines.Skip(start).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > indent);
        return string.Join("\n", block);
    }

    /// <summary>
    /// Counts occurrences by how much the text shrinks when they are all removed: taking "ab" out
    /// of "abxab" drops 4 characters, and 4 / 2 = 2.
    /// </summary>
    static int Count(string text, string part) => (text.Length - text.Replace(part, "").Length) / part.Length;

    static List<string> Sounds() => Singleton<SoundManager>.Instance.GetComponent<AudioSource>().played;

    [Fact]
    public void MapShowsNumbersGreyBackgroundsStarsGatewaysAndGoldBoxes()
    {
        Scene.Build();
        // With stars saved for stages 1 and 2, Init is expected to count 2 stages and open stage 3
        // as the next one to play.
        GameManager.Instance.m_GameData.StageStar = new List<int> { 3, 1 };
        StageItemManager.Instance.Init();

        string screen = ScreenPrint.Take();
        Assert.Equal(2, StageItemManager.Instance.TotalnowStage);
        Assert.Contains("label \"1\"", Block(screen, "Stage1"));
        Assert.Equal(3, Count(Block(screen, "Stage1"), "| sprite star depth"));
        Assert.Equal(1, Count(Block(screen, "Stage2"), "| sprite star depth"));
        // The trailing newline proves nothing follows "depth 0" on stage 3's background line, so
        // it is not grey, unlike stage 4.
        Assert.Contains("sprite stage_bg_1 depth 0\n", Block(screen, "Stage3"));
        Assert.Contains("sprite stage_bg_2 depth 0 grey", Block(screen, "Stage4"));
        Assert.Contains("label \"9\"", Block(Block(screen, "Stage4"), "Gateway"));
        // A second Init, as after a restore, adds no second gateway or gold box.
        Assert.Equal(1, Count(screen, "Gateway"));
        Assert.Equal(3, Count(screen, "goldbox_close"));
        Assert.DoesNotContain("goldbox", Block(screen, "Stage2"));
    }

    [Fact]
    public void SelectPlaysOpenStagesOnly()
    {
        Scene.Build();
        GameManager game = GameManager.Instance;
        StageItemManager map = StageItemManager.Instance;
        game.m_GameData.StageStar = new List<int> { 2 };
        map.Init();

        // Stage 3 lies beyond the next open stage when only one stage is saved, so selecting it
        // changes nothing and plays no sound.
        Scene.Stage(3).StageSelect();
        Assert.Equal(0, game.m_PlayStage);
        Assert.Empty(Sounds());

        Scene.Stage(1).StageSelect();
        Assert.Equal(new[] { "play_click" }, Sounds());
        Assert.Equal((GAMESTATE.ThreeMatch, 1), (game.m_GameState, game.m_PlayStage));
        Assert.True(map.stageclickchk);
        Assert.False(map.nextplaychk);
        Assert.True(map.part.All(p => p.activeSelf));

        // While newstageclear is set, selecting stage 2 leaves m_PlayStage at 1; once it is
        // cleared, the same select plays stage 2, sets nextplaychk, clears stageclickchk and hides
        // every part.
        game.newstageclear = true;
        Scene.Stage(2).StageSelect();
        Assert.Equal(1, game.m_PlayStage);

        game.newstageclear = false;
        Scene.Stage(2).StageSelect();
        Assert.Equal(2, game.m_PlayStage);
        Assert.True(map.nextplaychk);
        Assert.False(map.stageclickchk);
        Assert.True(map.part.All(p => !p.activeSelf));

        // On the map's last stage, laststageitemchk clears a pending newstageclear.
        game.m_GameData.StageStar = new List<int> { 1, 1, 1, 1, 1 };
        map.Init();
        game.newstageclear = true;
        // Stage 6 is the stage after five starred stages.
        Scene.Stage(6).StageSelect();
        Assert.Equal(6, game.m_PlayStage);
    }

    [Fact]
    public void NewStarsAppearOneByOneThenTheGoldBoxOpens()
    {
        Scene scene = Scene.Build();
        GameManager game = GameManager.Instance;
        StageItem stage = Scene.Stage(1);
        GoldBox box = stage.cgoldbox;
        scene.Do("select 1");
        // Reports a 2-star result for stage 1 after it is selected.
        scene.Do("stars 1 2");

        // The first star shows at once and touch stays blocked, while the second star waits for
        // 0.3 s of simulated time.
        Assert.True(stage.star[0].gameObject.activeSelf);
        Assert.False(stage.star[1].gameObject.activeSelf);
        Assert.False(game.m_isTouch);
        PlayerLoop.Run(0.3f);
        Assert.True(stage.star[1].gameObject.activeSelf);
        Assert.False(stage.star[2].gameObject.activeSelf);
        Assert.Equal(new[] { "play_click", "star_c", "star_c" }, Sounds());

        PlayerLoop.Run(0.4f);
        // After another 0.4 s the box moves under the map manager's parent with its own panel at
        // depth 5, and 200 gold is in memory and saved in the form that Saved builds.
        Assert.Equal(StageItemManager.Instance.transform.parent, box.transform.parent);
        Assert.NotNull(box.GetComponent<UIPanel>());
        Assert.Equal(5, box.GetComponent<UISprite>().depth);
        Assert.False(game.m_isTouch);
        Assert.Equal(200, game.m_GameData.MyGold);
        Assert.Equal(NetworkTests.Saved(200), PlayerPrefs.GetString("MyGold"));

        PlayerLoop.Run(0.5f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the box
        // was destroyed.
        Assert.True(box == null);
        Assert.True(stage.ogoldbox.gameObject.activeSelf);
        Assert.True(game.m_isTouch);

        // A result below the best shows nothing new.
        scene.Do("stars 1 1");
        PlayerLoop.Run(0.5f);
        // Still only the select click and the two star sounds.
        Assert.Equal(3, Sounds().Count);
        Assert.Equal(200, game.m_GameData.MyGold);
    }
}
