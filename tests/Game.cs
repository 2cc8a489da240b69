// Starts the game through the host as a new player would, and reads what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    // A fresh run: no PlayerPrefs but the given ones, sound on, no banner; starts at Zero_Scene.
    public static void Start(params (string key, object value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        foreach ((string key, object value) in prefs)
        {
            if (value is int i)
            {
                PlayerPrefs.SetInt(key, i);
            }
            else
            {
                PlayerPrefs.SetString(key, (string)value);
            }
        }
        BGMPlay.b_Play = Audio.b_Play = true;
        AndroidActivity.current.bannerShown = false;
        Host.Start();
    }

    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Do));
    }

    // The stones of the first board on the screen, row after row: X black, O white, . empty.
    public static string Board()
    {
        string[] lines = Host.Show().Split('\n');
        int at = Array.FindIndex(lines, l => l.Contains("Board ("));
        return string.Concat(lines.Skip(at + 1).Take(5).Select(l => l.Trim()));
    }

    public static bool Has(string name)
    {
        return GameObject.Find(name);
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }
}
