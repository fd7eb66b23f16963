/*
 * Holds size values and an Enemy reference; its Start and Update are empty.
 */
using UnityEngine;

public class EnemyComposed : MonoBehaviour {

	public float			widthBefore;

	public float			widthAfter;

	public float			height;

	public float			width;

	public Enemy			enemy;

	void					Start ()
	{
	
	}
	
	void					Update ()
	{
	
	}
}
