/*
 * Groups one download's settings with its OnLoadFinish callback; because it is a struct,
 * assignment copies it.
 */
using System;
using UnityEngine;

public struct DownloadInfo
{
	public bool FromInternet;
	public int Priority;
	public int Version;
	public FileHostInfo Host;
	public ResourceFileKind Type;
	public OnLoadFinish OnLoaded;
	public string FileName;
	public int Flag;
}
