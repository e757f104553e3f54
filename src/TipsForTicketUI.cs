/*
 * Shows how many ad views remain today and, on confirm, plays the Ticket ad through AdMgr.
 * OnEnable computes the count as the value of BaseDataTable entry 101 minus PlayerData
 * flagObj.advPrice, e.g. 5 and 2 display 3. Both reads use int.Parse and throw if a field is
 * missing or is not an integer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsForTicketUI : MonoBehaviour
{
    public Button CloseBtn;
    public Button ConfirmBtn;

    public Text TimeLeft;

    public AdMgr adMgr;
    public AudioSource ClickSnd;

    // Use this for initialization
    void Start()
    {
        CloseBtn.onClick.AddListener(OnCloseBtn);
        ConfirmBtn.onClick.AddListener(OnConfirmBtn);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        int advPrice = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("flagObj").GetField("advPrice").ToString());
        int maxCount = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("101").GetField("value").ToString());
        TimeLeft.text = "今日剩余"+ (maxCount- advPrice)+"次";
    }

    void OnCloseBtn()
    {
        ClickSnd.Play();
        gameObject.SetActive(false);
    }

    void OnConfirmBtn()
    {
        ClickSnd.Play();
        gameObject.SetActive(false);
        adMgr.ShowAdVideoByType(VideoType.Ticket);
    }
}
