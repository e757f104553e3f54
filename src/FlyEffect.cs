/*
 * Spawns Count heart tracks. Each jumps to a random offset around StartPoint, then flies to
 * TargetPoint, and all share one AudioSource for the landing sound.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 飞行效果
/// </summary>
class FlyEffect
{
    List<FlyTrack> Tracks = new List<FlyTrack>();

    public FlyEffect() { }
    /// <summary>
    /// 开始飞行
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="StartPoint"></param>
    /// <param name="TargetPoint"></param>
    /// <param name="Count"></param>
    public void Start(Transform Parent, Vector3 StartPoint, Vector3 TargetPoint, int Count, AudioSource AS)
    {
       
        int MinAngle = 30;//飞行条轨迹随机角度最小值
        int MaxAngle = 150;//飞行条轨迹随机角度最大值
        int MinRadius = 50;//飞行条轨迹随机半径最小值
        int MaxRadius = 80;//飞行条轨迹随机半径最大值
        Tracks.Clear();
        for (int i = 0; i < Count; i++)
        {
            // Angles span 30–150 degrees, so every offset points upward. At 90° and radius 60 the
            // offset is (0, 60), and at 30° and 50 it is (43.3, 25).
            float Angle = MinAngle + Random.Range(0f, 1f) * (MaxAngle - MinAngle);
            float Radius = MinRadius + Random.Range(0f, 1f) * (MaxRadius - MinRadius);
            float xOff = Mathf.Cos(Angle * Mathf.Deg2Rad) * Radius;
            float yOff = Mathf.Sin(Angle * Mathf.Deg2Rad) * Radius;
            FlyTrack FT = new FlyTrack();
            Vector3 StartOff = new Vector3(xOff, yOff, 0);
            FT.fly(Parent, StartPoint, TargetPoint, StartOff, AS);
            Tracks.Add(FT);
        }
    }
}
