using UnityEngine;

/// <summary>
/// カードの詳細表示Prefab
/// </summary>
public class CardDetailHintChild : MonoBehaviour
{
    /// <summary>
    /// cardPicのテキモデルは公開する
    /// </summary>
    public UITexture CardPic;
}
