using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonTipsUI : MonoBehaviour {
    public Text TipsTxt;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {

    }

    /// <summary>
    /// Shows the text and hides the panel 2 s later, counted from the latest tip; the panel must
    /// already be active, since Unity cannot start a coroutine on an inactive object.
    /// </summary>
    public void ShowTips(string strTips)
    {
        TipsTxt.text = strTips;
        StopAllCoroutines();
        StartCoroutine(DelayHide());
    }

    IEnumerator DelayHide()
    {
        yield return new WaitForSeconds(2.0f);
        gameObject.SetActive(false);
    }
}
