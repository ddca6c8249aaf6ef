/*
 * A serializable subclass of CampMapData that adds no members of its own.
 */
using System;

[Serializable]
public class EditorCampData : CampMapData
{
}
