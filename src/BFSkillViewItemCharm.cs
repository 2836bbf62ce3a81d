/*
 * Skill button that keeps all of BFSkillViewItem's behaviour unchanged.
 */
using UnityEngine;

public class BFSkillViewItemCharm : BFSkillViewItem
{
};
