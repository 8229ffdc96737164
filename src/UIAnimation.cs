/*
 * Starts an endless linear tween in Start. It either swings the scale up by zoom on every axis and
 * back, over time seconds each way, or turns a full 360 degrees around z every time seconds.
 */
using DG.Tweening;
using UnityEngine;

public class UIAnimation : MonoBehaviour
{
    [Header("缩放或旋转")]
    public bool isZoom = true;
    public float zoom = 0.1f;
    public float time = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        if (isZoom) {
            transform.DOBlendableScaleBy(Vector3.one*zoom, time).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
        else {
            transform.DORotate(new Vector3(0,0,360), time, RotateMode.FastBeyond360)
               .SetLoops(-1).SetEase(Ease.Linear);
        }
    }

}
