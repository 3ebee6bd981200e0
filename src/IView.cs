/*
 * Common screen contract: show, back, close, destroy, activation, a back-title bar, a small-button
 * toggle and a loading flag.
 */
using System;
using UnityEngine;

public interface IView
{
	bool IsLoading { get; set; }

	event Action OnShow;
	event Action OnBack;

	void Show();

	void Back();

	void Destroy();

	void Close();

	void Active(bool b);

	/// <summary>
	/// callback defaults to null, so callers may leave it out.
	/// </summary>
	void HideBackTitle(Action callback = null);

	void ShowBackTitle(string title = "");

	void ShowSmallBtn(bool show);

	string GetTitle();

	MonoBehaviour GetParent();
}
