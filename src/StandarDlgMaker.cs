/*
 * Drives a dialog prefab whose parts are wired in as public fields. InitDlg sets the title and
 * content, shows zero, one or two buttons, and stretches a shadow to catch clicks outside the
 * dialog. It hooks each button to run its callback and, when selfDestroy is set, to destroy the
 * dialog. InitCheckboxDlg adds a toggle that reports its new state. The destroy callback fires
 * from OnDestroy, whichever click removed the dialog.
 */
using System;

using UnityEngine;

public class StandarDlgMaker : MonoBehaviour
{
	public GameObject closeBtn;
	public GameObject blueBtn;
	public UILabel blueBtnLbl;
	public GameObject yellowBtn;
	public UILabel yellowBtnLbl;
	public UILabel contentLbl;
	public UILabel titleLbl;
	public GameObject shadow;
	public DelegateFunc onDestroyCb;
	public GameObject checkbox;
	public GameObject selectSprite;
	public GameObject unselectSprite;
	public UILabel checkboxLabel;
	public Action<bool> onCheckBoxSelect;

	void Start()
	{
		// Toggling the object off and back on reruns OnDisable and OnEnable on it and its
		// children.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
	}

	public void InitDlg(string titleText, 
	                    string contentText, 
	                    bool withCloseBtn,
	                    int btnCnt, 
	                    string blueBtnText, 
	                    guiMouseClick blueBtnCb, 
	                    string yellowBtnText, 
	                    guiMouseClick yellowBtnCb, 
	                    guiMouseClick closeBtnCb, 
	                    guiMouseClick shadowCb,
	                    DelegateFunc destroyCb,
	                    bool selfDestroy,
                        NGUIText.Alignment alignment = NGUIText.Alignment.Automatic)
	{
		titleLbl.text = titleText;
		// Content is prefixed with a fixed NGUI markup tag, so contentLbl needs encoding enabled.
		contentLbl.text = string.Format("[165986]{0}", contentText);
        contentLbl.alignment = alignment;

		// A btnCnt of 0 hides both buttons; 1 centers the yellow button alone; 2 keeps both at
		// their prefab positions. Any other value changes nothing, leaving both buttons visible
		// with no handlers.
		switch(btnCnt)
		{
			case 0:
				blueBtn.SetActive(false);
				yellowBtn.SetActive(false);
				break;
			case 1:
				blueBtn.SetActive(false);
				yellowBtn.transform.localPosition = Vector3.zero;
				yellowBtnLbl.text = yellowBtnText;
				NGUIUtil.MakeButton(yellowBtn, delegate(GameObject btnObj){
					// Unity defers Destroy to the end of the frame, so the callback below still
					// runs after destruction is requested.
					if(selfDestroy)
					{
						UnityEngine.Object.Destroy(this.gameObject);
					}
					if(yellowBtnCb != null)
					{
						yellowBtnCb.Invoke(btnObj);
					}
				});
				break;
			case 2:
				blueBtnLbl.text = blueBtnText;
				yellowBtnLbl.text = yellowBtnText;
				NGUIUtil.MakeButton(blueBtn, delegate(GameObject btnObj){
					if(selfDestroy)
					{
						UnityEngine.Object.Destroy(this.gameObject);
					}
					if(blueBtnCb != null)
					{
						blueBtnCb.Invoke(btnObj);
					}
				});	
				NGUIUtil.MakeButton(yellowBtn, delegate(GameObject btnObj){
					if(selfDestroy)
					{
						UnityEngine.Object.Destroy(this.gameObject);
					}
					if(yellowBtnCb != null)
					{
						yellowBtnCb.Invoke(btnObj);
					}
				});
				break;
			default:
				break;
		}

		UISprite sprite = shadow.GetComponent<UISprite>();
		// Sized to ten times the screen so the shadow covers the whole view and its collider
		// catches any click outside the dialog.
		sprite.width = Screen.width * 10;
		sprite.height = Screen.height * 10;
		NGUITools.AddWidgetCollider(shadow);
		NGUIUtil.MakeButton(shadow, delegate(GameObject btnObj){
			// A shadow click closes the dialog only when shadowCb is set; without a callback the
			// click is simply absorbed.
			if(shadowCb != null)
			{
				shadowCb.Invoke(btnObj);
				if(selfDestroy)
				{
					UnityEngine.Object.Destroy(this.gameObject);
				}
			}
		});
		
		if(!withCloseBtn)
		{
			closeBtn.SetActive(false);
		}
		else
		{
			NGUIUtil.MakeButton(closeBtn, delegate(GameObject btnObj)
			{
				if(closeBtnCb != null)
				{
					closeBtnCb.Invoke(btnObj);
				}
				if(selfDestroy)
				{
					UnityEngine.Object.Destroy(this.gameObject);
				}
			});
		}
		
		NGUIUtil.PanelAppear(this.gameObject, 0);
		// Runs from OnDestroy, whichever path destroys the dialog.
		onDestroyCb = destroyCb;
	}

	#region checkbox
	public void InitCheckboxDlg(string checkboxText,
	                   			Action<bool> checkboxfunc,
	                   			string titleText, 
	                            string contentText, 
	                            bool withCloseBtn,
	                            int btnCnt, 
	                            string blueBtnText, 
	                            guiMouseClick blueBtnCb, 
	                            string yellowBtnText, 
	                            guiMouseClick yellowBtnCb, 
	                            guiMouseClick closeBtnCb, 
	                            guiMouseClick shadowCb,
	                            DelegateFunc destroyCb,
	                            bool selfDestroy,
                        		NGUIText.Alignment alignment = NGUIText.Alignment.Automatic)
	{
		InitDlg(titleText, contentText, withCloseBtn, btnCnt, blueBtnText, blueBtnCb, yellowBtnText, yellowBtnCb, 
                closeBtnCb, shadowCb, destroyCb, selfDestroy,alignment);

		if(checkboxLabel != null)
			checkboxLabel.text = checkboxText;
		onCheckBoxSelect = checkboxfunc;
		
		if(checkbox != null)
		{
			UIEventListener.Get(checkbox).onClick = OnClickCheckBoxBtn;
		}
	}

	private void OnClickCheckBoxBtn(GameObject go)
	{
		if(onCheckBoxSelect != null)
		{
			// Reports the state after the toggle: if selectSprite is hidden now it is about to be
			// shown, so true means selected.
			onCheckBoxSelect(!selectSprite.activeSelf);
		}
		
		// Both sprites flip, so they stay opposite only if the prefab starts with exactly one of
		// them active.
		NGUITools.SetActive(selectSprite, !selectSprite.activeSelf);
		NGUITools.SetActive(unselectSprite, !unselectSprite.activeSelf);
	}

	#endregion

	void OnDestroy()
	{
		if(onDestroyCb != null)
		{
			onDestroyCb();
		}
	}
}
