/*
 * Holds a LightGameSDK that the property getter creates on first read, or again after null is
 * assigned.
 */
using UnityEngine;
using FenvaDex.Union;

public class RecMgr : MonoBehaviour
{
    private LightGameSDK LGSDK;

    public LightGameSDK LightGameSDK
    {
        get
        {
            if (LGSDK == null)
            {
                LGSDK = new LightGameSDK();
            }
            return LGSDK;
        }

        set
        {
            LGSDK = value;
        }
    }
}
