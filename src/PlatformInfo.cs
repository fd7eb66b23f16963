/*
 * Marks a platform object with a TypePlatform value that other code can read.
 */
using UnityEngine;

public class PlatformInfo : MonoBehaviour {

    public TypePlatform type;
}
