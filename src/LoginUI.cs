/*
 * Runs the title screen: Start wires the buttons and loads the config tables before any login can
 * use them. The login button shows a wait overlay and sends the login request, and the reply is
 * stored in Global.PlayerData before ChapterScene loads. The makers panel is opened and closed by
 * its two buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoginUI : MonoBehaviour
{

    public Button loginButton;
    public Button MakersBtn;
    public Button BackBtn;
    public GameObject Makers;
    public GameObject LoginWait;
    public AudioSource ClickSnd;

    // Use this for initialization
    void Start()
    {

        loginButton.onClick.AddListener(OnLoginBtnClick);
        MakersBtn.onClick.AddListener(OnMakersBtnClick);
        BackBtn.onClick.AddListener(OnBackBtnClick);
        LoginWait.SetActive(false);
        Singleton<ConfigTable>.Instance.InitTable();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnApplicationQuit()
    {
    }

    void OnLoginBtnClick()
    {
		ClickSnd.Play ();
        LoginWait.SetActive(true);
        StartCoroutine(
            Singleton<MsgHandle>.Instance.SendLoginMsg(LoginAck)
        );
    }

    /// <summary>
    /// The reply text is parsed as the player's data; an "isNew" of 1 also reports a login event
    /// through the SDK helper before the scene changes.
    /// </summary>
    void LoginAck(WWW msgData)
    {
        Debug.Log("LoginAck:" + msgData.text);
        Singleton<Global>.Instance.PlayerData = new JSONObject(msgData.text);
        JSONObject isNew = Singleton<Global>.Instance.PlayerData.GetField("isNew");
        if (isNew && int.Parse(isNew.ToString()) == 1)
        {
            FenvaDex.Union.LGGameReportHelper.OnEventLogin("LGCustomAutoTrack-login", true);
        }
        SceneManager.LoadScene("ChapterScene");
    }


    void OnMakersBtnClick()
    {
        Makers.SetActive(true);
    }

    void OnBackBtnClick()
    {
        Makers.SetActive(false);
    }
}
