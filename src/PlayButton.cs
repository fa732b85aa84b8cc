/*
 * On click, starts play mode on the scene's GameplayControl and removes the button, so it acts
 * only once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<GameplayControl>().PlayMode();
        Destroy(gameObject);
    }
}
