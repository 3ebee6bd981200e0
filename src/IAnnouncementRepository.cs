using UnityEngine;
using System.Collections.Generic;
using Mst;
using P31.Localize;

/// <summary>
/// Current and older announcements are served as two separate lists.
/// </summary>
public interface IAnnouncementRepository
{
    List<AnnouncementInfo> GetAnnouncementList();
    List<AnnouncementInfo> GetOldAnnouncementList();
}
