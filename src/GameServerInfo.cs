/*
 * Plain record of a game server's numeric id and its name.
 */
using UnityEngine;
using System;

public class GameServerInfo {

	public int id;

	public String name;
	
}
