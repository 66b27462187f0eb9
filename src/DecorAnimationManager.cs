using UnityEngine;

public class DecorAnimationManager : MonoBehaviour
{
    public Animator Decor;
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Matches by tag, so the player object must carry the Player tag.
        if (collision.gameObject.tag == "Player")
        {
            //Player signal to the anim to play
            Decor.SetTrigger("Passed");
        }
    }
}
