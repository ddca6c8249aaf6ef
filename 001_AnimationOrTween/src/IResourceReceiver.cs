/*
 * A callback contract that receives a resource by name and int tag as an untyped object.
 */
using UnityEngine;

public interface IResourceReceiver
{
	void ReceiverResource(string resourceName, int tag, object resource);
}
