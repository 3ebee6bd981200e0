/*
 * Sorting panel contract whose buttons are set by index with visibility, text and an Action<int>.
 */
using UnityEngine;
using System;

public interface IBagSortingView
{
    void CloseUI();

    void SetBtn(int index, bool isShow = false, string text = "", Action<int> act = null);
}
