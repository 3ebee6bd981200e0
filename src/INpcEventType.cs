/*
 * One NPC event step, executed with view, guide, repository and presenter, exposing OnEnd.
 */
using System;

public interface INpcEventType 
{
    event Action OnEnd;

    void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter);
}
