/*
 * Plain field holder for one announcement; it carries no behaviour.
 */
using UnityEngine;


public class AnnouncementInfo
{
    public int id;
    public int Seq;
    public AnnouncementKind kind;
    public long time;
    public string banner;
    public string title;
    public string content;
}
