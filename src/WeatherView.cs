/*
 * Shows weather over a UI layer: a particle effect, a tinted background texture and drifting mist
 * sprites. CreateWeatherView loads a weather row and the prefab, then builds a WeatherPresenter
 * that drives this view through IWeatherView. The UI kind sets both the panel depth and the
 * effect's sort order. The effect loads asynchronously, so its order is applied again once it
 * arrives.
 */
using System;
using UnityEngine;

public class WeatherView : MonoBehaviour, IWeatherView
{
    public GameObject EffectRootObj;
    public UITexture BgAlphaTexture;
    public GameObject MistRootObj;
    public UIPanel panel;
    /// <summary>
    /// Sort-order helper on the loaded effect. It stays null until the load in CreateParticleEffect
    /// returns.
    /// </summary>
    SortingLayerAdjustment adjustment;

    public UISprite[] MistChildSp;
    GameObject mEffectChildObj = null;
    /// <summary>
    /// Parallel to MistChildSp and sized in Awake. Entries are created on the first SetMist call
    /// and reused afterwards.
    /// </summary>
    private TweenPosition[] tweenPos = null;

    private WeatherUIKind uiKind;

    void Awake()
    {
        tweenPos = new TweenPosition[MistChildSp.Length];
    }

    /// <summary>
    /// Returns null if the weather row, prefab, instance or component is missing. uiKind must be
    /// set before the presenter is built, because its constructor already applies the panel depth.
    /// </summary>
    public static WeatherView CreateWeatherView(GameObject parent, int weatherIdx, WeatherUIKind kind)
    {
        WeatherData data = DataStore.GetWeatherData(weatherIdx);
        if (data == null)
            return null;
        
        GameObject prefab = Resources.Load("UI/Weather/WeatherRoot") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load WeatherRoot prefab");
            return null;
        }

        GameObject go = NGUITools.AddChild(parent, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate WeatherRoot view");
            return null;
        }

        WeatherView view = go.GetComponent<WeatherView>();
        if (view == null)
        {
            Util.LogError("could not GetComponent WeatherView");
            return null;
        }

        view.uiKind = kind;
        WeatherPresenter presenter = new WeatherPresenter(view, data, kind);
        return view;
    }

	/// <summary>
	/// Sets the panel depth.
	/// 전투UI, 지도화면UI 위에만 나오면 depth=1로 설정
    /// 스토리 UI 위에 나오면 depth=112로 설정
	/// </summary>
    public void SetPanelDepth(WeatherUIKind kind)
    {
        uiKind = kind;
        SetEffectDepth();
        SetUIPanelDepth();
    }
    
    /// <summary>
    /// MapUI, BattleUI and NormalUI get sorting order 0, and MapStoryUI gets order 5. Any other
    /// kind leaves the panel unchanged.
    /// </summary>
    public void SetUIPanelDepth()
    {
        switch (uiKind)
        {
            case WeatherUIKind.MapUI:
            case WeatherUIKind.BattleUI:
            case WeatherUIKind.NormalUI:
                panel.depth = 1;
                panel.sortingOrder = 0;
                break;

            case WeatherUIKind.MapStoryUI:
				panel.depth = 112;
                panel.sortingOrder = 5;
                break;
        }
    }
    
    /// <summary>
    /// Does nothing until the effect has loaded, which is why the load callback calls it again.
    /// </summary>
    public void SetEffectDepth()
    {
        switch (uiKind)
        {
            case WeatherUIKind.MapUI:
            case WeatherUIKind.BattleUI:
            case WeatherUIKind.NormalUI:
                if (adjustment)
                    adjustment.setOrder(0);
                break;            

            case WeatherUIKind.MapStoryUI:
                if (adjustment)
                    adjustment.setOrder(6);
                break;
        }
    } 
    
    /// <summary>
    /// Each sprite tweens from its current position to x = -1000 at the same y, looping with a
    /// random 20 to 50 s duration and a 0 to 5 s delay, so the sprites drift out of step. Disabling
    /// the tween first lets an existing one be reconfigured. Because from is the current position,
    /// a repeated call starts from wherever the sprite is now.
    /// </summary>
    public void SetMist(Color32 color, string spName)
    {
        for (int i = 0; i < MistChildSp.Length; ++i)
        {
            if (!tweenPos[i])
            {
                tweenPos[i] = MistChildSp[i].gameObject.AddComponent<TweenPosition>();
            }

            tweenPos[i].enabled = false;
            tweenPos[i].from = MistChildSp[i].gameObject.transform.localPosition;
            tweenPos[i].to = new Vector3(-1000f, (MistChildSp[i].gameObject.transform.localPosition).y, 0f);
            tweenPos[i].duration = UnityEngine.Random.Range(20f, 50f);
            tweenPos[i].delay = UnityEngine.Random.Range(0f, 5f);
            tweenPos[i].style = UITweener.Style.Loop;
            tweenPos[i].PlayForward();
            MistChildSp[i].color = color;
            MistChildSp[i].spriteName = spName;
        }
    }
    
    public void SetAllMistKill()
    {
        // enable 만 false로
        if (tweenPos == null)
            return;

        for (int i = 0; i < tweenPos.Length; ++i)
        {
            if (tweenPos[i] == null)
                continue;

            tweenPos[i].enabled = false;
        }
    }
    
    public void SetMistActive(bool isActive)
    {
        MistRootObj.SetActive(isActive);
    }
    
    public void SetAlphaTextureActive(bool isActive)
    {
        BgAlphaTexture.gameObject.SetActive(isActive);
    }
    
    public void SetAlphaTextureColor(Color32 color)
    {
        BgAlphaTexture.color = color;
    }
    
    public void CreateParticleEffect(string effectName)
    {
        AssetLoader.loadWeather(effectName, (weather) =>
        {
            // The load returns later. If the root or the loaded object is gone by then, Unity's
            // null check fails and only a log is written.
            if (EffectRootObj && weather)
            {
                // NGUITools.AddChild resets the child's local transform, so the prefab's own
                // position, rotation and scale are saved and reapplied.
                Vector3 pos = weather.transform.localPosition;
                Quaternion rot = weather.transform.localRotation;
                Vector3 scale = weather.transform.localScale;

                mEffectChildObj = NGUITools.AddChild(EffectRootObj, weather);
                mEffectChildObj.name = effectName;

                mEffectChildObj.transform.localPosition = pos;
                mEffectChildObj.transform.localRotation = rot;
                mEffectChildObj.transform.localScale = scale;

                // The sort order is applied as soon as the helper exists.
                adjustment = mEffectChildObj.AddComponent<SortingLayerAdjustment>();
                SetEffectDepth();
            }
            else
                Util.Log("WeatherEffect is Error: weather = {0}", weather);
        });
    }

    public void DestroyEffect()
    {
        if (mEffectChildObj != null)
            GameObject.Destroy(mEffectChildObj);
    }
}
