/*
 * Game enums naming sounds, danger and platform kinds, bonuses, game modes, leaderboards and
 * achievements; none sets explicit values, so each member's number is its zero-based position.
 */
using UnityEngine;

public enum SoundType {
	Coin,
	Hurt_Player,
	Kill_Mob,
	Music_Menu,
	Music_InGame,
	Click,
	Queen_Hurt,
	Plouf,
	Heart,
	Kill_Mob2,
	Victory,
	Defeat,
	Dead_Player,
	Bonus,
	BadClick,
}

public enum TypeDanger {
    Enemy,
    Obstacle,
    EnemyComposed,
	Pattern,
    Platform
}

public enum TypePlatform {
    Up,
    Down
}
public enum TypeBonus {
    Shield,
    Squirrel,
	SquirrelBlue,
	Boost,
	Mine,
	Bridge,
    BulletTime,
    Heart,
	/// <summary>
	/// None comes last among the bonus kinds, so its value is 8.
	/// </summary>
	None,
}

public enum Mode {
    Story,
    Survival,
    Multi
}
public enum TypeLeaderboard {
    Infinite,
}
public enum TypeAchievement {
    tutorial,
    level10,
    level20,
    level40,
    level60,

    gold1000,
    gold10000,
    gold50000,
    gold100000,

    distance100,
    distance500,
    distance1000,
    distance5000
}
