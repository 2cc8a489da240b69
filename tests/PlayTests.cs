// Playing a built-in level, its buttons and its answer; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Levels are picked in the chooser and stones dropped by cell number; b_BlackOrWhite is true while
/// black is to move.
/// </summary>
public class PlayTests
{
    // Level 30: white at 0, 2 and 6, black at 5; the answer is black 1, taking 0, then white 3.
    const string Level30 = "O.O..XO..................";

    /// <summary>
    /// Single throws unless exactly one level element and one answer element match.
    /// </summary>
    static string[] Answer(int level)
    {
        XElement game = XDocument.Load(Path.Combine(Application.streamingAssetsPath, "SingleAnswer.xml")).Root;
        return game.Elements().Single(e => (string)e.Attribute("Num") == level.ToString()).Elements()
            .Single(e => (string)e.Attribute("attribute") == "answer").Elements().Select(e => e.Value).ToArray();
    }

    static bool AllGoalsMet()
    {
        // Indices 0 to 4 under all four flag pairs make twenty checks.
        return Enumerable.Range(0, 5).All(i => Chesslogic5.compareQiAndGoal(true, true, i) && Chesslogic5.compareQiAndGoal(true, false, i)
            && Chesslogic5.compareQiAndGoal(false, true, i) && Chesslogic5.compareQiAndGoal(false, false, i));
    }

    [Fact]
    public void PlayingTheAnswerCapturesMeetsEveryGoalAndUnlocksTheNextLevel()
    {
        Game.Start(("Unlock", 30));
        Game.Do("click Go", "click 30");
        // Level 30 starts with one stone for each side and black to move.
        Assert.Equal(30, PlayerPrefs.GetInt("ChooseLevel"));
        Assert.Equal("30", Game.Text("Text_Level"));
        Assert.Equal(Level30, Game.Board());
        Assert.Equal("1", Game.Text("Text_Black"));
        Assert.Equal("1", Game.Text("Text_White"));
        Assert.True(Chesslogic5.b_BlackOrWhite);

        Game.Do("drop 7 1");
        // Black 1 fills white 0's only empty neighbour and takes it; the turn passes to white.
        Assert.Equal(".XO..XO..................", Game.Board());
        Assert.Equal("0", Game.Text("Text_Black"));
        Assert.False(Chesslogic5.b_BlackOrWhite);
        Assert.EndsWith("(green)", Host.Show().Split('\n').Single(l => l.StartsWith("BlackRowGoal0")));
        Game.Do("drop 3");
        Assert.Equal(".XOO.XO..................", Game.Board());
        // White 3 meets the rest: all 20 goal lines turn green, success opens, Unlock becomes 31
        // and the banner shows.
        Assert.Equal(20, Host.Show().Split('\n').Count(l => l.Contains("Goal") && l.EndsWith("(green)")));
        Assert.True(Game.Has("prefab_Success(Clone)"));
        Assert.Equal(31, PlayerPrefs.GetInt("Unlock"));
        Assert.True(AndroidActivity.current.bannerShown);
    }

    [Fact]
    public void PlayButtonsUndoReloadLeaveAndContinue()
    {
        Game.Start(("Unlock", 30));
        // Cancel and Clear each restore the starting board, black's counter and black's turn.
        Game.Do("click Go", "click 30", "drop 1", "click Cancel");
        Assert.Equal(Level30, Game.Board());
        Assert.Equal("1", Game.Text("Text_Black"));
        Assert.True(Chesslogic5.b_BlackOrWhite);
        Game.Do("drop 1", "click Clear");
        Assert.Equal(Level30, Game.Board());
        Assert.Equal("1", Game.Text("Text_Black"));

        // Replay after a solve reloads the level; Continue moves to 31 and hides the banner.
        Game.Do("drop 1", "drop 3", "click Replay");
        Assert.Equal(Level30, Game.Board());
        Game.Do("drop 1", "drop 3", "click Continue");
        Assert.Equal("31", Game.Text("Text_Level"));
        Assert.False(AndroidActivity.current.bannerShown);
        Game.Do("click Back");
        Assert.Equal("Level_Choose_Scene", Application.loadedLevelName);
        Game.Do("click 31", "key Escape");
        Assert.Equal("Level_Choose_Scene", Application.loadedLevelName);

        Game.Start(("Unlock", 50));
        Game.Do("click Go", "click 50");
        foreach (string cell in Answer(50))
        {
            Game.Do("drop " + cell);
        }
        // Level 50 is the last, so Continue leaves success up and ChooseLevel at 50.
        Game.Do("click Continue");
        Assert.True(Game.Has("prefab_Success(Clone)"));
        Assert.Equal(50, PlayerPrefs.GetInt("ChooseLevel"));
    }

    [Fact]
    public void AnswerOpensAfterTheAdAndReplaysTheLevelsAnswer()
    {
        Game.Start(("Unlock", 30));
        int videos = AndroidActivity.current.videosShown;
        Game.Do("click Go", "click 30", "click Answer");
        Assert.Equal(videos + 1, AndroidActivity.current.videosShown);
        Assert.Equal(1, PlayerPrefs.GetInt("answerCount"));
        Assert.True(Game.Has("prefab_Answer(Clone)"));
        Assert.Equal(Level30, Game.Board());
        // The answer replays one move per 0.7 seconds: black 1, then white 3.
        Game.Do("wait 0.7");
        Assert.Equal(".XO..XO..................", Game.Board());
        Game.Do("wait 0.7");
        Assert.Equal(".XOO.XO..................", Game.Board());
        Assert.True(AllGoalsMet());
        Game.Do("click ReAnswer");
        Assert.Equal(Level30, Game.Board());

        // Escape closes the answer but stays in the level, where Time counts down a five-minute
        // wait and Answer is disabled.
        Game.Do("key Escape");
        Assert.Equal("Play5_Scene", Application.loadedLevelName);
        Assert.Matches("^4 : 5[0-9]$", Game.Text("Time"));
        Assert.False(GameObject.Find("Answer").GetComponent<Button>().interactable);

        Game.Start(("Unlock", 30), ("isDeleteAd", "Yes"));
        // With ads paid off, the answer opens with no video and answerCount stays unset.
        Game.Do("click Go", "click 30", "click Answer");
        Assert.True(Game.Has("prefab_Answer(Clone)"));
        Assert.False(PlayerPrefs.HasKey("answerCount"));
        Assert.Equal(videos + 1, AndroidActivity.current.videosShown);
    }

    [Fact]
    public void AnswerCooldownGrowsThroughTheDayAndRestartsAfter23Hours()
    {
        Game.Start(("Unlock", 30));
        Game.Do("click Go", "click 30");
        AndroidActivity ad = AndroidActivity.current;
        // Each pair is the count reached and the wait it sets: 5, 10, 20, then 30 minutes from the
        // fourth use on.
        foreach ((int count, int minutes) in new[] { (1, 5), (2, 10), (3, 20), (4, 30), (5, 30) })
        {
            int videos = ad.videosShown, spots = ad.spotAdsShown;
            // An answerNextTime one second past ends the wait so Answer works again.
            PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddSeconds(-1).ToString());
            Game.Do(count == 1 ? "wait 0" : "key Escape", "click Answer");
            Assert.Equal(count, PlayerPrefs.GetInt("answerCount"));
            Assert.InRange((Convert.ToDateTime(PlayerPrefs.GetString("answerNextTime")) - DateTime.Now).TotalMinutes, minutes - 0.1, minutes);
            // Only the first use shows a video; later ones show a spot ad.
            Assert.Equal(count == 1 ? videos + 1 : videos, ad.videosShown);
            Assert.Equal(count == 1 ? spots : spots + 1, ad.spotAdsShown);
            Assert.True(Game.Has("prefab_Answer(Clone)"));
        }
        // An adTime 23.5 hours old restarts the count at 1 and the wait at five minutes.
        PlayerPrefs.SetString("adTime", DateTime.Now.AddHours(-23.5).ToString());
        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddSeconds(-1).ToString());
        Game.Do("key Escape", "click Answer");
        Assert.Equal(1, PlayerPrefs.GetInt("answerCount"));
        Assert.InRange((Convert.ToDateTime(PlayerPrefs.GetString("answerNextTime")) - DateTime.Now).TotalMinutes, 4.9, 5);
    }

    [Fact]
    public void EveryLevelIsClearedByItsAnswer()
    {
        Game.Start();
        Game.Do("click Go", "click 1");
        // Plays levels 1 to 50 by their stored answers, continuing after each success.
        for (int level = 1; level <= 50; level++)
        {
            Assert.Equal(level.ToString(), Game.Text("Text_Level"));
            foreach (string cell in Answer(level))
            {
                Game.Do("drop " + cell);
            }
            Assert.True(Game.Has("prefab_Success(Clone)"), "level " + level);
            Game.Do("click Continue");
        }
        Assert.Equal(51, PlayerPrefs.GetInt("Unlock"));
    }

    [Fact]
    public void PlayRefusesSuicideUndoesKoAndFailsAMissedGoal()
    {
        Game.Start(("Unlock", 30));
        // Black 0 would touch only white 1 and 5, so level 20 refuses it and black keeps its stone
        // and turn.
        Game.Do("click Go", "click 20", "drop 0");
        Assert.Equal(".O...O...................", Game.Board());
        Assert.Equal("1", Game.Text("Text_Black"));
        Assert.True(Chesslogic5.b_BlackOrWhite);

        // White retaking 0 would recapture black 1 at once, so the ko move is refused and white
        // keeps its turn.
        Game.Do("key Escape", "click 30", "drop 1", "drop 0");
        Assert.Equal(".XO..XO..................", Game.Board());
        Assert.Equal("1", Game.Text("Text_White"));
        Assert.False(Chesslogic5.b_BlackOrWhite);
        Game.Do("drop 2", "drop 4 -");
        Assert.Equal(".XO..XO..................", Game.Board());
        Game.Do("drop 4");
        // A missed goal opens the fail panel, not success.
        Assert.True(Game.Has("prefab_Fail(Clone)"));
        Assert.False(Game.Has("prefab_Success(Clone)"));

        Game.Do("click Replay");
        Assert.Equal(Level30, Game.Board());
        Game.Do("key Escape", "click 3");
        // Level 3 starts with white to move; clearing it leaves Unlock at 30.
        Assert.False(Chesslogic5.b_BlackOrWhite);
        Assert.Equal("1", Game.Text("Text_White"));
        Game.Do("drop " + Answer(3)[0]);
        Assert.True(Game.Has("prefab_Success(Clone)"));
        Assert.Equal(30, PlayerPrefs.GetInt("Unlock"));
    }
}
