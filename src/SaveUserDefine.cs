/*
 * Serializable class with no members.
 */
using UnityEngine;
[System.Serializable]
public class SaveUserDefine {
	
	
}
