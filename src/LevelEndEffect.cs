/*
 * Plays the end tile's child particle systems and changes its look once the UI switches to
 * GameWin. It subscribes to UIManager.onMenuChanged in Start only if particle systems were found,
 * and unsubscribes in OnDestroy under the same condition. With leaveScorchMark the particles are
 * detached and the sprite becomes a scaled scorch mark; otherwise the sprite is hidden.
 */
using UnityEngine;

[RequireComponent(typeof(LevelEnd))]
public class LevelEndEffect : MonoBehaviour {

    public bool leaveScorchMark = true;
    public Sprite scorchSprite;
    public Color scorchColor;
    public float scorchScale;


    ParticleSystem[] endParticles;
    bool hasParticles;

    private void Start() {
        endParticles = GetComponentsInChildren<ParticleSystem>();

        if (endParticles != null && endParticles.Length > 0) {
            hasParticles = true;
            UIManager.Instance.onMenuChanged += PlayVictoryParticles;
        }
    }

    private void PlayVictoryParticles(MenuState state) {
        if (state == MenuState.GameWin) {
            foreach (var particle in endParticles) {
                if (leaveScorchMark) {
                    // Unparenting first keeps the scorchScale applied below from resizing the
                    // particles.
                    particle.transform.SetParent(null);
                }
                particle.Play();
            }

            // Disabling the collider stops further trigger contact, and disabling the animator
            // keeps it from replacing the sprite set below.
            var coll = GetComponent<Collider2D>();

            if (coll != null) {
                coll.enabled = false;
            }

            var animator = GetComponent<Animator>();

            if (animator != null) {
                animator.enabled = false;
            }

            var rend = GetComponent<SpriteRenderer>();

            if (rend != null) {

                if (leaveScorchMark) {
                    rend.sprite = scorchSprite;
                    rend.color = scorchColor;

                    // The scale is uniform on all three axes; a scorchScale of 1.5 gives (1.5,
                    // 1.5, 1.5).
                    transform.localScale = new Vector3(scorchScale, scorchScale, scorchScale);
                }
                else {
                    rend.enabled = false;
                }
            }

            // Make sure the character sprite disappears
            Player.Instance.animator.HideSprite(true);
        }
    }

    private void OnDestroy() {
        if (hasParticles) {
            UIManager.Instance.onMenuChanged -= PlayVictoryParticles;
        }
    }

}
