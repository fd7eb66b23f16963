using UnityEngine;

/// <summary>
/// Calls waitSlide on first player contact only, since it disables its collider.
/// </summary>
public class PauseSlide : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = false;
			GameManager.Instance.waitSlide();
		}
	}
}
