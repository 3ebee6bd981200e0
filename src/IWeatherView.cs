/*
 * Weather display contract: tinted mist sprites, an alpha texture overlay with its own colour,
 * particle effects by name, and panel depth.
 */
using UnityEngine;

public interface IWeatherView
{
	void SetUIPanelDepth();

	void SetMist(Color32 color, string spName);

	void SetAllMistKill();

	void SetMistActive(bool isActive);

	void SetAlphaTextureActive(bool isActive);

	void SetAlphaTextureColor(Color32 color);

	void CreateParticleEffect(string effectName);

	void DestroyEffect();
}
