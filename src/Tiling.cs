/*
 * Endless horizontal tiling for a sprite. Start clones the sprite to its left and right. Each
 * frame, Update recomputes edge thresholds around the current center tile. When the camera comes
 * within offsetX of one, it moves the far tile past the near one and rotates the three references.
 * Clones lose their Tiling component, so only the original manages them, and reverseScale mirrors
 * neighbours so adjacent tiles meet as mirror images.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Tiling : MonoBehaviour {
	public int offsetX = 2;				
	public bool reverseScale = false;

	private float spriteWidth = 0f;	
	private Camera cam = null;
	private Transform camTransform = null;
    private float camHorizontalExtend = 0f;
    private float leftEdgePos = 0f;
    private float rightEdgePos = 0f;
    private Transform centralTransform = null;
    private Transform leftTransform = null;
    private Transform rightTransform = null;


    void Awake () {		
		cam = Camera.main;
		camTransform = cam.transform;

		centralTransform = transform;

		AssignName(centralTransform, "Center");
    }

	void Start () {
		spriteWidth = GetComponent<SpriteRenderer>().bounds.size.x;


		// Half the visible width of an orthographic camera: orthographicSize is half the height,
		// multiplied by aspect.
		camHorizontalExtend = cam.orthographicSize * cam.aspect;

		leftTransform = Instantiate(centralTransform, new Vector3(centralTransform.position.x - spriteWidth, centralTransform.position.y, centralTransform.position.z), centralTransform.rotation) as Transform;
		// Removes the copied script so the clone does not spawn neighbours of its own.
		Destroy(leftTransform.GetComponent<Tiling>());
        // Reparents the clone to match the original and copies its local scale.
        leftTransform.parent = centralTransform.parent;
        leftTransform.localScale = centralTransform.localScale;

        if (reverseScale) {
            HorizontalFlip(leftTransform);
		}

        AssignName(leftTransform, "Left");


        rightTransform = Instantiate(centralTransform, new Vector3(centralTransform.position.x + spriteWidth, centralTransform.position.y, centralTransform.position.z), centralTransform.rotation) as Transform;
		Destroy(rightTransform.GetComponent<Tiling>());
        rightTransform.parent = centralTransform.parent;
        rightTransform.localScale = centralTransform.localScale;

        if (reverseScale) {
            HorizontalFlip(rightTransform);
        }

        AssignName(rightTransform, "Right");


        // Example: with center x 0, width 10 and camera half-width 8, leftEdge is -15+8 = -7 and
        // rightEdge is 7. With offsetX 2, a shift happens when the camera x reaches -5 or 5.
        leftEdgePos = centralTransform.position.x - spriteWidth - spriteWidth / 2f + camHorizontalExtend;
		rightEdgePos = centralTransform.position.x + spriteWidth +  spriteWidth / 2f - camHorizontalExtend;
	}

	void Update () {
        // Recomputed every frame because centralTransform changes after each shift.
        leftEdgePos = centralTransform.position.x - spriteWidth - spriteWidth / 2f + camHorizontalExtend;
        rightEdgePos = centralTransform.position.x + spriteWidth + spriteWidth / 2f - camHorizontalExtend;

        if (camTransform.position.x - offsetX <= leftEdgePos) {
			// Moves the right tile beyond the left tile, then rotates the references: the old left
			// becomes the center, the moved tile becomes the left, and the old center becomes the
			// right.
			rightTransform.position = new Vector3(leftTransform.position.x - spriteWidth, leftTransform.position.y, leftTransform.position.z);

            if (reverseScale) {
                // Flips the moved tile again so neighbours keep alternating orientation.
                HorizontalFlip(rightTransform);
			}

			Transform temp = centralTransform;
			centralTransform = leftTransform;
			leftTransform = rightTransform;
			rightTransform = temp;
		}

		else if (camTransform.position.x + offsetX >= rightEdgePos) {
			// Mirror of the case above: the left tile moves beyond the right tile, and the
			// references rotate the other way.
			leftTransform.position = new Vector3(rightTransform.position.x + spriteWidth, rightTransform.position.y, rightTransform.position.z);

            if (reverseScale) {
                HorizontalFlip(leftTransform);
			}

			Transform temp = centralTransform;
			centralTransform = rightTransform;
			rightTransform = leftTransform;
			leftTransform = temp;
		}

    }

    void HorizontalFlip (Transform tranform) {
        // Negating x scale mirrors the sprite about its own pivot without moving it.
        tranform.localScale = new Vector3 (tranform.localScale.x * -1, tranform.localScale.y, tranform.localScale.z);
    }

    void AssignName (Transform t, string name) {
        t.name = name;
    }
}
