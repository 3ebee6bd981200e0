/*
 * Explore screen that raises function choices and shows AP and effects.
 */
using System;

public interface IExploreView
{
    event Action<ExploreFuncKind> OnFunc;

    void SetExploreAp(int ap);
    void ShowSmokeAni();
    void ShowMystBtn();
}
