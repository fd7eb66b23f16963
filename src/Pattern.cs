using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds references for a level pattern; it has no behaviour of its own.
/// </summary>
public class Pattern : MonoBehaviour 
{
	public GameObject end;

	public List<GameObject> listPlatform;
	public List<GameObject> listSpawn;

	private void Start ()
	{
		
	}
	
	private void Update ()
	{
		
	}
}
