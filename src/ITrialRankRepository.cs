/*
 * Fetches current or previous-day trial rankings of a kind, delivered through callbacks.
 */
using System.Collections.Generic;
using System;

public interface ITrialRankRepository
{
    void GetRankData(TrialRankKind kind, Action<IList<TrialRankData>> callback);
    void GetLastDayRankData(TrialRankKind kind, Action<IList<TrialRankData>> callback);
}
