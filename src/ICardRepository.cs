/*
 * Card data contract for refine materials, refine cost, skill level-up data and two server
 * requests, which take an Action and an Action<int> callback respectively.
 */
using System;
using System.Collections.Generic;

public interface ICardRepository
{
    List<CardInfo> GetRefineMaterial(int serial, int materialSerial);

    List<CardInfo> GetSkillLvUpCardData();

    void SendSkillLvUp(int cardserial, int idx, Action act);

    int GetRefineCost(CardInfo info);

    void SetCardRefineServerProxy(int serial, Action<int> act);
}
