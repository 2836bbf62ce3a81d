/*
 * A UIToggle subclass that forwards selection to a callback together with attached data. Awake
 * registers onChangeHandler, which calls OnClickHandler with m_data only when the toggle turns on.
 * Setting data calls updateState, an empty hook for subclasses, which Awake also calls once.
 */
using System;
using UnityEngine;

/// <summary>
/// This class 简单实现不改变 default state
///已放弃继承TabGroup
/// </summary>
public class TabBtnCpm_Imp : UIToggle {
	public delegate void OnClickCallBackFunction(params object[] args);
	
	public OnClickCallBackFunction OnClickHandler;
	protected System.Object m_data;

	public System.Object data {
		get {
			return m_data;
		}
		set {
			m_data = value;
			updateState ();
		}
	}

	protected virtual void Awake() {
		onChange.Add(new EventDelegate (onChangeHandler));
		updateState ();
	}

	protected virtual void onChangeHandler() {
		if (value) {
			onClickHandler(gameObject);
		}
	}

	protected virtual void onClickHandler(GameObject target) {
		if (OnClickHandler != null) {
			// m_data has the static type object, so it is wrapped as args[0] even when it holds an
			// array or null.
			OnClickHandler (m_data);
		}
	}

	protected virtual void updateState() {
	}
}
