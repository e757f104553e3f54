/*
 * Rescales this UI element once at start so a 750 x 1334 design layout fits the current screen.
 */
using UnityEngine;

public class LayerAdjust : MonoBehaviour {
	void Start () 
    {

        float screenSpaceWidth = 750;
        float screenSpaceHeight = 1334;

        float cScreenWidth = 0;
        float cScreenHeight = 0;

        float cUIRatio = 0;


        cScreenWidth = Screen.width;
        cScreenHeight = Screen.height;

        float aspectDesignRatio = screenSpaceWidth / screenSpaceHeight;
        float aspectCurrentRatio = cScreenWidth / cScreenHeight;
        // Narrower screens scale both axes up by the design ratio over the current one: 1080 x
        // 2340 gives 0.5622 / 0.4615 ≈ 1.22.
        if (aspectCurrentRatio < aspectDesignRatio)
        {
            cUIRatio = aspectDesignRatio / aspectCurrentRatio;
        }
        // A ratio of 0 means the screen is at least as wide as the design; then only iPads are
        // stretched, in width only, e.g. 1536 x 2048 gives 0.75 / 0.5622 ≈ 1.33.
        if (cUIRatio == 0)
        {

            string deviceModel = SystemInfo.deviceModel.ToLower().Trim();
            if (deviceModel.StartsWith("ipad"))
            {
                RectTransform RT_Item = gameObject.GetComponent<RectTransform>();
                if (RT_Item)
                {
                    RT_Item.localScale = new Vector3(RT_Item.localScale.x * (aspectCurrentRatio / aspectDesignRatio), RT_Item.localScale.y, RT_Item.localScale.z);
                }
            }
        }
        else
        {
            gameObject.GetComponent<RectTransform>().localScale = new Vector3(gameObject.GetComponent<RectTransform>().localScale.x * cUIRatio, gameObject.GetComponent<RectTransform>().localScale.y * cUIRatio, gameObject.GetComponent<RectTransform>().localScale.z);
            
        }

    }
}
