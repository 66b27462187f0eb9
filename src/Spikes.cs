/*
 * A spike tile that damages the player by one on every impact and sizes its collider to the faces
 * that carry spikes.
 */
using UnityEngine;

public class Spikes : ImpactResponder {

    private static readonly float SIZE_BASE = 0.9f;
    private static readonly float SIZE_MULT = 0.1f;

    private static readonly float POSITION_ADDITIVE = 0.05f;

    // Use this for initialization
    void Start () {
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		col.size = Vector2.one * SIZE_BASE;

		int xTotal = 0;
		int yTotal = 0;

        float xOffset = 0;
        float yOffset = 0;

        // A face listed twice counts twice.
        for (int i = 0; i < faces.Count; i++){
			if(faces[i] == Direction.Left || faces[i] == Direction.Right){
				xTotal++;

                if (faces[i] == Direction.Left)
                    xOffset += POSITION_ADDITIVE;
                else
                    xOffset -= POSITION_ADDITIVE;
            }
			else if(faces[i] == Direction.Up || faces[i] == Direction.Down){
				yTotal++;

                if (faces[i] == Direction.Down)
                    yOffset -= POSITION_ADDITIVE;
                else
                    yOffset += POSITION_ADDITIVE;
            }
			else
				continue;
		}

		// Each axis starts at 0.9 and grows by 0.1 per face on it, and each face shifts the offset
		// by 0.05. Example: all four faces give 1.1 by 1.1 at offset (0, 0); Up alone gives 0.9 by
		// 1.0 at offset (0, 0.05).
		float col_width = SIZE_BASE+(xTotal * SIZE_MULT);
		float col_height = SIZE_BASE+(yTotal * SIZE_MULT);
		col.size = new Vector2(col_width, col_height);
		col.offset = new Vector2(xOffset, yOffset);
	}

	public override void OnImpact(Direction incoming){
		base.OnImpact(incoming);
		Player.Instance.Damage(1);
	}

	public override void OnImpactStay(){ 
		base.OnImpactStay();
	}

	public override void OnImpactLeave(){
		base.OnImpactLeave();
	}
}
