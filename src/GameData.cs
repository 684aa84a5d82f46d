/*
 * Base for the table row types, which override setIndexData to fill their fields from one string
 * cell per column index.
 */
using UnityEngine;

public abstract class GameData {
		
	protected GameData() {
	}
	
	public virtual void init() {
	}
	
	public virtual bool setIndexData(int index, string str) {
		return true;
	}
}
