/// <summary>
/// Plain data row built by BFBuffDropCfg.Parse from one XML item. The constructor copies its
/// arguments into public fields in the same order and does not validate or derive any value.
/// </summary>
public class BFBuffDropCfgItem {
	public int id;
	public string desc;
    public int prefabId;
    public float prefabScale;
    public float radius;
    public float existTime;
    public int buffId;

    public BFBuffDropCfgItem(int id, string desc, int prefabId, float prefabScale, float radius, float existTime, int buffId) {
        this.id = id;
		this.desc = desc;
        this.prefabId = prefabId;
        this.prefabScale = prefabScale;
        this.radius = radius;
        this.existTime = existTime;
        this.buffId = buffId;
	}
}
