/*
 * Minimal card list view that sets a background, builds children from a card list and refreshes
 * friendship data.
 */
using UnityEngine;
using System.Collections.Generic;

    
    public interface ICardList
    {
        void ChangeBackground(string filename);

        void CreateChild(List<CardInfo> list);

        void SetFriendShipData();
    }
