/*
 * Forwards each pointer press on this element to GameplayControl.PushBall, so the push fires on
 * touch down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PushBallButton : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private GameplayControl gameplayControl;

    public void OnPointerDown(PointerEventData eventData)
    {
        gameplayControl.PushBall();
    }
}
