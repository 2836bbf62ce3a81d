/*
 * Holds one food row built by BFFishFoodCfg.Parse, with the res attribute stored as resId.
 */
using UnityEngine;

public class BFFishFoodItemCfg {
	public int id;
	public int resId;
	public string desc;
	public int score;
	public float radius;

	/// <summary>
	/// 鱼食配置构造
	/// </summary>
	public BFFishFoodItemCfg(int id, int resId, string desc, int score, float radius) {
		this.id = id;
		this.resId = resId;
		this.desc = desc;
		this.score = score;
		this.radius = radius;
	}
}
