/*
 * Controls the skin materials of a fish. At construction it collects one material per
 * SkinnedMeshRenderer under the fish transform and records the first one's render queue; later
 * calls tint, fade, reorder or swap those same materials. Lowering alpha saves earlier partial
 * alphas so a later call with 1 restores them, and the hit effect runs as a short sequence of
 * delayed calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFFishMatCtrler
{
	private IBFFish m_itf;

	private Transform m_trans;

	private Material[] m_skinMats;

	private bool m_isPlayingBeAttEff;

	/// <summary>
	/// Saved partial alphas, used last-in first-out; one list is shared by all skin materials.
	/// </summary>
	private List<float> m_alphas;

	private int m_renderQueue;

	public BFFishMatCtrler(IBFFish itf)
	{
		this.m_itf = itf;
		this.m_trans = itf.trans;
		this.m_alphas = new List<float>();
		this.InitMat();
	}

	private void InitMat()
	{
		SkinnedMeshRenderer[] renderers = this.m_trans.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (renderers == null || renderers.Length == 0)
		{
			return;
		}
		int count = renderers.Length;
		this.m_skinMats = new Material[count];
		for (int i = 0; i < count; i++)
		{
			// Reading renderer.material gives each renderer its own instance, so changes here
			// don't touch the shared asset.
			this.m_skinMats[i] = renderers[i].material;
		}
		// Only the first material's queue is kept, and ResetMatRenderQ restores every material to
		// it.
		this.m_renderQueue = this.m_skinMats[0].renderQueue;
	}

	public void SetBodyMat(int matId)
	{
		if (matId > 0)
		{
			SkinnedMeshRenderer bodyMesh = this.m_itf.slot.GetObj<SkinnedMeshRenderer>("bodyMesh");
			Material material = ResourceManager.instance.Instantiate<Material>(matId);
			if (null != material && null != bodyMesh)
			{
				// The array entry for the body renderer's current material is replaced, so later
				// tint, alpha and queue changes also reach the new material.
				int index = (this.m_skinMats != null) ? System.Array.IndexOf(this.m_skinMats, bodyMesh.sharedMaterial) : -1;
				bodyMesh.material = material;
				if (index >= 0)
				{
					this.m_skinMats[index] = material;
				}
			}
		}
	}

	public void PlayBeAttEff()
	{
		if (!this.m_isPlayingBeAttEff)
		{
			// Timeline: at 0s _AniChange is set to 0.34; at 0.1s a tint is applied and _AniChange
			// cleared; at 0.2s the colour returns to white and the effect can play again. Calls
			// made during those 0.2s are ignored.
			this.m_isPlayingBeAttEff = true;
			this.SetMatAniChange(0.34f);
			DelayCallMgr.Call(delegate
			{
				this.SetMatColor(new Color(1f, 0.30980393f, 0.30980393f, 1f));
				this.SetMatAniChange(0f);
			}, 0.1f);
			DelayCallMgr.Call(delegate
			{
				this.SetMatColor(Color.white);
				this.m_isPlayingBeAttEff = false;
			}, 0.2f);
		}
	}

	private void SetMatColor(Color color)
	{
		if (this.m_skinMats != null && this.m_skinMats.Length > 0)
		{
			int count = this.m_skinMats.Length;
			for (int i = 0; i < count; i++)
			{
				Material material = this.m_skinMats[i];
				// Each material keeps its own alpha, so tinting never undoes a fade.
				float a = material.GetColor("_Color").a;
				color.a = a;
				material.SetColor("_Color", color);
			}
		}
	}

	private void SetMatAniChange(float value)
	{
		if (this.m_skinMats != null)
		{
			int count = this.m_skinMats.Length;
			for (int i = 0; i < count; i++)
			{
				this.m_skinMats[i].SetFloat("_AniChange", value);
			}
		}
	}

	public void SetMatAlpha(float alpha)
	{
		if (this.m_skinMats != null)
		{
			int count = this.m_skinMats.Length;
			for (int i = 0; i < count; i++)
			{
				Material material = this.m_skinMats[i];
				Color color = material.GetColor("_Color");
				float a = color.a;
				// Example: a material at 0.8 faded to 0.5 saves 0.8; a later call with 1 pops it
				// and restores 0.8 rather than full opacity. A material already at 1 saves
				// nothing.
				if (alpha < 1f)
				{
					if (a < 1f)
					{
						this.m_alphas.Add(a);
					}
					color.a = alpha;
				}
				else if (this.m_alphas.Count > 0)
				{
					int index = this.m_alphas.Count - 1;
					color.a = this.m_alphas[index];
					this.m_alphas.RemoveAt(index);
				}
				else
				{
					color.a = alpha;
				}
				material.SetColor("_Color", color);
			}
		}
	}

	public void SetMatRenderQ(int renderQueue)
	{
		if (this.m_skinMats != null)
		{
			int count = this.m_skinMats.Length;
			for (int i = 0; i < count; i++)
			{
				this.m_skinMats[i].renderQueue = renderQueue;
			}
		}
	}

	public void ResetMatRenderQ()
	{
		if (this.m_skinMats != null)
		{
			int count = this.m_skinMats.Length;
			for (int i = 0; i < count; i++)
			{
				this.m_skinMats[i].renderQueue = this.m_renderQueue;
			}
		}
	}
}
