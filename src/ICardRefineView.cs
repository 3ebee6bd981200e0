/*
 * View contract for a card refine screen. It raises events for material selection, both refine
 * actions and a long press hint, and SetData takes the card together with the chosen material
 * serial.
 */
using UnityEngine;
using System;


public interface ICardRefineView
{
    event Action OnShow;
    event Action OnSelectMaterial;
    event Action OnRefine;
    event Action OnRefineSp;
    event Action OnLongPressHint;

    void ChangeBackground(string filename);

    void SetCharacterTexture(string textureName);

    void SetNewbie(); 

    void SetTitle(string title);

    void PopView();

    void SetUIActive(bool isShow);

    void SetData(CardInfo info,int materialSerial);

    void SetMaterialEnable(bool isEnable);
}
