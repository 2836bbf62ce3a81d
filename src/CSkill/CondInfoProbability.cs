/*
 * Condition read from the "compare", "value_type" and "value" attributes. The first two are cast
 * straight to ValueCompareType and ValueType with no range check. GetCondVal returns the value for
 * every parameter index and level, and CalcRes always reports false.
 */
using UnityEngine;
using System.Xml;
using CSkill;
using System;

namespace CSkill
{
	/// <summary>
	/// 随机概率条件
	/// </summary>
	public class CondInfoProbability : CondInfo
	{
		protected float m_value;
		/// <summary>
		/// The Less and Ptcg defaults apply only until ReadXml runs, because it assigns both fields
		/// from attributes.
		/// </summary>
		protected ValueCompareType m_compareType = ValueCompareType.Less; 
		protected ValueType m_valueType = ValueType.Ptcg;

		public CondInfoProbability(){
			mType = CondType.kProbability;
		}

		public ValueCompareType compareType{
			get{ return m_compareType;}
		}

		public ValueType valueType{
			get{ return m_valueType;}
		}

		public float value{
			get{ return m_value;}
		}

		public static CondInfo Create ()
		{
			return new CondInfoProbability ();
		}

		public override bool ReadXml (XmlTextReader rd)
		{
			if (!base.ReadXml (rd))
				return false;

			m_compareType = (ValueCompareType)XmlConvert.ToInt32 (rd.GetAttribute ("compare"));
			m_valueType = (ValueType)XmlConvert.ToInt32 (rd.GetAttribute ("value_type"));
			m_value = XmlConvert.ToSingle (rd.GetAttribute ("value"));
			return true;
		}

		public override float GetCondVal (int paramIdx, int lv)
		{
			return m_value;
		}

		public override bool CalcRes (CEventInfo info, SkillData skillData)
		{
			return false;
		}
	}
}
