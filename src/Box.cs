/*
 * Animates a popup in and out. Entering fades the backdrop to alphaBG, unaffected by time scale,
 * then scales the frame up to 1 and calls AfterShow. Hiding scales the frame to 0, then fades the
 * backdrop out and calls AfterHide, which returns the UI manager to the previous panel. Subclasses
 * hook in through the virtual methods.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点击弹出的panel
/// </summary>
public class Box : BasePanel
{
    public float alphaBG;
    public Button btnClose;
    public Image BG;
    public Transform Frame;
    // Start is called before the first frame update
    void Start()
    {
        OnStart();
    }

    public virtual void OnStart() {
        if (null != btnClose) {
            btnClose.onClick.AddListener(Hide);
        }
    }

    public override void OnEnter() {
        base.OnEnter();
        Show();
    }

    public virtual void Show() {
        BG.DOFade(alphaBG, 0.05f).SetUpdate(true).OnComplete(() => { Frame.DOScale(1, 0.2f).OnComplete(AfterShow); });
    }

    public virtual void AfterShow() {
    }

    public virtual void AfterHide() {
        UIManager.Instance.BackToLastPanel();
    }

    public override void OnExit() {
        base.OnExit();        
    }

    public void Hide() {
        VoiceManager.Instance.PlayClick();
        Frame.DOScale(0, 0.2f).OnComplete(() => { BG.DOFade(0, 0.2f).OnComplete(AfterHide); });
    }

    /// <summary>
    /// Skips the click sound and calls AfterHide directly rather than from a tween callback.
    /// </summary>
    public void HideQuick() {
        Frame.DOScale(0, 0);
        BG.DOFade(0, 0);
        AfterHide();
    }

}
