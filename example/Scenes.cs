// The host's part of a scene file: builds LoginScene and ChapterScene and wires the scripts'
// fields as the editor would. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    // Fields whose names differ from the panel object they point at.
    static readonly Dictionary<string, string> PanelAlias = new Dictionary<string, string>
    {
        { "UnlockWnd", "UnlockUI" }, { "CutSceneUI", "ChapterCutSceneUI" },
        { "LoveTestQuestion", "LoveQuestionUI" }, { "LoveQuestion", "LoveQuestionUI" },
        { "LoveTestResult", "LoveResultUI" }, { "ReviveRoot", "ReviveUI" },
    };

    // Fields (script.field) that sit inside a window, node or panel, read off the scripts:
    // hiding that one must take them away.
    static readonly Dictionary<string, string> Holder = new Dictionary<string, string>
    {
        { "LoginUI.BackBtn", "Makers" },
        { "ChapterMain.TimeToRecoverTxt", "TimeToRecoverRoot" },
        { "ChapterMain.RecButton", "RecStartWnd" }, { "ChapterMain.RecCloseButton", "RecWnd" },
        { "ChapterMain.RecStartWnd", "RecWnd" }, { "ChapterMain.RecordingWnd", "RecWnd" },
        { "ChapterMain.RecordingBar", "RecordingWnd" }, { "ChapterMain.DYShareSucBtn", "DYShareSucWnd" },
        { "ChapterMain.VideoMask", "VideoUI" },
        { "QuestionUI.ChoiceATipsTxt", "ChoiceATipsNode" }, { "QuestionUI.ChoiceBTipsTxt", "ChoiceBTipsNode" },
        { "QuestionUI.QuestionBBtn", "AnswerBNode" }, { "QuestionUI.ChoiceBState", "AnswerBNode" },
        { "QuestionUI.ChoiceBTipsNode", "AnswerBNode" }, { "QuestionUI.ChoiceBTxtImg", "AnswerBNode" },
        { "ReviewUI.ChoiceABtn", "A1" }, { "ReviewUI.ChoiceAImg", "A1" }, { "ReviewUI.A1DescImg", "A1" },
        { "ReviewUI.ChoiceBBtn", "A2" }, { "ReviewUI.ChoiceBImg", "A2" }, { "ReviewUI.A2DescImg", "A2" },
        { "LoveTestUI.BackBtn", "LoveTestFristPage" }, { "LoveTestUI.StartBtn", "LoveTestFristPage" },
        { "LoveTestUI.TestCountTxt", "LoveTestFristPage" }, { "LoveTestUI.unTestImg", "LoveTestFristPage" },
        { "LoveTestUI.scoreGrp", "LoveTestFristPage" }, { "LoveTestUI.LoveTestScore", "scoreGrp" },
        { "LoveTestUI.LoveTestScoreBG", "scoreGrp" },
    };

    // Windows that the scene file saves hidden; the scripts show them.
    static readonly HashSet<string> StartHidden = new HashSet<string>
    {
        "Makers", "LoginWait", "Guide", "AdMask", "RecWnd", "RecStartWnd", "RecordingWnd", "DYShareSucWnd",
    };

    public static void Register()
    {
        Host.RegisterScene("LoginScene", BuildLogin);
        Host.RegisterScene("ChapterScene", BuildChapter);
    }

    static void BuildLogin()
    {
        new GameObject("Global").AddComponent<Global>();
        var named = new Dictionary<string, GameObject>();
        GameObject canvas = Canvas(named);
        GameObject login = Ui("LoginUI", canvas.transform);
        login.AddComponent<LayerAdjust>();
        Wire(login.AddComponent<LoginUI>(), named);
    }

    static void BuildChapter()
    {
        var named = new Dictionary<string, GameObject>();
        GameObject canvas = Canvas(named);
        var scripts = new List<MonoBehaviour>();
        foreach (Type type in new[] { typeof(ChapterMain), typeof(AdMgr) })
        {
            named[type.Name] = Ui(type.Name, canvas.transform);
            scripts.Add((MonoBehaviour)named[type.Name].AddComponent(type));
        }
        Type[] panels =
        {
            typeof(VideoUI), typeof(QuestionUI), typeof(ChoiceUI), typeof(ChapterTitleUI), typeof(ChapterCutSceneUI),
            typeof(ReviewUI), typeof(LoveTestUI), typeof(LoveQuestionUI), typeof(LoveResultUI), typeof(ReviveUI),
            typeof(UnlockUI), typeof(TipsUI), typeof(TipsForTicketUI), typeof(BonusUI), typeof(CommonTipsUI),
        };
        foreach (Type type in panels)
        {
            // The quiz, its result and the revive offer are pages of the love test panel.
            Transform parent = type == typeof(LoveQuestionUI) || type == typeof(LoveResultUI) || type == typeof(ReviveUI)
                ? named["LoveTestUI"].transform : canvas.transform;
            GameObject panel = Ui(type.Name, parent);
            named[type.Name] = panel;
            if (type == typeof(VideoUI))
            {
                panel.AddComponent<AudioSource>();
                panel.AddComponent<VideoPlayer>();
            }
            scripts.Add((MonoBehaviour)panel.AddComponent(type));
            panel.SetActive(false);
        }
        foreach (MonoBehaviour script in scripts)
        {
            Wire(script, named);
        }
        // A persistent listener, as the scene file sets it in the inspector: the recording
        // window's start button starts the SDK screen recording.
        AdMgr adMgr = named["AdMgr"].GetComponent<AdMgr>();
        GameObject record = Ui("RecordBtn", named["RecStartWnd"].transform);
        record.AddComponent<Image>();
        record.AddComponent<Button>().onClick.AddListener(adMgr.ScreenRecordStart);
    }

    static GameObject Canvas(Dictionary<string, GameObject> named)
    {
        GameObject canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CameraAdjust>();
        named["Canvas"] = canvas;
        return canvas;
    }

    static GameObject Ui(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    /// <summary>
    /// A GameObject field that names a panel or a window made before points at it; a field of a
    /// game script, VideoPlayer or Canvas type at that component in the scene; any other field at
    /// a new child named like the field, of the script's object or of the window, node or panel
    /// that Holder names for it.
    /// </summary>
    static void Wire(MonoBehaviour script, Dictionary<string, GameObject> named)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType;
            string name = PanelAlias.ContainsKey(field.Name) ? PanelAlias[field.Name] : field.Name;
            if (type == typeof(GameObject))
            {
                field.SetValue(script, Node(script, name, named));
            }
            else if (type.Assembly == typeof(Global).Assembly || type == typeof(VideoPlayer) || type == typeof(Canvas))
            {
                foreach (GameObject go in named.Values)
                {
                    if (go.GetComponent(type) != null)
                    {
                        field.SetValue(script, go.GetComponent(type));
                    }
                }
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = Ui(field.Name, Parent(script, field.Name, named));
                if (type == typeof(Button))
                {
                    child.AddComponent<Image>();
                }
                Component component = child.GetComponent(type) ?? child.AddComponent(type);
                if (type == typeof(ScrollRect))
                {
                    ((ScrollRect)component).content = (RectTransform)Ui("content", child.transform).transform;
                }
                field.SetValue(script, component);
            }
        }
    }

    /// <summary>
    /// The panel or window of that name, else a new one inside its holder; a holder that the
    /// script declares after the field is made here first.
    /// </summary>
    static GameObject Node(MonoBehaviour script, string name, Dictionary<string, GameObject> named)
    {
        if (!named.TryGetValue(name, out GameObject go))
        {
            go = Ui(name, Parent(script, name, named));
            go.AddComponent<Image>();
            named[name] = go;
            go.SetActive(!StartHidden.Contains(name));
        }
        return go;
    }

    static Transform Parent(MonoBehaviour script, string field, Dictionary<string, GameObject> named)
    {
        return Holder.TryGetValue(script.GetType().Name + "." + field, out string holder)
            ? Node(script, holder, named).transform : script.transform;
    }
}
