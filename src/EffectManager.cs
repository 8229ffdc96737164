/*
 * Plays coin effects on the UI. Objects come from SpawnPoolManager and are parented under the
 * canvas or a target RectTransform, then reset and handed the values to animate. Instance is set
 * in Awake, so calls must come after it.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {

    public static EffectManager Instance;

    public Canvas canvas;

    void Awake() {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start() {

    }

    /// <summary>
    /// 金币飘动特效
    /// </summary>
    /// <param name="num">1234=>1234 12345=>12.3K</param>
    public void ShowEffGoldFly(Vector3 src, Vector3 tgt, string num) {
        Debug.Log("ShowEffGold " + tgt);

        var effGoldFly = SpawnPoolManager.Instance.GetEffGoldFly().GetComponent<EffGoldFly>();

        // Reparent first, then zero the position and reset the scale, so a reused pooled object
        // starts at the canvas centre.
        effGoldFly.GetComponent<RectTransform>().SetParent(canvas.transform);
        effGoldFly.GetComponent<RectTransform>().localPosition = Vector2.zero;
        effGoldFly.GetComponent<RectTransform>().localScale = Vector3.one;


        effGoldFly.Show(src, tgt, num);
    }

    public void ShowEffGoldBarGoldAdd(RectTransform rtftgt, string num) {
        var effGoldBarGoldAdd = SpawnPoolManager.Instance.GetEffGoldBarGoldAdd().GetComponent<EffGoldBarGoldAdd>();

        effGoldBarGoldAdd.rtf.SetParent(rtftgt);
        effGoldBarGoldAdd.rtf.localScale = Vector3.one;


        // Places the popup half the target's height above its origin, e.g. 40 for a height of 80.
        effGoldBarGoldAdd.rtf.localPosition = new Vector3(0, rtftgt.sizeDelta.y / 2, 0);
        effGoldBarGoldAdd.Show(num);
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.A)) {
            // Pressing A plays a test flight from the origin to the gold bar icon.
            ShowEffGoldFly(Vector2.zero, SingleMonoBehaviour<UIManager>.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).imgGoldBarIcon.rectTransform.position, "100K");
        }
    }
}
