using UnityEngine;

[System.Serializable]
public class MapExitData : MonoBehaviour 
{
    public int x;
    public int y;

	public bool up;
    public bool down;
    public bool left;
    public bool right;

    /// <summary>
    /// Bit flags: up 1, right 2, down 4, left 8. A tile with exits up and left gives 9.
    /// </summary>
    public int GetExit()
    {
        int rs = 0;
        if (up) rs = 1;
        if (down) rs |= 1 << 2;
        if (left) rs |= 1 << 3;
        if (right) rs |= 1 << 1;
        return rs;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
};
