/*
 * Shows an effect for secShowMax seconds, with the countdown run by CoroutineManager, which calls
 * Hide once secShow runs out. Show calls Hide first, so a repeated Show resets the timer instead
 * of adding a second coroutine.
 */
using UnityEngine;

public class EffAutoDisable : MonoBehaviour
{
    public float secShow;
    public float secShowMax;
    public Coroutine coroutineTiming;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void Show()
    {
        Hide();

        secShow = secShowMax;
        if (coroutineTiming == null)
        {
            coroutineTiming = CoroutineManager.Instance.StartCoroutineEffAutoDisable(this);
        }
        
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        secShow = 0;
        if (coroutineTiming != null)
        {
            CoroutineManager.Instance.MyStopCoroutine(coroutineTiming);
        }

        coroutineTiming = null;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
