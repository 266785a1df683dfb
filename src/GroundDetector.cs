/*
 * Reports whether anything lies just below or beside the object by casting three short line
 * segments from one start point, and draws matching guide lines in the editor.
 */
using UnityEngine;

public class GroundDetector : MonoBehaviour
{

    public Vector2 groundOffset;
    public Vector2 groundSize;

    public bool Grounded()
    {
        Vector2 startPos = (Vector2)transform.position + groundOffset;
        // All three casts start at position + groundOffset; with groundSize (0.5, -0.2) the middle
        // cast runs 0.2 straight down and the side casts run diagonally to points 0.5 left and
        // right at that depth.
        Vector2 endPos = (Vector2)transform.position + groundOffset + new Vector2(0,groundSize.y);

        bool a = Physics2D.Linecast(startPos, endPos);
        bool b = Physics2D.Linecast(startPos, endPos + new Vector2(groundSize.x, 0));
        bool c = Physics2D.Linecast(startPos, endPos + new Vector2(-groundSize.x, 0) );
        
        // A hit on any collider counts; no layer mask is passed, so Physics2D's default raycast
        // layers apply.
        if (a|c|b) return true;
        else return false;
        
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        
        Gizmos.DrawLine((Vector2)transform.position + groundOffset, (Vector2)transform.position + groundOffset + new Vector2(0,groundSize.y));


        // The side guides are drawn as vertical lines at ±groundSize.x, while the side casts in
        // Grounded run diagonally from the centre start point to those lines' far ends.
        Gizmos.DrawLine((Vector2)transform.position + groundOffset + new Vector2(groundSize.x, 0), (Vector2)transform.position + groundOffset + new Vector2(groundSize.x, groundSize.y));
        Gizmos.DrawLine((Vector2)transform.position + groundOffset + new Vector2(-groundSize.x, 0), (Vector2)transform.position + groundOffset + new Vector2(-groundSize.x, groundSize.y));
    }
}
