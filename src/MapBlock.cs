/*
 * Describes one cell of a map grid: its row and column, transport target, event data and shortcut
 * ends. ClientMapBlock holds these as plain fields, with the exits packed into an int. The
 * MapBlock component instead keeps four direction flags and converts them to and from that packed
 * int through exitData.
 */
using UnityEngine;

public class ClientMapBlock{
	public int row;
	public int col;
	public string transMap;
	public string eventData;
	public Vector2 trasnToBlock;
	public TransportType transport;
	public int exitData;
	public ShortCutDirection shortCutStart;
	public ShortCutDirection shortCutEnd;
}

public class MapBlock : MonoBehaviour {
	
	public int row;
	public int col;
	public string transMap;
	public string eventData;
	public Vector2 trasnToBlock;
	public TransportType transport;
	
	public ShortCutDirection shortCutStart;
	public ShortCutDirection shortCutEnd;
	
	public bool up = false;
	public bool down = false;
	public bool left = false;
	public bool right = false;
	
	/// <summary>
	/// 接続状態。	0000 0000
	/// 左下右上         8421
	/// </summary>
	public int exitData {
		get {
			return GetExit();
		}
		// Setting the value rewrites all four flags from the bits in value, and reading it
		// rebuilds the mask from the flags.
		set {
			up = IsChecked(value, (int)ConnectionTag.UP);//0001
			down = IsChecked(value, (int)ConnectionTag.DOWN);//0100
			left = IsChecked(value, (int)ConnectionTag.LEFT);//1000
			right = IsChecked(value, (int)ConnectionTag.RIGHT);//0010
		}
	}
	
	private bool IsChecked(int value, int dir) {
		// A direction counts as open only when all of its bits are set in value.
		return ((value & dir) == dir);
	}
	
	private int GetExit() {
		int retV = 0;
		if(up) {
			retV = (int)ConnectionTag.UP;
		}
		
		if(down) {
			retV |= (int)ConnectionTag.DOWN;
		}
		
		if(left) {
			retV |= (int)ConnectionTag.LEFT;
		}
		
		if(right) {
			retV |= (int)ConnectionTag.RIGHT;
		}
		
		return retV;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
