/*
 * Applies one WeatherData row to a weather view entirely inside the constructor. It replaces the
 * particle effect, sets or hides the background tint, starts or stops the mist, and finally sets
 * the panel depth.
 */
using UnityEngine;

public class WeatherPresenter
{
    IWeatherView view = null;
    WeatherData weatherData = null;

    public WeatherPresenter(IWeatherView view, WeatherData weatherData, WeatherUIKind kind)
    {
        this.view = view;
        this.weatherData = weatherData;

        InitParticle();
        InitBgTexture();
        InitMist();

        view.SetUIPanelDepth();
    }

    void InitParticle()
    {
        // Any earlier effect is removed first, so an empty effect name leaves no particles.
        view.DestroyEffect();

        if (string.IsNullOrEmpty(weatherData.EffectName))
            return;
            
        view.CreateParticleEffect(weatherData.EffectName);
    }

    void InitBgTexture()
    {
        // A zero alpha hides the tint texture; otherwise the four byte channels become its colour.
        if (weatherData.TextureA == 0)
        {
            view.SetAlphaTextureActive(false);
        }
        else
        {
            view.SetAlphaTextureActive(true);
            view.SetAlphaTextureColor(new Color32(weatherData.TextureR, weatherData.TextureG, weatherData.TextureB, weatherData.TextureA));
        }
    }

    void InitMist()
    {
        // 데이터가 없거나 알파값이 없으면 무조건 패스
        if (string.IsNullOrEmpty(weatherData.MistSpName) || weatherData.MistA == 0)
        {
            // The mist tweens are stopped before the mist root is hidden.
            view.SetAllMistKill();
            view.SetMistActive(false);
        }
        else
        {
            view.SetMistActive(true);
            view.SetMist(new Color32(weatherData.MistR, weatherData.MistG, weatherData.MistB, weatherData.MistA), weatherData.MistSpName);
        }
    }   
}
