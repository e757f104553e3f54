/*
 * Moves one heart particle in two DOTween stages. fly places it at Start and tweens it to Start
 * plus the offset, and that tween's completion calls fly1. fly1 tweens it to End, and its
 * completion plays the landing sound and destroys the object. The prefab is loaded and
 * instantiated under Parent only while FlyObj is null.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 飞行效果类
/// </summary>
class FlyTrack
{
    public GameObject FlyObj;
    private Vector3 _Start;//开始位置
    private Vector3 _End;//结束位置
    private Vector3 _StartOff;//起始偏移位置
    private Vector3 p0, p1, p2;
    private float ControlValue;//飞行控制值
    private bool IsStateTwo;
    private AudioSource AS;
    public FlyTrack() { }

    /// <summary>
    /// 开始飞行
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="Start"></param>
    /// <param name="End"></param>
    /// <param name="StartOff"></param>
    public void fly(Transform Parent, Vector3 Start, Vector3 End, Vector3 StartOff, AudioSource _AS)
    {
        _Start = Start;
        _End = End;
        _StartOff = StartOff;
        ControlValue = 0f;
        IsStateTwo = false;
        AS = _AS;
        if (FlyObj == null)
        {
            GameObject HeartPrefab = Resources.Load("Prefabs/ui/HeartParticle", typeof(GameObject)) as GameObject;
            this.FlyObj = MonoBehaviour.Instantiate(HeartPrefab, Parent);
        }

        if (this.FlyObj)
        {
            FlyObj.transform.localPosition = Start;


            // The hop runs only if the offset differs from Start in x or y. Otherwise no tween
            // starts, and the object stays at Start with no landing sound.
            if ((StartOff.x != Start.x) || (StartOff.y != Start.y))
            {
                Tween tween = FlyObj.transform.DOLocalMove(new Vector3(Start.x + StartOff.x, Start.y + StartOff.y, Start.z + StartOff.z), 0.2f).SetDelay(0.1f);

                tween.onComplete = OnStartOffComplete;
            }
        }
    }

    /// <summary>
    /// 开始飞行
    /// </summary>
    /// <param name="Start"></param>
    /// <param name="End"></param>
    /// <param name="StartOff"></param>
    public void fly1(Vector3 Start, Vector3 End, Vector3 StartOff)
    {

        // Flight time is 1.2 to 1.6 seconds: a random 0.5 gives 1.4 s. InQuad easing makes it
        // speed up toward End.
        float LifeTime = 1.2f + Random.Range(0f, 1.0f) * 0.4f;
        p0.x = FlyObj.transform.position.x;
        p0.y = FlyObj.transform.position.y;
        p2.x = End.x;
        p2.y = End.y;
        Tween TweenT1 = FlyObj.transform.DOLocalMove(End, LifeTime);
        TweenT1.SetEase(Ease.InQuad);
        TweenT1.onComplete = OnCompleteT1;
    }


    /// <summary>
    /// 起跳动画完成
    /// </summary>
    public void OnStartOffComplete()
    {
        fly1(_Start, _End, _StartOff);
    }

    /// <summary>
    ///飞行动画完成
    /// </summary>
    void OnCompleteT1()
    {
        // AS must be assigned, since the clip is set on it directly.
        AudioClip clip = Resources.Load("sound/effect/action_walk", typeof(AudioClip)) as AudioClip;
        AS.clip = clip;
        AS.Play();
        IsStateTwo = false;
        // Hidden and destroyed, so no instance stays under Parent after landing.
        FlyObj.SetActive(false);
        MonoBehaviour.Destroy(FlyObj);
    }
   

}
