using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Create role presenter.
/// </summary>
public class CreateRolePresenter
{
	/// <summary>
	/// Presenter for role creation: the two role IDs and the voice clips are matched by position,
	/// index 0 to the male choice and index 1 to the female choice.
	/// </summary>
	private ICreateRoleView view;
	
	/// <summary>
	/// The role ID.
	/// </summary>
	private readonly int[] RoleID = new int[] { 1014003, 1014004 };
	
	/// <summary>
	/// The name of the audio.
	/// </summary>
	private readonly string[] AudioName = new string[] { "CreateRole_Role01", "CreateRole_Role02" };
	
	/// <summary>
	/// The m select index.
	/// </summary>
	private int mSelectIdx;
	
	public CreateRolePresenter(ICreateRoleView view)
	{
		this.view = view;
	}
	
	/// <summary>
	/// Init and load all data.
	/// </summary>
	public IEnumerator Init()
	{
		// Background, voice clips and role textures load as one group, and the view is touched
		// only after the whole group completes.
		CallbackGroup group = new CallbackGroup();
		
		group.add<string, Texture2D>(AssetLoader.loadUiBackground, "BG_for_UI",
			(texture)=>{
				return texture;
			});
		
		for (int i = 0; i < this.AudioName.Length; ++i)
		{
			group.add<string, AudioClip>(AssetLoader.loadSound, this.AudioName[i],
				(clip)=>{
					return clip;
				});
		}
		
		for (int i = 0; i < this.RoleID.Length; ++i)
		{
			CardData data = DataStore.GetCardData(this.RoleID[i]);
			
			// A role missing from card data is skipped, so its texture is not loaded and its name
			// label keeps the prefab text.
			if (data == null)
				continue;
			
			group.add<string, Texture2D>(AssetLoader.loadCardTexture, data.RoleTextureName,
				(texture)=>{
					return texture;
				});
		}
		
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		// wait load
		while (wait.MoveNext())
			yield return wait.Current;
		
		this.view.ChangeBackground("BG_for_UI");
		this.view.CenterOnIndex(this.mSelectIdx);
		
		for (int i = 0; i < this.RoleID.Length; ++i)
		{
			CardData data = DataStore.GetCardData(this.RoleID[i]);
			
			if (data == null)
				continue;
			
			this.view.SetRoleName(i, data.Name);
		}
	}
	
	/// <summary>
	/// Changes the role.
	/// </summary>
	public void DoChangeRole()
	{
		if (this.mSelectIdx == 0)
		{
			this.view.CenterOnIndex(1);
		}
		else
		{
			this.view.CenterOnIndex(0);
		}
	}
	
	/// <summary>
	/// Dos the select data.
	/// </summary>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public void DoSelectData(int idx)
	{
		// Folds any index, including a negative one, into 0 or 1; for example, -3 becomes 1.
		this.mSelectIdx = Math.Abs(idx)%2;
		
		if(mSelectIdx >= AudioName.Length)
		{
			Util.Log("Create Role Idx is out of range Idx = {0}" ,mSelectIdx);
			return;
		}
		AudioClip clip = AssetLoader.getCachedSound(AudioName[mSelectIdx]);
		if(clip != null)
		{
			App.playSound(clip);
		}
		else
		{
			Util.Log("CreateRole PlayTalkSound Not Found Audio");
		}
		
		
	}
	
	/// <summary>
	/// Dos the finish select. Choose the role. 
	/// </summary>
	public void DoFinishSelect(Action act)
	{
		int role = (this.mSelectIdx == 0) ? (int)eGender.Male : (int)eGender.Female;
		
		ServerProxy.chooseRole(role, (result) => {
			if (result == Result.SUCCEED)
			{
				Partytrack.sendEvent(27891);
				if(act!=null)
				{
					act();
				}
			}
		});
	}
	
	private enum eGender
	{
		Male = 1,
		Female = 2
	}
}
