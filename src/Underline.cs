/*
 * Sizes an underline for a link text on Awake, using the mode stored in Type. Mode 0 fills a
 * separate text with underscores until it spans the link's width. Mode 1 sets the link text and
 * stretches a line image to its preferred width. Other values only log.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnderLine : MonoBehaviour
{
    public GameObject URL;
    public GameObject URL_UderLine;
    public GameObject Line_Image;
    public int Type;

    private void Awake()
    {
        SetURLUnderLine(Type);
    }

    /// <summary>
    /// 调节GameObject的文本的宽度来调节下划线的长度, 方式：
    /// 0：URL的文本后连接下划线(以_)，连线与文本的宽度不对应,应在Text组件中运用布局换行等方式设定下划线的尾端
    /// 1:用URL的文本下连线方式，连线与文本的宽度对应
    /// </summary>
    /// <param name="type"></param>
    private void SetURLUnderLine(int type)
    {
        Debug.Log("设定隐私协议文本的下划线,方式：" + type);
        switch (type)
        {
            case 0:
                float URL_temp_Width_0 = URL.GetComponent<Text>().preferredWidth;
                Text Text_temp_0 = URL_UderLine.GetComponent<Text>();
                Text_temp_0.text = "_";
                float under_temp_Width_0 = Text_temp_0.preferredWidth;
                // Rounded width ratio: a 120-unit link over 8-unit underscores gives 15, and the
                // loop adds 14 to the first underscore; an n of 1 or less keeps a single
                // underscore.
                int n = (int)Mathf.Round(URL_temp_Width_0 / under_temp_Width_0);
                for (int i = 1; i < n; i++)
                {
                    Text_temp_0.text += "_";
                }
                break;
            case 1:
                URL.GetComponent<Text>().text = "www.privacy-site.example";
                float URL_tem_Width_1 = URL.GetComponent<Text>().preferredWidth;
                Vector2 imageSizeDelta = Line_Image.GetComponent<RectTransform>().sizeDelta;
                // Keeps the image height and changes only its width.
                Line_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(URL_tem_Width_1, imageSizeDelta.y);
                break;
        }
    }
}
