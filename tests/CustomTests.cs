// The players' levels in the cloud, playing one and its answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using cn.bmob.json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CustomTests
{
    // A level in the cloud: white at 0; its answer is black 12, then white 13.
    static Dictionary<string, object> Level(string name, string author, int order, int start = 0, int success = 0)
    {
        // The stored row is returned, so a test can read its startCount and successCount back
        // after play to see what the game wrote.
        return BmobStore.Insert("customizeLevel", new Dictionary<string, object>
        {
            ["level_Name"] = name,
            ["author_Name"] = author,
            ["initPosition"] = Enumerable.Range(0, 25).Select(i => i == 0 ? 1 : -1).ToList(),
            ["BlackRowGoal"] = new List<int> { 0, 0, 3, 0, 0 },
            ["BlackColGoal"] = new List<int> { 0, 0, 3, 0, 0 },
            ["WhiteRowGoal"] = new List<int> { 2, 0, 3, 0, 0 },
            ["WhiteColGoal"] = new List<int> { 2, 0, 0, 3, 0 },
            ["answerPath"] = new List<int> { 12, 13 },
            ["blackChess"] = 1,
            ["whiteChess"] = 1,
            ["startCount"] = start,
            ["successCount"] = success,
            ["order"] = order,
        });
    }

    static string[] Rows()
    {
        // Each listed level shows in Host.Show() as one line starting with its row button, in list
        // order.
        return Host.Show().Split('\n').Where(l => l.StartsWith("button prefab_CustomizeLevel")).ToArray();
    }

    static string[] Cleared()
    {
        // Reads the ids of cleared levels that the game wrote to CustomizeLevel.xml under
        // persistentDataPath.
        return XDocument.Load(Path.Combine(Application.persistentDataPath, "CustomizeLevel.xml")).Root.Elements("ObjectId").Select(e => e.Value).ToArray();
    }

    [Fact]
    public void ListShowsTheTopRankedThenTheNewThenTheRestAndSearchesByAuthor()
    {
        // BmobStore.tables is static, so each test starts from an empty cloud.
        BmobStore.tables.Clear();
        Level("New", "Ann", 0);
        // Orders 51 down to 1 are inserted in reverse, so the listing below follows the order
        // field and not insertion; R1 gets 3 plays and 2 successes.
        for (int order = 51; order >= 1; order--)
        {
            Level("R" + order, "Bo", order, order == 1 ? 3 : 0, order == 1 ? 2 : 0);
        }
        Game.Start(("Unlock", 51));
        Game.Do("click Go");
        Application.LoadLevel("Customize_Level_Scene");
        // The first frame loads the scene and the second starts its scripts, by which time the
        // loading prefab is up.
        SceneManager.RunFrame(0f);
        SceneManager.RunFrame(0f);
        Assert.True(Game.Has("prefab_Loading(Clone)"));
        Game.Do("wait 0");
        Assert.False(Game.Has("prefab_Loading(Clone)"));
        // Before anything is cleared, the file holds a single Null entry.
        Assert.Equal(new[] { "Null" }, Cleared());

        string[] rows = Rows();
        // The 51 R levels plus New give 52 rows; R1 shows 2 of 3 = 66.7%, R1 to R50 fill the first
        // 50 rows, New with order 0 comes 51st and R51 comes last.
        Assert.Equal(52, rows.Length);
        Assert.Equal("button prefab_CustomizeLevel(Clone) \"1 | R1 | Bo | 3 | 66.7%\"", rows[0]);
        Assert.Contains("\"50 | R50 | Bo | 0 | 0%\"", rows[49]);
        Assert.Contains("\"51 | New | Ann | 0 | 0%\"", rows[50]);
        Assert.Contains("\"52 | R51 | Bo |", rows[51]);

        // Searching by author leaves one row, numbered from 1 again.
        Game.Do("type SearchInfo Ann", "click Search");
        Assert.Equal("button prefab_CustomizeLevel(Clone) \"1 | New | Ann | 0 | 0%\"", Rows().Single());
        Game.Do("click Switch");
        Assert.Equal("Level_Choose_Scene", Application.loadedLevelName);
        // On the chooser, neither Switch nor Escape changes the loaded scene.
        Game.Do("click Switch", "key Escape");
        Assert.Equal("Level_Choose_Scene", Application.loadedLevelName);

        Application.LoadLevel("Customize_Level_Scene");
        SceneManager.RunFrame(0f);
        Game.Do("click Search");
        Assert.False(Game.Has("prefab_Loading(Clone)"));
        // With cloud code failing, two Switch clicks must leave no loading overlay; the flag is
        // static, so finally restores it for the other tests.
        BmobStore.cloudCodeDown = true;
        try
        {
            Game.Do("click Switch", "click Switch");
            Assert.False(Game.Has("prefab_Loading(Clone)"));
        }
        finally
        {
            BmobStore.cloudCodeDown = false;
        }
    }

    [Fact]
    public void OffAndroidTheClearedIdsAreReadFromAndAddedToStreamingAssets()
    {
        BmobStore.tables.Clear();
        Level("Other", "Bo", 0);
        Dictionary<string, object> row = Level("Duo", "Ann", 0);
        string assets = Application.streamingAssetsPath;
        // A temporary streamingAssetsPath holds a cleared list naming Duo; the static path is put
        // back in finally.
        Application.streamingAssetsPath = Directory.CreateTempSubdirectory("assets").FullName;
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "CustomizeLevel.xml"), $"<CustomizeLevel><ObjectId>{row["objectId"]}</ObjectId></CustomizeLevel>");
        try
        {
            Game.Start(("Unlock", 51));
            // LinuxPlayer is set because the cleared list is read from streamingAssets only off
            // Android.
            Application.platform = RuntimePlatform.LinuxPlayer;
            Game.Do("click Go", "click Switch");
            Assert.EndsWith("Duo | Ann | 0 | 0%\" (green)", Rows()[1]);
            Assert.DoesNotContain("green", Rows()[0]);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "CustomizeLevel.xml")));
            // Solving Other with its answer, 12 then 13, and going back marks it green too.
            Game.Do("click Other", "drop 12", "drop 13", "click Back");
            Assert.EndsWith("(green)", Rows()[0]);
        }
        finally
        {
            Application.streamingAssetsPath = assets;
        }
    }

    [Fact]
    public void PlayingACustomLevelCountsPlaysAndSuccessesAndMarksItCleared()
    {
        BmobStore.tables.Clear();
        Level("Other", "Bo", 0);
        Dictionary<string, object> row = Level("Duo", "Ann", 0);
        Game.Start(("Unlock", 51));
        // Duo is the second row, so the stored index is 1, and opening it counts one play.
        Game.Do("click Go", "click Switch", "click Duo");
        Assert.Equal("CustomizePlay5", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("CustomizeLevel"));
        Assert.Equal(1, row["startCount"]);
        Assert.Equal("O........................", Game.Board());
        Assert.Equal("3", Game.Text("BlackRowGoal2"));
        Assert.Equal("1", Game.Text("Text_White"));

        // Playing 13 before 12 reverses the answer and fails with no success counted; Replay then
        // counts a second play.
        Game.Do("drop 13", "drop 12");
        Assert.True(Game.Has("prefab_CustomizeFail(Clone)"));
        Assert.Equal(0, row["successCount"]);
        Game.Do("click Replay");
        Assert.Equal(2, row["startCount"]);
        // Cancel and Clear each restore the starting board.
        Game.Do("drop 12", "click Cancel");
        Assert.Equal("O........................", Game.Board());
        Game.Do("drop 12", "click Clear");
        Assert.Equal("O........................", Game.Board());
        Game.Do("drop 12", "drop 13");
        Assert.True(Game.Has("prefab_CustomizeSuccess(Clone)"));
        Assert.Equal(1, row["successCount"]);
        Assert.True(AndroidActivity.current.bannerShown);
        // The id is appended after the initial Null entry.
        Assert.Equal(new[] { "Null", (string)row["objectId"] }, Cleared());

        Game.Do("click Back");
        Assert.Equal("Customize_Level_Scene", Application.loadedLevelName);
        Assert.False(AndroidActivity.current.bannerShown);
        // The row now reads 3 plays and 1 success, which is 33.3%, and Duo is green while Other is
        // not.
        Assert.EndsWith("Duo | Ann | 3 | 33.3%\" (green)", Rows()[1]);
        Assert.DoesNotContain("green", Rows()[0]);
        Game.Do("click Duo", "key Escape");
        Assert.Equal("Customize_Level_Scene", Application.loadedLevelName);
    }

    [Fact]
    public void CustomAnswerOpensAfterTheAdAndReplaysTheAnswerPath()
    {
        BmobStore.tables.Clear();
        Level("Duo", "Ann", 0);
        Game.Start(("Unlock", 51));
        AndroidActivity ad = AndroidActivity.current;
        int videos = ad.videosShown, spots = ad.spotAdsShown;
        // Asking for the answer shows a video ad first.
        Game.Do("click Go", "click Switch", "click Duo", "click Answer");
        Assert.True(Game.Has("prefab_CustomizeAnswer(Clone)"));
        Assert.Equal(videos + 1, ad.videosShown);
        Assert.Equal("O........................", Game.Board());
        // Each wait 2 replays one step of the path: a black X at cell 12, then a white O at cell
        // 13.
        Game.Do("wait 2");
        Assert.Equal("O...........X............", Game.Board());
        Game.Do("wait 2");
        Assert.Equal("O...........XO...........", Game.Board());
        Game.Do("click ReAnswer");
        Assert.Equal("O........................", Game.Board());

        Game.Do("key Escape");
        Assert.Equal("CustomizePlay5", Application.loadedLevelName);
        // With answerNextTime set a second in the past, the next answer comes after a spot ad,
        // counts a second answer and moves the next time about ten minutes ahead.
        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddSeconds(-1).ToString());
        Game.Do("wait 0", "click Answer");
        Assert.True(Game.Has("prefab_CustomizeAnswer(Clone)"));
        Assert.Equal(2, PlayerPrefs.GetInt("answerCount"));
        Assert.Equal(spots + 1, ad.spotAdsShown);
        Assert.InRange((Convert.ToDateTime(PlayerPrefs.GetString("answerNextTime")) - DateTime.Now).TotalMinutes, 9.9, 10);
    }
}
