using UnityEngine;

/// <summary>
/// Calls waitALittle on first player contact only, since it disables its collider.
/// </summary>
public class PauseALittle : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = false;
			GameManager.Instance.waitALittle();
		}
	}
}
