// The host's start and its input: a fresh engine with the two scenes, the server and CDN
// routes, typed taps, the game clock and a print of the screen.
using System;
using System.Linq;
using System.Text;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Game
{
    public static GameServer Server;

    /// <summary>A new app start: loads LoginScene and runs its first frame.</summary>
    public static void Start(string persistentDataPath, int seed = 1, int width = 750, int height = 1334)
    {
        Host.Start(persistentDataPath, seed);
        Host.SetScreen(width, height);
        Scenes.Register();
        Server = new GameServer();
        Server.Register();
        new Cdn().Register();
        SceneManager.LoadScene("LoginScene");
        // The scene, its Start calls, and the SDK's posted id report.
        Host.Run(3 * Host.FrameTime);
    }

    /// <summary>Taps the active, enabled button whose path ends with the given name or path.</summary>
    public static bool Click(string target)
    {
        Button button = UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>()
            .FirstOrDefault(b => b.enabled && ("/" + PathOf(b.transform)).EndsWith("/" + target));
        if (button == null)
        {
            return false;
        }
        button.onClick.Invoke();
        Host.Frame();
        return true;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    /// <summary>The visible objects, indented by depth, with their texts, sprites and fills.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Host.Roots)
        {
            Print(root.transform, 0, sb);
        }
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(t.gameObject.name);
        Text text = t.GetComponent<Text>();
        if (text != null)
        {
            sb.Append(" \"").Append(text.text).Append('"');
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            sb.Append(" [").Append(image.sprite.name).Append(']');
        }
        if (image != null && image.fillAmount < 1)
        {
            sb.Append(" fill ").Append(image.fillAmount.ToString("0.##"));
        }
        if (t.GetComponent<Button>() != null)
        {
            sb.Append(" (button)");
        }
        VideoPlayer video = t.GetComponent<VideoPlayer>();
        if (video != null && video.isPlaying)
        {
            sb.Append(" playing ").Append(video.source == VideoSource.Url ? video.url : video.clip.name);
        }
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), depth + 1, sb);
        }
    }
}
