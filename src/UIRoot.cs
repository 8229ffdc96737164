/*
 * Awake stores this object in Instance; OnInit opens the start page through UIManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIRoot : MonoBehaviour {
    public static UIRoot Instance;

    void Awake() {
        Instance = this;
    }
    public void OnInit() {
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.START_PAGE);
    }

}
