using UnityEngine;

/// <summary>
/// Lazily created singleton that builds entities from config; each method returns null when the
/// config or the resource is missing.
/// </summary>
public class BFFishFactory
{
	private static BFFishFactory s_instance;

	public static BFFishFactory instance
	{
		get
		{
			if (BFFishFactory.s_instance == null)
			{
				BFFishFactory.s_instance = new BFFishFactory();
			}
			return BFFishFactory.s_instance;
		}
	}

	public BFFishFactory()
	{
	}

	private GameObject CreateFishObj(int resId, Transform parent)
	{
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(resId);
		if (null != gameObject)
		{
			// A null parent falls back to the shared fish container.
			gameObject.transform.parent = ((!(null != parent)) ? GlobalObjs.s_fishContainer.transform : parent);
		}
		return gameObject;
	}

	public BFKingFish CreateKingFish(BFEntityType type, int tagId, int fishId, int colorId, bool isPlayerSelf, bool isPlayerFocused)
	{
		BFKingFishCfgItem kingCfg = BFCfgMgr.instance.kingFishCfg.GetKingCfg(fishId);
		if (kingCfg == null)
		{
			return null;
		}
		GameObject gameObject = this.CreateFishObj(kingCfg.resId, null);
		if (gameObject != null)
		{
			BFKingFish bFKingFish = new BFKingFish(type, gameObject.transform, tagId, fishId);
			bFKingFish.Init(kingCfg, colorId, isPlayerSelf, isPlayerFocused);
			return bFKingFish;
		}
		return null;
	}

	public BFFishFood CreateFishFood(int tagId, int foodId)
	{
		BFFishFoodItemCfg cfg = BFCfgMgr.instance.fishFoodCfg.GetCfg(foodId);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.resId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.parent = GlobalObjs.s_foodContainer.transform;
			transform.localScale = Vector3.one;
			BFFishFood bFFishFood = new BFFishFood(transform, tagId, foodId);
			bFFishFood.Init(cfg);
			return bFFishFood;
		}
		return null;
	}

	public BFFollowGroup CreateFishGroup(int groupTag, int kingTag, int groupId, int colorId)
	{
		BFFollowGroupCfgItem cfg = BFCfgMgr.instance.followGroupCfg.GetCfg(groupId);
		if (cfg == null)
		{
			GameLogger.LogError("create group fail,can't find cfg, groupId=" + groupId);
			return null;
		}
		// The group is still built when the king entity is missing, but it is then not registered
		// with a king.
		BFKingFish kingFish = BFLogicMgr.instance.world.GetEntity(kingTag) as BFKingFish;
		GameObject gameObject = new GameObject("group");
		Transform transform = gameObject.transform;
		transform.parent = GlobalObjs.s_fishContainer.transform;
		BFFollowGroup bFFollowGroup = new BFFollowGroup(transform, groupTag, groupId);
		bFFollowGroup.Init(kingFish, cfg, colorId);
		if (kingFish != null)
		{
			kingFish.AddGroup(bFFollowGroup);
		}
		return bFFollowGroup;
	}

	public BFFollowFish CreateFollowFish(int fishTag, int groupTag, int fishId, int level, Vector3 offsetPos)
	{
		BFFollowFishCfgItem cfg = BFCfgMgr.instance.followFishCfg.GetCfg(fishId);
		if (cfg == null)
		{
			GameLogger.LogError(string.Format("createFollowFish fail, can't find cfg, fishId = {0}", fishId));
			return null;
		}
		BFFollowGroup bFFollowGroup = BFLogicMgr.instance.world.GetEntity(groupTag) as BFFollowGroup;
		if (bFFollowGroup == null)
		{
			// No GameObject is created when the group is missing, so nothing is left behind in the
			// scene.
			return null;
		}
		GameObject gameObject = this.CreateFishObj(cfg.resId, null);
		if (null == gameObject)
		{
			GameLogger.LogError(string.Format("createFollowFish fail, can't find res, resId = {0}", cfg.resId));
			return null;
		}
		int colorId = bFFollowGroup.colorId;
		BFFollowFish bFFollowFish = new BFFollowFish(gameObject.transform, fishTag, fishId, level, offsetPos);
		// Follow fish take their colour and team from their group, not from the caller.
		bFFollowFish.Init(cfg, bFFollowGroup, colorId, bFFollowGroup.teamId);
		bFFollowGroup.AddFish(bFFollowFish);
		return bFFollowFish;
	}

	public BFEnergy CreateEnergy(int tagId, int id)
	{
		// Energy uses the food config table, so ids share the food id space.
		BFFishFoodItemCfg cfg = BFCfgMgr.instance.fishFoodCfg.GetCfg(id);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.resId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.parent = GlobalObjs.s_foodContainer.transform;
			transform.localScale = Vector3.one;
			BFEnergy bFEnergy = new BFEnergy(transform, tagId, id);
			bFEnergy.Init(cfg);
			return bFEnergy;
		}
		return null;
	}

	public BFReef CreateReef(int tagId, int id)
	{
		BFNeutralUnitItemCfg cfg = BFCfgMgr.instance.neutralUnitCfg.GetCfg(id);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.resId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.SetParent(GlobalObjs.s_neutralContainer.transform);
			BFReef bFReef = new BFReef(transform, tagId, id);
			bFReef.Init(cfg);
			return bFReef;
		}
		return null;
	}

	public BFVortex CreateVortex(int tagId, int id)
	{
		BFNeutralUnitItemCfg cfg = BFCfgMgr.instance.neutralUnitCfg.GetCfg(id);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.resId);
		if (null != gameObject)
		{
			// The vortex is wrapped in a fresh parent with unit scale, and that wrapper is the
			// entity's transform.
			GameObject gameObject2 = new GameObject();
			Transform transform = gameObject2.transform;
			transform.parent = GlobalObjs.s_neutralContainer.transform;
			transform.localScale = Vector3.one;
			gameObject.transform.SetParent(transform);
			BFVortex bFVortex = new BFVortex(transform, tagId, id);
			bFVortex.Init(cfg);
			return bFVortex;
		}
		return null;
	}

	public BFWormhole CreateWormhole(int tagId, int id)
	{
		BFNeutralUnitItemCfg cfg = BFCfgMgr.instance.neutralUnitCfg.GetCfg(id);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.resId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.SetParent(GlobalObjs.s_neutralContainer.transform);
			BFWormhole bFWormhole = new BFWormhole(transform, tagId, id);
			bFWormhole.Init(cfg);
			return bFWormhole;
		}
		return null;
	}

	public BFNeutralMonster CreateNeutralMonster(int tagId, int id)
	{
		BFNeutralMonsterItemCfg cfg = BFCfgMgr.instance.neutralMonsterCfg.GetCfg(id);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.prefabId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.SetParent(GlobalObjs.s_fishContainer.transform);
			BFNeutralMonster bFNeutralMonster = new BFNeutralMonster(transform, tagId, id);
			bFNeutralMonster.Init(cfg);
			return bFNeutralMonster;
		}
		return null;
	}

	public BFBuffDrop CreateBuffDrop(int tagId, int id)
	{
		BFBuffDropCfgItem cfg = BFCfgMgr.instance.buffDropCfg.GetCfg(id);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.prefabId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.SetParent(GlobalObjs.s_fishContainer.transform);
			BFBuffDrop bFBuffDrop = new BFBuffDrop(transform, tagId, id);
			bFBuffDrop.Init(cfg);
			return bFBuffDrop;
		}
		return null;
	}

	public BFBullet CreateBullet(int tagId, int bulletId)
	{
		BFBulletCfgItem cfg = BFCfgMgr.instance.bulletCfg.GetCfg(bulletId);
		if (cfg == null)
		{
			return null;
		}
		GameObject gameObject = ResourceManager.instance.Instantiate<GameObject>(cfg.resId);
		if (null != gameObject)
		{
			Transform transform = gameObject.transform;
			transform.SetParent(GlobalObjs.s_fishContainer.transform);
			BFBullet bFBullet = new BFBullet(transform, tagId, bulletId);
			bFBullet.Init(cfg);
			return bFBullet;
		}
		return null;
	}
}
