/*
 * W/A/S/D presses turn this sprite to face a direction. W and S set zero rotation, with flipY on
 * for W and off for S. D rotates 90 degrees and A rotates -90 degrees, both with flipY off. Each
 * key press sets a flag that is consumed and reset in the same Update.
 */
using UnityEngine;

public class TrailSprite : MonoBehaviour
{

    private SpriteRenderer mySpriteRenderer;

    private bool YPos;
    private bool YNeg;
    private bool XPos;
    private bool XNeg;

    void Start()
    {
        // This expects a SpriteRenderer on the same GameObject.
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Debug.Log("Input Detected!");
            XNeg = true;
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            Debug.Log("Input Detected!");
            XPos = true;
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            Debug.Log("Input Detected!");
            YPos = true;
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            Debug.Log("Input Detected!");
            YNeg = true;
        }

        // When several keys are pressed in one frame, the later checks win, so A overrides D,
        // which overrides S and W.
        if (YPos)
        {
            transform.rotation = Quaternion.Euler(0,0,0);
            mySpriteRenderer.flipY = true;
            YPos = false;
        }
        if (YNeg)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            mySpriteRenderer.flipY = false;
            YNeg = false;
        }
        if (XPos)
        {
            transform.rotation = Quaternion.Euler(0, 0, 90);
            mySpriteRenderer.flipY = false;
            XPos = false;
        }
        if (XNeg)
        {
            transform.rotation = Quaternion.Euler(0, 0, -90);
            mySpriteRenderer.flipY = false;
            XNeg = false;
        }
    }
}
