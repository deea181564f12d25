/*
 * Base for item behaviours that react to being dragged over a character, dragged off it, or
 * released on it.
 */
using UnityEngine;

public abstract class InteractableWithCharacter : MonoBehaviour
{
    public abstract void OnDraggingOverCharacter(Character character);
    public abstract void OnDraggingExitCharacter(Character character);
    /// <summary>
    /// Returning false means the release was not handled; InteractableEdible overrides this to
    /// return true when eating starts.
    /// </summary>
    public virtual bool OnReleasedOnCharacter(Character character)
    {
        return false;
    }
}
