using TMPro;
using UnityEngine;

public class EffGoldBarGoldAdd : MonoBehaviour
{
    public float vX;
    public float vY;
    public float secLife;
    public float secLifeMax;
    public RectTransform rtf;
    public TextMeshProUGUI txtAdd;

    // Start is called before the first frame update
    void Start()
    {

    }
    public void Show(string num)
    {
        txtAdd.text = "+" + num;

        // Random horizontal drift of -20 to 20 units per second. vY stays as set.
        vX = Random.Range(-20f, 20f);
    }
    // Update is called once per frame
    void Update()
    {
        // Moves in anchored units per second.
        rtf.anchoredPosition += new Vector2(vX, vY) * Time.deltaTime;
        if (secLife > 0 && secLife > Time.deltaTime)
        {
            secLife -= Time.deltaTime;
        }
    }
}
