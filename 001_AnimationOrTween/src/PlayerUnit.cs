/*
 * Declares no members; all behaviour comes from CharacterUnit.
 */
using UnityEngine;

public class PlayerUnit : CharacterUnit {

}
