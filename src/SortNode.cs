/*
 * Pairs a float value with an int index, read back through getValue.
 */
using UnityEngine;

public class SortNode{
	public float value;
	public int index;
	public SortNode(float v, int i)
	{
		value = v;
		index = i;
	}

	public float getValue()
	{
		return value;
	}
}
