/*
 * Supplies the current and the old announcement lists through two separate queries.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IAnnouncementRepository
{
    List<AnnouncementInfo> GetAnnouncementList();
    List<AnnouncementInfo> GetOldAnnouncementList();
}
