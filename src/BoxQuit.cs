/*
 * Confirmation box whose yes button closes the application through Application.Quit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoxQuit : Box
{
    public Button btnY;
    public override void OnStart()
    {
        base.OnStart();
        btnY.onClick.AddListener(Quit);
    }

    public override void AfterShow()
    {
        base.AfterShow();
    }

    public void Quit()
    {
        Application.Quit();
    }
}
