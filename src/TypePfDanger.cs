/*
 * Serializable description of a danger prefab: its type, spacing and size, difficulty, spawn
 * probability, minimum level and flags.
 */
using UnityEngine;

[System.Serializable]
public class TypePfDanger {
	public GameObject			pf;

	public TypeDanger			type;

	public float				widthBefore;
	public float				widthAfter;
	public float				width;
	public float				height;

	public int					difficulty;

	public bool					boss;

	public bool					platform;

	public int					probability;

	public int					levelMin;

	public bool					nothing;
}
