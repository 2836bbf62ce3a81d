/*
 * Collects everything the server reports for one frame number: per-entity data in entityDatas plus
 * frame-wide around tags, safe areas, refresh notices, kill tips and unlocked skills. The parser
 * fills a fresh instance, and the processor merges later messages with the same frameId into it
 * through AppendFrame. Because of that, every Append method grows what is already there rather
 * than replacing it. The optional lists stay null until something non-null is appended, so readers
 * must null-check them; only entityDatas is created up front.
 */
using System;
using System.Collections.Generic;

public class BFSyncFrame
{
    public int frameId;
    public BFSyncData.Around around;
    public List<BFSyncData.SafeArea> safeAreas;
    public List<BFSyncData.NextRefresh> nextRefershes;
    public List<BFSyncData.KillTips> killTips;
    public List<BFEntityFrameData> entityDatas;
    public List<BFSyncData.UnlcokSkill> unlockSkills;

    public BFSyncFrame(int frameId)
    {
        this.frameId = frameId;
        entityDatas = new List<BFEntityFrameData>();
    }

	/// <summary>
	/// Builds a separate frame by appending the source into an empty one. The list containers and
	/// entity entries are new, but the safe area, refresh, kill tip and unlock skill objects are
	/// the same instances as in the source.
	/// </summary>
	public static BFSyncFrame Clone(BFSyncFrame data) 
	{
		BFSyncFrame cloneData = new BFSyncFrame(data.frameId);

		cloneData.AppendAround(data.around);
		cloneData.AppendSafeAreas(data.safeAreas);
		cloneData.AppendNextRefreshes(data.nextRefershes);
		cloneData.AppendKillTips(data.killTips);
		cloneData.AppendUnlockSkill(data.unlockSkills);
		cloneData.AppendEntityData(data.entityDatas);

		return cloneData;
	}

    public void Sort()
    {
        // Orders entity entries by ascending tagId, e.g. tags 7, 3, 5 become 3, 5, 7.
        entityDatas.Sort(delegate(BFEntityFrameData a, BFEntityFrameData b) 
        {
            return a.tagId - b.tagId;
        });
    }

    public BFEntityFrameData GetOrAddEntityData(int tagId)
    {
        // Linear search by tagId. Entries added only through here stay unique per tag, so data
        // from several sections for one entity lands on one object.
        BFEntityFrameData ed = entityDatas.Find(delegate(BFEntityFrameData d) { return d.tagId == tagId; });
        if (ed == null)
        {
            ed = new BFEntityFrameData(tagId);
            entityDatas.Add(ed);
        }
        return ed;
    }

    public void AppendFrame(BFSyncFrame data)
    {
        // Merges another frame into this one; callers pass frames with the same frameId, which is
        // not checked here.
        if (data == null)
            return;

        AppendAround(data.around);
        AppendSafeAreas(data.safeAreas);
        AppendNextRefreshes(data.nextRefershes);
        AppendKillTips(data.killTips);
        AppendUnlockSkill(data.unlockSkills);
        AppendEntityData(data.entityDatas);
    }

    public void AppendAround(BFSyncData.Around ar)
    {
        if (ar == null)
            return;

        if (this.around == null)
            this.around = new BFSyncData.Around();

        // Tags are concatenated, not deduplicated, so a tag sent in two merged messages appears
        // twice.
        if (ar.staticTags != null)
        {
            if (this.around.staticTags == null)
                this.around.staticTags = new List<int>();

            this.around.staticTags.AddRange(ar.staticTags);
        }
        if (ar.dynamicTags != null)
        {
            if (this.around.dynamicTags == null)
                this.around.dynamicTags = new List<int>();

            this.around.dynamicTags.AddRange(ar.dynamicTags);
        }
    }

    public void AppendSafeArea(BFSyncData.SafeArea sa)
    {
        if (sa == null)
            return;

        if (this.safeAreas == null)
            this.safeAreas = new List<BFSyncData.SafeArea>();

        this.safeAreas.Add(sa);
    }

    public void AppendSafeAreas(List<BFSyncData.SafeArea> sas)
    {
        if (sas == null)
            return;

        if (this.safeAreas == null)
            this.safeAreas = new List<BFSyncData.SafeArea>();

        this.safeAreas.AddRange(sas);
    }

    public void AppendNextRefresh(BFSyncData.NextRefresh nr)
    {
        if (nr == null)
            return;

        if (this.nextRefershes == null)
            this.nextRefershes = new List<BFSyncData.NextRefresh>();

        this.nextRefershes.Add(nr);
    }

    public void AppendNextRefreshes(List<BFSyncData.NextRefresh> nrs)
    {
        if (nrs == null)
            return;

        if (this.nextRefershes == null)
            this.nextRefershes = new List<BFSyncData.NextRefresh>();

        this.nextRefershes.AddRange(nrs);
    }

    public void AppendKillTips(BFSyncData.KillTips tips)
    {
        if (tips == null)
            return;

        if (this.killTips == null)
            this.killTips = new List<BFSyncData.KillTips>();

        this.killTips.Add(tips);
    }

    public void AppendKillTips(List<BFSyncData.KillTips> tips)
    {
        if (tips == null)
            return;

        if (this.killTips == null)
            this.killTips = new List<BFSyncData.KillTips>();

        this.killTips.AddRange(tips);
    }

    public void AppendUnlockSkill(BFSyncData.UnlcokSkill skill)
    {
        if (skill == null)
            return;

        if (this.unlockSkills == null)
            this.unlockSkills = new List<BFSyncData.UnlcokSkill>();

        this.unlockSkills.Add(skill);
    }

    public void AppendUnlockSkill(List<BFSyncData.UnlcokSkill> skill)
    {
        if (skill == null)
            return;

        if (this.unlockSkills == null)
            this.unlockSkills = new List<BFSyncData.UnlcokSkill>();

        this.unlockSkills.AddRange(skill);
    }

    public void AppendEntityData(List<BFEntityFrameData> entitys)
    {
        // Each incoming entry is folded into this frame's entry for the same tagId, which is
        // created if absent, so equal tags end up merged rather than listed twice.
        if (entitys != null)
        {
            foreach (BFEntityFrameData data in entitys)
            {
                BFEntityFrameData ed = GetOrAddEntityData(data.tagId);
                ed.AppendData(data);
            }
        }
    }
}
