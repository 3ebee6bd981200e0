/*
 * Declares the character classes and the view contract for role creation.
 */
using UnityEngine;
using System;

public enum CharacterClassKind
{
    Warrior = 0,
    Fighter = 1,
    Mage = 2,
    Thief = 3,
}
    
public interface ICreateRoleView
{
    event Action DoChageRole;
    event Action<int> DoSelectRole;
    /// <summary>
    /// DoFinishSelect hands its subscriber an Action, so each handler receives a callback along
    /// with the event.
    /// </summary>
    event Action<Action> DoFinishSelect;

    void ChangeBackground(string filename);

    void SetRoleName(int idx, string name);

    void CenterOnIndex(int idx);
}
