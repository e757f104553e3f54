/*
 * A plain two-button dialog: Close and Confirm both play the click sound and hide the panel, with
 * no other effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsUI : MonoBehaviour
{
    public Button CloseBtn;
    public Button ConfirmBtn;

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
    }
}
