/*
 * Holds session identifiers; outside code can change sid only through setSid.
 */
using UnityEngine;

public class Session
{
	public Session() {}

    #region Property
    public string sid { get; private set; }
    public string uid { get; private set; }
    #endregion

    public void setSid(string sid) 
    {
        this.sid = sid;
    }
}
