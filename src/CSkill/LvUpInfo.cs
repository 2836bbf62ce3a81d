/*
 * Level-scaled value table parsed from text such as "5,10|2,1": breakpoint levels before the pipe,
 * per-level increments after it. Calc adds each band's increment once for every level spent inside
 * that band.
 */
using System;
using UnityEngine;

namespace CSkill {
	/// <summary>
	/// 技能等级提升规则类
	/// 基础属性(比如技能CD）增加N点，然后每级递减增加A点， 比如1级到5级的增加数值由2降低1递减
	/// </summary>
	public class LvUpInfo {
		static readonly char[] s_split_q = new[] { ',' };

		int[] mLv;
		float[] mVal;

		public LvUpInfo() {

		}

		public int Count {
			get {
				if( mLv == null ) {
					return 0;
				}
				return mLv.Length;
			}
		}

		public int GetLv( int idx ) {
			return mLv[idx];
		}

		public float GetValue( int idx ) {
			return mVal[idx];
		}

		/// <summary>
		/// Example with levels 5,10, increments 2,1 and base 10. Level 7 adds (5-1)*2=8, then
		/// (7-5)*1=2, for 20. Level 12 adds 8, then (10-5)*1=5, for 23, since levels past the last
		/// breakpoint add nothing. Level 1 returns the base.
		/// </summary>
		public float Calc( int lv, float baseValue ) {
			int len = Count;
			if( len <= 0 ) {
				return baseValue;
			}

			float val = baseValue;
			int preLv = 1;
			for( int i = 0; i < len; ++i ) {
				int curLv = mLv[i];
				if( lv <= curLv ) {
					val += (lv - preLv) * mVal[i];
					break;
				} else {
					val += (curLv - preLv) * mVal[i];
					preLv = curLv;
				}
			}

			return val;
		}

		/// <summary>
		/// Clears the table first, so a failed parse leaves it empty. Empty input is valid and
		/// means no scaling. Both halves must be non-empty, have equal entry counts after empty
		/// entries are dropped, and parse as int and float respectively.
		/// </summary>
		public bool ReadString( string ctx ) {
			mLv = null;
			mVal = null;

			if( string.IsNullOrEmpty( ctx ) ) {
				return true;
			}
			int idx = ctx.IndexOf( '|' );
			if( idx == -1 || idx >= ctx.Length ) {
				return false;
			}
			string ls1 = ctx.Substring( 0, idx );
			if( string.IsNullOrEmpty( ls1 ) ) {
				return false;
			}
			string ls2 = ctx.Substring( idx + 1, ctx.Length - (idx + 1) );
			if( string.IsNullOrEmpty( ls2 ) ) {
				return false;
			}

			string[] el1 = ls1.Split( s_split_q, StringSplitOptions.RemoveEmptyEntries );
			if( el1 == null ) {
				return false;
			}
			string[] el2 = ls2.Split( s_split_q, StringSplitOptions.RemoveEmptyEntries );
			if( el2 == null ) {
				return false;
			}
			if( el1.Length != el2.Length ) {
				return false;
			}

			int cnt = el1.Length;
			var tmplv = new int[cnt];
			var tmpval = new float[cnt];
			for( int i = 0; i < cnt; ++i ) {
				int a = 0;
				float b = 0;
				if( !int.TryParse( el1[i], out a ) ) {
					return false;
				}
				if( !float.TryParse( el2[i], out b ) ) {
					return false;
				}
				tmplv[i] = a;
				tmpval[i] = b;
			}

			mLv = tmplv;
			mVal = tmpval;

			return true;
		}
	}
}
