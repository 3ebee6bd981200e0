/*
 * Copies the current or old announcements from DataStore into new lists sorted by ascending Seq. A
 * null array gives an empty list rather than null.
 */
using System.Collections.Generic;

public class AnnouncementRepository : IAnnouncementRepository
{
    public AnnouncementRepository()
    {

    }

    public List<AnnouncementInfo> GetAnnouncementList()
    {
        List<AnnouncementInfo> list = new List<AnnouncementInfo>();

        if (DataStore.announcements == null)
        {
            return list;
        }

        for (int i = 0; i < DataStore.announcements.Length; i++)
        {
            list.Add(DataStore.announcements[i]);
        }

        // List.Sort is not stable, so announcements with equal Seq may come out in any order.
        list.Sort(SortAnnouncement);

        return list;

    }

    public List<AnnouncementInfo> GetOldAnnouncementList()
    {
        List<AnnouncementInfo> list = new List<AnnouncementInfo>();

        if (DataStore.oldAnnouncements == null)
        {
            return list;
        }

        for (int i = 0; i < DataStore.oldAnnouncements.Length; i++)
        {
            list.Add(DataStore.oldAnnouncements[i]);
        }
        
        list.Sort(SortAnnouncement);

        return list;

    }

    /// <summary>
    /// Orders by Seq ascending. For example, Seq 3 against Seq 5 returns -1, so 3 is placed first,
    /// and equal values return 0.
    /// </summary>
    private int SortAnnouncement(AnnouncementInfo a, AnnouncementInfo b)
    {
        if (a.Seq > b.Seq)
            return 1;
        else if (a.Seq < b.Seq)
            return -1;
        else
            return 0;
    }
}
