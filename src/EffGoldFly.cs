/*
 * Animates a coin burst with DOTween. Coins launch one at a time from posSrc to random points on a
 * ring around it, then fly to pos2OrderTgt and vanish. Show restores coin alpha and computes the
 * ring targets before Move launches the first coin. Each coin's first-leg completion advances
 * numFinishOrders and launches the next coin, so the coins are chained.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffGoldFly : MonoBehaviour
{
    public int numFinishOrders;
    public float secGrow1OrderMax;
    public float secMove1OrderMax;
    public float secMove2OrderMax;
    public float radiusMin;
    public float radiusMax;

    public string strGoldNum;

    public Vector3 posSrc;
    public Vector3 pos2OrderTgt;

    public List<Vector2> poss1orderTgt;
    public List<RectTransform> rtfsGold;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Show(Vector3 src, Vector3 tgt, string num)
    {
        Debug.Log("Show" + tgt);
        // Zero offsets stretch the rect to fill its parent's anchors.
        GetComponent<RectTransform>().offsetMin = Vector2.zero;
        GetComponent<RectTransform>().offsetMax = Vector2.zero;
        posSrc = src;
        pos2OrderTgt = tgt;
        strGoldNum = num;
        foreach (var rtf in rtfsGold)
        {
            Color c = rtf.GetComponent<Image>().color;
            c.a = 1;
            rtf.GetComponent<Image>().color = c;
        }

        transform.SetAsLastSibling();
        Set1OrderTgt();
        Move();
    }

    public void Set1OrderTgt()
    {
        numFinishOrders = 0;
        poss1orderTgt.Clear();
        int cnt = rtfsGold.Count;
        // With 8 coins, delt is pi/4 (45 degrees); each angle is jittered by up to 4.5 degrees,
        // and the radius is random between radiusMin and radiusMax.
        float delt = 2 * Mathf.PI / cnt;
        for (int i = 0; i < cnt; i++)
        {
            float angle = delt * i + Random.Range(-delt * 0.1f, delt * 0.1f);
            float radius = Random.Range(radiusMin, radiusMax);
            float x = posSrc.x + Mathf.Cos(angle) * radius;
            float y = posSrc.y + Mathf.Sin(angle) * radius;

            poss1orderTgt.Add(new Vector2(x, y));
        }
    }

    public void Move()
    {
        // Ends the chain once every coin has been launched.
        if (numFinishOrders >= rtfsGold.Count)
        {
            return;
        }

        rtfsGold[numFinishOrders].transform.localScale = Vector3.zero;
        rtfsGold[numFinishOrders].anchoredPosition = posSrc;
        rtfsGold[numFinishOrders].DOScale(0.5f, secGrow1OrderMax);
        // SetOrder2 receives the current index now, so the callback keeps this coin's index after
        // numFinishOrders changes.
        rtfsGold[numFinishOrders].DOAnchorPos(poss1orderTgt[numFinishOrders], secMove1OrderMax).SetEase(Ease.OutQuad).OnComplete(SetOrder2(numFinishOrders));
    }

    private TweenCallback SetOrder2(int i)
    {
        return new TweenCallback(() =>
        {
            numFinishOrders++;
            rtfsGold[i].DOScale(1, secMove2OrderMax);
            rtfsGold[i].DOMove(pos2OrderTgt, secMove2OrderMax).SetEase(Ease.InQuad).OnComplete(new TweenCallback(() =>
            {
                // A zero-length fade hides the coin at once; Show sets alpha back to 1 when the
                // object is reused.
                rtfsGold[i].GetComponent<Image>().DOFade(0, 0);
                // Coins land in launch order, so the last coin's arrival shows the label and returns
                // the burst to the pool.
                if (i == rtfsGold.Count - 1)
                {
                    RectTransform tgt =  SingleMonoBehaviour<UIManager>.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).txtGold.rectTransform;
                    EffectManager.Instance.ShowEffGoldBarGoldAdd(tgt, strGoldNum);
                    SpawnPoolManager.Instance.Retrieve(gameObject);
                }
            }));

            Move();
        });
    }
}
