/*
 * Tavern data: NPC messages by character class, money per currency and the character list, plus
 * purchase and item, coin or time resets, with success and reset events.
 */
using System;
using System.Collections.Generic;

public interface ITavernRepository
{
    event Action OnBuySuccess;
    event Action OnResetCharacter;
    List<int> GetNpcMessageIDs(CharacterClassKind kind);
    string GetNpcMessage(CharacterClassKind kind, int npcTalkID);
    int GetMoney(CurrencyKind currency);
    void BuyCharacter(int index, int characterID);
    int GetResetItemCount();
    void UseItemResetCharacters();
    void UseCoinResetCharacters();
    void TimeResetCharacters();
    List<ExploreCharacterType> GetCharacters();
}
