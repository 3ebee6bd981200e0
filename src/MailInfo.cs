/*
 * Mail record: id, title, send and expiry times, kind and content fields.
 */
using UnityEngine;

public class MailInfo
{
	public string _id;
    public string Title;
    public long SendTime;
    public int Content;
    public int Num;
    public eMailType Kind;
    public long Expire;
	public string Desc;
};
