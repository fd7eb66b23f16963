using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds lists of what one obstacle pattern contains; forHole is a plain flag with no behaviour
/// here.
/// </summary>
public class PatternObstacle : MonoBehaviour
{
	public bool forHole;
	public List<Obstacle> listObstacle;
	public List<Enemy> listEnemies;
	public List<EnemyComposed> listEnemiesComposed;
	public List<GameObject> listTuto;
	public List<Coin> listCoins;
	public List<BonusGame> listBonus;
	public List<GameObject> listPlatforms;

	private void Start ()
	{
		
	}

	private void Update ()
	{
		
	}
}
