/*
 * Six sort keys, from Lv as 0 to ID as 5.
 */
using System;

public enum SortItem
{
	Lv,
	UR,
	Attribute,
	EatPoint,
	PlusValue,
	ID
}
