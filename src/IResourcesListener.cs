/*
 * Abstract MonoBehaviour base for objects kept in GuiBase.ResourceListeners and refreshed via
 * UpdateResources.
 */
using UnityEngine;

public abstract class IResourcesListener : MonoBehaviour 
{ 
	public abstract void RemoveResourceListener();
	public abstract void AddResourceListener();
	public abstract void UpdateResources();
	public abstract void AnimateListener();
    public abstract GameObject GetGameObject();
}
