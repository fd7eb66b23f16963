/*
 * Exposes the last awakened instance and forwards joined-room and disconnection messages to the
 * target object through SendMessage.
 */
using UnityEngine;

public class ManagerLobby : MonoBehaviour {

	private static ManagerLobby instance;
	private bool ConnectInUpdate;
	
	public static ManagerLobby Instance
	{ get { return instance; } }

	void Awake()
	{
		// Each Awake overwrites the static reference, so the newest instance wins.
		instance=this;
	}

	// Use this for initialization
	public virtual void Start () {
		
	}

	void Update()
	{
		if (ConnectInUpdate)
		{
			ConnectInUpdate = false;
		}
	}

	public void joinRoom()
	{
			ConnectInUpdate = true;
	}

	public void leaveRoom()
	{
	}

	#region Photon Messages

	// Called by Photon when the application went to the Master Server (again)
	public virtual void OnConnectedToMaster()
	{
	}
	
	public virtual void OnPhotonRandomJoinFailed()
	{
	}
	
	public void OnJoinedRoom()
	{
		target.SendMessage("OnJoinedRoom",SendMessageOptions.DontRequireReceiver);
	}

	public void OnDisconnectedFromPhoton()
	{
		// DontRequireReceiver means a target without an OnDisconnected handler raises no error.
		if(target!=null)
		{
		target.SendMessage("OnDisconnected",SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	public GameObject target;
}
