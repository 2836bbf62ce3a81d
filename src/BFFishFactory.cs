/*
 * Creates game entities from configuration ids. Most methods look up a config item, instantiate
 * its prefab through the resource manager and parent it under a global container. They then wrap
 * the transform in the matching entity class and call Init with the config. A missing config or a
 * failed instantiation returns null, and errors are logged only by the group and follow-fish
 * paths. The factory is a shared instance created on first access and keeps no state of its own.
 */
using UnityEngine;

public class BFFishFactory
{
	private static BFFishFactory s_instance;

	public static BFFishFactory instance
	{
		get
		{
			// Created on first access to the property.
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
			// A null parent sends the object to the global fish container.
			gameObject.transform.parent = ((!(null != parent)) ? GlobalObjs.s_fishContainer.transform : parent);
		}
		return gameObject;
	}

	public BFKingFish CreateKingFish(BFEntityType type, int tagId, int fishId, int colorId, bool isPlayerSelf, bool isPlayerFocused)
	{
		// A king fish with no config returns null before any object is instantiated.
		BFKingFishCfgItem kingCfg = BFCfgMgr.instance.kingFishCfg.GetKingCfg(fishId);
		if (kingCfg == null)
		{
			return null;
		}
		GameObject gameObject = this.CreateFishObj(kingCfg.resId, null);
		if (gameObject != null)
		{
			BFKingFish king = new BFKingFish(type, gameObject.transform, tagId, fishId);
			king.Init(kingCfg, colorId, isPlayerSelf, isPlayerFocused);
			return king;
		}
		return null;
	}

	public BFFishFood CreateFishFood(int tagId, int foodId)
	{
		// Food and energy both read the fish food config table, so their ids share one id space.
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
			// Scale is reset to one after parenting, so the container's scale does not shrink or
			// grow the item.
			transform.localScale = Vector3.one;
			BFFishFood food = new BFFishFood(transform, tagId, foodId);
			food.Init(cfg);
			return food;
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
		// The group is created even when the king lookup fails; Init then receives a null king and
		// the group is not attached to any king.
		BFKingFish kingFish = BFLogicMgr.instance.world.GetEntity(kingTag) as BFKingFish;
		// A group has no prefab, only an empty GameObject that serves as its transform.
		GameObject gameObject = new GameObject("group");
		Transform transform = gameObject.transform;
		transform.parent = GlobalObjs.s_fishContainer.transform;
		BFFollowGroup group = new BFFollowGroup(transform, groupTag, groupId);
		group.Init(kingFish, cfg, colorId);
		if (kingFish != null)
		{
			kingFish.AddGroup(group);
		}
		return group;
	}

	public BFFollowFish CreateFollowFish(int fishTag, int groupTag, int fishId, int level, Vector3 offsetPos)
	{
		BFFollowFishCfgItem cfg = BFCfgMgr.instance.followFishCfg.GetCfg(fishId);
		if (cfg == null)
		{
			GameLogger.LogError(string.Format("createFollowFish fail, can't find cfg, fishId = {0}", fishId));
			return null;
		}
		// A follow fish needs an existing group, which supplies its colour and team, and it is
		// added to that group after Init.
		BFFollowGroup group = BFLogicMgr.instance.world.GetEntity(groupTag) as BFFollowGroup;
		if (group == null)
		{
			return null;
		}
		GameObject gameObject = this.CreateFishObj(cfg.resId, null);
		if (null == gameObject)
		{
			GameLogger.LogError(string.Format("createFollowFish fail, can't find res, resId = {0}", cfg.resId));
			return null;
		}
		int colorId = group.colorId;
		BFFollowFish followFish = new BFFollowFish(gameObject.transform, fishTag, fishId, level, offsetPos);
		followFish.Init(cfg, group, colorId, group.teamId);
		group.AddFish(followFish);
		return followFish;
	}

	public BFEnergy CreateEnergy(int tagId, int id)
	{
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
			BFEnergy energy = new BFEnergy(transform, tagId, id);
			energy.Init(cfg);
			return energy;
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
			BFReef reef = new BFReef(transform, tagId, id);
			reef.Init(cfg);
			return reef;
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
			// The vortex prefab is nested under a new empty object, and the entity wraps that
			// outer transform.
			GameObject gameObject2 = new GameObject();
			Transform transform = gameObject2.transform;
			transform.parent = GlobalObjs.s_neutralContainer.transform;
			transform.localScale = Vector3.one;
			gameObject.transform.SetParent(transform);
			BFVortex vortex = new BFVortex(transform, tagId, id);
			vortex.Init(cfg);
			return vortex;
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
			BFWormhole wormhole = new BFWormhole(transform, tagId, id);
			wormhole.Init(cfg);
			return wormhole;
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
			BFNeutralMonster monster = new BFNeutralMonster(transform, tagId, id);
			monster.Init(cfg);
			return monster;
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
			BFBuffDrop drop = new BFBuffDrop(transform, tagId, id);
			drop.Init(cfg);
			return drop;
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
			BFBullet bullet = new BFBullet(transform, tagId, bulletId);
			bullet.Init(cfg);
			return bullet;
		}
		return null;
	}
}
