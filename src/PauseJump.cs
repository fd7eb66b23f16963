using UnityEngine;

/// <summary>
/// Calls waitJump on first player contact only; tuto is passed through unchanged.
/// </summary>
public class PauseJump : MonoBehaviour
{
	public bool tuto;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = false;
			GameManager.Instance.waitJump(tuto);
		}
	}
}
