using UnityEngine;

using UnityEngine.UI;
/// <summary>
/// Reward popup that shows a count and closes itself on confirm.
/// </summary>
public class BonusUI : MonoBehaviour {

    public Button ConfirmBtn;

    public Text RewardCount;

    public AudioSource ClickSnd;
	// Use this for initialization
	void Start () {
        ConfirmBtn.onClick.AddListener(OnConfirmBtn);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnEnable()
    {
    }

    /// <summary>
    /// 确定按钮
    /// </summary>
    void OnConfirmBtn()
    {
        ClickSnd.Play();
        // Deactivated, not destroyed, so the same popup can be refilled and shown again.
        this.gameObject.SetActive(false);
    }

    // 显示金币奖励
    public void FillInfo(int Count)
    {
        RewardCount.text = Count.ToString();
    }
}
