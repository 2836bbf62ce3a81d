/*
 * Event dispatch for skills. CEventCallbackTab keeps one callback list per event id. CEventCenter
 * sits in front of it: on register and unregister it expands a group event id into its member ids,
 * and it refuses to emit a group id directly. The group table is static and shared by all centers;
 * sInit creates it empty on first construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CSkill {
	public class CEventCallbackTab {
		// mEventTab会导致GC
		private Dictionary<int, List<CEventCallback>> mEventTab = new Dictionary<int, List<CEventCallback>>();

		public CEventCallbackTab() {
		}

		public void EmitEvent( CEvent event_, object param ) {
			int ev = (int)event_;

			List<CEventCallback> ls = null;
			if( !mEventTab.TryGetValue( ev, out ls ) ) {
				return;
			}

			// Callbacks run over a copy, so registering or unregistering inside a callback does
			// not change the current round.
			var snap = ls.ToArray();
			int idx = 0, len = snap.Length;
			for( ; idx < len; ++idx ) {
				var it = snap[idx];
				it( event_, param );
			}
		}

		/// <summary>
		/// The list for an event id is created on its first registration and is never removed.
		/// </summary>
		public void Register( CEvent event_, CEventCallback cb ) {
			int ev = (int)event_;

			List<CEventCallback> ls = null;
			if( !mEventTab.TryGetValue( ev, out ls ) ) {
				ls = new List<CEventCallback>();
				mEventTab.Add( ev, ls );
			}
			if( ls.Contains( cb ) ) {
				// 重复注册暂时不管
				return;
			}
			ls.Add( cb );
		}

		/// <summary>
		/// Unknown events or callbacks are ignored, and an emptied list stays in the table.
		/// </summary>
		public void UnRegister( CEvent event_, CEventCallback cb ) {
			int ev = (int)event_;
			List<CEventCallback> ls = null;
			if( !mEventTab.TryGetValue( ev, out ls ) ) {
				return;
			}
			ls.Remove( cb );
		}
	}


	public class CEventCenter {
		static Dictionary<int, int[]> sGroupList;

		CEventCallbackTab mCbLs;

		public CEventCenter() {
			mCbLs = new CEventCallbackTab();
			sInit();
		}

		public void EmitEvent( CEvent event_, object param ) {
			if( sGroupList.ContainsKey( (int)event_ ) ) {
				// if event is a group event, just return!
				return;
			}
			mCbLs.EmitEvent( event_, param );
		}

		/// <summary>
		/// A group id registers the callback on each member event rather than on the group itself.
		/// </summary>
		public void Register( CEvent event_, CEventCallback cb ) {
			int ev = (int)event_;
			int[] arr = null;
			if( !sGroupList.TryGetValue( ev, out arr ) ) {
				mCbLs.Register( event_, cb );
				return;
			}

			int idx = 0, len = arr.Length;
			for( ; idx < len; ++idx ) {
				mCbLs.Register( (CEvent)arr[idx], cb );
			}
		}

		public void UnRegister( CEvent event_, CEventCallback cb ) {
			int ev = (int)event_;
			int[] arr = null;
			if( !sGroupList.TryGetValue( ev, out arr ) ) {
				mCbLs.UnRegister( event_, cb );
				return;
			}

			int idx = 0, len = arr.Length;
			for( ; idx < len; ++idx ) {
				mCbLs.UnRegister( (CEvent)arr[idx], cb );
			}
		}

		static void sInit() {
			if( sGroupList != null ) {
				return;
			}

			sGroupList = new Dictionary<int, int[]>();
		}
	}
}
