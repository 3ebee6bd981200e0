/*
 * Drives an announcement screen through an injected view and repository: Init loads two background
 * textures, then shows the current tab's list. The tab state moves among Normal, Old and Detail.
 * OnBtn toggles between the two list tabs, clicking a list entry opens Detail, and OnBack either
 * returns from Detail to the remembered list tab or closes the view. Each list rebuild binds its
 * entries through SetChildData, which also hooks up the click that opens Detail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnnouncementPresenter
{
	const string BG_BACK = "UI_BG_SINING";
	const string BG_FRONT = "UI_BG_story";

	IAnnouncementView view;
	IAnnouncementRepository repository;

	/// <summary>
	/// Tab that was shown before Detail was entered, so OnBack can restore Normal or Old.
	/// </summary>
	AnnouncementTabKind mLastTabKind = AnnouncementTabKind.Normal;
	AnnouncementTabKind mCurTabKind = AnnouncementTabKind.Normal;

	public AnnouncementPresenter( IAnnouncementView view ) : this( view, new AnnouncementRepository() )
	{
	}

	public AnnouncementPresenter( IAnnouncementView view, IAnnouncementRepository repository )
	{
		this.view = view;
		this.repository = repository;
	}

	public IEnumerator Init()
	{
		CallbackGroup group = new CallbackGroup()
			.add<string, Texture2D>( AssetLoader.loadUiBackground, BG_BACK, t => t != null )
			.add<string, Texture2D>( AssetLoader.loadStageBackground, BG_FRONT, t => t != null );

		// Steps the group wait by hand and passes each yielded value up, so the caller's coroutine
		// resumes only once both texture loads finish.
		IEnumerator wait = AssetLoader.waitGroupComplete( group );
		while( wait.MoveNext() )
		{
			yield return wait.Current;
		}

		// Backgrounds and the first list are applied on the frame after loading completes.
		App.runAtNextFrame( () =>
		{
			view.ChangeBackground( BG_BACK );
			view.ChangeBackgroudForward( BG_FRONT );
			ShowCurTabPage();
		} );
	}

	public void ChangeTabKind( AnnouncementTabKind kind )
	{
		mCurTabKind = kind;
		ShowCurTabPage();
	}

	private void ShowCurTabPage()
	{
		// Detail has no case, so calling this while in Detail changes nothing.
		switch ( mCurTabKind )
		{
			case AnnouncementTabKind.Normal:
				view.CreateChildList( repository.GetAnnouncementList(), SetChildData );
				view.SetBtnLbl( GlobalString.Text_OldAnnouncement );
				break;
			case AnnouncementTabKind.Old:
				view.CreateChildList( repository.GetOldAnnouncementList(), SetChildData );
				view.SetBtnLbl( GlobalString.Text_NewAnnouncement );
				break;
		}
	}

	private void SetChildData( AnnouncementInfo info, AnnouncementChild child )
	{
		child.info = info;
		child.InfoLbl.text = info.title;

		SetAnnouncementKindInfo( info.kind, child.KindSp, child.KindLbl );

		// Clicking an entry swaps the list for the detail view and records the list tab, so OnBack
		// can return to it.
		child.ClickAct += data =>
		{
			view.SetListGroupActive( false );
			view.SetDetailGroupActive( true );
			view.SetDetailData( data, child );

			mLastTabKind = mCurTabKind;
			mCurTabKind = AnnouncementTabKind.Detail;
		};
	}

	private void SetAnnouncementKindInfo( AnnouncementKind kind, UISprite kindSp, UILabel kindLbl )
	{
		// The label takes the sprite's colour except for Maintainance and Update, which use their
		// own; kinds without a case leave both untouched.
		switch ( kind )
		{
			case AnnouncementKind.Activity:
				kindSp.color = new Color32( 255, 130, 0, 255 );
				kindLbl.text = GlobalString.Text_AnnounceActivity;
				kindLbl.color = kindSp.color;
				break;
			case AnnouncementKind.Importance:
				kindSp.color = new Color32( 255, 0, 0, 255 );
				kindLbl.text = GlobalString.Text_AnnounceImportance;
				kindLbl.color = kindSp.color;
				break;
			case AnnouncementKind.Maintainance:
				kindSp.color = new Color32( 0, 255, 0, 255 );
				kindLbl.text = GlobalString.Text_AnnounceMaintainance;
				kindLbl.color = new Color32( 100, 255, 70, 255 );
				break;
			case AnnouncementKind.Notification:
				kindSp.color = new Color32( 255, 255, 0, 255 );
				kindLbl.text = GlobalString.Text_AnnounceNotification;
				kindLbl.color = kindSp.color;
				break;
			case AnnouncementKind.Update:
				kindSp.color = new Color32( 255, 0, 248, 255 );
				kindLbl.text = GlobalString.Text_AnnounceUpdate;
				kindLbl.color = new Color32( 255, 0, 130, 255 );
				break;
		}
	}

	public void OnBack()
	{
		if( mCurTabKind == AnnouncementTabKind.Detail )
		{
			// Rebuilds the remembered list before the list group is shown again.
			ChangeTabKind( mLastTabKind );
			view.SetListGroupActive( true );
			view.SetDetailGroupActive( false );
		}
		else
		{
			view.Close();
		}
	}

	public void OnBtn()
	{
		// Only toggles between Normal and Old; in Detail the button does nothing.
		switch( mCurTabKind )
		{
			case AnnouncementTabKind.Normal:
				ChangeTabKind( AnnouncementTabKind.Old );
				break;
			case AnnouncementTabKind.Old:
				ChangeTabKind( AnnouncementTabKind.Normal );
				break;
		}
	}
}
