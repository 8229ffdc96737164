/*
 * Picks a car sprite by level, treating level 0 or below as the first sprite, and shows or hides
 * its own object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICarParkingFade : MonoBehaviour
{
    public Image img;
    public List<Sprite> spriteCars;
    public void Set(int lv)
    {
        img.sprite = spriteCars[Mathf.Max(lv - 1, 0)];
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
