/// <summary>
/// Declares the contracts shared by game entities and services. Every entity exposes its transform,
/// plane position, speeds, radius, visibility, team and client-driven move sync. Dynamic entities
/// add move state and move events, and fish add level, hp, AI and per-aspect controllers. Separate
/// interfaces cover AI node owners, XML-parsed config items, network state listeners and protocol
/// parser callbacks.
/// </summary>
public interface IBFEntity {
	UnityEngine.Transform trans { get; }
	float syncSpeed { get; set; }
	float localSpeed { get; set; }
	BFClientMoveData moveTarget { get; }
	BFClientMove moveNow { get; }
	UnityEngine.Vector2 planePos { get; }
	UnityEngine.Vector2 planeRot { get; }
	bool isDead { get; }
	bool isDestroyed { get; }
	float radius { get; }
	BFEntityType type { get; }
	int tagId { get; }
	int subId { get; }
	bool renderUpdate { get; set; }
	bool isServerVisible { get; }
	bool isClientVisible { get; }
	int teamId { get; }
	void SyncMoveByClient(BFClientMoveData move);
	void SyncMoveByClient(UnityEngine.Vector3 pos);
}

public interface IBFDynamic : IBFEntity {
	BFMoveState moveState { get; set; }
	MoveDriveType driveType { get; }
	BFSpeedCtrler speedCtrler { get; }
	void OnMoveEvent(BFMoveEvent type, params object[] arg);
}

/// <summary>
/// Listing IBFEntity beside IBFDynamic adds nothing, since IBFDynamic already extends it, so
/// implementers satisfy one set of members.
/// </summary>
public interface IBFFish : IBFDynamic, IBFEntity {
	UnityEngine.Transform hips { get; }
	int level { get; }
	int score { get; }
	int hp { get; }
	BFFishState state { get; set; }
	BFFishAI ai { get; }
	PrefabSlot slot { get; }
	bool isPlayerSelf { get; }
	bool isPlayerFocused { get; }
	FishBuffCtrler buffCtrler { get; }
	BFFishAniCtrler aniCtrler { get; }
	BFParticleCtrler particleCtrler { get; }
	BFFishMatCtrler matCtrler { get; }
	BFFishUICtrler uiCtrler { get; }
	void SendAIEvent(BFEntityEventType type, params object[] param);
	void Hide(bool hidden);
	void SetGameObjectAcitve(bool active);
}

/// <summary>
/// Gives AI nodes access to their fish, a named variable store, event triggers to register and
/// unregister, and the passEventType, passParam and ans slots they read and write.
/// </summary>
public interface IBFFishNodeOwner {
	void SendEvent(int cmd, object param = null);
	void RegisterEventTrigger(BattleFishAI.EventTrigger trigger);
	void UnregisterEventTrigger(BattleFishAI.EventTrigger trigger);
	IBFFish fishItf { get; }
	void SetVar(string name, object obj);
	object GetVar(string name);
	bool GetVarAsBool(string name);
	int passEventType { get; set; }
	object passParam { get; set; }
	object ans { get; set; }
	void StopStateMahine();
}

public interface IConfigItem {
	string GetKey();
	bool Parse(System.Xml.XmlNode node);
}

public interface INetStateListener {
	void OnNetStateChanged(NetState state, object param = null);
}

public interface SpProtoParserListener {
	void OnNewType(SpType type);
	void OnNewProtocol(SpProtocol protocol);
}
