/*
 * Animates the "_Amount" float on the attached UITexture's material. Fading in counts it down from
 * 1 to 0, and fading out counts it up from 0 to 1. ShowFadeIn or ShowFadeOut sets the start value
 * and clears the finished flag. FixedUpdate then steps that direction on each physics tick until
 * the value crosses its bound. At that point Finish sets the flag and invokes
 * OnCircleFadeInFinished once for that run.
 */
using UnityEngine;
using System;

public class CircleFadeInEffect : MonoBehaviour
{
	public float changeAmount = 1; //シェーダーに渡す_Amountの変化量 
	public float timeScale = 1; //-1にすると減算になる（始めは色が洗われているが、ゆっくり透明になっていく見た目

	private UITexture m_Texture;
	private float shaderAmount = 0; //シェーダーに渡す_Amount変数

	public bool IsbFadeIn = false;
	private bool isFinished = true;

	public Action OnCircleFadeInFinished = null;

	void Start()
	{
		if(IsbFadeIn == true)
		{
			shaderAmount = 1;
		}
		else
		{
			shaderAmount = 0;
		}
		// Start runs after Awake, so the texture is already cached, and the material matches
		// IsbFadeIn before any fade begins.
		m_Texture.material.SetFloat("_Amount", shaderAmount);
	}
	
	void Awake(){
		m_Texture = GetComponent<UITexture>();
	}
	
	public void ShowFadeIn()
	{
		shaderAmount = 1;
		IsbFadeIn = true;
		isFinished = false;
	}

	public void ShowFadeOut()
	{
		shaderAmount = 0;
		IsbFadeIn = false;
		isFinished = false;
	}

	void FixedUpdate()
	{
		if(isFinished == true)
		{
			return;
		}

		if(IsbFadeIn == true){
			FadeIn();
		}else{
			FadeOut();
		}
	}

	private void FadeIn()
	{
		if(m_Texture == null)
		{
			// A missing texture or panel skips the tick but leaves isFinished false, so the fade
			// retries on every later tick.
			return;
		}

		if(m_Texture.panel == null)
		{
			return;
		}

		m_Texture.material.SetFloat("_Amount", shaderAmount);
		// The panel's draw calls are rebuilt so the changed material value is actually drawn.
		m_Texture.panel.RebuildAllDrawCalls();
		
		// With changeAmount 1, timeScale 1 and a fixedDeltaTime of 0.02, each tick subtracts 0.02,
		// so going from 1 to 0 takes 50 ticks, about one second.
		shaderAmount -= changeAmount * Time.fixedDeltaTime * timeScale;
		
		if (shaderAmount <= 0){
			m_Texture.material.SetFloat ("_Amount", 0);
			
			Finish();
		}
	}
	
	private void FadeOut()
	{
		if(m_Texture == null)
		{
			return;
		}
		
		if(m_Texture.panel == null)
		{
			return;
		}
		
		m_Texture.material.SetFloat("_Amount", shaderAmount);
		m_Texture.panel.RebuildAllDrawCalls();
		
		shaderAmount += changeAmount * Time.fixedDeltaTime * timeScale;
		
		if (shaderAmount >= 1){
			Finish();
		}
	}

	private void Finish()
	{
		// The flag is set before the callback, so a callback that calls ShowFadeIn or ShowFadeOut
		// starts a new run that is not cancelled here.
		isFinished = true;

		//コールバックを呼び出す
		if(OnCircleFadeInFinished != null)
		{
			OnCircleFadeInFinished();
		}
	}
}
