/// <summary>
/// Data row for one bullet, filled in through the constructor when BFBulletCfg.Parse reads an item.
/// Its resId holds the XML prefab_id value.
/// </summary>
public class BFBulletCfgItem {
	public int id;
	public string desc;
	public int resId;
	public float radius;
	public float blastRange;
	public int blastParticle;

	public BFBulletCfgItem(int id, string desc, int resId, float radius, float blastRange, int blastParticle) {
		this.id = id;
		this.desc = desc;
		this.resId = resId;
		this.radius = radius;
		this.blastRange = blastRange;
		this.blastParticle = blastParticle;
	}
}
