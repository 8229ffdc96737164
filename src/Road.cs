using UnityEngine;

/// <summary>
/// Track piece that holds the revive drop point tfRevive.
/// </summary>
public class Road : MonoBehaviour
{
    //复活模型落点
    public Transform tfRevive;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
