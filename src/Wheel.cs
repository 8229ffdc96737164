/*
 * Spin kills any earlier tween, then turns the object about local x by 360 degrees every half
 * second, with incremental loops that never end. Stop resets the rotation and pauses the tween.
 */
using DG.Tweening;
using UnityEngine;


public class Wheel : MonoBehaviour {
    Vector3 valTgt;
    public Tweener tweenerSpin;

    void Start() {

        valTgt.Set(360, 0, 0);
    }

    public void Spin() {
        tweenerSpin.Kill();
        tweenerSpin = transform.DOLocalRotate(valTgt, .5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    public void Stop() {
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);
        tweenerSpin.Pause();
    }



}
