/*
 * Empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class GameShare_UI : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
    }
}
