/*
 * Records the tag of the fish this one last hit and the tag of its last attacker; AttackEnd resets
 * both to -1.
 */
using UnityEngine;

public class BFFishFightCtrler
{
	private IBFFish m_itf;

	public int tagIAttack;

	public int tagAttackMe;

	public BFFishFightCtrler(IBFFish itf)
	{
		this.m_itf = itf;
	}

	public void AttackOther(int attackedTag)
	{
		this.tagIAttack = attackedTag;
	}

	public void BeAttacked(int attackerTag)
	{
		this.tagAttackMe = attackerTag;
	}

	public void AttackEnd()
	{
		this.tagIAttack = -1;
		this.tagAttackMe = -1;
	}
}
