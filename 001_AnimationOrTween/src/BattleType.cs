/*
 * Three byte-backed battle kinds: Single is 0, Pve 1 and Pvp 2.
 */
using System;

public enum BattleType : byte
{
	Single,
	Pve,
	Pvp
}
