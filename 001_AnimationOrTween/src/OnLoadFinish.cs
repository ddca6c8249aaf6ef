/*
 * A callback type that receives the finished WWW request, its error kind and the DownloadInfo.
 */
using UnityEngine;

public delegate void OnLoadFinish(WWW component, WWWErrorType error, DownloadInfo info);
