/*
 * Holds game-wide settings in a single persistent instance: the pending scene transition, game
 * mode and level, the upgrade price and duration tables, and font replacements applied once at
 * startup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FontReplace
{
	public string lng;
	public SystemLanguage Lng;
	public List<UIFont> listFont;
}
[Serializable]
public class PriceUpgrade
{
	public TypeBonus upgrade;
	public int[] listPrice=new int[3];
	public float[] listTime=new float[4];
}

public class Manager : MonoBehaviour {
	public List<PriceUpgrade> listPriceUpgrade;

	public enum TypeTransition
	{
		ToGame,
		ToMenu,
		ToShop,
		ToStory,
		ToConclu
	}

	private static Manager instance = null;
	public static Manager Instance
	{
		get {return instance;}
	}

	public TypeTransition transition;
	public Mode modeGame;
	public int level;

	public int maxLevel=60;
	
	//FONT
	public List<UIFont> listFontRef;
	public List<FontReplace> listFontReplacement;

	bool track;

	void Awake()
	{
		// Any later copy destroys itself, so Instance keeps pointing at the first one, which
		// DontDestroyOnLoad carries across scene loads.
		if (instance != null && instance != this) 
		{
			Destroy(this);
			Destroy(this.gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		DontDestroyOnLoad(this);

		// Only the last FontReplace entry is applied: reference font j gets that entry's font j,
		// so its listFont must be at least as long as listFontRef.
		for(int i=0;i<listFontReplacement.Count;i++)
		{
			if(i==listFontReplacement.Count-1)
			{
				for(int j=0;j<listFontRef.Count;j++)
				{
					listFontRef[j].replacement=listFontReplacement[i].listFont[j];
				}
			}
		}
	}
	// Use this for initialization
	void Start () {
        PluginScript.Instance.startAsk4Rate();

		
    }
	
	// Update is called once per frame
	void Update () {
		if (!track)
		{
			PluginScript.Instance.track("/home");
			track = true;
		}
	}
	
	/// <summary>
	/// Returns 0 when no entry matches; level indexes listPrice, which is created with 3 entries
	/// (listTime in getTimeBonus has 4).
	/// </summary>
	public int getPriceUpgrade(TypeBonus up,int level)
	{
		foreach(PriceUpgrade price in listPriceUpgrade)
		{
			if(price.upgrade==up)
			{
				return price.listPrice[level];
			}
		}
		return 0;
	}

	
	public float getTimeBonus(TypeBonus up,int level)
	{
		foreach(PriceUpgrade price in listPriceUpgrade)
		{
			if(price.upgrade==up)
			{
				return price.listTime[level];
			}
		}
		return 0;
	}
}
