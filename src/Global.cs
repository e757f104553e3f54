/*
 * Keeps game state that outlives scene loads: the player's identity token, the login reply in
 * PlayerData, the current chapter and plot IDs, and the UI asset bundle. Start runs once and marks
 * the object persistent. It then picks a token from saved prefs or from StartGetMacAddress, and
 * registers an SDK callback that overwrites the token whenever the SDK reports its IDs. LoadTexRes
 * serves UI sprites either from the bundle or from Resources, depending on UseAB.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Net.NetworkInformation;
using FenvaDex.Union;
using System;

public class Global : Singleton<Global> {

    public string macAddress = string.Empty;

    public string token = "ffffffff-fc8e-ec13-0000-000021b6c2a24";
    public JSONObject PlayerData;
    public JSONObject ShareVideoData;
    public int MaxChapter = 25;
    public int ChapterIndex = 1;
    /// <summary>
    /// LastPlotID is the plot that ChoiceUI's Return button restores into PlotID.
    /// </summary>
    public int LastPlotID = 0;
    public int PlotID = 0;
    public int LoveQuestionAnswer = 0; //玩家房间问答题的答案

    public string FreeReplay = "FreeReplay";
    public string FreeHD = "FreeHD";
    public string CurHD = "CurHD";
    public string FreeTest = "FreeTest";

    public bool IsReviewVideo = false;
    public string FreeReview = "FreeReview";
    public string FreeSkip = "FreeSkip";

    public AssetBundle ab;
    public bool UseAB = true;


    // Use this for initialization
    void Start ()
    {
        // Keeps this object and its state when LoginUI loads ChapterScene.
        DontDestroyOnLoad(gameObject);
        ab = AssetBundle.LoadFromFile(Application.dataPath + "!assets/ANDROID/ui");

         string uuid = PlayerPrefs.GetString("UserUUID");
         // A stored UUID longer than one character is reused; otherwise a new one is derived and
         // saved. Since StartGetMacAddress can leave macAddress empty, an empty value may be
         // stored, and the next launch then derives again.
         if (uuid.Length > 1)
         {
             this.token = uuid;
         }
         else
         {
             StartGetMacAddress();
             this.token = this.macAddress;
             PlayerPrefs.SetString("UserUUID", this.token);
         }

        Debug.Log("Init Light Game SDK");
        // The data callback is registered before the SDK is initialised.
        AddDataChangeCallback();
        LightGameConfig config = new LightGameConfig.Builder().AppID("YOUR_APP_ID").AppName("propose").Channel("jrtt").Build();

        LightGameSDK.Init(config);
        LightGameSDK.RequestPermissionIfNecessary();
    }



    private void AddDataChangeCallback()
    {
        dataChangeCallback = new LGDataChangeCallback(this);
        LGLogManager.AddDataChangeCallback(dataChangeCallback);
    }

    private LGDataChangeCallback dataChangeCallback;

    private sealed class LGDataChangeCallback : ILGLogDataChangeCallback
    {
        private Global global;
        public LGDataChangeCallback(Global global)
        {
            this.global = global;
        }
    
        public void onAbConfigChanged(string jsonStr, string s)
        {
            Debug.Log("onAbConfigChanged,jsonStr" + jsonStr + ",:" + s);
        }
    
        public void onConfigChanged(string jsonStr)
        {
            Debug.Log("onConfigChanged,jsonStr" + jsonStr);
        }
    
        public void OnIdChanged(string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid)
        {
            Debug.Log("OnIdChanged,oldDid:" + oldDid + ",:" + newDid + ",:" + oldIid + ",:" + newIid + ",:" + oldSsid + ",:" + newSsid);
            // The SDK-supplied ID replaces token and macAddress only in memory; the "UserUUID"
            // pref keeps its earlier value.
            global.token = newSsid;
            global.macAddress = newSsid;
            Debug.Log("token:" + newSsid);
        }
    
        public void OnIdLoaded(string did, string iid, string ssid)
        {
            Debug.Log("OnIdLoaded,did" + did + ",:" + iid + ":" + ssid);
            global.token = ssid;
            global.macAddress = ssid;
            Debug.Log("token:" + ssid);
        }
    }

    /// <summary>
    /// Loads the bundle from StreamingAssets through WWW and replaces ab once the request finishes;
    /// it must be run as a coroutine.
    /// </summary>
    public IEnumerator LoadAB()
    {
        string PathUrl = "file://" + Application.streamingAssetsPath + "/ANDROID/ui";
        WWW w = new WWW(PathUrl);
        yield return w;
        ab = w.assetBundle;
    }

    /// <summary>
    /// Fills macAddress. The Windows player gets a number built from a random value and the current
    /// tick count, and other platforms take the first interface with a non-empty physical address.
    /// On iPhone, a result equal to the fixed value below is replaced by the generated number. When
    /// no interface has an address on a non-Windows platform, macAddress keeps its previous value.
    /// </summary>
    public void StartGetMacAddress()
    {
       if (Application.platform == RuntimePlatform.WindowsPlayer)
       {
            int rnd = UnityEngine.Random.Range(0, 100);
           long ticks =  (System.DateTime.Now.Ticks * 100);
                int id = 100000000 + (int)(rnd + ticks);
                this.macAddress = id.ToString();
       }
       else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                PhysicalAddress address = ni.GetPhysicalAddress();
                if (address.ToString() != string.Empty)
                {
                    this.macAddress = address.ToString();
                    break;
                }
            }
            if (this.macAddress == "020000000000")
            {
                int rnd = UnityEngine.Random.Range(0, 100);
                long ticks = (System.DateTime.Now.Ticks * 100);
                int id = 100000000 + (int)(rnd + ticks);
                this.macAddress = id.ToString();
            }
        }
       else
       {

            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                PhysicalAddress address = ni.GetPhysicalAddress();
                if (address.ToString() != string.Empty)
                {
                    this.macAddress = address.ToString();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the bundle is not loaded or lacks the texture. With the bundle, only the
    /// name after the last "/" is used, so "ui/bg/main" looks up "main", and the texture becomes a
    /// full-size sprite with a centred pivot at 100 pixels per unit. Without the bundle, the full
    /// path is loaded from Resources.
    /// </summary>
    public Sprite LoadTexRes(string Path)
    {
        Sprite sprite = null;
        if (UseAB)
        {
            if (ab)
            {
                string PathName = Path.Substring(Path.LastIndexOf("/") + 1);
                Texture2D texture = ab.LoadAsset(PathName, typeof(Texture2D)) as Texture2D;
                if (texture)
                {
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
                }
            }
        }
        else
        {
            sprite = Resources.Load(Path, typeof(Sprite)) as Sprite;
        }


        return sprite;
    }
}
