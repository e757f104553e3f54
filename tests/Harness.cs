using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The engine is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh in its own data folder, as the example does, and plays it
/// through taps and the game clock.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory("propose-test").FullName;

    protected GameTest()
    {
        Game.Start(Dir);
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }

    /// <summary>Every object of the scene, hidden ones too.</summary>
    static IEnumerable<Transform> All()
    {
        var stack = new Stack<Transform>(Host.Roots.Select(r => r.transform));
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                stack.Push(t.GetChild(i));
            }
        }
    }

    protected static T Find<T>() where T : Component
    {
        return All().Select(t => t.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>The object whose path ends with the given name or path.</summary>
    protected static GameObject Obj(string path)
    {
        return All().First(t => ("/" + Game.PathOf(t)).EndsWith("/" + path)).gameObject;
    }

    protected static bool Shown(string path)
    {
        return Obj(path).activeInHierarchy;
    }

    protected static string Sprite(string path)
    {
        Image image = Obj(path).GetComponent<Image>();
        return image.sprite == null ? null : image.sprite.name;
    }

    protected static string Text(string path)
    {
        return Obj(path).GetComponent<Text>().text;
    }

    protected static void Tap(string target)
    {
        Assert.True(Game.Click(target), "no active button " + target);
    }

    protected static void Wait(float seconds)
    {
        Host.Run(seconds);
    }

    /// <summary>A rewarded ad: the 2 s wait before it, 3 s of ad, then its close.</summary>
    protected static void WatchAd()
    {
        Wait(6);
    }

    /// <summary>The chapter video's player.</summary>
    protected static VideoPlayer Video
    {
        get { return Find<ChapterMain>().vp; }
    }

    protected static JSONObject Propose
    {
        get { return Global.Instance.PlayerData.GetField("propose"); }
    }

    protected static int Field(JSONObject obj, string key)
    {
        return int.Parse(obj.GetField(key).ToString());
    }

    protected static Stubs.GameServer.Player Record
    {
        get { return Game.Server.Record(Global.Instance.token); }
    }

    /// <summary>
    /// Logs in; with a setup, the player's server record is made first and set up, as a player
    /// who has played before.
    /// </summary>
    protected static void Login(Action<Stubs.GameServer.Player> setup = null)
    {
        if (setup != null)
        {
            new WWW("https://game-preview.example//game?token=" + Global.Instance.token + "&cmd=enter&app=1");
            setup(Record);
        }
        Tap("loginButton");
        Wait(1);
    }

    /// <summary>A player at the given chapter and state with the given points.</summary>
    protected static void LoginAt(int chapter, int state, int point = 0)
    {
        Login(r =>
        {
            r.Chapter = chapter;
            r.State = state;
            r.Point = point;
        });
    }
}
