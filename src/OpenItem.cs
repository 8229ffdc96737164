/*
 * Holds three key and noKey object pairs assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenItem:MonoBehaviour
{
    public GameObject key1;
    public GameObject noKey1;

    public GameObject key2;
    public GameObject noKey2;

    public GameObject key3;
    public GameObject noKey3;
}
