/*
 * Moves a gift image upward at moveSpeed units per second until StopMoving is called; DestroyGift
 * removes it.
 */
using UnityEngine;

public class GiftImageAnimator : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 10f;

    private bool move = true;

    void Update()
    {
        if (move) {
            transform.position += Vector3.up * moveSpeed * Time.deltaTime;            
        }
    }

    public void DestroyGift ()
    {
        Destroy(gameObject);
    }

    public void StopMoving ()
    {
        move = false;
    }
}
