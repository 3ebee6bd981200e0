/*
 * Tavern screen raising info, two-int buy and reset events; CanUpdateCharacter is a read-write
 * flag callers can toggle.
 */
using System;
using System.Collections.Generic;

public interface ITavernView
{
    event Action<int> OnCharacterInfo;
    event Action<int, int> OnBuyCharacter;
    event Action OnResetCharacter;
    event Action OnTimeResetCharacter;

    bool CanUpdateCharacter { get; set;}
    void SetCharacters(List<ExploreCharacterType> exploreCharacters);
    void SetNpcMessage(string s);
    void ShowMessage(string s);
    void SetResetItemCount(int count);
}
