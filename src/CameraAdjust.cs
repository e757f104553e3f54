/*
 * Sets the CanvasScaler match mode once at start by comparing the screen's aspect with a 750×1334
 * design. Screens narrower than the design match width, and all others match height.
 */
using UnityEngine.UI;
using UnityEngine;

public class CameraAdjust : MonoBehaviour {

    // Use this for initialization
    void Start () {
        float DesignWidth = 750.0f;
        float DesignHeight = 1334.0f;
        float curWidth = 0;
        float curHeight = 0;

        float uiRatio;
        //得到的值不带单位

        curWidth = Screen.width;
        curHeight = Screen.height;

        float designRatio = DesignWidth / DesignHeight;
        float currentRatio = curWidth / curHeight;
        uiRatio = 0;
        // Example: 1080×2340 gives 0.46 < 0.56, so uiRatio ≈ 1.22 and width is matched. An equal
        // or wider screen leaves uiRatio at 0.
        if (currentRatio < designRatio)
        {
            uiRatio = designRatio / currentRatio;
        }

        //更改UI的适配方式
        CanvasScaler cs = transform.GetComponent<CanvasScaler>();

        if (uiRatio == 0)
        {
            cs.matchWidthOrHeight = 1;
        }
        else
        {
            cs.matchWidthOrHeight = 0;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
